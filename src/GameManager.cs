/*
 * Holds the run state (time, hp, level, kills, experience and equipped items) and the transitions
 * between start, level-up, game over, clear and retry. GameStart copies a character's stats and
 * starting gear into the shared fields. Pause and Resume toggle both the doesTimeGo flag that
 * other components check and Time.timeScale. An item's ability types are chosen by its itemId
 * indexing passiveDict and projectileDict, so both arrays must stay in the same order.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Single scene-wide game state reached through the static instance, which the last Awake assigns.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager instance;

    [Header("# Game Control")]
    public bool doesTimeGo;
    public float gameTime;
    public float maxGameTime = 30f;

    [Header("# Player Info")]
    public float hp;
    public int maxHp;
    public int level;
    public int kill;
    public int exp;
    public int[] nextExp;
    public PlayerData[] playerData;

    [Header("# Item Info")]
    public ItemData[] weapon;
    public int weaponInHand;
    public ItemData activeItem;
    public ItemData[] passiveItem;
    public ItemData newItem;

    /// <summary>
    /// Indexed by ItemData.itemId in Item.InitAbility; index 0 holds the base type.
    /// </summary>
    public Type[] passiveDict = {typeof(PassiveItemBase), typeof(PassiveItem_Shield), typeof(PassiveItem_Sword), typeof(PassiveItem_Umbrella),
    typeof(PassiveItem_Bow), typeof(PassiveItem_Manual), typeof(PassiveItem_PhoneBook), typeof(PassiveItem_SymbiosisBranch),
    typeof(PassiveItem_SheathOfMusha), typeof(PassiveItem_ThirstOfBlood), typeof(PassiveItem_D20), typeof(PassiveItem_HealPotion)
    };
    /// <summary>
    /// Same index order as passiveDict; ids whose projectile has no effect map to
    /// ProjectileAbilityBase.
    /// </summary>
    public Type[] projectileDict = {typeof(ProjectileAbilityBase), typeof(ProjectileAbility_Shield), typeof(ProjectileAbility_Sword), typeof(ProjectileAbility_Umbrella),
    typeof(ProjectileAbility_Bow), typeof(ProjectileAbility_Manual), typeof(ProjectileAbilityBase), typeof(ProjectileAbilityBase),
    typeof(ProjectileAbilityBase), typeof(ProjectileAbility_ThirstOfBlood), typeof(ProjectileAbilityBase), typeof(ProjectileAbilityBase)
    };

    [Header("# GameObject")]
    public Player player;
    public PoolManager pool;
    public RandomItem levelUpUi;
    public GameObject uiResult;
    public Spawner spawner;

    void Awake()
    {
        instance = this;

        // Unlock is created once as 0 and set to 1 by GameClear.
        if (!PlayerPrefs.HasKey("Unlock"))
            PlayerPrefs.SetInt("Unlock", 0);    // 게임 클리어큐 초기화
    }
    public void GameStart(int id)
    {
        maxHp = playerData[id].maxHp;
        hp = maxHp;
        player.speed = playerData[id].speed;
        player.GetComponent<Animator>().runtimeAnimatorController = playerData[id].controller;

        // The ItemData asset is referenced, not copied, so resetting its level here changes it for
        // every holder.
        weapon[0] = playerData[id].startWeapon;
        weapon[0].level = 0;
        player.weapon.Init(weapon[0]);

        // The start item fills the active slot or passive slot 0, depending on its type.
        if (playerData[id].startItem.type == ItemData.Itemtype.Active)
        {
            activeItem = playerData[id].startItem;
            activeItem.level = 0;
        }
        else
        {
            passiveItem[0] = playerData[id].startItem;
            passiveItem[0].level = 0;
        }

        Resume();
        AudioManager.instance.PlaySfx(AudioManager.Sfx.Select);
        AudioManager.instance.PlayBgm(true);
    }
    public void GameOver()
    {
        uiResult.SetActive(true);
        uiResult.transform.GetChild(0).gameObject.SetActive(true);
        uiResult.transform.GetChild(1).gameObject.SetActive(false);

        AudioManager.instance.PlaySys(false);
        AudioManager.instance.PlayBgm(false);
        Pause();
    }
    public void GameClear()
    {
        PlayerPrefs.SetInt("Unlock", 1);
        uiResult.SetActive(true);
        uiResult.transform.GetChild(0).gameObject.SetActive(false);
        uiResult.transform.GetChild(1).gameObject.SetActive(true);

        AudioManager.instance.PlaySys(true);
        AudioManager.instance.PlayBgm(false);
        Pause();
    }
    public void GameRetry()
    {
        // Time.timeScale is static and survives the scene load, so Resume undoes the 0 left by
        // Pause.
        SceneManager.LoadScene(0);
        Resume(); // Retry, Quit Btn 시 다시 되돌림
    }

    void Update()
    {
        if (!doesTimeGo) return;

        // gameTime can pass maxGameTime by up to one frame before being clamped back on the next
        // update.
        if (gameTime > maxGameTime)
        {
            gameTime = maxGameTime;
            return;
        }
        gameTime += Time.deltaTime;
    }  
    public void GetExp()
    {
        // Each kill gives one exp. Reaching nextExp[level] raises the level, resets exp to 0 and
        // opens the level-up UI. For example, with nextExp {3,5} the third kill reaches level 1,
        // and at level 2 levelling stops.
        exp++;
        if (level < nextExp.Length && exp >= nextExp[level])
        {
            level++;
            exp = 0;
            levelUpUi.LevelUp();
        }
    }
    public void Pause()
    {
        doesTimeGo = false;
        Time.timeScale = 0;
    }
    public void Resume()
    {
        doesTimeGo = true;
        Time.timeScale = 1;
    }
}

/// <summary>
/// Per-character starting stats and gear read by GameStart.
/// </summary>
[System.Serializable]
public class PlayerData
{
    public int maxHp;   // 캐릭터마다 Hp
    public int speed;

    public ItemData startWeapon;
    public ItemData startItem;

    public RuntimeAnimatorController controller;

    
}
