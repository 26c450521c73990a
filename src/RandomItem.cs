/*
 * Shows a level-up panel with three choices that mix new items and upgrades of owned items.
 * LevelUp pauses the game and collects the ids of unowned items and the owned items below level 3,
 * then fills the option buttons from both. Hide collapses the panel and resumes play only when
 * GameManager.instance.newItem is null. The panel is shown and hidden through its scale, not its
 * active state.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class RandomItem : MonoBehaviour
{
    public List<ItemOption> optionButtons;
    public ItemData[] allItems;
    List<ItemData> existingData = new List<ItemData>();
    List<int> id;
    int existingCount;
    private RectTransform rect;

    void Awake()
    {
        rect = GetComponent<RectTransform>();
    }

    public void Hide()
    {
        rect.localScale = Vector3.zero;
        if (GameManager.instance.newItem == null)
        {
            GameManager.instance.Resume();
        }
        AudioManager.instance.PlaySfx(AudioManager.Sfx.Select);
        AudioManager.instance.EffectBgm(false);
    }

    public void LevelUp()
    {
        rect.localScale = Vector3.one;
        GameManager.instance.Pause();

        // Ids 1 to allItems.Length map to allItems[id - 1], so item id n must sit at index n - 1.
        id = Enumerable.Range(1, allItems.Count()).ToList();
        existingData.Clear();
        existingCount = 0;

        // The active item, both weapon slots and the passives are checked so that owned ids are
        // taken out of the new-item pool.
        FindExistingItem(GameManager.instance.activeItem);
        foreach (ItemData weaponData in GameManager.instance.weapon)
        {
            FindExistingItem(weaponData);
        }
        foreach (ItemData itemData in GameManager.instance.passiveItem)
        {
            FindExistingItem(itemData);
        }

        // Nothing upgradable gives three new items; eight owned items with two or more upgradable
        // gives one new and two upgrades; otherwise two new and one upgrade.
        int itemSize;
        if (existingData.Count == 0)
        {
            itemSize = 3;
        }
        else if (existingCount == 8 && existingData.Count >= 2)
        {
            itemSize = 1;
        }
        else itemSize = 2;

        // i carries over from the first loop, so upgrades fill the remaining buttons; with
        // itemSize 2, buttons 0 and 1 get new items and button 2 gets an upgrade.
        int i = 0;
        for (; i < itemSize; i++)
        {
            // Each pick is removed so that the same item cannot appear twice.
            var randomId = id.ElementAt(Random.Range(0, id.Count));
            id.Remove(randomId);
            optionButtons[i].Init(allItems[randomId - 1], true);
        }
        for (; i < 3; i++)
        {
            // Upgrades are also removed after they are picked, which keeps the upgrade buttons
            // distinct.
            var randomItem = existingData.ElementAt(Random.Range(0, existingData.Count));
            existingData.Remove(randomItem);
            optionButtons[i].Init(randomItem, false);
        }

        AudioManager.instance.PlaySfx(AudioManager.Sfx.LevelUp);
        AudioManager.instance.EffectBgm(true);
    }

    void FindExistingItem(ItemData item)
    {
        // An itemId of 0 marks an empty slot, which counts neither as owned nor as upgradable.
        if (item.itemId == 0) return;
        existingCount++;
        // Items at level 3 still count as owned but are not offered as upgrades.
        if (item.level < 3) {
            existingData.Add(item);
        }
        id.Remove(item.itemId);
    }
}
