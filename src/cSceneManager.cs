/*
 * Loads and unloads the level scenes beside the "Main" scene. A level scene is a blank placeholder:
 * loading it takes two frames and gives an empty root object named after the scene, then the game
 * manager is told (OnSceneLoaded).
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class cSceneManager : MonoBehaviour
{
    public int m_nLoadFrames = 2;

    string m_ActiveScene = "Main";
    Dictionary<string, GameObject> m_LoadedScenes = new Dictionary<string, GameObject>();

    void Awake()
    {
        Main.SceneManager = this;
    }

    public void LoadScene(string name)
    {
        StartCoroutine(LoadSceneRoutine(name));
    }

    IEnumerator LoadSceneRoutine(string name)
    {
        for (int i = 0; i < m_nLoadFrames; i++)
        {
            yield return null;
        }

        if (!m_LoadedScenes.ContainsKey(name))
        {
            m_LoadedScenes[name] = new GameObject("Scene_" + name);
        }
        Debug.Log("[cSceneManager] Scene loaded: " + name);

        Main.GameManager.OnSceneLoaded();
    }

    public void UnloadScene(string name)
    {
        GameObject root;
        if (m_LoadedScenes.TryGetValue(name, out root))
        {
            Destroy(root);
            m_LoadedScenes.Remove(name);
        }

        if (m_ActiveScene == name)
        {
            m_ActiveScene = "Main";
        }
    }

    public void SetActiveScene(string name)
    {
        m_ActiveScene = name;
    }

    /// <summary>
    /// The root object of a loaded scene, or null.
    /// </summary>
    public GameObject GetSceneRoot(string name)
    {
        GameObject root;
        m_LoadedScenes.TryGetValue(name, out root);
        return root;
    }
}
