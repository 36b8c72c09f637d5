/*
 * The bar at the top of the menus (page TOP_BAR_SCREEN): the name of the current screen, the home
 * button, and the player's beast points and collected stars. Adding beast points or stars here also
 * adds them to the save data. The home button (and the back key while it is shown) closes an open
 * store overlay, or goes back to the title screen (to the map when the traits screen was opened from
 * the map).
 */
using System.Collections;
using UnityEngine;
using TMPro;
using ElneRex.UI;

public class cTopBarScreen : MonoBehaviour, IAwake, IUIBackButtonListener
{
    public TextMeshProUGUI m_GameStateText;
    public TextMeshProUGUI m_BeastPointsText;
    public TextMeshProUGUI m_StarPointsText;
    public GameObject m_HomeButton;

    /// <summary>
    /// Shown as the screen name on the title screen.
    /// </summary>
    public string m_TitleScreenText = "MENU";

    public float m_fTallyDuration = 0.5f;

    Coroutine m_BeastPointsTally;

    public void OnAwake()
    {
        Main.m_TopBarScreen = this;
    }

    void OnEnable()
    {
        RefreshBeastPoints();
        RefreshStarPoints();

        if (Main.BackButtonManager != null)
        {
            Main.BackButtonManager.RegisterBackButton(this);
        }
    }

    void OnDisable()
    {
        m_BeastPointsTally = null;

        if (Main.BackButtonManager != null)
        {
            Main.BackButtonManager.DeRegisterBackButton(this);
        }
    }

    public void SetGameStateText(string text)
    {
        m_GameStateText.SetText(text);
    }

    /// <summary>
    /// The title screen shows the game's title in the bar and has no home button.
    /// </summary>
    public void SetGameStateTitleText()
    {
        m_GameStateText.SetText(m_TitleScreenText);
        HideHomeButton();
    }

    public void ShowHomeButton()
    {
        m_HomeButton.SetActive(true);
    }

    public void HideHomeButton()
    {
        m_HomeButton.SetActive(false);
    }

    /// <summary>
    /// Adds to the saved beast points (0 only redraws). With bAnimate the counter counts up.
    /// </summary>
    public void AddBeastPoints(int amount, bool bAnimate = false)
    {
        int nFrom = Main.SaveDataPlayer.GetBeastPoints();
        Main.SaveDataPlayer.SetBeastPoints(nFrom + amount);

        if (m_BeastPointsTally != null)
        {
            StopCoroutine(m_BeastPointsTally);
            m_BeastPointsTally = null;
        }

        if (bAnimate && amount != 0 && gameObject.activeInHierarchy)
        {
            m_BeastPointsTally = StartCoroutine(TallyBeastPoints(nFrom));
        }
        else
        {
            RefreshBeastPoints();
        }
    }

    /// <summary>
    /// Adds stars won to the saved total of collected stars.
    /// </summary>
    public void AddStarPoints(int amount, bool bAnimate)
    {
        Main.SaveDataPlayer.IncreaseStarsCollected(amount);
        RefreshStarPoints();
    }

    void RefreshBeastPoints()
    {
        cGlobalData.SetFormattedNumber(m_BeastPointsText, Main.SaveDataPlayer.GetBeastPoints());
    }

    void RefreshStarPoints()
    {
        cGlobalData.SetFormattedNumber(m_StarPointsText, Main.SaveDataPlayer.GetStarsCollected());
    }

    IEnumerator TallyBeastPoints(int nFrom)
    {
        float fTime = 0.0f;
        while (fTime < m_fTallyDuration)
        {
            int nTo = Main.SaveDataPlayer.GetBeastPoints();
            cGlobalData.SetFormattedNumber(m_BeastPointsText, nFrom + (int)((nTo - nFrom) * (fTime / m_fTallyDuration)));
            yield return null;
            fTime += Time.unscaledDeltaTime;
        }

        m_BeastPointsTally = null;
        RefreshBeastPoints();
    }

    public void OnHomeButtonPressed()
    {
        if (Main.GameManager.IsTransitioning() || Main.UIManager.IsTransitioning())
        {
            return;
        }

        Main.AudioManager.TryPlaySound(cAudioManager.eSound.BUTTON_PRESS);

        // An overlay store page closes first.
        if (ClosePage(cPage.ePage.STORE_SCREEN) | ClosePage(cPage.ePage.ENERGY_SCREEN))
        {
            if (Main.GameManager.m_State == cGameManager.eState.TITLE_SCREEN)
            {
                SetGameStateTitleText();
            }
            return;
        }

        cGameManager.eState state = Main.GameManager.m_State;
        if (state == cGameManager.eState.TITLE_SCREEN)
        {
            return;
        }

        if (state == cGameManager.eState.TRAITS && cTraitsScreen.m_bCameFromLevelSelectScreen)
        {
            Main.GameManager.TransitionToState(cGameManager.eState.LEVEL_SELECT);
        }
        else
        {
            Main.GameManager.TransitionToState(cGameManager.eState.TITLE_SCREEN);
        }
    }

    bool ClosePage(cPage.ePage page)
    {
        cPage pageObject = Main.UIManager.TryGetPage(page);
        if (pageObject != null && pageObject.IsPageActive())
        {
            Main.UIManager.HidePage(page);
            return true;
        }
        return false;
    }

    public bool BackButtonPressed()
    {
        if (!m_HomeButton.activeSelf)
        {
            return false;
        }

        OnHomeButtonPressed();
        return true;
    }
}
