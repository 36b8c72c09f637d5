/*
 * Shared constants and helpers: a map from store item strings to an item enum, the UI layer index,
 * PlayerPrefs key names, and text formatting for numbers and times. The formatters use one static
 * cSpeedString buffer that every call clears and refills, so each result should be used before the
 * next formatting call. Callers that need their own buffer pass it to SetFormattedNumber.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public static class cGlobalData {
    public enum eSoomlaID {
        NOT_SET,
        LOCKER_KEYS_CURRENCY_ITEM_ID,
        COINS_CURRENCY_ITEM_ID
    }

    // Soomla
    public static Dictionary<string, eSoomlaID> StringToSoomlaID = new Dictionary<string, eSoomlaID>() {
        { "INVALID_ID", eSoomlaID.NOT_SET },
        { "currency_lcoker_keys", eSoomlaID.LOCKER_KEYS_CURRENCY_ITEM_ID },
        { "currency_coins", eSoomlaID.COINS_CURRENCY_ITEM_ID },
    };

    // Layers
    public static int   Layer_UI            = LayerMask.NameToLayer("UI");

    /// <summary>
    /// Sets the layer on this object and then on every descendant, depth first.
    /// </summary>
    public static void SetLayerRecursively(Transform objectTransform, int newLayer) {
        objectTransform.gameObject.layer = newLayer;
        Transform ChildTransform = null;
        int NumChildren = objectTransform.childCount;
        for (int ChildIndex = 0; ChildIndex < NumChildren; ++ChildIndex) {
            ChildTransform = objectTransform.GetChild(ChildIndex);
            if (ChildTransform != null) {
                SetLayerRecursively(ChildTransform, newLayer);
            }
        }
    }

    // Tweakable keys
    public const string PREF_KEY_QUALITY_LEVEL      = "prefs_key_quality_level";
    /// <summary>
    /// FFMessageManager reads this key to get the run count of the current session.
    /// </summary>
    public const string PREFS_KEY_RUNS_PER_SESSION  = "prefs_key_runs_per_session";
    public const string PREFS_BOARD_STORE_SCROLL    = "prefs_board_store_scroll";
    public const string PREF_KEY_BATTERY_SAVER      = "prefs_key_battery_saver";

    // String utilities
    public static cSpeedString m_SpeedString = new cSpeedString(64);

    /// <summary>
    /// Inserts commas every three digits from the right and stops before the first digit or the
    /// minus sign; working right to left keeps the earlier indices valid. Trace: 1234567 has length
    /// 7, with inserts at 4 then 1, giving 1,234,567; -1234 has length 5, with one insert at 2,
    /// giving -1,234.
    /// </summary>
    private static void FormatNumber(int number, cSpeedString speedString) {
        speedString.Clear();
        speedString.Append(number);
        int NumIntegers = speedString.string_builder.Length;
        int FirstDigit = (number < 0) ? 1 : 0;
        for (int StrIndex = (NumIntegers - 3); StrIndex > FirstDigit; StrIndex -= 3) {
            speedString.string_builder.Insert(StrIndex, ",");
        }
    }

    public static void SetFormattedNumber(TMP_Text textObject, int number) {
        FormatNumber(number, m_SpeedString);
        textObject.SetText(m_SpeedString.string_base);
    }

    public static void SetFormattedNumber(cSpeedString speedString, int number) {
        FormatNumber(number, speedString);
    }

    public static void SetFormattedTime(TMP_Text textObject, float seconds, bool alwaysShowHours, bool alwaysShowMinutes, bool showFraction) {
        FormatTime(seconds, alwaysShowHours, alwaysShowMinutes, showFraction);
        textObject.SetText(m_SpeedString.string_base);
    }

    public static string GetFormattedTime(float seconds, bool alwaysShowHours, bool alwaysShowMinutes, bool showFraction) {
        FormatTime(seconds, alwaysShowHours, alwaysShowMinutes, showFraction);
        return m_SpeedString.string_base;
    }

    private static void FormatTime(float seconds, bool alwaysShowHours, bool alwaysShowMinutes, bool showFraction) {
        // Without a fraction, seconds round up, so 59.2 gives 60 and shows 01:00; with a fraction
        // they round down and the rest becomes hundredths, so 61.257 shows 01:01.25.
        int numSeconds = (!showFraction ? Mathf.CeilToInt(seconds) : Mathf.FloorToInt(seconds));
        int numMinutes = numSeconds / 60;
        int numHours = numMinutes / 60;
        int secondFraction = (!showFraction ? 0 : (int)((seconds - numSeconds) * 100.0f));

        m_SpeedString.Clear();

        // Hours format applies once the total reaches 60 minutes, e.g. 3725 s gives 01:02:05; both
        // flags are ignored here.
        if (numMinutes >= 60) {
            numSeconds -= numMinutes * 60;
            numMinutes -= numHours * 60;
            if (numHours < 10) {
                m_SpeedString.Append("0");
            }
            m_SpeedString.Append(numHours);
            m_SpeedString.Append(":");
            if (numMinutes < 10) {
                m_SpeedString.Append("0");
            }
            m_SpeedString.Append(numMinutes);
            m_SpeedString.Append(":");
            if (numSeconds < 10) {
                m_SpeedString.Append("0");
            }
            m_SpeedString.Append(numSeconds);
        } else if (numSeconds >= 60) {
            numSeconds -= numMinutes * 60;
            if (alwaysShowHours) {
                m_SpeedString.Append("00:");
            }
            if (numMinutes < 10) {
                m_SpeedString.Append("0");
            }
            m_SpeedString.Append(numMinutes);
            m_SpeedString.Append(":");
            if (numSeconds < 10) {
                m_SpeedString.Append("0");
            }
            m_SpeedString.Append(numSeconds);
        } else {
            if (alwaysShowHours) {
                m_SpeedString.Append("00:");
            }
            if (alwaysShowMinutes) {
                m_SpeedString.Append("00:");
            }
            if (numSeconds < 10) {
                m_SpeedString.Append("0");
            }
            m_SpeedString.Append(numSeconds);
        }

        // Fraction string
        if (showFraction) {
            m_SpeedString.Append(".");
            if (secondFraction < 10) {
                m_SpeedString.Append("0");
            }
            m_SpeedString.Append(secondFraction);
        }
    }
}
