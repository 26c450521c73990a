/*
 * Aims at the mouse, fires pooled projectiles on a cooldown that passives shorten, swaps between
 * two weapon slots and triggers the active item. Update runs the attack timer, aims, swaps on
 * Fire3 and activates on Jump, and does nothing while doesTimeGo is false. LateUpdate flips the
 * sprite using the mouse offset stored by LookAtMouse. Init sets the sprite through spriter, so it
 * needs Awake to have run first.
 */
using UnityEngine;

public class Weapon : MonoBehaviour
{
    SpriteRenderer spriter;
    Vector2 mouse;
    
    float timer;
    float activeTimer;
    public float coolDown;

    public PassiveItemBase passive;
    public ItemData weaponData;
    public ProjectileData data;
    GameObject projectile;

    /// <summary>
    /// Copies the cooldown and projectile data from the item; a weapon swap calls it again.
    /// </summary>
    public void Init(ItemData data)
    {
        weaponData = data;
        coolDown = data.cooldown;
        this.data = data.projectileData;

        spriter.sprite = data.icon;
    }

    void Awake()
    {
        spriter = GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        if (!GameManager.instance.doesTimeGo)
        {
            return;
        }

        // The timer resets only after an attack, so shots come after the cooldown has passed, plus
        // up to one frame.
        if (timer > GetCooldown())
        {
            Attack();
            timer = 0f;
        }
        else timer += Time.deltaTime;

        LookAtMouse();

        // A swap needs the second slot to hold an item (nonzero itemId); it toggles the slot
        // between 0 and 1 and re-initializes from it.
        if (Input.GetButtonDown("Fire3") && GameManager.instance.weapon[1].itemId!=0)
        {
            GameManager.instance.weaponInHand = (GameManager.instance.weaponInHand == 0) ? 1 : 0;
            Init(GameManager.instance.weapon[GameManager.instance.weaponInHand]);
        }

        // activeTimer keeps growing while the active item is ready, so one press fires it as soon as
        // Jump is pressed.
        if (activeTimer > GameManager.instance.activeItem.cooldown && Input.GetButtonDown("Jump"))
        {
            GameManager.instance.activeItem.passive.OnActivate();
            activeTimer = 0;
        }
        else activeTimer += Time.deltaTime;
    }

    void LateUpdate()
    {
        if (mouse.x != 0)
        {
            spriter.flipY = mouse.x < 0f;
        }
    }

    void LookAtMouse()
    {
        // ScreenToWorldPoint returns a Vector3, and storing the difference in a Vector2 drops z.
        mouse = Camera.main.ScreenToWorldPoint(Input.mousePosition) - transform.position;
        // Vector2.Angle is unsigned (0 to 180), so the sign comes from mouse.y; a cursor down and
        // to the right at 45 degrees gives -45.
        float angle = Vector2.Angle(Vector2.right, mouse);

        if (mouse.y > 0)
        {
            transform.rotation = Quaternion.Euler(0, 0, angle);
        }
        else transform.rotation = Quaternion.Euler(0, 0, -angle);
    }

    void Attack()
    {
        // The projectile is pooled by data.id, so projectile ids must match PoolManager prefab
        // indices.
        Transform projectile = GameManager.instance.pool.GetObject(data.id).transform;
        if (data.ranged == ProjectileData.Ranged.Artillery)
        {
            // Artillery shots appear at the cursor, and the others start at the weapon.
            projectile.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        }
        else projectile.position = transform.position;
        projectile.rotation = transform.rotation;
        // The tag is set on every shot because a reused object keeps the tag it last had.
        projectile.tag = "AttackP";
        projectile.GetComponent<Attack>().Init(data);
        if (data.ranged == ProjectileData.Ranged.Melee)
        {
            AudioManager.instance.PlaySfx(AudioManager.Sfx.Melee);
        }
        else AudioManager.instance.PlaySfx(AudioManager.Sfx.Range);
    }

    float GetCooldown()
    {
        // This uses the same percentage scheme as damage reduction: a cooldown of 1 with
        // AddAtkSpeed totaling 30 gives 0.7 s, and the 5% floor keeps the cooldown from reaching
        // zero.
        int reduceCooldown = 100 - GameManager.instance.weapon[GameManager.instance.weaponInHand].passive.AddAtkSpeed();
        foreach (ItemData item in GameManager.instance.passiveItem)
        {
            reduceCooldown -= item.passive.AddAtkSpeed();
        }
        reduceCooldown -= GameManager.instance.activeItem.passive.AddAtkSpeed();
        if (reduceCooldown < 5) reduceCooldown = 5;
        return coolDown * reduceCooldown / 100f;
    }
}
