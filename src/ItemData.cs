/*
 * Asset for one item: its slot type, the itemId that picks its ability classes, display text,
 * level, cooldown and projectile stats, and the ability objects attached at runtime.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Item", menuName = "ScriptableObject/ItemData")]
public class ItemData : ScriptableObject
{
    public enum Itemtype { Weapon, Passive, Active }
    
    [Header("# Main Info")]
    public Itemtype type;
    public int itemId;
    public string itemName;
    public string desc;
    public Sprite icon;

    [Header("# Item Data")]
    public int level;       //  아이템마다 레벨을 가져서
    public float cooldown;
    public PassiveItemBase passive;

    [Header("# Projectile")]
    public ProjectileData projectileData;
}
