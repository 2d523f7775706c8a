/*
 * Moves a pooled enemy along one of several paths and lets other code push, stun and slow it.
 * OnEnable resets per-spawn state and picks the sprite, the speed and, for bosses, one of three
 * colliders; ChangeEnemyType can switch look and speed afterwards. Most Start methods stop running
 * coroutines and launch one mover coroutine, with an off-screen check alongside the scripted
 * paths. Every mover scales its step by moveSpeed and slowRatio. Shove, Emp and ReMove coordinate
 * through the isMovePause flag and a single pending Invoke of ReMove.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class Enemy : MonoBehaviour
{
    #region property

    public bool isDie { get; set; }

    /// <summary>
    /// Hides Component.transform with a field filled in Awake; the rest of the class reads this
    /// field.
    /// </summary>
    [HideInInspector] public Transform transform;
    [HideInInspector] public Collider2D collider2D;
    public EnemyHealth enemyHealth;
    /// <summary>
    /// Child named Model that is turned to face travel; the root is only translated.
    /// </summary>
    [HideInInspector] public Transform modelTrans;

    #endregion //property

    /// <summary>
    /// Set by EnemyHealth.HurtDamage; MoveCorou reads it to hold a non-boss for 0.06 s after its
    /// next step and then clears it.
    /// </summary>
    public bool pushStiff;

    /// <summary>
    /// Set by Shove and Emp, cleared by ReMove and by OnEnable.
    /// </summary>
    bool isMovePause = false;

    public bool isBoss = false;
    
    [SerializeField] SpriteRenderer spriteRenderer;

    [SerializeField] Sprite typeBossSprite01;
    [SerializeField] Sprite typeBossSprite02;
    [SerializeField] Sprite typeBossSprite03;

    /// <summary>
    /// For a boss, exactly one of these is active, matching the randomly picked sprite.
    /// </summary>
    [SerializeField] GameObject bossCollider01;
    [SerializeField] GameObject bossCollider02;
    [SerializeField] GameObject bossCollider03;

    [SerializeField] Sprite type01Sprite;
    [SerializeField] Sprite type02Sprite;
    [SerializeField] Sprite type03Sprite;
    [SerializeField] Sprite type04Sprite;
    [SerializeField] Sprite type05Sprite;

    public Transform targetTrans;

    public float moveSpeed = 2.0f;

    /// <summary>
    /// Last direction set by a Start method or mover; the in-play Shove pushes against it.
    /// </summary>
    [SerializeField] Vector3 moveDir = Vector3.zero;

    public EENEMYTYPE myEnemyType = EENEMYTYPE.TYPE_01;

    /// <summary>
    /// Multiplier on every mover's step, where 1 is full speed; changed by SlowOn and SlowOff and
    /// reset on enable.
    /// </summary>
    float slowRatio = 1.0f;

    void Awake()
    {
        transform = GetComponent<Transform>();
        modelTrans = transform.FindChild("Model");
        // First Collider2D on this object or its children; OnEnable re-enables it for reuse.
        collider2D = GetComponentInChildren<Collider2D>();
        enemyHealth = GetComponent<EnemyHealth>();
    }

    void OnEnable()
    {
        // Kills a shove tween left over from before a disable, without jumping it to its end.
        transform.DOKill(false);

        slowRatio = 1.0f;

        isDie = false;
        isMovePause = false;

        collider2D.enabled = true;

        // A UNIQUEBOSS keeps its type and look. Other enemies have their type reset from isBoss,
        // so a type set by ChangeEnemyType before the last disable does not carry over.
        if (myEnemyType != EENEMYTYPE.UNIQUEBOSS)
        {
            if (!isBoss)
            {
                myEnemyType = EENEMYTYPE.TYPE_01;
            }
            else
            {
                myEnemyType = EENEMYTYPE.TYPE_BOSS;
            }

            switch (myEnemyType)
            {
                case EENEMYTYPE.TYPE_01:
                    spriteRenderer.sprite = type01Sprite;
                    // Speed grows 0.1 per wave up to a cap: wave 3 gives min(2.1, 2.5) = 2.1, and
                    // wave 7 or later gives 2.5.
                    moveSpeed = Mathf.Min(1.8f + (int)GameManager.Instance.WaveNum * 0.1f, 2.5f);
                    break;
                case EENEMYTYPE.TYPE_02:
                    spriteRenderer.sprite = type02Sprite;
                    moveSpeed = Mathf.Min(1.5f + (int)GameManager.Instance.WaveNum * 0.1f, 2.2f);
                    break;
                case EENEMYTYPE.TYPE_03:
                    spriteRenderer.sprite = type03Sprite;
                    moveSpeed = Mathf.Min(2.5f + (int)GameManager.Instance.WaveNum * 0.1f, 3.2f);
                    break;
                case EENEMYTYPE.TYPE_04:
                    spriteRenderer.sprite = type04Sprite;
                    // Base and cap are both 2.5, so for any wave number of zero or more the speed
                    // is 2.5.
                    moveSpeed = Mathf.Min(2.5f + (int)GameManager.Instance.WaveNum * 0.1f, 2.5f);
                    break;
                // Bosses keep whatever moveSpeed they already have: the field default or a
                // SetMoveSpeed value.
                case EENEMYTYPE.TYPE_BOSS:
                    // Integer Random.Range excludes 3, so 0, 1 or 2 picks one of the three looks.
                    switch (Random.Range(0,3))
                    {
                        case 0:
                            spriteRenderer.sprite = typeBossSprite01;
                            bossCollider01.SetActive(true);
                            bossCollider02.SetActive(false);
                            bossCollider03.SetActive(false);
                            break;
                        case 1:
                            spriteRenderer.sprite = typeBossSprite02;
                            bossCollider01.SetActive(false);
                            bossCollider02.SetActive(true);
                            bossCollider03.SetActive(false);
                            break;
                        case 2:
                            spriteRenderer.sprite = typeBossSprite03;
                            bossCollider01.SetActive(false);
                            bossCollider02.SetActive(false);
                            bossCollider03.SetActive(true);
                            break;
                    }
                    break;
            }
        }
    }
    
    /// <summary>
    /// Switches look and speed after spawn. TYPE_05 and UNIQUEBOSS have no case, so for them only
    /// myEnemyType changes. EnemyHealth.SetHp scales hp by myEnemyType, so call this first for a
    /// type's multiplier to apply.
    /// </summary>
    public void ChangeEnemyType(EENEMYTYPE enemyType)
    {
        myEnemyType = enemyType;

        switch (enemyType)
        {
            case EENEMYTYPE.TYPE_01:
                spriteRenderer.sprite = type01Sprite;
                moveSpeed = Mathf.Min(1.8f + (int)GameManager.Instance.WaveNum * 0.1f, 2.5f);
                break;
            case EENEMYTYPE.TYPE_02:
                spriteRenderer.sprite = type02Sprite;
                moveSpeed = Mathf.Min(1.5f + (int)GameManager.Instance.WaveNum * 0.1f, 2.2f);
                break;
            case EENEMYTYPE.TYPE_03:
                spriteRenderer.sprite = type03Sprite;
                moveSpeed = Mathf.Min(2.5f + (int)GameManager.Instance.WaveNum * 0.1f, 3.2f);
                break;
            case EENEMYTYPE.TYPE_04:
                spriteRenderer.sprite = type04Sprite;
                moveSpeed = Mathf.Min(2.5f + (int)GameManager.Instance.WaveNum * 0.1f, 2.5f); 
                break;
            case EENEMYTYPE.TYPE_BOSS:
                switch (Random.Range(0, 3))
                {
                    case 0:
                        spriteRenderer.sprite = typeBossSprite01;
                        bossCollider01.SetActive(true);
                        bossCollider02.SetActive(false);
                        bossCollider03.SetActive(false);
                        break;
                    case 1:
                        spriteRenderer.sprite = typeBossSprite02;
                        bossCollider01.SetActive(false);
                        bossCollider02.SetActive(true);
                        bossCollider03.SetActive(false);
                        break;
                    case 2:
                        spriteRenderer.sprite = typeBossSprite03;
                        bossCollider01.SetActive(false);
                        bossCollider02.SetActive(false);
                        bossCollider03.SetActive(true);
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// Overrides the type-based speed until the next ChangeEnemyType or re-enable recomputes it;
    /// boss speed is never recomputed.
    /// </summary>
    public void SetMoveSpeed(float movePerSec = 1.0f)
    {
        moveSpeed = movePerSec;
    }

    /// <summary>
    /// Aims at the world origin only for the first facing, since MoveCorou re-aims at the planet
    /// every frame. Unlike the other Start methods, this one does not stop running coroutines
    /// first.
    /// </summary>
    public void StartMove()
    {
        Vector3 temp = -transform.position;
        temp.Normalize();
        moveDir = temp;

        if (modelTrans)
        {
            modelTrans.up = temp;
        }

        StartCoroutine("MoveCorou");
    }

    public void StartMoveStraight(Vector3 dir)
    {
        // Stops every coroutine, including an earlier off-screen check, so only one mover and one
        // check run at a time.
        StopAllCoroutines();
        moveDir = dir.normalized;
        if(modelTrans)
        {
            modelTrans.up = moveDir;
        }
        // StartCoroutine cannot run on an inactive object, so an inactive enemy only gets its
        // direction set.
        if (gameObject.activeSelf)
        {
            // Runs beside the mover and removes the enemy once it drifts off screen.
            StartCoroutine(CheckOutSideCamera());
            StartCoroutine(MoveStraightCorou());
        }
    }

    /// <summary>
    /// rotateCW turns with negative z degrees, and anticlockwise otherwise. The turn bends the path
    /// because MoveRotateCorou moves along the model's heading.
    /// </summary>
    public void StartMoveRotate(Vector3 dir, bool rotateCW, float waitDuration, float rotPerSec)
    {
        StopAllCoroutines();
        moveDir = dir.normalized;

        if (modelTrans)
        {
            modelTrans.up = moveDir;
        }

        if (gameObject.activeSelf)
        {
            StartCoroutine(CheckOutSideCamera());
            StartCoroutine(MoveRotateCorou(rotateCW, waitDuration, rotPerSec));
        }
    }

    /// <summary>
    /// (1, ±0.7) normalized is about (0.819, ±0.573). The y part stays fixed while x flips every
    /// 0.8 s, so the enemy travels down (isDown) or up while weaving side to side.
    /// </summary>
    public void StartMoveZigZagVertical(bool isDown)
    {
        StopAllCoroutines();

        if (isDown)
        {
            moveDir = new Vector3(1, -0.7f, 0).normalized;
        }
        else
        {
            moveDir = new Vector3(1, 0.7f, 0).normalized;
        }

        if (modelTrans)
        {
            modelTrans.up = moveDir;
        }

        if (gameObject.activeSelf)
        {
            StartCoroutine(CheckOutSideCamera());
            StartCoroutine(MoveZigZagVerticalCorou());
        }
    }

    /// <summary>
    /// (±0.7, -1) normalized is about (±0.573, -0.819). x stays fixed while y flips, so isRight
    /// gives rightward travel that weaves up and down.
    /// </summary>
    public void StartMoveZigZagHorizontal(bool isRight)
    {
        StopAllCoroutines();

        if (isRight)
        {
            moveDir = new Vector3(0.7f, -1, 0).normalized;
        }
        else
        {
            moveDir = new Vector3(-0.7f, -1, 0).normalized;
        }

        if (modelTrans)
        {
            modelTrans.up = moveDir;
        }

        if (gameObject.activeSelf)
        {
            StartCoroutine(CheckOutSideCamera());
            StartCoroutine(MoveZigZagHorizontalCorou());
        }
    }

    IEnumerator MoveRotateCorou(bool rotateCW, float waitTime, float rotPerSec)
    {
        float totalTime = 0.0f;

        float waitDuration = waitTime;

        float rotValue = 0.0f;

        if (rotateCW)
        {
            rotValue = Random.Range(-310.0f, -420.0f);
        }
        else
        {
            rotValue = Random.Range(310.0f, 420.0f);
        }

        float startModelRotateZ = modelTrans.rotation.eulerAngles.z;
        float targetModelRotateZ = startModelRotateZ + rotValue;

        Quaternion targetRot = Quaternion.Euler(0, 0, targetModelRotateZ);

        float rotTotalTime = 0.0f;
        float rotDuration = 2.0f;

        while(true)
        {
            if (isMovePause)
            {
                yield return null;
                continue;
            }

            // totalTime and rotTotalTime only grow on unpaused frames, because the pause branch
            // continues before reaching them.
            totalTime += Time.deltaTime;

            if (totalTime >= waitDuration)
            {
                // After waitDuration the model turns for 2 seconds at rotPerSec degrees a second.
                if (rotTotalTime < rotDuration)
                {
                    // The limit is checked before adding, so the last turning frame can run past 2
                    // s. With rotPerSec 90 the total turn is about 180 degrees.
                    rotTotalTime += Time.deltaTime;

                    if(rotateCW)
                    {
                        modelTrans.Rotate(0, 0, -rotPerSec * Time.deltaTime);
                    }
                    else
                    {
                        modelTrans.Rotate(0, 0, rotPerSec * Time.deltaTime);
                    }
                }
            }

            float nowMoveDelta = moveSpeed * slowRatio * Time.deltaTime;
            // Moves along the model's current up rather than moveDir, which is what curves the
            // path; modelTrans must exist here.
            transform.Translate(modelTrans.up * nowMoveDelta, Space.World);

            yield return null;
        }
    }

    IEnumerator MoveStraightCorou()
    {
        while (true)
        {
            if (isMovePause)
            {
                yield return null;
                continue;
            }

            float nowMoveDelta = moveSpeed * slowRatio * Time.deltaTime;
            transform.Translate(moveDir * nowMoveDelta, Space.World);

            yield return null;
        }
    }

    IEnumerator MoveZigZagVerticalCorou()
    {
        float totalTime = 0.0f;
        float intervalTime = 0.8f;

        while (true)
        {
            if (isMovePause)
            {
                yield return null;
                continue;
            }

            totalTime += Time.deltaTime;
            if(totalTime >= intervalTime)
            {
                // Subtracting keeps the leftover so flips stay 0.8 s apart: 0.83 leaves 0.03
                // toward the next flip.
                totalTime -= intervalTime;
                // Only x is negated, so the vertical part and the unit length are kept.
                moveDir.x = -moveDir.x;

                if(modelTrans)
                {
                    modelTrans.up = moveDir;
                }
            }

            float nowMoveDelta = moveSpeed * slowRatio * Time.deltaTime;
            transform.Translate(moveDir * nowMoveDelta, Space.World);

            yield return null;
        }
    }

    IEnumerator MoveZigZagHorizontalCorou()
    {
        float totalTime = 0.0f;
        float intervalTime = 0.8f;

        while (true)
        {
            if (isMovePause)
            {
                yield return null;
                continue;
            }

            totalTime += Time.deltaTime;
            if (totalTime >= intervalTime)
            {
                totalTime -= intervalTime;
                moveDir.y = -moveDir.y;

                if(modelTrans)
                {
                    modelTrans.up = moveDir;
                }
            }

            float nowMoveDelta = moveSpeed * slowRatio * Time.deltaTime;
            transform.Translate(moveDir * nowMoveDelta, Space.World);

            yield return null;
        }
    }

    /// <summary>
    /// Stops the movers and the off-screen check, but not a running tween or a pending ReMove.
    /// </summary>
    public void StopMove()
    {
        StopAllCoroutines();
    }

    /// <summary>
    /// Pushes the enemy dist units over 0.5 s with an ease that slows at the end, then lets
    /// movement resume stopTime seconds after the tween ends. Preview enemies are pushed straight
    /// up without pausing; in play, bosses ignore this.
    /// </summary>
    public void Shove(float dist = 1.0f, float stopTime = 0.0f)
    {
        if(enemyHealth.isPreview)
        {
            // SetRelative makes the target an offset from the current position, so Vector3.up *
            // dist moves the enemy up by dist.
            transform.DOMove(Vector3.up * dist, 0.5f).SetRelative().SetEase(Ease.OutCubic).OnComplete(() =>
            {
                // A pending ReMove is an EMP stun that outlasts the shove; it keeps its end time.
                if (!IsInvoking("ReMove"))
                    Invoke("ReMove", stopTime);
            });
        }
        else
        {
            if(isBoss)
            {
                return;
            }

            // Every in-play move coroutine waits while isMovePause is set; only the shove tween moves the enemy.
            isMovePause = true;

            // Pushes against moveDir, so with dist 1 a rightward mover is sent 1 unit left.
            // MoveRotateCorou leaves moveDir at its start direction, so the push follows that
            // start direction.
            transform.DOMove(-moveDir * dist, 0.5f).SetRelative().SetEase(Ease.OutCubic).OnComplete(() =>
            {
                if (!IsInvoking("ReMove"))
                    Invoke("ReMove", stopTime);
            });
        }
    }

    /// <summary>
    /// Pushes along the given direction (the parameter hides the field) by 80–100% of dist, so dist
    /// 2 gives 1.6 to 2.0 units. This overload has no preview branch.
    /// </summary>
    public void Shove(Vector3 moveDir, float dist = 1.0f, float stopTime = 0.0f)
    {
        if (isBoss)
        {
            return;
        }

        isMovePause = true;
        transform.DOMove(moveDir * dist * Random.Range(0.8f, 1.0f), 0.5f).SetRelative().SetEase(Ease.OutCubic).OnComplete(() =>
        {
            if (!IsInvoking("ReMove"))
                Invoke("ReMove", stopTime);
        });
    }

    /// <summary>
    /// Invoked by name from Shove and Emp, so its name must match those strings.
    /// </summary>
    void ReMove()
    {
        isMovePause = false;
    }

    /// <summary>
    /// Replaces any pending ReMove so the stun ends exactly time seconds from now. A second EMP one
    /// second into a 2 s stun therefore ends 2 s after the second one. A shove finishing during the
    /// stun keeps the stun's end time.
    /// </summary>
    public void Emp(float time)
    {
        isMovePause = true;
        if (IsInvoking("ReMove"))
        {
            CancelInvoke("ReMove");
        }
        Invoke("ReMove", time);
    }

    IEnumerator MoveCorou()
    {
        int count = 0;
        // The planet is looked up once, when the coroutine starts.
        targetTrans = GameManager.Instance.myPlanet.transform;

        while (true)
        {
            if (isMovePause)
            {
                yield return null;
                continue;
            }

            // This yield comes before the step, so each pass moves once per frame and the first
            // move happens a frame after starting.
            yield return null;

            moveDir = targetTrans.position - transform.position;
            float dist = moveDir.magnitude;
            moveDir.Normalize();

            if(isBoss)
            {
                if (modelTrans)
                {
                    // Lerp with t = deltaTime turns a boss gradually: at 60 fps, about 1.7% of the
                    // remaining gap per frame.
                    modelTrans.up = Vector3.Lerp(modelTrans.up, moveDir, Time.deltaTime);
                }
            }
            else
            {
                // count runs 1, then 2 which resets to 0, so a non-boss re-faces the target every
                // second frame.
                count++;
                if (count % 2 == 0)
                {
                    count = 0;
                    if (modelTrans)
                    {
                        modelTrans.up = moveDir;
                    }
                }
            }

            float nowMoveDelta = moveSpeed * slowRatio * Time.deltaTime;

            // Clamping to the remaining distance lands the enemy on the planet's position instead
            // of overshooting it.
            if (dist < nowMoveDelta)
            {
                transform.Translate(moveDir * dist, Space.World);
            }
            else
            {
                transform.Translate(moveDir * nowMoveDelta, Space.World);
            }

            // After a hit, a non-boss waits 0.06 s before its next step, then the flag clears.
            if (pushStiff && !isBoss)
            {
                yield return new WaitForSeconds(0.06f);
                pushStiff = false;
            }
        }
    }

    /// <summary>
    /// Bosses ignore slows.
    /// </summary>
    public void SlowOn(float slowRatio)
    {
        if (isBoss)
        {
            return;
        }

        this.slowRatio = slowRatio;
    }

    /// <summary>
    /// Slows are not counted per source: one SlowOff restores full speed whatever slows were
    /// applied.
    /// </summary>
    public void SlowOff()
    {
        if (isBoss)
        {
            return;
        }

        slowRatio = 1.0f;
    }

    /// <summary>
    /// Recentres on the parent's origin facing down, then starts the horizontal patrol.
    /// </summary>
    public void StartPreviewMove()
    {
        StopAllCoroutines();

        transform.localPosition = Vector3.zero;
        if (modelTrans)
        {
            modelTrans.up = Vector3.down;
        }
        StartCoroutine("PreviewMoveCorou");
    }

    public void StartPreviewMoveVertical()
    {
        StopAllCoroutines();

        transform.localPosition = Vector3.zero;
        if (modelTrans)
        {
            modelTrans.up = Vector3.down;
        }
        StartCoroutine("PreviewMoveCorouVertical");
    }

    /// <summary>
    /// Recentres, then starts a loop that keeps pulling the enemy back to its local origin, for
    /// example after a preview shove.
    /// </summary>
    public void StopPreviewMove()
    {
        StopAllCoroutines();

        transform.localPosition = Vector3.zero;
        modelTrans.up = Vector3.down;

        StartCoroutine("PreviewStopMove");
    }

    IEnumerator PreviewStopMove()
    {
        WaitForFixedUpdate wait = new WaitForFixedUpdate();

        while(true)
        {
            // Keeps running at rest, so any later displacement is also undone.
            if (transform.localPosition != Vector3.zero)
            {
                float moveDelta = moveSpeed * slowRatio * Time.deltaTime;

                // Direction back to the local origin, applied as a world-space translation.
                Vector3 dir = -transform.localPosition.normalized;

                // Within one step, the enemy snaps exactly to zero so the != test stops further
                // motion, and the model faces down again.
                if (transform.localPosition.magnitude < moveDelta)
                {
                    transform.Translate(dir * transform.localPosition.magnitude, Space.World);
                    transform.localPosition = Vector3.zero;

                    if (modelTrans)
                    {
                        modelTrans.up = Vector3.down;
                    }
                }
                else
                {
                    transform.Translate(dir * moveDelta, Space.World);

                    if (modelTrans)
                    {
                        modelTrans.up = dir;
                    }
                }
            }

            yield return null;
        }
    }

    /// <summary>
    /// Starts downward toward world point (5, -0.2), turns toward (5, 1.07) once y passes the
    /// current target, and repeats. Unlike the horizontal patrol, it does not check isMovePause.
    /// </summary>
    IEnumerator PreviewMoveCorouVertical()
    {
        bool moveUp = false;

        Vector3 targetUpPos = new Vector3(5.0f, 1.07f, 0.0f);
        Vector3 targetDownPos = new Vector3(5.0f, -0.19999993f, 0.0f);
        while (true)
        {
            float nowMoveDelta = moveSpeed * slowRatio * Time.deltaTime;
            if(moveUp)
            {
                Vector3 dir = targetUpPos - transform.position;
                dir.Normalize();
                if (modelTrans)
                {
                    modelTrans.up = dir;
                }

                transform.Translate(dir * nowMoveDelta, Space.World);

                // Turns only after passing the target's y, so it overshoots by at most one step
                // before heading back.
                if(transform.position.y > targetUpPos.y)
                {
                    moveUp = !moveUp;
                }
            }
            else
            {
                Vector3 dir = targetDownPos - transform.position;
                dir.Normalize();
                if (modelTrans)
                {
                    modelTrans.up = dir;
                }

                transform.Translate(dir * nowMoveDelta, Space.World);

                if(transform.position.y <  targetDownPos.y)
                {
                    moveUp = !moveUp;
                }
            }

            yield return null;
        }
    }

    /// <summary>
    /// Patrols between world x 3 and 7 at y 1.07, starting rightward and flipping once x passes
    /// each end.
    /// </summary>
    IEnumerator PreviewMoveCorou()
    {
        bool moveRight = true;

        Vector3 targetRightPos = new Vector3(7.0f, 1.07f, 0.0f);
        Vector3 targetLeftPos = new Vector3(3.0f, 1.07f, 0.0f);

        while (true)
        {
            if (isMovePause)
            {
                yield return null;
                continue;
            }

            float nowMoveDelta = moveSpeed * slowRatio * Time.deltaTime;
            if(moveRight)
            {
                Vector3 dir = targetRightPos - transform.position;
                dir.Normalize();
                if (modelTrans)
                {
                    modelTrans.up = dir;
                }

                transform.Translate(dir * nowMoveDelta, Space.World);

                if(transform.position.x > targetRightPos.x)
                {
                    moveRight = !moveRight;
                }
            }
            else
            {
                Vector3 dir = targetLeftPos - transform.position;
                dir.Normalize();
                if (modelTrans)
                {
                    modelTrans.up = dir;
                }

                transform.Translate(dir * nowMoveDelta, Space.World);

                if(transform.position.x < targetLeftPos.x)
                {
                    moveRight = !moveRight;
                }
            }

            yield return null;
        }
    }

    /// <summary>
    /// Every 0.3 s, converts the position to screen pixels and removes the enemy once it is more
    /// than 200 px past any edge. On a 1080 px wide screen, that means x below -200 or above 1280.
    /// </summary>
    IEnumerator CheckOutSideCamera()
    {
        WaitForSeconds wait = new WaitForSeconds(0.3f);

        // Camera.main is read once, when the check starts.
        Camera camera = Camera.main;

        while (true)
        {
            var scrPoint = camera.WorldToScreenPoint(transform.position);

            if (scrPoint.x < -200 || scrPoint.y < -200 || scrPoint.x > camera.pixelWidth + 200 || scrPoint.y > camera.pixelHeight + 200)
            {
                // Unregisters the enemy without kill credit and deactivates it, with no effect or
                // reward.
                enemyHealth.JustDisppear(true);
                yield break;
            }

            yield return wait;
        }
    }
}
