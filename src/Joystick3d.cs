using UnityEngine;

/// <summary>
/// This script will be attached to the plane UI element, and is responsible for that plane's behavior
/// </summary>
public class Joystick3D : MonoBehaviour {
    public GameObject joystick;//reference to the joystick nub
    public GameObject bg;//reference to the joystick nub's BG, where its centered and held
    /// <summary>
    /// Maximum local-space distance of the nub from its parent's origin; dividing by it gives a
    /// position from -1 to 1.
    /// </summary>
    public float radius = 1.0f;//the amount of area that the joystick can live in, it starts in the center of the radius circle
    public float deadzone;//the deadzone in the center of the joystick
    public Camera cam;//the camera that is used to see ui elements, which should be at 0,0,3

    //private variables used
    protected int lastfingerid = -1;//the last controlling finger of the ui element since the UI is rather symettrical and is mostly used for UI
    protected Collider joyCol;//the collider of the joystick ui element

    //the final position value determining and returned in other scripts of the joystick
    public Vector2 position = new Vector2(0f, 0f);

    // Use this for initialization
    void Awake () {
        // Only the background collider is hit-tested, so a touch must begin over the background to
        // take control.
        joyCol = bg.GetComponent<Collider>(); //simply collect the collider of the ui element
	}

    public void Disable() {
        //disable the touchpad and ui element to reduce control overlap and allow the joystick to be resized from size 0
        gameObject.active = false;
    }

    public void ResetJoystick() {
        // reset the joystick values to remove issues with phantom tracking of tap events
        lastfingerid = -1;
        joystick.transform.localPosition = Vector3.zero;
    }


    // Update is called once per frame
    void Update () {
        // With no touches at all, the nub recenters and ownership is dropped.
        if (Input.touchCount == 0) {
            // if there are no touches, then atleast reset the ui element
            ResetJoystick();
        }
        else {
            for (int i=0;i<Input.touchCount;i++){//for each iteration of detected finger input
                //determine if within controlller joystick space
                Touch touch = Input.GetTouch(i);//holds the touch variable
                bool isInController = false;//modifiable local variable that is set as false by default, but updated there
                // Ownership is only taken when a touch begins; a drag that starts elsewhere never
                // grabs the joystick.
                if (touch.phase.Equals(TouchPhase.Began)) { // if a touch even begins
                    Ray ray = cam.ScreenPointToRay(touch.position); //gets a ray coming from the controller input
                    RaycastHit hit;//if the ray hits something, we can track it

                    // if this super long and dumb if statement is true, then it hit the ui element and this screws with other things. extremely aware of recursion
                    if (joyCol.Raycast(ray, out hit, Mathf.Infinity) && hit.collider == joyCol) {
                        isInController = true;
                    }
                }

                if (isInController) {
                    // A new touch that begins on the joystick takes it over from the current
                    // finger.
                    if (lastfingerid == -1 || lastfingerid!= touch.fingerId) {
                        lastfingerid = touch.fingerId;
                    }
                }

                if (lastfingerid == touch.fingerId) { // if the currently checked finger id is what the loop says, then do this, might get screwed up by some sort of finger id overlap
                    // The depth of 1 places the point one unit in front of the camera; the local z
                    // is flattened to 0 below.
                    Vector3 touchPos = cam.ScreenToWorldPoint(new Vector3(touch.position.x, touch.position.y, 1));
                    
                    // Use the below to match position
                    joystick.transform.position = touchPos;



                    joystick.transform.localPosition = new Vector3(joystick.transform.localPosition.x, joystick.transform.localPosition.y, 0);
                    // Keeps the nub inside the circle, e.g. a radius of 1 with local (3,4) becomes
                    // (0.6,0.8).
                    joystick.transform.localPosition = Vector3.ClampMagnitude(joystick.transform.localPosition, radius);

                    if (touch.phase.Equals(TouchPhase.Ended) || touch.phase.Equals(TouchPhase.Canceled)) { // if the touch has resolved then reset the joystick
                        ResetJoystick();
                    }
                }

                Ray testRay = cam.ScreenPointToRay(touch.position);
                Debug.DrawRay(testRay.origin, testRay.direction * 100, Color.yellow);
            }
        }

        // this isnt the best and not sure what this section is doing, but the checks for the little ui holder and the magnitude of the ui holder so it remains in
        //bounds of the radius
        //it also calculates whether or not the magnitude of the ui joystick is inside of a deadzone where it doesnt then return the position 
        position.x = joystick.transform.localPosition.x / radius;
        position.y = joystick.transform.localPosition.y / radius;

        // Inside the deadzone the output is zeroed, although the nub still shows the offset.
        if (position.magnitude < deadzone) {
            position.x = 0.0f;
            position.y = 0.0f;
        }
    }
}
