/*
 * Keeps track of what the game plays: sound effects, voice lines, the music track and the stadium
 * ambience (state only, nothing is heard). The music, sound effect and voice switches of the
 * settings are read from the save data once it is loaded and changed by the settings screen;
 * while a switch is off nothing of its kind starts.
 */
using System.Collections.Generic;
using UnityEngine;
using ElneRex.SaveData;

public class cAudioManager : MonoBehaviour
{
    public enum eSound
    {
        NOT_SET,

        // UI
        BUTTON_PRESS,
        UI_TOGGLE,
        UI_SPEND_BP,
        UI_SCREEN_TRANSITION,
        UI_XP_LOOP,

        // Gameplay
        GAME_OVER,
        REDZONE,
        INCORRECTDODGE_STING,
        STAGE_COMPLETE,
        NEW_HIGH_SCORE,
        SCORE_100,
        SCORE_500,
        CROWD_CHEER_1,
        CROWD_CHEER_2,
        CROWD_CHEER_3,

        // Voice: the character
        CHARACTER_INCORRECTDODGE_1,
        CHARACTER_INCORRECTDODGE_2,
        CHARACTER_INCORRECTDODGE_3,

        // Voice: the level numbers, one for each level in order (the game mode manager plays
        // LEVEL_NUMBER_ONE + level index)
        LEVEL_NUMBER_ONE,
        LEVEL_NUMBER_TWO,
        LEVEL_NUMBER_THREE,
        LEVEL_NUMBER_FOUR,
        LEVEL_NUMBER_FIVE,
        LEVEL_NUMBER_SIX,
        LEVEL_NUMBER_SEVEN,
        LEVEL_NUMBER_EIGHT,
        LEVEL_NUMBER_NINE,
        LEVEL_NUMBER_TEN,
        LEVEL_NUMBER_ELEVEN,
        LEVEL_NUMBER_TWELVE,
        LEVEL_NUMBER_THIRTEEN,
        LEVEL_NUMBER_FOURTEEN,
        LEVEL_NUMBER_FIFTEEN,
        LEVEL_NUMBER_SIXTEEN,
        LEVEL_NUMBER_SEVENTEEN,
        LEVEL_NUMBER_EIGHTEEN,
        LEVEL_NUMBER_NINETEEN,
        LEVEL_NUMBER_TWENTY,
        LEVEL_NUMBER_TWENTY_ONE,
        LEVEL_NUMBER_TWENTY_TWO,
        LEVEL_NUMBER_TWENTY_THREE,
        LEVEL_NUMBER_TWENTY_FOUR,
        LEVEL_NUMBER_TWENTY_FIVE,
        LEVEL_NUMBER_TWENTY_SIX,
        LEVEL_NUMBER_TWENTY_SEVEN,
        LEVEL_NUMBER_TWENTY_EIGHT,
        LEVEL_NUMBER_TWENTY_NINE,
        LEVEL_NUMBER_THIRTY,
        LEVEL_NUMBER_THIRTY_ONE,
        LEVEL_NUMBER_THIRTY_TWO,
        LEVEL_NUMBER_THIRTY_THREE,
        LEVEL_NUMBER_THIRTY_FOUR,
        LEVEL_NUMBER_THIRTY_FIVE,
        LEVEL_NUMBER_THIRTY_SIX,
        LEVEL_NUMBER_THIRTY_SEVEN,
        LEVEL_NUMBER_THIRTY_EIGHT,
        LEVEL_NUMBER_THIRTY_NINE,
        LEVEL_NUMBER_FORTY,
        LEVEL_NUMBER_FORTY_ONE,
        LEVEL_NUMBER_FORTY_TWO,
        LEVEL_NUMBER_FORTY_THREE,
        LEVEL_NUMBER_FORTY_FOUR,
        LEVEL_NUMBER_FORTY_FIVE,
        LEVEL_NUMBER_FORTY_SIX,
        LEVEL_NUMBER_FORTY_SEVEN,
        LEVEL_NUMBER_FORTY_EIGHT,
        LEVEL_NUMBER_FORTY_NINE,
        LEVEL_NUMBER_FIFTY,
        LEVEL_NUMBER_FIFTY_ONE,
        LEVEL_NUMBER_FIFTY_TWO,
        LEVEL_NUMBER_FIFTY_THREE,
        LEVEL_NUMBER_FIFTY_FOUR,
        LEVEL_NUMBER_FIFTY_FIVE,
        LEVEL_NUMBER_FIFTY_SIX,
        LEVEL_NUMBER_FIFTY_SEVEN,
        LEVEL_NUMBER_FIFTY_EIGHT,
        LEVEL_NUMBER_FIFTY_NINE,
        LEVEL_NUMBER_SIXTY,
        LEVEL_NUMBER_SIXTY_ONE,
        LEVEL_NUMBER_SIXTY_TWO,
        LEVEL_NUMBER_SIXTY_THREE,
        LEVEL_NUMBER_SIXTY_FOUR,
        LEVEL_NUMBER_SIXTY_FIVE,
        LEVEL_NUMBER_SIXTY_SIX,
        LEVEL_NUMBER_SIXTY_SEVEN,
        LEVEL_NUMBER_SIXTY_EIGHT,
        LEVEL_NUMBER_SIXTY_NINE,
        LEVEL_NUMBER_SEVENTY,
        LEVEL_NUMBER_SEVENTY_ONE,
        LEVEL_NUMBER_SEVENTY_TWO,
        LEVEL_NUMBER_SEVENTY_THREE,
        LEVEL_NUMBER_SEVENTY_FOUR,
        LEVEL_NUMBER_SEVENTY_FIVE,
        LEVEL_NUMBER_SEVENTY_SIX,
        LEVEL_NUMBER_SEVENTY_SEVEN,
        LEVEL_NUMBER_SEVENTY_EIGHT,
        LEVEL_NUMBER_SEVENTY_NINE,
        LEVEL_NUMBER_EIGHTY,
    }

