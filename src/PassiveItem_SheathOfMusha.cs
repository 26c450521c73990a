/*
 * ReduceDamage rolls on each call: chance = min(missing hp fraction, 0.5) * (level*20+40) percent
 * for 100, otherwise -10. For example, level 1 at 30% hp gives 0.5*60 = 30%.
 */
using System;
using UnityEngine;


public class PassiveItem_SheathOfMusha : PassiveItemBase   
{
    public override string LevelUpText()
    {
        return $"With a (1 - hp/maxHp)*{(data.level + 1) * 20 + 40}% chance  " +
            $"(max. {(data.level + 1) * 10 + 20}%), def +100; else, def -10";
    }

    public override int ReduceDamage()
    {
        if (UnityEngine.Random.Range(0, 100) < Math.Min(1 - (GameManager.instance.hp / GameManager.instance.maxHp), 0.5f) * (data.level * 20 + 40))
            return 100;

        return -10;
    }
}
