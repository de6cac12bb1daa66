using UnityEngine;

public class CubeRotator : MonoBehaviour {

    // this is what rotates the cube in the background behind the main menu (indicited by a defective distinct error that sometimes occur that wont get fixed)
    // the above issue is that the manager for the scripts between scenes doesnt get reinstantiated as fast as the level did, and needs no addition as this says
    // "level script error" in the corner. Still functions fine.

    //------- private changable variables --------//
	private Transform cube;
	public float speed = 15f;
	private bool shouldRotate = true;

    // Use this for initialization
	void Start () {
		// Rotates its own transform, around the local forward axis.
		cube = GetComponent<Transform> ();
	}
	
	// Update is called once per frame
	void Update () {
		if (this.shouldRotate)
		{
			// Speed is in degrees per second, e.g. 15 gives a full turn in 24 seconds.
			this.cube.Rotate (Vector3.forward, Time.deltaTime * this.speed);
		}
	}
	
    /// <summary>
    /// Each call flips rotation between paused and running, so two calls cancel out.
    /// </summary>
    public void togglePauseRotation() { // called by an event in the options and toggles whether or not the cube should be rotated in the level
		Debug.Log("toggle pause");
		this.shouldRotate = !this.shouldRotate;
	}
}
