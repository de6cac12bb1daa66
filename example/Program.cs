// Plays the host's part for the game's scripts on the engine stand-in: builds the scenes, steps
// eight seconds of frames, presses what the game's buttons would call, drags one finger on the
// joystick, and prints the log and one line a second of what the screen would show.
using System;
using System.Reflection;
using Soomla.Store.Example;
using UnityEngine;
using UnityEngine.Advertisements;

// The menu's button scripts, which the ad manager tells to restart once an ad is over.
class MenuButtons : MonoBehaviour {
    void restart() { Debug.Log("menu: restart"); }
}

static class Program {
    static GameObject cube, sprite, plant, animated;
    static Joystick3D joystickScript;

    // Scene 0 holds the objects that live across loads; scene 1 is the main menu.
    static void Build(int level) {
        if (level == 0) {
            new GameObject("StoreWindow").AddComponent<StoreWindow>();
            AdManager ads = new GameObject("AdManager").AddComponent<AdManager>();
            // gameID is a private field, so it is set by reflection. Advertisement.IsReady is true
            // only for a non-empty id, which lets the ad at frame 35 show.
            typeof(AdManager).GetField("gameID", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(ads, "1234567");
            return;
        }
        GameObject ui = new GameObject("UI");
        // This has the same name and parent as the Receiver in the tests' ad scene, where the menu
        // gets restart once an ad closes.
        new GameObject("MenubuttonScrips").AddComponent<MenuButtons>().transform.parent = ui.transform;
        new GameObject("RemoveAdsButton").AddComponent<menuItemManager>().removeIfTrue = true;

        cube = new GameObject("MenuCube");
        cube.AddComponent<CubeRotator>().speed = 15f;

        Camera cam = new GameObject("UICamera").AddComponent<Camera>();
        GameObject bg = new GameObject("JoystickBG");
        // The camera sits at the origin facing +z, so this box spans z 0.99 to 1.01 and x -0.2 to
        // 0.2. With the 800 by 600 view and a 60 degree field, a touch at x 420 hits at world x
        // (2·420/800 − 1)·tan 30°·800/600 ≈ 0.038, while x 600 gives ≈ 0.385, which is off the
        // box.
        bg.transform.localPosition = new Vector3(0, 0, 1);
        bg.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.4f, 0.02f);
        GameObject nub = new GameObject("JoystickNub");
        nub.transform.parent = bg.transform;
        Joystick3D joystick = joystickScript = bg.AddComponent<Joystick3D>();
        joystick.joystick = nub;
        joystick.bg = bg;
        joystick.cam = cam;
        joystick.radius = 0.1f;
        joystick.deadzone = 0.2f;

        GameObject ground = new GameObject("Ground");
        // Layer 8 matches the shadow's raycastLayer. The box's top is at y 0.5 and it spans x -5
        // to 5.
        ground.layer = 8;
        ground.AddComponent<BoxCollider>().size = new Vector3(10, 1, 10);
        sprite = new GameObject("Hero");
        // The hero starts above the ground. At frame 65 it moves to x 20, past the ground's edge.
        sprite.transform.localPosition = new Vector3(0, 2, 0);
        SpriteShadow shadow = sprite.AddComponent<SpriteShadow>();
        shadow.raycastLayer = 8;
        shadow.shadowMaterial = new Material();

        plant = new GameObject("Bush");
        plant.transform.localScale = new Vector3(1, 2, 1);
        plant.AddComponent<VegitationWobble>();

        animated = new GameObject("Bird");
        Animation animation = animated.AddComponent<Animation>();
        animation.states.Add(new AnimationState { name = "fly" });
        animation.states.Add(new AnimationState { name = "land" });
        animated.AddComponent<AnimationConfig>().animSpeed = 1.5f;
    }

    static void Touch(TouchPhase phase, float x) {
        // y 300 is the middle of the camera's 600 pixel height.
        Input.touches = new[] { new Touch { fingerId = 0, position = new Vector2(x, 300), phase = phase } };
    }

    static void Main() {
        Application.sceneBuilder = Build;
        Application.LoadLevel(0);
        // One frame runs Awake and Start for scene 0's scripts before scene 1 loads. That load
        // removes every root object not marked kept, so the Find calls at frames 25 to 35 rely on
        // these two objects being kept.
        Application.Step(0.1f);
        Application.LoadLevel(1);
        for (int frame = 1; frame <= 80; frame++) {
            switch (frame) {
                case 5: Touch(TouchPhase.Began, 400); break;
                case 6: Touch(TouchPhase.Moved, 420); break;
                case 12: Touch(TouchPhase.Moved, 600); break;
                case 22: Touch(TouchPhase.Ended, 600); break;
                // Touches persist until replaced, so without this the Ended touch would be seen
                // again every frame.
                case 23: Input.touches = new Touch[0]; break;
                case 25: GameObject.Find("StoreWindow").GetComponent<StoreWindow>().purchaseRemoveAds(); break;
                case 30: GameObject.Find("StoreWindow").GetComponent<StoreWindow>().restorePurchases(); break;
                case 35: GameObject.Find("AdManager").GetComponent<AdManager>().ShowAd(""); break;
                // This comes ten frames after the ad starts. While an ad shows, the tests expect a
                // time scale of 0, and Step multiplies deltaTime by it, so those frames add no
                // time.
                case 45: Advertisement.Close(ShowResult.Finished); break;
                case 50: cube.GetComponent<CubeRotator>().togglePauseRotation(); break;
                case 60: cube.GetComponent<CubeRotator>().togglePauseRotation(); break;
                case 65: sprite.transform.localPosition = new Vector3(20, 2, 0); break;
            }
            Application.Step(0.1f);
            if (frame % 10 == 0) Show(frame / 10);
        }
    }

    static void Show(int second) {
        Quaternion q = cube.transform.rotation;
        // Find matches path endings, so this reaches a child named SpriteShadow under Hero.
        GameObject shadow = GameObject.Find("Hero/SpriteShadow");
        string shadowText = shadow.GetComponent<MeshRenderer>().enabled ? "at " + shadow.transform.position : "hidden";
        string speeds = "";
        foreach (AnimationState state in animated.GetComponent<Animation>()) speeds += " " + state.name + " " + state.speed;
        // 2·atan2(z, w) is the angle of a turn about the z axis: q = (0, 0, sin 15°, cos 15°)
        // prints 30.0. A turn about another axis would not read correctly.
        Console.WriteLine($"[{second}s] timeScale {Time.timeScale}, cube {2 * Math.Atan2(q.z, q.w) * 180 / Math.PI:F1} deg, " +
            $"joystick {joystickScript.position}, shadow {shadowText}, bush height {plant.transform.localScale.y:F2}, animations{speeds}");
    }
}
