/*
 * Spawns the player's character for each run at the level's last checkpoint, and holds the
 * player controller and the trait data (tiers re-read from the save data at every spawn).
 */
using UnityEngine;

public class cPlayerManager : MonoBehaviour
{
    public cTraitsUpgradeData m_TraitUpgradeData = new cTraitsUpgradeData();

    public cPlayerController m_PlayerController;

    [HideInInspector]
    public GameObject m_CharacterHolder;
    [HideInInspector]
    public cPawn m_CharacterPawn;

    void Awake()
    {
        Main.PlayerManager = this;

        if (m_PlayerController == null)
        {
            m_PlayerController = gameObject.AddComponent<cPlayerController>();
        }
    }

    /// <summary>
    /// A new character at the last checkpoint, controls off until gameplay starts. The old one
    /// was destroyed by the game mode manager.
    /// </summary>
    public void SpawnPlayer()
    {
        m_CharacterHolder = new GameObject("PlayerCharacter");
        m_CharacterHolder.transform.position = Main.LevelManager.m_vLastCheckpointPosition;
        m_CharacterHolder.transform.rotation = Main.LevelManager.m_qLastCheckpointRotation;
        m_CharacterPawn = m_CharacterHolder.AddComponent<cPawn>();

        m_TraitUpgradeData.Initialize();

        m_PlayerController.SetTiltEnabled(!Main.SaveDataPlayer.GetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_DISABLED_TILT));
        EnablePlayerControls(false);
    }

    public void EnablePlayerControls(bool on)
    {
        m_PlayerController.SetPlayerInputEnabled(on);
    }
}
