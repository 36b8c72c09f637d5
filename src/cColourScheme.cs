/*
 * The colours of a team kit. The player's name texture is tinted with the number fill colour.
 */
using System;
using UnityEngine;

[Serializable]
public class cColourScheme
{
    public Color m_NumberFillColour = Color.white;
}
