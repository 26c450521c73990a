/*
 * Random attack-speed buff. OnActivate starts a timer of level+5 seconds and OnUpdate counts it
 * down. While the timer runs, each AddAtkSpeed call rolls a fresh value from -4 to 15.
 */
using UnityEngine;

public class PassiveItem_D20 : PassiveItemBase
{
    float duration;

    public override string LevelUpText()
    {
        return $"Cooldown 10s; active: aspd -4~15%p for {data.level + 6}s";
    }
    public override void OnActivate()
    {
        duration = data.level + 5;
    }
    public override void OnUpdate(float deltaTime)
    {
        if (duration > 0)
            duration -= deltaTime;
    }
    public override int AddAtkSpeed()
    {
        return duration > 0 ? Random.Range(-4, 16) : 0;     // Update()에서 해도 되나, - 성능상 여기서 해주는게 이득
    }
}
