/*
 * The attack bonus grows quadratically: 5 at level 0, 10 at 1, 25 at 2.
 */
using UnityEngine;

public class ProjectileAbility_Manual : ProjectileAbilityBase
{
    public override int AddAtk()
    {
        return data.level * data.level * 5 + 5;
    }
}
