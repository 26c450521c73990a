/*
 * Each activation at a level above 0 adds 20 to the shared hp and lowers the item's level by one.
 */
using UnityEngine;

public class PassiveItem_HealPotion : PassiveItemBase
{
    public override string LevelUpText()
    {
        return "Cooldown: 1s; active: hp +20";
    }
    public override void OnActivate()
    {
        if (data.level > 0)
        {
            GameManager.instance.hp += 20;
            data.level--;
        }
    }
}
