/*
 * The icon of one real-money store package, listed on cFatStoreManager.m_IAPIcons and looked up by
 * the package's Soomla id.
 */
using UnityEngine;

[System.Serializable]
public class cIAPIcons
{
    public string m_SoomlaID = string.Empty;
    public Texture2D m_Texture;

    public string GetSoomlaID()
    {
        return m_SoomlaID;
    }

    public Texture2D GetTexture()
    {
        return m_Texture;
    }

    public void GetTexture(out Texture2D texture)
    {
        texture = m_Texture;
    }
}
