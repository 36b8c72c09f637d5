/*
 * Builds the menu pages at startup and serves as the lookup point for them. Each prefab in
 * m_PageDrawOrder is instantiated under the canvas named UI with its content hidden, then ordered
 * so later entries draw on top; the pages register themselves by enum. ShowPage and HidePage
 * settle any running transition, notify the game manager, and update the top bar's text and home
 * button from the current game state. The class also converts device safe-area insets into canvas
 * units and keeps registries of labels and coin displays that other code updates by key.
 */
using System.Collections.Generic;
using UnityEngine;
using UICore;

public class cUIManager : MonoBehaviour
{
    /// <summary>
    /// Found by name in Start when left unassigned.
    /// </summary>
    [HideInInspector]
    public Camera m_UICamera;

    // UI Border values in pixels
    [HideInInspector]
    public static float m_SafeBorderTop;
    [HideInInspector]
    public static float m_SafeBorderBottom;
    [HideInInspector]
    public static float m_SafeBorderLeft;
    [HideInInspector]
    public static float m_SafeBorderRight;

    /// <summary>
    /// The insets converted to canvas units by RecalculateUIBorders. These are per instance, while
    /// the pixel values are static so they can be set before the manager exists.
    /// </summary>
    [HideInInspector]
    public float m_UIBorderTop;
    [HideInInspector]
    public float m_UIBorderBottom;
    [HideInInspector]
    public float m_UIBorderLeft;
    [HideInInspector]
    public float m_UIBorderRight;

    [System.Serializable]
    public struct sPageResource
    {
        public cPage.ePage m_Type;
        public GameObject m_Prefab;
    }

    // Order that the pages will be drawn in, this allows pages to be drawn above or below others
    [SerializeField]
    public List<sPageResource> m_PageDrawOrder = new List<sPageResource>();

    

    /// <summary>
    /// Filled by RegisterPage for lookup by enum; m_PageList keeps registration order for the
    /// counting and transition loops.
    /// </summary>
    private Dictionary<cPage.ePage, cPage> m_Pages = new Dictionary<cPage.ePage, cPage>();
    /// <summary>
    /// Holds one label per type, filled by RegisterText.
    /// </summary>
    private Dictionary<cTextUpdater.eText, cTextUpdater> m_TextToUpdate = new Dictionary<cTextUpdater.eText, cTextUpdater>();
    private List<cPage> m_PageList = new List<cPage>();
    private List<cCoinsDisplay> m_CoinsList = new List<cCoinsDisplay>();

    private Transform m_UIHolder;

    private UnityEngine.UI.CanvasScaler m_CanvasScaler;
    /// <summary>
    /// Canvas reference resolution captured in Start; it is the fixed baseline for border scaling.
    /// </summary>
    [HideInInspector]

    public Vector2 m_OriginalReferenceRes = new Vector2();

    private void Awake()
    {
        Main.UIManager = this;        
    }

