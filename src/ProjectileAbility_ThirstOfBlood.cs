/*
 * Heals level*0.5+1 hp each time Attack computes damage, and adds no attack.
 */
using UnityEngine;

public class ProjectileAbility_ThirstOfBlood : ProjectileAbilityBase
{
    public override int AddAtk()
    {
        GameManager.instance.hp += data.level * 0.5f + 1;
        return 0;
    }    
}
