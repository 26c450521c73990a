/*
 * Drives one equipment slot button bound to GameManager's weapon, passive or active slot by type
 * and id. ChangeIcon re-reads that slot, attaches fresh ability objects chosen by itemId and shows
 * the icon. LateUpdate keeps the level text, highlight and clickability current. OnClick stores
 * the pending newItem in the slot, clears it and resumes play. ChangeIcon must run before
 * LateUpdate, because data starts unset.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Item : MonoBehaviour
{
    public ItemData.Itemtype type;
    public int id;
    public Weapon weapon;

    private ItemData data;
    private Image icon;     //버튼의 자식에 Sprite를 담을 부분이 있기에 가져옴
    private Text levelText;

    private Color active = new Color(1, 1, 1, 1);
    private Color inactive = new Color(1, 1, 1, 0.5f);

    void Awake()
    {
        // Index 1 skips the button's own Image, which GetComponentsInChildren returns first.
        icon = GetComponentsInChildren<Image>()[1];    // 본인 ItemData -> Icon을 obj Icon에 넣어주고
        
        Text[] texts = GetComponentsInChildren<Text>();     // 본인 Level Component.Text를 담아줌
        levelText = texts[0];
    }
    public void ChangeIcon()
    {
        switch(type)
        {
            case ItemData.Itemtype.Weapon:
                data = InitAbility(GameManager.instance.weapon[id]);
                break;
            case ItemData.Itemtype.Passive:
                data = InitAbility(GameManager.instance.passiveItem[id]);
                break;
            case ItemData.Itemtype.Active:
                data = InitAbility(GameManager.instance.activeItem);
                break;
        }
        
        icon.sprite = data.icon;
    }
    /// <summary>
    /// Makes new ability objects on every call, so state such as the D20 timer starts over. An
    /// itemId outside the arrays falls back to the base types through the catch. The
    /// back-references let abilities read the item's level.
    /// </summary>
    public ItemData InitAbility(ItemData data)
    {
        try
        {
            data.passive = (PassiveItemBase)Activator.CreateInstance(GameManager.instance.passiveDict[data.itemId]);
            data.projectileData.ability = (ProjectileAbilityBase)Activator.CreateInstance(GameManager.instance.projectileDict[data.itemId]);
        }
        catch (Exception)
        {
            data.passive = new PassiveItemBase();
            data.projectileData.ability = new ProjectileAbilityBase();
        }
        data.passive.data = data;
        data.projectileData.ability.data = data;

        return data;
    }
    private void LateUpdate()   // Update에서도 여러 비교./ LateUpdate로 갈 시 한 번에 다 모아보기 가능.
    {
        // 이 Item 버튼이 레벨업 UI에 뜬 버튼일 때만 상호작용 가능하게끔.
        GetComponent<Button>().interactable = GameManager.instance.newItem != null && GameManager.instance.newItem.type == type;
        // Level 0 is shown as 1.
        levelText.text = (data.level + 1) + "";

        // Only the weapon in hand is fully opaque; the others are half transparent.
        if(type == ItemData.Itemtype.Weapon)
            icon.color = GameManager.instance.weaponInHand == id ? active : inactive;
    }
    public void OnClick()
    {
        switch (type)       // newItem과 현재 무기, 장전한 무기가 맞는지.
        {
            case ItemData.Itemtype.Weapon:
                GameManager.instance.weapon[id] = GameManager.instance.newItem;

                // Re-inits the weapon in hand, which is unchanged if a different slot was
                // replaced.
                weapon.Init(GameManager.instance.weapon[GameManager.instance.weaponInHand]);
                break;              

            case ItemData.Itemtype.Passive:
                GameManager.instance.passiveItem[id] = GameManager.instance.newItem;    
                break;

            case ItemData.Itemtype.Active:
                GameManager.instance.activeItem = GameManager.instance.newItem;
                break;                
        }
        // Clearing newItem disables every item button on the next LateUpdate.
        GameManager.instance.newItem = null;
        ChangeIcon();
        GameManager.instance.Resume();
        AudioManager.instance.PlaySfx(AudioManager.Sfx.Select);
    }
}
