/*
 * Text only; level 1 shows 2^2*5+5 = 25%p.
 */
using UnityEngine;

public class PassiveItem_Manual : PassiveItemBase
{
    public override string LevelUpText()
    {
        return $"Increase atk by {Mathf.Pow(data.level + 1, 2) * 5 + 5}%p";
    }
}
