using System.Collections;
using UnityEngine;

/// <summary>
/// The first play's boss intro. When it has played, the battle starts and the intro turns off.
/// </summary>
public class FirstPlayBoss : MonoBehaviour
{
    // Used when the object has no Animator.
    [SerializeField] private float duration = 3f;

    private Animator anim;

    void Awake()
    {
        anim = GetComponent<Animator>();
    }

    void OnEnable()
    {
        StartCoroutine(IntroCorou());
    }

    IEnumerator IntroCorou()
    {
        // Waits one frame so the Animator has entered its state before its time is read.
        yield return null;

        float totalTime = 0f;
        while (true)
        {
            totalTime += Time.deltaTime;

            if (anim != null && anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f)
                break;
            if (anim == null && totalTime >= duration)
                break;

            yield return null;
        }

        UIManager.Instance.FirstPlayAfterStart();
        gameObject.SetActive(false);
    }
}
