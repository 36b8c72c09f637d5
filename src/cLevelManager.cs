/*
 * Owns the level list (Resources/Levels.json) and the level being played: its index, its data,
 * the last checkpoint, and the objects built for it while a run is set up (the level features,
 * the tutorial camera and the effects). The level's scene itself is loaded by the scene manager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ElneRex.SaveData;

public class cLevelManager : MonoBehaviour
{
    public string m_LevelListResource = "Levels";

    public cLevelList m_LevelList = new cLevelList();
    public int m_iLevelCount = 0;
    public int m_iCurrentLevelIndex = 0;
    public cLevelData m_currentLevel = null;

    // 1-based number of the level after which the player creates their character.
    public int m_CharacterSelectLevel = 0;

    public cFtueCamera m_FtueCamera = null;

    public int m_iLastCheckpointHolderIndex = -1;
    public Vector3 m_vLastCheckpointPosition = Vector3.zero;
    public Quaternion m_qLastCheckpointRotation = Quaternion.identity;

    bool m_bCreatingLevel = false;
    GameObject m_LevelFeatures = null;
    GameObject m_Effects = null;

    void Awake()
    {
        Main.LevelManager = this;

        m_LevelList = cLevelList.LoadFromResources(m_LevelListResource);
        m_iLevelCount = m_LevelList.m_Levels.Count;
        m_CharacterSelectLevel = m_LevelList.m_nCharacterSelectLevel;

        SetCurrentLevel(0);

        cSaveDataManager.OnGameDataStart += OnGameDataStart;
    }

    void OnDestroy()
    {
        cSaveDataManager.OnGameDataStart -= OnGameDataStart;
    }

    // Once the save is loaded, the current level is the newest unlocked one.
    void OnGameDataStart()
    {
        SetCurrentLevel(Main.SaveDataPlayer.GetLevelUnlockedIndex());
    }

    /// <summary>
    /// Makes the level at this index (clamped to the list) the one that is played next.
    /// </summary>
    public void SetCurrentLevel(int levelIndex)
    {
        if (m_iLevelCount <= 0)
        {
            return;
        }

        m_iCurrentLevelIndex = Mathf.Clamp(levelIndex, 0, m_iLevelCount - 1);
        m_currentLevel = m_LevelList.m_Levels[m_iCurrentLevelIndex];

        SetLastCheckpoint(m_currentLevel.m_vSpawnPosition, m_currentLevel.m_qSpawnRotation);
        m_iLastCheckpointHolderIndex = -1;
    }

    public void IncreamentLevelIndex()
    {
        SetCurrentLevel(m_iCurrentLevelIndex + 1);
    }

    public string GetCurrentSceneName()
    {
        return m_currentLevel.m_SceneName;
    }

    public void SetLastCheckpoint(Vector3 position, Quaternion rotation)
    {
        m_vLastCheckpointPosition = position;
        m_qLastCheckpointRotation = rotation;
    }

    public bool IsCreatingLevel()
    {
        return m_bCreatingLevel;
    }

    /// <summary>
    /// Builds the level's features under the level scene (after clearing those of an earlier run)
    /// over a frame, and starts the crowd ambience.
    /// </summary>
    public IEnumerator CreateLevelFeatures()
    {
        m_bCreatingLevel = true;

        CleanupLevelFeatures();

        yield return null;

        m_LevelFeatures = new GameObject("LevelFeatures_" + GetCurrentSceneName());
        GameObject sceneRoot = Main.SceneManager.GetSceneRoot(GetCurrentSceneName());
        if (sceneRoot != null)
        {
            m_LevelFeatures.transform.SetParent(sceneRoot.transform, false);
        }

        Main.AudioManager.ChangeAmbient(cAudioManager.eAmbient.STADIUM_CROWD, 1.0f, cAudioManager.eAmbientTransitionType.FADE_IN_OUT);

        m_bCreatingLevel = false;
    }

    /// <summary>
    /// A level with a tutorial gets the camera that shows it during the FTUE phase.
    /// </summary>
    public void CreateFTUECamera()
    {
        if (!m_currentLevel.m_bHasFTUEData)
        {
            return;
        }

        // Built inactive so its camera is in place before it wakes.
        GameObject cameraObject = new GameObject("FtueCamera");
        cameraObject.SetActive(false);
        cameraObject.transform.SetParent(m_LevelFeatures.transform, false);
        m_FtueCamera = cameraObject.AddComponent<cFtueCamera>();
        m_FtueCamera.m_Camera = cameraObject.AddComponent<Camera>();
        cameraObject.SetActive(true);
    }

    public void CreateEffects()
    {
        m_Effects = new GameObject("LevelEffects");
        m_Effects.transform.SetParent(m_LevelFeatures.transform, false);
    }

    public void CleanupLevelFeatures()
    {
        if (m_LevelFeatures != null)
        {
            Destroy(m_LevelFeatures);
        }
        m_LevelFeatures = null;
        m_FtueCamera = null;
        m_Effects = null;
    }

    public void UnloadGameplayLevel()
    {
        Main.SceneManager.UnloadScene(GetCurrentSceneName());
    }
}
