/*
 * Holds the textures the texture generation manager renders: slot 0 of each array is the player's
 * own name / number, the other slots the opponents' names and the numbers 01 to 99.
 */
using System;
using UnityEngine;

[Serializable]
public class cCharacterCreationLookup
{
    public Texture2D[] m_KitNameTextures = new Texture2D[0];
    public Texture2D[] m_KitNumberTextues = new Texture2D[0];
}
