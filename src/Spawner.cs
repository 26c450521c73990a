/*
 * Spawns enemies from pool index 0 on a timer, with stats chosen by elapsed game time. The level
 * is gameTime / 10 capped at 6. At level 6 the boss spawns once, the HUD appears, and the spawn
 * interval doubles from 1 s to 2 s. Each tick advances a counter that wraps after 8, and each
 * spawnData entry up to index min(level / 2, 2) spawns when the counter is divisible by its
 * spawnTime.
 */
using UnityEngine;
using UnityEngine.UI;

public class Spawner : MonoBehaviour
{
    public Transform[] spawnPoint;
    public SpawnData[] spawnData;
    public Enemy0 boss;
    public GameObject hud;

    private int level;
    private float timer;
    private int counter;
    private bool hasBossSpawned;

    void Awake()
    {
        // GetComponentsInChildren also returns this object's own transform at index 0, which is
        // why Spawn picks from index 1.
        spawnPoint = GetComponentsInChildren<Transform>();
        hasBossSpawned = false;
    }

    void Update()
    {
        if (!GameManager.instance.doesTimeGo)
        {
            return;
        }

        timer += Time.deltaTime;
        // Example: gameTime 35 gives level 3.
        level = Mathf.Min(Mathf.FloorToInt(GameManager.instance.gameTime / 10f), 6);

        if (level == 6 && !hasBossSpawned)
        {
            hasBossSpawned = true;
            boss = Spawn(3).GetComponent<Enemy0>();
            hud.gameObject.SetActive(true);
        }

        if (timer > (hasBossSpawned ? 2f : 1f))
        {
            counter++;
            SpawnCount(counter);

            timer = 0;
        }
    }

    void SpawnCount(int counter) {
        // Example: level 3 allows indices 0 and 1, and after the boss index 0 is skipped; a
        // spawnTime of 2 spawns on counts 2, 4, 6 and 8.
        for (int i = hasBossSpawned ? 1 : 0; i <= Mathf.Min((level / 2), 2); i++) {
            if (counter % spawnData[i].spawnTime == 0) {
                Spawn(i);
            }
        }
        // Resetting the field, not the parameter, makes the counts repeat 1 to 8.
        if (counter >= 8)
        {
            this.counter = 0;
        }
    }

    public GameObject Spawn(int id)
    {
        // Every enemy shares one pooled prefab, and spawnData[id] sets its stats, so the boss
        // stats are at spawnData index 3.
        GameObject enemy = GameManager.instance.pool.GetObject(0);
        enemy.transform.position = spawnPoint[Random.Range(1, spawnPoint.Length)].position;
        enemy.GetComponent<Enemy0>().Init(spawnData[id]);

        return enemy;
    }
}

[System.Serializable]
public class SpawnData
{
    public int spawnTime;
    public int spriteType;
    public int hp;
    public float speed;
    public int range;
    public float meleeAtk;
    public ProjectileData projectile;
    public int height;
    public int width;
}
