/*
 * Text only; at level 0 it reads atk +10%p, duration +5%p.
 */
using UnityEngine;

public class PassiveItem_Shield : PassiveItemBase
{    
    public override string LevelUpText()
    {
        return $"Increase atk by " +
            $"{data.level * 10 + 10}%p, " +
            $"duration by {data.level * 5 + 5}%p";
    }
}
