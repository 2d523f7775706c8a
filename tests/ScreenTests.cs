// The title, shop, score, high-score and settings screens, driven through the host's commands.
using System;
using System.IO;
using System.Text.RegularExpressions;
using Ads;
using Store;
using TheNextFlow.UnityPlugins;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScreenTests
{
    /// <summary>
    /// Evaluated on each access, so after Game.Start rebuilds the scene it reads the save record of
    /// whatever PlayerInfo.Instance is at that moment, not one captured earlier.
    /// </summary>
    static MySaveData Data { get { return PlayerInfo.Instance.myData; } }

    /// <summary>
    /// Reads a member by name through Scene.Get and casts the result to T, so asking for the wrong
    /// type fails at the cast with an InvalidCastException instead of returning a default.
    /// </summary>
    static T Field<T>(object target, string field) { return (T)Scene.Get(target, field); }

    /// <summary>
    /// Reads a named field of the current UIManager, such as prepareCanvasGroup or playButton,
    /// which the tests reach by name rather than through a typed member.
    /// </summary>
    static T UI<T>(string field) { return Field<T>(UIManager.Instance, field); }

    /// <summary>
    /// Called last in every test, so an exception the engine recorded inside a handler fails the
    /// test even when all the visible checks passed.
    /// </summary>
    static void Clean() { Assert.Empty(Engine.Exceptions); }

    static string Info(string panel, string child)
    {
        // Game.Obj prefers an active object of that name, and Transform.Find with a plain name
        // looks only at direct children; a missing child gives null and the GetComponent call then
        // throws.
        return Game.Obj(panel).transform.Find(child).GetComponent<Text>().text;
    }

    static void CameraAt(float x, float y, float size)
    {
        // Position and orthographic size are compared to two decimal places. The shop framing is
        // (0, -2, 3.8), the title is (0, 0, 15) and the turret preview is (5, -2, 3.8).
        Transform t = UnityEngine.Camera.main.transform;
        Assert.Equal(x, t.position.x, 2);
        Assert.Equal(y, t.position.y, 2);
        Assert.Equal(size, UnityEngine.Camera.main.orthographicSize, 2);
    }

    // A fresh save, in the shop with the popup closed and the tutorial tapped through.
    static void Shop()
    {
        // Starts on a fresh temporary save folder, so coins begin at 7000 and every first-play
        // flag is set.
        Game.Start();
        // The order follows the first visit: wait out the one-second transition, close the first
        // popup, turn popupObj off, then step the tutorial through its three stages and switch it
        // off.
        Game.Do("send UIManager MainToUpgradeScene", "wait 1", "send UIManager PrepareScenePopupFirstClose", "send popupObj SetActive false",
            "send UIManager TutorialChangeFirstToSecond", "send UIManager TutorialChangeSecondToThird", "send UIManager TutorialOff");
    }

    static (int x, int y) At(string screen, string what)
    {
        // Regex.Escape makes the name match literally, and the signed groups accept negative
        // screen positions; only the first match is used. For example, "slot 0 at (360,1196)"
        // yields (360, 1196).
        Match m = Regex.Match(screen, Regex.Escape(what) + @" at \((-?\d+),(-?\d+)\)");
        // The assert message carries the name that was looked up, so a missing entry points
        // straight at the item or slot.
        Assert.True(m.Success, what);
        return (int.Parse(m.Groups[1].Value), int.Parse(m.Groups[2].Value));
    }

    // Drags a shop item onto a slot by the offset read off the screen.
    static void Place(ETURRET type, int slot)
    {
        // The screen is read once, so both positions come from the same frame.
        string s = Game.Screen(), item = "ScrollObject_" + type;
        var a = At(s, item);
        var b = At(s, "slot " + slot);
        // The drag offset is the slot position minus the item position. An item at (100,200) and
        // slot 0 at (360,1196) give "drag ScrollObject_LASER 260 996".
        Game.Do("drag " + item + " " + (b.x - a.x) + " " + (b.y - a.y));
    }

    static void KillOne()
    {
        // Takes the first match in Engine.AllObjects order; shop preview enemies are flagged
        // isPreview and are skipped, as are inactive ones.
        foreach (GameObject go in Engine.AllObjects)
        {
            EnemyHealth eh = go.GetComponent<EnemyHealth>();
            if (eh != null && go.activeInHierarchy && !eh.isPreview)
            {
                // A single 1,000,000-damage hit, after which the method returns, so only one enemy
                // is hurt per call.
                eh.HurtDamage(1000000f);
                return;
            }
        }
        // Reached only when no active battle enemy exists, for example when the wait before the
        // call was too short.
        Assert.Fail("no enemy");
    }

    // A battle (the first one plays the boss intro) that ends with the planet destroyed.
    static void ToScoreScreen(bool kill)
    {
        // Read before GameStart, so the wait below matches the state the battle began in: 4.5 s
        // with the boss intro, otherwise 1.5 s.
        bool first = PlayerInfo.Instance.isFirstPlay;
        // The shop is entered only when it is not already showing, so callers already in the shop,
        // or returning to it from the score screen, skip a second transition.
        if (!Game.Shown("prepareSceneObj"))
            Game.Do("send UIManager MainToUpgradeScene", "wait 1");
        Game.Do("send UIManager GameStart", first ? "wait 4.5" : "wait 1.5");
        if (kill)
            KillOne();
        // Ends the battle directly instead of waiting for the planet to fall; the score screen is
        // shown after the 1.5 s wait.
        GameManager.Instance.PlanetDestroyed();
        Game.Do("wait 1.5");
        Assert.True(Game.Shown("scoreSceneObj"));
    }

    static void PlayAndLeave()
    {
        // One short battle that is left through pause and go home without reaching the score
        // screen; used to count games played.
        Game.Do("send UIManager MainToUpgradeScene", "wait 1", "send UIManager GameStart", "wait 1",
            "send UIManager GamePause", "send UIManager PauseToGoHome", "wait 1");
    }

    // Job: title to shop (zoom, fade, first-play tutorial and one-time popup) and back.
    [Fact]
    public void TitleToShopWithTutorialAndPopup()
    {
        Game.Start();
        Game.Do("send UIManager MainToUpgradeScene");
        // During the transition the touch block is up and the shop canvas starts fully
        // transparent; both have changed after the one-second wait.
        Assert.True(Game.Shown("touchBlock"));
        Assert.Equal(0f, UI<CanvasGroup>("prepareCanvasGroup").alpha);
        Game.Do("wait 1");
        CameraAt(0f, -2f, 3.8f);
        Assert.Equal(1f, UI<CanvasGroup>("prepareCanvasGroup").alpha);
        Assert.False(Game.Shown("mainObj"));
        Assert.False(Game.Shown("touchBlock"));
        Assert.True(Game.Shown("tutorialFirst"));
        // Scrolling stays disabled while the first tutorial stage is on, and is enabled again only
        // after TutorialOff.
        Assert.False(UI<ScrollRect>("upgradeScrollRect").enabled);
        Assert.True(Game.Shown("firstPopup"));
        // The first popup is shown at 2.5 times scale.
        Assert.Equal(2.5f, Game.Obj("firstPopup").transform.localScale.x, 2);

        Game.Do("send UIManager PrepareScenePopupFirstClose", "wait 1");
        Assert.False(Game.Shown("firstPopup"));
        Assert.True(Game.Shown("secondPopup"));
        // Closing the first popup clears prepareSceneShow, which keeps popupObj hidden on the
        // later visit checked below.
        Assert.False(PlayerInfo.Instance.prepareSceneShow);
        Game.Do("send UIManager TutorialChangeFirstToSecond");
        Assert.True(Game.Shown("tutorialSecond"));
        Game.Do("send UIManager TutorialChangeSecondToThird");
        Assert.True(Game.Shown("tutorialThird"));
        // popupObj is turned off directly by command, the same step Shop() takes.
        Game.Do("send UIManager TutorialOff", "send popupObj SetActive false");
        Assert.False(Game.Shown("tutorialThird"));
        Assert.True(UI<ScrollRect>("upgradeScrollRect").enabled);

        Game.Do("send UIManager UpgradeSceneToMain", "wait 1");
        Assert.True(Game.Shown("mainObj"));
        Assert.Equal(1f, UI<CanvasGroup>("mainGroup").alpha);
        Assert.False(Game.Shown("prepareSceneObj"));
        CameraAt(0f, 0f, 15f);

        // Seen once: neither comes back.
        Game.Do("send UIManager MainToUpgradeScene", "wait 1");
        // The second visit shows neither the tutorial nor the popup, and scrolling is allowed
        // straight away.
        Assert.False(Game.Shown("tutorialFirst"));
        Assert.False(Game.Shown("popupObj"));
        Assert.True(UI<ScrollRect>("upgradeScrollRect").enabled);
        Clean();
    }

    // Job: tapping shop items opens the turret preview with its level and stat; back closes it.
    [Fact]
    public void TurretPreviewTexts()
    {
        Shop();
        // Taken once; the same PreviewManager is still checked after Escape, and its GameObject is
        // then inactive.
        PreviewManager pm = UIManager.Instance.previewManager;
        // Clicking an item both opens the preview and moves the camera to the preview framing.
        Game.Do("send ScrollObject_LASER OnPointerClick", "wait 1");
        CameraAt(5f, -2f, 3.8f);
        Assert.True(Game.Shown("turretInfoObj"));
        Assert.False(Game.Shown("planetInfo"));
        // Before buying, the preview already reports level 1 and an attack of 10.
        Assert.Equal("Lv. 1", pm.levelText.text);
        Assert.Equal("ATK", Game.Text("previewInfoBeforeText"));
        Assert.Equal("10", Game.Text("previewInfoText"));

        // Bought and upgraded while shown: the preview follows.
        Game.Do("send ScrollObject_LASER BuyOrUpgrade", "send ScrollObject_LASER BuyOrUpgrade");
        // The first BuyOrUpgrade buys at level 1 and the second raises it to level 2, and the
        // shown preview updates from 10 to 12 without being reopened.
        Assert.Equal("Lv. 2", pm.levelText.text);
        Assert.Equal("12", Game.Text("previewInfoText"));

        Game.Do("send ScrollObject_AIRBOMB OnPointerClick", "wait 1");
        Assert.Equal("Lv. 1", pm.levelText.text);
        Assert.Equal("COOLTIME", Game.Text("previewInfoBeforeText"));
        // Air bomb shows a cooldown stat instead of attack, formatted with one decimal place.
        Assert.Equal("15.0", Game.Text("previewInfoText"));

        // Escape in the preview returns to the shop framing and shows the planet panel again,
        // rather than leaving the shop.
        Game.Do("key Escape", "wait 1");
        CameraAt(0f, -2f, 3.8f);
        Assert.False(UIManager.Instance.IsPreviewOn);
        Assert.False(Game.Shown("turretInfoObj"));
        Assert.False(pm.gameObject.activeSelf);
        Assert.True(Game.Shown("planetInfo"));
        Assert.True(Game.Shown("prepareSceneObj"));
        Clean();
    }

    // Job: buy, upgrade and place a turret; Play is off until a turret is on a slot.
    [Fact]
    public void BuyUpgradeAndPlaceEnablesPlay()
    {
        Shop();
        Button play = UI<Button>("playButton");
        Assert.False(play.enabled);
        // With no turret placed, the disabled Play button is tinted grey (64, 57, 56).
        Assert.Equal(myColor.GetColor(64, 57, 56), UI<Image>("playButtonImage").color);

        Game.Do("send ScrollObject_LASER BuyOrUpgrade");
        // Buying costs 1000, so 7000 becomes 6000. The upgrade price is 500 times the level, so at
        // level 1 the price text reads "500".
        Assert.Equal(6000m, (decimal)Data.coin);
        Assert.True(Data.laser_IsHave);
        Assert.Equal("500", Info("ScrollObject_LASER", "priceText"));
        Game.Do("send ScrollObject_LASER BuyOrUpgrade");
        // After the 500 upgrade the level is 2, so the next price is 1000, shown with a thousands
        // separator as "1,000".
        Assert.Equal(5500m, (decimal)Data.coin);
        Assert.Equal(2, (int)Data.laser_Level);
        Assert.Equal("Lv. 2", Info("ScrollObject_LASER", "levelText"));
        Assert.Equal("1,000", Info("ScrollObject_LASER", "priceText"));

        // Not owned: neither draggable nor buyable without the coins.
        Place(ETURRET.SHOVE, 1);
        // Dragging an unowned turret leaves the slot empty and Play stays off.
        Assert.Equal(ETURRET.NONE, Data.turrets[1]);
        Assert.False(play.enabled);
        // 999 is one below the 1000 buy price, so the purchase is refused and the coins are left
        // unchanged.
        Data.coin = 999m;
        Game.Do("send ScrollObject_SHOVE BuyOrUpgrade");
        Assert.False(Data.shove_IsHave);
        Assert.Equal(999m, (decimal)Data.coin);

        Place(ETURRET.LASER, 0);
        Assert.Equal(ETURRET.LASER, Data.turrets[0]);
        // The screen lists the filled slot with its position and turret type.
        Assert.Contains("slot 0 at (360,1196) LASER", Game.Screen());
        Assert.True(play.enabled);
        // Once a turret is on a slot, Play is enabled and turns red (136, 42, 35).
        Assert.Equal(myColor.GetColor(136, 42, 35), UI<Image>("playButtonImage").color);
        Clean();
    }

    // Job: planet and moon upgrades charge coins and update their panels.
    [Fact]
    public void PlanetAndMoonUpgrade()
    {
        Shop();
        Game.Do("send UIManager UpgradePlanet");
        // Planet price is 1000 times the level: level 1 costs 1000, so 7000 becomes 6000.
        Assert.Equal(6000m, (decimal)Data.coin);
        Assert.Equal(2, (int)Data.planet_Level);
        Assert.Equal("Lv. 2", Info("planetInfo", "levelText"));
        Assert.Equal("120", Info("planetInfo", "subText"));

        Game.Do("send UIManager UpgradeMoon");
        // The first moon purchase costs 3000 (6000 to 3000) and also activates the moon object on
        // the planet.
        Assert.Equal(3000m, (decimal)Data.coin);
        Assert.True(Data.moon_IsHave);
        Assert.Equal(1, (int)Data.moon_Level);
        Assert.True(GameManager.Instance.myPlanet.myMoon.gameObject.activeSelf);
        Game.Do("send UIManager UpgradeMoon");
        // After that the moon price is 1000 times the level: level 1 costs 1000, so 3000 becomes
        // 2000.
        Assert.Equal(2000m, (decimal)Data.coin);
        Assert.Equal("Lv. 2", Info("moonInfo", "levelText"));
        Assert.Equal("30", Info("moonInfo", "subText"));

        // At level 2 both the planet and the moon cost 2000, so with 500 coins both upgrades are
        // refused and no levels change.
        Data.coin = 500m;
        Game.Do("send UIManager UpgradePlanet", "send UIManager UpgradeMoon");
        Assert.Equal(500m, (decimal)Data.coin);
        Assert.Equal(2, (int)Data.planet_Level);
        Assert.Equal(2, (int)Data.moon_Level);
        Clean();
    }

    // Job: the upgrade and in-app lists swap; the in-app items show get or upgrade by ownership.
    [Fact]
    public void UpgradeAndInAppListsSwap()
    {
        Shop();
        // Set directly in the save, so smite shows its upgrade entry while air bomb, not owned,
        // shows its get entry.
        Data.smite_IsHave = true;
        Game.Do("send UIManager ShowInappList", "wait 1");
        Assert.False(Game.Shown("upgradeCanvas"));
        Assert.True(Game.Shown("inappCanvas"));
        Assert.False(Game.Shown("btnGoMarket"));
        Assert.True(Game.Shown("btnGoUpgrade"));
        Assert.False(Game.Shown("touchBlock"));
        Assert.True(Game.Shown("upgradeSmite"));
        Assert.False(Game.Shown("getSmite"));
        Assert.True(Game.Shown("getAirBomb"));
        Assert.False(Game.Shown("upgradeAirBomb"));

        Game.Do("send UIManager ShowUpgradeList", "wait 1");
        Assert.True(Game.Shown("upgradeCanvas"));
        Assert.False(Game.Shown("inappCanvas"));
        Assert.True(Game.Shown("btnGoMarket"));
        Assert.False(Game.Shown("btnGoUpgrade"));

        // Left on the in-app list, the shop opens again on the upgrade list.
        Game.Do("send UIManager ShowInappList", "wait 1", "send UIManager UpgradeSceneToMain", "wait 1", "send UIManager MainToUpgradeScene", "wait 1");
        Assert.True(Game.Shown("upgradeCanvas"));
        Assert.False(Game.Shown("inappCanvas"));
        // So does the shop entered from the high scores.
        Game.Do("send UIManager ShowInappList", "wait 1", "send UIManager UpgradeSceneToMain", "wait 1", "send UIManager MainToHighScores", "wait 1", "send UIManager HighScoresToUpgrade", "wait 1");
        // Entered from the high scores, the upgrade canvas is fully visible as well.
        Assert.Equal(1f, UI<CanvasGroup>("upgradeCanvas").alpha);
        Clean();
    }

    // Job: in-app purchases: refused by the unpaid store, granted when paid, restored when owned.
    [Fact]
    public void InAppPurchaseRefusedUnpaidGrantedPaid()
    {
        Shop();
        Game.Do("send UIManager ShowInappList", "wait 1");
        // Each request raises the loading block; with the store not paid, the block is gone after
        // one second and nothing is granted.
        foreach (string buy in new[] { "InAppBuyTurret GUIDED_SINGLE", "BuyNOADS", "InAppBuyCoinX2", "Restore" })
        {
            Game.Do("send UIManager " + buy);
            Assert.True(Game.Shown("loadingBlockObj"));
            Game.Do("wait 1");
            Assert.False(Game.Shown("loadingBlockObj"));
        }
        Assert.False(Data.guideSingle_IsHave || Data.isRemoveAds || Data.isBuyCoin2Multi);
        Assert.True(Game.Shown("getGuidedSingle"));
        Assert.True(Game.Shown("buyCoinObj"));
        // The refused purchases leave the starting 7000 coins untouched.
        Assert.Equal(7000m, (decimal)Data.coin);

        // From here the store reports payments as succeeding, so the same three requests are
        // granted.
        StoreService.Paid = true;
        Game.Do("send UIManager InAppBuyTurret GUIDED_SINGLE", "wait 1", "send UIManager BuyNOADS", "wait 1", "send UIManager InAppBuyCoinX2", "wait 1");
        Assert.True(Data.guideSingle_IsHave);
        Assert.True(Game.Shown("upgradeGuidedSingle"));
        Assert.False(Game.Shown("getGuidedSingle"));
        // The granted guided turret is owned at level 1, so its shop price is the 500 upgrade
        // price.
        Assert.Equal("500", Info("ScrollObject_GUIDED_SINGLE", "priceText"));
        Assert.True(Data.isRemoveAds);
        Assert.False(Game.Obj("noADSButtonObj").activeSelf);
        Assert.True(Data.isBuyCoin2Multi);
        Assert.True(Game.Shown("boughtCoinObj"));
        Assert.False(Game.Shown("buyCoinObj"));
        // The coin-doubling purchase switches the bought state on but adds no coins by itself.
        Assert.Equal(7000m, (decimal)Data.coin);

        // Lost locally: Restore brings back the non-consumables the store knows are owned.
        Data.isRemoveAds = false;
        // Both flags are cleared locally only, so Restore must take them from what the store
        // holds.
        Data.isBuyCoin2Multi = false;
        Game.Do("send UIManager Restore", "wait 1");
        Assert.True(Data.isRemoveAds);
        Assert.True(Data.isBuyCoin2Multi);
        Assert.False(Game.Shown("loadingBlockObj"));
        Clean();
    }

    // Job: from the score screen to the shop, and after another battle to the title.
    [Fact]
    public void ScoreScreenToShopAndToTitle()
    {
        Shop();
        Game.Do("send ScrollObject_LASER BuyOrUpgrade");
        Place(ETURRET.LASER, 0);
        ToScoreScreen(false);
        // On the score screen the main game object is hidden.
        Assert.False(Game.Shown("mainGameObj"));

        Game.Do("send UIManager ScoreSceneToGoPrepareScene", "wait 1.5");
        Assert.False(Game.Shown("scoreSceneObj"));
        Assert.True(Game.Shown("prepareSceneObj"));
        Assert.Equal(1f, UI<CanvasGroup>("prepareCanvasGroup").alpha);
        // Going back to the shop from the score screen restores the shop camera, planet panel and
        // model.
        CameraAt(0f, -2f, 3.8f);
        Assert.True(Game.Shown("planetInfo"));
        Assert.True(GameManager.Instance.myPlanet.modelObj.activeInHierarchy);
        // The placed laser survives the battle, so Play is enabled without placing it again.
        Assert.Contains("slot 0 at (360,1196) LASER", Game.Screen());
        Assert.True(UI<Button>("playButton").enabled);

        // The shop is already showing here, so ToScoreScreen starts the battle without entering it
        // again.
        ToScoreScreen(false);
        Game.Do("send UIManager ScoreSceneToGoHome", "wait 1");
        Assert.False(Game.Shown("scoreSceneObj"));
        Assert.True(Game.Shown("mainObj"));
        Assert.Equal(1f, UI<CanvasGroup>("mainGroup").alpha);
        // Going home from the score screen hides the planet model and returns to the title
        // framing.
        Assert.False(GameManager.Instance.myPlanet.modelObj.activeInHierarchy);
        CameraAt(0f, 0f, 15f);
        Clean();
    }

    // Job: a rewarded ad on the score screen pays the round's coins times the offered multiplier.
    [Fact]
    public void RewardedAdCoins()
    {
        Game.Start();
        // A kill is needed so the round earns coins.
        ToScoreScreen(true);
        decimal round = PlayerInfo.Instance.roundGetCoin, coin = Data.coin;
        // The round's coins fall between 30 and 49 here, under the fixed random seed set by
        // Game.Start.
        Assert.InRange(round, 30m, 49m);
        // Substring(1) drops the first character of a label such as "x3" and parses the
        // multiplier.
        int mult = int.Parse(Game.Text("getX3X4Text").Substring(1));
        Assert.InRange(mult, 2, 4);
        // The button shows round times the multiplier in N0 format; for example, 40 coins times 3
        // reads "120".
        Assert.Equal((round * mult).ToString("N0"), Game.Text("getCoinbtnText"));

        Engine.Reachability = NetworkReachability.NotReachable;
        Game.Do("send UIManager ShowAdsAndGetCoin", "wait 1");
        // Without network no rewarded ad is shown, the coins stay the same and the get button
        // stays visible.
        Assert.Equal(0, AdService.RewardedCount);
        Assert.Equal(coin, (decimal)Data.coin);
        Assert.True(Game.Shown("coinGetBtnObj"));

        Engine.Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Game.Do("send UIManager ShowAdsAndGetCoin", "wait 2");
        // With network the reward is paid after the ad, and the get button is swapped for the got
        // button.
        Assert.Equal(coin + round * mult, (decimal)Data.coin);
        Assert.True(Game.Shown("coinGotBtnObj"));
        Assert.False(Game.Shown("coinGetBtnObj"));
        Assert.False(Game.Shown("touchBlock"));
        Clean();
    }

    // Job: high scores, credits and back, to the title and to the shop.
    [Fact]
    public void HighScoresAndCredits()
    {
        Game.Start();
        // Set directly; each row is shown zero-padded to five digits, so 1234 reads "01234" and 0
        // reads "00000".
        Data.highScore = new[] { 1234, 50, 0, 0, 0 };
        Game.Do("send UIManager MainToHighScores", "wait 1");
        Assert.True(Game.Shown("highScoresObj"));
        Assert.False(Game.Shown("mainObj"));
        Assert.Equal("01234", Game.Text("highScoreTexts2_0"));
        Assert.Equal("00050", Game.Text("highScoreTexts2_1"));
        Assert.Equal("00000", Game.Text("highScoreTexts2_4"));

        Game.Do("send UIManager HighScoresToCredit", "wait 1");
        Assert.True(Game.Shown("creditObj"));
        Assert.False(Game.Shown("highScoresObj"));
        // Escape on the credits returns to the high scores, not to the title.
        Game.Do("key Escape", "wait 1");
        Assert.True(Game.Shown("highScoresObj"));
        Assert.False(Game.Shown("creditObj"));

        Game.Do("send UIManager HighScoresToCredit", "wait 1", "send UIManager CreditToMain", "wait 1");
        Assert.True(Game.Shown("mainObj"));
        Assert.False(Game.Shown("creditObj"));
        Assert.Equal(1f, UI<CanvasGroup>("mainGroup").alpha);

        // Escape on the high scores returns to the title.
        Game.Do("send UIManager MainToHighScores", "wait 1", "key Escape", "wait 1");
        Assert.True(Game.Shown("mainObj"));
        Assert.False(Game.Shown("highScoresObj"));

        Game.Do("send UIManager MainToHighScores", "wait 1", "send UIManager HighScoresToUpgrade", "wait 1");
        Assert.False(Game.Shown("highScoresObj"));
        Assert.True(Game.Shown("prepareSceneObj"));
        Assert.False(Game.Shown("touchBlock"));
        CameraAt(0f, -2f, 3.8f);
        // Escape in a shop entered from the high scores goes to the title.
        Game.Do("key Escape", "wait 1");
        Assert.True(Game.Shown("mainObj"));
        Assert.False(Game.Shown("prepareSceneObj"));
        Clean();
    }

    // Job: sound and music off are kept across a restart; the buttons and the audio follow.
    [Fact]
    public void SoundAndMusicTogglesKept()
    {
        Game.Start();
        Assert.True(AudioManager.Instance.bgmSource.isPlaying);
        Game.Do("send UIManager SoundOff", "send UIManager MusicOff");
        Assert.False(AudioManager.Instance.bgmSource.isPlaying);

        // The same save folder is reused, so the toggles must come back from what was written to
        // disk.
        Game.Start(Game.SaveDir);
        // The effects source is read by field name through Field.
        AudioSource sfx = Field<AudioSource>(AudioManager.Instance, "sfxSource");
        Assert.False(Data.isSoundOn || Data.isMusicOn);
        // The soundOn and musicOn objects are shown while the sound is off, and soundOff and
        // musicOff while it is on.
        Assert.True(Game.Shown("soundOn"));
        Assert.False(Game.Shown("soundOff"));
        Assert.True(Game.Shown("musicOn"));
        Assert.False(Game.Shown("musicOff"));
        Assert.True(sfx.mute);
        Assert.False(AudioManager.Instance.bgmSource.isPlaying);
        Game.Do("send UIManager MainToUpgradeScene", "wait 1");
        // No effect is recorded on the muted source, even though entering the shop involves taps.
        Assert.Empty(sfx.played);

        Game.Do("send UIManager SoundOn", "send UIManager MusicOn");
        Assert.False(sfx.mute);
        Assert.True(AudioManager.Instance.bgmSource.isPlaying);
        Assert.True(Game.Shown("soundOff"));
        Assert.True(Game.Shown("musicOff"));
        // Captured before Game.Start, which resets the engine and reloads the scene.
        bool clicked = sfx.played.Contains("ui_btn_click");
        Clean();
        Game.Start(Game.SaveDir);
        Assert.True(Data.isSoundOn && Data.isMusicOn);
        Assert.True(AudioManager.Instance.bgmSource.isPlaying);
        // The player's tap turning sound back on clicks, as every later toggle does.
        Assert.True(clicked);
        Clean();
    }

    // Job: leaderboard, rate and Facebook links, and the rate popup after the third game.
    [Fact]
    public void LeaderboardRateAndFacebook()
    {
        Game.Start();
        ToScoreScreen(true);
        Game.Do("send UIManager ScoreSceneToGoHome", "wait 1");
        int best = Data.highScore[0];
        Assert.True(best > 0);
        // The best score from this first battle is the only score posted to the leaderboard.
        Assert.Equal(new long[] { best }, Social.Scores["leaderboard_highscore"]);
        TextWriter stdout = Console.Out;
        StringWriter board = new StringWriter();
        // Console output is captured to read what ShowLeaderBoard prints; the finally block
        // restores the original writer even if the command throws.
        Console.SetOut(board);
        try
        {
            Game.Do("send UIManager ShowLeaderBoard");
        }
        finally
        {
            Console.SetOut(stdout);
        }
        Assert.Contains("leaderboard_highscore: " + best, board.ToString());

        Game.Do("send UIManager OpenRate", "send UIManager OpenFacebook");
        // Rate and the social link open their addresses in call order.
        Assert.Equal(new[] { "market://details?id=com.example.turretz", "https://facebook.com/examplestudio" }, Engine.OpenedUrls);

        Assert.False(Game.Shown("ratePopupObj"));
        // The first game was the battle above, so the popup is still hidden after the second game
        // and appears after the third.
        PlayAndLeave();
        Assert.False(Game.Shown("ratePopupObj"));
        PlayAndLeave();
        Assert.True(Game.Shown("ratePopupObj"));
        Game.Do("send UIManager RateNo");
        Assert.False(Game.Shown("ratePopupObj"));
        // After RateNo, a fourth game does not bring the popup back.
        PlayAndLeave();
        Assert.False(Game.Shown("ratePopupObj"));
        Clean();
    }

    // Job: the back key on the title asks before quitting.
    [Fact]
    public void BackKeyQuitDialog()
    {
        Game.Start();
        Game.Do("key Escape");
        Assert.True(MobileNativePopups.IsOpen);
        // In this dialog "Yes" keeps the game running and "No" quits, as the two checks that
        // follow show.
        Game.Do("dialog Yes");
        Assert.False(MobileNativePopups.IsOpen);
        Assert.False(Engine.QuitRequested);
        Assert.True(Game.Shown("mainObj"));
        Game.Do("key Escape", "dialog No");
        Assert.True(Engine.QuitRequested);
        Clean();
    }

    // Job: the debug reset wipes the save and reloads scene 0 with first-play values.
    [Fact]
    public void DebugResetWipesSave()
    {
        Shop();
        Game.Do("send ScrollObject_LASER BuyOrUpgrade", "send UIManager UpgradePlanet");
        Place(ETURRET.LASER, 0);
        UIManager before = UIManager.Instance;
        // The reset command is sent by its name as it stands. After 0.2 s a new UIManager exists,
        // which shows the scene was reloaded.
        Game.Do("send UIManager 초기화", "wait 0.2");
        Assert.NotSame(before, UIManager.Instance);
        Assert.True(Game.Shown("mainObj"));
        Assert.False(Game.Shown("prepareSceneObj"));
        CameraAt(0f, 0f, 15f);
        // The reloaded scene holds first-play values: 7000 target coins and all three first-play
        // flags set.
        Assert.Equal(7000m, PlayerInfo.Instance.targetCoin);
        Assert.True(PlayerInfo.Instance.isFirstPlay && PlayerInfo.Instance.showTutorials && PlayerInfo.Instance.prepareSceneShow);

        // Restarting on the same folder shows the reset also cleared what was saved on disk.
        Game.Start(Game.SaveDir);
        Assert.Equal(7000m, (decimal)Data.coin);
        Assert.All(Data.turrets, t => Assert.Equal(ETURRET.NONE, t));
        Assert.False(Data.laser_IsHave);
        Assert.Equal(1, (int)Data.planet_Level);
        Clean();
    }

    // Job: coin, turrets, levels and high scores survive a restart on the same save.
    [Fact]
    public void SaveKeptAcrossRuns()
    {
        Shop();
        Game.Do("send ScrollObject_LASER BuyOrUpgrade", "send ScrollObject_LASER BuyOrUpgrade", "send UIManager UpgradePlanet", "send UIManager UpgradeMoon");
        Place(ETURRET.LASER, 2);
        // The battle also records a high score, which is checked after the restart.
        ToScoreScreen(true);
        decimal coin = Data.coin;
        int best = Data.highScore[0];
        Assert.True(best > 0);

        Game.Start(Game.SaveDir);
        Assert.Equal(coin, (decimal)Data.coin);
        Assert.Equal(ETURRET.LASER, Data.turrets[2]);
        Assert.Equal(2, (int)Data.laser_Level);
        Assert.Equal(2, (int)Data.planet_Level);
        Assert.True(Data.moon_IsHave);
        Assert.Equal(new[] { best, 0, 0, 0, 0 }, Data.highScore);
        // After a saved game, none of the first-play flags come back on restart.
        Assert.False(PlayerInfo.Instance.isFirstPlay || PlayerInfo.Instance.showTutorials || PlayerInfo.Instance.prepareSceneShow);

        Game.Do("send UIManager MainToUpgradeScene", "wait 1");
        // The laser is redrawn on slot 2, and because a turret is placed, Play is enabled.
        Assert.Contains("slot 2 at (141,977) LASER", Game.Screen());
        Assert.Equal("Lv. 2", Info("ScrollObject_LASER", "levelText"));
        Assert.Equal("120", Info("planetInfo", "subText"));
        Assert.True(Game.Shown("moonInfo"));
        Assert.True(UI<Button>("playButton").enabled);
        Assert.False(Game.Shown("tutorialFirst") || Game.Shown("popupObj"));
        Clean();
    }

    // Rule: the top five stay sorted; a new score shifts rows down, ties stay below, too low is -1.
    [Fact]
    public void RankInsertion()
    {
        Game.Start();
        PlayerInfo p = PlayerInfo.Instance;
        // Trace: 450 sits below 500, so rank 1 and 100 drops out. 200 only ties the last row,
        // giving -1. A second 400 goes below the first one, giving rank 3. 600 tops the table at
        // rank 0. 0 gives -1.
        Data.highScore = new[] { 500, 400, 300, 200, 100 };
        (int score, int rank, int[] table)[] steps =
        {
            (450, 1, new[] { 500, 450, 400, 300, 200 }),
            (200, -1, new[] { 500, 450, 400, 300, 200 }),
            (400, 3, new[] { 500, 450, 400, 400, 300 }),
            (600, 0, new[] { 600, 500, 450, 400, 400 }),
            (0, -1, new[] { 600, 500, 450, 400, 400 }),
        };
        foreach (var s in steps)
        {
            p.score = s.score;
            Assert.Equal(s.rank, p.SaveScore());
            Assert.Equal(s.table, Data.highScore);
        }
        // The table written by SaveScore is what a restart reads back.
        Game.Start(Game.SaveDir);
        Assert.Equal(new[] { 600, 500, 450, 400, 400 }, Data.highScore);
        Clean();
    }

    // Rule: one price rule (buy 1000, upgrade 500 x level, planet 1000 x level, moon 3000 then 1000 x level).
    [Fact]
    public void Prices()
    {
        Game.Start();
        PlayerInfo p = PlayerInfo.Instance;
        Assert.Equal(1000m, p.GetTurretPrice(ETURRET.SHOVE));
        p.BuyTurret(ETURRET.SHOVE);
        // Once owned, the price is 500 times the level: level 1 costs 500, and after two LevelUp
        // calls level 3 costs 1500. Unowned AIRBOMB still costs 1000.
        Assert.Equal(500m, p.GetTurretPrice(ETURRET.SHOVE));
        p.LevelUp(ETURRET.SHOVE);
        p.LevelUp(ETURRET.SHOVE);
        Assert.Equal(1500m, p.GetTurretPrice(ETURRET.SHOVE));
        Assert.Equal(1000m, p.GetTurretPrice(ETURRET.AIRBOMB));

        Assert.Equal(1000m, p.GetPlanetPrice());
        Data.planet_Level = 4;
        // Planet level 4 costs 4000. The unowned moon costs 3000, and the owned moon at level 2
        // costs 2000.
        Assert.Equal(4000m, p.GetPlanetPrice());
        Assert.Equal(3000m, p.GetMoonPrice());
        Data.moon_IsHave = true;
        Data.moon_Level = 2;
        Assert.Equal(2000m, p.GetMoonPrice());

        // 7001 exceeds the 7000 held and is refused without any change. Exactly 7000 is allowed
        // and leaves both the coins and targetCoin at 0.
        Assert.False(p.UseCoin(7001m));
        Assert.Equal(7000m, (decimal)Data.coin);
        Assert.True(p.UseCoin(7000m));
        Assert.Equal(0m, (decimal)Data.coin);
        Assert.Equal(0m, p.targetCoin);
        Clean();
    }

    // Rule: with ads removed there is no banner in battle, no interstitial after it and no cross-promotion.
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void AdsFollowRemoval(bool removed)
    {
        Game.Start();
        Data.isRemoveAds = removed;
        // Saved and then restarted, so the removal flag is read at startup, as a real run would
        // read it.
        PlayerInfo.Instance.Save();
        Game.Start(Game.SaveDir);
        Game.Do("wait 0.1");
        // After 0.1 s, cross-promotion exists only when ads are not removed, and the no-ads button
        // follows the same rule.
        Assert.Equal(removed, CrossMarketingManager.Instance == null);
        Assert.Equal(!removed, Game.Obj("noADSButtonObj").activeSelf);

        Game.Do("send UIManager GameStart", "wait 4.5");
        // The 4.5 s wait covers the first battle's intro, after which the banner is visible only
        // when ads are not removed.
        Assert.Equal(!removed, AdService.BannerVisible);
        GameManager.Instance.PlanetDestroyed();
        Game.Do("wait 1");
        Assert.False(AdService.BannerVisible);
        // After the battle the banner is hidden in both cases, and one interstitial is shown only
        // when ads are not removed.
        Assert.Equal(removed ? 0 : 1, AdService.InterstitialCount);
        Clean();
    }

    // Rule: after a battle the back key acts on the screen shown and never leaves the game paused.
    [Theory]
    [InlineData("title")]
    [InlineData("score")]
    [InlineData("shop")]
    public void BackKeyAfterBattle(string screen)
    {
        Game.Start();
        if (screen == "title")
        {
            // After a battle left through pause, the title's back key still opens the quit dialog.
            PlayAndLeave();
            Game.Do("key Escape");
            Assert.True(MobileNativePopups.IsOpen);
        }
        else
        {
            ToScoreScreen(false);
            if (screen == "shop")
                Game.Do("send UIManager ScoreSceneToGoPrepareScene", "wait 1.5");
            // On the score screen or in a shop reached from it, Escape acts on that screen; from
            // the shop it leads to the title.
            Game.Do("key Escape", "wait 1");
            if (screen == "shop")
                Assert.True(Game.Shown("mainObj") && !Game.Shown("prepareSceneObj"));
        }
        // Whichever screen was shown, the game ends unpaused with the time scale back at 1.
        Assert.False(GameManager.Instance.isPaused);
        Assert.Equal(1f, Time.timeScale);
        Clean();
    }
}
