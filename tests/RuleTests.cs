/*
 * Checks numeric game rules through the same command-driven game as the job tests, reusing Play
 * from there. The rules covered are damage and crit, shot lifetime, attack cooldown, damage
 * reduction and the death veto, exp levels, the mix of level-up options, and spawn timing. Small
 * helpers wait frame by frame for a first shot or for Melee sounds, and read the three option
 * labels.
 */
using UnityEngine;
using UnityEngine.UI;

public class RuleTests
{
    /// <summary>
    /// Returns the first Attack to appear, waiting at most 100 frames.
    /// </summary>
    static Attack FirstShot()
    {
        for (int i = 0; i < 100; i++)
        {
            Play.Do("wait 1");
            if (UnityEngine.Object.FindObjectsOfType<Attack>().FirstOrDefault() is { } shot) return shot;
        }
        throw new Exception("no shot");
    }

    [Fact]
    public void DamageAddsAttackBonusesTimesTheCritBaseAndCritChanceIsForty()
    {
        var gm = Play.Start();
        gm.weapon[0].level = 1;
        Play.Give("Manual", "passive1").level = 2;
        var shot = FirstShot();
        // The sword's base 15 damage is scaled by the attack bonuses of sword level 1 and Manual
        // level 2 (1.35) and by the 1.1 crit base.
        Assert.Equal(15 * 1.35f * 1.1f, shot.GetDamage().damage, 3);
        Assert.Equal(40, shot.CriticalProb());
    }

    [Fact]
    public void ShotLifetimeIsScaledByDurationBonuses()
    {
        var gm = Play.Start();
        Play.Give("Shield", "weapon1").level = 2;
        // Shield in weapon1 at level 2 keeps the shot active 26 frames after it appears; 2 frames
        // later it is gone.
        var shot = FirstShot();
        Play.Do("wait 26");
        Assert.True(shot.gameObject.activeSelf);
        Play.Do("wait 2");
        Assert.False(shot.gameObject.activeSelf);
    }

    /// <summary>Frames between two Melee sounds.</summary>
    static int ShotInterval()
    {
        var frames = new List<int>();
        for (int i = 0; frames.Count < 3; i++)
        {
            AudioSource.heard.Clear();
            Play.Do("wait 1");
            if (AudioSource.heard.Any(s => s.StartsWith("Melee"))) frames.Add(i);
        }
        // The first Melee may come partway through a cooldown, so the gap between the second and
        // third is measured.
        return frames[2] - frames[1];
    }

    [Fact]
    public void CooldownShrinksWithAttackSpeedButNotBelowFivePercent()
    {
        var gm = Play.Start();
        gm.weapon[0].level = 4;
        // Level 4 gives a 34-frame gap. Level 40 would shrink the cooldown further, but the
        // five-percent floor holds it at 4 frames.
        Assert.Equal(34, ShotInterval());
        gm.weapon[0].level = 40;
        Assert.Equal(4, ShotInterval());
    }

    class Undying : PassiveItemBase
    {
        public override bool OnDie() => false;
    }

    [Fact]
    public void ReductionsAreSummedWithAFivePercentFloorAndAnItemCanVetoDeath()
    {
        var gm = Play.Start();
        var book = Play.Give("PhoneBook", "passive1");
        book.level = 2;
        // PhoneBook at level 2 cuts 10 damage to 7.5. At level 10 the 5% floor still lets 0.5
        // through, so hp ends at 150 - 7.5 - 0.5 = 142.
        gm.player.TakeDamage(10, 1);
        Assert.Equal(150 - 7.5f, gm.hp, 3);
        book.level = 10;
        gm.player.TakeDamage(10, 1);
        Assert.Equal(150 - 8f, gm.hp, 3);

        // A passive whose OnDie returns false stops the Result screen from opening; with the base
        // passive, the same hit ends the run.
        book.passive = new Undying();
        gm.player.TakeDamage(1000, 1);
        Assert.Null(GameObject.Find("Result"));
        book.passive = new PassiveItemBase();
        gm.player.TakeDamage(1000, 1);
        Assert.NotNull(GameObject.Find("Result"));
    }

