/*
 * Builds scene objects the way a saved Unity scene would hold them: each maker creates a
 * GameObject, adds its components in a fixed order and fills the serialized fields. Player must
 * run before Companion and Minimap, since it sets the shared characters and camFollow fields they
 * read. Layers are bit numbers, and every mask field is built from them with 1 << layer. Fields
 * assigned after Add returns are missing during the scripts' Awake, which runs inside
 * AddComponent, but are in place when Start runs on the first frame.
 */
using EZCameraShake;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

/// <summary>
/// Lays the scene out in code as Unity would load it: each object with its components and the
/// fields the scene sets. The example and the tests build their scenes from these pieces.
/// </summary>
public static class SceneLayout
{
    // Layers
    public const int PlayerLayer = 3, EnemyLayer = 8, WallLayer = 9, CrateLayer = 10, TreasureLayer = 11, AnimalLayer = 12;

    public static GameplayCharacterManager characters;
    public static CamFollow camFollow;
    public static CameraShaker shaker;

    /// <summary>
    /// Name, layer, tag and position are set before the component is added, so its Awake already
    /// sees them.
    /// </summary>
    public static T Add<T>(string name, Vector3 position, int layer = 0, string tag = "Untagged") where T : Component, new()
    {
        var go = new GameObject(name) { layer = layer, tag = tag };
        go.transform.position = position;
        return go.AddComponent<T>();
    }

    /// <summary>
    /// The world position is set before parenting and SetParent keeps it, so the child sits at
    /// parent plus offset; an Enemy at (0, 0, 9) gets its eyes at (0, 0.25, 9).
    /// </summary>
    public static Transform Child(string name, Transform parent, Vector3 offset)
    {
        var child = new GameObject(name).transform;
        child.position = parent.position + offset;
        child.SetParent(parent);
        return child;
    }

    /// <summary>
    /// Deactivated at once, so the prefab is not live: scans and FindObjectsOfType skip it, while
    /// its Instantiate copies start active.
    /// </summary>
    static GameObject Prefab(string name)
    {
        var prefab = new GameObject(name);
        prefab.SetActive(false);
        return prefab;
    }

    /// <summary>The player with FieldOfView, the character manager, and the camera rig following the player.</summary>
    public static FieldOfView Player(Vector3 position)
    {
        var player = Add<TPlayerMovement>("Player", position, PlayerLayer, "Player");
        player.gameObject.AddComponent<Collider>();
        characters = Add<GameplayCharacterManager>("CharacterManager", Vector3.zero);
        // Only the player is listed, so SelectCharacter resolves to it while the saved
        // SelectedCharacter stays 0, which is also what GetInt returns with no save.
        characters.characters = new[] { player.gameObject };

        camFollow = Add<CamFollow>("CameraRig", position);
        camFollow.characterManager = characters;
        // CamFollow puts the rig at target plus this offset, 5 units up and 7 behind along z.
        camFollow.offset = new Vector3(0, 5, -7);
        var camera = Child("Main Camera", camFollow.transform, Vector3.zero);
        camera.gameObject.AddComponent<Camera>();
        // The shaker sits on the camera child, not the rig, so CamFollow's LateUpdate rewrites
        // only the rig's position and the shake offset stays on top of it.
        shaker = camera.gameObject.AddComponent<CameraShaker>();
        player.cameraShake = shaker;

        var fov = player.gameObject.AddComponent<FieldOfView>();
        fov.viewRadius = 10f;
        fov.viewAngle = 90f;
        // Bits 8 and 11 give 256 | 2048 = 2304, so enemies and treasure boxes are targets; walls
        // (512) form the obstacle mask and crates (1024) the object mask.
        fov.targetMask = 1 << EnemyLayer | 1 << TreasureLayer;
        fov.obstacleMask = 1 << WallLayer;
        fov.objectMask = 1 << CrateLayer;
        fov.detectStart = true;
        // One unit up and one ahead of the player where the player stands at creation.
        fov.impactPoint = Child("ImpactPoint", player.transform, new Vector3(0, 1, 1));
        // These are inactive templates, named so that their copies read ImpactEffect(Clone) and so
        // on.
        fov.impactEffect = Prefab("ImpactEffect");
        fov.spinEffect = Prefab("SpinEffect");
        fov.slayEffect = Prefab("SlayEffect");
        fov.cameraShake = shaker;
        fov.abilitiesAudioSource = player.gameObject.AddComponent<AudioSource>();
        // AudioSource.played records these clip names, so the printed sound lists read spin, dash
        // and slay.
        fov.spinClip = new AudioClip { name = "spin" };
        fov.dashClip = new AudioClip { name = "dash" };
        fov.slayClip = new AudioClip { name = "slay" };
        return fov;
    }

    public static Enemy Enemy(string name, Vector3 position)
    {
        var enemy = Add<Enemy>(name, position, EnemyLayer, "Enemy");
        // A Collider with the default 0.5 radius makes the enemy findable by OverlapSphere and
        // Raycast on the enemy layer.
        enemy.gameObject.AddComponent<Collider>();
        enemy.eyes = Child("Eyes", enemy.transform, new Vector3(0, .25f, 0));
        return enemy;
    }

    public static Animal Animal(string name, Vector3 position)
    {
        var animal = Add<Animal>(name, position, AnimalLayer, "Animal");
        animal.gameObject.AddComponent<Collider>();
        animal.eyes = Child("Eyes", animal.transform, new Vector3(0, .25f, 0));
        return animal;
    }

    public static Collider Wall(Vector3 position, float radius)
    {
        // A wall is only a sphere collider of the given radius on the wall layer, and it stays
        // untagged.
        var wall = Add<Collider>("Wall", position, WallLayer);
        wall.radius = radius;
        return wall;
    }

