/*
 * Controls a pooled enemy. Init loads stats, animation and collider shape from a SpawnData.
 * FixedUpdate walks the enemy toward the player until it is within range. Update fades the hit
 * tint and fires projectiles or spawns minions every 2 seconds. Player attacks reach it through
 * TakeDamage, and Die hides it, credits a kill and experience, and clears the game when a boss
 * dies. OnEnable restores hp and living state on each reactivation, and contact damage is withheld
 * while any player attack overlaps the enemy.
 */
using UnityEngine;

public class Enemy0 : MonoBehaviour
{
    public float speed;
    public float hp;
    public float maxHp;
    public int range;
    public float meleeAtk;

    public ProjectileData projectile;

    public RuntimeAnimatorController[] controller;
    public Rigidbody2D target;

    Rigidbody2D rigid;
    CapsuleCollider2D col;
    Animator animator;
    SpriteRenderer spriter;
    Vector2 distance;

    bool isAlive;
    bool isBoss;
    bool isCritical;
    /// <summary>
    /// Number of player attacks currently overlapping; contact damage is only dealt while it is 0.
    /// </summary>
    int attackedCount;
    /// <summary>
    /// Seconds of hit tint left, set from the damage taken in TakeDamage.
    /// </summary>
    float damageTime;
    float timer;

    WaitForFixedUpdate wait;
    void Awake()
    {
        rigid = GetComponent<Rigidbody2D>();
        col = GetComponent<CapsuleCollider2D>();
        spriter = GetComponent<SpriteRenderer>();
        animator = GetComponent<Animator>();

        wait = new WaitForFixedUpdate();
    }
    private void Update()
    {
        if (!GameManager.instance.doesTimeGo) return;
        // The tint is red for a critical hit and gray otherwise until damageTime runs out.
        if (damageTime < 0)
            spriter.color = Color.white;
        else
        {
            damageTime -= Time.deltaTime;
            spriter.color = isCritical ? Color.red : Color.gray ;
        }

        // Non-boss enemies with projectile id 0 have no timed action.
        if (projectile.id == 0 && !isBoss) return;

        timer += Time.deltaTime;
        // Every 2 seconds of unpaused time the enemy fires if it has a projectile and spawns if it
        // is a boss; both can happen on the same tick.
        if (timer > 2)
        {
            if(projectile.id != 0)
                Attack();
            if(isBoss)
                Spawn();
            timer = 0;
        }
    }
    
    void Attack()
    {
        Transform bullet = GameManager.instance.pool.GetObject(projectile.id).transform;
        bullet.position = transform.position;

        // 공격 방향
        float rot = Vector2.Angle(Vector2.right, target.position - rigid.position);
        // Vector2.Angle is unsigned (0..180), so the sign comes from whether the player is above.
        // For example, a target down-right at 45 degrees gives -45.
        if(target.position.y > rigid.position.y)
            bullet.rotation = Quaternion.Euler(0, 0, rot);
        else
            bullet.rotation = Quaternion.Euler(0, 0, -rot);

        // The rotation is set before Init because Init reads transform.right for the velocity. The
        // tag then makes the bullet hurt only the player.
        bullet.GetComponent<Attack>().Init(projectile);
        bullet.tag = "AttackE";
    }
    private void Spawn()
    {
        // Takes pool entry 0 as an Enemy0 and sets it up with the first spawn data at the boss's
        // position.
        GameObject enemy0 = GameManager.instance.pool.GetObject(0);
        enemy0.transform.position = transform.position;
        enemy0.GetComponent<Enemy0>().Init(GameManager.instance.spawner.spawnData[0]);
    }
    void FixedUpdate()
    {
        if (!GameManager.instance.doesTimeGo) return;
        if (!isAlive)
            return;

        distance = target.position - rigid.position;
        // Comparing the squared distance with range squared avoids a square root; the enemy stops
        // moving once within range.
        if(distance.sqrMagnitude > range * range)
            rigid.MovePosition(rigid.position + distance.normalized * speed * Time.fixedDeltaTime);
        
        // Clears any velocity left by physics contacts, so only MovePosition moves the body.
        rigid.linearVelocity = Vector2.zero;
    }
    void LateUpdate()
    {
        if (!GameManager.instance.doesTimeGo) return;
        if (!isAlive)
            return;

        // 방향에 따른 Sprite 회전
        if (distance.x != 0)
            spriter.flipX = distance.x < 0;
    }
    private void OnEnable()     // SetActive => true 될 때
    {
        // Resets per-life state each time the object is enabled. hp here uses the maxHp left by
        // the previous Init, and Init overwrites both.
        target = GameManager.instance.player.GetComponent<Rigidbody2D>();
        isAlive = true;
        col.enabled = true;
        rigid.simulated = true;
        hp = maxHp;
        attackedCount = 0;
    }
    public void Init(SpawnData data)    // 풀 object에서 생성될 때 data를 넣어줄 Init 함수
    {
        animator.runtimeAnimatorController = controller[data.spriteType];
        // spriteType 3 marks a boss: it spawns minions and its death clears the game.
        if (data.spriteType == 3)
            isBoss = true;
        else
            isBoss = false;

        speed = data.speed;
        maxHp = data.hp;
        hp = data.hp;
        range = data.range;
        meleeAtk = data.meleeAtk;
        projectile = data.projectile;

        // Width and height are scaled by 1/16, so 16x32 gives a 1x2 capsule.
        col.size = new Vector2(data.width * 0.0625f, data.height * 0.0625f);
        // Set on every Init, so a pooled enemy reused for a wider type turns horizontal.
        if (data.height > data.width)
            col.direction = CapsuleDirection2D.Vertical;
        else
            col.direction = CapsuleDirection2D.Horizontal;
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Hits arriving after death are not counted.
        if (!collision.CompareTag("AttackP") || !isAlive) return;
        attackedCount++;
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("AttackP"))
            attackedCount--;
    }
    private void OnCollisionStay2D(Collision2D collision)
    {
        // Contact damage is skipped while paused or while any player attack overlaps the enemy.
        if(GameManager.instance.doesTimeGo && attackedCount == 0 && collision.collider.CompareTag("Player"))
            GameManager.instance.player.TakeDamage(meleeAtk, Time.deltaTime);
    }
    public void TakeDamage(DamageInfo info)
    {
        hp -= info.damage;

        if (hp <= 0f)
            Die();
        else
        {
            // The tint lasts damage/10 seconds, so 13.2 damage tints for 1.32 s. A killing blow
            // takes the Die branch and plays no hit sound.
            damageTime = info.damage / 10f; 
            isCritical = info.isCritical;

            AudioManager.instance.PlaySfx(AudioManager.Sfx.Hit);
        }
    }
    public void Die()
    {
        // Collider and physics are turned off with the object. Kill and exp are credited before a
        // boss's GameClear pauses the game.
        isAlive = false;
        col.enabled = false;
        rigid.simulated = false;
        gameObject.SetActive(false);

        GameManager.instance.kill++;
        GameManager.instance.GetExp();

        if (isBoss)
            GameManager.instance.GameClear();

        AudioManager.instance.PlaySfx(AudioManager.Sfx.Dead);
    }
}
