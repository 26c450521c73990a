/*
 * Supplies only the level-up text; at level 1 it reads atk +20%p, duration +10%p.
 */
using UnityEngine;

public class PassiveItem_Bow : PassiveItemBase
{
    public override string LevelUpText()
    {
        return $"Increase atk by " +
            $"{data.level * 10 + 10}%p, " +
            $"duration by {data.level * 5 + 5}%p";
    }
}
