using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

public class AdManager : MonoBehaviour {

    private GameObject levelObj; // the obj that runs the script
    
    /// <summary>
    /// The Inspector value overrides this default.
    /// </summary>
    [SerializeField]
    private string gameID = "YOUR_UNITY_ADS_GAME_ID"; //the game id imported from the unity dashboard
    
	void Awake () {
        Debug.Log("AD MANAGER LOADED");
        DontDestroyOnLoad(gameObject); // so the object isnt lost between scenes
        Advertisement.Initialize(gameID);
    }

    //a shortcut to show an ad and then return a soomla function for the level scripts. Called from LevelTransition
    public void ShowAdThenLoad(GameObject other) {
        levelObj = other; // setting the object to the object name used in the LevelTransitionClass
        ShowAd(string.Empty);
    }

    // sets a zone thats usually left blank to show the ad
    public void ShowAd(string zone="") {
        if (string.Equals(zone, string.Empty))//if its not there, make it null
        {
            // An empty zone is passed to Unity Ads as null, which selects the default placement.
            zone = null;
        }

        // IM NOT SURE HOW ADVERTISEMENT GENERATES ITS PURCHASE ISSUES SO IM NOT SURE HOW TO ADD IT SO HERE THEY ARE for reference IN MY GAMES
        // genuinely not sure about whether any exist, but for ref http://www.soomla.com/documentation/unity
        // in a real game there would be some with other ad providers probably as well.

        ShowOptions options = new ShowOptions();
        options.resultCallback = AdCallbackhandler;


        // basic check to see if there is an ad ready and playerPrefs for view checks, reward checks, and other stuff
        if (Advertisement.IsReady(zone) && PlayerPrefs.GetInt("rMvDsWnD") == 0) {
            Advertisement.Show(zone, options);
            StartCoroutine(WaitForAd());
        }
        else {// in every other situation because you can enable Testmode for unity ads, this should be a rare occurance, maybe even not happening
            adFinished();
        }
    }

    // this is all google play stuff i use for future projects but they arent marked on purpose. So we only care about if it finished and exits the statement
    private void AdCallbackhandler(ShowResult result) {
        // Every result ends in adFinished, so a skipped or failed ad still lets the game go on.
        switch (result) {
            case ShowResult.Finished:
            // basically what needs to happen for a good ad experience.
            Debug.Log("Ad Finished. Rewarding player...");
            adFinished();
            break;

            case ShowResult.Skipped:
            Debug.Log("Ad skipped. Son, I am dissapointed in you");
            adFinished();
            break;

            case ShowResult.Failed:
            Debug.Log("I swear this has never happened to me before");
            adFinished();
            break;
        }
    }

    // this function triggers the SOOMLA/Unity "done" functions making them so the game continues.
    // for designing UI its sometimes important to have triggers like this to make UI changes!
    private void adFinished() {
        // With no requesting object, the menu restart path runs instead; the lookup is by scene
        // path, so renaming the object breaks it.
        if (levelObj == null) {
            GameObject obj = GameObject.Find("UI/MenubuttonScrips");

            if (obj != null) {
                obj.SendMessage("restart", SendMessageOptions.DontRequireReceiver);
            }
        }
        else {
            levelObj.SendMessage("finishedAd", SendMessageOptions.DontRequireReceiver);
            // Cleared so a later plain ShowAd does not notify a stale level object.
            levelObj = null;
        }
    }

    /// <summary>
    /// Restores whatever timeScale was in effect before the ad, not always 1.
    /// </summary>
    IEnumerator WaitForAd() {
        float currentTimeScale = Time.timeScale;
        Time.timeScale = 0f;

        yield return null;

        while (Advertisement.isShowing) {
            yield return null;
        }

        Time.timeScale = currentTimeScale;
    }
}
