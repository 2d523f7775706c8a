using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// 플레이어 저장 데이터, 코인, 점수, 상점 가격을 관리하는 싱글톤
/// </summary>
public class PlayerInfo : MonoBehaviour
{
    private static PlayerInfo sInstance = null;
    public static PlayerInfo Instance
    {
        get
        {
            return sInstance;
        }
        private set
        {

        }
    }

    public MySaveData myData;
    [HideInInspector]
    public decimal targetCoin = 0;
    [HideInInspector]
    public ObscuredInt score = 0;
    [HideInInspector]
    public decimal roundGetCoin = 0; // 이번 판에 얻은 코인

    [HideInInspector]
    public bool isFirstPlay = true;
    [HideInInspector]
    public bool showTutorials = true;
    [HideInInspector]
    public bool prepareSceneShow = true;
    [HideInInspector]
    public bool canWatchRatePopup = false;

    private const int RATE_POPUP_GAME_COUNT = 3; // 이만큼 게임을 시작한 뒤부터 평가 팝업

    private void Awake()
    {
        sInstance = this;

        string json = ObscuredPrefs.GetString("myData", "");
        if (json == "")
            myData = new MySaveData();
        else
            myData = JsonUtility.FromJson<MySaveData>(json);
        targetCoin = myData.coin;

        isFirstPlay = ObscuredPrefs.GetInt("isFirstPlay", 1) == 1;
        showTutorials = ObscuredPrefs.GetInt("showTutorials", 1) == 1;
        prepareSceneShow = ObscuredPrefs.GetInt("prepareSceneShow", 1) == 1;
        canWatchRatePopup = ObscuredPrefs.GetInt("rateWatched", 0) == 0
            && ObscuredPrefs.GetInt("playCount", 0) >= RATE_POPUP_GAME_COUNT;
    }

    public void Save()
    {
        ObscuredPrefs.SetString("myData", JsonUtility.ToJson(myData));
        ObscuredPrefs.Save();
    }

    /// <summary>
    /// 전투 중 코인(save == false)은 이번 판 코인에도 쌓이고, 코인 2배를 샀으면 두 배
    /// </summary>
    public void AddCoin(decimal amount, bool save = true)
    {
        if (!save)
        {
            if (myData.isBuyCoin2Multi)
                amount *= 2;
            roundGetCoin += amount;
        }

        myData.coin = myData.coin + amount;
        targetCoin = myData.coin;

        if (save)
            Save();
    }

    public bool UseCoin(decimal price)
    {
        if (myData.coin < price)
            return false;

        myData.coin = myData.coin - price;
        targetCoin = myData.coin;
        Save();
        return true;
    }

    public void AddScore(int amount)
    {
        score = score + amount;
    }

    public void ResetRound()
    {
        score = 0;
        roundGetCoin = 0;
    }

    /// <summary>
    /// 점수를 상위 5개(높은 순)에 끼워넣고 저장, 들어간 순위(0~4) 또는 -1
    /// </summary>
    public int SaveScore()
    {
        int rank = -1;
        for (int i = 0; i < myData.highScore.Length; i++)
        {
            if (score > myData.highScore[i])
            {
                rank = i;
                break;
            }
        }

        if (rank != -1)
        {
            for (int i = myData.highScore.Length - 1; i > rank; i--)
            {
                myData.highScore[i] = myData.highScore[i - 1];
            }
            myData.highScore[rank] = score;
        }

        Save();
        return rank;
    }

    #region Turret
    private ref ObscuredInt TurretLevel(ETURRET type)
    {
        switch (type)
        {
            case ETURRET.NORMAL_SINGLE: return ref myData.normalSingle_Level;
            case ETURRET.NORMAL_MULTIPLE: return ref myData.normalMultiple_Level;
            case ETURRET.SHOVE: return ref myData.shove_Level;
            case ETURRET.DRILL: return ref myData.drill_Level;
            case ETURRET.GUIDED_SINGLE: return ref myData.guideSingle_Level;
            case ETURRET.GUIDED_MULTIPLE: return ref myData.guideMultiple_Level;
            case ETURRET.SMITE: return ref myData.smite_Level;
            case ETURRET.SPLASH: return ref myData.splash_Level;
            case ETURRET.CROWDCONTROL: return ref myData.crowdControl_Level;
            case ETURRET.LASER: return ref myData.laser_Level;
            case ETURRET.ICEROAD: return ref myData.iceSlow_Level;
            case ETURRET.GRAVITY: return ref myData.gravity_Level;
            case ETURRET.PASS: return ref myData.pass_Level;
            case ETURRET.Y: return ref myData.y_Level;
            case ETURRET.PERCENT: return ref myData.percent_Level;
            case ETURRET.AIREXPLOSION: return ref myData.airExplo_Level;
            case ETURRET.AIRDOT: return ref myData.airDot_Level;
            case ETURRET.FLYTRAP: return ref myData.flyTrap_Level;
            case ETURRET.ALLKILL: return ref myData.allKill_Level;
            case ETURRET.AIRBOMB: return ref myData.airbomb_Level;
        }
        throw new System.ArgumentException("No turret: " + type);
    }

