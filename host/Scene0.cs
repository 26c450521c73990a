// Scene 0 and its assets, set up in code as the Unity scene, its prefabs and its ScriptableObjects
// would hold them. Art and sounds are blank placeholders.
using UnityEngine;
using UnityEngine.UI;
using static ItemData.Itemtype;
using static ProjectileData.Ranged;

public static class Scene0
{
    /// <summary>
    /// Built on the first call to Build and then reused, so every reload of scene 0 wires the same
    /// ItemData, PlayerData and sprite instances into the fresh objects.
    /// </summary>
    static Assets assets;

    /// <summary>Builds the scene under an inactive root, then activates it so every Awake sees its fields.</summary>
    public static void Build()
    {
        assets ??= new Assets();
        var root = new GameObject("Scene0");
        root.SetActive(false);
        var scene = root.transform;

        var gm = New("GameManager", scene).AddComponent<GameManager>();
        gm.maxGameTime = 60;
        gm.nextExp = new[] { 3, 6, 10, 15, 20 };
        gm.playerData = assets.characters;
        gm.weapon = new[] { assets.empty, assets.empty };
        gm.passiveItem = Enumerable.Repeat(assets.empty, 5).ToArray();
        gm.activeItem = assets.empty;

        var audio = New("AudioManager", scene).AddComponent<AudioManager>();
        audio.bgmClip = Clip("Bgm", 60);
        audio.bgmVolume = 0.5f;
        audio.sfxClips = new[] { "Dead", "Hit0", "Hit1", "LevelUp", "Melee0", "Melee1", "Range", "Select" }.Select(n => Clip(n, 0.3f)).ToArray();
        audio.sfxVolume = 0.7f;
        audio.channels = 8;
        audio.sysClip = new[] { Clip("Defeat", 2), Clip("Victory", 2) };
        audio.sysVolume = 0.8f;

        var player = New("Player", scene);
        player.tag = "Player";
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<SpriteRenderer>().sprite = Blank("Hero", 16, 24);
        player.AddComponent<Animator>();
        player.AddComponent<CapsuleCollider2D>().size = new Vector2(0.8f, 1.2f);
        gm.player = player.AddComponent<Player>();
        var weaponObject = New("Weapon", player.transform);
        weaponObject.AddComponent<SpriteRenderer>();
        var weapon = gm.player.weapon = weaponObject.AddComponent<Weapon>();
        var area = New("Area", player.transform);
        area.tag = "Area";
        Box(area, 20, 16);
        // As a child of the player, the camera follows it. A size of 8 on a 640-pixel-high screen
        // gives 16 / 640 = 0.025 units a pixel, so the 800 × 640 view spans 20 × 16 units, the
        // same size as the Area box above.
        var camera = New("Main Camera", player.transform, 0, 0, -10);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>().orthographicSize = 8;
        camera.AddComponent<AudioHighPassFilter>().enabled = false;

        // The spawner rides on the player too, so its eight points stay at ±12 in x and ±10 in y
        // around the hero, just outside the 10 × 8 half-extents of the view.
        var spawner = gm.spawner = New("Spawner", player.transform).AddComponent<Spawner>();
        foreach (var (x, y) in new[] { (-12, 0), (12, 0), (0, -10), (0, 10), (-12, -10), (12, 10), (-12, 10), (12, -10) })
            New("Point", spawner.transform, x, y);
        var none = new ProjectileData();
        // The id is an index into gm.pool.prefabs, as Assets.Shot's poolIndex parameter shows.
        // Here 2 selects the "Ranged" shot. The "o" sprite name makes Program.Map draw these shots
        // as 'o'.
        var bullet = new ProjectileData { ranged = Ranged, id = 2, atk = 5, speed = 6, penetrate = 1, sprite = Blank("o", 8, 8) };
        spawner.spawnData = new[]
        {
            new SpawnData { spawnTime = 1, spriteType = 0, hp = 10, speed = 2, meleeAtk = 5, projectile = none, width = 24, height = 24 },
            new SpawnData { spawnTime = 2, spriteType = 1, hp = 25, speed = 2.5f, meleeAtk = 8, projectile = none, width = 24, height = 32 },
            new SpawnData { spawnTime = 3, spriteType = 2, hp = 15, speed = 2, range = 6, meleeAtk = 4, projectile = bullet, width = 24, height = 24 },
            new SpawnData { spawnTime = 1, spriteType = 3, hp = 100, speed = 1.5f, meleeAtk = 10, projectile = none, width = 48, height = 64 },
        };

        var prefabs = New("Prefabs", scene);
        prefabs.SetActive(false);
        var enemy = New("Enemy", prefabs.transform);
        enemy.tag = "Enemy";
        enemy.AddComponent<Rigidbody2D>();
        enemy.AddComponent<CapsuleCollider2D>();
        enemy.AddComponent<SpriteRenderer>();
        enemy.AddComponent<Animator>();
        enemy.AddComponent<TileMover>();
        enemy.AddComponent<Enemy0>().controller = new[] { "Enemy0", "Enemy1", "Enemy2", "Boss" }.Select(n => new RuntimeAnimatorController { name = n }).ToArray();
        gm.pool = New("PoolManager", scene).AddComponent<PoolManager>();
        // Pool order: 0 enemy, 1 Melee, 2 Ranged, 3 Artillery. Every ProjectileData id and
        // poolIndex must stay in step with these slots.
        gm.pool.prefabs = new[] { enemy, Shot("Melee", prefabs), Shot("Ranged", prefabs), Shot("Artillery", prefabs) };
        // Only the Ranged shot gets a Rigidbody2D.
        gm.pool.prefabs[2].AddComponent<Rigidbody2D>();

        foreach (var (x, y) in new[] { (-10, -8), (10, -8), (-10, 8), (10, 8) })
        {
            // Four 20 × 16 tiles centred at (±10, ±8) cover a 40 × 32 square around the origin in
            // a two-by-two grid.
            var tile = New("Ground", scene, x, y);
            tile.tag = "Ground";
            Box(tile, 20, 16);
            tile.AddComponent<TileMover>();
        }

        var ui = New("Canvas", scene).transform;
        var hud = New("HUD", ui);
        hud.SetActive(false);
        Hud(hud, "Exp", HUD.InfoType.Exp);
        Hud(hud, "Level", HUD.InfoType.Level);
        Hud(hud, "Kill", HUD.InfoType.Kill);
        Hud(hud, "Time", HUD.InfoType.Time);
        Hud(hud, "Health", HUD.InfoType.Health);
        // The boss health bar is kept on the spawner and starts hidden.
        spawner.hud = Hud(hud, "HealthE", HUD.InfoType.HealthE);
        spawner.hud.SetActive(false);

        var panel = new GameObject("LevelUp", typeof(RectTransform));
        panel.transform.parent = ui;
        // A zero scale hides the panel without deactivating it. Button.Click ignores any button
        // that has an ancestor with x scale 0, and Program.Screen lists the options only when that
        // scale is non-zero.
        panel.transform.localScale = Vector3.zero;
        var levelUp = gm.levelUpUi = panel.AddComponent<RandomItem>();
        levelUp.allItems = assets.items;
        levelUp.optionButtons = new List<ItemOption>();
        for (int i = 1; i <= 3; i++)
        {
            var option = Button("option" + i, panel.transform, "text").AddComponent<ItemOption>();
            levelUp.optionButtons.Add(option);
            // option is declared inside the loop, so each lambda gets its own. The listener
            // applies the choice first and then hides the panel.
            option.GetComponent<Button>().onClick.AddListener(() => { option.Onclick(); levelUp.Hide(); });
        }

        var inventory = New("Inventory", ui);
        inventory.SetActive(false);
        var itemInit = inventory.AddComponent<ItemInit>();
        // These names must match Program.Slots, which looks each slot up by name.
        var slots = new[] { ("weapon1", ItemData.Itemtype.Weapon, 0), ("weapon2", ItemData.Itemtype.Weapon, 1), ("passive1", Passive, 0), ("passive2", Passive, 1),
            ("passive3", Passive, 2), ("passive4", Passive, 3), ("passive5", Passive, 4), ("active", Active, 0) };
        foreach (var (name, type, id) in slots)
        {
            // Button adds the icon image before the "level" text. Program.Slot relies on that
            // order: it takes the second Image, index 1, as the icon, because index 0 is the
            // button's own image.
            var item = Button(name, inventory.transform, "level").AddComponent<Item>();
            (item.type, item.id, item.weapon) = (type, id, weapon);
            item.GetComponent<Button>().onClick.AddListener(item.OnClick);
        }

        gm.uiResult = New("Result", ui);
        gm.uiResult.SetActive(false);
        New("Defeat", gm.uiResult.transform);
        New("Victory", gm.uiResult.transform);
        Button("retry", gm.uiResult.transform, null).GetComponent<Button>().onClick.AddListener(gm.GameRetry);

        var select = New("Select", ui);
        for (int n = 0; n < assets.characters.Length; n++)
        {
            // A per-iteration copy of n. Without it, every lambda would see the loop's final
            // value, 2, once the loop had ended.
            int id = n;
            // The HUD and inventory are activated, which wakes their scripts, before GameStart(id)
            // runs. Item icons are filled in only after GameStart has run.
            Button("hero" + (n + 1), select.transform, null).GetComponent<Button>().onClick.AddListener(() =>
            {
                hud.SetActive(true);
                inventory.SetActive(true);
                select.SetActive(false);
                gm.GameStart(id);
                itemInit.InitItemIcon();
            });
        }
        // A button with no click list, drawn over the second character until a clear.
        Button("lock", select.transform.GetChild(1), null).AddComponent<Unlocker>();

        root.SetActive(true);
    }

