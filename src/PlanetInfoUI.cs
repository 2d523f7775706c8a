/*
 * Writes a level as "Lv. " plus the number, and a second integer as plain text, into two assigned
 * Text fields.
 */
using UnityEngine;
using UnityEngine.UI;

// 행성/달 정보 (레벨, 체력 또는 공격력)
public class PlanetInfoUI : MonoBehaviour
{
    [SerializeField]
    private Text levelText;
    [SerializeField]
    private Text subText;

    public void SetLevel(int level)
    {
        levelText.text = "Lv. " + level;
    }

    public void SetSubText(int value)
    {
        subText.text = value.ToString();
    }
}