    private ref bool TurretIsHave(ETURRET type)
    {
        switch (type)
        {
            case ETURRET.NORMAL_SINGLE: return ref myData.normalSingle_IsHave;
            case ETURRET.NORMAL_MULTIPLE: return ref myData.normalMultiple_IsHave;
            case ETURRET.SHOVE: return ref myData.shove_IsHave;
            case ETURRET.DRILL: return ref myData.drill_IsHave;
            case ETURRET.GUIDED_SINGLE: return ref myData.guideSingle_IsHave;
            case ETURRET.GUIDED_MULTIPLE: return ref myData.guideMultiple_IsHave;
            case ETURRET.SMITE: return ref myData.smite_IsHave;
            case ETURRET.SPLASH: return ref myData.splash_IsHave;
            case ETURRET.CROWDCONTROL: return ref myData.crowdControl_IsHave;
            case ETURRET.LASER: return ref myData.laser_IsHave;
            case ETURRET.ICEROAD: return ref myData.iceSlow_IsHave;
            case ETURRET.GRAVITY: return ref myData.gravity_IsHave;
            case ETURRET.PASS: return ref myData.pass_IsHave;
            case ETURRET.Y: return ref myData.y_IsHave;
            case ETURRET.PERCENT: return ref myData.percent_IsHave;
            case ETURRET.AIREXPLOSION: return ref myData.airExplo_IsHave;
            case ETURRET.AIRDOT: return ref myData.airDot_IsHave;
            case ETURRET.FLYTRAP: return ref myData.flyTrap_IsHave;
            case ETURRET.ALLKILL: return ref myData.allKill_IsHave;
            case ETURRET.AIRBOMB: return ref myData.airbomb_IsHave;
        }
        throw new System.ArgumentException("No turret: " + type);
    }

    public int GetMyTurretLevel(ETURRET type)
    {
        return TurretLevel(type);
    }

    public bool IsHaveTurret(ETURRET type)
    {
        return TurretIsHave(type);
    }

    // 지급만 함 (코인 차감은 호출하는 쪽)
    public void BuyTurret(ETURRET type)
    {
        TurretIsHave(type) = true;
        Save();
    }

    public void LevelUp(ETURRET type)
    {
        TurretLevel(type)++;
        Save();
    }
    #endregion

    #region Price
    /// <summary>
    /// 상점 가격 규칙 (한 곳): 없으면 구매가, 있으면 레벨 × 레벨당 가격
    /// </summary>
    private decimal Price(bool isHave, int level, decimal buyPrice, decimal levelPrice)
    {
        if (isHave)
            return levelPrice * level;
        return buyPrice;
    }

    public decimal GetTurretPrice(ETURRET type)
    {
        return Price(IsHaveTurret(type), GetMyTurretLevel(type), 1000, 500);
    }

    public decimal GetPlanetPrice()
    {
        return Price(true, myData.planet_Level, 0, 1000);
    }

    public decimal GetMoonPrice()
    {
        return Price(myData.moon_IsHave, myData.moon_Level, 3000, 1000);
    }

    public void LevelUpPlanet()
    {
        if (!UseCoin(GetPlanetPrice()))
            return;

        myData.planet_Level++;
        Save();
    }

    // 달이 없으면 구매, 있으면 레벨업
    public void LevelUpMoon()
    {
        if (!UseCoin(GetMoonPrice()))
            return;

        if (myData.moon_IsHave)
            myData.moon_Level++;
        else
            myData.moon_IsHave = true;
        Save();
    }
    #endregion

    public void BuyCoin2Multi()
    {
        myData.isBuyCoin2Multi = true;
        Save();
    }

    public void SoundOn()
    {
        myData.isSoundOn = true;
        Save();
    }

    public void SoundOff()
    {
        myData.isSoundOn = false;
        Save();
    }

    public void MusicOn()
    {
        myData.isMusicOn = true;
        Save();
    }

    public void MusicOff()
    {
        myData.isMusicOn = false;
        Save();
    }

    #region Flags
    public void WatchedTutorials()
    {
        showTutorials = false;
        ObscuredPrefs.SetInt("showTutorials", 0);
    }

    public void ShowWatchedPrePareScenePopup()
    {
        prepareSceneShow = false;
        ObscuredPrefs.SetInt("prepareSceneShow", 0);
    }

    public void ShowReservePrePareScenePopup()
    {
        prepareSceneShow = true;
        ObscuredPrefs.SetInt("prepareSceneShow", 1);
    }

    public void FirstPlayOver()
    {
        isFirstPlay = false;
        ObscuredPrefs.SetInt("isFirstPlay", 0);
    }

    // 게임 시작마다 판수를 세고, 일정 판수 이후 아직 안 봤으면 평가 팝업 허용
    public void GameStartRatePopupCheck()
    {
        int playCount = ObscuredPrefs.GetInt("playCount", 0) + 1;
        ObscuredPrefs.SetInt("playCount", playCount);
        canWatchRatePopup = ObscuredPrefs.GetInt("rateWatched", 0) == 0 && playCount >= RATE_POPUP_GAME_COUNT;
    }

    public void WatchedRatePopup()
    {
        canWatchRatePopup = false;
        ObscuredPrefs.SetInt("rateWatched", 1);
    }
    #endregion
}
