/*
 * Drives the whole game end to end through text commands: Play.Start resets shared state and boots
 * the scene, Play.Do passes commands such as move, mouse, click, press and wait (in frames) to
 * Program.Do, and each test then reads GameManager.instance fields, scene objects found by name,
 * and the text of Program.Screen. The tests share static state: the game manager, Time.timeScale,
 * the PlayerPrefs file and the AudioSource.heard log. For that reason each test starts with
 * Play.Start and test parallelization is turned off. PlayBossKill is the common way to reach a
 * cleared run.
 */
using UnityEngine;
using UnityEngine.UI;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays scene 0 as host/ does: typed commands, frames through the stand-in.</summary>
static class Play
{
    /// <summary>A fresh scene; the spawner is stopped unless the test needs the waves.</summary>
    public static GameManager Start(string hero = "hero1", bool waves = false)
    {
        // A fixed seed makes random choices repeat from run to run.
        Random.InitState(7);
        // Prefs go to a temp file that is deleted first, so a hero unlock saved by an earlier test
        // does not carry over.
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "game-tests-PlayerPrefs.txt");
        File.Delete(PlayerPrefs.path);
        // Input is set before the program starts: the hero stands still and the mouse sits at 400
        // 320, the hero's own screen point. From there, 400 600 aims straight up, 600 320 aims
        // right and 200 320 aims left.
        Do("move 0 0", "mouse 400 320");
        Program.Start();
        // Sounds from booting are dropped so Heard() reports only what the test caused.
        AudioSource.heard.Clear();
        // Off by default so no random enemy interferes; J09, J14 and the spawn rule test turn it
        // on.
        GameManager.instance.spawner.enabled = waves;
        // A null hero leaves the run on the hero selection screen.
        if (hero != null) Do("click " + hero);
        return GameManager.instance;
    }

    public static void Do(params string[] commands)
    {
        // Fails the test on any command Program.Do does not accept.
        foreach (var command in commands) Assert.True(Program.Do(command));
    }

    public static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    public static Enemy0 Enemy(int type, float x, float y)
    {
        // The enemy is moved to x, y after the spawner has placed it.
        var enemy = GameManager.instance.spawner.Spawn(type);
        enemy.transform.position = new Vector3(x, y, 0);
        return enemy.GetComponent<Enemy0>();
    }

    public static List<Enemy0> Enemies() => UnityEngine.Object.FindObjectsOfType<Enemy0>().ToList();

    /// <summary>Puts an item in a slot as a chosen level-up option and a slot click do.</summary>
    public static ItemData Give(string itemName, string slot)
    {
        // Level is reset to 0 so the item starts fresh even if an earlier Give used it; callers
        // raise the level on the returned item. The one-frame wait passes with newItem set before
        // the slot click places it.
        var item = GameManager.instance.levelUpUi.allItems.First(i => i.itemName == itemName);
        item.level = 0;
        GameManager.instance.newItem = item;
        Do("wait 1", "click " + slot);
        return item;
    }

    /// <summary>
    /// Sounds heard so far, comma-separated, for Contains checks.
    /// </summary>
    public static string Heard() => string.Join(",", AudioSource.heard);
}

public class JobTests
{
    [Fact]
    public void J01_StartRun()
    {
        // hero1 starts with 150 hp, a sword in weapon1 (the * marks the held weapon) and D20 as
        // its active item; level 0 shows as /1.
        var gm = Play.Start();
        var screen = Program.Screen();
        Assert.Equal(150, gm.hp);
        Assert.Contains("hp [##########]", screen);
        Assert.Contains("weapon1:Sword/1*", screen);
        Assert.Contains("active:D20/1", screen);
        Assert.Contains("heard: Select, Bgm  music: on", screen);
        // After 50 frames the countdown clock has lost two seconds and the sword has swung.
        Play.Do("wait 50");
        Assert.Equal("00:58", Play.Find<Text>("Time").text);
        Assert.Contains("Melee", Play.Heard());
    }

    [Fact]
    public void J02_LockedUntilClearAlsoAfterRestart()
    {
        // With no hero clicked, the fresh prefs hold Unlock = 0, so hero2 is locked and clicking
        // it leaves the Select screen up.
        Play.Start(null);
        Assert.Equal(0, PlayerPrefs.GetInt("Unlock"));
        Assert.True(PlayerPrefs.HasKey("Unlock"));
        Play.Do("click hero2");
        Assert.NotNull(GameObject.Find("Select"));
        Play.Do("click hero1");
        // Clearing the boss unlocks hero2 for the retry, which starts it with 120 hp.
        PlayBossKill();
        Play.Do("click retry", "click hero2");
        Assert.Equal(120, GameManager.instance.hp);
        // Booting again without deleting the prefs file keeps the unlock: hero2 is accepted and
        // brings PhoneBook in passive1.
        Program.Start();
        Play.Do("click hero2");
        Assert.Null(GameObject.Find("Select"));
        Assert.Contains("passive1:PhoneBook/1", Program.Screen());
    }

