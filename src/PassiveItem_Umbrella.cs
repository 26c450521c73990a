/*
 * Same as the Sword passive: 5 attack speed per level and matching level-up text.
 */
using UnityEngine;

public class PassiveItem_Umbrella : PassiveItemBase
{
    public override int AddAtkSpeed()
    {
        return data.level * 5;
    }
    public override string LevelUpText()
    {
        return $"Increase atk by {data.level * 10 + 10}%p; " +
            $"decrease cooldown by {data.level * 5 + 5}%p";
    }
}
