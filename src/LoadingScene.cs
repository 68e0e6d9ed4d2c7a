using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Goes to a scene through the loading scene, which loads the wanted one on its next frame.
/// </summary>
public class LoadingScene : MonoBehaviour
{
    static string s_nextSceneName;

    public static void GotoScene(string sceneName, string loadingSceneName)
    {
        s_nextSceneName = sceneName;
        SceneManager.LoadScene(loadingSceneName);
        new GameObject("LoadingScene").AddComponent<LoadingScene>();
    }

    void Update()
    {
        SceneManager.LoadScene(s_nextSceneName);
    }
}