    public enum eMusic
    {
        NOT_SET,
        MAIN_MENU
    }

    public enum eAmbient
    {
        NOT_SET,
        STADIUM_CROWD
    }

    public enum eAmbientTransitionType
    {
        FADE_IN_OUT
    }

    // How long a one-shot sound counts as playing, and how long a fading sound takes to stop.
    public float m_fSoundLength = 1.0f;
    public float m_fFadeOutTime = 0.25f;

    bool m_bMusicEnabled = true;
    bool m_bSoundsEnabled = true;
    bool m_bVOEnabled = true;

    eMusic m_CurrentMusic = eMusic.NOT_SET;
    eAmbient m_CurrentAmbient = eAmbient.NOT_SET;

    // Seconds left for each sound playing (a loop plays until stopped), and its pitch.
    Dictionary<eSound, float> m_PlayingSounds = new Dictionary<eSound, float>();
    Dictionary<eSound, float> m_SoundPitches = new Dictionary<eSound, float>();
    List<eSound> m_Expired = new List<eSound>();

    void Awake()
    {
        Main.AudioManager = this;
        cSaveDataManager.OnGameDataStart += ApplySavedSettings;
    }

    void OnDestroy()
    {
        cSaveDataManager.OnGameDataStart -= ApplySavedSettings;
    }

    void Start()
    {
        ApplySavedSettings();
    }

