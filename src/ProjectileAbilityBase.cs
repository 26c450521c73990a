/*
 * Base for projectile modifiers that Attack sums as percentage points. Every method returns 0 or
 * false, so subclasses override only their bonuses.
 */
using UnityEngine;

public class ProjectileAbilityBase
{
    public ItemData data;
    public virtual bool IsAdditionalCritical() { return false; }
    public virtual int AddCriticalProb() { return 0; }
    public virtual int AddCriticalDamage() {  return 0; }
    public virtual int AddAtk() { return 0; }
    public virtual int AddDuration() { return 0; }
}
