/*
 * When an object leaves the trigger tagged "Area", it jumps past the player so that tiles and
 * enemies wrap around the player. The tag sets the scale: Ground jumps 40 horizontally or 32
 * vertically, Enemy jumps 20 or 16, and other tags give a coefficient of 0.
 */
using UnityEngine;

public class TileMover : MonoBehaviour
{
    int coeff;

    void OnTriggerExit2D(Collider2D collision)
    {
        if (!collision.CompareTag("Area"))
            return;

        switch (transform.tag) {
            case "Ground":
                coeff = 2;
                break;
            case "Enemy":
                coeff = 1;
                break;
            default:
                coeff = 0;
                break;
        }

        Vector3 playerPos = GameManager.instance.player.transform.position;
        Vector3 myPos = transform.position;
        float diffX = playerPos.x - myPos.x;
        float diffY = playerPos.y - myPos.y;

        // Example: Ground with the player 25 units to its right (over 20) moves right by 40. The
        // axes are checked separately, so a diagonal exit moves the object on both.
        if (diffX > 10*coeff)
        {
            transform.Translate(Vector3.right * 20 * coeff);
        }
        else if (diffX < -10 * coeff)
        {
            transform.Translate(Vector3.left * 20 * coeff);
        }
        if (diffY > 8 * coeff)
        {
            transform.Translate(Vector3.up * 16 * coeff);
        }
        else if (diffY < -8 * coeff)
        {
            transform.Translate(Vector3.down * 16 * coeff);
        }
    }
}
