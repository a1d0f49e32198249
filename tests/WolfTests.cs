/*
 * Checks the companion AI as it follows the player, fights enemies and animals, and answers a
 * recall. Companion places the player at the origin, sets the level, puts the wolf or dragon 1.5
 * units away and steps 0.1 s. The tests then move the player or add targets and use Until to wait
 * for WolfAI.State values. The level gates behaviour: from level 2 the companion follows on its
 * own, on level 1 it acts only after a tag button, and the recall whistle plays on level 4 but not
 * on level 3.
 */
using UnityEngine;
using Xunit;
using static WolfAI;

public class WolfTests : SceneTest
{
    Transform player;

    /// <summary>
    /// Keeps the player's transform in a field so the tests can move the player later.
    /// </summary>
    WolfAI Companion(int level, bool dragon = false)
    {
        player = SceneLayout.Player(Vector3.zero).transform;
        SceneLayout.Level(level);
        var wolf = SceneLayout.Companion("Wolf", new Vector3(1.5f, 0, 0), dragon);
        SceneLoop.Step(.1f);
        return wolf;
    }

    static float Distance(Component a, Transform b) => Vector3.Distance(a.transform.position, b.position);

    [Fact]
    public void Follow_RunsAfterThePlayerFromLevel2()
    {
        var wolf = Companion(2);
        Assert.Equal(State.Idle, wolf.currentState);

        // At -6 the player is 7.5 units from the wolf, far enough to start a follow. Following
        // uses animation state 2 and the run speed, and the wolf goes idle again once it is within
        // stopFollowDist.
        player.position = new Vector3(-6, 0, 0);
        Assert.True(Until(() => wolf.currentState == State.Follow));
        Assert.Equal(2, wolf.anim.GetInteger("AnimState"));
        Assert.Equal(wolf.runSpeed, wolf.agent.speed);
        Assert.True(Until(() => wolf.currentState == State.Idle));
        Assert.True(Distance(wolf, player) <= wolf.stopFollowDist);
    }

    [Fact]
    public void Follow_HoldsItsStateBetweenStopAndStartDistance()
    {
        var wolf = Companion(2);
        // At 2.5 units the wolf does not start following and stays idle for a full second.
        player.position = new Vector3(-1, 0, 0);
        Assert.False(Until(() => wolf.currentState != State.Idle, 1f));

        player.position = new Vector3(-6, 0, 0);
        // Yet a wolf that is already following keeps following for another step under 3 units, so
        // the state holds between the stop and start distances.
        Assert.True(Until(() => wolf.currentState == State.Follow && Distance(wolf, player) < 3f));
        SceneLoop.Step(.02f);
        Assert.Equal(State.Follow, wolf.currentState);
    }

    [Fact]
    public void Follow_Level1UntaggedStaysPut()
    {
        var wolf = Companion(1);
        player.position = new Vector3(-6, 0, 0);

        // With no tag flag raised on level 1, two seconds pass and the wolf has not moved at all.
        SceneLoop.Step(2f);

        Assert.Equal(new Vector3(1.5f, 0, 0), wolf.transform.position);
    }

    [Fact]
    public void Tag_ButtonsMakeCompanionsActOnLevel1()
    {
        var wolf = Companion(1);
        // The same wolf fills both companion slots, so one body is used to check both buttons.
        var gui = SceneLayout.Gui(wolf, wolf);
        player.position = new Vector3(-6, 0, 0);

        // TagFriend raises the static friend flag, which lets the level 1 companion follow.
        gui.TagFriend();
        Assert.True(GuiManager.tagfrnd);
        Assert.True(Until(() => Distance(wolf, player) <= wolf.stopFollowDist));

        // With the friend flag lowered and the dragon flag raised, the companion still follows the
        // player to a farther position.
        GuiManager.tagfrnd = false;
        gui.TagDragon();
        Assert.True(GuiManager.tagDragn);
        player.position = new Vector3(-12, 0, 0);
        Assert.True(Until(() => Distance(wolf, player) <= wolf.stopFollowDist));
    }

