using UnityEngine;

/* AnimationConfig is a simple class that changes the speed at which an animation plays.
   If attached to an animated game object, it will automatically
   change every animation subclip playing on it to the selected speed. */
public class AnimationConfig : MonoBehaviour
{
	public float animSpeed = 1.0f;
	
	void Start ()
	{
		// At the default speed of 1 the loop is skipped, leaving the clip speeds already set on
		// the Animation untouched.
		if (animSpeed != 1.0f)
		{
			foreach(AnimationState anim in GetComponent<Animation>())
			{
				anim.speed = animSpeed;
			}
		}
	}
}
