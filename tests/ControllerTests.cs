/*
 * Drives the car controllers and small behaviours on scenes built through Game, stepping the
 * shared Host clock in 1/60 s frames and checking positions, angles and flags after set frame
 * counts. Car builds a one-car scene through Game's scene argument, so each test starts from a
 * reset Host and restored statics. Tap and Run then move that same clock forward. Tests must run
 * one at a time, which Game's assembly attribute ensures, because Host, Time.timeScale and the
 * game's statics are shared.
 */
using UnityEngine;
using Xunit;

/// <summary>The car controllers that the level scene does not use, each on a scene of the one car it drives.</summary>
public class ControllerTests
{
    /// <summary>
    /// Builds a scene with one object named Car, with an empty child for each part name, adds T to
    /// it, then fills each public GameObject field of T with the child whose name equals the
    /// field's name. A field with no matching child fails on .gameObject, so the parts listed must
    /// cover those fields. The lambda runs inside the Game constructor, so script is set before Car
    /// returns.
    /// </summary>
    static T Car<T>(params string[] parts) where T : MonoBehaviour
    {
        T script = null;
        new Game(scene: _ =>
        {
            var car = new GameObject("Car");
            foreach (string part in parts) new GameObject(part).transform.SetParent(car.transform, false);
            script = car.AddComponent<T>();
            foreach (var field in typeof(T).GetFields())
                if (field.FieldType == typeof(GameObject)) field.SetValue(script, car.transform.Find(field.Name).gameObject);
        });
        return script;
    }

    /// <summary>
    /// The extra frame after the tap gives the controller an Update with the tap pending before the
    /// test asserts anything.
    /// </summary>
    static void Tap() { Host.Tap(Vector3.zero); Host.Step(Game.Frame); }
    /// <summary>
    /// Rounds to whole 60 Hz frames, so 1.5 s is 90 steps and 0.6 s is 36.
    /// </summary>
    static void Run(float seconds) { for (int i = 0; i < Mathf.Round(seconds * 60); i++) Host.Step(Game.Frame); }

    [Fact]
    public void PlayerScriptTurnsItsBodyToNinetyAtThirtyDegreesASecond()
    {
        var car = Car<PlayerScript>("tyre1", "tyre2", "chasis");
        // After a tap the body turns at about 30° a second. At 1.5 s the yaw is about 45°, and by
        // 3.1 s it stops at 90° with tyre1 matching. Facing 90°, it covers about 5 units of x in a
        // second, and a second tap turns it back to 0 within 3.1 s.
        Tap();
        Run(1.5f);
        Assert.InRange(car.transform.eulerAngles.y, 44, 47);
        Run(1.6f);
        Assert.Equal(90, car.transform.eulerAngles.y, 1);
        Assert.Equal(90, car.tyre1.transform.eulerAngles.y, 1);
        float x = car.transform.position.x;
        Run(1f);
        Assert.Equal(x + 5, car.transform.position.x, 1);
        Tap();
        Run(3.1f);
        Assert.Equal(0, car.transform.eulerAngles.y, 1);
    }

    [Fact]
    public void NewPlayerScriptDriftsRightAndFallsOnTouchingAWall()
    {
        var car = Car<NewPlayerScript>("rightTyre", "leftTyre", "chasis");
        // The car starts as a kinematic trigger. The end of the test checks that touching a wall
        // switches both off and lets it fall below y -0.5.
        car.gameObject.AddComponent<BoxCollider>().isTrigger = true;
        car.gameObject.AddComponent<Rigidbody>().isKinematic = true;
        Tap();
        Run(0.6f);
        // 0.6 s (36 frames) after the tap, the car is about 4.6 ahead and has drifted just under 1
        // to the right.
        Assert.InRange(car.transform.position.z, 4.4f, 4.8f);
        Assert.InRange(car.transform.position.x, 0.85f, 1f);
        Vector3 drifted = car.transform.position;
        Run(1f);
        // It now moves only along x, 5 units a second, without turning its yaw away from 0.
        Assert.Equal(drifted.z, car.transform.position.z);
        Assert.Equal(5, car.transform.position.x - drifted.x, 1);
        Assert.Equal(0, car.transform.eulerAngles.y);
        Tap();
        Run(1f);
        Tap();
        Run(0.7f);
        drifted = car.transform.position;
        Run(0.5f);
        Assert.Equal(drifted.z, car.transform.position.z);
        // The wall is tagged Wall and stretches 40 along z, so the car's x motion meets it even if
        // z has shifted. It is placed 1.5 along +x from the car.
        var wall = new GameObject("Wall") { tag = "Wall" };
        wall.AddComponent<BoxCollider>().size = new Vector3(1, 4, 40);
        wall.transform.position = car.transform.position + new Vector3(1.5f, 0, 0);
        Run(1f);
        Assert.False(car.GetComponent<Rigidbody>().isKinematic);
        Assert.False(car.GetComponent<BoxCollider>().isTrigger);
        Assert.True(car.transform.position.y < -0.5f);
    }

