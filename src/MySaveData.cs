/*
 * Serializable save record whose field initializers are the new-player state: no turrets owned,
 * every level 1, 7000 coins, sound and music on, and no purchases. Planet and IapManager change it
 * through PlayerInfo.Instance.myData and then call PlayerInfo's Save.
 */
using CodeStage.AntiCheat.ObscuredTypes;

// 저장 데이터 (초기값은 첫 플레이 값)
[System.Serializable]
public class MySaveData
{
    /// <summary>
    /// One entry per planet slot; Planet.PlaceTurret keeps each type on at most one slot, and
    /// ETURRET.NONE marks a slot left empty.
    /// </summary>
    public ETURRET[] turrets = new ETURRET[8];
    /// <summary>
    /// Five high-score entries, all zero at start.
    /// </summary>
    public int[] highScore = new int[5];

    public bool normalSingle_IsHave = false;
    public bool normalMultiple_IsHave = false;
    public bool shove_IsHave = false;
    public bool shoveAttack_IsHave = false;
    public bool drill_IsHave = false;
    public bool guideSingle_IsHave = false;
    public bool guideMultiple_IsHave = false;
    public bool smite_IsHave = false;
    public bool splash_IsHave = false;
    public bool melee_IsHave = false;
    public bool crowdControl_IsHave = false;
    public bool laser_IsHave = false;
    public bool iceSlow_IsHave = false;
    public bool gravity_IsHave = false;
    public bool pass_IsHave = false;
    public bool y_IsHave = false;
    public bool percent_IsHave = false;
    public bool airExplo_IsHave = false;
    public bool airDot_IsHave = false;
    public bool flyTrap_IsHave = false;
    public bool allKill_IsHave = false;
    public bool airbomb_IsHave = false;
    public bool moon_IsHave = false;

    public ObscuredInt normalSingle_Level = 1;
    public ObscuredInt normalMultiple_Level = 1;
    public ObscuredInt shove_Level = 1;
    public ObscuredInt shoveAttack_Level = 1;
    public ObscuredInt drill_Level = 1;
    public ObscuredInt guideSingle_Level = 1;
    public ObscuredInt guideMultiple_Level = 1;
    public ObscuredInt smite_Level = 1;
    public ObscuredInt splash_Level = 1;
    public ObscuredInt melee_Level = 1;
    public ObscuredInt crowdControl_Level = 1;
    public ObscuredInt laser_Level = 1;
    public ObscuredInt iceSlow_Level = 1;
    public ObscuredInt gravity_Level = 1;
    public ObscuredInt pass_Level = 1;
    public ObscuredInt y_Level = 1;
    public ObscuredInt percent_Level = 1;
    public ObscuredInt airExplo_Level = 1;
    public ObscuredInt airDot_Level = 1;
    public ObscuredInt flyTrap_Level = 1;
    public ObscuredInt allKill_Level = 1;
    public ObscuredInt airbomb_Level = 1;
    /// <summary>
    /// Planet adds 20 max hp per level above 1, so level 3 gives 140.
    /// </summary>
    public ObscuredInt planet_Level = 1;
    /// <summary>
    /// Moon damage is 20 plus 10 per level above 1, so level 3 gives 40.
    /// </summary>
    public ObscuredInt moon_Level = 1;

    public ObscuredDecimal coin = 7000m;

    public bool isSoundOn = true;
    public bool isMusicOn = true;
    /// <summary>
    /// While true, ADSManager skips banner and interstitial ads.
    /// </summary>
    public bool isRemoveAds = false;
    public bool isBuyCoin2Multi = false;

    public float myClearTime = 0f;
    /// <summary>
    /// Set on the first unique boss kill, so the first-clear scene plays once.
    /// </summary>
    public bool killUniqueBoss = false;
}
