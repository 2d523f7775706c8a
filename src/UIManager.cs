/*
 * Runs the game's screens: the main menu, the upgrade (prepare) screen with its turret preview and
 * shop, the in-game HUD, the score screen, and the high-score and credit pages. It switches
 * between them by toggling GameObjects, fading CanvasGroups with DOTween, and moving and zooming
 * the main camera. Awake sets a static singleton, and screen transitions rewrite backAction so
 * that Update can send the Escape key to the back handler of the current screen. Most shared state
 * lives in PlayerInfo.Instance.myData and GameManager.Instance.myPlanet, which these methods read
 * and toggle. Transitions raise a touch blocker first and drop it in a tween's OnComplete, and
 * LateUpdate copies coin, score and kill counts into text only when they change.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using DG.Tweening;

using CodeStage;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections;

using TheNextFlow.UnityPlugins;

using System.Text;
using Percent;

/// <summary>
/// 모든 UI 동작 및 변화를 위한 핸들링을 전담으로 하는 클래스
/// </summary>
public class UIManager : MonoBehaviour
{
    /// <summary>
    /// Root of the main menu; transitions fade mainGroup to or from 0 and only deactivate this
    /// object once the fade-out completes.
    /// </summary>
    [Header("Main")]
    [SerializeField]
    private GameObject mainObj;
    [SerializeField]
    private CanvasGroup mainGroup;

    /// <summary>
    /// Holder for the best clear time on the main menu; CheckTimeobj shows it only after the unique
    /// boss has been killed and fills mainTimeText.
    /// </summary>
    [SerializeField]
    private GameObject mainTimeObject;
    [SerializeField]
    private Text mainTimeText;

    /// <summary>
    /// Container for the two-page popup that FirstPlayClearToGoHome opens after the first clear;
    /// OnEnable hides it.
    /// </summary>
    [SerializeField]
    private GameObject firstClearPopupObj;
    [SerializeField]
    private GameObject firstClearPopup;
    [SerializeField]
    private GameObject firstClearPopup2;

    /// <summary>
    /// Hidden by NoADSActive once the remove-ads purchase is recorded in myData.
    /// </summary>
    [SerializeField]
    private GameObject noADSButtonObj;

    [Header("MainGame")]
    [SerializeField]
    private GameObject mainGameObj;
    /// <summary>
    /// Planet whose RefreshPlanet and RefreshMoon are called before its max HP and moon damage are
    /// read into the info panels.
    /// </summary>
    [SerializeField]
    private Planet planet;
    /// <summary>
    /// Red overlay that BloodScreenOn flashes; it stays inactive between flashes.
    /// </summary>
    [SerializeField]
    private Image bloodScreen;

    /// <summary>
    /// Public so other code can reach it; ScoreSceneToGoPrepareScene and SwipeUp feed it its stored
    /// eventDataTemp to force a pointer-up, which ends any swipe still in progress.
    /// </summary>
    [SerializeField]
    public SwipeRotate swipeRotate;

    [SerializeField]
    private Text coinText;
    [SerializeField]
    private Text scoreText;
    [SerializeField]
    private Text waveText;
    [SerializeField]
    private GameObject pausePopupObj;
    /// <summary>
    /// Shows EnemySpawnManager's dieEnemyCount with "/70" appended; LateUpdate rewrites it only
    /// when the count changes.
    /// </summary>
    [SerializeField]
    private Text waveKillCountText;

    /// <summary>
    /// facebookObj and rateObj are exclusive: Start and FirstPlayClearToGoHome flip a coin and show
    /// exactly one of them.
    /// </summary>
    [SerializeField]
    private GameObject facebookObj;

    [SerializeField]
    private GameObject rateObj;

    [SerializeField]
    private GameObject ratePopupObj;

    [SerializeField]
    private GameObject scrollTouchObj;

    /// <summary>
    /// Anchored position is set in GameStart, at y 75 when ads are removed and at y 230 otherwise.
    /// </summary>
    [SerializeField]
    private RectTransform bossFollowTrans;

    [SerializeField]
    private GameObject bossWarning;

    /// <summary>
    /// Shown by GameStartOver on the first play, in place of starting the spawner;
    /// FirstPlayAfterStart later does the real start.
    /// </summary>
    [SerializeField]
    private GameObject firstPlayBoss;
    [SerializeField]
    private Transform bossMark;

    [SerializeField]
    private GameObject firstClearVictory;
    [SerializeField]
    private Transform firstClearImageTrans;
    [SerializeField]
    private GameObject firstClearText;
    [SerializeField]
    private Text firstClearMessage;

    /// <summary>
    /// In-game timer text, visible only when killUniqueBoss is set; SetMainGameTextTime writes into
    /// it.
    /// </summary>
    [SerializeField]
    private Text mainGameTimeText;

    [Header("PrepareScene")]
    [SerializeField]
    private ScrollRect upgradeScrollRect;

    /// <summary>
    /// Three tutorial pages shown one at a time; the TutorialChange methods advance only from the
    /// page that is currently active.
    /// </summary>
    [SerializeField]
    private GameObject tutorialFirst;
    [SerializeField]
    private GameObject tutorialSecond;
    [SerializeField]
    private GameObject tutorialThird;

    [SerializeField]
    private CanvasGroup prepareCanvasGroup;
    [SerializeField]
    private GameObject prepareSceneObj;
    [SerializeField]
    private PlanetInfoUI planetInfo;
    [SerializeField]
    private PlanetInfoUI moonInfo;
    /// <summary>
    /// The serialized value is replaced in Awake by every ScrollObject found under scrollGridTrans,
    /// so the inspector list has no effect at runtime.
    /// </summary>
    [SerializeField]
    private ScrollObject[] scrollobjects;
    [SerializeField]
    private Transform scrollGridTrans;
    /// <summary>
    /// upgradeCanvas and inappCanvas are shown one at a time; ShowInappList and ShowUpgradeList
    /// swap them and also swap btnGoMarket and btnGoUpgrade.
    /// </summary>
    [SerializeField]
    private CanvasGroup upgradeCanvas;
    [SerializeField]
    private CanvasGroup inappCanvas;

    /// <summary>
    /// Visible while the upgrade list is showing and hidden while the shop is showing; btnGoUpgrade
    /// is its opposite.
    /// </summary>
    [SerializeField]
    private GameObject btnGoMarket;
    [SerializeField]
    private GameObject btnGoUpgrade;

    [SerializeField]
    private RectTransform inappGridTrans;
    [SerializeField]
    private RectTransform upgradeGridTrans;

    /// <summary>
    /// Shown only during turret preview; every other entry into the prepare screen hides it.
    /// </summary>
    [SerializeField]
    private GameObject backButton;

    /// <summary>
    /// The image is recoloured together with the Button's enabled flag by PlayButtonOn and
    /// PlayButtonOff.
    /// </summary>
    [SerializeField]
    private Image playButtonImage;
    [SerializeField]
    private Button playButton;

    /// <summary>
    /// True while the turret preview is open; AllScrollObjectCheckCanBuy hides the moon info while
    /// it is set, and PreviewTurretOff returns early unless it is set.
    /// </summary>
    public bool IsPreviewOn = false;

    [SerializeField]
    private GameObject turretInfoObj;

    public PreviewManager previewManager;

    /// <summary>
    /// popupObj holds firstPopup and secondPopup, opened on the prepare screen when
    /// PlayerInfo.prepareSceneShow is set.
    /// </summary>
    [SerializeField]
    private GameObject popupObj;
    [SerializeField]
    private GameObject firstPopup;
    [SerializeField]
    private GameObject secondPopup;

    [Header("ScoreScene")]
    [SerializeField]
    private GameObject getcoinEffectADSSuccess;
    [SerializeField]
    private CanvasGroup scoreSceneCanvasGroup;
    [SerializeField]
    private GameObject scoreSceneObj;
    /// <summary>
    /// Filled from myData.highScore by index in GameOver, so it must not hold more entries than
    /// that array (5 after 초기화).
    /// </summary>
    [SerializeField]
    private Text[] highScoreTexts;
    [SerializeField]
    private Text myScoreText;
    [SerializeField]
    private Text myCoinText;
    /// <summary>
    /// getCoinText shows the round's coins; getCoinbtnText shows the multiplied ad reward;
    /// getX3X4Text shows "x" plus the multiplier in a colour picked per tier.
    /// </summary>
    [SerializeField]
    private Text getCoinText;
    [SerializeField]
    private Text getCoinbtnText;
    [SerializeField]
    private Text getX3X4Text;
    /// <summary>
    /// Swapped after an ad reward: the get button hides and the got button shows, and GameOver
    /// resets them to the get state.
    /// </summary>
    [SerializeField]
    private GameObject coinGetBtnObj;
    [SerializeField]
    private GameObject coinGotBtnObj;

    /// <summary>
    /// Chosen in GameOver from myData.isBuyCoin2Multi; exactly one of the pair is shown.
    /// </summary>
    [SerializeField]
    private GameObject doubleCoinObj;
    [SerializeField]
    private GameObject notDoubleCoinObj;

    /// <summary>
    /// Clear-time display on the score screen, shown only when the boss has been killed and the
    /// round ended with isClear.
    /// </summary>
    [SerializeField]
    private GameObject scoreTimeObj;
    [SerializeField]
    private Text scoreTimeText;

    [Header("Front")]
    [SerializeField]
    private GameObject touchBlock;

    /// <summary>
    /// Parallel to scoresText; GameOver indexes both with the same i up to ranksText.Length, so
    /// scoresText must be at least as long.
    /// </summary>
    [SerializeField]
    private BlinkColorText[] ranksText;
    [SerializeField]
    private BlinkColorText[] scoresText;

    /// <summary>
    /// Faded from transparent to opaque black at the end of ClearTextTween to cover the switch back
    /// to the main menu, then faded out again.
    /// </summary>
    [SerializeField]
    private Image blackScreen;

    [Header("HIGH SCORES")]
    [SerializeField]
    private CanvasGroup highScoresCanvas;
    [SerializeField]
    private GameObject highScoresObj;
    /// <summary>
    /// High-score page rows, filled by index from myData.highScore in MainToHighScores.
    /// </summary>
    [SerializeField]
    private Text[] highScoreTexts2;

    [SerializeField]
    private GameObject creditObj;
    [SerializeField]
    private CanvasGroup creditObjCanvas;

    [Header("Common")]
    [SerializeField]
    private GameObject backgroundStar;

    /// <summary>
    /// Shown while an in-app purchase is pending; Awake hands the on and off methods to IapManager
    /// as callbacks.
    /// </summary>
    [SerializeField]
    private GameObject loadingBlockObj;

    /// <summary>
    /// soundOn and soundOff swap: SoundOn shows soundOff and hides soundOn, and SoundOff does the
    /// opposite; musicOn and musicOff behave the same way.
    /// </summary>
    [SerializeField]
    private GameObject soundOn;
    [SerializeField]
    private GameObject soundOff;

    [SerializeField]
    private GameObject musicOn;
    [SerializeField]
    private GameObject musicOff;

    /// <summary>
    /// Reused buffer for the mm:ss.hh time strings; callers set Length to 0 before appending.
    /// </summary>
    StringBuilder sb = new StringBuilder();

    /// <summary>
    /// Zoomed-in camera Y and orthographic size for the prepare screen; returning to the menu or to
    /// play moves the camera to (0, 0, -10) and restores cameraNormalSize.
    /// </summary>
    private const float cameraZoomPosY = -2.0f;
    private const float cameraNormalPosY = 0f;
    private const float cameraZoomSize = 3.8f;
    private const float cameraNormalSize = 15f;

    // 딜리게이트 격 붙이는거
    private Action backAction = null; // 뒤로가기 버튼 인식할때 수행할 델리게이트

    /// <summary>
    /// Set in GameOver to the round's coins times the random multiplier; ShowAdsSuccessGetCoinCorou
    /// pays it out and does nothing while it is 0.
    /// </summary>
    private decimal getAdsCoin = 0; // 게임 끝나고 보상 받을 골드를 ads 받는 경우 쓰기 위한 변수

    #region 일반 무기 구매시 업그레이드 체크해줄것들

    [Header("InApp 관련")]
    [SerializeField]
    private GameObject buyCoinObj;
    [SerializeField]
    private GameObject boughtCoinObj;

    [Header("Turret Get")]
    [SerializeField]
    private GameObject getGuidedSingle;
    [SerializeField]
    private GameObject getGuidedMulti;
    [SerializeField]
    private GameObject getSlow;
    [SerializeField]
    private GameObject getDrill;
    [SerializeField]
    private GameObject getFlyTrap;
    [SerializeField]
    private GameObject getAirExplosion;
    [SerializeField]
    private GameObject getAirDot;
    [SerializeField]
    private GameObject getCrowdControl;
    [SerializeField]
    private GameObject getGravity;
    [SerializeField]
    private GameObject getGhost;
    [SerializeField]
    private GameObject getSmite;
    [SerializeField]
    private GameObject getAirBomb;

    [Header("Turret Upgrade")]
    [SerializeField]
    private GameObject upgradeGuidedSingle;
    [SerializeField]
    private GameObject upgradeGuidedMulti;
    [SerializeField]
    private GameObject upgradeSlow;
    [SerializeField]
    private GameObject upgradeDrill;
    [SerializeField]
    private GameObject upgradeFlyTrap;
    [SerializeField]
    private GameObject upgradeAirExplosion;
    [SerializeField]
    private GameObject upgradeAirDot;
    [SerializeField]
    private GameObject upgradeCrowdControl;
    [SerializeField]
    private GameObject upgradeGravity;
    [SerializeField]
    private GameObject upgradeGhost;
    [SerializeField]
    private GameObject upgradeSmite;
    [SerializeField]
    private GameObject upgradeAirBomb;
    #endregion

    [Header("inappHelper")]
    [SerializeField]
    private InAppBuyHelper[] inappBuyHelper;

    // UI매니저 싱글톤을 위한 참조
    private static UIManager sInstance = null;

    /// <summary>
    /// Returns whichever instance ran Awake last; the setter ignores its value, so the field is
    /// only set in Awake.
    /// </summary>
    public static UIManager Instance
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
    /// Awake 콜백 함수
    /// </summary>
    private void Awake()
    {
        // 싱글톤 구현체
        sInstance = this;


        // Collects the ScrollObject children here, so later calls such as
        // AllScrollObjectCheckCanBuy work on the live hierarchy.
        scrollobjects = scrollGridTrans.GetComponentsInChildren<ScrollObject>();

        // 안드로이드 뒤로가기 델리게이트합니다
        backAction = QuitASK;

        // Gives IapManager the methods that show and hide the loading block, so a purchase in
        // progress shows on this UI.
        IapManager.Instance.loadingBlockOn = InappLoadingBlockOn;
        IapManager.Instance.loadingBlockOff = InappLoadingBlockOff;

        // Applies the saved sound state through the same methods the buttons use; the first
        // SoundOn skips its click sound because soundFirst starts true.
        if (PlayerInfo.Instance.myData.isSoundOn)
        {
            SoundOn();
        }
        else
        {
            SoundOff();
        }

        // If MusicOn finds no paused BGM to resume, it starts "bgm2" at volume 0.6.
        if (PlayerInfo.Instance.myData.isMusicOn)
        {
            MusicOn();
        }
        else
        {
            MusicOff();
        }

        // Shows or hides the best-time panel before the main menu is first seen.
        CheckTimeobj();
    }

    /// <summary>
    /// Wipes every ObscuredPrefs key, builds fresh save data with no turrets owned, every level at
    /// 1, 7000 coins, sound and music on and no purchases, then reloads scene 0 so every manager
    /// starts from that state.
    /// </summary>
    public void 초기화()
    {
        // Runs before the new data is built, so nothing saved earlier can leak into the reset
        // state.
        ObscuredPrefs.DeleteAll();

        // The new MySaveData is filled in field by field below; anything not set keeps its default
        // value.
        PlayerInfo.Instance.myData = new MySaveData();
        
        // 최초 사용을 위한 초기화
        #region 초기화작업
        PlayerInfo.Instance.myData.turrets = new ETURRET[8];
        // Five high-score slots; GameOver and MainToHighScores read this array by index, so their
        // text arrays must not be longer.
        PlayerInfo.Instance.myData.highScore = new int[5];

        PlayerInfo.Instance.myData.normalSingle_IsHave = false;
        PlayerInfo.Instance.myData.normalMultiple_IsHave = false;
        PlayerInfo.Instance.myData.shove_IsHave = false;
        PlayerInfo.Instance.myData.shoveAttack_IsHave = false;
        PlayerInfo.Instance.myData.drill_IsHave = false;
        PlayerInfo.Instance.myData.guideSingle_IsHave = false;
        PlayerInfo.Instance.myData.guideMultiple_IsHave = false;
        PlayerInfo.Instance.myData.smite_IsHave = false;
        PlayerInfo.Instance.myData.splash_IsHave = false;
        PlayerInfo.Instance.myData.melee_IsHave = false;
        PlayerInfo.Instance.myData.crowdControl_IsHave = false;
        PlayerInfo.Instance.myData.laser_IsHave = false;

        // Levels start at 1, not 0, for every turret as well as for the planet and the moon.
        PlayerInfo.Instance.myData.normalSingle_Level = 1;
        PlayerInfo.Instance.myData.normalMultiple_Level = 1;
        PlayerInfo.Instance.myData.shove_Level = 1;
        PlayerInfo.Instance.myData.shoveAttack_Level = 1;
        PlayerInfo.Instance.myData.drill_Level = 1;
        PlayerInfo.Instance.myData.guideSingle_Level = 1;
        PlayerInfo.Instance.myData.guideMultiple_Level = 1;
        PlayerInfo.Instance.myData.smite_Level = 1;
        PlayerInfo.Instance.myData.splash_Level = 1;
        PlayerInfo.Instance.myData.melee_Level = 1;
        PlayerInfo.Instance.myData.crowdControl_Level = 1;
        PlayerInfo.Instance.myData.laser_Level = 1;
        PlayerInfo.Instance.myData.iceSlow_Level = 1;
        PlayerInfo.Instance.myData.gravity_Level = 1;
        PlayerInfo.Instance.myData.pass_Level = 1;
        PlayerInfo.Instance.myData.y_Level = 1;
        PlayerInfo.Instance.myData.percent_Level = 1;
        PlayerInfo.Instance.myData.airExplo_Level = 1;
        PlayerInfo.Instance.myData.airDot_Level = 1;
        PlayerInfo.Instance.myData.flyTrap_Level = 1;
        PlayerInfo.Instance.myData.allKill_Level = 1;
        PlayerInfo.Instance.myData.airbomb_Level = 1;
        PlayerInfo.Instance.myData.planet_Level = 1;
        PlayerInfo.Instance.myData.moon_Level = 1;

        // The displayed target coin is synced to the same value, so nothing counts from an old
        // balance.
        PlayerInfo.Instance.myData.coin = new decimal(7000);
        // isFirstPlay and showTutorials are set in the session data so the new run gets the
        // first-play boss and the tutorials again.
        PlayerInfo.Instance.targetCoin = (decimal)PlayerInfo.Instance.myData.coin;
        PlayerInfo.Instance.myData.isSoundOn = true;
        PlayerInfo.Instance.myData.isMusicOn = true;
        PlayerInfo.Instance.myData.isRemoveAds = false;
        PlayerInfo.Instance.myData.isBuyCoin2Multi = false;

        PlayerInfo.Instance.myData.myClearTime = 0f;
        PlayerInfo.Instance.myData.killUniqueBoss = false;

        PlayerInfo.Instance.isFirstPlay = true;
        PlayerInfo.Instance.showTutorials = true;
        #endregion

        // Reloading scene 0 rebuilds the scene from its initial state.
        SceneManager.LoadScene(0);
    }

    public void TempAddMoney(int money)
    {
        // Adds the given amount through PlayerInfo.AddCoin; LateUpdate then updates the coin
        // texts.
        PlayerInfo.Instance.AddCoin(money);
    }

    // 어플 종류 확인 함수
    private void QuitASK()
    {
        AudioManager.PlayButtonClick();
        // Opens a native Yes/No dialog; the first callback (Yes) just returns and leaves the game
        // running, and the second (No) calls Application.Quit.
        MobileNativePopups.OpenAlertDialog(string.Empty, "Plase Kill Eye Monster !!", "Yes", "No", () =>
        {
            return;
        },
        () =>
        {
            Application.Quit();
        }
        );
    }

    /// <summary>
    /// OnEnable 콜백 함수
    /// </summary>
    private void OnEnable()
    {
        // 준비 씬 및 게임화면 씬 속성 초기화
        mainObj.SetActive(true);
        // Only the main menu stays active each time this component is enabled; every other screen
        // and popup is hidden.
        prepareSceneObj.SetActive(false);
        mainGameObj.SetActive(false);
        scoreSceneObj.SetActive(false);
        firstClearPopupObj.SetActive(false);

        // 인앱 로딩 끔
        InappLoadingBlockOff();

        // The boss prompt is null-checked; firstClearPopup is not, so it must be assigned.
        if (firstPlayBoss)
            firstPlayBoss.SetActive(false);
        firstClearPopup.SetActive(false);
        

        // Makes sure input is not left blocked by a transition that never reached its OnComplete.
        TouchBlockOff();

        // 붉은 화면 이미지를 끔
        bloodScreen.gameObject.SetActive(false);

        if (turretInfoObj)
            turretInfoObj.SetActive(false);
    }

    /// <summary>
    /// Start 콜백 함수
    /// </summary>
    private void Start()
    {
        // 터렛 인포를 끔
        previewManager.gameObject.SetActive(false);
        
        // 행성과 달을 끔(준비 화면 때만 보일예정)
        GameManager.Instance.myPlanet.modelObj.SetActive(false);
        // The moon object is hidden only when owned, but its tail is always hidden, so myMoon must
        // exist even when the moon is not owned.
        if (PlayerInfo.Instance.myData.moon_IsHave)
            GameManager.Instance.myPlanet.myMoon.gameObject.SetActive(false);
        GameManager.Instance.myPlanet.myMoon.TailObj.SetActive(false);

        // 행성 무기 위치에 제너레이터가 장착되는 것을 방지
        GameManager.Instance.myPlanet.weaponTrans.gameObject.SetActive(false);
        // The planet model stays hidden and out of customize mode until the upgrade screen turns
        // both on.
        GameManager.Instance.myPlanet.CustomizeModeOff();

        // Coin flip: when Random.value is 0.5 or less the Facebook button shows, otherwise the
        // rate button shows.
        if (UnityEngine.Random.value <= 0.5f)
        {
            if (facebookObj)
                facebookObj.SetActive(true);
            if (rateObj)
                rateObj.SetActive(false);
        }
        else
        {
            if (facebookObj)
                facebookObj.SetActive(false);
            if (rateObj)
                rateObj.SetActive(true);
        }

        // 인앱 로딩 끔
        InappLoadingBlockOff();

        // 메인 ui 백버튼꺼줌
        if (backButton != null)
            backButton.SetActive(false);

        // Syncs the buy-coin and no-ads buttons with saved purchase flags at startup.
        InAppBuyCoinSuccess();
        NoADSActive();

        // Cross-marketing runs only when ads are not removed; otherwise its manager's GameObject
        // is destroyed.
        if (PlayerInfo.Instance.myData.isRemoveAds == false)
        {
            StartCoroutine(CrossMarketingShow());
        }
        else
        {
            // 크로스 마케팅 매니저 삭제
            Destroy(CrossMarketingManager.Instance.gameObject);
        }
    }

    /// <summary>
    /// Waits two frames before showing, so that the show call does not run in the same frame as
    /// Start.
    /// </summary>
    private IEnumerator CrossMarketingShow()
    {
        yield return null;
        yield return null;
        
        CrossMarketingManager.Instance.show();
    }

    /// <summary>
    /// 터렛 인포 활성화 호출 함수(?)
    /// </summary>
    public void PreviewTurretOn()
    {
        // Slides the camera right by 5 units in 0.5 s to make room for the turret preview, and
        // hides the planet and moon info panels.
        AudioManager.Instance.PlaySFX("ui_preview_on");
        Camera.main.transform.DOMoveX(5f, 0.5f);

        previewManager.gameObject.SetActive(true);
        if (moonInfo)
            moonInfo.gameObject.SetActive(false);
        if (planetInfo)
            planetInfo.gameObject.SetActive(false);

        if (turretInfoObj)
            turretInfoObj.SetActive(true);

        if (backButton != null)
            backButton.SetActive(true);

        // Escape now closes the preview instead of leaving the upgrade screen.
        IsPreviewOn = true;
        backAction = PreviewTurretOff;
    }

    /// <summary>
    /// 터렛 인포 비활성화 호출 함수(?)
    /// </summary>
    public void PreviewTurretOff()
    {
        // Guards against a second close, because backAction and the button can both call this
        // method.
        if (!IsPreviewOn)
            return;

        AudioManager.Instance.PlaySFX("ui_preview_off");
        // The preview object and info panels are swapped back only after the camera has returned
        // to x 0, in PreviewTurretOffOver.
        Camera.main.transform.DOMoveX(0f, 0.5f).OnComplete(() =>
        {
            PreviewTurretOffOver();
        });

        if (turretInfoObj)
            turretInfoObj.SetActive(false);

        IsPreviewOn = false;
        // After the preview closes, Escape leaves the upgrade screen.
        backAction = UpgradeSceneToMain;

        if (backButton != null)
            backButton.SetActive(false);

        // Recolours the buy state of every scroll item and shows the moon info again now that
        // IsPreviewOn is false.
        AllScrollObjectCheckCanBuy();
    }

    private void PreviewTurretOffOver()
    {
        // The moon info comes back only if the moon is owned.
        previewManager.gameObject.SetActive(false);
        if (PlayerInfo.Instance.myData.moon_IsHave && moonInfo)
            moonInfo.gameObject.SetActive(true);
        if (planetInfo)
            planetInfo.gameObject.SetActive(true);
    }

    // 버튼 인식
    private void Update()
    {
        // Android's back button arrives as Escape; backAction is whichever handler the last screen
        // change set, and nothing happens while it is null.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (backAction != null)
                backAction();
        }
    }

    /// <summary>
    /// 메인화면에서 업그레이드화면으로 가기 호출 함수
    /// </summary>
    public void MainToUpgradeScene()
    {
        // Fades the menu out in 0.2 s, then after 0.3 s zooms the camera to cameraZoomPosY and
        // cameraZoomSize, then after 0.5 s fades the prepare screen in; the touch block lifts when
        // that fade finishes.
        AudioManager.PlayButtonClick();

        // 뒤로가기 동작 변경
        backAction = UpgradeSceneToMain;

        // SetUpdate(true) on these tweens makes them use unscaled time, so they run even when
        // Time.timeScale is 0.
        TouchBlockOn();
        // 자신의 캔버스그룹 페이드 아웃
        mainGroup.DOFade(0f, 0.2f).SetUpdate(true).OnComplete(() =>
        {
            mainObj.SetActive(false);
        });

        // 카메라를 줌 위치로 이동
        Camera.main.transform.DOKill();
        // DOKill first stops any camera tween still running, so an earlier return tween cannot
        // fight this zoom.
        Camera.main.transform.DOMoveY(cameraZoomPosY, 0.3f).SetUpdate(true).SetDelay(0.3f);
        Camera.main.DOOrthoSize(cameraZoomSize, 0.3f).SetUpdate(true).SetDelay(0.3f);

        // 준비 씬 오브젝트 꺼짐상태였으니까, activeTrue로 변경
        prepareSceneObj.SetActive(true);
        // 준비 씬 캔버스그룹알파값 0으로 변경
        prepareCanvasGroup.alpha = 0f;
        // 0.2초 alpha 0에서 1로 fade in
        prepareCanvasGroup.DOFade(1f, 0.2f).SetUpdate(true).SetDelay(0.5f).OnComplete(() =>
        {
            // Input unblocks only once the prepare screen is fully faded in, about 0.7 s after the
            // call.
            TouchBlockOff();
        });


        if (backButton != null)
            backButton.SetActive(false);

        // 업그레이드 화면에서는 마켓 버튼만 활성화
        btnGoMarket.SetActive(true);
        btnGoUpgrade.SetActive(false);

        // Always opens on the upgrade list: it is made visible at full alpha and the shop canvas
        // is hidden.
        if (!upgradeCanvas.gameObject.activeSelf)
        {
            upgradeCanvas.gameObject.SetActive(true);
            upgradeCanvas.alpha = 1f;
        }

        if (inappCanvas.gameObject.activeSelf)
            inappCanvas.gameObject.SetActive(false);


        planetInfo.gameObject.SetActive(true);

        // 행성과 달을 킴
        GameManager.Instance.myPlanet.modelObj.SetActive(true);
        // Moon info and the moon object show only when the moon is owned.
        if (PlayerInfo.Instance.myData.moon_IsHave)
        {
            moonInfo.gameObject.SetActive(true);
            GameManager.Instance.myPlanet.myMoon.gameObject.SetActive(true);
        }
        else
        {
            moonInfo.gameObject.SetActive(false);
        }

        turretInfoObj.SetActive(false);

        GameManager.Instance.myPlanet.myMoon.TailObj.SetActive(false);

        // 행성 무기 위치
        GameManager.Instance.myPlanet.weaponTrans.gameObject.SetActive(true);

        // Customize mode turns on and the moon stops orbiting while the planet is shown on the
        // prepare screen.
        GameManager.Instance.myPlanet.CustomizeModeOn();
        GameManager.Instance.myPlanet.MoonStop();
        planetInfo.SetLevel((int)PlayerInfo.Instance.myData.planet_Level);
        moonInfo.SetLevel((int)PlayerInfo.Instance.myData.moon_Level);

        // 마지막에 갔던 화면의 행성의 HP표시
        planet.RefreshPlanet();
        // RefreshPlanet runs first, so planetMaxHp already matches the current planet level when
        // it is shown.
        planetInfo.SetLevel((int)PlayerInfo.Instance.myData.planet_Level);
        planetInfo.SetSubText((int)planet.planetMaxHp);
        planet.RefreshMoon();
        moonInfo.SetLevel((int)PlayerInfo.Instance.myData.moon_Level);
        // Moon damage is shown only when the moon and its attack component exist.
        if (planet.myMoon && planet.myMoon.attack)
            moonInfo.SetSubText((int)planet.myMoon.attack.damage);

        // Buy colours and the moon panel follow the current coin balance and ownership.
        AllScrollObjectCheckCanBuy();

        // 첫 판 튜토리얼을 봤는지 체크해서 보여줌
        if (PlayerInfo.Instance.showTutorials)
        {
            // On a first visit the first tutorial page shows and scrolling is disabled;
            // TutorialOff turns scrolling back on.
            tutorialFirst.SetActive(true);
            tutorialSecond.SetActive(false);
            tutorialThird.SetActive(false);

            // Records that the tutorial was seen, so the next visit skips it.
            PlayerInfo.Instance.WatchedTutorials();

            if (upgradeScrollRect)
                upgradeScrollRect.enabled = false;
        }
        else
        {
            tutorialFirst.SetActive(false);
            tutorialSecond.SetActive(false);
            tutorialThird.SetActive(false);

            if (upgradeScrollRect)
                upgradeScrollRect.enabled = true;
        }

        // The two-page popup opens here only when PlayerInfo asks for it; the first page scales in
        // from 0 to 2.5 after 0.2 s.
        if (PlayerInfo.Instance.prepareSceneShow)
        {
            popupObj.SetActive(true);
            firstPopup.SetActive(true);
            firstPopup.transform.localScale = Vector3.zero;
            // The popup-open sound plays when the scale-up finishes, not when it starts.
            firstPopup.transform.DOScale(2.5f, 0.2f).SetDelay(0.2f).OnComplete(() =>
            {
                AudioManager.Instance.PlaySFX("ui_popup_open");
            });
            secondPopup.SetActive(false);
        }
        else
        {
            popupObj.SetActive(false);
        }
    }

    /// <summary>
    /// 업그레이드 씬에서 첫 페이지의 팝업을 끔과 동시에 두 번째 페이지를 호출하는 함수 (?)
    /// </summary>
    public void PrepareScenePopupFirstClose()
    {
        AudioManager.PlayButtonClick();
        // The first page shrinks in 0.2 s while the second starts at scale 0 and grows after 0.4
        // s, so the two never overlap on screen.
        firstPopup.transform.DOScale(0f, 0.2f).OnComplete(() =>
        {
            firstPopup.SetActive(false);
        });
        secondPopup.SetActive(true);
        secondPopup.transform.localScale = Vector3.zero;
        secondPopup.transform.DOScale(2.5f, 0.2f).SetDelay(0.4f).OnComplete(() =>
        {
            AudioManager.Instance.PlaySFX("ui_popup_open");
        });
        // Tells PlayerInfo the popup was seen, so prepareSceneShow can be cleared.
        PlayerInfo.Instance.ShowWatchedPrePareScenePopup();
    }

    /// <summary>
    /// 튜토리얼 첫 번째 페이지를 호출 함수
    /// </summary>
    public void TutorialChangeFirstToSecond()
    {
        // Advances only from page one, so repeated taps cannot skip a page.
        if (tutorialFirst.activeSelf)
        {
            tutorialFirst.SetActive(false);
            tutorialSecond.SetActive(true);
        }
    }

    /// <summary>
    /// 튜토리얼 두 번째 페이지를 호출 함수
    /// </summary>
    public void TutorialChangeSecondToThird()
    {
        // Advances only when page two is active.
        if (tutorialSecond.activeSelf)
        {
            tutorialSecond.SetActive(false);
            tutorialThird.SetActive(true);
        }
    }

    /// <summary>
    /// 튜토리얼을 끄는 함수(세번째 페이지때 맨 뒤로 넘김인듯)
    /// </summary>
    public void TutorialOff()
    {
        // Hides the tutorial only from page three, but scrolling is enabled on every call.
        if (tutorialThird.activeSelf)
        {
            tutorialFirst.SetActive(false);
            tutorialSecond.SetActive(false);
            tutorialThird.SetActive(false);
        }
        // Scrolling was disabled while the tutorial showed; this turns it back on.
        if (upgradeScrollRect)
            upgradeScrollRect.enabled = true;
    }

    /// <summary>
    /// 업그레이드 화면에서 메인 화면으로 가기 호출 함수
    /// </summary>
    public void UpgradeSceneToMain()
    {
        // Refreshes the main-menu best time before the menu fades in; it is called twice here,
        // which gives the same result.
        CheckTimeobj();

        // 뒤로가기 델리게이트 변경
        backAction = QuitASK;

        AudioManager.PlayButtonClick();

        CheckTimeobj();
        TouchBlockOn();

        // The prepare screen is deactivated only after its 0.2 s fade-out finishes.
        prepareCanvasGroup.DOFade(0f, 0.2f).SetUpdate(true).OnComplete(() =>
        {
            prepareSceneObj.SetActive(false);
        });

        // Hides the preview at once in case the preview was left open.
        previewManager.gameObject.SetActive(false);


        // Moves the camera to (0, 0, -10) and restores cameraNormalSize, starting after 0.3 s to
        // match the menu fade.
        Camera.main.transform.DOMove(new Vector3(0f, 0f, -10f), 0.3f).SetUpdate(true).SetDelay(0.3f);
        Camera.main.DOOrthoSize(cameraNormalSize, 0.3f).SetUpdate(true).SetDelay(0.3f);

        mainObj.SetActive(true);
        mainGroup.alpha = 0f;
        // Touch unblocks and customize mode ends only after the menu has faded in, in
        // UpgradeSceneToMainOver.
        mainGroup.DOFade(1f, 0.2f).SetUpdate(true).SetDelay(0.5f).OnComplete(() =>
        {
            UpgradeSceneToMainOver();
        });

        IsPreviewOn = false;

        // 행성과 달을 끔
        GameManager.Instance.myPlanet.modelObj.SetActive(false);
        if (PlayerInfo.Instance.myData.moon_IsHave)
            GameManager.Instance.myPlanet.myMoon.gameObject.SetActive(false);
        GameManager.Instance.myPlanet.myMoon.TailObj.SetActive(false);

        // 행성 무기 위치 꺼둠
        GameManager.Instance.myPlanet.weaponTrans.gameObject.SetActive(false);

        GameManager.Instance.myPlanet.HpBarClose();

        // Returns pooled objects and destroys leftover spawned objects, so nothing from the
        // prepare screen stays in the scene.
        ObjectPoolManager.Instance.AllDisable();
        GameManager.Instance.DestroyObjDestroy();
    }

    private void UpgradeSceneToMainOver()
    {
        // Runs from the menu fade's OnComplete, about 0.7 s after UpgradeSceneToMain starts.
        TouchBlockOff();
        GameManager.Instance.myPlanet.CustomizeModeOff();
    }

    /// <summary>
    /// 리셋 버튼 호출 함수
    /// </summary>
    public void Reset()
    {
        // Reloads scene 0 without touching saved data, unlike 초기화.
        SceneManager.LoadScene(0);
    }

    /// <summary>
    /// 게임을 실제 시작하는 함수
    /// </summary>
    public void GameStart()
    {   
        // Shows the banner ad during play; GameOver, PauseToGoHome and FirstPlayClearToGoHome turn
        // it off.
        ADSManager.Instance.LineBannerOn();

        // Starts "bgm2" only when music is on, but the master volume is set to 0.6 in both cases.
        if (PlayerInfo.Instance.myData.isMusicOn)
            BGMManager.Instance.PlayBGM("bgm2");
        BGMManager.Instance.masterVolume = 0.6f;

        AudioManager.Instance.PlaySFX("ui_btn_play");

        // Input stays blocked until GameStartOver runs when the camera zoom-out completes, about
        // 0.6 s later.
        TouchBlockOn();
        // Starts the game in GameManager before any UI changes.
        GameManager.Instance.GameStart();
        // 후처리 버전임으로 SetUpdate 처리를 해줘야됨
        prepareCanvasGroup.DOFade(0f, 0.2f).SetUpdate(true);

        // Shows the HUD at once while the prepare screen fades out without being deactivated;
        // GameStartOver deactivates it.
        mainGameObj.SetActive(true);

        // Places the boss follow marker at y 75 when ads are removed and at y 230 otherwise.
        if (PlayerInfo.Instance.myData.isRemoveAds)
        {
            bossFollowTrans.anchoredPosition3D = new Vector3(-7f, 75f, 0f);
        }
        else
        {
            bossFollowTrans.anchoredPosition3D = new Vector3(-7f, 230f, 0f);
        }

        previewManager.gameObject.SetActive(false);

        // 카메라 원상태로 다시 돌림
        Camera.main.transform.DOMove(new Vector3(0f, 0f, -10f), 0.3f).SetUpdate(true).SetDelay(0.3f);
        // GameStartOver runs when this zoom-out finishes, which lifts the touch block and starts
        // the play.
        Camera.main.DOOrthoSize(cameraNormalSize, 0.3f).SetUpdate(true).SetDelay(0.3f).OnComplete(() =>
        {
            GameStartOver();
        });

        // The star background is hidden during play and shown again on every return screen.
        if (backgroundStar)
            backgroundStar.SetActive(false);

        // Clears pooled and leftover objects, so play starts with nothing left from the prepare
        // screen.
        ObjectPoolManager.Instance.AllDisable();
        GameManager.Instance.DestroyObjDestroy();

        // During play, Escape toggles pause.
        backAction = GamePause;

        // Lets PlayerInfo update its rate-popup state at the start of each game.
        PlayerInfo.Instance.GameStartRatePopupCheck();

        // On the first play the scroll touch area is hidden until FirstPlayAfterStart enables it.
        if (PlayerInfo.Instance.isFirstPlay && scrollTouchObj)
            scrollTouchObj.SetActive(false);

        // The in-game timer shows only after the unique boss has been killed once.
        if (PlayerInfo.Instance.myData.killUniqueBoss)
            mainGameTimeText.gameObject.SetActive(true);
        else
            mainGameTimeText.gameObject.SetActive(false);
    }

    public void SetMainGameTextTime(string content)
    {
        // Writes the given string as-is into the in-game timer text.
        mainGameTimeText.text = content;
    }

    private void GameStartOver()
    {
        // The prepare screen is deactivated only after its fade-out and the camera move have
        // finished.
        prepareSceneObj.SetActive(false);

        TouchBlockOff();
        IsPreviewOn = false;


        GameManager.Instance.myPlanet.CustomizeModeOff();

        // Sets the frame rate cap to 45 for play; GameOver sets it to the same value.
        Application.targetFrameRate = 45;

        // First play: only the boss prompt shows, and spawning waits for FirstPlayAfterStart;
        // later plays start spawning and the planet at once.
        if (PlayerInfo.Instance.isFirstPlay)
        {
            PlayerInfo.Instance.FirstPlayOver();
            if (firstPlayBoss)
                firstPlayBoss.SetActive(true);
        }
        else
        {
            // scrollTouchObj is not null-checked here, unlike in GameStart, so it must be
            // assigned.
            scrollTouchObj.SetActive(true);
            EnemySpawnManager.Instance.SpawnStart();
            if (firstPlayBoss)
                firstPlayBoss.SetActive(false);
            GameManager.Instance.myPlanet.GameStart();
        }
    }

    public void FirstPlayAfterStart()
    {
        // Does the spawning and planet start that GameStartOver skipped on the first play, then
        // punches the boss marker scale by 0.3 for 0.3 s.
        EnemySpawnManager.Instance.SpawnStart();
        scrollTouchObj.SetActive(true);
        GameManager.Instance.myPlanet.GameStart();
        // Punch with 2 vibrations and elasticity 1.
        bossMark.DOPunchScale(new Vector3(0.3f, 0.3f, 0.3f), 0.3f, 2, 1f);
    }

    public void FirstClearVictoryOn()
    {
        // Each of these toggles is null-checked, so an unassigned object is simply skipped.
        if (firstClearVictory)
            firstClearVictory.SetActive(true);
    }
    public void FirstClearVictoryOff()
    {
        if (firstClearVictory)
            firstClearVictory.SetActive(false);
    }

    public void FirstClearTextOn()
    {
        if (firstClearText)
            firstClearText.SetActive(true);

        // Plays the first-clear dialogue as a timed coroutine that ends by sending the game back
        // to the main menu.
        StartCoroutine(ClearTextTween());
    }

    private IEnumerator ClearTextTween()
    {
        // Starts with the image at scale 0 and the text empty, so the first frame shows nothing.
        firstClearImageTrans.localScale = Vector3.zero;
        firstClearMessage.text = string.Empty;

        // Waits one frame before tweening, so the reset scale and text are applied first.
        yield return null;

        // Scales the image to 1 in 0.2 s while the message types in.
        firstClearImageTrans.DOScale(1f, 0.2f);

        // Types the message over 1.5 s after a 0.3 s delay, with linear ease so the letters appear
        // at a steady rate.
        firstClearMessage.DOText("IT'S NOT OVER YET.", 1.5f, true, ScrambleMode.None).SetEase(Ease.Linear).SetDelay(0.3f);
        // 18 ticks over 1.5 s, one per character of the message.
        StartCoroutine(TextSoundStart(1.5f, 18f));

        // Keeps the message up for 2.5 s, then shrinks the image away and hides the text holder.
        yield return new WaitForSeconds(2.5f);
        firstClearImageTrans.DOScale(0f, 0.2f).OnComplete(() =>
        {
            firstClearText.SetActive(false);
        });

        // Pauses 0.8 s before the second message.
        yield return new WaitForSeconds(0.8f);

        firstClearImageTrans.DOScale(1f, 0.2f);
        firstClearMessage.text = string.Empty;

        if (firstClearText)
            firstClearText.SetActive(true);

        // Second message, typed over 1.5 s with 26 sound ticks to match its length.
        firstClearMessage.DOText("HOW FAST CAN YOU DEFEAT ME?", 1.5f, true, ScrambleMode.None).SetEase(Ease.Linear).SetDelay(0.3f);
        StartCoroutine(TextSoundStart(1.5f, 26f));

        // Keeps it up 3.5 s, then shrinks it and hides the holder through FirstClearTextOff.
        yield return new WaitForSeconds(3.5f);
        firstClearImageTrans.DOScale(0f, 0.2f).OnComplete(() =>
        {
            FirstClearTextOff();
        });

        // Waits 5 s, then fades the black screen from alpha 0 to 1 in 0.3 s; the scene change runs
        // behind the full black.
        yield return new WaitForSeconds(5f);

        blackScreen.gameObject.SetActive(true);
        blackScreen.color = new Color(0f, 0f, 0f, 0f);
        // FirstClearSceneChange runs only when the screen is fully black.
        blackScreen.DOColor(new Color(0f, 0f, 0f, 1f), 0.3f).OnComplete(() =>
        {
            FirstClearSceneChange();
        });
    }


    private IEnumerator TextSoundStart(float duration, float count)
    {
        // Plays the "ui_text" sound count times, spread evenly over duration, starting 0.1 s after
        // the call.
        yield return new WaitForSeconds(0.1f);

        float intervalTotaltime = 0;
        // Example: duration 1.5 and count 18 give a tick every 0.0833 s, so the last tick falls
        // near 1.5 s.
        float intervalTime = duration / count;

        int playCount = 0;

        while (true)
        {
            intervalTotaltime += Time.deltaTime;
            // Subtracting the interval instead of zeroing it carries extra time over, so long
            // frames do not stretch the total; each frame plays at most one tick, though.
            if (intervalTotaltime >= intervalTime)
            {
                intervalTotaltime -= intervalTime;
                AudioManager.Instance.PlaySFX("ui_text");

                playCount++;
                // Stops once count ticks have played; count is a float, so a fraction such as 18.5
                // rounds up to 19 ticks.
                if (playCount >= count)
                {
                    break;
                }
            }
            yield return null;
        }
    }

    private void FirstClearSceneChange()
    {
        // Rebuilds the main menu behind the black screen, then fades the black out after 0.3 s and
        // deactivates it.
        FirstPlayClearToGoHome();
        // SetUpdate(true) lets this fade run in unscaled time.
        blackScreen.DOColor(new Color(0f, 0f, 0f, 0f), 0.3f).SetUpdate(true).SetDelay(0.3f).OnComplete(() =>
        {
            blackScreen.gameObject.SetActive(false);
        });
    }

    public void FirstPlayClearToGoHome()
    {
        // Mirrors PauseToGoHome: banner off, Escape set to quit, enemies and pooled objects
        // cleared, planet reset and hidden; it then adds the first-clear popup and the rate
        // request.
        ADSManager.Instance.LineBannerOff();
        backAction = QuitASK;

        CheckTimeobj();

        // BGM restarts at volume 0.6 only when music is on.
        if (PlayerInfo.Instance.myData.isMusicOn)
        {
            BGMManager.Instance.masterVolume = 0.6f;
            BGMManager.Instance.PlayBGM("bgm2");
        }
        
        // The HUD is hidden before enemies and pools are cleared.
        mainGameObj.SetActive(false);

        // Clears the enemies still in play, then returns pooled objects and destroys leftovers.
        EnemySpawnManager.Instance.AllEnemyDisppear(true);
        ObjectPoolManager.Instance.AllDisable();
        GameManager.Instance.DestroyObjDestroy();

        // The menu fades in from alpha 0 after 0.5 s, and the pause popup is hidden when the fade
        // ends.
        mainObj.SetActive(true);
        mainGroup.alpha = 0f;
        mainGroup.DOFade(1f, 0.2f).SetUpdate(true).SetDelay(0.5f).OnComplete(() =>
        {
            pausePopupObj.SetActive(false);
        });

        IsPreviewOn = false;

        // Stops play in GameManager and on the planet, then resets the planet and hides its HP
        // bar.
        GameManager.Instance.AutoRotateOff();
        GameManager.Instance.isGameStart = false;
        GameManager.Instance.myPlanet.GameOver();
        GameManager.Instance.myPlanet.CustomizeModeOff();
        GameManager.Instance.myPlanet.Reset();

        GameManager.Instance.myPlanet.HpBarClose();

        // 행성과 달을 끔
        GameManager.Instance.myPlanet.modelObj.SetActive(false);
        GameManager.Instance.myPlanet.weaponTrans.gameObject.SetActive(false);
        if (PlayerInfo.Instance.myData.moon_IsHave)
            GameManager.Instance.myPlanet.myMoon.gameObject.SetActive(false);
        GameManager.Instance.myPlanet.myMoon.TailObj.SetActive(false);

        // Opens page one of the first-clear popup, scaling 0 to 2.5 after 0.5 s;
        // FirstClearPopupClose moves on to page two.
        firstClearPopupObj.SetActive(true);
        firstClearPopup2.SetActive(false);
        firstClearPopup.SetActive(true);
        firstClearPopup.transform.localScale = Vector3.zero;
        firstClearPopup.transform.DOScale(2.5f, 0.2f).SetDelay(0.5f).OnComplete(() =>
        {
            AudioManager.Instance.PlaySFX("ui_popup_open");
        });

        if (backgroundStar)
            backgroundStar.SetActive(true);

        // The rate popup shows only if PlayerInfo allows it.
        RequestRateUS();
        // Asks PlayerInfo to show the prepare-screen popup on the next visit.
        PlayerInfo.Instance.ShowReservePrePareScenePopup();

        // Same coin flip as Start, picking the Facebook or the rate button again.
        if (UnityEngine.Random.value <= 0.5f)
        {
            if (facebookObj)
                facebookObj.SetActive(true);
            if (rateObj)
                rateObj.SetActive(false);
        }
        else
        {
            if (facebookObj)
                facebookObj.SetActive(false);
            if (rateObj)
                rateObj.SetActive(true);
        }
    }

    public void FirstClearPopupClose()
    {
        AudioManager.PlayButtonClick();

        // Page one shrinks in 0.2 s while page two grows after 0.4 s, the same hand-off as the
        // prepare popup.
        firstClearPopup.transform.DOScale(0f, 0.2f).OnComplete(() =>
        {
            firstClearPopup.SetActive(false);
        });

        // Page two starts at scale 0, so the tween grows it from nothing.
        firstClearPopup2.SetActive(true);
        firstClearPopup2.transform.localScale = Vector3.zero;
        firstClearPopup2.transform.DOScale(2.5f, 0.2f).SetDelay(0.4f).OnComplete(() =>
        {
            AudioManager.Instance.PlaySFX("ui_popup_open");
        });
    }

    public void FirstClearTextOff()
    {
        if (firstClearText)
            firstClearText.SetActive(false);
    }

    public void WARNINGOn()
    {
        // Plays the warning sound and shows the banner, and a coroutine hides the banner 2 s
        // later.
        AudioManager.Instance.PlaySFX("boss_warning");
        bossWarning.SetActive(true);
        // Each call starts its own coroutine, so a second warning within 2 s can be hidden early
        // by the first one's timer.
        StartCoroutine(WARNINGCorou());
    }

    private IEnumerator WARNINGCorou()
    {
        // Scaled-time wait, so pausing the game also pauses the countdown.
        yield return new WaitForSeconds(2f);
        bossWarning.SetActive(false);
    }

    // 스코어 씬에서 준비 씬으로 가기
    public void ScoreSceneToGoPrepareScene()
    {
        // Returns from the score screen straight to the upgrade screen; Escape will then go back
        // to the menu.
        AudioManager.PlayButtonClick();
        backAction = UpgradeSceneToMain;

        prepareSceneObj.SetActive(true);
        // Fades in after 0.8 s from whatever alpha the prepare canvas was left at, which is 0
        // after GameStart.
        prepareCanvasGroup.DOFade(1f, 0.2f).SetUpdate(true).SetDelay(0.8f);

        // Sets the BGM source volume back to 0.6 after GameOver set the master volume to 0.1.
        AudioManager.Instance.bgmSource.volume = 0.6f;

        if (!upgradeCanvas.gameObject.activeSelf)
        {
            upgradeCanvas.gameObject.SetActive(true);
            upgradeCanvas.alpha = 1f;
        }

        // Hides the shop canvas and resets its alpha, so the upgrade list is what shows.
        if (inappCanvas.gameObject.activeSelf)
        {
            inappCanvas.gameObject.SetActive(false);
            inappCanvas.alpha = 1f;
        }

        turretInfoObj.SetActive(false);

        // 업그레이드 화면에서는 마켓 버튼만 활성화
        btnGoMarket.SetActive(true);
        btnGoUpgrade.SetActive(false);

        if (backButton != null)
            backButton.SetActive(false);

        // Zooms the camera in for the prepare screen, with the same 0.3 s delay and duration as
        // the other entries.
        Camera.main.transform.DOMoveY(cameraZoomPosY, 0.3f).SetUpdate(true).SetDelay(0.3f);
        Camera.main.DOOrthoSize(cameraZoomSize, 0.3f).SetUpdate(true).SetDelay(0.3f);

        // Sends a pointer-up to the swipe control before the HUD is disabled, so a drag does not
        // stay stuck.
        swipeRotate.OnPointerUp(swipeRotate.eventDataTemp);
        mainGameObj.SetActive(false);

        // The score screen is deactivated only after its 0.2 s fade-out.
        scoreSceneCanvasGroup.DOFade(0, 0.2f).OnComplete(() =>
        {
            scoreSceneObj.SetActive(false);
        });

        // 행성과 달을 킴
        GameManager.Instance.myPlanet.modelObj.SetActive(true);
        if (PlayerInfo.Instance.myData.moon_IsHave)
            GameManager.Instance.myPlanet.myMoon.gameObject.SetActive(true);
        GameManager.Instance.myPlanet.myMoon.TailObj.SetActive(false);

        // 행성 무기 위치
        GameManager.Instance.myPlanet.weaponTrans.gameObject.SetActive(true);


        GameManager.Instance.myPlanet.CustomizeModeOn();
        GameManager.Instance.myPlanet.MoonStop();

        planetInfo.gameObject.SetActive(true);
        turretInfoObj.SetActive(false);

        // Resets the planet and turns customize mode on again after the reset.
        GameManager.Instance.myPlanet.Reset();
        GameManager.Instance.myPlanet.CustomizeModeOn();

        // The moon info panel shows only when the moon is owned.
        if (PlayerInfo.Instance.myData.moon_IsHave)
            moonInfo.gameObject.SetActive(true);
        else
            moonInfo.gameObject.SetActive(false);

        if (backgroundStar)
            backgroundStar.SetActive(true);
    }

    // 스코어 씬에서 메인 화면으로 가기
    public void ScoreSceneToGoHome()
    {
        // Refreshes the best time first, since GameOver may have just saved a new one.
        CheckTimeobj();
        AudioManager.PlayButtonClick();

        // Fades the score screen out while the menu fades in after 0.5 s; neither blocks input.
        scoreSceneCanvasGroup.DOFade(0, 0.2f).OnComplete(() =>
        {
            scoreSceneObj.SetActive(false);
        });

        AudioManager.Instance.bgmSource.volume = 0.6f;
        backAction = QuitASK;

        // The menu is active at alpha 0 before its fade starts.
        mainObj.SetActive(true);
        mainGroup.alpha = 0f;
        mainGroup.DOFade(1f, 0.2f).SetUpdate(true).SetDelay(0.5f);

        // Hides the moon and its tail only when the moon is owned.
        if (PlayerInfo.Instance.myData.moon_IsHave)
        {
            GameManager.Instance.myPlanet.myMoon.gameObject.SetActive(false);
            GameManager.Instance.myPlanet.myMoon.TailObj.SetActive(false);
        }

        GameManager.Instance.myPlanet.CustomizeModeOff();
        GameManager.Instance.myPlanet.Reset();
        GameManager.Instance.myPlanet.HpBarClose();

        // 행성과 달을 끔
        GameManager.Instance.myPlanet.modelObj.SetActive(false);
        GameManager.Instance.myPlanet.weaponTrans.gameObject.SetActive(false);

        if (backgroundStar)
            backgroundStar.SetActive(true);

        // May open the rate popup when returning home.
        RequestRateUS();
    }

    public void SwipeUp()
    {
        // Sends the stored pointer event as a pointer-up to end a swipe.
        swipeRotate.OnPointerUp(swipeRotate.eventDataTemp);
    }

    /// <summary>
    /// 게임이 끝났을 때 동작을 실행 호출 함수
    /// </summary>
    public void GameOver(bool isClear = false)
    {
        // Ends play: banner off, Escape goes home, music drops to 0.1, objects cleared, the score
        // is reported and an interstitial shown; then it fills and fades in the score screen.
        ADSManager.Instance.LineBannerOff();
        // Escape on the score screen goes to the main menu.
        backAction = ScoreSceneToGoHome;

        scrollTouchObj.SetActive(false);
        // BGM is lowered while the score screen shows; the return methods raise the source volume
        // to 0.6.
        BGMManager.Instance.masterVolume = 0.1f;
        Application.targetFrameRate = 45;

        // Returns pooled objects and destroys leftovers before the score screen appears.
        ObjectPoolManager.Instance.AllDisable();
        GameManager.Instance.DestroyObjDestroy();
        SocialPlatformManager.Instance.ScoreReport();
        ADSManager.Instance.ShowInterstitial();

        // Clear time is handled only for a cleared round after the unique boss has been killed.
        if (PlayerInfo.Instance.myData.killUniqueBoss && isClear)
        {
            float tempTime1 = GameManager.Instance.nowGameTime;

            // A stored time of 0 means no best time yet, so the first clear is always saved and
            // reported; after that, only faster times replace it.
            if (PlayerInfo.Instance.myData.myClearTime == 0)
            {
                PlayerInfo.Instance.myData.myClearTime = tempTime1;
                SocialPlatformManager.Instance.ScoreTimeReport();
                Debug.Log("들어옴?");
            }
            else if (tempTime1 < PlayerInfo.Instance.myData.myClearTime)
            {
                // A faster clear overwrites the best time and is reported.
                PlayerInfo.Instance.myData.myClearTime = tempTime1;
                SocialPlatformManager.Instance.ScoreTimeReport();
                Debug.Log("들어옴?");
            }

            // The time shown here is this round's time, not the best time.
            scoreTimeObj.SetActive(true);

            // Clears the shared builder before building the string.
            sb.Length = 0;
            // Example: 75.437 s gives minute 1; after %= 60 the rest is 15.437, seconds is 15,
            // subtracting 15 leaves 0.437, and times 100 gives 43.
            int minute = (int)(tempTime1 / 60f);
            tempTime1 %= 60;
            int seconds = (int)(tempTime1);
            tempTime1 -= (int)(tempTime1 % 60f);
            // Despite the name, this holds hundredths of a second (0 to 99), so "D2" fits.
            int milliseconds = (int)(tempTime1 * 100f);

            // Builds mm:ss.hh, for example "01:15.43".
            sb.Append(minute.ToString("D2"));
            sb.Append(":");
            sb.Append(seconds.ToString("D2"));
            sb.Append(".");
            sb.Append(milliseconds.ToString("D2"));

            scoreTimeText.text = sb.ToString();
        }
        else
        {
            scoreTimeObj.SetActive(false);
        }

        // 점수 저장후 순위 체크
        int myRank = PlayerInfo.Instance.SaveScore();

        // SaveScore returns the index of the new score's rank row, or -1 when it did not place;
        // only the matching row of ranksText and scoresText is enabled.
        if (myRank != -1)
        {
            // Rows that are not highlighted are disabled and Reset, which clears any blinking left
            // from an earlier game.
            for (int i = 0; i < ranksText.Length; i++)
            {
                if (myRank == i)
                {
                    ranksText[i].enabled = true;
                    scoresText[i].enabled = true;
                }
                else
                {
                    ranksText[i].enabled = false;
                    ranksText[i].Reset();
                    scoresText[i].enabled = false;
                    scoresText[i].Reset();
                }
            }

        }
        else
        {
            // No rank this time, so every row is disabled and reset.
            for (int i = 0; i < ranksText.Length; i++)
            {
                ranksText[i].enabled = false;
                ranksText[i].Reset();
                scoresText[i].enabled = false;
                scoresText[i].Reset();
            }
        }

        // Hides the HUD and shows the score screen; both are null-checked.
        if (mainGameObj)
            mainGameObj.SetActive(false);

        if (scoreSceneObj)
            scoreSceneObj.SetActive(true);

        if (backgroundStar)
            backgroundStar.SetActive(true);

        // Shows the double-coin badge if the coin doubler was bought, otherwise the other badge.
        if (PlayerInfo.Instance.myData.isBuyCoin2Multi)
        {
            if (doubleCoinObj)
                doubleCoinObj.SetActive(true);
            if (notDoubleCoinObj)
                notDoubleCoinObj.SetActive(false);
        }
        else
        {
            if (doubleCoinObj)
                doubleCoinObj.SetActive(false);
            if (notDoubleCoinObj)
                notDoubleCoinObj.SetActive(true);
        }

        // Resets the ad-reward buttons to the unclaimed state for this round.
        if (coinGotBtnObj)
            coinGotBtnObj.SetActive(false);
        if (coinGetBtnObj)
            coinGetBtnObj.SetActive(true);

        // Fades the score screen in from alpha 0 over 0.2 s, in scaled time.
        scoreSceneCanvasGroup.alpha = 0f;
        scoreSceneCanvasGroup.DOFade(1f, 0.2f);

        // 전체 하이스코어를 가져오기 보여주기
        for (int i = 0; i < highScoreTexts.Length; i++)
        {
            // Pads each score to five digits, for example 420 becomes "00420".
            highScoreTexts[i].text = PlayerInfo.Instance.myData.highScore[i].ToString("D5");
        }

        // The score text counts up from 0 in ScoreIncrease.
        myScoreText.text = "0";
        StartCoroutine(ScoreIncrease());

        // Random reward multiplier: values up to 0.6 give x2 (60%), up to 0.85 give x3 (25%), and
        // the rest give x4 (15%); each tier has its own text colour.
        int mult = 0;
        float rand = UnityEngine.Random.value;

        if (rand <= 0.6f)
        {
            getX3X4Text.color = myColor.GetColor(75, 152, 57, 255);

            mult = 2;
        }
        else if (rand <= 0.85f)
        {
            getX3X4Text.color = myColor.GetColor(64, 104, 159, 255);

            mult = 3;
        }
        else
        {
            getX3X4Text.color = myColor.GetColor(104, 42, 140, 255);

            mult = 4;
        }

        getCoinText.text = PlayerInfo.Instance.roundGetCoin.ToString("N0");
        // Example: 150 round coins at x3 make getAdsCoin 450, shown as "450" with N0 grouping.
        getAdsCoin = PlayerInfo.Instance.roundGetCoin * mult;
        getCoinbtnText.text = getAdsCoin.ToString("N0");
        getX3X4Text.text = "x" + mult.ToString();

        // Hides the reward effect left over from a previous claim.
        if (getcoinEffectADSSuccess != null)
            getcoinEffectADSSuccess.SetActive(false);

        TouchBlockOff();
    }

    /// <summary>
    /// 인앱 광고 보여주기 호출 함수
    /// </summary>
    public void ShowAdsAndGetCoin()
    {
        // With no network the ad is not requested, and the call does nothing.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return;
        }

        // Starts the rewarded video; ShowAdsSuccessGetCoin pays out once the ad succeeds.
        ADSManager.Instance.ShowRewardVideo();
    }

    /// <summary>
    /// 광고 보고 나서 코인 얻기 호출 함수
    /// </summary>
    public void ShowAdsSuccessGetCoin()
    {
        // Runs the payout as a coroutine, so it can wait for the effect animation.
        StartCoroutine(ShowAdsSuccessGetCoinCorou());
    }

    private IEnumerator ShowAdsSuccessGetCoinCorou()
    {
        // With getAdsCoin at 0 nothing happens and the touch block is not raised.
        if (getAdsCoin != 0)
        {
            TouchBlockOn();

            // Waits one frame after blocking input before adding coins.
            yield return null;

            // Adds the multiplied reward, which LateUpdate then shows in the coin texts.
            PlayerInfo.Instance.AddCoin(getAdsCoin);

            AudioManager.Instance.PlaySFX("ui_ads_getcoin");

            if (coinGotBtnObj)
                coinGotBtnObj.SetActive(true);
            if (coinGetBtnObj)
                coinGetBtnObj.SetActive(false);

            if (getcoinEffectADSSuccess != null)
                getcoinEffectADSSuccess.SetActive(true);

            // The effect's Animator decides how long to wait; without one the effect is hidden at
            // once.
            Animator anim = getcoinEffectADSSuccess.GetComponent<Animator>();

            // After one frame, so the state has started, it loops until normalizedTime reaches 1,
            // the end of the first play of layer 0's current state.
            if (anim != null)
            {
                yield return null; // yield 를 사용해서 Coroutine 을 처리하고..
                while (true) // 애니메이션이 끝날 때 까지 기다리는 부분
                {
                    AnimatorStateInfo info = anim.GetCurrentAnimatorStateInfo(0);
                    if (info.normalizedTime >= 1f)
                        break; // while 문을 빠져 나온다 → 코루틴 처리 끝.
                    yield return null; // 다시 yield 해서 애니메이션 마저 처리해준다.
                }
            }
            // Hides the effect and unblocks input after the animation, or at once when there is no
            // Animator.
            if (getcoinEffectADSSuccess != null)
                getcoinEffectADSSuccess.SetActive(false);

            TouchBlockOff();
        }
    }

    private IEnumerator ScoreIncrease()
    {
        // Waits 0.2 s in real time before counting, so the wait ignores timeScale, but the count
        // itself uses scaled deltaTime.
        yield return new WaitForSecondsRealtime(0.2f);

        float totalTime = 0f;
        float duration = 1f;

        float totalIntervalTime = 0f;
        float intervalTime = 0.08f;

        // The score is read once, so changes after this point are not shown.
        int myScore = (int)PlayerInfo.Instance.score;
        myScoreText.text = "0";
        while (true)
        {
            totalIntervalTime += Time.deltaTime;

            totalTime += Time.deltaTime;
            // Counts from 0 to the score over 1 s; example: with score 1000, at 0.5 s it shows
            // "00500".
            float ratio = Mathf.Clamp01(totalTime / duration);
            int nowScore = (int)Mathf.Lerp(0, myScore, ratio);
            // Five-digit padding, like the high-score rows.
            myScoreText.text = nowScore.ToString("D5");
            if (ratio >= 1f)
            {
                break;
            }

            // Plays a tick every 0.08 s, carrying the extra time over; the loop ends once the full
            // score is shown.
            if (totalIntervalTime >= intervalTime)
            {
                totalIntervalTime -= intervalTime;
                AudioManager.Instance.PlaySFX("ui_score_increase");
            }


            yield return null;
        }
    }

    public void PauseToGoHome()
    {
        // Leaves a paused game for the main menu; Escape on the menu asks to quit.
        AudioManager.PlayButtonClick();
        backAction = QuitASK;


        mainGameObj.SetActive(false);
        // Calls GamePause again before clearing enemies and objects.
        GameManager.Instance.GamePause();

        // Removes all enemies, returns pooled objects and destroys leftovers.
        EnemySpawnManager.Instance.AllEnemyDisppear(true);
        ObjectPoolManager.Instance.AllDisable();
        GameManager.Instance.DestroyObjDestroy();

        mainObj.SetActive(true);
        mainGroup.alpha = 0f;
        mainGroup.DOFade(1f, 0.2f).SetUpdate(true).SetDelay(0.5f).OnComplete(() =>
        {
            pausePopupObj.SetActive(false);
        });

        ADSManager.Instance.LineBannerOff();

        IsPreviewOn = false;

        // Stops play in GameManager and on the planet, resets the planet, and hides the planet,
        // its weapons and the moon.
        GameManager.Instance.AutoRotateOff();
        GameManager.Instance.isGameStart = false;
        GameManager.Instance.myPlanet.GameOver();
        GameManager.Instance.myPlanet.CustomizeModeOff();
        GameManager.Instance.myPlanet.Reset();

        GameManager.Instance.myPlanet.HpBarClose();

        // 행성과 달을 끔
        GameManager.Instance.myPlanet.modelObj.SetActive(false);
        GameManager.Instance.myPlanet.weaponTrans.gameObject.SetActive(false);
        if (PlayerInfo.Instance.myData.moon_IsHave)
            GameManager.Instance.myPlanet.myMoon.gameObject.SetActive(false);
        GameManager.Instance.myPlanet.myMoon.TailObj.SetActive(false);

        if (backgroundStar)
            backgroundStar.SetActive(true);

        RequestRateUS();
    }

    /// <summary>
    /// 혈흔 스크린 호출 함수
    /// </summary>
    public void BloodScreenOn()
    {
        // Restarts the flash on every call: any running colour tween is killed and alpha starts at
        // 0 again.
        if (!bloodScreen.gameObject.activeSelf)
            bloodScreen.gameObject.SetActive(true);
        // Without DOKill, an older fade-out could finish and hide the overlay in the middle of a
        // new flash.
        bloodScreen.DOKill();

        // Red at alpha 0, up to 0.8 in 0.1 s, then back to 0 in 0.1 s, after which the overlay is
        // deactivated.
        bloodScreen.color = new Color(1f, 0f, 0f, 0f);
        bloodScreen.DOColor(new Color(1f, 0f, 0f, 0.8f), 0.1f).OnComplete(() =>
        {
            bloodScreen.DOColor(new Color(1f, 0f, 0f, 0f), 0.1f).OnComplete(() =>
            {
                bloodScreen.gameObject.SetActive(false);
            });
        });
    }

    public void TouchBlockOn()
    {
        // Does nothing if touchBlock is unassigned or already active.
        if (touchBlock != null && touchBlock.activeSelf == false)
            touchBlock.SetActive(true);
    }

    public void TouchBlockOff()
    {
        // Does nothing if touchBlock is unassigned or already inactive.
        if (touchBlock != null && touchBlock.activeSelf == true)
            touchBlock.SetActive(false);
    }

    /// <summary>
    /// Last values LateUpdate saw; each text is rewritten only on a frame where its value changed.
    /// </summary>
    private decimal prevCoin = 0;
    private int prevScore = 0;
    private int prevWaveKillNum = 0;

    private void LateUpdate()
    {
        // Updates both the HUD coin text and the score-screen coin text, each if assigned.
        if ((decimal)PlayerInfo.Instance.myData.coin != prevCoin)
        {
            if (coinText)
                coinText.text = PlayerInfo.Instance.myData.coin.ToString("N0");
            if (myCoinText)
                myCoinText.text = PlayerInfo.Instance.myData.coin.ToString("N0");
        }


        // scoreText is not null-checked, so it must be assigned.
        if ((int)PlayerInfo.Instance.score != prevScore)
        {
            scoreText.text = PlayerInfo.Instance.score.ToString();
        }

        // Kill counter as "n/70".
        if (EnemySpawnManager.Instance.dieEnemyCount != prevWaveKillNum)
        {
            waveKillCountText.text = EnemySpawnManager.Instance.dieEnemyCount + "/70";
        }

        // Saves the values for the next frame's check.
        prevScore = (int)PlayerInfo.Instance.score;
        prevCoin = (decimal)PlayerInfo.Instance.myData.coin;
        prevWaveKillNum = EnemySpawnManager.Instance.dieEnemyCount;
    }

    /// <summary>
    /// 모든 스크롤 오브젝트에게 업그레이드 체크함수를 호출해줌
    /// </summary>
    public void AllScrollObjectCheckCanBuy()
    {
        // Each ScrollObject rechecks its buy colour and whether it can be dragged.
        foreach (ScrollObject scrollObject in scrollobjects)
        {
            scrollObject.CheckCanBuyColor();
            scrollObject.RefreshCanDragDrop();
        }

        // 초기 호출 브러싱
        if (PlayerInfo.Instance.myData.moon_IsHave == false)
            moonInfo.gameObject.SetActive(false);
        else if (IsPreviewOn == false)
            moonInfo.gameObject.SetActive(true);
        else
            moonInfo.gameObject.SetActive(false);

        // Refreshes the planet's moon after the moon panel is updated.
        planet.RefreshMoon();
    }

    public void UpgradePlanet()
    {
        // Levels up first, then refreshes, so planetMaxHp already matches the new level when
        // shown.
        PlayerInfo.Instance.LevelUpPlanet();

        planet.RefreshPlanet();
        planetInfo.SetLevel((int)PlayerInfo.Instance.myData.planet_Level);
        planetInfo.SetSubText((int)planet.planetMaxHp);
    }

    public void UpgradeMoon()
    {
        // Same order as UpgradePlanet, for the moon's level and damage.
        PlayerInfo.Instance.LevelUpMoon();

        planet.RefreshMoon();
        moonInfo.SetLevel((int)PlayerInfo.Instance.myData.moon_Level);
        // Reads myMoon.attack without a null check, unlike the screen-entry code, so a moon with
        // its attack must exist here.
        moonInfo.SetSubText((int)planet.myMoon.attack.damage);
    }

    /// <summary>
    /// 일시정지 버튼 호출 함수, 다시누르면 재개
    /// </summary>
    public void GamePause()
    {
        AudioManager.PlayButtonClick();

        // GamePause toggles the pause, and isPaused is read afterwards to show or hide the popup.
        GameManager.Instance.GamePause();
        if (GameManager.Instance.isPaused == true)
        {
            // 정지
            pausePopupObj.SetActive(true);
        }
        else
        {
            // 재생
            pausePopupObj.SetActive(false);
        }
    }

    /// <summary>
    /// 웨이브 UI set
    /// </summary>
    /// <param name="waveNum"></param>
    public void SetWaveText(int waveNum)
    {
        // Shows the wave number as plain digits.
        waveText.text = waveNum.ToString();
    }


    #region InApp

    /// <summary>
    /// 장비구매 버튼 호출 함수
    /// </summary>
    public void ShowInappList()
    {
        // Switches the prepare screen from the upgrade list to the shop, blocking input until the
        // slide-in ends.
        AudioManager.PlayButtonClick();
        TouchBlockOn();

        // Updates the get and upgrade buttons for each turret before the shop becomes visible.
        TurretBuyUpgradeCheck();

        // 인앱
        upgradeCanvas.DOFade(0, 0.3f).OnComplete(() =>
        {
            upgradeCanvas.gameObject.SetActive(false);
        });

        // Shows the shop canvas at full alpha while the upgrade list fades out in 0.3 s.
        if (!inappCanvas.gameObject.activeSelf)
        {
            inappCanvas.gameObject.SetActive(true);
        }

        inappCanvas.alpha = 1f;

        // Scrolls the grid back to the top, places the panel 300 units down, and slides it up to 0
        // in 0.4 s; input unblocks when the slide ends.
        RectTransform useRect = inappCanvas.transform as RectTransform;
        inappGridTrans.anchoredPosition3D = Vector3.zero;
        useRect.anchoredPosition3D = new Vector3(0, -300, 0);
        useRect.DOAnchorPosY(0, 0.4f).OnComplete(() =>
        {
            TouchBlockOff();
        });

        // On the shop, only the back-to-upgrade button shows.
        btnGoMarket.SetActive(false);
        btnGoUpgrade.SetActive(true);
    }

    /// <summary>
    /// 업그레이드 버튼 호출 함수
    /// </summary>
    public void ShowUpgradeList()
    {
        AudioManager.PlayButtonClick();
        // 업그레이드
        TouchBlockOn();

        // Mirror of ShowInappList: the shop fades out while the upgrade list slides up from -300.
        inappCanvas.DOFade(0, 0.3f).OnComplete(() =>
        {
            inappCanvas.gameObject.SetActive(false);
        });

        if (!upgradeCanvas.gameObject.activeSelf)
        {
            upgradeCanvas.gameObject.SetActive(true);
        }

        upgradeCanvas.alpha = 1f;

        // Scrolls the upgrade grid to the top before the slide.
        RectTransform useRect = upgradeCanvas.transform as RectTransform;
        upgradeGridTrans.anchoredPosition3D = Vector3.zero;
        useRect.anchoredPosition3D = new Vector3(0, -300, 0);
        useRect.DOAnchorPosY(0, 0.4f).OnComplete(() =>
        {
            TouchBlockOff();
        });

        btnGoMarket.SetActive(true);
        btnGoUpgrade.SetActive(false);
    }

    /// <summary>
    /// 인앱 구매 시도 관련(?) 호출 함수
    /// </summary>
    public void BuyInAppItem_Package()
    {
        // Grants the laser with 10 level-ups and the drill with 5, by calling the normal buy and
        // level-up methods.
        PlayerInfo.Instance.BuyTurret(ETURRET.LASER);
        for (int i = 0; i < 10; i++)
        {
            PlayerInfo.Instance.LevelUp(ETURRET.LASER);
        }
        PlayerInfo.Instance.BuyTurret(ETURRET.DRILL);
        for (int i = 0; i < 5; i++)
        {
            PlayerInfo.Instance.LevelUp(ETURRET.DRILL);
        }
    }

    /// <summary>
    /// 코인 2배 구매 호출 함수(인앱)
    /// </summary>
    public void BuyCoin2Multi()
    {
        // Passes the purchase on to PlayerInfo without changing the UI.
        PlayerInfo.Instance.BuyCoin2Multi();
    }
    #endregion


    #region HIGH SCORES
    /// <summary>
    /// 씬 : 메인에서 하이스코어 보기 호출 함수
    /// </summary>
    public void MainToHighScores()
    {
        // Fades the menu out and the high-score page in after 0.3 s; Escape comes back to the
        // menu.
        AudioManager.PlayButtonClick();
        backAction = HighScoresToMain;

        TouchBlockOn();
        
        mainGroup.DOFade(0f, 0.2f).SetUpdate(true).OnComplete(() =>
        {
            mainObj.SetActive(false);
        });

        highScoresObj.SetActive(true);
        highScoresCanvas.alpha = 0f;
        highScoresCanvas.DOFade(1f, 0.2f).SetUpdate(true).SetDelay(0.3f).OnComplete(() =>
        {
            TouchBlockOff();
        });

        // 하이스코어 몇위까지 보여줄지 설정
        for (int i = 0; i < highScoreTexts2.Length; i++)
        {
            // Five-digit scores read from myData.highScore by index.
            highScoreTexts2[i].text = PlayerInfo.Instance.myData.highScore[i].ToString("D5");
        }
    }

    /// <summary>
    /// 씬 : 하이스코어에서 메인으로 가기 호출 함수
    /// </summary>
    public void HighScoresToMain()
    {
        // Refreshes the best time, then fades the high scores out and the menu in after 0.3 s,
        // with input blocked until then.
        CheckTimeobj();
        AudioManager.PlayButtonClick();
        backAction = QuitASK;

        TouchBlockOn();

        highScoresCanvas.DOFade(0f, 0.2f).SetUpdate(true).OnComplete(() =>
        {
            highScoresObj.SetActive(false);
        });

        mainObj.SetActive(true);
        mainGroup.alpha = 0f;
        mainGroup.DOFade(1f, 0.2f).SetUpdate(true).SetDelay(0.3f).OnComplete(() =>
        {
            TouchBlockOff();
        });
    }


    /// <summary>
    /// 하이스코어에서 크레딧으로 옮기기 호출 함수
    /// </summary>
    public void HighScoresToCredit()
    {
        // Swaps the high-score page for the credits after 0.4 s; Escape returns to the high
        // scores.
        AudioManager.PlayButtonClick();
        backAction = CreditToHighScores;

        TouchBlockOn();
        highScoresCanvas.DOFade(0f, 0.2f).SetUpdate(true).OnComplete(() =>
        {
            highScoresObj.SetActive(false);
        });

        creditObj.SetActive(true);
        creditObjCanvas.alpha = 0f;
        creditObjCanvas.DOFade(1f, 0.2f).SetUpdate(true).SetDelay(0.4f).OnComplete(() =>
        {
            TouchBlockOff();
        });
    }

    #endregion

    #region Button

    /// <summary>
    /// 씬 : 하이스코어에서 업그레이드로 가기 호출 함수 
    /// </summary>
    public void HighScoresToUpgrade()
    {
        // Same entry to the prepare screen as MainToUpgradeScene, starting from the high-score
        // page, but without the tutorial or popup checks.
        AudioManager.PlayButtonClick();
        backAction = UpgradeSceneToMain;

        TouchBlockOn();

        highScoresCanvas.DOFade(0f, 0.2f).SetUpdate(true).OnComplete(() =>
        {
            highScoresObj.SetActive(false);
        });

        // Stops any running camera tween before zooming in.
        Camera.main.transform.DOKill();

        Camera.main.transform.DOMoveY(cameraZoomPosY, 0.3f).SetUpdate(true).SetDelay(0.3f);
        Camera.main.DOOrthoSize(cameraZoomSize, 0.3f).SetUpdate(true).SetDelay(0.3f);

        // 준비 씬 오브젝트 꺼짐상태였으니까, activeTrue로 변경
        prepareSceneObj.SetActive(true);
        // 준비 씬 캔버스그룹알파값 0으로 변경
        prepareCanvasGroup.alpha = 0f;
        // 0.2초 alpha 0에서 1로 fade in

        prepareCanvasGroup.DOFade(1f, 0.2f).SetUpdate(true).SetDelay(0.5f).OnComplete(() =>
        {
            TouchBlockOff();
        });

        if (backButton != null)
            backButton.SetActive(false);

        // 업그레이드 화면에서는 마켓 버튼만 활성화
        btnGoMarket.SetActive(true);
        btnGoUpgrade.SetActive(false);

        if (!upgradeCanvas.gameObject.activeSelf)
        {
            upgradeCanvas.gameObject.SetActive(true);
            upgradeCanvas.alpha = 1f;
        }

        if (inappCanvas.gameObject.activeSelf)
            inappCanvas.gameObject.SetActive(false);

        // 행성과 달을 킴
        GameManager.Instance.myPlanet.modelObj.SetActive(true);
        // Shows the weapon mounts and turns customize mode on with the moon stopped, as the other
        // prepare-screen entries do.
        GameManager.Instance.myPlanet.weaponTrans.gameObject.SetActive(true);
        GameManager.Instance.myPlanet.CustomizeModeOn();
        GameManager.Instance.myPlanet.MoonStop();
        if (PlayerInfo.Instance.myData.moon_IsHave)
            GameManager.Instance.myPlanet.myMoon.gameObject.SetActive(true);
        GameManager.Instance.myPlanet.myMoon.TailObj.SetActive(false);

        // 마지막에 갔던 화면의 행성의 HP표시
        planetInfo.SetLevel((int)PlayerInfo.Instance.myData.planet_Level);
        // Refreshes the planet and moon data before showing max HP and moon damage.
        moonInfo.SetLevel((int)PlayerInfo.Instance.myData.moon_Level);
        // RefreshPlanet runs before planetMaxHp is read.
        planet.RefreshPlanet();
        planetInfo.SetLevel((int)PlayerInfo.Instance.myData.planet_Level);
        planetInfo.SetSubText((int)planet.planetMaxHp);
        planet.RefreshMoon();
        moonInfo.SetLevel((int)PlayerInfo.Instance.myData.moon_Level);
        if (planet.myMoon && planet.myMoon.attack)
            moonInfo.SetSubText((int)planet.myMoon.attack.damage);

        // Updates buy colours and the moon panel.
        AllScrollObjectCheckCanBuy();
    }

    /// <summary>
    /// 씬 : 크레딧에서 하이스코어로 가기 호출 함수
    /// </summary>
    public void CreditToHighScores()
    {
        // Fades the credits out and the high scores in after 0.4 s; Escape then goes to the menu.
        AudioManager.PlayButtonClick();
        backAction = HighScoresToMain;

        TouchBlockOn();

        creditObjCanvas.DOFade(0f, 0.2f).SetUpdate(true).OnComplete(() =>
        {
            creditObj.SetActive(false);
        });

        highScoresObj.SetActive(true);
        highScoresCanvas.alpha = 0f;
        highScoresCanvas.DOFade(1f, 0.2f).SetUpdate(true).SetDelay(0.4f).OnComplete(() =>
        {
            TouchBlockOff();
        });
    }

    /// <summary>
    /// 씬 : 크레딧에서 메인으로 가기
    /// </summary>
    public void CreditToMain()
    {
        // Refreshes the best time before the menu fades in after 0.4 s.
        CheckTimeobj();

        AudioManager.PlayButtonClick();
        backAction = QuitASK;

        TouchBlockOn();

        creditObjCanvas.DOFade(0f, 0.2f).SetUpdate(true).OnComplete(() =>
        {
            creditObj.SetActive(false);
        });

        mainObj.SetActive(true);
        mainGroup.alpha = 0f;
        mainGroup.DOFade(1f, 0.2f).SetUpdate(true).SetDelay(0.4f).OnComplete(() =>
        {
            TouchBlockOff();
        });
    }
    #endregion

    private void RequestRateUS()
    {
        // Shows the rate popup only when PlayerInfo allows it, then records it as seen.
        if (PlayerInfo.Instance.canWatchRatePopup)
        {
            if (ratePopupObj)
                ratePopupObj.SetActive(true);
            PlayerInfo.Instance.WatchedRatePopup();
        }
    }

    /// <summary>
    /// 씬 : 큰별 보스 처치 직후에 별점 주기 호출 함수
    /// </summary>
    public void OpenRate()
    {
        // Opens the app's store page through Application.OpenURL.
        Application.OpenURL("market://details?id=com.example.turretz");
    }

    /// <summary>
    /// 씬 : 큰별 보스 처치 직후에 별점 주기> 아니오 클릭 시 호출 함수
    /// </summary>
    public void RateNo()
    {
        // Closes the rate popup without recording a rating.
        AudioManager.PlayButtonClick();
        if (ratePopupObj)
            ratePopupObj.SetActive(false);
    }

    public void OpenFacebook()
    {
        // Opens the external Facebook page with Application.OpenURL.
        Application.OpenURL("https://facebook.com/examplestudio");
    }

    public void InappLoadingBlockOn()
    {
        // Null-checked, because IapManager may call it through the callback set in Awake.
        if (loadingBlockObj)
            loadingBlockObj.SetActive(true);
    }

    public void InappLoadingBlockOff()
    {
        if (loadingBlockObj)
            loadingBlockObj.SetActive(false);
    }

    public void InAppBuyCoinX2()
    {
        // Passes the purchase to IapManager; InAppBuyCoinSuccess updates the buttons from the
        // saved flag.
        IapManager.Instance.BuyCoinx2();
    }

    public void InAppBuyCoinSuccess()
    {
        // Shows "bought" when isBuyCoin2Multi is set and "buy" otherwise; Start also calls this to
        // sync the buttons.
        if (PlayerInfo.Instance.myData.isBuyCoin2Multi)
        {
            if (buyCoinObj)
                buyCoinObj.SetActive(false);
            if (boughtCoinObj)
                boughtCoinObj.SetActive(true);
        }
        else
        {
            if (buyCoinObj)
                buyCoinObj.SetActive(true);
            if (boughtCoinObj)
                boughtCoinObj.SetActive(false);
        }
    }

    public void InAppUpgradeTurret(ETURRET turrType)
    {
        // Passes the turret type to IapManager.
        IapManager.Instance.BuyUpgradeTurret(turrType);
    }

    public void InAppBuyTurret(ETURRET turrType)
    {
        IapManager.Instance.BuyGetTurret(turrType);
    }

    public void InAppBuyPackageLevel2()
    {
        IapManager.Instance.BuyPackageLevel2();
    }

    public void InAppBuyPackageLevel3()
    {
        IapManager.Instance.BuyPackageLevel3();
    }

    public void InAppHelperRefresh()
    {
        // Refreshes each InAppBuyHelper in the serialized list.
        foreach (InAppBuyHelper temp in inappBuyHelper)
        {
            temp.Refresh();
        }
    }

    public void CheckPlayButtonCanPress()
    {
        // Play is allowed only while at least one turret is placed on the planet.
        if (GameManager.Instance.myPlanet.GetTurretObjectCount() > 0)
        {
            PlayButtonOn();
        }
        else
        {
            PlayButtonOff();
        }
    }

    public void PlayButtonOff()
    {
        playButton.enabled = false;
        // The disabled Button ignores clicks, and the grey-brown tint shows that state.
        playButtonImage.color = myColor.GetColor(64, 57, 56, 255);
    }

    public void PlayButtonOn()
    {
        playButton.enabled = true;
        // Re-enables the button and sets its red tint.
        playButtonImage.color = myColor.GetColor(136, 42, 35, 255);
    }

    public void Restore()
    {
        AudioManager.PlayButtonClick();
        // Asks IapManager to restore earlier purchases.
        IapManager.Instance.RestoreCheck();
    }

    public void BuyNOADS()
    {
        IapManager.Instance.BuyNoADS();
    }

    public void NoADSActive()
    {
        // Hides the no-ads button and turns the banner off only when the purchase is recorded;
        // otherwise it changes nothing.
        if (PlayerInfo.Instance.myData.isRemoveAds)
        {
            noADSButtonObj.SetActive(false);
            ADSManager.Instance.LineBannerOff();
        }
    }

    public void TurretBuyUpgradeCheck()
    {
        #region 무기 업그레이드 여부 판단식
        // 소팅
        if (PlayerInfo.Instance.myData.guideSingle_IsHave)
        {
            // For each turret, an owned one shows its upgrade button and an unowned one shows its
            // get button; every object is null-checked.
            if (getGuidedSingle)
                getGuidedSingle.SetActive(false);
            if (upgradeGuidedSingle)
                upgradeGuidedSingle.SetActive(true);
        }
        else
        {
            if (getGuidedSingle)
                getGuidedSingle.SetActive(true);
            if (upgradeGuidedSingle)
                upgradeGuidedSingle.SetActive(false);
        }
        if (PlayerInfo.Instance.myData.guideMultiple_IsHave)
        {
            if (getGuidedMulti)
                getGuidedMulti.SetActive(false);
            if (upgradeGuidedMulti)
                upgradeGuidedMulti.SetActive(true);
        }
        else
        {
            if (getGuidedMulti)
                getGuidedMulti.SetActive(true);
            if (upgradeGuidedMulti)
                upgradeGuidedMulti.SetActive(false);
        }
        // The slow turret uses myData.iceSlow_IsHave.
        if (PlayerInfo.Instance.myData.iceSlow_IsHave)
        {
            if (getSlow)
                getSlow.SetActive(false);
            if (upgradeSlow)
                upgradeSlow.SetActive(true);
        }
        else
        {
            if (getSlow)
                getSlow.SetActive(true);
            if (upgradeSlow)
                upgradeSlow.SetActive(false);
        }
        if (PlayerInfo.Instance.myData.drill_IsHave)
        {
            if (getDrill)
                getDrill.SetActive(false);
            if (upgradeDrill)
                upgradeDrill.SetActive(true);
        }
        else
        {
            if (getDrill)
                getDrill.SetActive(true);
            if (upgradeDrill)
                upgradeDrill.SetActive(false);
        }
        if (PlayerInfo.Instance.myData.flyTrap_IsHave)
        {
            if (getFlyTrap)
                getFlyTrap.SetActive(false);
            if (upgradeFlyTrap)
                upgradeFlyTrap.SetActive(true);
        }
        else
        {
            if (getFlyTrap)
                getFlyTrap.SetActive(true);
            if (upgradeFlyTrap)
                upgradeFlyTrap.SetActive(false);
        }
        if (PlayerInfo.Instance.myData.airExplo_IsHave)
        {
            if (getAirExplosion)
                getAirExplosion.SetActive(false);
            if (upgradeAirExplosion)
                upgradeAirExplosion.SetActive(true);
        }
        else
        {
            if (getAirExplosion)
                getAirExplosion.SetActive(true);
            if (upgradeAirExplosion)
                upgradeAirExplosion.SetActive(false);
        }
        if (PlayerInfo.Instance.myData.airDot_IsHave)
        {
            if (getAirDot)
                getAirDot.SetActive(false);
            if (upgradeAirDot)
                upgradeAirDot.SetActive(true);
        }
        else
        {
            if (getAirDot)
                getAirDot.SetActive(true);
            if (upgradeAirDot)
                upgradeAirDot.SetActive(false);
        }
        if (PlayerInfo.Instance.myData.crowdControl_IsHave)
        {
            if (getCrowdControl)
                getCrowdControl.SetActive(false);
            if (upgradeCrowdControl)
                upgradeCrowdControl.SetActive(true);
        }
        else
        {
            if (getCrowdControl)
                getCrowdControl.SetActive(true);
            if (upgradeCrowdControl)
                upgradeCrowdControl.SetActive(false);
        }
        if (PlayerInfo.Instance.myData.gravity_IsHave)
        {
            if (getGravity)
                getGravity.SetActive(false);
            if (upgradeGravity)
                upgradeGravity.SetActive(true);
        }
        else
        {
            if (getGravity)
                getGravity.SetActive(true);
            if (upgradeGravity)
                upgradeGravity.SetActive(false);
        }
        // The ghost buttons use myData.pass_IsHave.
        if (PlayerInfo.Instance.myData.pass_IsHave)
        {
            if (getGhost)
                getGhost.SetActive(false);
            if (upgradeGhost)
                upgradeGhost.SetActive(true);
        }
        else
        {
            if (getGhost)
                getGhost.SetActive(true);
            if (upgradeGhost)
                upgradeGhost.SetActive(false);
        }
        if (PlayerInfo.Instance.myData.smite_IsHave)
        {
            if (getSmite)
                getSmite.SetActive(false);
            if (upgradeSmite)
                upgradeSmite.SetActive(true);
        }
        else
        {
            if (getSmite)
                getSmite.SetActive(true);
            if (upgradeSmite)
                upgradeSmite.SetActive(false);
        }
        if (PlayerInfo.Instance.myData.airbomb_IsHave)
        {
            if (getAirBomb)
                getAirBomb.SetActive(false);
            if (upgradeAirBomb)
                upgradeAirBomb.SetActive(true);
        }
        else
        {
            if (getAirBomb)
                getAirBomb.SetActive(true);
            if (upgradeAirBomb)
                upgradeAirBomb.SetActive(false);
        }
        #endregion

    }

    public void ShowLeaderBoard()
    {
        // Asks SocialPlatformManager to open the leaderboard.
        SocialPlatformManager.Instance.ShowLeaderBoard();
    }

    public void SoundOn()
    {
        // Saves the setting and starts SFX; the click sound plays except on the very first call,
        // so the call from Awake stays silent.
        PlayerInfo.Instance.SoundOn();
        if (soundOn)
            soundOn.SetActive(false);
        if (soundOff)
            soundOff.SetActive(true);

        AudioManager.Instance.SFXStart();
        // soundFirst starts true, so only the first SoundOn is silent; any SoundOff clears it
        // first.
        if (!soundFirst)
            AudioManager.PlayButtonClick();
        else
            soundFirst = false;
    }

    /// <summary>
    /// True until the first SoundOn or SoundOff runs.
    /// </summary>
    private bool soundFirst = true;

    public void SoundOff()
    {
        // Cleared so the next SoundOn plays its click.
        soundFirst = false;
        PlayerInfo.Instance.SoundOff();
        if (soundOn)
            soundOn.SetActive(true);
        if (soundOff)
            soundOff.SetActive(false);

        AudioManager.Instance.SFXStop();
    }

    public void MusicOn()
    {
        PlayerInfo.Instance.MusicOn();
        if (musicOn)
            musicOn.SetActive(false);
        if (musicOff)
            musicOff.SetActive(true);

        // Resumes paused BGM if possible; when UnPauseBGM returns false, "bgm2" is started
        // instead, and the volume is 0.6 in both cases.
        if (BGMManager.Instance.UnPauseBGM() == true)
        {
        }
        else
        {
            BGMManager.Instance.PlayBGM("bgm2");
        }
        // Sets the master volume to 0.6 after resuming or starting.
        BGMManager.Instance.masterVolume = 0.6f;
    }

    public void MusicOff()
    {
        PlayerInfo.Instance.MusicOff();
        if (musicOn)
            musicOn.SetActive(true);
        if (musicOff)
            musicOff.SetActive(false);

        // Pauses rather than stops, so MusicOn can resume from the same spot.
        BGMManager.Instance.PauseBGM();
    }

    private void CheckTimeobj()
    {
        // Shows the best time only after the unique boss has been killed; otherwise the holder is
        // hidden.
        if (PlayerInfo.Instance.myData.killUniqueBoss)
        {
            sb.Length = 0;

            mainTimeObject.SetActive(true);

            // Uses the saved best time; if it is still 0, this shows "00:00.00".
            float tempTime1 = PlayerInfo.Instance.myData.myClearTime;

            int minute = (int)(tempTime1 / 60f);
            tempTime1 %= 60;
            int seconds = (int)(tempTime1);
            // After %= 60 the rest is under 60, so this removes the whole seconds and leaves the
            // fraction; example: 125.5 gives "02:05.50".
            tempTime1 -= (int)(tempTime1 % 60f);
            int milliseconds = (int)(tempTime1 * 100f);

            sb.Append(minute.ToString("D2"));
            sb.Append(":");
            sb.Append(seconds.ToString("D2"));
            sb.Append(".");
            sb.Append(milliseconds.ToString("D2"));

            mainTimeText.text = sb.ToString();
        }
        else
        {
            mainTimeObject.SetActive(false);
        }
    }
}
