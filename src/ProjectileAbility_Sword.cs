/*
 * Adds 10 attack percent per level, nothing at level 0.
 */
using UnityEngine;

public class ProjectileAbility_Sword : ProjectileAbilityBase
{
    public override int AddAtk()
    {
        return data.level * 10;
    }
}