    private void Start()
    {
        // Make sure that we have a reference to the camera
        if (m_UICamera == null)
        {
            // If there's no camera assigned we'll check all cameras to find UICamera
            Camera[] l_Cameraobjects = FindObjectsOfType<Camera>();
            for (int i = 0, l = l_Cameraobjects.Length; i < l; i++)
            {
                // Needs a camera named exactly UICamera; the first one found is used.
                if (l_Cameraobjects[i].name.CompareTo("UICamera") == 0)
                {
                    m_UICamera = l_Cameraobjects[i];
                    break;
                }
            }
        }

        // The scene must contain a CanvasScaler object named UI, since the lines that follow use
        // it directly.
        m_UIHolder = FindUIHolder();
        m_CanvasScaler = m_UIHolder.GetComponent<UnityEngine.UI.CanvasScaler>();
        // Stored before any scaling, so RecalculateUIBorders always measures against the authored
        // resolution.
        m_OriginalReferenceRes = m_CanvasScaler.referenceResolution;
        



        // Generate the pages
        List<Transform> l_GeneratedPages = new List<Transform>();        
        // Maps each page type to its index in m_PageDrawOrder. Add throws if the same type is
        // listed twice.
        Dictionary<cPage.ePage, int> l_Pages = new Dictionary<cPage.ePage, int>();
        // Start by creating all of the pages in the predefined order
        for (int i = 0; i < m_PageDrawOrder.Count; i++)
        {            
            GameObject l_PagePrefab = m_PageDrawOrder[i].m_Prefab;            
            if (l_PagePrefab == null)
            {
                Debug.LogError("UI page prefab not found: " + m_PageDrawOrder[i].m_Type);                
                continue;
            }
            if (m_PageDrawOrder[i].m_Type == cPage.ePage.NOT_SET)
            {
                Debug.LogError("Page enum on the " + l_PagePrefab.name + " was not set");                
                continue;
            }
            
            // Create the page object and deactivate it        
            GameObject newPage = Instantiate(l_PagePrefab);
            // Only the first child is switched off, so the page root stays active while its
            // content is hidden.
            newPage.transform.GetChild(0).gameObject.SetActive(false);           
            
            // The index also counts skipped entries, so it matches the position in the list rather
            // than the number of pages created.
            l_Pages.Add(m_PageDrawOrder[i].m_Type, i);
            l_GeneratedPages.Add(newPage.transform);
            // Passing false keeps the prefab's local layout instead of its world position.
            newPage.transform.SetParent(m_UIHolder, false);
        }

        // Sort the created pages according to the sibling indexes found in the predefined order
        for (int i = 0, count = l_GeneratedPages.Count; i < count; i++)
        {
            cPage l_page = l_GeneratedPages[i].GetComponent<cPage>();
            if (l_page != null)
            {
                // The page's own m_Page must match a type in the draw order, or the lookup throws.
                // Later entries get higher sibling indexes and so draw above earlier ones.
                l_GeneratedPages[i].SetSiblingIndex(l_Pages[l_page.m_Page]);
            }
        }

        // Calculate the UI borders
        RecalculateUIBorders();
    }

    /// <summary>
    /// Stores the device insets in pixels. If the manager does not exist yet, Start applies them
    /// later through RecalculateUIBorders.
    /// </summary>
    public static void SetSafeAreas(float fTop, float fBottom, float fLeft, float fRight)
    {
        m_SafeBorderTop = fTop;
        m_SafeBorderBottom = fBottom;
        m_SafeBorderLeft = fLeft;
        m_SafeBorderRight = fRight;

        // Recalculate the UI borders
        if (Main.UIManager)
        {
            Main.UIManager.RecalculateUIBorders();
        }
    }

    // Calculates the border values in local UI space. Based on the real device pixel values
    public void RecalculateUIBorders()
    {
        // Screen resolution in the height
        float realScreenHeight = Main.QualityManager.m_NativeResolution.height;

        // The difference of this screen height compared to original
        float heightDifference = m_OriginalReferenceRes.y / realScreenHeight;

        // The difference of the current UI holder height
        heightDifference *= ((RectTransform)m_UIHolder).sizeDelta.y / realScreenHeight;

        // The factor is reference height over screen height, times holder height over screen
        // height, and it is used for all four sides. For example, reference 1920, native 2400 and
        // holder 1920 give 0.8 × 0.8 = 0.64, so a 100 px top inset becomes 64 units. Start must
        // have set m_UIHolder first.
        m_UIBorderTop = m_SafeBorderTop * heightDifference;
        m_UIBorderBottom = m_SafeBorderBottom * heightDifference;
        m_UIBorderLeft = m_SafeBorderLeft * heightDifference;
        m_UIBorderRight = m_SafeBorderRight * heightDifference;
    }

