/*
 * Spawns and tracks enemies for a wave-based game through one scene-wide instance. Awake builds a
 * ring of 120 spawn points just outside the camera view, plus three tables of burst directions.
 * SpawnStart then runs two coroutines: a steady loop that drops single enemies at random ring
 * points, and a timer that launches a scripted formation every ten seconds from a set chosen by
 * wave number. Regular enemies, formation enemies and the normal boss go into one health set, and
 * the live formation count is added to the wave's spawn cap. Removals come back through
 * RemoveSpawnEnemy, and after 70 counted kills a boss spawns; its death ends the wave or, every
 * twentieth wave, the game. SpawnStop, AllEnemyDisppear and EnemyAllDisappear stop spawning and
 * empty the tracked set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class EnemySpawnManager : MonoBehaviour
{
    private static EnemySpawnManager sInstance = null;
    /// <summary>
    /// Returns what the most recent Awake stored. The private setter discards its value, so only
    /// Awake changes the instance, and it stays null until this component has awoken.
    /// </summary>
    public static EnemySpawnManager Instance
    {
        get
        {
            return sInstance;
        }
        private set
        {

        }
    }
    /// <summary>
    /// Set by SpawnBossCorou each time a boss spawns: true on waves divisible by 20, false
    /// otherwise. It keeps its last value after the boss dies.
    /// </summary>
    [HideInInspector]
    public bool isSpawnUniqueBoss = false;
    /// <summary>
    /// Holds the unique boss's health from its setup until it dies, then is set back to null. The
    /// unique boss is never added to enemyHealthSet.
    /// </summary>
    [HideInInspector]
    public EnemyHealth uniqueBossEnemyHealth = null;

    /// <summary>
    /// Health components of everything spawned through AddSpawnEnemy, including the normal boss.
    /// Its Count is what StartSpawnCorou compares against the spawn cap, and the sweep methods walk
    /// it.
    /// </summary>
    private HashSet<EnemyHealth> enemyHealthSet = new HashSet<EnemyHealth>();
    /// <summary>
    /// 120 world positions around the play area. Index k is taken at 3k degrees counterclockwise
    /// from straight up, so 0 is the top, 30 the left, 60 the bottom and 90 the right. Every
    /// hard-coded index range in the patterns relies on this layout, e.g. 13..47 lies on the left
    /// side and 72..106 on the right.
    /// </summary>
    private List<Vector3> randomPos;
    /// <summary>
    /// Awake appends to these serialized lists rather than replacing them. Any entries set in the
    /// Inspector stay in front and enlarge the hurricane and aimed bursts that loop over Count.
    /// </summary>
    [SerializeField] private List<Vector3> angle6Dir = new List<Vector3>();
    [SerializeField] private List<Vector3> angle12Dir = new List<Vector3>();
    [SerializeField] private List<Vector3> angleInterval10 = new List<Vector3>();
    private WaitForSeconds wait; // 스폰 패턴 공통 웨이팅 타임
    private int spanwlimitCount = 10; // 스폰 제한 카운트
    /// <summary>
    /// Kills counted by EnemyDieCountADD toward the boss trigger at 70. Reset by SpawnStart and
    /// after a boss dies while the game is running.
    /// </summary>
    public int dieEnemyCount = 0; // 전체 죽은 적군 카운트
    /// <summary>
    /// Live formation enemies, the ones given TYPE_04. Each pattern coroutine raises it, and
    /// removal of such an enemy lowers it. The steady loop adds it to its cap so formations do not
    /// use up the room for ordinary spawns.
    /// </summary>
    public int patternEnemySpawnCount = 0; // 패턴 소환몹 카운트 (SpawnLimit 체크용)
    /// <summary>
    /// Null until EnemySpawnPause runs; StartSpawnCorou yields it once per pause request.
    /// </summary>
    private WaitForSeconds pauseStop = null; // 스폰 중지
    private bool spawnPause = false; // 스폰 중지 여부
    /// <summary>
    /// True while kills may still trigger a boss. EnemyDieCountADD clears it when the boss spawns,
    /// and only a normal boss's death or SpawnStart sets it again.
    /// </summary>
    private bool isWaving = true; // 웨이브 끝났니?

    private void Awake()
    {
        // Other components' Awake may run before this one and see Instance as null.
        sInstance = this;
        randomPos = new List<Vector3>();

        // Six unit vectors 60° apart. Adding 90 moves angle 0 to straight up, giving up, up-left,
        // down-left, down, down-right and up-right.
        for (int i = 0; i < 360; i += 60) // 6각 사이드 벡터 (정면 시작)
        {
            Vector3 dir = new Vector3(Mathf.Cos((i + 90) * Mathf.Deg2Rad), Mathf.Sin((i + 90) * Mathf.Deg2Rad), 0f);
            angle6Dir.Add(dir);
        }

        // Twelve unit vectors 30° apart, also starting straight up and turning counterclockwise.
        for (int i = 0; i < 360; i += 30) // 12각 사이드 벡터 (정면 시작)
        {
            Vector3 dir = new Vector3(Mathf.Cos((i + 90) * Mathf.Deg2Rad), Mathf.Sin((i + 90) * Mathf.Deg2Rad), 0f);
            angle12Dir.Add(dir);
        }

        // Three vectors at 80°, 90° and 100°: straight up plus 10° either side.
        // SpawnPatternDirection3 rotates them into an aimed three-way spread.
        for (int i = 0; i < 3; i++)
        {
            Vector3 dir = new Vector3(Mathf.Cos((i * 10 + 80) * Mathf.Deg2Rad), Mathf.Sin((i * 10 + 80) * Mathf.Deg2Rad), 0f);
            angleInterval10.Add(dir);
        }

        // Camera.main is read once, so the ring matches the camera's position and pixel size at
        // Awake; a later camera move or resize does not rebuild it.
        Camera cam = Camera.main;

        // i runs 0, 3, ..., 357, giving 120 points. Each starts 18 world units from the origin in
        // direction i + 90°.
        for (int i = 0; i < 360; i += 3)
        {
            Vector3 dir = new Vector3(Mathf.Cos((i + 90) * Mathf.Deg2Rad), Mathf.Sin((i + 90) * Mathf.Deg2Rad), 0f);

            dir *= 18f;
            // The point goes into screen space so it can be pushed just past the screen edges,
            // then comes back. WorldToScreenPoint keeps depth in z, so ScreenToWorldPoint returns
            // to the same plane.
            Vector3 temPos = cam.WorldToScreenPoint(dir);
            // A coordinate outside the view is snapped to a fixed margin: 100 px left or right of
            // it, or 80 px below or above it. A coordinate inside the view is kept, so a point
            // beyond only one edge keeps its position along that edge. Example: with a 1080 px
            // wide view, x = 1300 becomes 1180 and x = -40 becomes -100.
            if (temPos.x < 0f)
            {
                temPos.x = -100f;
            }
            else if (temPos.x > cam.pixelWidth)
            {
                temPos.x = cam.pixelWidth + 100;
            }

            if (temPos.y < 0f)
            {
                temPos.y = -80f;
            }
            else if (temPos.y > cam.pixelHeight)
            {
                temPos.y = cam.pixelHeight + 80;
            }

            randomPos.Add(cam.ScreenToWorldPoint(temPos));
        }
    }

    // 회전형 패턴 생성
    private void SpawnPatternRotateRandom()
    {
        // rand picks one of four sides with equal chance; the turning direction isCW is rolled
        // separately, also 50/50.
        float rand = UnityEngine.Random.value;
        int randomPosIndex = 0;
        bool isCW = true;
        float waitTime = 0f;
        Vector3 moveDir = Vector3.zero;

        if (UnityEngine.Random.value <= 0.5f)
        {
            isCW = false;
        }

        // Ranges are ring indices with an exclusive upper bound. Indices 13..47 are on the left
        // side and head right, 72..106 on the right heading left, 51..69 on the bottom heading up,
        // and 0..8 or 112..119 on the top heading down. waitTime, passed on to StartMoveRotate, is
        // 1–2 s for horizontal runs and 1.5–2.5 s for vertical ones.
        if (rand <= 0.25f) // 우임
        {
            randomPosIndex = UnityEngine.Random.Range(13, 48);
            waitTime = UnityEngine.Random.Range(1f, 2f);
            moveDir = Vector3.right;
        }
        else if (rand <= 0.5f) // 좌임
        {
            randomPosIndex = UnityEngine.Random.Range(72, 107);
            waitTime = UnityEngine.Random.Range(1f, 2f);
            moveDir = Vector3.left;
        }
        else if (rand <= 0.75f) // 상임
        {
            randomPosIndex = UnityEngine.Random.Range(51, 70);
            waitTime = UnityEngine.Random.Range(1.5f, 2.5f);
            moveDir = Vector3.up;
        }
        else // 하임
        {
            waitTime = UnityEngine.Random.Range(1.5f, 2.5f);
            if (UnityEngine.Random.value <= 0.5f)
            {
                randomPosIndex = UnityEngine.Random.Range(0, 9);
            }
            else
            {
                randomPosIndex = UnityEngine.Random.Range(112, 120);
            }

            moveDir = Vector3.down;
        }

        // All random choices are fixed before the coroutine starts, so two calls in a row make two
        // independent formations.
        StartCoroutine(SpawnPatternRotateRandomCorou(randomPosIndex, moveDir, isCW, waitTime));

    }

    // 회전형 패턴 코루틴
    private IEnumerator SpawnPatternRotateRandomCorou(int num, Vector3 moveDir, bool isCW, float waitTime)
    {
        // Eight enemies leave the same ring point 0.2 s apart.
        WaitForSeconds wait = new WaitForSeconds(0.2f);
        float dirReverse = 2.5f;
        Vector3 warningPos = randomPos[num];
        // The warning marker is pulled in from the ring point so it shows on screen. Top points
        // drop 2.5 units; bottom points rise 3 units when isRemoveAds is set and 5 otherwise; side
        // points move 2.5 units toward x = 0.
        if (moveDir.x == 0) // 상하임
        {
            if (warningPos.y > 0)
            {
                warningPos.y -= dirReverse;
            }
            else
            {
                if (PlayerInfo.Instance.myData.isRemoveAds)
                {
                    warningPos.y += 3f; // 보정
                }
                else
                {
                    warningPos.y += 5f; // 보정
                }
            }
        }
        else // 좌우임
        {
            if (warningPos.x > 0)
            {
                warningPos.x -= dirReverse;
            }
            else
            {
                warningPos.x += dirReverse;
            }
        }

        GameObject warnObj;
        // Spawning waits until the pooled warning object deactivates itself; if the pool supplies
        // none, enemies start at once.
        if (ObjectPoolManager.TryGetNextObject("Warning", warningPos, Quaternion.identity, out warnObj))
        {
            yield return new WaitUntil(() => { return !warnObj.activeSelf; });
        }

        // All eight enemies share one turn rate, in degrees a second.
        float rotPerSec = UnityEngine.Random.Range(150f, 210f);

        for (int i = 0; i < 8; i++)
        {
            GameObject newobj;
            // Enemies spawn at the unshifted ring point, outside the view, not at the marker.
            if (ObjectPoolManager.TryGetNextObject("Enemy", randomPos[num], Quaternion.identity, out newobj))
            {
                newobj.transform.localScale = Vector3.one;

                Enemy enemy = newobj.GetComponent<Enemy>();
                enemy.StartMoveRotate(moveDir, isCW, waitTime, rotPerSec);
                // TYPE_04 marks a formation member; RemoveSpawnEnemy and EnemyAllDisappear check
                // it to lower patternEnemySpawnCount.
                enemy.ChangeEnemyType(EENEMYTYPE.TYPE_04);
                enemy.moveSpeed *= 2f;
                EnemyHealth enemyHealth = newobj.GetComponent<EnemyHealth>();
                // HP scales with the wave, e.g. wave 7 gives 70. The same formula is used by every
                // pattern and by the steady loop.
                enemyHealth.SetHp((int)GameManager.Instance.WaveNum * 10);
                AddSpawnEnemy(enemyHealth);
                patternEnemySpawnCount++;
            }
            yield return wait;
        }

        yield break;
    }

    // 수평 직선 등장 패턴 생성_Line
    private void SpawnPatternHorizontalStraightLineRandom()
    {
        // Either side with equal chance: left-side ring indices 13..47 heading right, or
        // right-side indices 72..106 heading left.
        bool isRight = true;
        float value = UnityEngine.Random.value;
        int randomPosIndex = 0;

        if (value < 0.5f)
        {
            isRight = true;
            randomPosIndex = UnityEngine.Random.Range(13, 48);
        }
        else
        {
            isRight = false;
            randomPosIndex = UnityEngine.Random.Range(72, 107);
        }

        StartCoroutine(SpawnPatternHorizontalStraightLineCorou(randomPosIndex, isRight));
    }

    // 수평 직선 등장 패턴 코루틴_Line
    private IEnumerator SpawnPatternHorizontalStraightLineCorou(int num, bool isRight)
    {
        // The marker moves 2.5 units toward the center horizontally; spawning still uses the raw
        // ring point.
        float dirReverse = 2.5f;
        Vector3 warningPos = randomPos[num];
        if (warningPos.x > 0)
        {
            warningPos.x -= dirReverse;
        }
        else
        {
            warningPos.x += dirReverse;
        }

        GameObject warnObj;
        if (ObjectPoolManager.TryGetNextObject("Warning", warningPos, Quaternion.identity, out warnObj))
        {
            yield return new WaitUntil(() => { return !warnObj.activeSelf; });
        }

        WaitForSeconds wait = new WaitForSeconds(0.2f);
        // A single file of eight enemies 0.2 s apart, each at doubled speed.
        for (int i = 0; i < 8; i++)
        {
            GameObject newobj;
            if (ObjectPoolManager.TryGetNextObject("Enemy", randomPos[num], Quaternion.identity, out newobj))
            {
                newobj.transform.localScale = Vector3.one;

                Enemy enemy = newobj.GetComponent<Enemy>();
                if (isRight)
                {
                    enemy.StartMoveStraight(Vector3.right);
                }
                else
                {
                    enemy.StartMoveStraight(Vector3.left);
                }
                enemy.ChangeEnemyType(EENEMYTYPE.TYPE_04);
                enemy.moveSpeed *= 2f;
                EnemyHealth enemyHealth = newobj.GetComponent<EnemyHealth>();
                enemyHealth.SetHp((int)GameManager.Instance.WaveNum * 10);
                AddSpawnEnemy(enemyHealth);
                patternEnemySpawnCount++;
            }
            yield return wait;
        }

        yield break;
    }

    // 수평 일렬 삼각 형태 패턴 생성
    private void SpawnPatternHorizontalStraightTriangle()
    {
        StartCoroutine(SpawnPatternHorizontalStraightTriangleCorou());
    }

    // 수평 일렬 삼각 형태 패턴 코루틴
    private IEnumerator SpawnPatternHorizontalStraightTriangleCorou()
    {
        // rand is the triangle's middle index: 18..40 on the left side or 77..104 on the right.
        // This leaves two indices of room on each side for the widest row.
        float dirReverse = 2.5f;
        int rand = 0;
        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            rand = UnityEngine.Random.Range(18, 41);
        }
        else
        {
            rand = UnityEngine.Random.Range(77, 105);
        }

        GameObject warnObj = null;
        // Five markers cover rand-2..rand+2. warnObj is overwritten by every call, so the wait
        // below depends only on the last marker fetched.
        for (int i = rand - 2; i < rand + 3; i++)
        {
            Vector3 temPos = randomPos[i];
            if (temPos.x > 0)
            {
                temPos.x -= dirReverse;
            }
            else
            {
                temPos.x += dirReverse;
            }
            ObjectPoolManager.TryGetNextObject("Warning", temPos, Quaternion.identity, out warnObj);
        }

        // Unity's bool test treats a null object as false, so if the last fetch returned nothing,
        // the wait is skipped.
        if (warnObj)
        {
            yield return new WaitUntil(() => { return !warnObj.activeSelf; });
        }

        // Rows grow by one index on each side: row 0 spawns rand only, row 1 spawns rand-1..rand+1
        // and row 2 spawns rand-2..rand+2. That makes 1 + 3 + 5 = 9 enemies, with 0.4 s between
        // rows.
        for (int i = 0; i < 3; i++)
        {
            for (int j = rand - i; j <= rand + i; j++)
            {
                GameObject newobj;
                if (ObjectPoolManager.TryGetNextObject("Enemy", randomPos[j], Quaternion.identity, out newobj))
                {
                    newobj.transform.localScale = Vector3.one;

                    Enemy enemy = newobj.GetComponent<Enemy>();
                    // Each enemy heads toward the far side, chosen by the sign of its spawn x.
                    if (randomPos[j].x > 0)
                    {
                        enemy.StartMoveStraight(Vector3.left);
                    }
                    else
                    {
                        enemy.StartMoveStraight(Vector3.right);
                    }
                    enemy.ChangeEnemyType(EENEMYTYPE.TYPE_04);

                    EnemyHealth enemyHealth = newobj.GetComponent<EnemyHealth>();
                    enemyHealth.SetHp((int)GameManager.Instance.WaveNum * 10);
                    AddSpawnEnemy(enemyHealth);
                    patternEnemySpawnCount++;
                }
            }
            yield return new WaitForSeconds(0.4f);
        }

        yield break;
    }


    // 수평 일렬 등장 패턴 생성
    private void SpawnPatternHorizontalStraight()
    {
        StartCoroutine(SpawnPatternHorizontalStraightCorou());
    }

    // 수평 일렬 등장 패턴 코루틴
    private IEnumerator SpawnPatternHorizontalStraightCorou()
    {
        float dirReverse = 2.5f;
        GameObject warnObj = null;
        // Ten markers on the left at 21, 23, ..., 39, then ten on the right at 80, 82, ..., 98,
        // each moved 2.5 units inward.
        for (int i = 21; i <= 39; i += 2)
        {
            Vector3 temPos = randomPos[i];
            if (temPos.x > 0)
            {
                temPos.x -= dirReverse;
            }
            else
            {
                temPos.x += dirReverse;
            }
            ObjectPoolManager.TryGetNextObject("Warning", temPos, Quaternion.identity, out warnObj);
        }

        for (int i = 80; i <= 98; i += 2)
        {
            Vector3 temPos = randomPos[i];
            if (temPos.x > 0)
            {
                temPos.x -= dirReverse;
            }
            else
            {
                temPos.x += dirReverse;
            }
            ObjectPoolManager.TryGetNextObject("Warning", temPos, Quaternion.identity, out warnObj);
        }

        if (warnObj)
        {
            yield return new WaitUntil(() => { return !warnObj.activeSelf; });
        }

        // All twenty enemies appear in the same frame at normal speed: left ones head right, right
        // ones head left.
        for (int i = 21; i <= 39; i += 2)
        {
            GameObject newobj;
            if (ObjectPoolManager.TryGetNextObject("Enemy", randomPos[i], Quaternion.identity, out newobj))
            {
                newobj.transform.localScale = Vector3.one;

                Enemy enemy = newobj.GetComponent<Enemy>();
                enemy.StartMoveStraight(Vector3.right);
                enemy.ChangeEnemyType(EENEMYTYPE.TYPE_04);

                EnemyHealth enemyHealth = newobj.GetComponent<EnemyHealth>();
                enemyHealth.SetHp((int)GameManager.Instance.WaveNum * 10);
                AddSpawnEnemy(enemyHealth);
                patternEnemySpawnCount += 1;
            }
        }

        for (int i = 80; i <= 98; i += 2)
        {
            GameObject newobj;
            if (ObjectPoolManager.TryGetNextObject("Enemy", randomPos[i], Quaternion.identity, out newobj))
            {
                newobj.transform.localScale = Vector3.one;

                Enemy enemy = newobj.GetComponent<Enemy>();
                enemy.StartMoveStraight(Vector3.left);
                enemy.ChangeEnemyType(EENEMYTYPE.TYPE_04);

                EnemyHealth enemyHealth = newobj.GetComponent<EnemyHealth>();
                enemyHealth.SetHp((int)GameManager.Instance.WaveNum * 10);
                AddSpawnEnemy(enemyHealth);
                patternEnemySpawnCount += 1;
            }
        }
    }

    // 수직 직선 등장 패턴 생성_Line
    private void SpawnPatternVerticalStraightLineRandom()
    {
        bool isDown = true;
        float value = UnityEngine.Random.value;
        int randomPosIndex = 0;

        // Half the time, bottom ring indices 51..69 heading up. Otherwise top indices, split
        // evenly between 0..8 and 112..119, heading down.
        if (value < 0.5f)
        {
            isDown = false;
            randomPosIndex = UnityEngine.Random.Range(51, 70);
        }
        else
        {
            isDown = true;
            if (UnityEngine.Random.value <= 0.5f)
            {
                randomPosIndex = UnityEngine.Random.Range(0, 9);
            }
            else
            {
                randomPosIndex = UnityEngine.Random.Range(112, 120);
            }
        }

        StartCoroutine(SpawnPatternVerticalStraightLineCorou(randomPosIndex, isDown));
    }

    // 수직 직선 등장 패턴 코루틴_Line
    private IEnumerator SpawnPatternVerticalStraightLineCorou(int num, bool isDown)
    {
        WaitForSeconds wait = new WaitForSeconds(0.2f);
        float dirReverse = 2.5f;
        Vector3 warningPos = randomPos[num];
        // Same marker offsets as the rotating pattern: top points 2.5 units down, bottom points up
        // 3 or 5 units depending on isRemoveAds.
        if (warningPos.y > 0)
        {
            warningPos.y -= dirReverse;
        }
        else
        {
            if (PlayerInfo.Instance.myData.isRemoveAds)
            {
                warningPos.y += 3f; // 보정
            }
            else
            {
                warningPos.y += 5f; // 보정
            }
        }

        GameObject warnObj;
        if (ObjectPoolManager.TryGetNextObject("Warning", warningPos, Quaternion.identity, out warnObj))
        {
            yield return new WaitUntil(() => { return !warnObj.activeSelf; });
        }

        for (int i = 0; i < 8; i++)
        {
            GameObject newobj;
            if (ObjectPoolManager.TryGetNextObject("Enemy", randomPos[num], Quaternion.identity, out newobj))
            {
                newobj.transform.localScale = Vector3.one;

                Enemy enemy = newobj.GetComponent<Enemy>();
                if (isDown)
                {
                    enemy.StartMoveStraight(Vector3.down);
                }
                else
                {
                    enemy.StartMoveStraight(Vector3.up);
                }
                enemy.ChangeEnemyType(EENEMYTYPE.TYPE_04);
                enemy.moveSpeed *= 2f;
                EnemyHealth enemyHealth = newobj.GetComponent<EnemyHealth>();
                enemyHealth.SetHp((int)GameManager.Instance.WaveNum * 10);
                AddSpawnEnemy(enemyHealth);
                patternEnemySpawnCount++;
            }
            yield return wait;
        }

        yield break;
    }


    // 회오리(12각) 패턴 생성
    private void SpawnPatternHurricane12()
    {
        StartCoroutine(SpawnPatternHurricane12Corou());
    }

    // 회오리(12각) 패턴 코루틴
    private IEnumerator SpawnPatternHurricane12Corou()
    {
        WaitForSeconds wait = new WaitForSeconds(0.2f);
        // The burst center is random within x -6..6 and y -10..10. A new empty GameObject placed
        // there acts as a turning frame for the burst directions.
        Vector3 spawnPos = new Vector3(UnityEngine.Random.Range(-6f, 6f), UnityEngine.Random.Range(-10f, 10f), 0f);
        GameObject newObj = new GameObject("spawnPos");
        Transform newTrans = newObj.transform;
        newTrans.position = spawnPos;

        GameObject warnObj;
        if (ObjectPoolManager.TryGetNextObject("Warning", spawnPos, Quaternion.identity, out warnObj))
        {
            yield return new WaitUntil(() => { return !warnObj.activeSelf; });
        }

        // Five bursts, each with one enemy per angle12Dir entry. After each burst the frame turns
        // 10° about z, and TransformDirection turns the whole ring with it, so bursts sit at
        // offsets 0°, 10°, ..., 40°.
        for (int i = 0; i < 5; i++)
        {
            for (int j = 0; j < angle12Dir.Count; j++)
            {
                GameObject newEnemy;
                if (ObjectPoolManager.TryGetNextObject("Enemy", spawnPos, Quaternion.identity, out newEnemy))
                {
                    newEnemy.transform.localScale = Vector3.one;

                    Enemy enemy = newEnemy.GetComponent<Enemy>();
                    enemy.StartMoveStraight(newTrans.TransformDirection(angle12Dir[j]));
                    enemy.ChangeEnemyType(EENEMYTYPE.TYPE_04);
                    enemy.moveSpeed *= 2f;
                    EnemyHealth enemyHealth = newEnemy.GetComponent<EnemyHealth>();
                    enemyHealth.SetHp((int)GameManager.Instance.WaveNum * 10);
                    AddSpawnEnemy(enemyHealth);
                }
                patternEnemySpawnCount++;
            }

            newTrans.Rotate(0f, 0f, 10f);
            yield return wait;
        }

        yield break;
    }

    // 회오리(6각) 패턴 생성
    private void SpawnPatternHurricane6()
    {
        StartCoroutine(SpawnPatternHurricane6Corou());
    }

    // 회오리(6각) 패턴 코루틴
    private IEnumerator SpawnPatternHurricane6Corou()
    {
        WaitForSeconds wait = new WaitForSeconds(0.2f);
        // Random center and turning frame, set up as in the 12-way hurricane.
        Vector3 spawnPos = new Vector3(UnityEngine.Random.Range(-6f, 6f), UnityEngine.Random.Range(-10f, 10f), 0f);
        GameObject newObj = new GameObject("spawnPos");
        Transform newTrans = newObj.transform;
        newTrans.position = spawnPos;

        GameObject warnObj;
        if (ObjectPoolManager.TryGetNextObject("Warning", spawnPos, Quaternion.identity, out warnObj))
        {
            yield return new WaitUntil(() => { return !warnObj.activeSelf; });
        }

        // Six bursts of one enemy per angle6Dir entry, at offsets 0°, 10°, ..., 50°, 0.2 s apart.
        for (int i = 0; i < 6; i++)
        {
            for (int j = 0; j < angle6Dir.Count; j++)
            {
                GameObject newEnemy;
                if (ObjectPoolManager.TryGetNextObject("Enemy", spawnPos, Quaternion.identity, out newEnemy))
                {
                    newEnemy.transform.localScale = Vector3.one;

                    Enemy enemy = newEnemy.GetComponent<Enemy>();
                    enemy.StartMoveStraight(newTrans.TransformDirection(angle6Dir[j]));
                    enemy.ChangeEnemyType(EENEMYTYPE.TYPE_04);
                    enemy.moveSpeed *= 2f;
                    EnemyHealth enemyHealth = newEnemy.GetComponent<EnemyHealth>();
                    enemyHealth.SetHp((int)GameManager.Instance.WaveNum * 10);
                    AddSpawnEnemy(enemyHealth);
                }
                patternEnemySpawnCount++;
            }

            newTrans.Rotate(0f, 0f, 10f);
            yield return wait;
        }

        yield break;
    }

    // 회오리(4각) 패턴 생성
    private void SpawnPatternHurricane4()
    {
        StartCoroutine(SpawnPatternHurricane4Corou());
    }

    // 회오리(4각) 패턴 코루틴
    private IEnumerator SpawnPatternHurricane4Corou()
    {
        WaitForSeconds wait = new WaitForSeconds(0.2f);
        Vector3 spawnPos = new Vector3(UnityEngine.Random.Range(-6f, 6f), UnityEngine.Random.Range(-10f, 10f), 0f);
        GameObject newObj = new GameObject("spawnPos");
        Transform newTrans = newObj.transform;
        newTrans.position = spawnPos;

        GameObject warnObj;
        if (ObjectPoolManager.TryGetNextObject("Warning", spawnPos, Quaternion.identity, out warnObj))
        {
            yield return new WaitUntil(() => { return !warnObj.activeSelf; });
        }
        // Ten bursts of four enemies along the frame's up, down, right and left axes, turning 10°
        // per burst. The tenth burst is 90° from the first, so its cross lines up with the first
        // one's.
        for (int i = 0; i < 10; i++)
        {
            GameObject newEnemy;
            if (ObjectPoolManager.TryGetNextObject("Enemy", spawnPos, Quaternion.identity, out newEnemy))
            {
                newEnemy.transform.localScale = Vector3.one;

                Enemy enemy = newEnemy.GetComponent<Enemy>();
                enemy.StartMoveStraight(newTrans.up);
                enemy.ChangeEnemyType(EENEMYTYPE.TYPE_04);
                enemy.moveSpeed *= 2f;
                EnemyHealth enemyHealth = newEnemy.GetComponent<EnemyHealth>();
                enemyHealth.SetHp((int)GameManager.Instance.WaveNum * 10);
                AddSpawnEnemy(enemyHealth);
            }
            if (ObjectPoolManager.TryGetNextObject("Enemy", spawnPos, Quaternion.identity, out newEnemy))
            {
                newEnemy.transform.localScale = Vector3.one;

                Enemy enemy = newEnemy.GetComponent<Enemy>();
                enemy.StartMoveStraight(-newTrans.up);
                enemy.ChangeEnemyType(EENEMYTYPE.TYPE_04);
                enemy.moveSpeed *= 2f;
                EnemyHealth enemyHealth = newEnemy.GetComponent<EnemyHealth>();
                enemyHealth.SetHp((int)GameManager.Instance.WaveNum * 10);
                AddSpawnEnemy(enemyHealth);
            }
            if (ObjectPoolManager.TryGetNextObject("Enemy", spawnPos, Quaternion.identity, out newEnemy))
            {
                newEnemy.transform.localScale = Vector3.one;

                Enemy enemy = newEnemy.GetComponent<Enemy>();
                enemy.StartMoveStraight(newTrans.right);
                enemy.ChangeEnemyType(EENEMYTYPE.TYPE_04);
                enemy.moveSpeed *= 2f;
                EnemyHealth enemyHealth = newEnemy.GetComponent<EnemyHealth>();
                enemyHealth.SetHp((int)GameManager.Instance.WaveNum * 10);
                AddSpawnEnemy(enemyHealth);
            }
            if (ObjectPoolManager.TryGetNextObject("Enemy", spawnPos, Quaternion.identity, out newEnemy))
            {
                newEnemy.transform.localScale = Vector3.one;

                Enemy enemy = newEnemy.GetComponent<Enemy>();
                enemy.StartMoveStraight(-newTrans.right);
                enemy.ChangeEnemyType(EENEMYTYPE.TYPE_04);
                enemy.moveSpeed *= 2f;
                EnemyHealth enemyHealth = newEnemy.GetComponent<EnemyHealth>();
                enemyHealth.SetHp((int)GameManager.Instance.WaveNum * 10);
                AddSpawnEnemy(enemyHealth);
            }
            // Added once per burst, covering all four slots.
            patternEnemySpawnCount += 4;
            newTrans.Rotate(0f, 0f, 10f);
            yield return wait;
        }

        yield break;
    }

    // 조준 3사 패턴 생성
    private void SpawnPatternDirection3()
    {
        StartCoroutine(SpawnPatternDirection3Corou());
    }

    // 조준 3사 패턴 코루틴
    private IEnumerator SpawnPatternDirection3Corou()
    {
        WaitForSeconds wait = new WaitForSeconds(0.2f);
        Vector3 spawnPos = new Vector3(UnityEngine.Random.Range(-6f, 6f), UnityEngine.Random.Range(-10f, 10f), 0f);
        GameObject newObj = new GameObject("spawnPos");
        Transform newTrans = newObj.transform;
        newTrans.position = spawnPos;

        GameObject warnObj;
        if (ObjectPoolManager.TryGetNextObject("Warning", spawnPos, Quaternion.identity, out warnObj))
        {
            yield return new WaitUntil(() => { return !warnObj.activeSelf; });
        }

        // Pointing the frame's up axis at the planet makes local up, the middle angleInterval10
        // direction, aim straight at it, with the other two 10° to either side. The aim is taken
        // once, after the warning, and is not updated during the volleys.
        newTrans.up = GameManager.Instance.myPlanet.transform.position - newTrans.position;

        // Five volleys of three, 0.2 s apart, for 15 enemies in all.
        for (int i = 0; i < 5; i++)
        {
            for (int j = 0; j < angleInterval10.Count; j++)
            {
                GameObject newEnemy = null;
                if (ObjectPoolManager.TryGetNextObject("Enemy", spawnPos, Quaternion.identity, out newEnemy))
                {
                    newEnemy.transform.localScale = Vector3.one;

                    Enemy enemy = newEnemy.GetComponent<Enemy>();
                    enemy.StartMoveStraight(newTrans.TransformDirection(angleInterval10[j]));
                    enemy.ChangeEnemyType(EENEMYTYPE.TYPE_04);
                    enemy.moveSpeed *= 2f;
                    EnemyHealth enemyHealth = newEnemy.GetComponent<EnemyHealth>();
                    enemyHealth.SetHp((int)GameManager.Instance.WaveNum * 10);
                    AddSpawnEnemy(enemyHealth);
                }
                patternEnemySpawnCount++;
            }
            yield return wait;
        }

        yield break;
    }
    // 수직 일렬 삼각 형태 패턴 생성
    private void SpawnPatternVerticalStraightTriangle()
    {
        StartCoroutine(SpawnPatternVerticalStraightTriangleCorou());
    }

    // 수직 일렬 삼각 형태 패턴 코루틴
    private IEnumerator SpawnPatternVerticalStraightTriangleCorou()
    {
        // rand is the triangle's middle index: half the time 57..63 on the bottom, otherwise a top
        // index.
        int rand = 0;
        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            rand = UnityEngine.Random.Range(57, 64);
        }
        else
        {
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                rand = UnityEngine.Random.Range(5, 8);
            }
            else
            {
                rand = UnityEngine.Random.Range(119, 117);
            }
        }

        GameObject warnObj = null;
        // The ring is circular, so indices below 0 or above 119 wrap around: -1 maps to 119 and
        // 121 maps to 1.
        for (int i = rand - 2; i < rand + 3; i++)
        {
            int j = i;
            if (i < 0)
            {
                j = 120 + i;
            }
            else if (i > 119)
            {
                j = i - 120;
            }
            Vector3 temPos = randomPos[j];
            // Marker offsets as in the vertical line pattern: top points move 2.5 units down,
            // bottom points move up by the isRemoveAds-dependent amount.
            if (temPos.y > 0)
            {
                temPos.y -= 2.5f;
            }
            else
            {
                if (PlayerInfo.Instance.myData.isRemoveAds)
                {
                    temPos.y += 3f; // 보정
                }
                else
                {
                    temPos.y += 5f; // 보정
                }
            }
            ObjectPoolManager.TryGetNextObject("Warning", temPos, Quaternion.identity, out warnObj);
        }

        if (warnObj)
        {
            yield return new WaitUntil(() => { return !warnObj.activeSelf; });
        }

        // Rows grow 1, 3, 5 as in the horizontal triangle, 0.4 s apart. Direction comes from the
        // sign of the spawn y: top points move down and bottom points move up.
        for (int i = 0; i < 3; i++)
        {
            for (int j = rand - i; j <= rand + i; j++)
            {
                int randomPosIndex = j;
                if (j < 0)
                {
                    randomPosIndex = 120 + j;
                }
                else if (j > 119)
                {
                    randomPosIndex = j - 120;
                }

                GameObject newobj;
                if (ObjectPoolManager.TryGetNextObject("Enemy", randomPos[randomPosIndex], Quaternion.identity, out newobj))
                {
                    newobj.transform.localScale = Vector3.one;

                    Enemy enemy = newobj.GetComponent<Enemy>();
                    if (randomPos[randomPosIndex].y > 0)
                    {
                        enemy.StartMoveStraight(Vector3.down);
                    }
                    else
                    {
                        enemy.StartMoveStraight(Vector3.up);
                    }

                    enemy.ChangeEnemyType(EENEMYTYPE.TYPE_04);

                    EnemyHealth enemyHealth = newobj.GetComponent<EnemyHealth>();
                    enemyHealth.SetHp((int)GameManager.Instance.WaveNum * 10);
                    AddSpawnEnemy(enemyHealth);
                    patternEnemySpawnCount++;
                }
            }
            yield return new WaitForSeconds(0.4f);
        }

        yield break;
    }

    // 수직 일렬 등장 패턴 생성
    private void SpawnPatternVerticalStraight()
    {
        StartCoroutine(SpawnPatternVerticalStraightCorou());
    }

    // 수직 일렬 등장 패턴 코루틴
    private IEnumerator SpawnPatternVerticalStraightCorou()
    {
        float dirReverse = 2.5f;
        GameObject warnObj = null;
        // Eight bottom markers at 53, 55, ..., 67, raised by the isRemoveAds-dependent offset.
        // These are followed by top markers at 0, 2, 4, 6 and 114, 116, 118, each lowered 2.5
        // units.
        for (int i = 53; i <= 67; i += 2)
        {
            Vector3 temPos = randomPos[i];
            if (PlayerInfo.Instance.myData.isRemoveAds)
            {
                temPos.y += 3f; // 보정
            }
            else
            {
                temPos.y += 5f; // 보정
            }
            ObjectPoolManager.TryGetNextObject("Warning", temPos, Quaternion.identity, out warnObj);
        }
        for (int i = 0; i <= 6; i += 2)
        {
            Vector3 temPos = randomPos[i];
            temPos.y -= dirReverse;
            ObjectPoolManager.TryGetNextObject("Warning", temPos, Quaternion.identity, out warnObj);
        }
        for (int i = 114; i <= 119; i += 2)
        {
            Vector3 temPos = randomPos[i];
            temPos.y -= dirReverse;
            ObjectPoolManager.TryGetNextObject("Warning", temPos, Quaternion.identity, out warnObj);
        }

        if (warnObj)
        {
            yield return new WaitUntil(() => { return !warnObj.activeSelf; });
        }

        // Fifteen enemies at once: the eight bottom ones go up and the seven top ones go down, at
        // normal speed.
        for (int i = 53; i <= 67; i += 2)
        {
            GameObject newobj;
            if (ObjectPoolManager.TryGetNextObject("Enemy", randomPos[i], Quaternion.identity, out newobj))
            {
                newobj.transform.localScale = Vector3.one;

                Enemy enemy = newobj.GetComponent<Enemy>();
                enemy.StartMoveStraight(Vector3.up);
                enemy.ChangeEnemyType(EENEMYTYPE.TYPE_04);

                EnemyHealth enemyHealth = newobj.GetComponent<EnemyHealth>();
                enemyHealth.SetHp((int)GameManager.Instance.WaveNum * 10);
                AddSpawnEnemy(enemyHealth);
                patternEnemySpawnCount += 1;
            }
        }

        for (int i = 0; i <= 6; i += 2)
        {
            GameObject newobj;
            if (ObjectPoolManager.TryGetNextObject("Enemy", randomPos[i], Quaternion.identity, out newobj))
            {
                newobj.transform.localScale = Vector3.one;

                Enemy enemy = newobj.GetComponent<Enemy>();
                enemy.StartMoveStraight(Vector3.down);
                enemy.ChangeEnemyType(EENEMYTYPE.TYPE_04);

                EnemyHealth enemyHealth = newobj.GetComponent<EnemyHealth>();
                enemyHealth.SetHp((int)GameManager.Instance.WaveNum * 10);
                AddSpawnEnemy(enemyHealth);
                patternEnemySpawnCount += 1;
            }
        }

        for (int i = 114; i <= 119; i += 2)
        {
            GameObject newobj;
            if (ObjectPoolManager.TryGetNextObject("Enemy", randomPos[i], Quaternion.identity, out newobj))
            {
                newobj.transform.localScale = Vector3.one;

                Enemy enemy = newobj.GetComponent<Enemy>();
                enemy.StartMoveStraight(Vector3.down);
                enemy.ChangeEnemyType(EENEMYTYPE.TYPE_04);

                EnemyHealth enemyHealth = newobj.GetComponent<EnemyHealth>();
                enemyHealth.SetHp((int)GameManager.Instance.WaveNum * 10);
                AddSpawnEnemy(enemyHealth);
                patternEnemySpawnCount += 1;
            }
        }
    }

    // 수직 지그재그 패턴 생성
    private void SpawnPatternVerticalZigZag(bool isDown)
    {
        StartCoroutine(SpawnPatternVerticalZigZagCorou(isDown));
    }

    // 수직 지그재그 패턴 코루틴
    private IEnumerator SpawnPatternVerticalZigZagCorou(bool isDown)
    {
        // Upward runs use five bottom points, 55, 58, 61, 64 and 67. Downward runs use top points
        // 1, 4, 7 and 115, 118. Both wait for the last marker, then spawn the whole row together
        // at doubled speed with StartMoveZigZagVertical.
        if (!isDown)
        {
            GameObject warnObj = null;
            for (int i = 55; i <= 69; i += 3)
            {
                Vector3 temPos = randomPos[i];
                if (PlayerInfo.Instance.myData.isRemoveAds)
                {
                    temPos.y += 3f; // 보정
                }
                else
                {
                    temPos.y += 5f; // 보정
                }
                ObjectPoolManager.TryGetNextObject("Warning", temPos, Quaternion.identity, out warnObj);
            }

            if (warnObj)
            {
                yield return new WaitUntil(() => { return !warnObj.activeSelf; });
            }

            for (int i = 55; i <= 69; i += 3)
            {
                GameObject newobj;
                if (ObjectPoolManager.TryGetNextObject("Enemy", randomPos[i], Quaternion.identity, out newobj))
                {
                    newobj.transform.localScale = Vector3.one;

                    Enemy enemy = newobj.GetComponent<Enemy>();
                    enemy.StartMoveZigZagVertical(isDown);
                    enemy.ChangeEnemyType(EENEMYTYPE.TYPE_04);
                    enemy.moveSpeed *= 2f;

                    EnemyHealth enemyHealth = newobj.GetComponent<EnemyHealth>();
                    enemyHealth.SetHp((int)GameManager.Instance.WaveNum * 10);
                    AddSpawnEnemy(enemyHealth);
                    patternEnemySpawnCount += 1;
                }
            }
        }
        else
        {
            GameObject warnObj = null;
            for (int i = 1; i <= 8; i += 3)
            {
                Vector3 temPos = randomPos[i];
                temPos.y -= 2.5f;
                ObjectPoolManager.TryGetNextObject("Warning", temPos, Quaternion.identity, out warnObj);
            }

            for (int i = 115; i <= 119; i += 3)
            {
                Vector3 temPos = randomPos[i];
                temPos.y -= 2.5f;
                ObjectPoolManager.TryGetNextObject("Warning", temPos, Quaternion.identity, out warnObj);
            }

            if (warnObj)
            {
                yield return new WaitUntil(() => { return !warnObj.activeSelf; });
            }

            for (int i = 1; i <= 8; i += 3)
            {
                GameObject newobj;
                if (ObjectPoolManager.TryGetNextObject("Enemy", randomPos[i], Quaternion.identity, out newobj))
                {
                    newobj.transform.localScale = Vector3.one;

                    Enemy enemy = newobj.GetComponent<Enemy>();
                    enemy.StartMoveZigZagVertical(isDown);
                    enemy.ChangeEnemyType(EENEMYTYPE.TYPE_04);
                    enemy.moveSpeed *= 2f;

                    EnemyHealth enemyHealth = newobj.GetComponent<EnemyHealth>();
                    enemyHealth.SetHp((int)GameManager.Instance.WaveNum * 10);
                    AddSpawnEnemy(enemyHealth);
                    patternEnemySpawnCount += 1;
                }
            }

            for (int i = 115; i <= 119; i += 3)
            {
                GameObject newobj;
                if (ObjectPoolManager.TryGetNextObject("Enemy", randomPos[i], Quaternion.identity, out newobj))
                {
                    newobj.transform.localScale = Vector3.one;

                    Enemy enemy = newobj.GetComponent<Enemy>();
                    enemy.StartMoveZigZagVertical(isDown);
                    enemy.ChangeEnemyType(EENEMYTYPE.TYPE_04);
                    enemy.moveSpeed *= 2f;

                    EnemyHealth enemyHealth = newobj.GetComponent<EnemyHealth>();
                    enemyHealth.SetHp((int)GameManager.Instance.WaveNum * 10);
                    AddSpawnEnemy(enemyHealth);
                    patternEnemySpawnCount += 1;
                }
            }
        }
    }

    public void SpawnStop()
    {
        // Ends both spawn loops, every running pattern and any boss coroutine on this component.
        StopAllCoroutines(); // 소환 중지

        // Enemies are frozen now and removed 0.7 s later by EnemyAllDisappear. Invoke finds that
        // method by its name string, so renaming it means changing this string too.
        foreach (var eh in enemyHealthSet)
        {
            eh.enemy.StopMove();
        }

        Invoke("EnemyAllDisappear", 0.7f);
    }

    private void EnemyAllDisappear() // 모든 적 넉백되서 소멸
    {
        // Each tracked enemy gets Disappear, and formation ones also lower patternEnemySpawnCount
        // here. The set is then emptied in one step.
        foreach (var eh in enemyHealthSet)
        {
            eh.Disappear();
            if (eh.enemy.myEnemyType == EENEMYTYPE.TYPE_04)
            {
                patternEnemySpawnCount--;
            }
        }
        enemyHealthSet.Clear();
    }

    /// <summary>
    /// Without stopAll, only the steady loop stops; the pattern timer and any running patterns keep
    /// going. StopCoroutine with a string works because SpawnStart and SpawnBossCorou start that
    /// loop by the same name. This sweep leaves patternEnemySpawnCount unchanged.
    /// </summary>
    public void AllEnemyDisppear(bool stopAll = false) // 모든 적 아무 효과없이 즉시 소멸
    {
        if (stopAll)
        {
            StopAllCoroutines(); // 소환 중지
        }
        else
        {
            StopCoroutine("StartSpawnCorou");
        }

        foreach (var eh in enemyHealthSet)
        {
            eh.JustDisppear(false);
        }

        enemyHealthSet.Clear();
    }

    public void SpawnStart()
    {
        // Counters are reset before the loops start. Both loops are started by name, which is what
        // lets AllEnemyDisppear stop StartSpawnCorou by name.
        dieEnemyCount = 0;
        patternEnemySpawnCount = 0;
        StartCoroutine("StartSpawnCorou");
        StartCoroutine("StartEnemyPattern");
        isWaving = true;
    }

    public void WaveEnd()
    {

    }

    /// <summary>
    /// Takes effect after the steady loop's next spawn and pauses it once for sec seconds. A second
    /// call before then only replaces the duration.
    /// </summary>
    public void EnemySpawnPause(float sec)
    {
        spawnPause = true;
        pauseStop = new WaitForSeconds(sec);
    }

    /// <summary>
    /// Time advances by fixedDeltaTime each physics step, so a formation starts every 10 s of fixed
    /// time. Subtracting the interval keeps the leftover time instead of dropping it.
    /// </summary>
    private IEnumerator StartEnemyPattern()
    {
        float totalTime = 0f;
        float intervalTime = 10f;
        WaitForFixedUpdate wait = new WaitForFixedUpdate();

        while (true)
        {
            totalTime += Time.fixedDeltaTime;

            if (totalTime >= intervalTime)
            {
                int waveNum = (int)GameManager.Instance.WaveNum;
                totalTime -= intervalTime;

                // This roll is replaced in every branch below.
                int randomIndex = UnityEngine.Random.Range(0, 13);

                // Wave 1 gets no formations. Waves 2–3 choose among four light patterns, waves 4–8
                // among six, and wave 9 onward among ten, adding the triangles and the 12-way
                // hurricane. Cases within a tier are equally likely.
                if (waveNum == 1)
                {
                    randomIndex = -1;
                }
                else if (waveNum <= 3)
                {
                    randomIndex = UnityEngine.Random.Range(0, 4);

                    switch (randomIndex)
                    {
                        case 0:
                            SpawnPatternVerticalZigZag(true);
                            break;
                        case 1:
                            SpawnPatternVerticalZigZag(false);
                            break;
                        case 2:
                            // Two calls launch two independent lines, which may come from the same
                            // side.
                            SpawnPatternHorizontalStraightLineRandom();
                            SpawnPatternHorizontalStraightLineRandom();
                            break;
                        case 3:
                            SpawnPatternVerticalStraightLineRandom();
                            SpawnPatternVerticalStraightLineRandom();
                            break;
                    }
                }
                else if (waveNum <= 8)
                {
                    randomIndex = UnityEngine.Random.Range(0, 6);

                    switch (randomIndex)
                    {
                        case 0:
                            SpawnPatternHorizontalStraight();
                            break;
                        case 1:
                            SpawnPatternVerticalStraight();
                            break;
                        case 2:
                            SpawnPatternRotateRandom();
                            SpawnPatternRotateRandom();
                            break;
                        case 3:
                            SpawnPatternHurricane4();
                            break;
                        case 4:
                            SpawnPatternHurricane6();
                            break;
                        case 5:
                            SpawnPatternDirection3();
                            break;
                    }
                }
                else
                {
                    randomIndex = UnityEngine.Random.Range(0, 10);

                    switch (randomIndex)
                    {
                        case 0:
                            SpawnPatternHorizontalStraight();
                            break;
                        case 1:
                            SpawnPatternVerticalStraight();
                            break;
                        case 2:
                            SpawnPatternHorizontalStraightLineRandom();
                            SpawnPatternHorizontalStraightLineRandom();
                            break;
                        case 3:
                            SpawnPatternVerticalStraightLineRandom();
                            SpawnPatternVerticalStraightLineRandom();
                            break;
                        case 4:
                            SpawnPatternRotateRandom();
                            SpawnPatternRotateRandom();
                            break;
                        case 5:
                            SpawnPatternHorizontalStraightTriangle();
                            SpawnPatternVerticalStraightTriangle();
                            break;
                        case 6:
                            SpawnPatternHurricane4();
                            break;
                        case 7:
                            SpawnPatternHurricane6();
                            break;
                        case 8:
                            SpawnPatternHurricane12();
                            break;
                        case 9:
                            SpawnPatternDirection3();
                            break;
                    }
                }
            }
            yield return wait;
        }
    }

    private IEnumerator StartSpawnCorou()
    {
        // Ends at once if the game is not running; nothing here starts it again.
        if (!GameManager.Instance.isGameStart)
        {
            yield break;
        }

        // Waves 1–5 each set their own cap and interval; e.g. wave 3 allows 100 tracked enemies
        // and one spawn per 0.1 s. Wave 6 and later use 150 and 0.08 s.
        int WaveNum = (int)GameManager.Instance.WaveNum;
        int limitSpawnCount = 150;

        WaitForSeconds wait;
        if (WaveNum == 1)
        {
            limitSpawnCount = 80;
            wait = new WaitForSeconds(0.15f);
        }
        else if (WaveNum == 2)
        {
            limitSpawnCount = 90;
            wait = new WaitForSeconds(0.12f);
        }
        else if (WaveNum == 3)
        {
            limitSpawnCount = 100;
            wait = new WaitForSeconds(0.1f);
        }
        else if (WaveNum == 4)
        {
            limitSpawnCount = 120;
            wait = new WaitForSeconds(0.09f);
        }
        else if (WaveNum == 5)
        {
            limitSpawnCount = 135;
            wait = new WaitForSeconds(0.08f);
        }
        else
        {
            limitSpawnCount = 150;
            wait = new WaitForSeconds(0.08f);
        }

        int tempWaveNum = WaveNum;

        while (true)
        {
            yield return wait;

            // When the wave changes mid-loop, only two settings are used: wave 1's values or the
            // wave-6 values. A change from wave 3 to 4 therefore gives a cap of 150 and 0.08 s,
            // not 120 and 0.09 s.
            if (tempWaveNum != (int)GameManager.Instance.WaveNum)
            {
                if ((int)GameManager.Instance.WaveNum == 1)
                {
                    limitSpawnCount = 80;
                    wait = new WaitForSeconds(0.15f);
                }
                else
                {
                    limitSpawnCount = 150;
                    wait = new WaitForSeconds(0.08f);
                }
            }

            // Any of the 120 ring points, with plain StartMove; this loop does not call
            // ChangeEnemyType.
            int randompos = UnityEngine.Random.Range(0, randomPos.Count);

            GameObject newobj;
            if (ObjectPoolManager.TryGetNextObject("Enemy", randomPos[randompos], Quaternion.identity, out newobj))
            {
                newobj.transform.localScale = Vector3.one;
                Enemy enemy = newobj.GetComponent<Enemy>();
                enemy.StartMove();

                EnemyHealth enemyHealth = newobj.GetComponent<EnemyHealth>();
                enemyHealth.SetHp((int)GameManager.Instance.WaveNum * 10);
                AddSpawnEnemy(enemyHealth);
            }

            // The pause is consumed once and the flag is cleared before yielding.
            if (spawnPause)
            {
                spawnPause = false;
                yield return pauseStop;
            }

            // Recording the wave after the spawn means settings change once per wave change. The
            // loop then blocks until enemyHealthSet.Count is at most limitSpawnCount plus the live
            // formation count. With a cap of 80 and 20 formation enemies alive, it resumes once
            // 100 or fewer are tracked.
            tempWaveNum = (int)GameManager.Instance.WaveNum;

            // 맥스 적 제한
            yield return new WaitUntil(() => { return enemyHealthSet.Count <= limitSpawnCount + patternEnemySpawnCount; });
        }
    }


    public void SpawnBoss()
    {
        StartCoroutine(SpawnBossCorou());
    }

    private IEnumerator SpawnBossCorou()
    {
        // waveNum is captured at spawn and reused after the boss dies, so the ending branch
        // matches the boss that actually spawned.
        int waveNum = (int)GameManager.Instance.WaveNum;
        int uniqueBossInterval = 20;
        string poolName = string.Empty;

        // Waves 20, 40 and so on use pool UniqueBoss; all other waves use EnemyBoss.
        if (waveNum % uniqueBossInterval == 0)
        {
            poolName = "UniqueBoss";
            isSpawnUniqueBoss = true;
        }
        else
        {
            isSpawnUniqueBoss = false;
            poolName = "EnemyBoss";
        }

        GameObject newobj;
        // The boss appears 3 units above ring point 0, the top of the ring.
        if (ObjectPoolManager.TryGetNextObject(poolName, randomPos[0] + new Vector3(0f, 3f, 0f), Quaternion.identity, out newobj))
        {
            newobj.transform.localScale = Vector3.one;

            Enemy enemy = newobj.GetComponent<Enemy>();
            EnemyHealth enemyHealth = newobj.GetComponent<EnemyHealth>();

            if (isSpawnUniqueBoss) // 유니크 보스
            {

                // Clears tracked enemies and stops only the steady loop. It then shows the warning
                // UI and holds 2 s before the entrance.
                AllEnemyDisppear();

                UIManager.Instance.WARNINGOn();
                yield return new WaitForSeconds(2f);

                if (PlayerInfo.Instance.myData.isMusicOn)
                {
                    BGMManager.Instance.CrossFadeBGM("chaos", 0.5f);
                    BGMManager.Instance.masterVolume = 1.0f;
                }

                enemy.moveSpeed = 1.3f;
                // HP is eight times a normal boss's, e.g. wave 20 gives 20 × 250 × 8 = 40000. The
                // DOTween move slides the boss to y = 7.45 over 3 s at constant speed. The 5.5 s
                // wait covers that before it moves on its own and the steady loop restarts.
                enemyHealth.SetHp((int)GameManager.Instance.WaveNum * 250 * 8);
                uniqueBossEnemyHealth = enemyHealth;
                enemy.transform.DOMoveY(7.45f, 3.0f).SetEase(Ease.Linear);
                AudioManager.Instance.PlaySFX("boss_spawn");
                yield return new WaitForSeconds(5.5f);

                enemy.StartMove();
                StartCoroutine("StartSpawnCorou"); //보스 웨이브 진입 및 적 생성
            }
            else // 보스
            {
                // The normal boss is tracked like any other enemy, so it counts toward the cap.
                // Speed is 1.1 plus 0.1 per wave, capped at 1.8: wave 5 gives 1.6, and wave 7
                // onward gives 1.8. HP is wave × 250.
                AddSpawnEnemy(enemyHealth);
                enemy.moveSpeed = Mathf.Min(1.1f + ((int)GameManager.Instance.WaveNum) * 0.1f, 1.8f);
                enemyHealth.SetHp((int)GameManager.Instance.WaveNum * 250);
                enemy.StartMove();
            }

            // 보스 죽을 때 까지
            yield return new WaitUntil(() => { return enemy.isDie == true; });

            // Reached once the boss's isDie turns true. If StopAllCoroutines runs first, this
            // coroutine ends and none of the cleanup below happens.
            GameManager.Instance.myPlanet.isTriggerStay = false;
            if (uniqueBossEnemyHealth)
            {
                uniqueBossEnemyHealth = null;
            }

            // A unique boss's death clears everything, stops every coroutine and sets isGameStart
            // false. A normal boss's death calls BossEnd, sweeps the remaining enemies with
            // EnemyAllDisappear and re-arms the boss trigger. In both cases dieEnemyCount starts
            // over at 0.
            if (GameManager.Instance.isGameStart)
            {
                if (waveNum % uniqueBossInterval == 0)
                {
                    AllEnemyDisppear(true);
                    GameManager.Instance.isGameStart = false;
                }
                else
                {
                    GameManager.Instance.BossEnd();
                    EnemyAllDisappear();
                    isWaving = true;
                }
                dieEnemyCount = 0;
            }
        }
    }

    /// <summary>
    /// With isKill false the boss check still runs, but nothing is added. At 70 counted kills
    /// during a wave the boss spawns once. After that the count is held at 70 until a boss death
    /// resets it, so a 71st kill during the fight leaves it at 70.
    /// </summary>
    private void EnemyDieCountADD(bool isKill = true)
    {
        if (isKill)
        {
            dieEnemyCount++;
        }

        if (isWaving && dieEnemyCount >= 70)
        {
            isWaving = false;
            SpawnBoss();
        }

        if (!isWaving && dieEnemyCount >= 70)
        {
            dieEnemyCount = 70;
        }
    }

    /// <summary>
    /// Adding an enemy that is already tracked leaves the set unchanged, so it counts once toward
    /// the cap.
    /// </summary>
    private void AddSpawnEnemy(EnemyHealth eh)
    {
        if (!enemyHealthSet.Contains(eh))
        {
            enemyHealthSet.Add(eh);
        }
    }
    /// <summary>
    /// Lowers the formation counter and counts the removal toward the boss trigger before dropping
    /// the enemy from the set. Both counters change even when eh is no longer in the set.
    /// </summary>
    public void RemoveSpawnEnemy(EnemyHealth eh, bool isKill = true)
    {
        if (eh.enemy.myEnemyType == EENEMYTYPE.TYPE_04)
        {
            patternEnemySpawnCount--;
        }
        EnemyDieCountADD(isKill);
        if (enemyHealthSet.Contains(eh))
        {
            enemyHealthSet.Remove(eh);
        }
    }
}
