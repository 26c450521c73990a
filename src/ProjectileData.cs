/*
 * Serializable projectile stats. ranged picks the motion in Attack, id selects the pool entry, and
 * a duration of 0 means no timeout. A penetrate of 1 or more is the hit count that hides the
 * projectile.
 */
using UnityEngine;

[System.Serializable]
public class ProjectileData
{
    public enum Ranged { Melee, Ranged, Artillery}

    public Ranged ranged;
    public int id;
    public float atk;
    public float speed;
    public float duration;
    public int penetrate;
    public Sprite sprite;

    public ProjectileAbilityBase ability;
}