    /// <summary>Brings the boss at 60 s and lets the weapon finish it off in front of the hero.</summary>
    internal static Enemy0 PlayBossKill()
    {
        // The boss spawns when gameTime reaches 60, so two frames from 59.99 are enough; the mouse
        // then points right.
        GameManager.instance.spawner.enabled = true;
        GameManager.instance.gameTime = 59.99f;
        Play.Do("wait 2", "mouse 600 320");
        var boss = GameManager.instance.spawner.boss;
        // At 1 hp and two units to the hero's right, the boss falls to a swing aimed at it within
        // the 60 frames.
        boss.hp = 1;
        boss.transform.position = new Vector3(2, 0, 0);
        Play.Do("wait 60");
        return boss;
    }

    [Fact]
    public void J03_MoveAtSpeedDiagonalsNoFasterFacingKeptPausedStill()
    {
        var gm = Play.Start();
        var hero = gm.player.transform;
        // After 51 frames of diagonal input the hero is about 5 units from the start (one
        // decimal), so a diagonal is not faster. Facing left flips the sprite.
        Play.Do("move -1 1", "wait 51");
        Assert.Equal(5f, ((Vector2)hero.position).magnitude, 1);
        Assert.True(gm.player.GetComponent<SpriteRenderer>().flipX);
        // Straight-up movement has no x part, so the left-facing flip is kept.
        Play.Do("move 0 1", "wait 5");
        Assert.True(gm.player.GetComponent<SpriteRenderer>().flipX);
        var before = hero.position;
        // While paused, 20 frames leave the hero where it was.
        gm.Pause();
        Play.Do("wait 20");
        Assert.Equal(before.y, hero.position.y);
    }

    [Fact]
    public void J04_AimsAndFiresMeleeSlidesRangedFlies()
    {
        Play.Start();
        // With the mouse straight above the hero, the melee shot is the only Attack, tagged as the
        // player's. It slides up with x fixed at 0.
        Play.Do("mouse 400 600", "wait 42");
        var shot = UnityEngine.Object.FindObjectsOfType<Attack>().Single();
        Assert.Equal("AttackP", shot.tag);
        float y = shot.transform.position.y;
        Play.Do("wait 5");
        Assert.True(shot.transform.position.y > y);
        Assert.Equal(0, shot.transform.position.x, 3);
        Assert.Contains("Melee", Play.Heard());

        // With a Bow in weapon1, the shot aimed left flies at 15 units per second along -x.
        Play.Give("Bow", "weapon1");
        Play.Do("mouse 200 320", "wait 35");
        var arrow = UnityEngine.Object.FindObjectsOfType<Attack>().Single(a => a.data.ranged == ProjectileData.Ranged.Ranged);
        Assert.Equal(-15, arrow.GetComponent<Rigidbody2D>().linearVelocity.x, 3);
        Assert.Contains("Range", Play.Heard());
    }

