/*
 * Tests for the scene components. Each test builds objects inside Load, advances the game with
 * Frames, and then checks transforms, meshes, renderers or animation speeds. Touch input is faked
 * by assigning Input.touches before stepping a frame. The Joystick, ShadowOver and Animated
 * helpers build the scenes that several tests share.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ScriptTests : SceneTest {
    [Fact]
    public void TheCubeTurnsAboutItsForwardAxisUntilPausedAndAgainAfter() {
        CubeRotator cube = null;
        Load(n => {
            cube = new GameObject("Cube").AddComponent<CubeRotator>();
            cube.speed = 90f;
        });
        Frames(10);
        // Ten frames at speed 90 should be a quarter turn about the forward axis, which swings the
        // up vector from +y to -x.
        Assert.Equal(-1f, (cube.transform.rotation * Vector3.up).x, 3);
        cube.togglePauseRotation();
        Frames(10);
        // While paused, ten more frames must leave the up vector still on -x.
        Assert.Equal(-1f, (cube.transform.rotation * Vector3.up).x, 3);
        cube.togglePauseRotation();
        Frames(10);
        // After resuming, another quarter turn brings the total to a half turn, so up now points
        // along -y.
        Assert.Equal(-1f, (cube.transform.rotation * Vector3.up).y, 3);
    }

    Joystick3D Joystick(float radius, float deadzone) {
        Joystick3D stick = null;
        Load(n => {
            Camera cam = new GameObject("Camera").AddComponent<Camera>();
            GameObject bg = new GameObject("Background");
            // The background sits one unit in front of the camera, so a touch at the screen centre
            // casts a ray onto its thin collider.
            bg.transform.localPosition = new Vector3(0, 0, 1);
            bg.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.4f, 0.02f);
            GameObject nub = new GameObject("Nub");
            nub.transform.parent = bg.transform;
            // The nub is a child of the background, so its localPosition is the offset that the
            // joystick drags and the tests read.
            stick = bg.AddComponent<Joystick3D>();
            (stick.joystick, stick.bg, stick.cam, stick.radius, stick.deadzone) = (nub, bg, cam, radius, deadzone);
        });
        return stick;
    }

    // One frame with one finger at screen (x, y) of the 800 by 600 camera; (400, 300) is the background's centre.
    static void Touch(TouchPhase phase, float x, float y = 300) {
        Input.touches = new[] { new Touch { fingerId = 2, position = new Vector2(x, y), phase = phase } };
        Frames(1);
    }

    [Fact]
    public void TheJoystickFollowsTheFingerThatBeganOnItWithinItsRadius() {
        Joystick3D stick = Joystick(0.1f, 0f);
        Touch(TouchPhase.Began, 400);
        Touch(TouchPhase.Moved, 500);
        // A drag of 100 pixels goes past the 0.1 radius, so the nub is clamped to 0.1 and the
        // output position saturates at 1.
        Assert.Equal(0.1f, stick.joystick.transform.localPosition.x, 4);
        Assert.Equal(1f, stick.position.x, 4);
        Touch(TouchPhase.Ended, 500);
        // Lifting the finger recentres the nub and zeroes the output.
        Assert.Equal((Vector3.zero, 0f), (stick.joystick.transform.localPosition, stick.position.x));
        stick.Disable();
        Assert.False(stick.gameObject.activeInHierarchy);
    }

    [Fact]
    public void InsideTheDeadzoneThePositionIsZeroAndNoTouchesRecentre() {
        Joystick3D stick = Joystick(1f, 0.5f);
        Touch(TouchPhase.Began, 400);
        Touch(TouchPhase.Moved, 500);
        // With radius 1 the nub follows the finger to about 0.19. That is below the 0.5 deadzone,
        // so the output stays zero.
        Assert.Equal(0.19f, stick.joystick.transform.localPosition.x, 2);
        Assert.Equal(0f, stick.position.magnitude);
        // An empty touch array for one frame must also recentre the nub.
        Input.touches = new Touch[0];
        Frames(1);
        Assert.Equal(Vector3.zero, stick.joystick.transform.localPosition);
    }

    [Fact]
    public void ATouchThatBeganOffTheJoystickIsIgnored() {
        Joystick3D stick = Joystick(0.1f, 0f);
        // The screen corner misses the background collider, so the later drag must not move the
        // stick.
        Touch(TouchPhase.Began, 0, 0);
        Touch(TouchPhase.Moved, 500);
        Assert.Equal((Vector3.zero, 0f), (stick.joystick.transform.localPosition, stick.position.x));
    }

    GameObject ShadowOver(int groundLayer, Quaternion tilt) {
        Load(n => {
            GameObject ground = new GameObject("Ground");
            ground.layer = groundLayer;
            ground.transform.localRotation = tilt;
            // The box is one unit tall and centred on the origin, so its top face lies at 0.5
            // under the sprite at height 2.
            ground.AddComponent<BoxCollider>().size = new Vector3(10, 1, 10);
            GameObject sprite = new GameObject("Sprite");
            sprite.transform.localPosition = new Vector3(0, 2, 0);
            SpriteShadow shadow = sprite.AddComponent<SpriteShadow>();
            (shadow.raycastLayer, shadow.spriteSize, shadow.shadowMaterial) = (8, 2f, new Material());
        });
        Frames(1);
        // The shadow is looked up as a child named SpriteShadow under Sprite.
        return GameObject.Find("Sprite/SpriteShadow");
    }

    [Fact]
    public void TheShadowLiesOnTheGroundUnderTheSpriteTurnedToItsSlope() {
        Quaternion tilt = Quaternion.AngleAxis(20, Vector3.forward);
        GameObject shadow = ShadowOver(8, tilt);
        // A spriteSize of 2 gives a quad whose corners sit one unit out on x and z.
        Assert.Equal(new Vector3(1, 0, 1), shadow.GetComponent<MeshFilter>().mesh.vertices[2]);
        Assert.NotNull(shadow.GetComponent<MeshRenderer>().material);
        Assert.True(shadow.GetComponent<MeshRenderer>().enabled);
        // Tilted 20 degrees, the top face directly below the sprite is at 0.5 / cos 20 ≈ 0.532,
        // and the shadow is expected 0.05 above that.
        Assert.Equal(0.5f / System.MathF.Cos(20 * System.MathF.PI / 180) + 0.05f, shadow.transform.position.y, 3);
        Vector3 up = shadow.transform.rotation * Vector3.up, normal = tilt * Vector3.up;
        Assert.Equal(normal.x, up.x, 4);
        Assert.Equal(normal.y, up.y, 4);
    }

    [Fact]
    public void WithNoGroundOnItsLayerTheShadowIsHiddenFarBelow() {
        // The ground is on layer 0 but the shadow casts against layer 8, so no ground is hit.
        GameObject shadow = ShadowOver(0, Quaternion.identity);
        Assert.False(shadow.GetComponent<MeshRenderer>().enabled);
        Assert.Equal(new Vector3(0, -10000, 0), shadow.transform.position);
    }

    [Fact]
    public void ThePlantSwingsWithinItsBoundsAlsoWhileTheGameIsPaused() {
        GameObject plant = null;
        Load(n => {
            plant = new GameObject("Plant");
            plant.transform.localScale = new Vector3(1, 2, 1);
            plant.AddComponent<VegitationWobble>().wobbleSpeed = 2f;
        });
        List<float> heights = new List<float>();
        for (int i = 0; i < 50; i++) {
            // Time is frozen for the last ten frames. The bounds below must still hold there, and
            // the wobble is expected to keep moving.
            if (i == 40) Time.timeScale = 0f;
            Frames(1);
            heights.Add(plant.transform.localScale.y);
        }
        Assert.All(heights, height => Assert.InRange(height, 1.6f, 2.4f));
        // The y scale swings about its starting 2 by at most 0.4 either way, and the span of the
        // samples must fall between 0.7 and 0.8.
        Assert.InRange(heights.Max() - heights.Min(), 0.7f, 0.8f);
    }

    static Animation Animated(float animSpeed) {
        GameObject go = new GameObject("Animated");
        Animation animation = go.AddComponent<Animation>();
        // Both states start at 0.5, so a changed speed shows that AnimationConfig acted on it.
        animation.states.Add(new AnimationState { speed = 0.5f });
        animation.states.Add(new AnimationState { speed = 0.5f });
        go.AddComponent<AnimationConfig>().animSpeed = animSpeed;
        return animation;
    }

    [Fact]
    public void EveryAnimationStatePlaysAtAnimSpeedExceptAtOne() {
        Animation fast = null, plain = null;
        Load(n => {
            fast = Animated(2f);
            plain = Animated(1f);
        });
        Frames(1);
        Assert.Equal(new[] { 2f, 2f }, fast.states.Select(state => state.speed));
        // With animSpeed 1 the states keep their original 0.5.
        Assert.Equal(new[] { 0.5f, 0.5f }, plain.states.Select(state => state.speed));
    }
}
