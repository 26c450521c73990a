/*
 * Drains 1 hp per second of OnUpdate time; its projectile ability heals whenever damage is
 * computed.
 */
using UnityEngine;

public class PassiveItem_ThirstOfBlood : PassiveItemBase
{
    public override string LevelUpText()
    {
        return $"Hp -1/s; when giving damage, recover {(data.level + 1) * 0.5f + 1} hp";
    }
    public override void OnUpdate(float deltaTime)
    {
        GameManager.instance.hp -= deltaTime;
    }    
}
