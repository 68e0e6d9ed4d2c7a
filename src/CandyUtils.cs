using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CandyUtils
{
    /// <summary>
    /// The last screen capture taken by DoSnapshot.
    /// </summary>
    public static Texture2D s_lastCSTexture;
    private static Dictionary<string, float> s_lastClickTime = new Dictionary<string, float>();

    /// <summary>
    /// Every descendant of root, breadth-first, inactive ones included.
    /// </summary>
    private static IEnumerable<Transform> Descendants(Transform root)
    {
        var queue = new Queue<Transform>();
        queue.Enqueue(root);
        while (queue.Count > 0)
        {
            Transform current = queue.Dequeue();
            for (int i = 0; i < current.childCount; i++)
            {
                Transform child = current.GetChild(i);
                yield return child;
                queue.Enqueue(child);
            }
        }
    }

    /// <summary>
    /// The nearest descendant of that name, breadth-first, inactive ones included.
    /// </summary>
    public static GameObject FindGameObject(GameObject parent, string name)
    {
        foreach (Transform child in Descendants(parent.transform))
        {
            if (child.gameObject.name == name)
                return child.gameObject;
        }
        return null;
    }

    public static GameObject FindGameObject(string rootName, string name)
    {
        GameObject root = GameObject.Find(rootName);
        if (root == null)
            return null;
        return FindGameObject(root, name);
    }

    public static T FindComponent<T>(GameObject parent, string name) where T : Component
    {
        GameObject go = FindGameObject(parent, name);
        if (go == null)
            return null;
        return go.GetComponent<T>();
    }

    /// <summary>
    /// Each Text under root whose object is named "@key" shows the string template of that key.
    /// </summary>
    public static void AutoSetLabel(GameObject root)
    {
        foreach (Transform current in Descendants(root.transform))
        {
            Text text = current.GetComponent<Text>();
            if (text != null && current.gameObject.name.StartsWith("@"))
                text.text = StringTemplate.Tem(current.gameObject.name.Substring(1)).text;
        }
    }

    /// <summary>
    /// Makes the prefab at the Resources path under parent, named as the prefab.
    /// </summary>
    public static GameObject InstantiatePrefab(string path, GameObject parent = null)
    {
        GameObject prefab = Resources.Load<GameObject>(path);
        GameObject go = Object.Instantiate(prefab, parent == null ? null : parent.transform);
        go.name = prefab.name;
        return go;
    }

    /// <summary>
    /// False when the same key was let through less than 0.5 s of real time ago.
    /// </summary>
    public static bool CanClick(string key)
    {
        float now = Time.realtimeSinceStartup;
        float last;
        if (s_lastClickTime.TryGetValue(key, out last) && now - last < 0.5f)
            return false;
        s_lastClickTime[key] = now;
        return true;
    }

    public static void DoSnapshot()
    {
        s_lastCSTexture = ScreenCapture.CaptureScreenshotAsTexture();
    }

    /// <summary>
    /// Reads a tab-separated data file from Resources, a row a line, skipping the header line.
    /// </summary>
    public static List<string[]> LoadTable(string path)
    {
        var rows = new List<string[]>();
        string[] lines = Resources.Load<TextAsset>(path).text.Split('\n');
        for (int i = 1; i < lines.Length; i++)
        {
            if (lines[i].Trim().Length > 0)
                rows.Add(lines[i].TrimEnd('\r').Split('\t'));
        }
        return rows;
    }
}
