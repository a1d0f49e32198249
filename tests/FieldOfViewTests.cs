/*
 * Drives the player's field-of-view component through a scripted scene and checks its scan, its
 * three damage abilities, the crate push and the yaw-to-direction helper. The constructor places
 * the player at the origin and steps once. Each test then adds enemies, walls, boxes or crates and
 * advances SceneLoop so the scan or the ability coroutines can run. Timings are checked by
 * stepping to just before and just after the expected moment. Spawned effects are found by their
 * "(Clone)" names, and the audio source's played list is compared as an array of clip names.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class FieldOfViewTests : SceneTest
{
    readonly FieldOfView fov;

    public FieldOfViewTests()
    {
        fov = SceneLayout.Player(Vector3.zero);
        SceneLoop.Step(.02f);
    }

    /// <summary>
    /// Unity gives instantiated prefabs the "(Clone)" suffix, so an effect counts as spawned when
    /// any transform in the scene carries that name; this does not tell how many copies were made.
    /// </summary>
    static bool Spawned(string effect) => Object.FindObjectsOfType<Transform>().Any(t => t.name == effect + "(Clone)");

    [Fact]
    public void Scan_ListsTheTargetsInTheCone()
    {
        // The enemy stands straight ahead at 5 units, and 0.2 s of steps gives the scan time to
        // run. The same target must then appear both in the component's transform list and in the
        // player controller's GameObject list.
        var front = SceneLayout.Enemy("Front", new Vector3(0, 0, 5));

        SceneLoop.Step(.2f);

        Assert.Equal(new[] { front.transform }, fov.enemies);
        Assert.Equal(new[] { front.gameObject }, fov.playerController.enemies);
    }

    [Fact]
    public void Scan_LeavesOutWhatIsOutsideTheAngleOrRadiusOrBehindAWall()
    {
        // Front is about 18 degrees off the forward axis at about 6.3 units, so it passes both the
        // angle and the radius check. Side is about 56 degrees off, Behind is 180 degrees off, and
        // Far is straight ahead at 11 units, so each of these is meant to fail the angle or the
        // radius check.
        var front = SceneLayout.Enemy("Front", new Vector3(-2, 0, 6));
        SceneLayout.Enemy("Side", new Vector3(6, 0, 4));
        SceneLayout.Enemy("Behind", new Vector3(0, 0, -5));
        SceneLayout.Enemy("Far", new Vector3(0, 0, 11));
        // The wall is placed before Walled so that the sight check toward that enemy has something
        // to hit; only Front may remain in the list.
        SceneLayout.Wall(new Vector3(3, 0, 3), 1f);
        SceneLayout.Enemy("Walled", new Vector3(4, 0, 6));

        SceneLoop.Step(.2f);

        Assert.Equal(new[] { front.transform }, fov.enemies);
    }

    [Fact]
    public void Scan_LeavesOutTreasureAndGoesOn()
    {
        // The box stands on the line of sight in front of Front, so the scan must not treat it as
        // a wall. The enemy behind it is still listed, and the box itself is not.
        SceneLayout.TreasureBox(new Vector3(0, 0, 3));
        var front = SceneLayout.Enemy("Front", new Vector3(0, 0, 5));

        SceneLoop.Step(.2f);

        Assert.Equal(new[] { front.transform }, fov.enemies);
    }

    [Fact]
    public void Ability_SpinDamagesWhatItSeesEveryDetectDelay()
    {
        // Front gets an extra Health component to show that the spin damages both the enemy's own
        // health and any Health on the same object. Behind is outside the cone and must keep its
        // full 100.
        var front = SceneLayout.Enemy("Front", new Vector3(0, 0, 5));
        var health = front.gameObject.AddComponent<Health>();
        var behind = SceneLayout.Enemy("Behind", new Vector3(0, 0, -5));
        var box = SceneLayout.TreasureBox(new Vector3(-2, 0, 6));
        // Fills the ability fields that the call below reads back through spinRadius and
        // spinAngle.
        fov.PopulateAbilitiesField(10f, 90f, 0f, 0f, 0f, 0f);
        fov.detect = true;

        // Mode 1 is the spin. The effect and the "spin" clip come at once, and the damage lands in
        // the following steps.
        fov.DetectEnemies(1, fov.spinRadius, fov.spinAngle, 20f, 1.5f, 0, 0f);
        Assert.True(Spawned("SpinEffect"));
        Assert.Equal(new[] { "spin" }, fov.abilitiesAudioSource.played);
        SceneLoop.Step(.2f);

        // Within the first 0.2 s Front drops from 100 to 70, the box inside the cone is switched
        // off, and the camera shaker has moved away from its rest position.
        Assert.Equal(70f, front.health);
        Assert.Equal(70f, health.health);
        Assert.Equal(100f, behind.health);
        Assert.False(box.gameObject.activeSelf);
        Assert.NotEqual(Vector3.zero, SceneLayout.shaker.transform.localPosition);
        // While detect stays raised the hits repeat every detect delay, so 0.6 s more is enough to
        // kill Front.
        SceneLoop.Step(.6f);
        Assert.False(front.isAlive);
    }

    [Fact]
    public void Ability_Mode1HitsEveryDamageInterval()
    {
        var front = SceneLayout.Enemy("Front", new Vector3(0, 0, 5));
        fov.detect = true;

        // With the sixth argument at 1 and the last at 0.5, the first hit waits a full interval.
        // Health is still 100 at 0.4 s and is 90 at 0.5 s, which is one hit of 10.
        fov.DetectEnemies(0, 10f, 90f, 10f, 1f, 1, .5f);
        SceneLoop.Step(.4f);
        Assert.Equal(100f, front.health);
        SceneLoop.Step(.1f);
        Assert.Equal(90f, front.health);
    }

    [Fact]
    public void Ability_SlayLandsAfterAFifthOfASecond()
    {
        fov.detect = true;

        // Slay needs no target. Its effect is absent at 0.1 s and present at 0.2 s, and the "dash"
        // clip plays with it.
        fov.DetectEnemies(2, 8f, 120f, 10f, 1f, 0, 0f);
        SceneLoop.Step(.1f);
        Assert.False(Spawned("SlayEffect"));
        SceneLoop.Step(.1f);
        Assert.True(Spawned("SlayEffect"));
        Assert.Equal(new[] { "dash" }, fov.abilitiesAudioSource.played);
    }

    [Fact]
    public void Ability_StoppingEndsTheDamage()
    {
        var front = SceneLayout.Enemy("Front", new Vector3(0, 0, 5));
        fov.detect = true;
        // Mode 0 hits at once, taking health from 100 to 90 within 0.2 s.
        fov.DetectEnemies(0, 10f, 90f, 10f, 1f, 0, 0f);
        SceneLoop.Step(.2f);

        // StopDetectCoroutine ends the repeating hits, so a further second leaves health at 90.
        fov.StopDetectCoroutine();
        SceneLoop.Step(1f);
        Assert.Equal(90f, front.health);

        // Restarting gives one more hit (80), but with detect lowered that hit does not repeat
        // over the next second.
        fov.DetectEnemies(0, 10f, 90f, 10f, 1f, 0, 0f);
        fov.detect = false;
        SceneLoop.Step(1f);
        Assert.Equal(80f, front.health);
    }

    [Fact]
    public void Push_MovesCratesWithin5UnitsAndShakesTheCamera()
    {
        // The crates sit 3 and 8 units behind the player. Only the one within the 5-unit push
        // range moves, and it moves away from the player, toward negative z.
        var near = SceneLayout.Crate("Near", new Vector3(0, 0, -3));
        var far = SceneLayout.Crate("Far", new Vector3(0, 0, -8));

        fov.ApplyForce();
        SceneLoop.Step(.1f);

        Assert.True(near.velocity.z < 0);
        Assert.Equal(Vector3.zero, far.velocity);
        Assert.True(Spawned("ImpactEffect"));
        Assert.Equal(new[] { "slay" }, fov.abilitiesAudioSource.played);
        Assert.NotEqual(Vector3.zero, SceneLayout.shaker.transform.localPosition);
        // After 0.4 s in all, the shake has ended and the shaker is back at its rest position.
        SceneLoop.Step(.3f);
        Assert.Equal(Vector3.zero, SceneLayout.shaker.transform.localPosition);
    }

    [Fact]
    public void Direction_YawToFlatDirection()
    {
        // A yaw of 90 degrees makes the difference between global and local angles visible.
        fov.transform.eulerAngles = new Vector3(0, 90, 0);

        // A global angle ignores the yaw, so 0 degrees points to +z (x = 0) and 90 degrees to +x.
        // A local angle adds the 90 degree yaw, so 0 becomes +x and 90 becomes 180 degrees,
        // pointing to -z. The precision of 5 digits absorbs float rounding in sine and cosine.
        Assert.Equal(0f, fov.DirFromAngle(0, true).x, 5);
        Assert.Equal(1f, fov.DirFromAngle(90, true).x, 5);
        Assert.Equal(1f, fov.DirFromAngle(0, false).x, 5);
        Assert.Equal(-1f, fov.DirFromAngle(90, false).z, 5);
    }
}
