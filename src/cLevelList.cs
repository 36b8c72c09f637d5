/*
 * The game's list of levels, read from the text asset Resources/Levels.json:
 *   { "characterSelectLevel": 3, "levels": [ { "scene": "Level_01", "timeLimit": 30,
 *     "timeBonuses": [ { "time": 15, "score": 1000 }, ... ], "starScores": [ 800, 2500, 4500 ],
 *     "starsToProgress": 0, "rewardBeastPoints": 0, "minJumpTier": 0, "minBeastModeTier": 0,
 *     "minTruckTier": 0, "ftueDialogue": { "type": "TUTORIAL", "speaker": "Coach", "lines": [ ... ] },
 *     "resultDialogue": null, "showLeaderboard": false, "character": "Player" }, ... ] }
 * Keys left out keep the defaults of cLevelData.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// Plain serializable holder: the fields are filled in by LoadFromResources, and cLevelManager
/// copies the level count and character-select level out of it.
/// </summary>
[Serializable]
public class cLevelList
{
    /// <summary>
    /// In file order; a level's position here is the level index that cLevelManager clamps to and
    /// saves.
    /// </summary>
    public List<cLevelData> m_Levels = new List<cLevelData>();

    // 1-based number of the level after which the player creates their character.
    public int m_nCharacterSelectLevel = 0;

    /// <summary>
    /// Never returns null. A missing asset logs an error and gives an empty list. Text that is not
    /// valid JSON makes JsonDocument.Parse throw, so no list is returned at all.
    /// </summary>
    public static cLevelList LoadFromResources(string resourceName)
    {
        cLevelList list = new cLevelList();

        TextAsset asset = Resources.Load<TextAsset>(resourceName);
        if (asset == null)
        {
            Debug.LogError("[cLevelList] The level list '" + resourceName + "' was not found.");
            return list;
        }

        // The document's pooled memory is released when this block ends, so every value is copied
        // into plain fields before that.
        using (JsonDocument document = JsonDocument.Parse(asset.text))
        {
            JsonElement root = document.RootElement;
            list.m_nCharacterSelectLevel = GetInt(root, "characterSelectLevel", 0);

            JsonElement levels;
            // A missing "levels" key leaves the list empty. If present, the value must be an array
            // for EnumerateArray.
            if (root.TryGetProperty("levels", out levels))
            {
                foreach (JsonElement level in levels.EnumerateArray())
                {
                    list.m_Levels.Add(ParseLevel(level));
                }
            }
        }

        return list;
    }

    static cLevelData ParseLevel(JsonElement json)
    {
        cLevelData level = new cLevelData();

        level.m_SceneName = GetString(json, "scene", string.Empty);
        level.m_fTimeLimit = (float)GetDouble(json, "timeLimit", 0.0);
        level.m_nStarRequiredToProgress = GetInt(json, "starsToProgress", 0);
        level.m_RewardBeastPoints = GetInt(json, "rewardBeastPoints", 0);
        level.m_nMinJumpTierRequired = GetInt(json, "minJumpTier", 0);
        level.m_nMinBeastModeTierRequired = GetInt(json, "minBeastModeTier", 0);
        level.m_nMinTruckTierRequired = GetInt(json, "minTruckTier", 0);
        level.m_bShowLeaderboard = GetBool(json, "showLeaderboard", false);
        // Enum.Parse is case-sensitive and throws on a name that is not an ePlayerCharacterType
        // member. A missing key falls back to "Player".
        level.m_PlayerCharacterType = (ePlayerCharacterType)Enum.Parse(typeof(ePlayerCharacterType), GetString(json, "character", "Player"));

        JsonElement value;
        if (json.TryGetProperty("spawnPosition", out value) && value.ValueKind == JsonValueKind.Array)
        {
            // Only the first three numbers are read, as x, y, z. They become both the spawn point
            // and the first checkpoint in cLevelManager.SetCurrentLevel.
            level.m_vSpawnPosition = new Vector3((float)value[0].GetDouble(), (float)value[1].GetDouble(), (float)value[2].GetDouble());
        }
        if (json.TryGetProperty("spawnRotationY", out value) && value.ValueKind == JsonValueKind.Number)
        {
            // A single yaw angle in degrees; pitch and roll stay zero.
            level.m_qSpawnRotation = Quaternion.Euler(0.0f, (float)value.GetDouble(), 0.0f);
        }

        if (json.TryGetProperty("timeBonuses", out value) && value.ValueKind == JsonValueKind.Array)
        {
            // Order is kept. cLevelData.GetTimeBonus returns the first entry whose time is beaten,
            // so the JSON must list the fastest first. An entry without "time" gets 0, which only
            // a 0-second run reaches.
            foreach (JsonElement bonus in value.EnumerateArray())
            {
                cTimeBonus timeBonus = new cTimeBonus();
                timeBonus.m_fTime = (float)GetDouble(bonus, "time", 0.0);
                timeBonus.m_nScore = GetInt(bonus, "score", 0);
                level.m_TimeBonusses.Add(timeBonus);
            }
        }

        if (json.TryGetProperty("starScores", out value) && value.ValueKind == JsonValueKind.Array)
        {
            // Replaces the default three zeros with as many entries as the JSON has.
            // GetStarsForScore reads at most three, so with [800, 2500, 4500] a score of 3000
            // gives 2 stars.
            level.m_nStarScores = new int[value.GetArrayLength()];
            for (int i = 0; i < level.m_nStarScores.Length; i++)
            {
                level.m_nStarScores[i] = value[i].GetInt32();
            }
        }

        level.m_FtueDialogue = ParseDialogue(json, "ftueDialogue");
        // Derived rather than read: CreateFTUECamera builds its camera only for levels with a
        // tutorial dialogue.
        level.m_bHasFTUEData = level.m_FtueDialogue != null;
        level.m_ResultDialogue = ParseDialogue(json, "resultDialogue");

        return level;
    }

    static cFtueDialogue ParseDialogue(JsonElement json, string key)
    {
        JsonElement value;
        // A missing key, or JSON null, gives no dialogue.
        if (!json.TryGetProperty(key, out value) || value.ValueKind != JsonValueKind.Object)
        {
            return null;
        }

        cFtueDialogue dialogue = new cFtueDialogue();
        dialogue.m_Type = (cFtueDialogue.eType)Enum.Parse(typeof(cFtueDialogue.eType), GetString(value, "type", "TUTORIAL"));
        dialogue.m_SpeakerName = GetString(value, "speaker", string.Empty);

        JsonElement lines;
        if (value.TryGetProperty("lines", out lines) && lines.ValueKind == JsonValueKind.Array)
        {
            dialogue.m_Lines = new string[lines.GetArrayLength()];
            for (int i = 0; i < dialogue.m_Lines.Length; i++)
            {
                // A JSON null line becomes a null string.
                dialogue.m_Lines[i] = lines[i].GetString();
            }
        }

        return dialogue;
    }

    static string GetString(JsonElement json, string key, string defaultValue)
    {
        JsonElement value;
        return json.TryGetProperty(key, out value) && value.ValueKind == JsonValueKind.String ? value.GetString() : defaultValue;
    }

    static int GetInt(JsonElement json, string key, int defaultValue)
    {
        JsonElement value;
        // Absent or non-numeric values give the default. A fractional number, or one beyond the
        // int range, makes GetInt32 throw instead.
        return json.TryGetProperty(key, out value) && value.ValueKind == JsonValueKind.Number ? value.GetInt32() : defaultValue;
    }

    static double GetDouble(JsonElement json, string key, double defaultValue)
    {
        JsonElement value;
        return json.TryGetProperty(key, out value) && value.ValueKind == JsonValueKind.Number ? value.GetDouble() : defaultValue;
    }

    static bool GetBool(JsonElement json, string key, bool defaultValue)
    {
        JsonElement value;
        // Only true and false count; strings such as "true" or numbers give the default.
        if (json.TryGetProperty(key, out value) && (value.ValueKind == JsonValueKind.True || value.ValueKind == JsonValueKind.False))
        {
            return value.GetBoolean();
        }
        return defaultValue;
    }
}
