/*
 * Adds 10 attack and 5 duration percent per level.
 */
using UnityEngine;

public class ProjectileAbility_Shield : ProjectileAbilityBase
{
    public override int AddAtk()
    {
        return data.level * 10;
    }
    public override int AddDuration()
    {
        return data.level * 5;
    }
}
