/*
 * Fact tests for the rules under the job flows, from joystick limits and time formatting to ad
 * failures, achievement guards and shop refusals. Like JobTests, they build on GameTest's reset.
 * They set PlayerPrefs or static SDK flags before loading, then assert on the same recorded state.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The rules, branches and error paths that the jobs rest on, grouped by part.
/// </summary>
public class RuleTests : GameTest
{
    [Fact]
    public void Start_loads_the_level_signs_in_and_quits()
    {
        // Program.Main is expected to return 0, sign the local user in and leave no GameManager
        // instance behind.
        Assert.Equal(0, Program.Main());
        Assert.True(Social.localUser.authenticated);
        Assert.Null(GameManager.Instance);
    }

    [Fact]
    public void Joystick_limits_cancel_disable_and_inverted_aim()
    {
        // Setting is_aim_on before loading inverts the aim, so a drag to the left reads 270
        // degrees instead of the 90 seen in JobTests.
        PlayerPrefs.SetInt("is_aim_on", 1);
        LoadGame();
        var handle = Object.FindObjectOfType<HandlePanel>();
        var bg = Find("HandlePanel", "bg").GetComponent<RectTransform>();
        var circle = Find("HandlePanel", "circle").GetComponent<RectTransform>();
        float aim = 0, strength = 0;
        int ends = 0, starts = 0;
        handle.OnMoveInfo += (q, d) => { aim = q.eulerAngles.z; strength = d; };
        handle.OnMoveEnd += () => ends++;
        handle.OnMoveStart += () => starts++;

        Stick.OnPointerDown(At(0, 0));
        // A 200-unit drag is held at the limit: the background is dragged to -50, 150 short of the
        // finger, and strength caps at 1.
        Stick.OnDrag(At(-200, 0));
        Assert.Equal(180 + 90, aim, 3);
        Assert.Equal(-50, bg.anchoredPosition.x, 3);
        Assert.Equal(1f, strength, 3);

        // After CancelTouch, further dragging and the release are ignored: OnMoveEnd does not fire
        // and the background stays at -50.
        handle.CancelTouch();
        Stick.OnDrag(At(-300, 0));
        Stick.OnEndDrag(At(-300, 0));
        Assert.Equal(0, ends);
        Assert.Equal(-50, bg.anchoredPosition.x, 3);

        // Without a max distance, a 300-unit drag leaves the background at y 0 while the circle
        // sits at y 150.
        handle.haveMaxDistance = false;
        Stick.OnPointerDown(At(0, 0));
        Stick.OnDrag(At(0, 300));
        Assert.Equal(0, bg.anchoredPosition.y, 3);
        Assert.Equal(150, circle.anchoredPosition.y, 3);

        // A press on the disabled component adds no start, so the two counted come from the
        // earlier presses.
        handle.enabled = false;
        Stick.OnPointerDown(At(10, 10));
        Assert.Equal(2, starts);
    }

    [Fact]
    public void Overlay_time_text_tutorial_and_later_panels()
    {
        // Level 6 is loaded so the progress nodes and the tutorial UI can be checked beyond the
        // first level.
        PlayerPrefs.SetInt("real_level", 6);
        LoadGame();
        var panel = Object.FindObjectOfType<InLevelPanel>();
        var root = Find(panel.gameObject, "TimeTextRoot");
        // The label for 7.5 is expected as "07:50" even with de-DE as the current culture, which
        // is reset before the assertion.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        panel.SetTimeText(7.5f);
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Assert.Equal("07:50", Text(root, "Time"));
        // At 3 seconds the root plays ShakeIn, and at 3.5 it returns to Idle.
        panel.SetTimeText(3f);
        Assert.Equal("TimeTextRoot@ShakeIn", State(root));
        panel.SetTimeText(3.5f);
        Assert.Equal("TimeTextRoot@Idle", State(root));
        // HideTime shows "BONUS LEVEL" with SpecialIn. Reborn restores "10:00", and with levelTime
        // set to 2, Reborn goes straight to ShakeIn.
        panel.HideTime();
        Assert.Equal("BONUS LEVEL", Text(root, "Time"));
        Assert.Equal("TimeTextRoot@SpecialIn", State(root));
        Game.Reborn();
        Assert.Equal("10:00", Text(root, "Time"));
        panel.SetTimeText(2f);
        Game.levelTime = 2f;
        Game.Reborn();
        Assert.Equal("TimeTextRoot@ShakeIn", State(root));

        // At level 6, node 2 is filled and node 3 marked current, and after a press HintLayer
        // stays hidden.
        Assert.True(Find(Find(panel.gameObject, "2"), "fill").activeSelf);
        Assert.True(Find(Find(panel.gameObject, "3"), "now").activeSelf);
        Press();
        Assert.False(Find(panel.gameObject, "HintLayer").activeSelf);
        // The tutorial UI hides the cloth and ranking buttons.
        panel.ShowTutorialUI();
        Assert.False(Find(panel.gameObject, "cloth").activeSelf);
        Assert.False(Find(panel.gameObject, "ranking").activeSelf);

        // A second load in the same run hides LogoLayer, which is why the base constructor
        // restores needShowLogo.
        LoadGame();
        Assert.False(Find(Object.FindObjectOfType<InLevelPanel>().gameObject, "LogoLayer").activeSelf);
    }

    [Fact]
    public void Clock_stops_on_pause_and_runs_again_on_reborn()
    {
        LoadGame();
        int reborns = 0;
        Game.OnLevelReborn += () => reborns++;
        Press();
        Engine.Run(2f);
        // Two paused seconds leave the clock at 8. Reborn fires OnLevelReborn once and resets the
        // clock, which then reads 9 after one more second.
        Game.PauseGame();
        Engine.Run(2f);
        Assert.Equal(8f, Game.mCurrentLeftTime, 1);
        Game.Reborn();
        Assert.Equal(1, reborns);
        Engine.Run(1f);
        Assert.Equal(9f, Game.mCurrentLeftTime, 1);
    }

    [Fact]
    public void Target_hits_by_tag_trigger_slow_motion_and_death()
    {
        LoadGame();
        var box = Find("Game", "box");
        // An Enemy collision costs no life, while Ball, Missile and PlayerBullet hits do.
        Collide(box, "Enemy");
        Assert.Equal(3, box.GetComponent<Target>().lifeNum);

        // A Ball trigger slows time to 0.2, and after 0.6 s the scale is back at 1.
        box.SendMessage("OnTriggerEnter2D", Tagged("Ball").GetComponent<Collider2D>());
        Assert.Equal(0.2f, Time.timeScale);
        Engine.Run(0.6f);
        Assert.Equal(1f, Time.timeScale);

        // The Missile hit brings coins to 7. With is_vibrate_on at 0, the PlayerBullet hit records
        // no taptic, so the count stays at 2.
        Collide(box, "Missile");
        Assert.Equal(7, Game.GetCurrentCoin());
        PlayerPrefs.SetInt("is_vibrate_on", 0);
        Collide(box, "PlayerBullet");
        Assert.Equal(2, MTApplication.taptics.Count);
        // The killing hit disables the collider, plays box@Open and stores the hitting tag, but no
        // SuccessText appears yet.
        Assert.False(box.GetComponent<Collider2D>().enabled);
        Assert.Equal("box@Open", State(box));
        Assert.Equal("PlayerBullet", Game.mLastHitBoxTag);
        Assert.Null(Object.FindObjectOfType<SuccessText>());
    }

    [Fact]
    public void Box_animation_events()
    {
        LoadGame();
        var box = Find("Game", "box");
        // SlowDown sets the scale to 0.1, BoxShake records four heavy taptics, EndShowCoinAni
        // restores 1 without another taptic, and StartShowCoinAni credits 50 coins.
        box.SendMessage("SlowDown");
        Assert.Equal(0.1f, Time.timeScale);
        Engine.Run(0.3f);
        box.SendMessage("BoxShake");
        Assert.Equal(4, MTApplication.taptics.Count(t => t == MTApplication.TapticImpactType.Heavy));
        box.SendMessage("SlowDown");
        box.SendMessage("EndShowCoinAni");
        Engine.Run(0.1f);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(4, MTApplication.taptics.Count);
        box.SendMessage("StartShowCoinAni");
        Assert.Equal(50, Game.GetCurrentCoin());
    }

    [Fact]
    public void Rabbit_emotions_death_and_ball_cannon()
    {
        LoadGame();
        var rabbit = Find("Game", "rabbit");
        var emotion = Find(rabbit, "emotion");
        // The emotion shows from the start, and the ball cannon's start and end toggle the rabbit
        // collider's isTrigger.
        Assert.True(emotion.activeSelf);
        Game.OnBallCannonStart();
        Assert.True(rabbit.GetComponent<Collider2D>().isTrigger);
        Game.OnBallCannonEnd();
        Assert.False(rabbit.GetComponent<Collider2D>().isTrigger);

        // A press switches the emotion to angryOut. A Ball kill plays target@Die and sadShow and
        // spawns target_die. After OpenAniFinish the rabbit is destroyed, yet no success panel
        // appears.
        Press();
        Assert.Equal("emotion@angryOut", State(emotion));
        Collide(rabbit, "Ball");
        Assert.Equal("target@Die", State(rabbit));
        Assert.Equal("emotion@sadShow", State(emotion));
        Assert.NotNull(GameObject.Find("target_die"));
        rabbit.SendMessage("OpenAniFinish");
        Engine.Step(0.02f);
        Assert.True(rabbit == null);
        Assert.Null(Object.FindObjectOfType<SuccessPanel>());
    }

    [Fact]
    public void Success_panel_ad_cancelled_or_not_ready()
    {
        LoadGame();
        FinishLevel();
        var panel = Object.FindObjectOfType<SuccessPanel>().gameObject;
        int coins = Game.GetCurrentCoin();
        // With the ad not watched, two clicks in a row log a single "cancel" reason, and X2 stays
        // visible.
        MTApplication.adWatched = false;
        Click(Find(panel, "X2"));
        Click(Find(panel, "X2"));
        Assert.Equal(new[] { "cancel" }, Events("rewardedVideo", "reason"));
        Assert.True(Find(panel, "X2").activeSelf);

        // After 0.6 s, a click with no ad ready logs "notready" and shows the fly tip, while the
        // coin total is unchanged.
        Engine.Run(0.6f);
        MTApplication.adReady = false;
        Click(Find(panel, "X2"));
        Assert.Equal(new[] { "cancel", "notready" }, Events("rewardedVideo", "reason"));
        Assert.Equal("No video available now", Text(Object.FindObjectOfType<FlyTipPanel>().gameObject, "text"));
        Assert.Equal(coins, Game.GetCurrentCoin());
    }

    [Fact]
    public void Settings_toggles_and_sdk_buttons()
    {
        // Sound starts muted from PlayerPrefs. Unmuting and then muting again means only the first
        // of the two Buy effects plays.
        PlayerPrefs.SetInt("is_sound_mute", 1);
        LoadGame();
        var setting = Object.FindObjectOfType<SettingUI>().gameObject;
        Assert.Equal("sound_off", Find(setting, "Sound").GetComponent<Image>().sprite.name);
        Click(Find(setting, "Sound"));
        SampleSound2D.PlayEffect("Buy");
        Click(Find(setting, "Sound"));
        SampleSound2D.PlayEffect("Buy");
        Assert.Single(Sounds(), "Buy");

        // Turning vibration off keeps the Light taptic from being recorded, and the Aim toggle
        // sets IsInvertAim.
        Click(Find(setting, "Vibrate"));
        GameApplication.Instance.TapticImpact(MTApplication.TapticImpactType.Light);
        Assert.Empty(MTApplication.taptics);
        Click(Find(setting, "Aim"));
        Assert.True(HandlePanel.IsInvertAim);

        // Two quick Rate clicks record one RateByUrl, and a third click after 0.6 s records
        // another, as the expected call list shows.
        Click(Find(setting, "Rate"));
        Click(Find(setting, "Rate"));
        Engine.Run(0.6f);
        Click(Find(setting, "Rate"));
        Click(Find(setting, "Share"));
        Click(Find(setting, "GameCenter"));
        Click(Find(setting, "NoAds"));
        Click(Find(setting, "Restore"));
        // Share also captures s_lastCSTexture. NoAds only issues IapBuy, so is_noads stays 0, and
        // ball:4 stays locked until ball_04 is listed as paid and Restore runs.
        Assert.Equal(new[] { "RateByUrl", "RateByUrl", "Share Can you knock them all down?", "IapBuy noads", "IapRestore" }, MTApplication.calls);
        Assert.NotNull(CandyUtils.s_lastCSTexture);
        Assert.Equal(1, Social.achievementsShown);
        Assert.Equal(0, PlayerPrefs.GetInt("is_noads", 0));
        Assert.Equal(GameManager.LockType.CoinLock, Game.GetItemLockState("ball:4"));

        MTApplication.paidProducts.Add("ball_04");
        Click(Find(setting, "Restore"));
        Assert.Equal(GameManager.LockType.Unlock, Game.GetItemLockState("ball:4"));
    }

    [Fact]
    public void Leaderboard_button_hidden_but_wired_where_unsupported()
    {
        // With leaderboard support off the button is inactive, yet invoking its onClick still
        // shows achievements.
        GameApplication.Instance.leaderboardSupported = false;
        LoadGame();
        var rank = Find("Canvas", "ranking");
        Assert.False(rank.activeSelf);
        Click(rank);
        Assert.Equal(1, Social.achievementsShown);
    }

    [Fact]
    public void Achievements_retried_while_signed_out_once_only_and_mapped_on_android()
    {
        PlayerPrefs.SetInt("real_level", 28);
        var achievement = GameAchievement.Instance;
        // Before the step that signs in, CheckAchievement and SubmitTopScore report nothing.
        achievement.CheckAchievement();
        achievement.SubmitTopScore();
        Assert.Empty(Social.reports);

        Engine.Step(0.02f);
        // On Android the Reach10 report uses GPGS_ACHIEVEMENT_ID_REACH10, a repeated check at
        // level 28 does not report again, and levels 31 and 178 add nothing.
        Application.platform = RuntimePlatform.Android;
        achievement.CheckAchievement();
        achievement.CheckAchievement();
        Assert.Equal(new[] { "progress GPGS_ACHIEVEMENT_ID_REACH10 100" }, Social.reports);
        PlayerPrefs.SetInt("real_level", 31);
        achievement.CheckAchievement();
        Assert.Single(Social.reports);
        PlayerPrefs.SetInt("real_level", 178);
        achievement.CheckAchievement();
        Assert.Single(Social.reports);

        // With leaderboard support off, level 58 neither reports an achievement nor submits a
        // score.
        GameApplication.Instance.leaderboardSupported = false;
        PlayerPrefs.SetInt("real_level", 58);
        achievement.CheckAchievement();
        achievement.SubmitTopScore();
        Assert.Single(Social.reports);
    }

    [Fact]
    public void Shop_too_few_coins_and_a_paid_purchase()
    {
        LoadGame();
        // With 99 coins, one short of the 100 price, the price board keeps both the coins and the
        // lock, shows "Not enough coins", and the tip is gone after 2 s.
        Game.AddCoin(99, false);
        Click(Find("Canvas", "cloth"));
        var items = Object.FindObjectsOfType<LockItem>().Select(i => i.gameObject).ToArray();
        Click(Find(items[1], "priceboard"));
        Assert.Equal(99, Game.GetCurrentCoin());
        Assert.Equal(GameManager.LockType.CoinLock, Game.GetItemLockState("ball:2"));
        Assert.Equal("Not enough coins", Text(Object.FindObjectOfType<FlyTipPanel>().gameObject, "text"));
        Engine.Run(2f);
        Assert.Null(Object.FindObjectOfType<FlyTipPanel>());

        // Once ball_04 is listed as paid, clicking the fourth item unlocks ball:4 and shows its
        // use board.
        MTApplication.paidProducts.Add("ball_04");
        Click(items[3]);
        Assert.Equal(GameManager.LockType.Unlock, Game.GetItemLockState("ball:4"));
        Assert.True(Find(items[3], "useboard").activeSelf);
    }
}
