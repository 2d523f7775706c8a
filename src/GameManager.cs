using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Battle state: wave, start/pause flags, the clear timer, and the effects a battle leaves behind.
/// </summary>
public class GameManager : MonoBehaviour
{
    private static GameManager sInstance = null;
    public static GameManager Instance
    {
        get
        {
            return sInstance;
        }
        private set
        {
        }
    }

    public ObscuredInt WaveNum = 1;
    public bool isGameStart = false;
    public bool isPaused = false;
    public float nowGameTime = 0f;

    public Planet myPlanet;

    [SerializeField] private GameObject coinEffectPrefab;

    // Coin effects made this battle, so DestroyObjDestroy can remove the ones still playing.
    private List<GameObject> coinEffects = new List<GameObject>();

    StringBuilder sb = new StringBuilder();

    void Awake()
    {
        sInstance = this;
    }

    void Update()
    {
        if (!isGameStart || isPaused)
        {
            return;
        }

        nowGameTime += Time.deltaTime;

        // MM:SS.xx
        int minute = (int)(nowGameTime / 60f);
        float rest = nowGameTime % 60f;
        int seconds = (int)rest;
        int hundredths = (int)((rest - seconds) * 100f);

        sb.Length = 0;
        sb.Append(minute.ToString("D2"));
        sb.Append(":");
        sb.Append(seconds.ToString("D2"));
        sb.Append(".");
        sb.Append(hundredths.ToString("D2"));

        UIManager.Instance.SetMainGameTextTime(sb.ToString());
    }

    public void GameStart()
    {
        WaveNum = 1;
        isGameStart = true;
        isPaused = false;
        nowGameTime = 0f;

        PlayerInfo.Instance.ResetRound();
        UIManager.Instance.SetWaveText(1);
    }

    public void BossEnd()
    {
        WaveNum = (int)WaveNum + 1;
        UIManager.Instance.SetWaveText((int)WaveNum);
    }

    public void GamePause()
    {
        isPaused = !isPaused;
        Time.timeScale = isPaused ? 0f : 1f;
    }

    public void AddDamageText(Vector3 pos, Quaternion rot, float damage)
    {
        GameObject obj;
        if (ObjectPoolManager.TryGetNextObject("DamageText", pos, rot, out obj))
        {
            obj.GetComponentInChildren<Text>().text = damage.ToString("0");
        }
    }

    public void AddCoinEffect(Vector3 pos)
    {
        // CoinEffect destroys itself once its animation has played.
        coinEffects.Add(Instantiate(coinEffectPrefab, pos, Quaternion.identity));
    }

    /// <summary>
    /// Removes what a battle leaves: coin effects still playing and the spawn patterns' emitters.
    /// </summary>
    public void DestroyObjDestroy()
    {
        foreach (GameObject obj in coinEffects)
        {
            if (obj != null)
            {
                Destroy(obj);
            }
        }
        coinEffects.Clear();

        foreach (Transform trans in FindObjectsOfType<Transform>())
        {
            if (trans.name == "spawnPos")
            {
                Destroy(trans.gameObject);
            }
        }
    }

    public void AutoRotateOff()
    {
        UIManager.Instance.swipeRotate.AutoRotateOff();
    }

    /// <summary>
    /// The planet reached 0 hp: the battle ends as a loss.
    /// </summary>
    public void PlanetDestroyed()
    {
        isGameStart = false;
        EnemySpawnManager.Instance.SpawnStop();
        myPlanet.GameOver();
        UIManager.Instance.GameOver(false);
    }
}
