/*
 * The team kits the player can wear (m_TeamArray; the player's team is an index into it). Team 0
 * is the default kit and, like every free kit and the player's own team, is unlocked once the save
 * data is loaded.
 */
using UnityEngine;
using ElneRex.SaveData;

public class cCharacterCreationManager : MonoBehaviour
{
    static readonly string[] s_TeamNames =
    {
        "Arizona", "Atlanta", "Baltimore", "Boston", "Buffalo", "Charlotte", "Chicago", "Cincinnati",
        "Cleveland", "Dallas", "Denver", "Detroit", "Green Bay", "Houston", "Indianapolis", "Jacksonville",
        "Kansas City", "Las Vegas", "Los Angeles", "Miami", "Minnesota", "Nashville", "New Orleans", "New York",
        "Oakland", "Philadelphia", "Pittsburgh", "San Diego", "San Francisco", "Seattle", "Washington"
    };

    static readonly Color[] s_KitColours =
    {
        new Color(0.6f, 0.1f, 0.2f), new Color(0.1f, 0.2f, 0.5f), new Color(0.9f, 0.5f, 0.1f), new Color(0.1f, 0.5f, 0.3f),
        new Color(0.4f, 0.2f, 0.6f), new Color(0.9f, 0.8f, 0.2f), new Color(0.2f, 0.6f, 0.8f), new Color(0.3f, 0.3f, 0.3f)
    };

    public cTeamData[] m_TeamArray = BuildDefaultTeams();

    static cTeamData[] BuildDefaultTeams()
    {
        cTeamData[] teams = new cTeamData[s_TeamNames.Length];
        for (int i = 0; i < teams.Length; i++)
        {
            teams[i] = new cTeamData();
            teams[i].m_DisplayName = s_TeamNames[i];
            // The first kit is free; the others cost more the further down the list.
            teams[i].m_TeamPrice = i == 0 ? 0 : 20 + 5 * i;
            teams[i].m_ColourScheme.m_NumberFillColour = s_KitColours[i % s_KitColours.Length];
        }
        return teams;
    }

    void Awake()
    {
        Main.m_CharacterCreationManager = this;
        cSaveDataManager.OnGameDataStart += UnlockStartingTeams;
    }

    void OnDestroy()
    {
        cSaveDataManager.OnGameDataStart -= UnlockStartingTeams;
    }

    void UnlockStartingTeams()
    {
        cSaveDataComponent_Player.cSaveDataPlayer saveData = Main.SaveDataPlayer;
        for (int i = 0; i < m_TeamArray.Length; i++)
        {
            if (m_TeamArray[i].m_TeamPrice <= 0)
            {
                saveData.SetTeamUnlocked(i, true);
            }
        }
        saveData.SetTeamUnlocked(saveData.GetPlayerTeam(), true);
    }
}
