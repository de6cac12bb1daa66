using UnityEngine;

namespace Soomla.Store.Example {
    /// <summary>
    /// Lives across scene loads, and other scripts find it by the object name "StoreWindow".
    /// </summary>
    public class StoreWindow : MonoBehaviour {
        private bool RemoveAdsOwned = false;
        private float counter = 0f;
        private bool checkForReload = false;
        // Use this for initialization
        
        //not marked as done function, its just a general function that helps initialte and prepare Soomla
        private void Start () {
            DontDestroyOnLoad(this.gameObject);//helps maintain this script from one level to the next
            StoreEvents.OnSoomlaStoreInitialized += onSoomlaStoreInitialized;
            // The handler is attached before Initialize so the initialized event cannot fire
            // before anything is listening.
            SoomlaStore.Initialize(new StoreAssets());
        }
		
        private void Update () {//here we have a staggered check on whether or not the level needs to be or not
            if (checkForReload) { // only runs if the purchase of the purchase ads IAP has been initiated and completed
                counter += Time.deltaTime;
                // The half-second threshold is strict, so a poll happens on the first frame past
                // 0.5 s. The counter resets whether or not the item is owned.
                if (counter > 0.5f) { // to reduce the need to run the heavily used function of Soomla, this check runs at a rate of once every half of a second
                    bool didUpdate = purchaseStatus(); // returns whether or not remove ads has been bought
                    if (didUpdate) {
                        // Reloading the current level rebuilds menus, and menuItemManager then
                        // hides the purchase option.
                        Application.LoadLevel(Application.loadedLevel); // if it has been, that means there needs to be a reload so the level reloads and the option shouldnt exist
                        checkForReload = false; // no longer needs to check for reload
                        counter = 0f; // resets the counter 
                    }
                    else {
                        counter = 0f; // resets the counter
                    }
                }
            }
        }
        
		void OnLevelWasLoaded(int level) {
            // Any scene load, including the reload above, stops polling even while a purchase is
            // still pending.
            checkForReload = false; // lets the script know that theres no need to search for a reload anymore since its already reloaded
        }
		
        //needed because the soomla must be initialized before anything IAP is called
        public void onSoomlaStoreInitialized(){
            CheckIAP_PurchaseStatus();
        }

        //called by other scripts to make sure that the remove ads option has been purchased
        //CURRENTLY USED by Ad manager script
        public bool purchaseStatus() {
            // A lifetime good never has a balance above 1, so ">= 1" means owned.
            if (StoreInventory.GetItemBalance("remove_ads") >= 1){ // uses Soomla to determine if the item has a value of 1+, the only way something could possibly have that is if it has been purchased 
                RemoveAdsOwned = true; //sets RemoveAdsOwned to the value
                // This flag is what AdManager reads. Nothing here clears it back to 0, so once set
                // it stays set.
                PlayerPrefs.SetInt("rMvDsWnD", 1); // also sets the player prefs "rMvDsWnD" (remove ads without destroying) variable to value of 1, basically the unity and player side way of showing its purchased in a general game core to core sense
            }
            else { 
                RemoveAdsOwned = false; // if there is not a one or higher, then there has never been a purchase and remove ads is not owned
            }
            return RemoveAdsOwned; //then, the function can return whether it was owned or not
        }
        
		//exists for support reasons, however, nothing calls this function, so it maidsnt be used anywhere in the project
		public void purchaseStatusReturnMessage(GameObject other) {
            if (StoreInventory.GetItemBalance("remove_ads") >= 1) {
                RemoveAdsOwned = true;
                PlayerPrefs.SetInt("rMvDsWnD", 1);
            }
            else {
                RemoveAdsOwned = false;
            }
            other.SendMessage("receivePurchaseStatus", RemoveAdsOwned, SendMessageOptions.DontRequireReceiver);
        }

        // what happens when you the class and function know that the purchase was made?
        //CURRENTLY USED by the menu option for purchasing remove ads
        public void purchaseRemoveAds() {
            try {
                Debug.Log("attempt to purchase remove ads");
                StoreInventory.BuyItem("remove_ads");//a generic call to trigger the IAP in the market
                // Only set when BuyItem returns without throwing; the result itself arrives later,
                // through polling.
                checkForReload = true; //signals as to not be attempted again if successful and so the reload functions can be called
            } catch (UnityException e) {
                Debug.Log("SOOMLA/UNITY" + e.Message);
            }
        }

        //will attempt to restore the purchases in case the first install/purchase and a game reinstallation/first run -after install purcahse- both happen
        public void restorePurchases() {
            try {
                SoomlaStore.RestoreTransactions();
                // Restored items show up later, through the same polling path as a purchase.
                checkForReload = true;
            }catch(UnityException e) {
                Debug.Log("SOOMLA/UNITY" + e.Message);
            }
        }

        //checks whether remove ads has been purchased once the store is initialized and records it
        private void CheckIAP_PurchaseStatus()
        {
            Debug.Log("Checking if Remove Ads has been purchased");

            // Only ever sets ownership, never clears it, so an earlier PlayerPrefs flag survives a
            // zero balance.
            if (StoreInventory.GetItemBalance("remove_ads") >= 1) {
                PlayerPrefs.SetInt("rMvDsWnD",1);
                RemoveAdsOwned = true;
            }
        }
    }
}
