// The battle's jobs: background, spawning, turrets and their effects, the planet, bosses, HUD, pause and swipe.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class BattleTests
{
    const float Dt = 1f / 45f;

    static EnemySpawnManager Esm { get { return EnemySpawnManager.Instance; } }
    static GameManager Gm { get { return GameManager.Instance; } }
    static PlayerInfo Info { get { return PlayerInfo.Instance; } }

    static void Clean()
    {
        Assert.Empty(Engine.Exceptions);
    }

    // A battle past the first play, through the shop's Play, with the given turrets on slots 0, 2, 4.
    // A high planet level keeps the planet alive past the first wave of arrivals (about 9 s).
    static void Battle(int planetLevel, params ETURRET[] turrets)
    {
        Game.Start();
        Info.FirstPlayOver();
        Info.myData.planet_Level = planetLevel;
        for (int i = 0; i < turrets.Length; i++)
            Gm.myPlanet.PlaceTurret(i * 2, turrets[i]);
        Game.Do("send UIManager MainToUpgradeScene", "wait 1", "send UIManager GameStart", "wait 1");
    }

    static List<Enemy> Enemies()
    {
        return Engine.AllObjects.Where(g => g.activeInHierarchy && g.GetComponent<Enemy>() != null && !g.GetComponent<EnemyHealth>().isPreview)
            .Select(g => g.GetComponent<Enemy>()).ToList();
    }

    static List<Enemy> OfType(EENEMYTYPE type)
    {
        return Enemies().Where(e => e.myEnemyType == type).ToList();
    }

    static void Kill(Enemy e)
    {
        e.enemyHealth.HurtDamage(e.enemyHealth.hp);
    }

    static bool RunUntil(Func<bool> done, float seconds)
    {
        for (float t = 0f; t < seconds; t += Dt)
        {
            if (done())
                return true;
            Engine.Frame(Dt);
        }
        return done();
    }

    // An enemy of the battle moved to a spot, with hp enough to take bullets without dying.
    static Enemy Plant(float x, float y, float hp = 1000f)
    {
        Enemy e = OfType(EENEMYTYPE.TYPE_01).OrderByDescending(en => en.gameObject.transform.position.magnitude).First();
        e.gameObject.transform.position = new Vector3(x, y, 0f);
        e.enemyHealth.hp = hp;
        return e;
    }

    static Vector3 Pos(Component c)
    {
        return c.gameObject.transform.position;
    }

    static decimal Coin { get { return (decimal)Info.myData.coin; } }

    // Background loop: pieces scroll left, the passed one jumps to x 150, in the order 01, 02, 03, 01.
    [Fact]
    public void BackgroundPiecesScrollAndWrapInTurn()
    {
        Game.Start();
        BackGroundLoop bg = Game.Obj("BackGroundLoop").GetComponent<BackGroundLoop>();
        Transform[] pieces = { bg.obj01, bg.obj02, bg.obj03 };
        Game.Do("wait 1");
        Assert.Equal(30f - 0.35f, bg.obj01.localPosition.x, 0.02f);
        Assert.Equal(105f - 0.35f, bg.obj02.localPosition.x, 0.02f);
        Assert.Equal(170f - 0.35f, bg.obj03.localPosition.x, 0.02f);

        bg.speed = 60f;
        List<string> wraps = new List<string>();
        float[] last = pieces.Select(p => p.localPosition.x).ToArray();
        for (int f = 0; f < 60 * 9 && wraps.Count < 4; f++)
        {
            Engine.Frame(1f / 60f);
            for (int i = 0; i < 3; i++)
            {
                float x = pieces[i].localPosition.x;
                if (x > last[i])
                {
                    Assert.Equal(150f, x);
                    Assert.True(last[i] < -49f);
                    wraps.Add(pieces[i].name);
                }
                else
                    Assert.Equal(last[i] - 1f, x, 3);
                last[i] = x;
            }
        }
        Assert.Equal(new[] { "obj01", "obj02", "obj03", "obj01" }, wraps);
        Clean();
    }

    // Battle start: the first play shows the boss intro and spawns only after it; the next battle spawns at once.
    [Fact]
    public void FirstPlayIntroThenSpawnsAndLaterBattleSpawnsAtOnce()
    {
        Game.Start();
        Assert.True(Info.isFirstPlay);
        Gm.myPlanet.PlaceTurret(0, ETURRET.LASER);
        Game.Do("send UIManager MainToUpgradeScene", "wait 1", "send UIManager GameStart", "wait 1");
        Assert.True(Gm.isGameStart);
        Assert.Equal(1, (int)Gm.WaveNum);
        Assert.True(Game.Shown("firstPlayBoss"));
        Assert.False(Game.Shown("scrollTouchObj"));
        Assert.False(Info.isFirstPlay);
        Game.Do("wait 1.5");
        Assert.Empty(Enemies());
        Assert.DoesNotContain(Engine.AllObjects, g => g.name == "Bullet(Clone)" && g.activeInHierarchy);

        Assert.True(RunUntil(() => !Game.Shown("firstPlayBoss"), 2f));
        Game.Do("wait 1");
        Assert.NotEmpty(Enemies());
        Assert.True(Game.Shown("scrollTouchObj"));
        Assert.True(Game.Shown("hpBarObj"));
        Assert.Contains(Engine.AllObjects, g => g.name == "Bullet(Clone)" && g.activeInHierarchy);
        Assert.Equal(100f, (float)Scene.Get(Gm.myPlanet, "hp"));

        Game.Do("send UIManager GamePause", "send UIManager PauseToGoHome", "wait 1",
            "send UIManager MainToUpgradeScene", "wait 1", "send UIManager GameStart", "wait 1.5");
        Assert.False(Game.Shown("firstPlayBoss"));
        Assert.NotEmpty(Enemies());
        Clean();
    }

    // Steady spawn: wave 1 puts an enemy on one of the 120 edge points every 0.15 s.
    [Fact]
    public void SteadySpawnUsesEdgePointsEvery015s()
    {
        Battle(1);
        List<Vector3> edge = (List<Vector3>)Scene.Get(Esm, "randomPos");
        Assert.Equal(120, edge.Count);
        HashSet<Enemy> seen = new HashSet<Enemy>(Enemies());
        List<float> times = new List<float>();
        for (int f = 0; f < 45 * 3; f++)
        {
            Engine.Frame(Dt);
            foreach (Enemy e in Enemies().Where(en => seen.Add(en)))
            {
                Assert.Contains(edge, p => (p - Pos(e)).magnitude < 1e-3f);
                times.Add(Time.time);
            }
        }
        Assert.InRange(times.Count, 15, 20);
        for (int i = 1; i < times.Count; i++)
            Assert.InRange(times[i] - times[i - 1], 0.15f - 1e-4f, 0.15f + 2 * Dt);
        Clean();
    }

    // Spawn patterns: at wave 2 a pattern shows its Warning, then spawns TYPE_04 enemies counted in patternEnemySpawnCount.
    [Fact]
    public void PatternWarnsThenSpawnsCountedType04()
    {
        Battle(1000);
        Gm.WaveNum = 2;
        Func<int> warnings = () => Engine.AllObjects.Count(g => g.name == "Warning(Clone)" && g.activeInHierarchy);
        Assert.True(RunUntil(() => warnings() > 0, 10f));
        Assert.Empty(OfType(EENEMYTYPE.TYPE_04));
        Assert.Equal(0, Esm.patternEnemySpawnCount);
        Assert.True(RunUntil(() => warnings() == 0, 1.6f));
        Game.Do("wait 0.5");
        Assert.NotEmpty(OfType(EENEMYTYPE.TYPE_04));
        Assert.Equal(OfType(EENEMYTYPE.TYPE_04).Count, Esm.patternEnemySpawnCount);
        Clean();
    }

    // Rotate pattern: each enemy turns 300-420 degrees over its 2 s turn, whatever the frame rate.
    [Fact]
    public void RotatePatternTurnsByTimeNotFrames()
    {
        Battle(1000);
        Esm.SendMessage("SpawnPatternRotateRandom");
        Assert.True(RunUntil(() => OfType(EENEMYTYPE.TYPE_04).Count > 0, 3f));
        Enemy e = OfType(EENEMYTYPE.TYPE_04)[0];
        Transform model = (Transform)Scene.Get(e, "modelTrans");
        float turned = 0f, z = model.eulerAngles.z;
        for (int i = 0; i < 5 * 90; i++)
        {
            e.gameObject.transform.position = new Vector3(3f, 5f, 0f);
            Engine.Frame(1f / 90f);
            turned += (model.eulerAngles.z - z + 540f) % 360f - 180f;
            z = model.eulerAngles.z;
        }
        Assert.InRange(Mathf.Abs(turned), 300f, 425f);
        Clean();
    }

    // Turret kill: a turret's bullet kills the enemy in its line, paying 30-49 coins (into roundGetCoin too) and 50 score.
    [Fact]
    public void TurretBulletKillPaysCoinAndScore()
    {
        Battle(1, ETURRET.LASER);
        decimal coin = Coin;
        Enemy target = Plant(0f, 6f, 10f);
        Assert.True(RunUntil(() => target.isDie, 2f));
        Assert.False(target.gameObject.activeSelf);
        int kills = Esm.dieEnemyCount;
        Assert.InRange(kills, 1, 2);
        Assert.InRange(Coin - coin, 30 * kills, 49 * kills);
        Assert.Equal(Coin - coin, Info.roundGetCoin);
        Assert.Equal(50 * kills, (int)Info.score);
        Assert.Contains(Engine.AllObjects, g => g.name == "DamageText(Clone)" && g.activeInHierarchy && g.GetComponent<UnityEngine.UI.Text>().text == "10");
        Assert.Contains(Engine.AllObjects, g => g.name == "CoinEffect(Clone)");
        Game.Do("wait 1");
        Assert.DoesNotContain(Engine.AllObjects, g => g.name == "CoinEffect(Clone)");
        Clean();
    }

    // Shove, slow and EMP: SHOVE pushes back, ICEROAD slows for 2 s, CROWDCONTROL drops an EMP that stops for 2 s.
    [Fact]
    public void ShoveSlowAndEmpBullets()
    {
        // Slot 0 fires up, slot 2 left, slot 4 down.
        Battle(1000, ETURRET.SHOVE, ETURRET.ICEROAD, ETURRET.CROWDCONTROL);

        Enemy shoved = Plant(0f, 6f);
        Assert.True(RunUntil(() => shoved.enemyHealth.hp < 1000f, 1f));
        float before = Pos(shoved).magnitude;
        Game.Do("wait 0.5");
        Assert.True(Pos(shoved).magnitude > before + 0.5f);

        Enemy slowed = Plant(-6f, 0f);
        Assert.True(RunUntil(() => slowed.enemyHealth.hp < 1000f, 1f));
        slowed.gameObject.transform.position = new Vector3(-5f, 4f, 0f);
        Assert.Equal(0.5f, (float)Scene.Get(slowed, "slowRatio"));
        Vector3 p = Pos(slowed);
        Game.Do("wait 1");
        float slowStep = (Pos(slowed) - p).magnitude;
        Game.Do("wait 1.2");
        Assert.Equal(1f, (float)Scene.Get(slowed, "slowRatio"));
        p = Pos(slowed);
        Game.Do("wait 1");
        Assert.InRange((Pos(slowed) - p).magnitude / slowStep, 1.8f, 2.3f);

        Enemy stopped = Plant(0f, -6f);
        Assert.True(RunUntil(() => (bool)Scene.Get(stopped, "isMovePause"), 1f));
        Assert.Contains(Engine.AllObjects, g => g.name == "EMP(Clone)" && g.activeInHierarchy);
        stopped.gameObject.transform.position = new Vector3(4f, -4f, 0f);
        Game.Do("wait 1.8");
        Assert.Equal(new Vector3(4f, -4f, 0f), Pos(stopped));
        Game.Do("wait 0.4");
        Assert.NotEqual(new Vector3(4f, -4f, 0f), Pos(stopped));

        // An EMP also stops a pattern enemy, and a shove that ends during the stun does not lift it.
        Enemy pattern = Plant(3f, 5f);
        pattern.StartMoveStraight(Vector3.down);
        pattern.Shove(Vector3.up);
        Game.Do("wait 0.1");
        pattern.Emp(2f);
        Game.Do("wait 0.6");
        Vector3 held = Pos(pattern);
        Game.Do("wait 1.2");
        Assert.Equal(held, Pos(pattern));
        Game.Do("wait 0.4");
        Assert.NotEqual(held, Pos(pattern));
        Clean();
    }

    // Planet hurt to game over: arrivals take hp and flash the blood screen; at 0 the score screen counts up and blinks the new rank.
    [Fact]
    public void PlanetFallsToScoreScreenWithRank()
    {
        Battle(1);
        Info.myData.highScore = new[] { 500, 40, 0, 0, 0 };
        Kill(Enemies()[0]);
        Kill(Enemies()[0]);
        bool blood = false, hurtInBattle = false;
        Assert.True(RunUntil(() =>
        {
            blood |= Game.Shown("bloodScreen");
            float hp = (float)Scene.Get(Gm.myPlanet, "hp");
            if (Gm.isGameStart && hp < 100f)
            {
                hurtInBattle = true;
                Assert.Equal(hp / 100f, Game.Obj("hpBarImage").GetComponent<UnityEngine.UI.Image>().fillAmount, 0.001f);
            }
            return Game.Shown("scoreSceneObj");
        }, 15f));
        Assert.True(blood && hurtInBattle);
        Assert.Equal(0f, (float)Scene.Get(Gm.myPlanet, "hp"));
        Assert.False(Gm.isGameStart);
        Assert.False(Game.Shown("mainGameObj"));
        Assert.False(Game.Shown("scoreTimeObj"));
        Assert.Equal(new[] { "00500", "00100", "00040", "00000", "00000" }, Enumerable.Range(0, 5).Select(i => Game.Text("highScoreTexts_" + i)));
        for (int i = 0; i < 5; i++)
        {
            Assert.Equal(i == 1, Game.Obj("ranksText_" + i).GetComponent<Percent.BlinkColorText>().enabled);
            Assert.Equal(i == 1, Game.Obj("highScoreTexts_" + i).GetComponent<Percent.BlinkColorText>().enabled);
        }
        Game.Do("wait 0.7");
        Assert.InRange(int.Parse(Game.Text("myScoreText")), 1, 99);
        Game.Do("wait 1");
        Assert.Equal("00100", Game.Text("myScoreText"));
        Assert.Empty(Enemies());
        // The back key no longer pauses the battle that has ended.
        Game.Do("key Escape");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Gm.isPaused);
        Clean();
    }

    // Boss: the 70th kill brings a boss from the EnemyBoss pool; its death opens wave 2 with the kill counter at 0.
    [Fact]
    public void SeventyKillsBringBossAndItsDeathTheNextWave()
    {
        Battle(1);
        Esm.dieEnemyCount = 69;
        Kill(OfType(EENEMYTYPE.TYPE_01)[0]);
        Game.Do("wait 0.1");
        Assert.Equal("70/70", Game.Text("waveKillCountText"));
        Enemy boss = Enemies().Single(e => e.isBoss);
        Assert.Equal("EnemyBoss(Clone)", boss.name);
        Kill(OfType(EENEMYTYPE.TYPE_01)[0]);
        Game.Do("wait 0.1");
        Assert.Equal(70, Esm.dieEnemyCount);
        Assert.Single(Enemies(), e => e.isBoss);

        Kill(boss);
        Game.Do("wait 0.1");
        Assert.Equal(2, (int)Gm.WaveNum);
        Assert.Equal("2", Game.Text("waveText"));
        Assert.Equal(0, Esm.dieEnemyCount);
        Assert.Equal("0/70", Game.Text("waveKillCountText"));
        Game.Do("wait 1");
        Assert.NotEmpty(Enemies());
        Clean();
    }

    static EnemyHealth UniqueBossArrives()
    {
        Gm.WaveNum = 20;
        Esm.dieEnemyCount = 69;
        Kill(OfType(EENEMYTYPE.TYPE_01)[0]);
        Game.Do("wait 0.1");
        Assert.True(Game.Shown("bossWarning"));
        Assert.Empty(OfType(EENEMYTYPE.TYPE_01));
        // Alive off screen through its warning, out of the top turret's reach, and then given its hp.
        Game.Do("wait 2.1");
        Enemy boss = Enemies().Single(e => e.isBoss);
        Assert.Equal("UniqueBoss(Clone)", boss.name);
        Assert.Equal(40000f, boss.enemyHealth.hp);
        Game.Do("wait 5.4");
        return boss.enemyHealth;
    }

    // Unique boss (wave 20): the first kill plays the first-clear scene back to the title; a later kill is a timed clear.
    [Fact]
    public void UniqueBossFirstClearThenTimedClear()
    {
        Battle(1000, ETURRET.NORMAL_SINGLE);
        EnemyHealth boss = UniqueBossArrives();
        boss.HurtDamage(boss.hp);
        Game.Do("wait 0.1");
        Assert.True(Info.myData.killUniqueBoss);
        Assert.True(Game.Shown("firstClearVictory"));
        Game.Do("wait 2");
        Assert.False(Game.Shown("firstClearVictory"));
        Assert.True(Game.Shown("firstClearText"));
        Assert.False(Gm.isGameStart);
        Assert.True(RunUntil(() => Game.Shown("mainObj"), 14f));
        Game.Do("wait 1");
        Assert.True(Game.Shown("firstClearPopup"));
        Assert.False(Game.Shown("mainGameObj"));
        Assert.Empty(Enemies());
        Assert.Equal(0f, Info.myData.myClearTime);
        // Back on the title asks to quit instead of pausing the ended battle.
        Game.Do("key Escape");
        Assert.Equal(1f, Time.timeScale);
        Assert.True(TheNextFlow.UnityPlugins.MobileNativePopups.IsOpen);
        Game.Do("dialog Yes");

        Game.Do("send UIManager FirstClearPopupClose", "send firstClearPopupObj SetActive false",
            "send UIManager MainToUpgradeScene", "wait 1", "send UIManager GameStart", "wait 1");
        boss = UniqueBossArrives();
        boss.HurtDamage(boss.hp);
        Game.Do("wait 0.1");
        Assert.True(Game.Shown("scoreSceneObj"));
        Assert.True(Game.Shown("scoreTimeObj"));
        Assert.Matches(new Regex(@"^00:0\d\.\d\d$"), Game.Text("scoreTimeText"));
        Assert.Equal(Gm.nowGameTime, Info.myData.myClearTime);
        Assert.False(Gm.isGameStart);
        Clean();
    }

    // HUD: coin, score, kill count and wave texts follow the battle; the clock shows only once the unique boss was killed.
    [Fact]
    public void HudTextsFollowTheBattle()
    {
        Battle(1);
        Assert.Equal(Coin.ToString("N0"), Game.Text("coinText"));
        Assert.Equal("1", Game.Text("waveText"));
        Assert.False(Game.Shown("mainGameTimeText"));
        Kill(Enemies()[0]);
        Game.Do("wait 0.1");
        Assert.Equal(Coin.ToString("N0"), Game.Text("coinText"));
        Assert.True(Coin > 7000m);
        Assert.Equal("50", Game.Text("scoreText"));
        Assert.Equal("1/70", Game.Text("waveKillCountText"));

        Info.myData.killUniqueBoss = true;
        Game.Do("send UIManager GamePause", "send UIManager PauseToGoHome", "wait 1",
            "send UIManager MainToUpgradeScene", "wait 1", "send UIManager GameStart", "wait 2");
        Assert.True(Game.Shown("mainGameTimeText"));
        Assert.Matches(new Regex(@"^00:02\.\d\d$"), Game.Text("mainGameTimeText"));
        Assert.Equal("0", Game.Text("scoreText"));
        Clean();
    }

    // Pause: Escape or the pause button stops the battle and shows the popup, again resumes; PauseToGoHome leaves for the title.
    [Fact]
    public void PauseResumeAndLeave()
    {
        Battle(1);
        Game.Do("key Escape");
        Assert.True(Game.Shown("pausePopupObj"));
        Assert.Equal(0f, Time.timeScale);
        Dictionary<Enemy, Vector3> at = Enemies().ToDictionary(e => e, e => Pos(e));
        Game.Do("wait 1");
        Assert.Equal(at.Count, Enemies().Count);
        Assert.All(at, kv => Assert.Equal(kv.Value, Pos(kv.Key)));
        Game.Do("key Escape");
        Assert.False(Game.Shown("pausePopupObj"));
        Assert.Equal(1f, Time.timeScale);
        Game.Do("wait 0.5");
        Assert.True(Enemies().Count > at.Count);

        Game.Do("send UIManager GamePause");
        Assert.True(Gm.isPaused);
        Game.Do("send UIManager PauseToGoHome", "wait 1");
        Assert.True(Game.Shown("mainObj"));
        Assert.False(Game.Shown("mainGameObj"));
        Assert.False(Game.Obj("pausePopupObj").activeSelf);
        Assert.False(Gm.isGameStart || Gm.isPaused);
        Assert.Equal(1f, Time.timeScale);
        Game.Do("wait 1");
        Assert.Empty(Enemies());
        Game.Do("key Escape");
        Assert.Equal(1f, Time.timeScale);
        Assert.True(TheNextFlow.UnityPlugins.MobileNativePopups.IsOpen);
        Game.Do("dialog Yes");
        Clean();
    }

    // Swipe: dragging the touch area turns the planet about z; after release a drag event turns nothing.
    [Fact]
    public void SwipeTurnsThePlanet()
    {
        Battle(1);
        Transform planet = Gm.myPlanet.transform;
        Game.Do("drag scrollTouchObj 100 0");
        Assert.Equal(330f, planet.eulerAngles.z, 2);
        SwipeRotate swipe = UIManager.Instance.swipeRotate;
        Assert.Null(swipe.eventDataTemp);
        PointerEventData e = new PointerEventData(null);
        e.delta = new Vector2(100f, 0f);
        swipe.OnDrag(e);
        Assert.Equal(330f, planet.eulerAngles.z, 2);
        Game.Do("drag scrollTouchObj -150 0");
        Assert.Equal(15f, planet.eulerAngles.z, 2);
        Clean();
    }

    // Spawn cap: the steady spawn waits while live enemies exceed 80 (wave 1) plus patternEnemySpawnCount.
    [Fact]
    public void SteadySpawnWaitsAboveTheCap()
    {
        Battle(1000);
        HashSet<EnemyHealth> live = (HashSet<EnemyHealth>)Scene.Get(Esm, "enemyHealthSet");
        Assert.True(RunUntil(() => live.Count > 80, 16f));
        Game.Do("wait 1");
        Assert.Equal(81, live.Count);
        Kill(Enemies()[0]);
        Kill(Enemies()[0]);
        Game.Do("wait 1");
        Assert.Equal(81, live.Count);
        Esm.patternEnemySpawnCount = 5;
        Game.Do("wait 1.5");
        Assert.Equal(86, live.Count);
        Clean();
    }

    // Pattern count: up per pattern enemy, down when one is killed, leaves the screen, reaches the planet or a boss clears the field.
    [Fact]
    public void PatternCountFollowsItsEnemies()
    {
        Battle(1000);
        Gm.WaveNum = 2;
        Func<bool> counted = () => Esm.patternEnemySpawnCount == OfType(EENEMYTYPE.TYPE_04).Count;
        Assert.True(RunUntil(() => { Assert.True(counted()); return Esm.patternEnemySpawnCount >= 3; }, 13f));
        Game.Do("wait 0.5");
        Assert.True(counted());
        List<Enemy> pattern = OfType(EENEMYTYPE.TYPE_04);
        int kills = Esm.dieEnemyCount;
        Kill(pattern[0]);
        Assert.True(counted());
        Assert.Equal(kills + 1, Esm.dieEnemyCount);
        // A pooled enemy may come back at once as a new spawn elsewhere, so "gone" means gone from its spot.
        Enemy leaving = pattern[1], landing = pattern[2];
        leaving.gameObject.transform.position = new Vector3(40f, 0f, 0f);
        Assert.True(RunUntil(() => !leaving.gameObject.activeSelf || Pos(leaving).x < 30f, 0.4f));
        Assert.True(counted());
        landing.gameObject.transform.position = Vector3.zero;
        Assert.True(RunUntil(() => !landing.gameObject.activeSelf || Pos(landing).magnitude > 1f, 0.1f));
        Assert.True(counted());
        Assert.Equal(kills + 1, Esm.dieEnemyCount);

        Esm.dieEnemyCount = 69;
        Kill(OfType(EENEMYTYPE.TYPE_01)[0]);
        Game.Do("wait 0.1");
        Assert.NotEmpty(OfType(EENEMYTYPE.TYPE_04));
        Kill(Enemies().Single(e => e.isBoss));
        Game.Do("wait 0.1");
        Assert.True(counted());
        Assert.Equal(2 + 1, (int)Gm.WaveNum);
        Clean();
    }

    // Hp by type: SetHp scales TYPE_02 x1.5, TYPE_03 x0.5, TYPE_04/05 x1.3; a boss has wave x 250, the unique boss wave x 2000.
    [Fact]
    public void HpScalesByTypeAndBossesByWave()
    {
        Battle(1);
        GameObject obj;
        Assert.True(ObjectPoolManager.TryGetNextObject("Enemy", new Vector3(0f, 20f, 0f), Quaternion.identity, out obj));
        Enemy e = obj.GetComponent<Enemy>();
        var table = new[] { (EENEMYTYPE.TYPE_01, 100f), (EENEMYTYPE.TYPE_02, 150f), (EENEMYTYPE.TYPE_03, 50f), (EENEMYTYPE.TYPE_04, 130f), (EENEMYTYPE.TYPE_05, 130f) };
        foreach ((EENEMYTYPE type, float hp) in table)
        {
            e.ChangeEnemyType(type);
            e.enemyHealth.SetHp(100f);
            Assert.Equal(hp, e.enemyHealth.maxHp, 3);
            Assert.Equal(hp, e.enemyHealth.hp, 3);
        }
        obj.SetActive(false);

        Gm.WaveNum = 3;
        Esm.SpawnBoss();
        Enemy boss = Enemies().Single(en => en.isBoss);
        Assert.Equal(750f, boss.enemyHealth.maxHp);
        Kill(boss);
        Game.Do("wait 0.1");
        Gm.WaveNum = 20;
        Esm.SpawnBoss();
        Game.Do("wait 2.1");
        Assert.Equal(40000f, Enemies().Single(en => en.isBoss).enemyHealth.maxHp);
        Clean();
    }

    // Coin and score by wave (wave 1 is the turret-kill test): +50% coins per wave past 1, score 50 x scoreDiameter x wave,
    // coins doubled by the doubler; a boss pays 1500-2299 x wave coins and 2500 x wave score.
    [Theory]
    [InlineData(3, false, false, 2f, 60, 98, 2, 300)]
    [InlineData(1, true, false, 1f, 60, 98, 2, 50)]
    [InlineData(2, false, true, 1f, 3000, 4598, 2, 5000)]
    public void KillPaysByWave(int wave, bool doubler, bool boss, float scoreDiameter, int minCoin, int maxCoin, int step, int score)
    {
        Battle(1);
        Info.myData.isBuyCoin2Multi = doubler;
        Gm.WaveNum = wave;
        if (boss)
            Esm.SpawnBoss();
        Enemy e = Enemies().First(en => en.isBoss == boss);
        e.enemyHealth.scoreDiameter = scoreDiameter;
        decimal coin = Coin;
        Kill(e);
        decimal got = Coin - coin;
        Assert.InRange(got, minCoin, maxCoin);
        Assert.Equal(0m, got % step);
        Assert.Equal(got, Info.roundGetCoin);
        Assert.Equal(score, (int)Info.score);
        Clean();
    }

    // Clear time: the score screen shows MM:SS.xx; the best time is set on the first clear and replaced only by a faster one.
    [Theory]
    [InlineData(0f, 135.75f, 135.75f, "02:15.75", "02:15.75")]
    [InlineData(100f, 135.75f, 100f, "02:15.75", "01:40.00")]
    [InlineData(200f, 61.25f, 61.25f, "01:01.25", "01:01.25")]
    public void ClearTimeFormatAndBest(float best, float time, float kept, string shown, string title)
    {
        Battle(1);
        Info.myData.killUniqueBoss = true;
        Info.myData.myClearTime = best;
        Gm.nowGameTime = time;
        UIManager.Instance.GameOver(true);
        Assert.True(Game.Shown("scoreTimeObj"));
        Assert.Equal(shown, Game.Text("scoreTimeText"));
        Assert.Equal(kept, Info.myData.myClearTime);
        Game.Do("send UIManager ScoreSceneToGoHome", "wait 1");
        Assert.Equal(title, Game.Text("mainTimeText"));
        Clean();
    }
}
