/*
 * Runs one scripted session: seeds the saved game in PlayerPrefs, builds the scene with
 * SceneLayout, then alternates SceneLoop.Step with the calls a player's buttons and inputs would
 * make, and prints the results. The shop tiles are read and bought first. The field-of-view
 * abilities are then fired at enemies, a treasure box and crates. Last, the player walks about
 * while the wolf and dragon are watched. Walk and Watch share the static fov, wolf and dragon
 * fields, so Main must assign them before either runs, and Watch steps the clock itself, so every
 * Walk also advances scene time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: lays out one scene as Unity would load it, steps its frames, makes the calls that the
/// scene's buttons and animation events would make, and prints what happened.
/// </summary>
public static class Program
{
    /// <summary>
    /// Shared by Main, Walk and Watch: Walk moves fov's transform, which is the player, and Watch
    /// measures each companion's distance from it.
    /// </summary>
    static FieldOfView fov;
    static WolfAI wolf, dragon;
    /// <summary>
    /// Holds the last printed state line per companion; Watch skips a companion whose line is
    /// unchanged, so only changes reach the console.
    /// </summary>
    static readonly Dictionary<WolfAI, string> seen = new Dictionary<WolfAI, string>();

    public static void Main()
    {
        // The saved game
        PlayerPrefs.SetInt("TotalCoins", 500);
        PlayerPrefs.SetInt("RewardedViewCount", 3);
        PlayerPrefs.SetInt("Armor0State", 2);
        PlayerPrefs.SetInt("LadyArmor1State", 1);
        PlayerPrefs.SetInt("Ability1Count", 4);

        // Player goes first because it sets SceneLayout.characters and SceneLayout.camFollow,
        // which Companion and Minimap read; the dragon's camFollow.dragon assignment needs the rig
        // to exist already.
        fov = SceneLayout.Player(Vector3.zero);
        // Nine units straight ahead along +z, inside the 10-unit view radius.
        var front = SceneLayout.Enemy("EnemyFront", new Vector3(0, 0, 9));
        // At 9.5 units this enemy is inside the view radius but directly opposite the player's
        // forward +z.
        var behind = SceneLayout.Enemy("EnemyBehind", new Vector3(0, 0, -9.5f));
        // The wall at (2, 0, 4.25) is the midpoint of the line from the player at the origin to
        // this enemy at (4, 0, 8.5), about 9.4 units away, so a ray toward it meets the wall's
        // radius-1 sphere first.
        var walled = SceneLayout.Enemy("EnemyBehindWall", new Vector3(4, 0, 8.5f));
        SceneLayout.Wall(new Vector3(2, 0, 4.25f), 1f);
        var box = SceneLayout.TreasureBox(new Vector3(-3, 0, 8));
        // NearCrate is about 2.7 units from the player and FarCrate 7 units; the force push
        // printout compares the two.
        var nearCrate = SceneLayout.Crate("NearCrate", new Vector3(1, 0, -2.5f));
        var farCrate = SceneLayout.Crate("FarCrate", new Vector3(0, 0, -7));
        // Placed 40 units away, far outside the view radius, until the companion section moves it
        // into sight.
        var stranger = SceneLayout.Enemy("Stranger", new Vector3(0, 0, 40));
        wolf = SceneLayout.Companion("Wolf", new Vector3(-1.5f, 0, -1), false);
        dragon = SceneLayout.Companion("Dragon", new Vector3(1.5f, 0, -1), true);
        var gui = SceneLayout.Gui(wolf, dragon);
        // Level 1 reaches the static LevelManager.lvlno only in Start, on the first stepped frame.
        SceneLayout.Level(1);
        var minimap = SceneLayout.Minimap();
        SceneLayout.Splash();
        var tiles = new[]
        {
            SceneLayout.Tile(ShopItem.ItemType.Armor, Asset<ArmorData>(a => { a._name = "Leather"; a._armor = ArmorData.Armor.Default; a._price = 100; a._defence = .2f; })),
            SceneLayout.Tile(ShopItem.ItemType.Armor, Asset<ArmorData>(a => { a._name = "Barbarian"; a._armor = ArmorData.Armor.Barbarian; a._price = 300; a._defence = .5f; })),
            SceneLayout.Tile(ShopItem.ItemType.LadyArmor, Asset<ArmorData>(a => { a._name = "Lady Medieval"; a._ladyArmor = ArmorData.LadyArmor.LadyMedieval; a._price = 400; a._defence = .6f; })),
            SceneLayout.Tile(ShopItem.ItemType.Weapon, Asset<WeaponData>(w => { w._name = "Axe"; w._weapon = WeaponData.Weapon.Axe; w.purchaseType = WeaponData.PurchaseType.Ads; w._price = 5; w._damage = .7f; })),
            SceneLayout.Tile(ShopItem.ItemType.Ability, Asset<AbilitiesData>(b => { b._name = "Spin"; b._ability = AbilitiesData.Ability.ability2; b._price = 250; b._damage = .4f; })),
        };
        Console.WriteLine("== The scene starts");
        // This single 0.02 s frame gives every component its Start, so CamFollow picks its target
        // and LevelManager publishes the level before anything is printed.
        SceneLoop.Step(.02f);

        Console.WriteLine("\n== Splash and minimap");
        Console.WriteLine($"movies played: {string.Join(", ", Handheld.moviesPlayed)}");
        var texture = minimap.GetComponent<Camera>().targetTexture;
        Console.WriteLine($"minimap texture {texture.width}x{texture.height}, shown: {minimap.minimapTexture.texture == texture}, camera at {minimap.transform.position}");

        Console.WriteLine("\n== Shop");
        foreach (var tile in tiles)
        {
            Console.WriteLine($"{tile.name.text,-14} price {tile.price,3}  stat {tile.defence.fillAmount:F1}  {tile.state.text,-14} {tile.itemState,-12} count {tile.abilityCount.text}");
        }
        // Every tile is deselected before one is selected, so tile 0's highlight shows the
        // unselected look.
        foreach (var tile in tiles) tile.Select(false);
        tiles[1].Select(true);
        Console.WriteLine($"Barbarian selected: highlight {tiles[1].highlightImage.color}; the others {tiles[0].highlightImage.color}");
        // Barbarian costs 300 and Spin 250; together they exceed the 500 saved coins.
        Buy(tiles[1]);
        Buy(tiles[4]);
        Console.WriteLine($"coin display: {gui.coins.text}");

        Console.WriteLine("\n== Field of view");
        // Ten 0.02 s frames pass before the scanned lists are read.
        SceneLoop.Step(.2f);
        Console.WriteLine($"scanned: {string.Join(", ", fov.enemies.Select(e => e.name))}; player's list: {string.Join(", ", fov.playerController.enemies.Select(e => e.name))}");
        fov.PopulateAbilitiesField(10f, 90f, 6f, 60f, 8f, 120f);
        fov.detect = true;
        fov.DetectEnemies(1, fov.spinRadius, fov.spinAngle, 20f, 1.5f, 0, 0f);
        Console.WriteLine($"spin: effects {Effects()}, sounds {string.Join(", ", fov.abilitiesAudioSource.played)}");
        for (int tick = 1; tick <= 4; tick++)
        {
            SceneLoop.Step(fov.detectDelay);
            Console.WriteLine($"tick {tick}: {string.Join("; ", new[] { front, behind, walled }.Select(e => $"{e.name} {e.health} {(e.isAlive ? "alive" : "dead")}"))}; box {box.health} {(box.gameObject.activeSelf ? "shut" : "broken open")}");
        }
        fov.detect = false;
        fov.StopDetectCoroutine();
        fov.detect = true;
        fov.DetectEnemies(2, fov.slayRadius, fov.slayAngle, 50f, 1f, 1, .5f);
        SceneLoop.Step(.1f);
        Console.WriteLine($"slay after 0.1 s: effects {Effects()}");
        SceneLoop.Step(.1f);
        Console.WriteLine($"slay after 0.2 s: effects {Effects()}, sounds {string.Join(", ", fov.abilitiesAudioSource.played)}");
        fov.detect = false;
        fov.StopDetectCoroutine();
        // 1.5 s, which is 75 frames, passes with detection off before the push.
        SceneLoop.Step(1.5f);
        fov.ApplyForce();
        Console.WriteLine($"force push: {nearCrate.name} velocity {nearCrate.velocity}, {farCrate.name} velocity {farCrate.velocity}");
        Console.WriteLine($"effects {Effects()}, sounds {string.Join(", ", fov.abilitiesAudioSource.played)}");
        SceneLoop.Step(.1f);
        // The shaker sits on the camera under the rig, so its localPosition is the shake offset
        // alone and does not include the rig's following.
        Console.WriteLine($"camera offset during the shake {SceneLayout.shaker.transform.localPosition}");
        SceneLoop.Step(.4f);
        Console.WriteLine($"camera offset after the shake {SceneLayout.shaker.transform.localPosition}");

        Console.WriteLine("\n== Companions (level 1)");
        Console.WriteLine($"minimap camera at {minimap.transform.position}");
        // Walk moves 0.1 units per 0.02 s frame, so 7 units take 70 frames, which is 1.4 s of
        // scene time, with a Watch on each frame.
        Walk(new Vector3(-7, 0, 0));
        Console.WriteLine($"untagged, the player 7 units away: wolf at {wolf.transform.position}, dragon at {dragon.transform.position}");
        Console.WriteLine($"minimap camera at {minimap.transform.position}");
        Console.WriteLine("wolf and dragon buttons pressed");
        // Each button raises its static flag in GuiManager and calls that companion's own tag
        // method.
        gui.TagFriend();
        gui.TagDragon();
        Watch(2f);
        Console.WriteLine("the player walks away and back");
        Walk(new Vector3(-20, 0, 0));
        Watch(1f);
        Walk(new Vector3(-14, 0, 0));
        Watch(2f);
        Console.WriteLine("an enemy comes in sight");
        // Five units ahead of the player, who now stands at (-14, 0, 0).
        stranger.transform.position = new Vector3(-14, 0, 5);
        Watch(1f);
        Console.WriteLine("the player spins");
        fov.detect = true;
        fov.DetectEnemies(1, fov.spinRadius, fov.spinAngle, 20f, 1.5f, 0, 0f);
        while (stranger.isAlive) Watch(.02f);
        Console.WriteLine($"{stranger.name} dead");
        fov.detect = false;
        Watch(2f);
    }

    /// <summary>
    /// Builds a data asset and lets the caller fill its fields, as the inspector would; each tile
    /// reads the values through its asset reference.
    /// </summary>
    static T Asset<T>(Action<T> set) where T : ScriptableObject, new()
    {
        var asset = ScriptableObject.CreateInstance<T>();
        set(asset);
        return asset;
    }

    /// <summary>
    /// Prints the coins before and after the purchase; PurchaseDone is reached only when Purchase
    /// returned true.
    /// </summary>
    static void Buy(ShopItem tile)
    {
        int before = PlayerPrefs.GetInt("TotalCoins");
        if (!tile.Purchase())
        {
            Console.WriteLine($"{tile.name.text} refused: {before} coins do not cover {tile.price}");
            return;
        }
        tile.PurchaseDone();
        Console.WriteLine($"{tile.name.text} bought: coins {before} -> {PlayerPrefs.GetInt("TotalCoins")}");
    }

    /// <summary>
    /// Lists the live copies made by Instantiate, whose names end in (Clone); the inactive prefabs
    /// themselves are not live and never match.
    /// </summary>
    static string Effects() => string.Join(", ", UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.name).Where(n => n.EndsWith("(Clone)")));

    /// <summary>
    /// Moves the player toward the target in 0.1-unit steps and snaps onto it when less than 0.1
    /// remains; the loop ends once within 0.01 units.
    /// </summary>
    static void Walk(Vector3 to)
    {
        var player = fov.transform;
        while (Vector3.Distance(player.position, to) > .01f)
        {
            var way = to - player.position;
            player.position = way.magnitude < .1f ? to : player.position + way.normalized * .1f;
            Watch(.02f);
        }
    }

    /// <summary>Steps frame by frame and prints each companion's changes.</summary>
    static void Watch(float seconds)
    {
        // The frame count rounds seconds / frameTime, so 2 s gives 100 frames, each followed by a
        // check of both companions.
        for (int frame = (int)Math.Round(seconds / SceneLoop.frameTime); frame > 0; frame--)
        {
            SceneLoop.Step(SceneLoop.frameTime);
            foreach (var c in new[] { wolf, dragon })
            {
                string state = $"{c.name}: {c.currentState} (AnimState {c.anim.GetInteger("AnimState")})";
                if (c.dragon)
                {
                    // Fire and the camera target are read only for the dragon, the one companion
                    // built with a FireAttack; on the wolf, GetComponent would give null.
                    state += $", fire {(c.GetComponent<FireAttack>().fire.activeSelf ? "on" : "off")}, camera on {SceneLayout.camFollow.target.name}";
                }
                // A companion's first frame always prints, since seen has no entry for it yet.
                if (seen.TryGetValue(c, out var last) && last == state) continue;
                seen[c] = state;
                Console.WriteLine($"{Time.time,6:F2}s {state}, {Vector3.Distance(c.transform.position, fov.transform.position):F1} from the player");
            }
        }
    }
}
