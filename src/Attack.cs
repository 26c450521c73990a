/*
 * Drives a pooled projectile or melee swing. Init sets its motion, sprite and collider from a
 * ProjectileData. Update times it out and keeps melee swings anchored to the player. The trigger
 * callbacks damage whichever side its tag opposes. Damage and duration are percent sums of the
 * projectile's own ability plus every passive item's projectile ability, read from GameManager
 * each time they are needed. The object is hidden with SetActive(false) when its time, hit count
 * or the play area runs out.
 */
using UnityEngine;

public class Attack : MonoBehaviour
{
    public ProjectileData data;
    public float timer;

    private ProjectileAbilityBase ability;

    Rigidbody2D rigid;
    CapsuleCollider2D col;
    SpriteRenderer spriter;
    int penetrate;

    private void Awake()
    {
        TryGetComponent(out rigid);
        col = GetComponent<CapsuleCollider2D>();
        spriter = GetComponent<SpriteRenderer>();
    }

    /// <summary>
    /// Uses transform.right, so the caller must set the rotation before calling. Only Ranged
    /// projectiles get a velocity: Melee ones are moved in Update, and Artillery ones get neither.
    /// Resetting penetrate and timer lets a pooled object be reused.
    /// </summary>
    public void Init(ProjectileData data)
    {
        if (data.ranged == ProjectileData.Ranged.Ranged)
        {
            rigid.linearVelocity = transform.right * data.speed;
        }

        spriter.sprite = data.sprite;
        // The collider is the sprite's pixel size over 16, shifted half its width along local x so
        // it spans from the pivot forward. For example, a 32x16 sprite gives size 2x1 and offset
        // 1.
        col.size = spriter.sprite.rect.size / 16f;
        col.offset = new Vector2(spriter.sprite.rect.size.x / 32, 0);
        this.data = data;
        penetrate = 0;
        timer = 0f;
    }

    private void Update()
    {
        if (!GameManager.instance.doesTimeGo) return;

        // A duration of 0 never times out, and timer then stays at 0.
        if (data.duration != 0)
        {
            timer += Time.deltaTime;
            if (timer >= GetDuration())
            {
                gameObject.SetActive(false);
            }
        }

        if (data.ranged == ProjectileData.Ranged.Melee)
        {
            // Melee swings sit on the player and slide out along their facing as timer grows; with
            // timer stuck at 0 they stay on the player.
            transform.position = GameManager.instance.player.transform.position + transform.right * timer * data.speed;
        }
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Enemy") && CompareTag("AttackP"))
        {
            collision.GetComponent<Enemy0>().TakeDamage(GetDamage());
        }
        else if (collision.CompareTag("Player") && CompareTag("AttackE"))
        {
            collision.GetComponent<Player>().TakeDamage(data.atk, 1f);
        }
        else return;

        // The count is 1 after the first hit, so penetrate N deactivates after N hits, and 0 or
        // less never does.
        penetrate++;
        if (penetrate == data.penetrate)
            gameObject.SetActive(false);
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        if (!collision.CompareTag("Area"))
            return;
        else
            gameObject.SetActive(false);
    }
    private float GetDuration()
    {
        int durationPercent = 100 + data.ability.AddDuration();
        foreach (ItemData item in GameManager.instance.passiveItem)
        {
            durationPercent += item.projectileData.ability.AddDuration();
        }
        // For example, duration 2 with +10 and +5 percent gives 2 * 115 / 100 = 2.3 seconds.
        return data.duration * durationPercent / 100f;
    }
    public DamageInfo GetDamage()
    {
        // AddAtk runs on every hit, and the ThirstOfBlood ability heals the player from inside it.
        int baseDamage = 100 + data.ability.AddAtk();
        int critDamage;
        bool isCrit;

        foreach (ItemData item in GameManager.instance.passiveItem)
        {
            baseDamage += item.projectileData.ability.AddAtk();
        }
        if (baseDamage < 0) baseDamage = 0;

        // The multiplier starts at 110 even without a crit. For example, atk 10 with +20 atk and
        // no crit gives 10 * 120/100 * 110/100 = 13.2.
        critDamage = 110;
        isCrit = IsCritical();
        if (isCrit)
        {
            critDamage += data.ability.AddCriticalDamage();
            foreach (ItemData item in GameManager.instance.passiveItem)
            {
                critDamage += item.projectileData.ability.AddCriticalDamage();
            }
        }
        if (critDamage < 0) critDamage = 0;

        DamageInfo damage = new DamageInfo { damage = data.atk * baseDamage / 100f * critDamage / 100f, isCritical = isCrit };
        return damage;
    }
    public bool IsCritical()
    {
        // Random.Range(0, 100) yields 0..99, so a probability of 40 succeeds on 40 percent of
        // rolls. The roll happens before the guaranteed-crit checks.
        if (Random.Range(0, 100) < CriticalProb())
            return true;

        if (data.ability.IsAdditionalCritical())
            return true;

        foreach (ItemData item in GameManager.instance.passiveItem)
        {
            if (item.projectileData.ability.IsAdditionalCritical())
                return true;
        }

        return false;
    }
    public int CriticalProb()
    {
        int baseProb = 40 + data.ability.AddCriticalProb();

        foreach (ItemData item in GameManager.instance.passiveItem)
        {
            baseProb += item.projectileData.ability.AddCriticalProb();
        }

        return baseProb;
    }
}
/// <summary>
/// Carries one hit's final damage and whether it was critical; Enemy0 uses the flag to pick its hit
/// tint.
/// </summary>
public class DamageInfo
{
    public float damage;
    public bool isCritical;
}