    /// <summary>
    /// x, y and z are set as a world position after the object is parented, not as an offset from
    /// the parent.
    /// </summary>
    static GameObject New(string name, Transform parent, float x = 0, float y = 0, float z = 0)
    {
        var o = new GameObject(name);
        o.transform.parent = parent;
        o.transform.position = new Vector3(x, y, z);
        return o;
    }

    /// <summary>
    /// A trigger box that marks an area rather than blocking movement. Both the Area around the
    /// player and each Ground tile use 20 × 16.
    /// </summary>
    static void Box(GameObject o, float width, float height)
    {
        var box = o.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.size = new Vector2(width, height);
    }

    static GameObject Hud(GameObject parent, string name, HUD.InfoType type)
    {
        var o = New(name, parent.transform);
        // The three bar types get a Slider, which Program.Bar reads as value × 10 cells. The other
        // types get a Text.
        if (type is HUD.InfoType.Exp or HUD.InfoType.Health or HUD.InfoType.HealthE) o.AddComponent<Slider>();
        else o.AddComponent<Text>();
        o.AddComponent<HUD>().type = type;
        return o;
    }

    /// <summary>A button image with, when a text name is given, a child icon image and a child text.</summary>
    static GameObject Button(string name, Transform parent, string text)
    {
        var o = New(name, parent);
        o.AddComponent<Image>();
        o.AddComponent<Button>();
        if (text == null) return o;
        // These two children exist only for option and slot buttons. The hero, retry and lock
        // buttons pass null and are a bare Image and Button.
        New("icon", o.transform).AddComponent<Image>();
        New(text, o.transform).AddComponent<Text>();
        return o;
    }

