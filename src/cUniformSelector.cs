/*
 * Lets the player cycle through team kits by holding left or right buttons, preview each kit on a
 * character model, and buy locked kits with beast points. The selection starts at the saved team
 * on enable. It is written back on disable only if it changed and the chosen kit is unlocked.
 * While a button is held, Update steps the index on a timer and wraps at both ends.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using PlayFab.ClientModels;

public class cUniformSelector : MonoBehaviour
{
    private void Awake()
    {
        Main.m_TraitUniformSelector = this;
    }

    private void OnEnable()
    {
        // The team array and its last index are fetched only on the first enable.
        if (m_TeamDataArray == null)
        {
            m_TeamDataArray = Main.m_CharacterCreationManager.m_TeamArray;
            m_nLastTeamIndex = m_TeamDataArray.Length - 1;
        }

        m_nOriginalTeamIndex = Main.SaveDataPlayer.GetPlayerTeam();
        m_nSelectedTeamIndex = m_nOriginalTeamIndex;

        RefreshModel();
        RefreshUI();
    }

    private void OnDisable()
    {
        // A locked kit still selected on exit is dropped, and the original team stays saved.
        if (m_nOriginalTeamIndex != m_nSelectedTeamIndex && Main.SaveDataPlayer.GetTeamUnlocked(m_nSelectedTeamIndex))
        {
            Main.SaveDataPlayer.SetPlayerTeam(m_nSelectedTeamIndex);
            Main.SaveDataManager.SaveGame();

            m_nOriginalTeamIndex = m_nSelectedTeamIndex;

            Main.m_TexGenManager.GeneratePlayerNameTexture();
        }
    }

    private void Update()
    {
        // m_nHoldDirection is the step added to the index, and 0 means no button is held.
        if (m_nHoldDirection != 0)
        {
            m_fIntervalTimer -= Time.deltaTime;
            if (m_fIntervalTimer <= 0.0f)
            {
                // The first three steps use m_fShortHoldInterval and later ones use
                // m_fLongHoldInterval. With the defaults, steps happen at 0, 1, 2 and 3 seconds,
                // then every 0.2 seconds, because the timer starts at 0.
                m_fIntervalTimer = m_nHoldCount <= 2 ? m_fShortHoldInterval : m_fLongHoldInterval;

                int nNewTeamID = m_nSelectedTeamIndex + m_nHoldDirection;

                // Wraps around at both ends: with 5 teams, stepping back from 0 gives 4, and
                // stepping forward from 4 gives 0.
                if (nNewTeamID < 0)
                {
                    nNewTeamID = m_nLastTeamIndex;
                }
                else if (nNewTeamID > m_nLastTeamIndex)
                {
                    nNewTeamID = 0;
                }

                Main.AudioManager.TryPlaySound(cAudioManager.eSound.BUTTON_PRESS);
                m_nSelectedTeamIndex = nNewTeamID;
                RefreshModel();
                RefreshUI();
                m_nHoldCount++;
            }
        }
    }

    public void OnHoldDownStarted(int dir)
    {
        m_nHoldDirection = dir;
        m_fIntervalTimer = 0.0f;
        m_nHoldCount = 0;
    }

    public void OnHoldDownEnded()
    {
        m_nHoldDirection = 0;
        RefreshModel();
        RefreshUI();
    }

    /// <summary>
    /// m_nTeamPrice holds the price RefreshUI last loaded, and RefreshUI loads it only for locked
    /// kits.
    /// </summary>
    public void TryPurchaseSelectedTeam()
    {
        Debug.Log("Try purchase selected team button pressed");

        int  nHas = Main.SaveDataPlayer.GetBeastPoints();

		if (nHas >= m_nTeamPrice)
		{
            Main.AudioManager.TryPlaySound(cAudioManager.eSound.BUTTON_PRESS);
            Main.m_GenericPopupScreen.SetupKitPurchaseConfirmation(m_nTeamPrice, m_TeamDataArray[m_nSelectedTeamIndex].m_DisplayName);
        }
		else
		{
			Main.AudioManager.TryPlaySoundPitched(cAudioManager.eSound.BUTTON_PRESS, 0.6f);
            Main.m_GenericPopupScreen.SetupInsufficientBeastPoints(m_TeamDataArray[m_nSelectedTeamIndex].m_DisplayName);
        }

        // Attempt to show the rate us popup.
        Main.UIManager.ShowPage(cPage.ePage.RATE_ME_SCREEN);
    }

    /// <summary>
    /// Clamps the balance at zero, marks the kit unlocked and saves, but does not change the
    /// player's team; OnDisable applies that now that the kit is unlocked. The analytics item id is
    /// 1-based, so index 0 logs "Kit_1".
    /// </summary>
    public void ConfirmPurchaseSelectedTeam()
    {
        int nHas = Main.SaveDataPlayer.GetBeastPoints();
        int nNew = Mathf.Max(0, nHas - m_nTeamPrice);

        Main.SaveDataPlayer.SetBeastPoints(nNew);
        Main.SaveDataPlayer.SetTeamUnlocked(m_nSelectedTeamIndex, true);
        Main.m_TopBarScreen.AddBeastPoints(0);

        // Analytics
        Main.AnalyticsManager.NewResourceEvent(
            GameAnalyticsSDK.GAResourceFlowType.Sink, 
            "BeastPoints", 
            m_nTeamPrice, "Kit", 
            string.Format("Kit_{0}", m_nSelectedTeamIndex + 1)
        );

        Main.AudioManager.TryPlaySound(cAudioManager.eSound.UI_SPEND_BP);

        Main.SaveDataManager.SaveGame();

        Main.AnalyticsManager.LogKitPurchase(m_TeamDataArray[m_nSelectedTeamIndex].m_DisplayName, m_nTeamPrice);

        RefreshUI();
    }

    /// <summary>
    /// The selected team is written to save data only while InitializeAsPlayer runs, and the
    /// original team is then put back, so the preview never commits the choice.
    /// </summary>
    private void RefreshModel()
    {
        Main.SaveDataPlayer.SetPlayerTeam(m_nSelectedTeamIndex);
        m_Character.InitializeAsPlayer();
        Main.SaveDataPlayer.SetPlayerTeam(m_nOriginalTeamIndex);
    }

    private void RefreshUI()
    {
        bool bIsTeamUnlocked = Main.SaveDataPlayer.GetTeamUnlocked(m_nSelectedTeamIndex);

        m_LockedHolder.SetActive(!bIsTeamUnlocked);

        if ( bIsTeamUnlocked == false )
        {
            m_nTeamPrice = m_TeamDataArray[m_nSelectedTeamIndex].m_TeamPrice;
            m_CostText.SetText(m_nTeamPrice.ToString());
        }

        m_TeamNameText.SetText(m_TeamDataArray[m_nSelectedTeamIndex].m_DisplayName);
        // Shows a 1-based position; for example, index 2 of 8 teams reads "3/8".
        m_ArrayIndexText.SetText(string.Format("{0}/{1}", m_nSelectedTeamIndex + 1, m_TeamDataArray.Length));
    }

    [SerializeField]
    int m_nTeamPrice = 10;

    int m_nOriginalTeamIndex = -1;
    int m_nSelectedTeamIndex = -1;
    int m_nLastTeamIndex = -1;

    float m_fIntervalTimer = 0.0f;
    int m_nHoldCount = 0;
    int m_nHoldDirection = 0;

    [SerializeField]
    private cCharacterCreationReferences m_Character = null;

    [SerializeField]
    [Space( 10.0f)]
    private Button m_LeftButton = null;
    [SerializeField]
    private Button m_RightButton = null;

    [SerializeField]
    [Space(10.0f)]
    private GameObject m_LockedHolder = null;

    [SerializeField]
    [Space(10.0f)]
    private TextMeshProUGUI m_TeamNameText = null;
    [SerializeField]
    private TextMeshProUGUI m_CostText = null;
    [SerializeField]
    private TextMeshProUGUI m_ArrayIndexText = null;

    [SerializeField]
    [Space(10.0f)]
    private float m_fShortHoldInterval = 1.0f;
    [SerializeField]
    private float m_fLongHoldInterval = 0.2f;

    private cTeamData[] m_TeamDataArray = null;
}