    public void ShowPage(cPage.ePage page)
    {
        // Any page change stops the looping XP sound.
        if (Main.AudioManager.IsSoundPlaying(cAudioManager.eSound.UI_XP_LOOP))
        {
            Main.AudioManager.StopSound(cAudioManager.eSound.UI_XP_LOOP);
        }

        // See if we have a page with the same enum
        if (m_Pages.ContainsKey(page))
        {
            // If we are already in transition then immediately ending any previous actions
            if (m_Pages[page].IsInTransition())
            {
                // A page still transitioning has its out transition finished at once, so Show
                // starts from a settled state.
                m_Pages[page].TransitionOutComplete();
            }

            // The game manager is told before the page shows.
            Main.GameManager.PageTransitionInStarted(page);

            // Show the found page
            cPage resultPage = m_Pages[page];

            resultPage.Show();
            

            // Set texts on top bar screen
            if (Main.m_TopBarScreen != null && !string.IsNullOrEmpty(resultPage.m_TopBarText))
            {
                string sToTopBar = resultPage.m_TopBarText;

                // A [clear] tag anywhere blanks the top bar text. Otherwise [stage] becomes the
                // one-based level number, so level index 2 shows 3. An empty m_TopBarText leaves
                // the top bar untouched.
                if (sToTopBar.Contains("[clear]"))
                {
                    sToTopBar = string.Empty;
                }
                else if (Main.LevelManager != null)
                {
                    sToTopBar = sToTopBar.Replace("[stage]", (Main.LevelManager.m_iCurrentLevelIndex + 1).ToString("0"));
                }

                Main.m_TopBarScreen.SetGameStateText(sToTopBar);
            }
        }
        else
        {
            // Page doesn't exist in the scene
            Debug.LogError("[ShowPage] Page " + page + " doesn't exist in the scene!", gameObject);
        }

        // Show or hide home button based on current game state
        if (Main.m_TopBarScreen != null)
        {
            // Home button visibility follows the game state, not the page, and this runs even when
            // the page was missing.
            cGameManager.eState st = Main.GameManager.m_State;
            if (st == cGameManager.eState.DAILY_REWARDS ||
                st == cGameManager.eState.CHARACTER_SELECT ||
                st == cGameManager.eState.SPONSOR_COLLECTION ||
                st == cGameManager.eState.PAUSE_AFTER_LOAD ||
                st == cGameManager.eState.LEVEL_COMPLETE ||
                st == cGameManager.eState.LEVEL_LOADING)
            {
                Main.m_TopBarScreen.HideHomeButton();
            }
            else if (st == cGameManager.eState.TITLE_SCREEN)
            {
                // The title screen sets the title text and leaves the home button as it was.
                Main.m_TopBarScreen.SetGameStateTitleText();
            }
            else
            {
                Main.m_TopBarScreen.ShowHomeButton();
            }

            // The trait-upgrade tutorial flag overrides the state checks and always hides the
            // button.
            if(Main.GameManager.m_bTraitUpgradeFTUEActive)
            {
                Main.m_TopBarScreen.HideHomeButton();
            }
        }
    }

    /// <summary>
    /// Mirror of ShowPage: an unfinished in transition is completed before hiding. Unlike ShowPage,
    /// an unknown page is ignored without a log.
    /// </summary>
    public void HidePage(cPage.ePage page)
    {
        // See if we have a page with the same enum
        if (m_Pages.ContainsKey(page))
        {
            // If we are already in transition then immediately ending any previous actions
            if (m_Pages[page].IsInTransition())
            {
                m_Pages[page].TransitionInComplete();
            }

            Main.GameManager.PageTransitionOutStarted(page);
            // Hide the found page
            m_Pages[page].Hide();
        }
    }

    public bool IsPageActive(cPage.ePage page)
    {
        // See if we have a page with the same enum
        if (m_Pages.ContainsKey(page))
        {
            // Return the page state
            return m_Pages[page].IsPageActive();
        }
        else
        {
            // Page doesn't exist in the scene
            Debug.LogError("[IsPageActive] Page " + page + " doesn't exist in the scene!", gameObject);
        }
        // Unknown pages count as inactive.
        return false;
    }

    public int GetActivePageCount()
    {
        int result = 0;
        for (int i = 0, l = m_PageList.Count; i < l; i++)
        {
            if (m_PageList[i].IsPageActive())
            {
                result++;
            }
        }
        return result;
    }

