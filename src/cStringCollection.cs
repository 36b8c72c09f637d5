/*
 * A list of strings (the enemy names rendered by cTextureGenerationManager). Entries are dealt in
 * a shuffled order: each one comes once before any repeats, then the list is shuffled again.
 */
using System.Collections.Generic;
using UnityEngine;

public class cStringCollection : MonoBehaviour
{
    public string[] m_Entries = new string[0];

    private List<string> m_Shuffled = new List<string>();

    /// <summary>
    /// The next entry of the shuffled order; empty when the collection has no entries.
    /// </summary>
    public string GetShuffledRandomEntry()
    {
        if (m_Entries.Length == 0)
        {
            return string.Empty;
        }

        if (m_Shuffled.Count == 0)
        {
            m_Shuffled.AddRange(m_Entries);
            for (int i = m_Shuffled.Count - 1; i > 0; i--)
            {
                int j = Random.Range(0, i + 1);
                string temp = m_Shuffled[i];
                m_Shuffled[i] = m_Shuffled[j];
                m_Shuffled[j] = temp;
            }
        }

        string entry = m_Shuffled[m_Shuffled.Count - 1];
        m_Shuffled.RemoveAt(m_Shuffled.Count - 1);
        return entry;
    }
}