    static GameObject Shot(string name, GameObject prefabs)
    {
        var shot = New(name, prefabs.transform);
        shot.AddComponent<CapsuleCollider2D>().isTrigger = true;
        shot.AddComponent<SpriteRenderer>();
        shot.AddComponent<Attack>();
        return shot;
    }

    static AudioClip Clip(string name, float length) => new() { name = name, length = length };

    /// <summary>
    /// The rect holds only a pixel size. The name is what Program.Map and Program.Slot print.
    /// </summary>
    internal static Sprite Blank(string name, int width, int height) => new() { name = name, rect = new Rect(0, 0, width, height) };

    /// <summary>The ScriptableObject assets: made once and kept across reloads, as Unity keeps them.</summary>
    sealed class Assets
    {
        /// <summary>
        /// Item id 0, typed as a weapon, with no cooldown, description or shot. It fills every slot
        /// at the start.
        /// </summary>
        public readonly ItemData empty = Item(0, "Empty", ItemData.Itemtype.Weapon, 0, "", new ProjectileData());
        /// <summary>
        /// Array indices are one below itemId: items[1] is Sword (id 2) and items[9] is D20 (id
        /// 10). The Shot arguments are ranged kind, pool index, atk, speed, duration, penetrate,
        /// width and height.
        /// </summary>
        public readonly ItemData[] items =
        {
            Item(1, "Shield", ItemData.Itemtype.Weapon, 1.2f, "a slow wide sweep that pierces every enemy", Shot(Melee, 1, 8, 4, 0.5f, 0, 16, 32)),
            Item(2, "Sword", ItemData.Itemtype.Weapon, 0.8f, "a quick thrust through three enemies", Shot(Melee, 1, 15, 8, 0.3f, 3, 32, 8)),
            Item(3, "Umbrella", ItemData.Itemtype.Weapon, 1.5f, "a burst that lands at the cursor", Shot(Artillery, 3, 15, 0, 0.4f, 0, 48, 48)),
            Item(4, "Bow", ItemData.Itemtype.Weapon, 0.6f, "an arrow that flies to the first enemy", Shot(Ranged, 2, 10, 15, 1.5f, 1, 16, 8)),
            Item(5, "Manual", Passive, 0, "attack +5%p", new ProjectileData()),
            Item(6, "PhoneBook", Passive, 0, "defence +5%p", new ProjectileData()),
            Item(7, "SymbiosisBranch", Passive, 0, "heals 1 hp/s", new ProjectileData()),
            Item(8, "SheathOfMusha", Passive, 0, "may block a hit at low hp", new ProjectileData()),
            Item(9, "ThirstOfBlood", Passive, 0, "hp -1/s, heals on each hit", new ProjectileData()),
            Item(10, "D20", Active, 10, "rolls attack speed for a while", new ProjectileData()),
            Item(11, "HealPotion", Active, 1, "hp +20 a charge", new ProjectileData()),
        };
        public readonly PlayerData[] characters;

