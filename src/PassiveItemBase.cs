/*
 * Base for passive item behaviour: each hook returns a neutral value (0, nothing, true for OnDie,
 * empty text), so subclasses override only what they change, and data links back to the owning
 * item for its level.
 */
using UnityEngine;

public class PassiveItemBase
{
    public ItemData data;
    public virtual int AddAtkSpeed() { return 0; }  // 이제 각각 계승해서 더해
    public virtual int AddSpeed() { return 0; }  // 이제 각각 계승해서 더해
    public virtual int ReduceDamage() {  return 0; }

    public virtual void OnUpdate(float deltaTime) { }
    public virtual void OnActivate() { }
    public virtual void OnTakeDamage(float damage) { }
    public virtual void OnGiveDamage(float damage) { }
    public virtual bool OnDie() { return true; } // 부활 여부
    public virtual string LevelUpText() { return ""; }
}
