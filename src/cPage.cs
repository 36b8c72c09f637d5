/*
 * One UI page. The page prefab is a root holding this component and, as its first child, the
 * page's content (its screen components), which starts inactive. When cUIManager instantiates the
 * prefab the page registers itself by its enum and wakes every IAwake component of its content,
 * inactive ones included. Show activates the content and Hide deactivates it; either way a short
 * fixed transition follows, at whose end the game manager is told (PageTransitionInEnded /
 * PageTransitionOutEnded). The transition runs on unscaled time, so a paused game does not hold it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class cPage : MonoBehaviour
{
    public enum ePage
    {
        NOT_SET,
        NONE,

        // Menus
        TITLE_SCREEN,
        PRIVACY_SCREEN,
        TOP_BAR_SCREEN,
        VIDEO_BACKGROUND_SCREEN,
        TRANSITION_SCREEN,
        LEVEL_SELECT_SCREEN,
        LEVEL_LOADING_SCREEN,
        CHARACTER_SELECT_SCREEN,
        SETTINGS_SCREEN,
        CREDITS_SCREEN,
        TRAITS_SCREEN,
        SPONSORS_SCREEN,
        DAILY_REWARDS_SCREEN,
        STORE_SCREEN,
        ENERGY_SCREEN,
        FREE_GIFT_SCREEN,

        // Gameplay
        GAMEPLAY_SCREEN,
        EFFECTS_SCREEN,
        FADE_TO_BLACK_SCREEN,
        TAP_TO_SKIP_SCREEN,
        PAUSE_SCREEN,
        OBJECTIVE_PROGRESS_SCREEN,

        // End of a run
        REPLAY_SCREEN,
        GAME_OVER_SCREEN,
        RESULTS_SCREEN,
        LEADERBOARD_SCREEN,
        NARRATIVE_SCREEN,
        YOU_WON_SCREEN,

        // Popups
        LEVEL_UP_SCREEN,
        OBJECTIVE_COMPLETE_SCREEN,
        RATE_ME_SCREEN,
        VIDEO_LOADING_SCREEN,
        PURCHASE_IN_PROGRESS_SCREEN,
        ELNEREX_MESSAGE_SCREEN,
        ADS_POPUP_SCREEN
    }

    enum eTransition
    {
        NONE,
        IN,
        OUT
    }

    public ePage m_Page = ePage.NOT_SET;

    /// <summary>
    /// Written to the top bar when the page is shown; "[clear]" blanks the bar and "[stage]" is
    /// replaced by the level number (see cUIManager.ShowPage). Empty leaves the bar as it is.
    /// </summary>
    public string m_TopBarText = string.Empty;

    /// <summary>
    /// Length of the in and out transitions in seconds.
    /// </summary>
    public float m_fTransitionTime = 0.25f;

    eTransition m_Transition = eTransition.NONE;
    Coroutine m_TransitionRoutine;
    int m_nShownCount = 0;
    Animator m_Animator;

    void Awake()
    {
        Main.UIManager.RegisterPage(m_Page, this);

        // The content is inactive, so its components have not woken; IAwake lets them register.
        MonoBehaviour[] behaviours = GetComponentsInChildren<MonoBehaviour>(true);
        for (int i = 0; i < behaviours.Length; i++)
        {
            IAwake awake = behaviours[i] as IAwake;
            if (awake != null)
            {
                awake.OnAwake();
            }
        }
    }

    GameObject GetContent()
    {
        return transform.GetChild(0).gameObject;
    }

    public void Show()
    {
        StopTransition();

        m_nShownCount++;
        GetContent().SetActive(true);

        m_Transition = eTransition.IN;
        m_TransitionRoutine = StartCoroutine(TransitionRoutine());
    }

    public void Hide()
    {
        // A page that is already hidden (or hiding) stays as it is.
        if (!GetContent().activeSelf)
        {
            return;
        }

        StopTransition();

        GetContent().SetActive(false);

        m_Transition = eTransition.OUT;
        m_TransitionRoutine = StartCoroutine(TransitionRoutine());
    }

    IEnumerator TransitionRoutine()
    {
        float fTime = 0.0f;
        while (fTime < m_fTransitionTime)
        {
            yield return null;
            fTime += Time.unscaledDeltaTime;
        }

        m_TransitionRoutine = null;

        if (m_Transition == eTransition.IN)
        {
            TransitionInComplete();
        }
        else if (m_Transition == eTransition.OUT)
        {
            TransitionOutComplete();
        }
    }

    void StopTransition()
    {
        if (m_TransitionRoutine != null)
        {
            StopCoroutine(m_TransitionRoutine);
            m_TransitionRoutine = null;
        }
    }

    /// <summary>
    /// Ends a running in transition at once. Does nothing otherwise.
    /// </summary>
    public void TransitionInComplete()
    {
        if (m_Transition != eTransition.IN)
        {
            return;
        }

        StopTransition();
        m_Transition = eTransition.NONE;
        Main.GameManager.PageTransitionInEnded(m_Page);
    }

    /// <summary>
    /// Ends a running out transition at once. Does nothing otherwise.
    /// </summary>
    public void TransitionOutComplete()
    {
        if (m_Transition != eTransition.OUT)
        {
            return;
        }

        StopTransition();
        m_Transition = eTransition.NONE;
        Main.GameManager.PageTransitionOutEnded(m_Page);
    }

    public bool IsInTransition()
    {
        return m_Transition != eTransition.NONE;
    }

    public bool IsPageActive()
    {
        return GetContent().activeSelf;
    }

    public int GetShownCount()
    {
        return m_nShownCount;
    }

    public Animator GetAnimator()
    {
        if (m_Animator == null)
        {
            m_Animator = GetComponentInChildren<Animator>(true);
        }
        return m_Animator;
    }

    public void SetButtonsInteractable(bool interactable)
    {
        Button[] buttons = GetComponentsInChildren<Button>(true);
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].interactable = interactable;
        }
    }
}