    [Fact]
    public void Fight_AttacksAnEnemyInSightChasesItAndLeavesItDead()
    {
        var wolf = Companion(2);
        var enemy = SceneLayout.Enemy("Enemy", new Vector3(1.5f, 0, 4));

        Assert.True(Until(() => wolf.currentState == State.Attack));
        Assert.Same(enemy, wolf.enemy);
        // Attack uses animation state 3 or 6 and stops the agent. The wolf then chases the enemy
        // and attacks again once it is within attackRadius.
        Assert.Contains(wolf.anim.GetInteger("AnimState"), new[] { 3, 6 });
        Assert.Equal(0f, wolf.agent.speed);
        Assert.True(Until(() => wolf.currentState == State.FollowEnemy));
        Assert.True(Until(() => wolf.currentState == State.Attack && Distance(wolf, enemy.transform) <= wolf.attackRadius));

        // A fatal hit ends the fight, and the wolf returns to following.
        enemy.ApplyDamage(100f, true);
        Assert.True(Until(() => wolf.currentState == State.Follow));
    }

    [Fact]
    public void Fight_IgnoresAnEnemyBehindAWall()
    {
        var wolf = Companion(2);
        SceneLayout.Enemy("Enemy", new Vector3(1.5f, 0, 5));
        // The wall sits halfway along the line between wolf and enemy, so the wolf stays idle.
        SceneLayout.Wall(new Vector3(1.5f, 0, 2.5f), 1f);

        Assert.False(Until(() => wolf.currentState != State.Idle, 1f));
    }

    [Fact]
    public void Fight_SeesAnEnemyPastThePlayer()
    {
        var wolf = Companion(2);
        // The player stands between the wolf and this enemy but does not block the wolf's sight.
        var enemy = SceneLayout.Enemy("Enemy", new Vector3(-2.5f, 0, 0));

        Assert.True(Until(() => wolf.currentState == State.Attack));
        Assert.Same(enemy, wolf.enemy);
    }

    [Fact]
    public void Fight_AttacksAnAnimalWhileInSight()
    {
        var wolf = Companion(2);
        var deer = SceneLayout.Animal("Deer", new Vector3(1.5f, 0, 4));

        Assert.True(Until(() => wolf.currentState == State.Attack));
        // Against an animal the wolf stays in Attack as long as the animal is active. Deactivating
        // it ends the fight.
        Assert.False(Until(() => wolf.currentState != State.Attack, 1f));
        deer.gameObject.SetActive(false);
        Assert.True(Until(() => wolf.currentState == State.Follow));
    }

    [Theory]
    [InlineData(3, false)]
    [InlineData(4, true)]
    public void Recall_PlayerFarAwayDropsTheEnemyAndWhistlesFromLevel4(int level, bool whistles)
    {
        var wolf = Companion(level);
        SceneLayout.Enemy("Enemy", new Vector3(1.5f, 0, 4));
        Assert.True(Until(() => wolf.enemy != null));

        // This puts the player at least wistleRadius from the wolf's starting point. The wolf
        // drops its enemy and follows, and the "whistle" clip plays only on level 4.
        player.position = new Vector3(-wolf.wistleRadius, 0, 0);

        Assert.True(Until(() => wolf.enemy == null && wolf.currentState == State.Follow));
        Assert.Equal(whistles, wolf.whistle.played.Contains("whistle"));
    }

    [Fact]
    public void Dragon_FireAndCameraGoWithTheAttack()
    {
        var dragon = Companion(2, true);
        // The fire object is read from the dragon's FireAttack component.
        var fire = dragon.GetComponent<FireAttack>().fire;
        var enemy = SceneLayout.Enemy("Enemy", new Vector3(1.5f, 0, 4));

        Assert.True(Until(() => dragon.currentState == State.Attack));
        // While the dragon attacks, its fire is on and the camera follows the dragon. After the
        // kill, the fire goes off and the camera returns to the player.
        Assert.True(fire.activeSelf);
        Assert.Same(dragon.transform, SceneLayout.camFollow.target);

        enemy.ApplyDamage(100f, true);
        Assert.True(Until(() => dragon.currentState == State.Follow));
        Assert.False(fire.activeSelf);
        Assert.Same(player, SceneLayout.camFollow.target);
    }
}
