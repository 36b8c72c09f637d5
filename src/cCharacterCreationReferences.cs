/*
 * A character model dressed as a player (the preview in the kit selector): the team kit, colours,
 * number, skin colour and name come from the save data.
 */
using UnityEngine;

public class cCharacterCreationReferences : MonoBehaviour
{
    public cTeamData m_TeamData;
    public int m_nPlayerNumber = 0;
    public int m_nSkinColour = 0;
    public string m_PlayerName = string.Empty;

    public void InitializeAsPlayer()
    {
        cSaveDataComponent_Player.cSaveDataPlayer saveData = Main.SaveDataPlayer;
        cTeamData[] teams = Main.m_CharacterCreationManager.m_TeamArray;

        m_TeamData = teams[Mathf.Clamp(saveData.GetPlayerTeam(), 0, teams.Length - 1)];
        m_nPlayerNumber = saveData.GetPlayerNumber();
        m_nSkinColour = saveData.GetPlayerSkinColour();
        m_PlayerName = saveData.GetPlayerName();
    }
}