    [Fact]
    public void J05_Fire3SwapsOnlyWithASecondWeapon()
    {
        var gm = Play.Start();
        // With only one weapon, fire3 leaves weaponInHand at 0.
        Play.Do("press fire3");
        Assert.Equal(0, gm.weaponInHand);
        Play.Give("Umbrella", "weapon2");
        // Once a second weapon is present, fire3 switches to it, and both the held sprite and the
        // * on screen follow.
        Play.Do("press fire3", "mouse 600 500", "wait 1");
        Assert.Equal(1, gm.weaponInHand);
        Assert.Equal("Umbrella", gm.player.weapon.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Contains("weapon1:Sword/1  weapon2:Umbrella/1*", Program.Screen());
        Play.Do("wait 80");
        // The umbrella fires an artillery shell, found by its ranged kind.
        var shell = UnityEngine.Object.FindObjectsOfType<Attack>().Single(a => a.data.ranged == ProjectileData.Ranged.Artillery);
        Assert.Equal(new Vector3(5, 4.5f, -10), shell.transform.position);
    }

    [Fact]
    public void J06_ActiveItemOnJumpAfterItsCooldown()
    {
        var gm = Play.Start();
        // D20's cooldown has not run out at 400 frames, so jump adds no attack speed. After 110
        // more frames it fires with a random bonus, hence a sum of 50 samples checked against a
        // range. 260 frames later the bonus is gone.
        Play.Do("wait 400", "press jump");
        Assert.Equal(0, gm.activeItem.passive.AddAtkSpeed());
        Play.Do("wait 110", "press jump");
        Assert.InRange(Enumerable.Range(0, 50).Sum(_ => gm.activeItem.passive.AddAtkSpeed()), 1, 750);
        Play.Do("wait 260");
        Assert.Equal(0, gm.activeItem.passive.AddAtkSpeed());

        // HealPotion at level 0 heals nothing. At level 2, a press heals 20 (50 to 70) and removes
        // one level.
        var potion = Play.Give("HealPotion", "active");
        gm.hp = 50;
        Play.Do("wait 60", "press jump");
        Assert.Equal(50, gm.hp);
        potion.level = 2;
        Play.Do("wait 60", "press jump");
        Assert.Equal(70, gm.hp);
        Assert.Equal(1, potion.level);
    }

    [Fact]
    public void J07_ShotHitsEnemyWithDamageTintAndSound()
    {
        Play.Start();
        // Enemy type 1 starts at 25 hp, and one sword hit takes 15 times 1.1, the crit base the
        // damage rule test also checks. A hit tints the sprite and plays Hit.
        var enemy = Play.Enemy(1, 2.5f, 0);
        Play.Do("mouse 600 320", "wait 45");
        Assert.Equal(25 - 15 * 1.1f, enemy.hp, 3);
        Assert.NotEqual(Color.white, enemy.GetComponent<SpriteRenderer>().color);
        Assert.Contains("Hit", Play.Heard());
    }

    [Fact]
    public void J08_EnemiesChaseShootTouchAndDie()
    {
        var gm = Play.Start();
        // An enemy 0.5 units away touches the hero, and 10 frames of contact cost 1 hp in total.
        var toucher = Play.Enemy(0, 0.5f, 0);
        Play.Do("wait 10");
        Assert.Equal(149, gm.hp, 3);
        // Deactivating the enemy ends the contact, since the physics step skips colliders on
        // inactive objects.
        toucher.gameObject.SetActive(false);
        var shooter = Play.Enemy(2, 5, 0);
        // Type 2 stays at x = 5 and shoots while the mouse points left, away from it. Its shots
        // take hp from 149 to 144.
        Play.Do("mouse 200 320", "wait 150");
        Assert.Equal(5, shooter.transform.position.x);
        Assert.Equal(144, gm.hp, 3);
        // A type-0 enemy at x = -2 stands in the leftward swing, and its death counts one kill
        // with the Dead sound.
        Play.Enemy(0, -2, 0);
        Play.Do("wait 45");
        Assert.Equal("Kill: 1", Play.Find<Text>("Kill").text);
        Assert.Contains("Dead", Play.Heard());
    }

    [Fact]
    public void J09_BossAtSixtySecondsWithItsBarThenCallsEnemies()
    {
        var gm = Play.Start(waves: true);
        // Two frames from 59.99 reach 60, when the boss appears and its full bar is shown at half
        // height.
        gm.gameTime = 59.99f;
        Play.Do("wait 2");
        var boss = gm.spawner.boss;
        Assert.Equal("Boss", boss.GetComponent<Animator>().runtimeAnimatorController.name);
        Assert.Contains("boss [##########] half height", Program.Screen());
        // With the boss moved to (8, 6), after 110 frames it has called exactly one Enemy0, placed
        // above it or less than one unit below.
        boss.transform.position = new Vector3(8, 6, 0);
        Play.Do("wait 110");
        Assert.Single(Play.Enemies(), e => e.GetComponent<Animator>().runtimeAnimatorController.name == "Boss");
        var called = Assert.Single(Play.Enemies(), e => e.GetComponent<Animator>().runtimeAnimatorController.name == "Enemy0");
        Assert.True((called.transform.position - boss.transform.position).y > -1);
    }

    [Fact]
    public void J10_HurtFlashesGrayAndDeathEndsTheRun()
    {
        var gm = Play.Start();
        // At 1 hp one touch kills. The hero first turns gray, then the run ends in defeat with the
        // music and time stopped.
        gm.hp = 1;
        Play.Enemy(0, 0.5f, 0);
        Play.Do("wait 4");
        Assert.Equal(Color.gray, gm.player.GetComponent<SpriteRenderer>().color);
        Play.Do("wait 20");
        var screen = Program.Screen();
        Assert.Contains("DEFEAT", screen);
        Assert.Contains("Defeat  music: off", screen);
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void J11_KillsLevelUpAndOpenThePanel()
    {
        var gm = Play.Start();
        // Exp 2 plus one kill reaches the level-0 threshold of 3, so level becomes 1 and exp 0.
        // The level-up panel opens with three options, pausing the game and muffling the music.
        gm.exp = 2;
        Play.Enemy(0, 2, 0);
        Play.Do("mouse 600 320", "wait 45");
        Assert.Equal((1, 0), (gm.level, gm.exp));
        var screen = Program.Screen();
        Assert.Contains("option3: ", screen);
        Assert.Contains("LevelUp", screen);
        Assert.Contains("muffled", screen);
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void J12_ChooseNewItemThenItsSlotOrAnUpgrade()
    {
        var gm = Play.Start();
        // A chosen new item keeps the game paused until a slot takes it, and passive1 shows Empty
        // with the ! mark in the meantime. The weapon2 click must not place it, since passive1
        // ends up holding it.
        gm.levelUpUi.LevelUp();
        Play.Do("click option1");
        var item = gm.newItem;
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("passive1:Empty/1!", Program.Screen().Split("  ").First(s => s.StartsWith("passive1")));
        Play.Do("click weapon2", "click passive1");
        Assert.Same(item, gm.passiveItem[0]);
        Assert.Equal(1, Time.timeScale);
        Assert.Contains("music: on\n", Program.Screen());

        // Option 3 upgrades one of the three owned items by one level at once, with no slot to
        // pick, and time runs again.
        gm.levelUpUi.LevelUp();
        Play.Do("click option3");
        Assert.Equal(1, gm.weapon[0].level + gm.activeItem.level + gm.passiveItem[0].level);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void J13_SlotsShowIconsLevelsAndTheHeldWeapon()
    {
        var gm = Play.Start();
        // The held weapon (weapon1) shows at full alpha and the other at half; a level of 2 is
        // displayed as 3.
        Play.Give("Bow", "weapon2");
        gm.weapon[0].level = 2;
        Play.Do("wait 1");
        var weapon1 = GameObject.Find("weapon1").GetComponentsInChildren<Image>()[1];
        var weapon2 = GameObject.Find("weapon2").GetComponentsInChildren<Image>()[1];
        Assert.Equal(("Sword", 1f), (weapon1.sprite.name, weapon1.color.a));
        Assert.Equal(("Bow", 0.5f), (weapon2.sprite.name, weapon2.color.a));
        Assert.Equal("3", GameObject.Find("weapon1").GetComponentsInChildren<Text>()[0].text);
    }

    [Fact]
    public void J14_HudAndClock()
    {
        var gm = Play.Start(waves: true);
        // Exp 1 of the level-0 threshold 3 fills 3 of the 10 bar cells. The clock counts down from
        // one minute and stands still while paused.
        gm.exp = 1;
        gm.kill = 4;
        Play.Do("wait 100");
        Assert.Equal("Lv: 0  Kill: 4  00:57  exp [###-------]  hp [##########]", Program.Screen().Split('\n')[0]);
        gm.Pause();
        Play.Do("wait 100");
        Assert.Equal("00:57", Play.Find<Text>("Time").text);
        gm.Resume();
        // gameTime stops at 60 and the clock reads 00:00.
        gm.gameTime = 59.99f;
        gm.level = 5;
        Play.Do("wait 100");
        Assert.Equal(60, gm.gameTime, 1);
        Assert.Equal("00:00", Play.Find<Text>("Time").text);
        Assert.Equal(Vector3.one.y, Play.Find<Slider>("HealthE").transform.localScale.y);
    }

    [Fact]
    public void J15_BossDeathClearsAndSavesTheUnlock()
    {
        // Killing the boss wins the run and saves Unlock = 1, the value J02 relies on after a
        // restart.
        Play.Start();
        PlayBossKill();
        var screen = Program.Screen();
        Assert.Contains("VICTORY", screen);
        Assert.Contains("Victory", screen);
        Assert.Contains("music: off", screen);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(1, PlayerPrefs.GetInt("Unlock"));
    }

    [Fact]
    public void J16_RetryReturnsToSelectAtNormalSpeed()
    {
        var gm = Play.Start();
        // 200 damage exceeds 150 hp and ends the run. Retry builds a new GameManager at normal
        // speed, and hero2 is still locked because nothing was cleared.
        gm.player.TakeDamage(200, 1);
        Play.Do("click retry");
        Assert.Equal(1, Time.timeScale);
        Assert.NotSame(gm, GameManager.instance);
        Assert.Contains("select: hero1, hero2 (locked)", Program.Screen());
    }

    [Fact]
    public void J17_GroundAndEnemiesJumpAheadOfTheHero()
    {
        var gm = Play.Start();
        var enemy = Play.Enemy(0, -10.5f, 0);
        // Speed 0 keeps the enemy still, so only the jump moves it, 20 units ahead from -10.5 to
        // 9.5, after the hero walks right for 110 frames. The ground tiles end at x 10 and 30, two
        // tiles each.
        enemy.speed = 0;
        Play.Do("mouse 400 600", "move 1 0", "wait 110");
        Assert.Equal(new Vector3(9.5f, 0, 0), enemy.transform.position);
        var ground = UnityEngine.Object.FindObjectsOfType<TileMover>().Where(t => t.CompareTag("Ground"));
        Assert.Equal(new[] { 10f, 10f, 30f, 30f }, ground.Select(t => t.transform.position.x).OrderBy(x => x));
    }

    [Fact]
    public void J18_SoundChannelsAreSharedAndDropped()
    {
        Play.Start();
        Play.Do("wait 20");
        // Nine Hit requests play only eight times, using only the variants Hit0 and Hit1, so the
        // extra request is dropped. After 16 frames a channel is free again for Dead.
        AudioSource.heard.Clear();
        for (int i = 0; i < 9; i++) AudioManager.instance.PlaySfx(AudioManager.Sfx.Hit);
        Assert.Equal(8, AudioSource.heard.Count);
        Assert.Equal(new[] { "Hit0", "Hit1" }, AudioSource.heard.Distinct().Order());
        Play.Do("wait 16");
        AudioManager.instance.PlaySfx(AudioManager.Sfx.Dead);
        Assert.Equal("Dead", AudioSource.heard.Last());
        Assert.True(GameObject.Find("BgmPlayer").GetComponent<AudioSource>().loop);
    }

    [Fact]
    public void J19_PoolReusesInactiveObjects()
    {
        var gm = Play.Start();
        // The first shot returns to the pool, and the next swing reuses that same inactive object
        // instead of adding a second one. GetObject(1) must not hand out this shot's object.
        Play.Do("wait 45");
        var shot = Assert.Single(gm.pool.GetComponentsInChildren<Attack>());
        Play.Do("wait 40");
        Assert.Same(shot, Assert.Single(gm.pool.GetComponentsInChildren<Attack>()));
        Assert.NotSame(shot.gameObject, gm.pool.GetObject(1));
    }

    [Fact]
    public void J20_ItemEffectsByItemId()
    {
        var gm = Play.Start();
        var texts = new Dictionary<string, string>
        {
            ["Shield"] = "Increase atk by 10%p, duration by 5%p",
            ["Bow"] = "Increase atk by 10%p, duration by 5%p",
            ["Umbrella"] = "Increase atk by 10%p; decrease cooldown by 5%p",
            ["Manual"] = "Increase atk by 10%p",
            ["PhoneBook"] = "Increase def by 10%p",
            ["SymbiosisBranch"] = "Heal -2hp/s",
            ["SheathOfMusha"] = "With a (1 - hp/maxHp)*60% chance  (max. 30%), def +100; else, def -10",
            ["ThirstOfBlood"] = "Hp -1/s; when giving damage, recover 1.5 hp",
            ["HealPotion"] = "Cooldown: 1s; active: hp +20",
        };
        // Each item goes to a slot that matches its type before its level-up text is read.
        foreach (var (name, text) in texts)
        {
            var item = gm.levelUpUi.allItems.First(i => i.itemName == name);
            Play.Give(name, item.type == ItemData.Itemtype.Weapon ? "weapon2" : item.type == ItemData.Itemtype.Active ? "active" : "passive2");
            Assert.Equal(text, item.passive.LevelUpText());
        }
        Assert.Equal("Increase atk by 10%p; decrease cooldown by 5%p", gm.weapon[0].passive.LevelUpText());

        Play.Give("SymbiosisBranch", "passive1");
        Play.Give("ThirstOfBlood", "passive2");
        Play.Give("Manual", "passive3");
        // With these three passives in place, hp must stay at 100 (two decimals) over 50 frames.
        gm.hp = 100;
        Play.Do("wait 50");
        Assert.Equal(100, gm.hp, 2);
        var enemy = Play.Enemy(1, 2.5f, 0);
        Play.Do("mouse 600 320");
        // Waits one frame at a time until the first hit, so the checks see exactly one hit. Manual
        // adds its 1.05 factor to the damage, and ThirstOfBlood's heal on hit lifts hp to about
        // 101.
        for (int i = 0; i < 45 && enemy.hp == 25; i++) Play.Do("wait 1");
        Assert.Equal(25 - 15 * 1.05f * 1.1f, enemy.hp, 3);
        Assert.Equal(101, gm.hp, 1);
    }
}
