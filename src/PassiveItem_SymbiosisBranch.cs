/*
 * Heals level+1 hp per second by scaling the rate with deltaTime in OnUpdate.
 */
using UnityEngine;

public class PassiveItem_SymbiosisBranch : PassiveItemBase
{
    public override string LevelUpText()
    {
        return $"Heal -{data.level + 2}hp/s";
    }
    public override void OnUpdate(float deltaTime)
    {
        GameManager.instance.hp += (data.level + 1) * deltaTime;
    }
}