    public int GetPageShownCount(cPage.ePage page)
    {
        // See if we have a page with the same enum
        if (m_Pages.ContainsKey(page))
        {
            // Get the amount of times the page was shown
            return m_Pages[page].GetShownCount();
        }
        // Unknown pages report zero shows.
        return 0;
    }

    // Called by the pages on their startup
    public void RegisterPage(cPage.ePage page, cPage pageObject)
    {
        // Add throws if two pages register the same enum; the list keeps registration order.
        m_Pages.Add(page, pageObject);
        m_PageList.Add(pageObject);
    }

    // Called by the texts on their startup
    public void RegisterText(cTextUpdater.eText text, cTextUpdater textUpdater)
    {
        // The first label registered for a type stays; later ones are only logged.
        if (!m_TextToUpdate.ContainsKey(text))
        {
            m_TextToUpdate.Add(text, textUpdater);
        }
        else
        {
            Debug.LogError("cTextUpdater " + text + " already registered!", textUpdater);
        }
    }

    public void UpdateText(cTextUpdater.eText text, int value)
    {
        // Unregistered types are ignored silently.
        if (m_TextToUpdate.ContainsKey(text))
        {
            m_TextToUpdate[text].SetFormattedNumber(value);
        }
    }

    public void UpdateText(cTextUpdater.eText text, string value = null)
    {
        if (m_TextToUpdate.ContainsKey(text))
        {
            // A null string means recompute from settings through RefreshText rather than write
            // text.
            if (value != null)
            {
                m_TextToUpdate[text].SetText(value);
            }
            else
            {
                m_TextToUpdate[text].RefreshText();
            }
        }
    }

    public bool IsTransitioning()
    {
        // True while any registered page is mid-transition.
        for (int i = 0, l = m_PageList.Count; i < l; i++)
        {
            if (m_PageList[i].IsInTransition())
            {
                return true;
            }
        }

        return false;
    }

    public Animator TryGetPageAnimator(cPage.ePage page)
    {
        // See if we have a page with the same enum
        if (m_Pages.ContainsKey(page))
        {
            return m_Pages[page].GetAnimator();
        }

        // Page doesn't exist in the scene, return NULL;
        return null;
    }

    public cPage TryGetPage(cPage.ePage page)
    {
        // See if we have a page with the same enum
        if (m_Pages.ContainsKey(page))
        {
            return m_Pages[page];
        }

        // Page doesn't exist in the scene, return NULL;
        return null;
    }

    public void RegisterCoinsDisplay(cCoinsDisplay item)
    {
        // There is no duplicate check, so a display registered twice is refreshed twice.
        m_CoinsList.Add(item);
    }

    public void RefreshCoinsDisplay()
    {
        for (int i = 0, l = m_CoinsList.Count; i < l; i++)
        {
            m_CoinsList[i].RefreshWithoutDelay();
        }
    }

    public void RefreshCoinsDisplayAfterPurchase()
    {
        for (int i = 0, l = m_CoinsList.Count; i < l; i++)
        {
            m_CoinsList[i].RefreshAfterPurchase();
        }
    }

    public Transform FindUIHolder()
    {
        // First test if we are using the new version of UI prefab
        UnityEngine.UI.CanvasScaler[] l_ScalerObjects = FindObjectsOfType<UnityEngine.UI.CanvasScaler>();
        for (int i = 0, l = l_ScalerObjects.Length; i < l; i++)
        {
            // Matches the CanvasScaler whose object is named exactly UI; the first one found is
            // returned.
            if (l_ScalerObjects[i].name.CompareTo("UI") == 0)
            {
                return l_ScalerObjects[i].transform;
            }
        }

        Debug.LogError("Couldn't find UI holder object, make sure that it is present in the scene and has Canvas Scaler component assigned");
        return null;
    }

    public List<sPageResource> GetPageDrawOrder()
    {
        // Returns the live list, so changes made by the caller alter the manager's draw order.
        return m_PageDrawOrder;
    }
}
