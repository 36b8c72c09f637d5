/*
 * The overlay of the truck-trait upgrade tutorial (pointer and hint over the traits button or the
 * truck upgrade). The map switches it on when the tutorial starts and the traits screen switches it
 * off when the truck reaches tier 2. Each page has its own copy, so a copy that opens after the
 * tutorial has ended (cGameManager.m_bTraitUpgradeFTUEActive false) switches itself off.
 */
using UnityEngine;

public class cTraitFtueSubScreen : MonoBehaviour
{
    public GameObject m_FtueHolder;

    private void OnEnable()
    {
        if (!Main.GameManager.m_bTraitUpgradeFTUEActive)
        {
            SetFtueActive(false);
        }
    }

    public void SetFtueActive(bool active)
    {
        m_FtueHolder.SetActive(active);
    }
}
