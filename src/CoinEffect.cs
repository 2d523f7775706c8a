/*
 * Destroys its own object once the Animator's base-layer state has played through, polled each
 * frame by a coroutine started on enable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CoinEffect : MonoBehaviour
{
    Animator anim;

    void Awake()
    {
        anim = GetComponent<Animator>();
    }

    void OnEnable()
    {
        StartCoroutine(AnimCheck());
    }

    IEnumerator AnimCheck()
    {
        yield return null;

        while(true)
        {
            AnimatorStateInfo info = anim.GetCurrentAnimatorStateInfo(0);

            // normalizedTime reaches 1 at the end of one full play of the current state.
            if(info.normalizedTime >= 1.0f)
            {
                Destroy(gameObject);
            }

            yield return null;
        }
    }
}
