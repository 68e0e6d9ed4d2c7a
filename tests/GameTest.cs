/*
 * Base fixture for the game's xUnit tests. The constructor resets engine state and static flags so
 * each test starts fresh. The static helpers drive scenes, the joystick, collisions and buttons
 * the way a running game would. Tests call LoadGame before touching scene objects, then read
 * results back through Find, Text, State, Sounds and Events.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Tests share the engine's static state: each starts from a reset engine with the start's Game
/// scene registered, and plays the host's part as Unity would.
/// </summary>
public abstract class GameTest
{
    protected GameTest()
    {
        // Reset runs first so that the flag changes and the scene registration below land on the
        // fresh engine.
        Engine.Reset();
        // Each singleton's quitting flag is cleared so that a flag left set by an earlier test
        // does not carry over.
        Singleton<GameManager>.applicationIsQuitting = false;
        Singleton<GameApplication>.applicationIsQuitting = false;
        Singleton<GameAchievement>.applicationIsQuitting = false;
        Singleton<SampleSound2D>.applicationIsQuitting = false;
        // The private static needShowLogo is set back to true through reflection, because a second
        // load within a run hides LogoLayer, as the overlay rule test asserts.
        typeof(InLevelPanel).GetField("needShowLogo", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
        Engine.RegisterScene("Game", Program.BuildGameScene);
    }

    protected static GameManager Game { get { return GameManager.Instance; } }

    protected static void LoadGame()
    {
        SceneManager.LoadScene("Game");
        // One 0.02-second step follows the load, and tests read the scene only after it.
        Engine.Step(0.02f);
    }

    protected static GameObject Find(string root, string name) { return CandyUtils.FindGameObject(root, name); }
    protected static GameObject Find(GameObject root, string name) { return CandyUtils.FindGameObject(root, name); }
    protected static string Text(GameObject root, string name) { return Find(root, name).GetComponent<Text>().text; }
    protected static string State(GameObject go) { return go.GetComponent<Animator>().state; }
    protected static void Click(GameObject go) { go.GetComponent<Button>().onClick.Invoke(); }

    protected static UGUIDrag Stick { get { return Find("HandlePanel", "mask").GetComponent<UGUIDrag>(); } }
    protected static PointerEventData At(float x, float y) { return new PointerEventData { position = new Vector2(x, y) }; }
    protected static void Press() { Stick.OnPointerDown(At(0, 0)); }

    protected static GameObject Tagged(string tag)
    {
        var go = new GameObject(tag) { tag = tag };
        go.AddComponent<BoxCollider2D>();
        return go;
    }

    protected static void Collide(GameObject target, string tag)
    {
        // The collision carries a fresh tagged object and a single contact at (3, 4), so the box
        // test expects ball_hittarget at x 3.
        target.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = Tagged(tag), contacts = new[] { new ContactPoint2D { point = new Vector2(3, 4) } } });
    }

    /// <summary>Hits every target to death.</summary>
    protected static Target[] KillTargets()
    {
        var targets = Object.FindObjectsOfType<Target>();
        foreach (var t in targets)
            while (t.lifeNum > 0) Collide(t.gameObject, "Ball");
        return targets;
    }

    /// <summary>Hits every target to death, then ends their death animations.</summary>
    protected static void FinishLevel()
    {
        // OpenAniFinish is sent as each death animation would send it at its end, and the
        // level-finish test expects OnLevelFinish only after this.
        foreach (var t in KillTargets()) t.gameObject.SendMessage("OpenAniFinish");
        Engine.Step(0.02f);
    }

    protected static List<string> Sounds()
    {
        // Collects the name of every clip that any AudioSource has played.
        return Object.FindObjectsOfType<AudioSource>().SelectMany(s => s.played).Select(c => c.name).ToList();
    }

    protected static List<string> Events(string name, string key)
    {
        // Keeps recorded analytics events with the given name and returns each one's value under
        // key as text, so a boolean reads as "False".
        return UnityEngine.Analytics.Analytics.events.Where(e => e.name == name).Select(e => e.data[key].ToString()).ToList();
    }
}