    public static TreasureBox TreasureBox(Vector3 position)
    {
        // Tagged Treasure on layer 11, so it falls inside the player's targetMask.
        var box = Add<TreasureBox>("TreasureBox", position, TreasureLayer, "Treasure");
        box.gameObject.AddComponent<Collider>();
        return box;
    }

    public static Rigidbody Crate(string name, Vector3 position)
    {
        // The crate's Rigidbody holds the velocity that the push changes; it sits on layer 10, the
        // player's objectMask.
        var crate = Add<Rigidbody>(name, position, CrateLayer);
        crate.gameObject.AddComponent<Collider>();
        return crate;
    }

    /// <summary>A wolf, or with dragon set a dragon with its fire breath, that the camera rig can follow.</summary>
    public static WolfAI Companion(string name, Vector3 position, bool dragon)
    {
        // The agent is added first and creates the companion's GameObject; its Update steps the
        // transform toward any destination it is given.
        var agent = Add<NavMeshAgent>(name, position);
        var go = agent.gameObject;
        var anim = go.AddComponent<Animator>();
        var howl = go.AddComponent<AudioSource>();
        howl.clip = new AudioClip { name = "howl" };
        // There are two AudioSources, and GetComponent<AudioSource> would return the howl because
        // it was added first, so each source is wired to its own field.
        var whistle = go.AddComponent<AudioSource>();
        whistle.clip = new AudioClip { name = "whistle" };
        // WolfAI's fields are filled only after AddComponent returns, so they are still null
        // during its Awake.
        var wolf = go.AddComponent<WolfAI>();
        wolf.agent = agent;
        wolf.anim = anim;
        wolf.Howlaudio = howl;
        wolf.whistle = whistle;
        wolf.dragon = dragon;
        wolf.characterManager = characters;
        wolf.eyes = Child("Eyes", go.transform, new Vector3(0, .5f, 0));
        wolf.detectMask = 1 << EnemyLayer;
        // The line-of-sight masks add walls (bit 9) to the target layer, so a ray toward an enemy
        // or animal stops at a wall in between; the detection masks hold the target layer alone.
        wolf.enemyLoS = 1 << EnemyLayer | 1 << WallLayer;
        wolf.detectAnimalMask = 1 << AnimalLayer;
        wolf.animalLoS = 1 << AnimalLayer | 1 << WallLayer;
        if (dragon)
        {
            var fire = go.AddComponent<FireAttack>();
            fire.fire = Child("Fire", go.transform, new Vector3(0, .5f, 1)).gameObject;
            // The breath starts switched off; FireAttack turns it on and off.
            fire.fire.SetActive(false);
            // This needs Player to have run first, since camFollow is null until then; it gives
            // SetCameraDragon its target.
            camFollow.dragon = go.transform;
        }
        return wolf;
    }

    public static GuiManager Gui(WolfAI wolf, WolfAI dragon)
    {
        var gui = Add<GuiManager>("GuiManager", Vector3.zero);
        // GuiManager's Awake has already set GuiManager.instance by this point.
        gui.coins = Ui<Text>("Coins");
        gui.wolf = wolf;
        gui.dragon = dragon;
        return gui;
    }

    public static LevelManager Level(int number)
    {
        var level = Add<LevelManager>("LevelManager", Vector3.zero);
        // LevelManager's Start copies this into the static lvlno on the first frame.
        level.levelNumber = number;
        return level;
    }

    public static MinimapCamera Minimap()
    {
        // The Camera goes on first, on the same object, so GetComponent<Camera> on the minimap
        // finds it.
        var minimap = Add<Camera>("MinimapCamera", Vector3.zero).gameObject.AddComponent<MinimapCamera>();
        minimap.minimapTexture = Ui<RawImage>("MinimapImage");
        minimap.characterManager = characters;
        minimap.offset = new Vector3(0, 20, 0);
        minimap.aspX = 1f;
        minimap.aspY = 1f;
        return minimap;
    }

    public static VideoSplash Splash()
    {
        var splash = Add<VideoSplash>("VideoSplash", Vector3.zero);
        splash.splashVideos = new[] { "intro", "logo" };
        return splash;
    }

    /// <summary>A shop tile over its data asset (ArmorData, WeaponData or AbilitiesData).</summary>
    public static ShopItem Tile(ShopItem.ItemType type, ScriptableObject data)
    {
        // The object is named after the type, for example WeaponTile; each as cast leaves the
        // fields that do not match the asset's type null, so a WeaponData tile has _armor and
        // _ability null.
        var tile = Add<ShopItem>(type + "Tile", Vector3.zero);
        tile._itemType = type;
        tile._armor = data as ArmorData;
        tile._weapon = data as WeaponData;
        tile._ability = data as AbilitiesData;
        // Here name is the tile's own Text field for its label, not the object name set above.
        tile.name = Ui<Text>("Name");
        tile.shopImage = Ui<Image>("Image");
        tile.defence = Ui<Image>("StatBar");
        tile.state = Ui<Text>("State");
        tile.abilityCount = Ui<Text>("Count");
        tile.stateImage = Ui<Image>("StateImage");
        tile.highlightImage = Ui<Image>("Highlight");
        tile.notPurchasedColor = new Color(.5f, .5f, .5f);
        tile.purchasedColor = new Color(0, 1, 0);
        tile.equippedColor = new Color(0, 0, 1);
        tile.unselectedColor = new Color(.2f, .2f, .2f);
        return tile;
    }

    /// <summary>
    /// Each UI element gets its own root GameObject and is not parented to the tile.
    /// </summary>
    static T Ui<T>(string name) where T : Component, new() => new GameObject(name).AddComponent<T>();
}
