/*
 * The shared popup on page RATE_ME_SCREEN. A caller fills it with one of the Setup methods and then
 * shows the page. Its buttons: OK and Cancel close it (running the close callback, if any); Go
 * closes it and runs the callback it was given; Confirm closes it and completes the purchase that
 * was being confirmed (a trait upgrade on the traits screen or a kit on the kit selector). The back
 * key closes it too. As the rate-me question, Go rates the game, Cancel (or the back key) asks again
 * later and Never stops asking; each answer goes to cRateMeManager.
 */
using System;
using UnityEngine;
using TMPro;
using ElneRex.UI;

public class cGenericPopupScreen : MonoBehaviour, IAwake, IUIBackButtonListener
{
    enum ePurchase
    {
        NONE,
        TRAIT,
        KIT
    }

    public TextMeshProUGUI m_TitleText;
    public TextMeshProUGUI m_ContentText;
    public GameObject m_BeastPointsIcon;
    public GameObject m_OkButton;
    public GameObject m_GoButton;
    public GameObject m_ConfirmButton;
    public GameObject m_CancelButton;
    public GameObject m_NeverButton;

    Action m_OnGo;
    Action m_OnClose;
    ePurchase m_Purchase = ePurchase.NONE;

    public void OnAwake()
    {
        Main.m_GenericPopupScreen = this;
    }

    void OnEnable()
    {
        if (Main.BackButtonManager != null)
        {
            Main.BackButtonManager.RegisterBackButton(this);
        }
    }

    void OnDisable()
    {
        if (Main.BackButtonManager != null)
        {
            Main.BackButtonManager.DeRegisterBackButton(this);
        }
    }

    // ---------------------------------------------------------------- Setups

    public void SetupGeneric(string content, string title, Action onGo, Action onClose, ePopupText text, ePopupItem item, ePopupButtons buttons)
    {
        Setup(title, content, text, item, buttons);
        m_OnGo = onGo;
        m_OnClose = onClose;
    }

    public void SetupRequireTraitLevelPopup(string error, eTrait trait, Action onGoToTraits)
    {
        Setup(TraitName(trait), error, ePopupText.TitleAndText, ePopupItem.None, ePopupButtons.GoCancel);
        m_OnGo = onGoToTraits;
    }

    public void SetupTraitUnlockedPopup(eTraitUnlock unlock)
    {
        string strName = unlock.ToString().ToUpper();
        Setup("SKILL UNLOCKED", string.Format("You unlocked the {0} skill!\nUpgrade it on the skill screen.", strName), ePopupText.TitleAndText, ePopupItem.None, ePopupButtons.Ok);
    }

    public void SetupBeastPointFTUEPopup(int amount)
    {
        Setup("BEAST POINTS", string.Format("You earned {0} Beast Points!\nSpend them on the skill screen to upgrade your skills.", amount), ePopupText.TitleAndText, ePopupItem.BeastPoints, ePopupButtons.Ok);
    }

    public void SetupTraitPurchaseConfirmation(int price, string itemName)
    {
        Setup(itemName, string.Format("Upgrade {0} for {1} Beast Points?", itemName, price), ePopupText.TitleAndText, ePopupItem.BeastPoints, ePopupButtons.ConfirmCancel);
        m_Purchase = ePurchase.TRAIT;
    }

    public void SetupKitPurchaseConfirmation(int price, string kitName)
    {
        Setup(kitName, string.Format("Buy the {0} kit for {1} Beast Points?", kitName, price), ePopupText.TitleAndText, ePopupItem.BeastPoints, ePopupButtons.ConfirmCancel);
        m_Purchase = ePurchase.KIT;
    }

    /// <summary>
    /// After a run: asks for a rating when cRateMeManager's rules pass (they record the ask).
    /// </summary>
    public void TryShowRateMePopup()
    {
        if (Main.RateMeManager.TryShowRateMePopupAndClearConditions())
        {
            SetupRateMePopup();
            Main.UIManager.ShowPage(cPage.ePage.RATE_ME_SCREEN);
        }
    }

    public void SetupRateMePopup()
    {
        Setup("RATE US", "Enjoying the game?\nPlease rate it!", ePopupText.TitleAndText, ePopupItem.None, ePopupButtons.GoCancel);
        m_NeverButton.SetActive(true);
        m_OnGo = Main.RateMeManager.PlayerResponse_DoRateMe;
        m_OnClose = Main.RateMeManager.PlayerResponse_DontRateMe;
    }

    public void SetupInsufficientBeastPoints(string itemName)
    {
        Setup("NOT ENOUGH BEAST POINTS", string.Format("You need more Beast Points for {0}.", itemName), ePopupText.TitleAndText, ePopupItem.BeastPoints, ePopupButtons.Ok);
    }

    void Setup(string title, string content, ePopupText text, ePopupItem item, ePopupButtons buttons)
    {
        m_OnGo = null;
        m_OnClose = null;
        m_Purchase = ePurchase.NONE;

        m_TitleText.gameObject.SetActive(text == ePopupText.TitleAndText);
        m_TitleText.SetText(title ?? string.Empty);
        m_ContentText.SetText(content ?? string.Empty);

        m_BeastPointsIcon.SetActive(item == ePopupItem.BeastPoints);

        m_OkButton.SetActive(buttons == ePopupButtons.Ok);
        m_GoButton.SetActive(buttons == ePopupButtons.GoCancel);
        m_ConfirmButton.SetActive(buttons == ePopupButtons.ConfirmCancel);
        m_CancelButton.SetActive(buttons != ePopupButtons.Ok);
        m_NeverButton.SetActive(false);
    }

    static string TraitName(eTrait trait)
    {
        return trait.ToString().ToUpper().Replace('_', ' ');
    }

    // ---------------------------------------------------------------- Buttons

    public void OnOkPressed()
    {
        Main.AudioManager.TryPlaySound(cAudioManager.eSound.BUTTON_PRESS);
        Close();
    }

    public void OnCancelPressed()
    {
        Main.AudioManager.TryPlaySound(cAudioManager.eSound.BUTTON_PRESS);
        Close();
    }

    public void OnGoPressed()
    {
        Main.AudioManager.TryPlaySound(cAudioManager.eSound.BUTTON_PRESS);

        Action onGo = m_OnGo;
        m_OnClose = null;
        Close();

        if (onGo != null)
        {
            onGo();
        }
    }

    public void OnConfirmPressed()
    {
        ePurchase purchase = m_Purchase;
        m_OnClose = null;
        Close();

        // The screens play their own purchase sounds.
        switch (purchase)
        {
            case ePurchase.TRAIT:
                Main.m_TraitsScreen.OnPurchaseConfirm();
                break;
            case ePurchase.KIT:
                Main.m_TraitUniformSelector.ConfirmPurchaseSelectedTeam();
                break;
        }
    }

    public void OnNeverPressed()
    {
        Main.AudioManager.TryPlaySound(cAudioManager.eSound.BUTTON_PRESS);
        m_OnClose = null;
        Close();
        Main.RateMeManager.PlayerResponse_DidNotLike();
    }

    public bool BackButtonPressed()
    {
        OnCancelPressed();
        return true;
    }

    void Close()
    {
        Action onClose = m_OnClose;
        m_OnGo = null;
        m_OnClose = null;
        m_Purchase = ePurchase.NONE;

        Main.UIManager.HidePage(cPage.ePage.RATE_ME_SCREEN);

        if (onClose != null)
        {
            onClose();
        }
    }
}
