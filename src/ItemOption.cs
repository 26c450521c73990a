using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One choice on the level-up panel: either an upgrade to an owned item or a new item to place in a
/// slot.
/// </summary>
public class ItemOption : MonoBehaviour
{
    Image icon;
    Text desc;

    ItemData data;
    bool isNew;

    public void Init(ItemData data, bool isNew)
    {
        // 선택한 데이터 셋팅
        this.data = data;
        this.isNew = isNew;

        icon.sprite = data.icon;
        if(isNew)
            desc.text = data.itemName + ": " + data.desc;
        else
            desc.text = data.passive.LevelUpText();
    }
    private void Awake()
    {
        icon = GetComponentsInChildren<Image>()[1];
        desc = GetComponentsInChildren<Text>()[0];
    }
    public void Onclick()      // + 여기서 무기/장전/패시브 기존에 있는지 없는지 동일한 탄 or 무기 or 패시브, 애초에 새로운 데이터 & 기존 데이터로 나눠야 해
    {
        // An upgrade takes effect immediately on the shared asset.
        if (!isNew)
            data.level++;
        else
        {
            data.level = 0;
            // A new item waits here until a matching slot's Item.OnClick places it and resumes the
            // game.
            GameManager.instance.newItem = data;
        }
    }
}
