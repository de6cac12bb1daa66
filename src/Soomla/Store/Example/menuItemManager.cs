using UnityEngine;

namespace Soomla.Store.Example {
    public class menuItemManager : MonoBehaviour {

        public StoreWindow windowScript;
        public bool removeIfTrue;
        public float pos;

        private bool getStatus = false;


        private void OnEnable() { 
        //this is super similarl to the level transition animations in that its checking for whether or not it needs to be destroyed as soon as
        //its called in the scene, because in the options its used as a checkmark, once its been bought it being there doesnt need to exist anymore

            GameObject obj = GameObject.Find("StoreWindow");
            // Runs on every enable. A missing "StoreWindow" object throws here.
            getStatus = obj.GetComponent<StoreWindow>().purchaseStatus();
            Debug.Log("GOT STATUS: " + getStatus);

            //this isnt many if statements
            if (getStatus) {
                //this is for the menu, so it decides if the folder item should be removed instead
                if (removeIfTrue) {
                    Destroy(gameObject);
                }
                else {
                    // When owned and not removable, the item is moved to height pos; Update keeps
                    // it pinned there every frame.
                    this.transform.position = new Vector3(this.transform.position.x, pos, this.transform.position.z);
                }
            }
        }

        
        
        // Update is called once per frame
        void Update() {
        
	        if (this.getStatus)
            {
                //if the menu object needs to just move down to an area that hides it but stays offscreen, then it will freeze there.
                this.transform.position = new Vector3(this.transform.position.x, pos, this.transform.position.z);
            }
        }
    }
}
