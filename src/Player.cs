/*
 * Moves a 2D character from raw axis input, runs each equipped item's passive every frame, and
 * applies damage reduced by those passives. Update reads input and counts down a short hit flash,
 * FixedUpdate moves the rigidbody with that input, and LateUpdate drives the animator and sprite
 * facing. All three do nothing while GameManager.instance.doesTimeGo is false. Damage lowers the
 * shared GameManager.instance.hp, and once hp reaches zero Die ends the game only if every
 * passive's OnDie returns true.
 */
using UnityEngine;
using UnityEngine.UI;

public class Player : MonoBehaviour
{
    public Vector2 input;
    public float speed;
    public Weapon weapon;

    private float damageTime;
    private Rigidbody2D rigid;
    private SpriteRenderer spriter;
    private Animator animator;

    /// <summary>
    /// Damage is multiplied by time, then by a percentage that starts at 100 and drops by each
    /// passive's ReduceDamage. Example: damage 10, time 0.5 and reductions of 20 and 30 give 50%,
    /// so hp falls by 2.5.
    /// </summary>
    public void TakeDamage(float damage, float time)
    {
        int reduceDamage = 100 - GameManager.instance.weapon[GameManager.instance.weaponInHand].passive.ReduceDamage();
        foreach (ItemData item in GameManager.instance.passiveItem)
        {
            reduceDamage -= item.passive.ReduceDamage();
        }
        reduceDamage -= GameManager.instance.activeItem.passive.ReduceDamage();
        // The 5% floor keeps stacked reductions from making damage zero or negative, which would
        // add hp.
        if (reduceDamage < 5) reduceDamage = 5;

        GameManager.instance.hp -= (damage * time) * reduceDamage / 100f;

        // The flash only restarts once the last one has ended, so hits during the 0.4 s window do
        // not extend it.
        if (damageTime <= 0f)
        {
            damageTime = 0.4f;
        }
        if (GameManager.instance.hp <= 0f)
        {
            Die();
        }
    }

    public void Die()
    {
        bool canSelfDie = GameManager.instance.weapon[GameManager.instance.weaponInHand].passive.OnDie();
        foreach (ItemData item in GameManager.instance.passiveItem)
        {
            // Because && short-circuits, OnDie is not called on the passives that come after the
            // first one returning false.
            canSelfDie = canSelfDie && item.passive.OnDie();
        }
        canSelfDie = canSelfDie && GameManager.instance.activeItem.passive.OnDie();

        if (!canSelfDie) return;

        GameManager.instance.GameOver();
    }

    void Awake()
    {
        rigid = GetComponent<Rigidbody2D>();
        spriter = GetComponent<SpriteRenderer>();
        animator = GetComponent<Animator>();
    }

    void Update()
    {
        if (!GameManager.instance.doesTimeGo)
        {
            return;
        }

        input.x = Input.GetAxisRaw("Horizontal");
        input.y = Input.GetAxisRaw("Vertical");
        foreach (ItemData item in GameManager.instance.passiveItem)
        {
            item.passive.OnUpdate(Time.deltaTime);
        }
        GameManager.instance.activeItem.passive.OnUpdate(Time.deltaTime);
        weapon.weaponData.passive.OnUpdate(Time.deltaTime);

        // The sprite is gray for the first 0.2 s of the 0.4 s hit window and white for the rest.
        if (damageTime > 0.2f) spriter.color = Color.gray;
        else spriter.color = Color.white;

        if (damageTime > 0f) damageTime -= Time.deltaTime;
    }

    void FixedUpdate()
    {
        if (!GameManager.instance.doesTimeGo)
        {
            return;
        }

        // Normalizing keeps diagonal movement at the same speed as straight movement.
        rigid.MovePosition(rigid.position + input.normalized * speed * Time.fixedDeltaTime);
    }

    void LateUpdate()
    {
        if (!GameManager.instance.doesTimeGo)
        {
            return;
        }

        animator.SetFloat("speed", input.magnitude);

        // With no horizontal input the sprite keeps its last facing.
        if (input.x != 0)
        {
            spriter.flipX = input.x < 0;
        }
    }
}
