using System.Collections;
using UnityEngine;

/// <summary>
/// On the unique boss: turns its model while alive, and ends the run when it dies.
/// </summary>
public class EnemyUniqueRotate : MonoBehaviour
{
    [SerializeField] private Transform rotateTrans;
    [SerializeField] private float rotateSpeed = 30f;
    // How long the first-clear victory shows before the clear text.
    [SerializeField] private float victoryTime = 2f;

    private Enemy enemy;

    void Awake()
    {
        enemy = GetComponent<Enemy>();
    }

    void Update()
    {
        if (!enemy.isDie)
        {
            rotateTrans.Rotate(0f, 0f, rotateSpeed * Time.deltaTime);
        }
    }

    public void Die()
    {
        enemy.StopMove();
        AudioManager.Instance.PlaySFX("enemy_explosion");

        if (!PlayerInfo.Instance.myData.killUniqueBoss)
        {
            PlayerInfo.Instance.myData.killUniqueBoss = true;
            PlayerInfo.Instance.Save();
            StartCoroutine(FirstClearCorou());
        }
        else
        {
            StartCoroutine(ClearCorou());
        }
    }

    // The first kill plays the first-clear scene, which ends back at the title.
    IEnumerator FirstClearCorou()
    {
        UIManager.Instance.FirstClearVictoryOn();

        yield return new WaitForSeconds(victoryTime);

        UIManager.Instance.FirstClearVictoryOff();
        UIManager.Instance.FirstClearTextOn();
        gameObject.SetActive(false);
    }

    // A later kill is a clear. One frame is waited so the kill's coins and score count first.
    IEnumerator ClearCorou()
    {
        yield return null;

        UIManager.Instance.GameOver(true);
        gameObject.SetActive(false);
    }
}