    [Fact]
    public void NewPlayerScript1TurnsAtOnceToItsInspectorAngles()
    {
        // No part names are passed. The angles are set after the scene is built and before the
        // first tap. Each tap snaps the yaw straight to rotationAngleRight, then
        // rotationAngleLeft, with no frames of turning.
        var car = Car<NewPlayerScript1>();
        car.rotationAngleRight = 90;
        car.rotationAngleLeft = 0;
        Tap();
        Assert.Equal(90, car.transform.eulerAngles.y, 1);
        Run(1f);
        // Precision 0 rounds x to a whole number, so anything from 7.5 to 8.5 passes.
        Assert.Equal(8, car.transform.position.x, 0);
        Tap();
        Assert.Equal(0, car.transform.eulerAngles.y, 1);
    }

    [Fact]
    public void NewPlayerScript2FollowsItsCurveToFiveRightAndTenAhead()
    {
        var car = Car<NewPlayerScript2>();
        // Half a second of driving first, so start is where the curve begins rather than the spawn
        // point.
        Run(0.5f);
        Vector3 start = car.transform.position;
        Tap();
        Run(0.5f);
        Assert.True(car.startRotation);
        // Steps up to 60 more frames, stopping on the frame that clears startRotation. The car
        // should then sit within 0.2 of start plus (5, 0, 10).
        for (int i = 0; i < 60 && car.startRotation; i++) Host.Step(Game.Frame);
        Assert.False(car.startRotation);
        Assert.True(Vector3.Distance(start + new Vector3(5, 0, 10), car.transform.position) < 0.2f);
    }

    [Fact]
    public void NewPlayerScript3TurnsUntilItsYawPassesTen()
    {
        var car = Car<NewPlayerScript3>("baseOfCar", "chasis", "leftWheel", "rightWheel");
        Tap();
        // isRotating is already true after the tap's single frame. Within 1.5 s it clears once yaw
        // passes 10, overshooting by at most 0.2. Meanwhile the chasis leans more than 1° about z
        // and the car passes z 11.
        Assert.True(car.isRotating);
        Run(1.5f);
        Assert.False(car.isRotating);
        Assert.InRange(car.transform.eulerAngles.y, 10, 10.2f);
        Assert.True(car.chasis.transform.localEulerAngles.z > 1);
        Assert.True(car.transform.position.z > 11);
        Run(2f);
        // Two more seconds bring baseOfCar's local yaw back to 0. A second tap then adds another
        // 10°, to about 20.
        Assert.InRange(car.baseOfCar.transform.localEulerAngles.y, 0, 0.01f);
        Tap();
        Run(1.5f);
        Assert.InRange(car.transform.eulerAngles.y, 20, 20.3f);
    }

    [Fact]
    public void TheWaterScrollsItsTexture()
    {
        var game = new Game();
        game.Run(2f);
        // 120 frames of scrolling put the texture offset's y at 0.06, about 0.03 a second,
        // compared to two decimal places.
        Assert.Equal(0.06f, Object.FindObjectOfType<WaterMove>().GetComponent<MeshRenderer>().material.mainTextureOffset.y, 2);
    }

    [Fact]
    public void APopupGrowsToOnePointTwoAndSettles()
    {
        var game = new Game();
        Transform popup = Game.Manager.gameCompleteUI.transform;
        popup.gameObject.SetActive(true);
        Assert.Equal(Vector3.zero, popup.localScale);
        float largest = 0;
        // Clamp with the running maximum as its lower bound keeps the largest x scale seen, and 9
        // only caps it. The peak must reach 1.15–1.2 before the scale settles at exactly one.
        for (int i = 0; i < 30; i++) { Host.Step(Game.Frame); largest = Mathf.Clamp(popup.localScale.x, largest, 9); }
        Assert.InRange(largest, 1.15f, 1.2f);
        Assert.Equal(Vector3.one, popup.localScale);
        var large = new GameObject("Large");
        large.transform.localScale = Vector3.one * 2;
        // An anim_Popup on an object already scaled to 2 leaves that scale alone, and a scale
        // later set to 1 stays at 1.
        large.AddComponent<anim_Popup>();
        game.Run(0.5f);
        Assert.Equal(Vector3.one * 2, large.transform.localScale);
        large.transform.localScale = Vector3.one;
        game.Run(0.1f);
        Assert.Equal(Vector3.one, large.transform.localScale);
    }

    [Fact]
    public void DelayToInvokeDoWaitsInScaledTimeAndNoPointerIsOverTheUI()
    {
        var game = new Game();
        bool ran = false;
        Game.Manager.StartCoroutine(Yu_Util.DelayToInvokeDo(() => ran = true, 1f));
        // The wait counts only scaled time, so two seconds at timeScale 0 add nothing. Then 0.9 s
        // is too early and 1.1 s is enough. timeScale is a static, so it is set back to 1 straight
        // away.
        Time.timeScale = 0;
        game.Run(2f);
        Time.timeScale = 1;
        game.Run(0.9f);
        Assert.False(ran);
        game.Run(0.2f);
        Assert.True(ran);
        // The event system's raycast adds no results, so no screen point counts as over the UI.
        Assert.False(Yu_Util.IsPointerOverGameObject(new Vector2(540, 960)));
    }
}