        /// <summary>
        /// Field initializers run before this constructor body, so items is already filled here.
        /// Hero 1 starts with items[1] and items[9], Sword and D20. Hero 2 starts with items[3] and
        /// items[5], Bow and PhoneBook.
        /// </summary>
        public Assets()
        {
            characters = new[]
            {
                new PlayerData { maxHp = 150, speed = 5, startWeapon = items[1], startItem = items[9], controller = new() { name = "Hero1" } },
                new PlayerData { maxHp = 120, speed = 6, startWeapon = items[3], startItem = items[5], controller = new() { name = "Hero2" } },
            };
        }

        static ItemData Item(int id, string name, ItemData.Itemtype type, float cooldown, string desc, ProjectileData shot)
        {
            var item = ScriptableObject.CreateInstance<ItemData>();
            (item.name, item.itemId, item.itemName, item.type, item.cooldown, item.desc) = (name, id, name, type, cooldown, desc);
            item.icon = Blank(name, 16, 16);
            item.projectileData = shot;
            return item;
        }

        static ProjectileData Shot(ProjectileData.Ranged ranged, int poolIndex, float atk, float speed, float duration, int penetrate, int width, int height) =>
            new() { ranged = ranged, id = poolIndex, atk = atk, speed = speed, duration = duration, penetrate = penetrate, sprite = Blank("*", width, height) };
    }
}
