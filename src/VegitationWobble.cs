using UnityEngine;

/* VegetationWobble is a simple class that gives an object a constant animation which pulses it along its
   y scale, giving it the appearance of breathing. The size, frequency, and offset can all be changed in the Inspector. */
public class VegitationWobble : MonoBehaviour
{
	private float yScale;
	public float wobbleSpeed = 1.0f;
	public float wobbleAmount = 0.2f;
	
	void Start ()
	{
		yScale = transform.localScale.y;
		// Shifts the speed randomly by up to ±10% so neighbouring plants fall out of sync.
		wobbleSpeed += Random.Range(wobbleSpeed * -0.1f, wobbleSpeed * 0.1f);
	}
	
	void Update ()
	{
		// Scale swings between yScale·(1−amount) and yScale·(1+amount), e.g. 1.0 with 0.2 gives
		// 0.8–1.2.
		transform.localScale = new Vector3(transform.localScale.x, yScale + Mathf.Sin(Time.time * wobbleSpeed) * wobbleAmount * yScale, transform.localScale.z);
	}
}