    void ApplySavedSettings()
    {
        cSaveDataComponent_Player.cSaveDataPlayer saveData = Main.SaveDataPlayer;
        if (saveData == null)
        {
            return;
        }

        ToggleMusicGlobal(!saveData.GetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_DISBLED_AUDIO));
        ToggleSoundsGlobal(!saveData.GetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_DISBLED_SFX));
        ToggleVOGlobal(!saveData.GetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_DISABLED_VO));
    }

    void Update()
    {
        m_Expired.Clear();
        List<eSound> sounds = new List<eSound>(m_PlayingSounds.Keys);
        foreach (eSound sound in sounds)
        {
            float fLeft = m_PlayingSounds[sound] - Time.unscaledDeltaTime;
            m_PlayingSounds[sound] = fLeft;
            if (fLeft <= 0.0f)
            {
                m_Expired.Add(sound);
            }
        }
        foreach (eSound sound in m_Expired)
        {
            m_PlayingSounds.Remove(sound);
        }
    }

    static bool IsVoice(eSound sound)
    {
        return sound >= eSound.CHARACTER_INCORRECTDODGE_1;
    }

    static bool IsLoop(eSound sound)
    {
        return sound == eSound.UI_XP_LOOP;
    }

    /// <summary>
    /// Starts a sound unless its switch is off. A sound already playing is left as it is, unless
    /// init asks to start it again. The source is where it plays from (null: no position).
    /// </summary>
    public void TryPlaySound(eSound sound, Transform source = null, bool init = false)
    {
        if (sound == eSound.NOT_SET || (IsVoice(sound) ? !m_bVOEnabled : !m_bSoundsEnabled))
        {
            return;
        }
        if (m_PlayingSounds.ContainsKey(sound) && !init)
        {
            return;
        }

        m_PlayingSounds[sound] = IsLoop(sound) ? float.PositiveInfinity : m_fSoundLength;
        m_SoundPitches[sound] = 1.0f;
    }

    public void TryPlaySoundPitched(eSound sound, float pitch)
    {
        TryPlaySound(sound, null, true);
        if (m_PlayingSounds.ContainsKey(sound))
        {
            m_SoundPitches[sound] = pitch;
        }
    }

    /// <summary>
    /// Stops a sound, fading it out over a short time unless bFadeOut is false.
    /// </summary>
    public void StopSound(eSound sound, bool bFadeOut = true)
    {
        if (!m_PlayingSounds.ContainsKey(sound))
        {
            return;
        }

        if (bFadeOut)
        {
            m_PlayingSounds[sound] = Mathf.Min(m_PlayingSounds[sound], m_fFadeOutTime);
        }
        else
        {
            m_PlayingSounds.Remove(sound);
        }
    }

    public bool IsSoundPlaying(eSound sound)
    {
        return m_PlayingSounds.ContainsKey(sound);
    }

    /// <summary>
    /// The track is remembered even while music is switched off, so it plays when switched on.
    /// </summary>
    public void PlayMusic(eMusic music)
    {
        m_CurrentMusic = music;
    }

    /// <summary>
    /// Moves to another ambience (the fade takes the given time); NOT_SET ends the ambience.
    /// </summary>
    public void ChangeAmbient(eAmbient ambient, float time, eAmbientTransitionType transitionType)
    {
        m_CurrentAmbient = ambient;
    }

    /// <summary>
    /// Plays one of the character's groans after a missed dodge.
    /// </summary>
    public eSound GetCharacterIncorrectDodgeSound()
    {
        eSound sound = (eSound)Random.Range((int)eSound.CHARACTER_INCORRECTDODGE_1, (int)eSound.CHARACTER_INCORRECTDODGE_3 + 1);
        TryPlaySound(sound);
        return sound;
    }

    /// <summary>
    /// Plays one of the crowd cheers.
    /// </summary>
    public eSound GetCrowdCheerSound()
    {
        eSound sound = (eSound)Random.Range((int)eSound.CROWD_CHEER_1, (int)eSound.CROWD_CHEER_3 + 1);
        TryPlaySound(sound);
        return sound;
    }

    public void ToggleMusicGlobal(bool on)
    {
        m_bMusicEnabled = on;
    }

    public void ToggleSoundsGlobal(bool on)
    {
        m_bSoundsEnabled = on;
        if (!on)
        {
            StopAll(false);
        }
    }

    public void ToggleVOGlobal(bool on)
    {
        m_bVOEnabled = on;
        if (!on)
        {
            StopAll(true);
        }
    }

    // Stops every voice line (bVoice) or every sound effect.
    void StopAll(bool bVoice)
    {
        List<eSound> sounds = new List<eSound>(m_PlayingSounds.Keys);
        foreach (eSound sound in sounds)
        {
            if (IsVoice(sound) == bVoice)
            {
                m_PlayingSounds.Remove(sound);
            }
        }
    }
}
