/*
 * Fact tests for whole player-facing flows on the Game scene. Each test loads the scene through
 * GameTest, drives input, collisions or button clicks, and advances the engine clock. It then
 * asserts on events, label text, animator states, coins, sounds and recorded SDK calls.
 * Parallelization is disabled because the tests share static engine state, and each relies on the
 * base constructor's reset.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One short test a job of JOBS.md, from the start's Game scene or the project's own prefab.
/// </summary>
public class JobTests : GameTest
{
    [Fact]
    public void Joystick_press_drag_release()
    {
        LoadGame();
        var handle = Object.FindObjectOfType<HandlePanel>();
        int starts = 0, ends = 0;
        Quaternion aim = default(Quaternion);
        float strength = -1;
        handle.OnMoveStart += () => starts++;
        handle.OnMoveEnd += () => ends++;
        handle.OnMoveInfo += (q, d) => { aim = q; strength = d; };

        // Pressing at (100, 100) moves the background to the press point, so its anchored x is
        // expected to equal the press x.
        Stick.OnPointerDown(At(100, 100));
        Assert.Equal(1, starts);
        Assert.Equal(100, Find("HandlePanel", "bg").GetComponent<RectTransform>().anchoredPosition.x);
        // A 75-unit drag to the right is expected to give strength 0.5 and an aim of -90 degrees
        // about z, and a drag to the left of the press flips the aim to 90.
        Stick.OnDrag(At(175, 100));
        Assert.Equal(-90, aim.eulerAngles.z, 3);
        Assert.Equal(0.5f, strength, 3);
        Stick.OnDrag(At(25, 100));
        Assert.Equal(90, aim.eulerAngles.z, 3);
        Stick.OnEndDrag(At(25, 100));
        // Running 0.3 s lets the release finish: OnMoveEnd has fired once and the background image
        // alpha is back at 0.
        Engine.Run(0.3f);
        Assert.Equal(1, ends);
        Assert.Equal(0f, Find("HandlePanel", "bg").GetComponent<Image>().color.a, 3);
    }

    [Fact]
    public void Overlay_home_screen_then_hidden_by_the_first_press()
    {
        LoadGame();
        var panel = Object.FindObjectOfType<InLevelPanel>().gameObject;
        // Before any press the panel sits in HomeIn with the logo shown, level 1 as now and 2 as
        // next, and node "1" marked as current.
        Assert.Equal("InLevelPanel@HomeIn", State(panel));
        Assert.True(Find(panel, "LogoLayer").activeSelf);
        Assert.Equal("1", Text(Find(panel, "NowLevel"), "num"));
        Assert.Equal("2", Text(Find(panel, "NextLevel"), "num"));
        Assert.True(Find(Find(panel, "1"), "now").activeSelf);
        Assert.Equal("Tap to start", Text(panel, "@Inlevel:Hintstart"));

        // The first joystick press moves the overlay to HomeOut and brings up HintLayer, and
        // ShowPauseUI then switches to In with the continue hint.
        Press();
        Assert.Equal("InLevelPanel@HomeOut", State(panel));
        Assert.True(Find(panel, "HintLayer").activeSelf);
        panel.GetComponent<InLevelPanel>().ShowPauseUI();
        Assert.Equal("InLevelPanel@In", State(panel));
        Assert.True(Find(panel, "@Inlevel:HintContinue").activeSelf);
    }

    [Fact]
    public void Level_clock_starts_on_the_first_press_and_fails_at_zero()
    {
        LoadGame();
        int starts = 0, fails = 0;
        Game.OnLevelStart += () => starts++;
        Game.OnLevelFail += () => fails++;
        // Two seconds pass without a press and the clock stays at 10, so it only runs after the
        // first press.
        Engine.Run(2f);
        Assert.Equal(10f, Game.mCurrentLeftTime);

        Press();
        Assert.Equal(1, starts);
        // After 4 s the time left is about 6 and the label starts with "06:0".
        Engine.Run(4f);
        Assert.Equal(6f, Game.mCurrentLeftTime, 1);
        Assert.StartsWith("06:0", Text(GameObject.Find("Canvas"), "Time"));
        // Seven more seconds take the clock past zero, which fires OnLevelFail once and leaves the
        // label at "00:00".
        Engine.Run(7f);
        Assert.Equal(1, fails);
        Assert.Equal("00:00", Text(GameObject.Find("Canvas"), "Time"));
    }

    [Fact]
    public void Hitting_the_box_costs_a_life_and_flies_coins()
    {
        LoadGame();
        var box = Find("Game", "box");
        // One Ball hit drops lifeNum to 2, plays box@Hit, records a single medium taptic and
        // places ball_hittarget at the contact x of 3.
        Collide(box, "Ball");
        Assert.Equal(2, box.GetComponent<Target>().lifeNum);
        Assert.Equal("box@Hit", State(box));
        Assert.Equal(new[] { MTApplication.TapticImpactType.Medium }, MTApplication.taptics);
        Assert.Equal(3f, GameObject.Find("ball_hittarget").transform.position.x);
        // GetCurrentCoin counts the 2 coins at once while the CoinLayer label still shows 0. After
        // 1.5 s the "+2" popup is gone and the label has caught up to 2.
        Assert.Equal(2, Game.GetCurrentCoin());
        Assert.Equal("+2", GameObject.Find("AddCoinHit").GetComponent<Text>().text);
        Assert.Equal("0", Text(Find("Canvas", "CoinLayer"), "num"));
        Engine.Run(1.5f);
        Assert.Null(GameObject.Find("AddCoinHit"));
        Assert.Equal("2", Text(Find("Canvas", "CoinLayer"), "num"));
        // The bomb virtual camera is expected to follow the box that was hit.
        Assert.Equal(box.transform, Find("Camera", "BombCamera").GetComponent<Cinemachine.CinemachineVirtualCamera>().Follow);
    }

    [Fact]
    public void Level_finishes_when_the_last_death_animation_ends()
    {
        LoadGame();
        int finishes = 0;
        Game.OnLevelFinish += () => finishes++;
        // OnLevelFinish fires once, after the death animations end. The success panel shows the
        // finished level 1, and the real level advances to 2.
        FinishLevel();
        Assert.Equal(1, finishes);
        var panel = Object.FindObjectOfType<SuccessPanel>().gameObject;
        Assert.Equal("1", Text(Find(panel, "NowLevel"), "num"));
        Assert.Equal(2, Game.GetCurrentRealLevel());
    }

    [Fact]
    public void Success_panel_doubles_the_reward_with_an_ad_and_continues()
    {
        LoadGame();
        FinishLevel();
        var panel = Object.FindObjectOfType<SuccessPanel>().gameObject;
        // The base reward shows 50, and the top CoinLayer is hidden while the panel is up.
        Assert.Equal("50", Text(panel, "num"));
        Assert.False(Find("Canvas", "CoinLayer").activeSelf);

        // X2 doubles the shown reward to 100, hides itself and logs a rewardedVideo event with
        // action "ok".
        Click(Find(panel, "X2"));
        Assert.Equal("100", Text(panel, "num"));
        Assert.False(Find(panel, "X2").activeSelf);
        Assert.Equal(new[] { "ok" }, Events("rewardedVideo", "action"));
        // After 2.5 s the total reaches 57, both in GameManager and in the panel's own CoinLayer
        // label.
        Engine.Run(2.5f);
        Assert.Equal(57, Game.GetCurrentCoin());
        Assert.Equal("57", Text(Find(panel, "CoinLayer"), "num"));

        // Continue goes through LoadingScene first. One step later Game is active again, and after
        // another step the overlay marks node "2" as current.
        Click(Find(panel, "Continue"));
        Assert.Equal("LoadingScene", SceneManager.GetActiveScene().name);
        Engine.Step(0.02f);
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Engine.Step(0.02f);
        var inLevel = Object.FindObjectOfType<InLevelPanel>().gameObject;
        Assert.True(Find(Find(inLevel, "2"), "now").activeSelf);
    }

    [Fact]
    public void Success_text_shows_a_random_banner_until_its_animation_event()
    {
        LoadGame();
        // Killing every target right after the press leaves the clock at 10 one second later, so
        // the clock is expected to stop once the targets are gone.
        Press();
        KillTargets();
        Engine.Run(1f);
        Assert.Equal(10f, Game.mCurrentLeftTime);
        var text = Object.FindObjectOfType<SuccessText>().gameObject;
        // The banner sprite must be one of text_01 to text_05, and the particle panel is up
        // alongside it.
        Assert.Matches("^text_0[1-5]$", Find(text, "Image").GetComponent<Image>().sprite.name);
        Assert.NotNull(GameObject.Find("SuccessParticlePanel"));
        text.SendMessage("AminationEventCallback");
        Engine.Step(0.02f);
        // Unity's overloaded == reports a destroyed object as null, which is why these checks
        // compare with == rather than Assert.Null.
        Assert.True(text == null);
    }

    [Fact]
    public void Tutorial_follows_fail_revive_and_finish()
    {
        LoadGame();
        var tutorial = Find("Game", "tutorial");
        Assert.Equal("Drag to aim, release to shoot", Text(tutorial, "@Tutorial:Drag"));
        Press();
        // Letting the clock run out hides the tutorial, and Reborn shows it again.
        Engine.Run(11f);
        Assert.False(tutorial.activeSelf);
        Game.Reborn();
        Assert.True(tutorial.activeSelf);
        // After the level finishes the tutorial plays tutorial@out. A later Reborn and timeout
        // still leave it active until DestroySelf removes it a step later.
        FinishLevel();
        Assert.Equal("tutorial@out", State(tutorial));
        Game.Reborn();
        Engine.Run(11f);
        Assert.True(tutorial.activeSelf);
        tutorial.SendMessage("DestroySelf");
        Engine.Step(0.02f);
        Assert.True(tutorial == null);
    }

    [Fact]
    public void Spike_shakes_when_the_ball_passes()
    {
        LoadGame();
        var spike = Find("Game", "spike");
        // An Enemy trigger leaves the animator state null, and only a Ball trigger plays
        // Spike@Shake. The PlaySpikeSound event then plays the Spike clip.
        spike.SendMessage("OnTriggerEnter2D", Tagged("Enemy").GetComponent<Collider2D>());
        Assert.Null(State(spike));
        spike.SendMessage("OnTriggerEnter2D", Tagged("Ball").GetComponent<Collider2D>());
        Assert.Equal("Spike@Shake", State(spike));
        spike.SendMessage("PlaySpikeSound");
        Assert.Contains("Spike", Sounds());
    }

    [Fact]
    public void Animation_event_helpers()
    {
        var go = new GameObject("effect");
        go.AddComponent<Animator>();
        var callback = go.AddComponent<AnimationEventCallback>();
        // Sending the event before any handler is subscribed must not throw, and only the call
        // after subscribing is counted.
        go.SendMessage("AminationEventCallback");
        int calls = 0;
        callback.onAnimationEventCallback += () => calls++;
        go.SendMessage("AminationEventCallback");
        Assert.Equal(1, calls);
        // DisableAnimator, DisableSelf and DestroySelf act on the same object, and destruction
        // shows only after a step.
        go.SendMessage("DisableAnimator");
        Assert.False(go.GetComponent<Animator>().enabled);
        go.SendMessage("DisableSelf");
        Assert.False(go.activeSelf);
        callback.DestroySelf();
        Engine.Step(0.02f);
        Assert.True(go == null);
    }

    [Fact]
    public void Settings_menu_fans_out_and_toggles_music()
    {
        LoadGame();
        var setting = Object.FindObjectOfType<SettingUI>().gameObject;
        var music = Find(setting, "Music");
        Assert.False(music.activeSelf);
        Assert.Equal("music_on", music.GetComponent<Image>().sprite.name);

        // Opening plays Button1 and, after 0.3 s, fans Rate out to -90 and Music to -180, with
        // settingMask up to catch the closing tap.
        Click(Find(setting, "settingBtn"));
        Assert.Contains("Button1", Sounds());
        Engine.Run(0.3f);
        Assert.Equal(-90f, Find(setting, "Rate").GetComponent<RectTransform>().anchoredPosition.y, 2);
        Assert.Equal(-180f, music.GetComponent<RectTransform>().anchoredPosition.y, 2);
        Assert.True(Find(setting, "settingMask").activeSelf);

        // Toggling music sets the background-mute flag, mutes the first AudioSource, swaps the
        // sprite to music_off and logs isopen as "False".
        Click(music);
        Assert.True(SampleSound2D.IsBackgroundMute);
        Assert.True(Object.FindObjectsOfType<AudioSource>().First().mute);
        Assert.Equal("music_off", music.GetComponent<Image>().sprite.name);
        Assert.Equal(new[] { "False" }, Events("setting", "isopen"));

        // Tapping the mask closes the menu: Music slides back to 0 and both it and the mask are
        // hidden.
        Click(Find(setting, "settingMask"));
        Engine.Run(0.3f);
        Assert.False(music.activeSelf);
        Assert.Equal(0f, music.GetComponent<RectTransform>().anchoredPosition.y, 2);
        Assert.False(Find(setting, "settingMask").activeSelf);
    }

    [Fact]
    public void Leaderboard_button_shows_achievements()
    {
        LoadGame();
        // The ranking button shows achievements once and logs a setting event with type
        // GameCenter.
        Click(Find("Canvas", "ranking"));
        Assert.Equal(1, Social.achievementsShown);
        Assert.Equal(new[] { "GameCenter" }, Events("setting", "type"));
    }

    [Fact]
    public void Achievements_sign_in_at_launch_and_report_every_tenth_big_level()
    {
        // Reading Instance creates GameAchievement, and a single step is enough for the local user
        // to be signed in.
        var achievement = GameAchievement.Instance;
        Engine.Step(0.02f);
        Assert.True(Social.localUser.authenticated);
        // Starting at real_level 30, finishing moves the level to 31 and produces exactly the
        // Reach10 progress report and the endlessTopScore score.
        PlayerPrefs.SetInt("real_level", 30);
        LoadGame();
        FinishLevel();
        Assert.Equal(new[] { "progress Reach10 100", "score endlessTopScore 10" }, Social.reports);
        Assert.Equal(31, Game.GetCurrentRealLevel());
    }

    [Fact]
    public void Skin_shop_opens_from_the_cloth_button_and_sells_for_coins()
    {
        LoadGame();
        Click(Find("Canvas", "cloth"));
        var shop = Object.FindObjectOfType<ChangeClothPanel>().gameObject;
        // Four LockItem entries are expected, with ball:1 unlocked and in use and the second item
        // priced at 100.
        var items = Object.FindObjectsOfType<LockItem>().Select(i => i.gameObject).ToArray();
        Assert.Equal(4, items.Length);
        Assert.Equal(GameManager.LockType.Unlock, Game.GetItemLockState("ball:1"));
        Assert.True(Find(items[0], "usingboard").activeSelf);
        Assert.Equal("100", Text(Find(items[1], "priceboard"), "num"));

        // With 150 coins, buying the 100-coin item leaves 50 and selects ball 2. The using board
        // moves to it and ball 1 shows its use board. It also plays Buy and logs ball:2 under
        // usecoin.
        Game.AddCoin(150, false);
        Click(items[1]);
        Assert.Equal(50, Game.GetCurrentCoin());
        Assert.Equal(2, Game.GetCurrentBallNo());
        Assert.True(Find(items[1], "usingboard").activeSelf);
        Assert.True(Find(items[0], "useboard").activeSelf);
        Assert.NotNull(GameObject.Find("clothParticle"));
        Assert.Contains("Buy", Sounds());
        Assert.Equal(new[] { "ball:2" }, Events("usecoin", "unlockitem"));

        // The fourth item goes through IapBuy ball_04 and stays CoinLock while that product is not
        // paid.
        Click(items[3]);
        Assert.Contains("IapBuy ball_04", MTApplication.calls);
        Assert.Equal(GameManager.LockType.CoinLock, Game.GetItemLockState("ball:4"));

        // Closing destroys the shop panel, seen after one step.
        Click(Find(shop, "close"));
        Engine.Step(0.02f);
        Assert.True(shop == null);
    }
}