    [Fact]
    public void ExpLevelsAtEachThresholdAndStopsAtTheLastLevel()
    {
        var gm = Play.Start();
        gm.exp = 1;
        // Level 0 needs 3 exp: exp goes from 1 to 2, and the next gain levels up with exp back at
        // 0. At level 4, the 20th exp reaches level 5, the last level; after that exp keeps
        // counting to 30, and the bar shows 30 / 20 = 1.5.
        gm.GetExp();
        Assert.Equal((0, 2), (gm.level, gm.exp));
        gm.GetExp();
        Assert.Equal((1, 0), (gm.level, gm.exp));
        (gm.level, gm.exp) = (4, 19);
        gm.GetExp();
        Assert.Equal((5, 0), (gm.level, gm.exp));
        for (int i = 0; i < 30; i++) gm.GetExp();
        Play.Do("wait 1");
        Assert.Equal((5, 30), (gm.level, gm.exp));
        Assert.Equal(1.5f, Play.Find<Slider>("Exp").value);
    }

    static string[] Options() =>
        Enumerable.Range(1, 3).Select(i => GameObject.Find("option" + i).GetComponentsInChildren<Text>()[0].text).ToArray();

    static int NewOptions(GameManager gm)
    {
        gm.levelUpUi.LevelUp();
        var options = Options();
        // Upgrade labels for owned items must not begin with the item name followed by a colon.
        // New items appear as the name followed by ": ", and that pattern is what the count uses.
        var owned = gm.weapon.Concat(gm.passiveItem).Append(gm.activeItem).Select(i => i.itemName + ":");
        Assert.DoesNotContain(options, o => owned.Any(o.StartsWith));
        Assert.Equal(3, options.Distinct().Count());
        return options.Count(o => gm.levelUpUi.allItems.Any(i => o.StartsWith(i.itemName + ": ")));
    }

    [Fact]
    public void OptionsAreTwoNewAndAnUpgradeThreeNewWithNothingToUpgradeOneNewWithEightItemsTwoUpgradable()
    {
        var gm = Play.Start();
        // With only the sword and D20 owned, each roll gives 2 new items. With both at level 3 all
        // 3 options are new, with eight items owned only 1 is new, and with the passives also at
        // level 3, 2 are new.
        for (int i = 0; i < 10; i++) Assert.Equal(2, NewOptions(gm));
        gm.weapon[0].level = gm.activeItem.level = 3;
        Assert.Equal(3, NewOptions(gm));
        Play.Give("Bow", "weapon2");
        foreach (var (name, slot) in new[] { ("Manual", 1), ("PhoneBook", 2), ("SymbiosisBranch", 3), ("SheathOfMusha", 4), ("ThirstOfBlood", 5) })
            Play.Give(name, "passive" + slot);
        Assert.Equal(1, NewOptions(gm));
        foreach (var item in gm.passiveItem) item.level = 3;
        Assert.Equal(2, NewOptions(gm));
    }

    static int Count(string controller) =>
        Play.Enemies().Count(e => e.GetComponent<Animator>().runtimeAnimatorController.name == controller);

    [Fact]
    public void SpawnTicksEverySecondUnlockTypesThenEveryTwoSecondsWithoutTypeZeroAfterTheBoss()
    {
        var gm = Play.Start(waves: true);
        // With the weapon off and hp huge, nothing dies, so the counts reflect spawns only,
        // checked after the first second, from time 40, and after the boss at 60.
        gm.player.weapon.enabled = false;
        gm.hp = 100000;
        Play.Do("wait 51");
        Assert.Equal((1, 0), (Count("Enemy0"), Count("Enemy1")));
        gm.gameTime = 40;
        Play.Do("wait 103");
        Assert.Equal((3, 1, 1), (Count("Enemy0"), Count("Enemy1"), Count("Enemy2")));
        gm.gameTime = 60;
        Play.Do("wait 1");
        gm.spawner.boss.transform.position = new Vector3(100, 100, 0);
        Play.Do("wait 205");
        Assert.Equal((1, 5, 2, 1), (Count("Boss"), Count("Enemy0"), Count("Enemy1"), Count("Enemy2")));
    }
}
