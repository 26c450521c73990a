/*
 * Binds one UI element to a GameManager value chosen by type and refreshes it every LateUpdate.
 * Exp, Health and HealthE drive a Slider; the other types drive a Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUD : MonoBehaviour
{
    public enum InfoType { Exp, Level, Kill, Time, Health, HealthE}
    public InfoType type;

    Text text;
    Slider slider;
    private void Awake()
    {
        text = GetComponent<Text>();
        slider = GetComponent<Slider>();
    }
    private void LateUpdate()
    {
        switch (type)
        {
            case InfoType.Exp:
                float curExp = GameManager.instance.exp;
                // The index is clamped to the last threshold so the bar still has a divisor after
                // the final level-up.
                float maxExp = GameManager.instance.nextExp[Mathf.Min(GameManager.instance.level, GameManager.instance.nextExp.Length - 1)];
                slider.value = curExp / maxExp;
                break;

            case InfoType.Level:
                text.text = string.Format("Lv: {0:F0}", GameManager.instance.level);
                break;

            case InfoType.Kill:
                text.text = string.Format("Kill: {0:F0}", GameManager.instance.kill);
                break;

            case InfoType.Time:
                // Shows the remaining time, floored at 0; 75.4 s left shows 01:15.
                float remainTime = Mathf.Max(GameManager.instance.maxGameTime - GameManager.instance.gameTime, 0f);
                int min = Mathf.FloorToInt(remainTime / 60);
                int sec = Mathf.FloorToInt(remainTime % 60);
                text.text = string.Format("{0:D2}:{1:D2}", min, sec);
                break;

            case InfoType.Health:
                float curHp = GameManager.instance.hp;
                float maxHp = GameManager.instance.maxHp;
                slider.value = curHp / maxHp;
                break;
            case InfoType.HealthE:
                float hp = GameManager.instance.spawner.boss.hp;
                slider.value = hp/100;

                // The bar has full height only at the maximum level, level equal to
                // nextExp.Length; otherwise its y scale is halved.
                if (GameManager.instance.level == GameManager.instance.nextExp.Length)
                    transform.localScale = Vector3.one;
                else
                    transform.localScale = Vector3.one - Vector3.up / 2;
                break;
        }
    }
}
