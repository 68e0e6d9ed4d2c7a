using Cinemachine;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Plays Unity's part: registers the Game scene, creates at launch what signs the player in, loads
/// the level, runs a few seconds of frames and quits. The engine's log goes to standard output.
/// </summary>
public static class Program
{
    static readonly string[] s_canvasPanels = { "InLevelPanel", "HandlePanel", "SettingUI", "CoinLayer" };
    static readonly string[] s_levelItems = { "box", "rabbit", "spike", "tutorial" };

    /// <summary>
    /// The Game scene: the Canvas with its panels, the camera that follows the box, and the level.
    /// </summary>
    public static void BuildGameScene()
    {
        var canvas = new GameObject("Canvas");
        foreach (string panel in s_canvasPanels)
            CandyUtils.InstantiatePrefab("UI/Prefabs/" + panel, canvas);

        var camera = new GameObject("Camera");
        var bombCamera = new GameObject("BombCamera");
        bombCamera.transform.SetParent(camera.transform);
        bombCamera.AddComponent<CinemachineVirtualCamera>();

        var game = new GameObject("Game");
        foreach (string item in s_levelItems)
            CandyUtils.InstantiatePrefab("Entities/Prefabs/level/" + item, game);
    }

    public static int Main()
    {
        Engine.RegisterScene("Game", BuildGameScene);
        // Made at launch, so the player is signed in on the first frame.
        var achievement = GameAchievement.Instance;
        SceneManager.LoadScene("Game");
        Engine.Run(3f);

        var panel = Object.FindObjectOfType<InLevelPanel>();
        var rabbit = CandyUtils.FindGameObject("Game", "rabbit");
        Debug.Log("Level " + GameManager.Instance.GetCurrentShowBigLevel() + "-" + GameManager.Instance.GetCurrentSubLevel()
            + ", overlay " + panel.GetComponent<Animator>().state
            + ", rabbit emotion shown: " + CandyUtils.FindGameObject(rabbit, "emotion").activeSelf);
        Application.Quit();
        return 0;
    }
}
