/*
 * ReduceDamage grows with the square of the level: level 0 gives 5, and level 2 gives 25.
 */
using UnityEngine;

public class PassiveItem_PhoneBook : PassiveItemBase
{
    public override string LevelUpText()
    {
        return $"Increase def by {Mathf.Pow(data.level + 1, 2) * 5 + 5}%p";
    }

    public override int ReduceDamage()
    {
        return data.level * data.level * 5 + 5;
    }
}
