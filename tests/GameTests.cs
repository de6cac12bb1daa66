/*
 * Runs the game's AdManager, StoreWindow and menuItemManager scripts in small scenes built for
 * each test, and checks what they change: the time scale, a PlayerPrefs flag, the number of scene
 * builds and the messages a Receiver records. xUnit makes a new class instance for each test, so
 * SceneTest's constructor first resets the static engine and store state. Load installs a counting
 * sceneBuilder and loads scene 0. Frames then steps 0.1 second frames, and the first of these runs
 * Start. Ads end only through Advertisement.Close and purchases arrive only through
 * StoreInventory.GiveItem, so each test decides when a result comes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Soomla.Store;
using Soomla.Store.Example;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

// The engine stand-in is static, as Unity is: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Records the messages the game's scripts send to its object.
public class Receiver : MonoBehaviour {
    public readonly List<string> messages = new List<string>();

    void restart() { messages.Add("restart"); }

    void finishedAd() { messages.Add("finishedAd"); }

    void receivePurchaseStatus(bool owned) { messages.Add("receivePurchaseStatus " + owned); }
}

public abstract class SceneTest {
    /// <summary>
    /// Counts sceneBuilder calls, so a reload by the store shows as one more.
    /// </summary>
    protected int loads;

    protected SceneTest() {
        // Destroy drops each object from the static scene list. Coroutines left by an earlier test
        // are removed at the next Step, because their owners are no longer alive.
        foreach (GameObject go in GameObject.scene.ToList()) UnityEngine.Object.Destroy(go);
        // Dropping the handlers added in earlier tests means that invoking the event by hand
        // reaches only this test's store.
        StoreEvents.OnSoomlaStoreInitialized = delegate { };
        PlayerPrefs.DeleteAll();
        Time.timeScale = 1f;
        Input.touches = new Touch[0];
    }

    // Loads scene 0 of what build makes, and counts every load of it.
    protected void Load(Action<int> build) {
        Application.sceneBuilder = n => { loads++; build(n); };
        Application.LoadLevel(0);
    }

    protected static void Frames(int count) {
        for (int i = 0; i < count; i++) Application.Step(0.1f);
    }
}

public class AdManagerTests : SceneTest {
    Receiver menu;
    AdManager ads;

    void Scene(string gameID) {
        Load(n => {
            GameObject ui = new GameObject("UI");
            menu = new GameObject("MenubuttonScrips").AddComponent<Receiver>();
            menu.transform.parent = ui.transform;
            ads = new GameObject("AdManager").AddComponent<AdManager>();
            typeof(AdManager).GetField("gameID", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(ads, gameID);
        });
        Frames(1);
    }

    [Theory]
    [InlineData(ShowResult.Finished)]
    [InlineData(ShowResult.Skipped)]
    [InlineData(ShowResult.Failed)]
    public void AnAdPausesTheGameUntilClosedThenTheMenuRestarts(ShowResult result) {
        Scene("1234567");
        // This is not 1, so the check after the close shows that the earlier scale comes back
        // rather than a default.
        Time.timeScale = 0.5f;
        ads.ShowAd("");
        // Three frames pass while the ad shows, and the pause and the silence must hold through
        // them.
        Frames(3);
        Assert.True(Advertisement.isShowing);
        Assert.Equal(0f, Time.timeScale);
        Assert.Empty(menu.messages);
        Advertisement.Close(result);
        Frames(1);
        Assert.Equal(0.5f, Time.timeScale);
        Assert.Equal(new[] { "restart" }, menu.messages);
    }

    [Fact]
    public void ShowAdThenLoadTellsTheLevelObjectOnceAndALaterAdTellsTheMenu() {
        Scene("1234567");
        Receiver level = new GameObject("Level").AddComponent<Receiver>();
        ads.ShowAdThenLoad(level.gameObject);
        Advertisement.Close(ShowResult.Finished);
        ads.ShowAd("");
        Advertisement.Close(ShowResult.Finished);
        // The level object hears of the first ad only; the second ad's result goes back to the
        // menu.
        Assert.Equal(new[] { "finishedAd" }, level.messages);
        Assert.Equal(new[] { "restart" }, menu.messages);
    }

    [Theory]
    [InlineData("1234567", 1)]
    [InlineData("", 0)]
    public void WithRemoveAdsBoughtOrNoGameIdNoAdShowsAndTheGameGoesOn(string gameID, int removeAds) {
        Scene(gameID);
        // This is set after the first frame, so the value counts at the time of ShowAd.
        PlayerPrefs.SetInt("rMvDsWnD", removeAds);
        ads.ShowAd("");
        Assert.False(Advertisement.isShowing);
        Assert.Equal(1f, Time.timeScale);
        // restart is sent even though no ad showed.
        Assert.Equal(new[] { "restart" }, menu.messages);
    }
}

public class StoreWindowTests : SceneTest {
    StoreWindow store;

    // Scene 0 holds the store window, which lives across loads; scene 1 is a menu.
    void Scene(Action menu = null) {
        Load(n => {
            if (n == 0) store = new GameObject("StoreWindow").AddComponent<StoreWindow>();
            else menu?.Invoke();
        });
        Frames(1);
    }

    [Fact]
    public void StartStartsTheStoreWithTheGameEconomyAndAnOwnedRemoveAdsSetsTheFlag() {
        Scene();
        Assert.Equal(0, StoreInventory.GetItemBalance("remove_ads"));
        LifetimeVG good = Assert.IsType<LifetimeVG>(Assert.Single(new StoreAssets().GetGoods()));
        PurchaseWithMarket market = Assert.IsType<PurchaseWithMarket>(good.purchaseType);
        Assert.Equal(("remove_ads", "remove_ads", 4.99), (good.itemId, market.productId, market.price));
        // The store started with no remove_ads balance, so the flag stays 0.
        Assert.Equal(0, PlayerPrefs.GetInt("rMvDsWnD"));
        StoreInventory.GiveItem("remove_ads", 1);
        // Raising the store-initialized event by hand makes the store reread the balance, now 1,
        // and set the flag.
        StoreEvents.OnSoomlaStoreInitialized();
        Assert.Equal(1, PlayerPrefs.GetInt("rMvDsWnD"));
    }

    [Fact]
    public void AnUnpaidPurchaseChangesNothingAndABoughtOneReloadsTheLevelOnce() {
        Scene();
        store.purchaseRemoveAds();
        // The market's BuyItem grants nothing, so a second of frames brings no flag and no reload.
        Frames(10);
        Assert.Equal((0, 1), (PlayerPrefs.GetInt("rMvDsWnD"), loads));
        StoreInventory.GiveItem("remove_ads", 1);
        Frames(6);
        Assert.Equal((1, 2), (PlayerPrefs.GetInt("rMvDsWnD"), loads));
        // After ten more frames there are still two loads: polling stops after the reload.
        Frames(10);
        Assert.Equal(2, loads);
    }

    [Fact]
    public void AnyLevelLoadStopsPollingForAPendingPurchase() {
        Scene();
        store.purchaseRemoveAds();
        Application.LoadLevel(1);
        StoreInventory.GiveItem("remove_ads", 1);
        Frames(10);
        // The 2 is the test's own LoadLevel(1); the grant after it sets no flag and starts no
        // reload.
        Assert.Equal((0, 2), (PlayerPrefs.GetInt("rMvDsWnD"), loads));
    }

    [Fact]
    public void RestoredRemoveAdsArrivesThroughThePollAndReloads() {
        Scene();
        store.restorePurchases();
        Frames(10);
        Assert.Equal(1, loads);
        StoreInventory.GiveItem("remove_ads", 1);
        Frames(6);
        Assert.Equal((1, 2), (PlayerPrefs.GetInt("rMvDsWnD"), loads));
    }

    [Fact]
    public void PurchaseStatusAnswersAndSendsWhetherRemoveAdsIsOwned() {
        Scene();
        Receiver asker = new GameObject("Asker").AddComponent<Receiver>();
        Assert.False(store.purchaseStatus());
        store.purchaseStatusReturnMessage(asker.gameObject);
        StoreInventory.GiveItem("remove_ads", 1);
        Assert.True(store.purchaseStatus());
        // Asking while remove_ads is owned also sets the flag.
        Assert.Equal(1, PlayerPrefs.GetInt("rMvDsWnD"));
        store.purchaseStatusReturnMessage(asker.gameObject);
        Assert.Equal(new[] { "receivePurchaseStatus False", "receivePurchaseStatus True" }, asker.messages);
    }

    [Fact]
    public void MenuItemsStayUntilRemoveAdsIsOwnedThenAreRemovedOrPinned() {
        menuItemManager pinned = null;
        Scene(() => {
            new GameObject("BuyButton").AddComponent<menuItemManager>().removeIfTrue = true;
            pinned = new GameObject("AdsTick").AddComponent<menuItemManager>();
            pinned.pos = -5f;
            pinned.transform.localPosition = new Vector3(1, 2, 3);
        });
        Application.LoadLevel(1);
        Frames(1);
        Assert.NotNull(GameObject.Find("BuyButton"));
        Assert.Equal(new Vector3(1, 2, 3), pinned.transform.position);
        StoreInventory.GiveItem("remove_ads", 1);
        Application.LoadLevel(1);
        // No frame runs before this Find, so the button goes during the load itself.
        Assert.Null(GameObject.Find("BuyButton"));
        pinned.transform.position = new Vector3(1, 7, 3);
        Frames(1);
        // A frame later, y is back at pos, -5, while x and z keep the values just set.
        Assert.Equal(new Vector3(1, -5, 3), pinned.transform.position);
    }
}
