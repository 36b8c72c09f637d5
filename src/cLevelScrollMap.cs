/*
 * Drives a horizontally scrolling level map. At start it builds a connector marker for each level
 * from the level data. It then sets each node's locked or unlocked look, its stars and its path
 * fill from saved progress, and animates the path filling when progress changed since the map was
 * last shown. On enable it compares the saved unlocked level and star total with values cached
 * from the previous showing, picks a plain or an animated refresh, and starts an auto scroll
 * toward the unlocked node. Stargate markers gate progress: the locked gate's index lives in save
 * data, and tapping an open gate fills its line, moves that index to the next gate and saves.
 * Context menu helpers wire node references in the editor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ArabicSupport;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// IAwake's OnAwake only registers this instance on Main; the cached save values are read in
/// Unity's own Awake.
/// </summary>
public class cLevelScrollMap : MonoBehaviour , IAwake {

    #region EDITOR 

    /// <summary>
    /// Side panel that shows a level's details; tapping a node opens it, and scrolling hides it.
    /// </summary>
    [SerializeField] private cLevelSelectSidePanel m_LevelSidePanel;
    [HeaderAttribute( "=====[ TOP ]=====" )]
    [SerializeField] private ScrollRect m_Scroller;
    [SerializeField] private RectTransform m_ViewportRect;
    [SerializeField] private cTraitsUpgradeData m_TraitsUpgradeData;
    [SerializeField] private RectTransform m_ContentRect;
    [SerializeField] private ContentSizeFitter m_ContentSizeFitter;
    [SerializeField] private HorizontalLayoutGroup m_LayoutGroup;
    [SerializeField, HeaderAttribute( "=====[ CONTENT ]=====" )]
    private float m_fLineRevealDuration = 2f;
    /// <summary>
    /// Child groups of the content, in left to right order; OnScrollValueChanged adds up their
    /// widths in this order to find where each group sits, so the order must match the layout.
    /// </summary>
    [SerializeField] private RectTransform[] m_Groups = new RectTransform[0];
    /// <summary>
    /// One node per level, matched to the level list by array position; BulkEdit fills it and sets
    /// each node's m_Index to its position.
    /// </summary>
    [SerializeField] private cLevelNode[] m_Nodes = new cLevelNode[0];
    [SpaceAttribute]
    [SerializeField] private cLevelSelectLineNode[] m_LineNodesPrefabs = new cLevelSelectLineNode[0];
    /// <summary>
    /// Unlocked level index from the previous showing of the map; OnEnable compares it with save
    /// data to decide whether to animate.
    /// </summary>
    private int m_nLastLevelUnlocked = -1;
    /// <summary>
    /// Seconds waited after enable before AutoScroll starts moving.
    /// </summary>
    [SerializeField] private float m_fAutoScrollStartDelay = 0.5f;
    [SerializeField] private float m_fMinAutoScrollDuration = 1f;
    /// <summary>
    /// Scroll duration for a move across the whole content; shorter moves scale down from it but
    /// never go below the minimum above.
    /// </summary>
    [SerializeField] private float m_fMaxAutoScrollDuration = 3f;
    [SpaceAttribute]
    public int m_nTruckTraitFTUELevelUnlock = 30;
    #endregion

    #region MEMBERS 
    /// <summary>
    /// The single running LineFillup; it is stopped before a new one starts, so only one line
    /// animates at a time.
    /// </summary>
    private Coroutine m_FillRoutine;
    /// <summary>
    /// Star total cached at the end of OnEnable; OnStargatePressed and LineFillup compare stargate
    /// requirements against this value rather than reading save data again.
    /// </summary>
    private int m_nCollectedStars;
    /// <summary>
    /// Buttons on the stargate markers, filled in Start; LateUpdate makes them interactable again.
    /// </summary>
    private List<Button> m_StargateButtons = new List<Button>();
    private Coroutine m_AutoScrollRoutine;
    public cFtueDialogue m_TraitUpgradeFtueDialogue;
    [SerializeField] private cTraitFtueSubScreen m_TraitFTUESubScreen;
    [SerializeField] private cLevelSelectScreen m_LevelSelectScreen;

    #endregion

    #region PROPERTIES 

    /// <summary>
    /// The level index of the next stargate that is still closed, stored in save data so it
    /// survives restarts; a negative value means none has been chosen yet, and NUM_LEVELS means no
    /// gate remains.
    /// </summary>
    public int m_nLockedStargateLevelIndex      { 
        get { return Main.SaveDataPlayer.GetLockedStarGateLevelIndex(); }
        set { Main.SaveDataPlayer.SetLockedStarGateLevelIndex(value); }
    }
    /// <summary>
    /// Set for the whole of a LineFillup run; if the map is disabled mid-run, OnDisable and
    /// OnEnable use it to jump to the final state instead of replaying.
    /// </summary>
    public bool m_bAnimationInterupted;

    #endregion

    #region UNITY_CALLBACKS 
    public void OnAwake() {
        Main.m_LevelScrollMap = this;
    }
    /// <summary>
    /// Caches the unlocked level and star total so the first OnEnable has values to compare
    /// against, and routes scroll changes to the visibility check.
    /// </summary>
    private void Awake() {

        m_nLastLevelUnlocked = Main.SaveDataPlayer.GetLevelUnlockedIndex();
        m_nCollectedStars = Main.SaveDataPlayer.GetStarsCollected();
        m_Scroller.onValueChanged.AddListener((Vector2 vec) => { OnScrollValueChanged(vec); });
    }
    /// <summary>
    /// Unity runs this after Awake and the first OnEnable, so the first RefreshButtons in OnEnable
    /// runs before the markers below exist; the refresh at the end applies the marker states.
    /// </summary>
    private void Start() {
        List<cLevelData> levelDatas = Main.LevelManager.m_LevelList.m_Levels;
        // Only levels that have both a node and level data get a marker.
        int nDataLen = Mathf.Min(m_Nodes.Length, levelDatas.Count);
        for(int i = 0; i < nDataLen; i++) {

            cLevelNode node = m_Nodes[i];
            cLevelData data = levelDatas[i];

            // Marker priority is stargate first, then trait unlock, then beast point reward; a
            // level gets at most one marker.
            if(data.m_nStarRequiredToProgress > 0) {
                node.m_LineNode = Instantiate(m_LineNodesPrefabs[5], node.transform);
                node.m_nStarsRequiredToProgress = data.m_nStarRequiredToProgress;
                // The marker shows how many stars are required to pass this gate.
                node.m_LineNode.SetText(string.Format("{0}", node.m_nStarsRequiredToProgress));

                Button button = node.m_LineNode.GetComponentInChildren<Button>();
                if(button != null) {            
                    // Copy of the loop variable so each button's handler keeps its own level
                    // index.
                    int index = i;
                    button.onClick.AddListener(() => { OnStargatePressed(index); });
                    m_StargateButtons.Add(button);
                }

            } else if(m_TraitsUpgradeData.HasLevelIndexTraitUnlock(i)) {

                eTraitUnlock unlock = m_TraitsUpgradeData.GetLevelIndexTraitUnlock(i);
                // Trait markers sit in the prefab array at the enum value minus one, so NONE is
                // skipped below.
                int nPrefabIdx = (int) unlock-1;
                if ( unlock != eTraitUnlock.NONE )
                    node.m_LineNode = Instantiate(m_LineNodesPrefabs[nPrefabIdx], node.transform);

            } else if(data.m_RewardBeastPoints > 0) {
                node.m_LineNode = Instantiate(m_LineNodesPrefabs[4], node.transform);
            }

            if(data.m_FtueSprite != null) {
                node.m_MiniNodeImage.sprite = data.m_FtueSprite;
            }

            // Places the marker over the node's unlock line, one unit along negative z.
            if ( node.m_LineNode != null )
                node.m_LineNode.transform.position = node.m_UnlockLine.transform.position + Vector3.back;

            // If save data has no locked gate yet, the first stargate at or after the level before
            // the unlocked one becomes the locked gate. For example, with level 7 unlocked and
            // stargates at 3 and 9, index 9 is chosen.
            if(m_nLockedStargateLevelIndex < 0 && i >= Main.SaveDataPlayer.GetLevelUnlockedIndex()-1 && data.m_nStarRequiredToProgress > 0) {
                m_nLockedStargateLevelIndex = i;
            }
        }

        RefreshButtons(true);
    }
    /// <summary>
    /// Runs each time the map is shown; recalculating the star total first makes the comparisons
    /// below use current data.
    /// </summary>
    private void OnEnable() {
        Main.SaveDataPlayer.CalculateTotalCollectedStars();
        // Listeners are rebuilt on every enable; SetupButtonClickEvents clears old ones first, so
        // they don't stack.
        SetupButtonClickEvents();

        int nLevelUnlocked = Main.SaveDataPlayer.GetLevelUnlockedIndex();
        int nCurrCollectedStars = Main.SaveDataPlayer.GetStarsCollected();

        // Star requirement of the node unlocked at the previous showing; it is 0 for nodes without
        // a stargate.
        int nNumStarsRequiredToProgress = m_Nodes[m_nLastLevelUnlocked].m_nStarsRequiredToProgress;

        // A fill was cut off by disabling, so states are set directly with stars and no animation,
        // and the flag is cleared.
        if(m_bAnimationInterupted) {
            RefreshButtons(true);
            m_bAnimationInterupted = false;
        } else {

            // Update the last unlocked level
            if(nNumStarsRequiredToProgress <= 0 || nCurrCollectedStars != nNumStarsRequiredToProgress) {
                // The cached index is left unchanged only when that node is a stargate and the
                // star total exactly equals its requirement. In that case, if the saved index has
                // moved on, the test below sees a difference and animates.
                m_nLastLevelUnlocked = nLevelUnlocked;
            }
            // If the level was unlocked or the stars collected were different, then do the full refresh with animation and whatnot
            if(m_nLastLevelUnlocked != nLevelUnlocked || m_nCollectedStars != nCurrCollectedStars) {
                // Animated refresh: the newest unlocked node is shown locked and its predecessor's
                // line fills up through LineFillup.
                RefreshButtons(false, true);
            } else { // just refresh and don't animate
                RefreshButtons(false);

            }
        }

        // Cached for OnStargatePressed, LineFillup and the next comparison.
        m_nCollectedStars = nCurrCollectedStars;

        SetCallToAction();

        // Restart the scroll so repeated enables never run two scroll coroutines at once.
        if(m_AutoScrollRoutine != null)
            StopCoroutine(m_AutoScrollRoutine);

        m_AutoScrollRoutine = StartCoroutine(AutoScroll());

        if (Main.AdFrameworkManager.CanShowInterstitial( "Title_Int" ))
            Main.AdFrameworkManager.ShowInterstitial( "Title_Int" );
        
    }
    /// <summary>
    /// The side panel is hidden with true here, while scrolling and FTUE use false.
    /// </summary>
    private void OnDisable() {

        m_LevelSidePanel.Hide(true);

        // If a fill was in progress, the unlocked node's animation is sampled at its last frame so
        // the node keeps its unlocked pose while hidden.
        if(m_bAnimationInterupted) {
            int levelUnlocked = Main.SaveDataPlayer.GetLevelUnlockedIndex();
            if ( levelUnlocked >= 0 && levelUnlocked < cSaveDataComponent_Player.cSaveDataPlayer.NUM_LEVELS ) {
                cLevelNode node = m_Nodes[levelUnlocked];
                node.m_Animation.clip.SampleAnimation(node.gameObject, node.m_Animation.clip.length);
            }
        }
    }

    /// <summary>
    /// While either the fitter or the layout group is enabled, scroll handling is skipped; they are
    /// turned off on the first LateUpdate after each enable, which freezes the layout, and
    /// visibility is then worked out once.
    /// </summary>
    private void LateUpdate() {

        // Hack to fix scroll view not reading with RTL text
        if(m_ContentSizeFitter.enabled || m_LayoutGroup.enabled) {
            m_ContentSizeFitter.enabled = false;
            m_LayoutGroup.enabled = false;
            OnScrollValueChanged(m_Scroller.normalizedPosition);
        }

        // Only the first stargate button is checked; if it is not interactable, all of them are
        // made interactable again.
        if ( m_StargateButtons.Count > 0 && !m_StargateButtons[0].interactable ) {
            for ( int i = 0; i < m_StargateButtons.Count; i++ ) {
                m_StargateButtons[i].interactable = true;
            }
        }
    }
    #endregion

    #region PRIVATE_METHODS 
    /// <summary>
    /// Sets the call to action highlight on nodes. Only the unlocked node gets it, and only when
    /// the star total is above that level's requirement, or when level 0 is the unlocked level. For
    /// example, with level 3 unlocked, 12 stars and a requirement of 10 there, node 3 lights up.
    /// Since other levels require 0, any star count above zero is enough for them.
    /// </summary>
    private void SetCallToAction() {
        int levelIndexUnlocked = Main.SaveDataPlayer.GetLevelUnlockedIndex();
        List<cLevelData> levelList = Main.LevelManager.m_LevelList.m_Levels;
        int starsCollected = Main.SaveDataPlayer.GetStarsCollected();

        int nMaxLevelCount = m_Nodes.Length;

        for ( int i=0; i<nMaxLevelCount; i++) {

            // The index is clamped to the level list, so nodes past the end of the data reuse the
            // last level's requirement.
            int levelIdx = Mathf.Clamp( i, 0, levelList.Count-1 );
            int levelStarReq = levelList[levelIdx].m_nStarRequiredToProgress;

            // The previous node's line particles are switched off once the level after it is
            // unlocked.
            if ( i == levelIndexUnlocked && i > 0 ) {
                m_Nodes[i - 1].m_LineParticles.gameObject.SetActive( false );
            }
            if ( (i==levelIndexUnlocked && starsCollected > levelStarReq) || (i==0&&levelIndexUnlocked==0) ) {
                m_Nodes[i].SetCallToAction( true );  
            } else {
                m_Nodes[i].SetCallToAction( false ); 
            }
        }
    }
    /// <summary>
    /// Sets every node's holder, stars, line fill and marker state from save data. bRefreshStars
    /// also redraws stars, and bAnimateLine starts LineFillup on the line that leads to the newest
    /// unlocked node.
    /// </summary>
    private void RefreshButtons(bool bRefreshStars, bool bAnimateLine = false) {

        int nLevelUnlockedIndex = Main.SaveDataPlayer.GetLevelUnlockedIndex();
        int nCurrLevelStars = Main.SaveDataPlayer.GetLevelStars(nLevelUnlockedIndex);

        List<cLevelData> listLevelData = Main.LevelManager.m_LevelList.m_Levels;
        // The line that is being filled normally belongs to the node before the unlocked one. For
        // example, with level 5 unlocked it is node 4's line, and Max below turns -1 into 0 for
        // the first level.
        int nCurrIndex = nLevelUnlockedIndex-1;
        // If the unlocked level already has stars and is a stargate, the line being filled is the
        // unlocked node's own line.
        if ( nCurrLevelStars > 0 && listLevelData[nLevelUnlockedIndex].m_nStarRequiredToProgress > 0 ) { // special case. 
            nCurrIndex = nLevelUnlockedIndex;
        }
        
        nCurrIndex = Mathf.Max(0 , nCurrIndex);
        int nCurrStars = Main.SaveDataPlayer.GetLevelStars(nCurrIndex);

        bool bCallToAction = false;

        for(int i = 0, len = m_Nodes.Length; i < len; i++) {
            cLevelNode nextNode = i < len-1 ? m_Nodes[i + 1] : null;
            cLevelNode currNode = m_Nodes[i];

            int levelIdx = Mathf.Clamp( i, 0, listLevelData.Count-1 );
            cLevelData currLevelData = listLevelData[levelIdx];

            // enable or disable the unlocked/locked holder
            bool bUnlocked = i <= nLevelUnlockedIndex && !(i - 1 == m_nLockedStargateLevelIndex);

            // During an animated refresh the newest unstarred node starts locked, so LineFillup
            // can play its unlock animation.
            if (i == nLevelUnlockedIndex && nCurrLevelStars <= 0) {
                if(bAnimateLine) { bUnlocked = false; }
            }

            // bCallToAction carries over from the previous node: if that node's line just started
            // filling, this node is shown locked until the fill finishes. The reset below allows
            // the value to carry over only one node.
            bool bAnimating = bUnlocked && !bCallToAction;
            bCallToAction = false;

            currNode.m_UnlockedHolder.gameObject.SetActive( bAnimating );

            currNode.m_LockedHolder.gameObject.SetActive(!bAnimating);

            // turn on and off character icon if it's the sams character
            currNode.m_MiniNodeHolder.SetActive( currLevelData.m_PlayerCharacterType == ePlayerCharacterType.Priberex );

            // enable/disable the stars and color icons
            if (bRefreshStars) {
                int nLevelStars = Main.SaveDataPlayer.GetLevelStars(i);
                UpdateLevelStars(i, nLevelStars);
            }
            // fill in and line in lower/current level node
            if ( bUnlocked ) {
                // The node at nCurrIndex holds the partly filled line, unless the game is recorded
                // as completed.
                if ( i == nCurrIndex && !Main.SaveDataStats.GetHasCompletedTheGame() ) {

                    // Get the number of stars collected and required
                    int nNumStarsRequired = currLevelData.m_nStarRequiredToProgress;
                    int nNumStarsCollected = Main.SaveDataPlayer.GetStarsCollected();
                    bool bStargateActive = i == m_nLockedStargateLevelIndex;
                    bool bPassbyStargate = false;
                    // True once the star total reaches this level's requirement; it is always true
                    // for levels that require 0.
                    bool bStargateWaitForTapButton = nNumStarsCollected >= nNumStarsRequired;

                    // Update the fill status of the line in the node
                    if ( nCurrStars <= 0 ) {
                        currNode.m_LineState = cLevelNode.eLineState.Empty;
                        currNode.SetLineProgress(0f);
                    } else if (bStargateWaitForTapButton && bStargateActive != false ) {
                        currNode.m_LineState = cLevelNode.eLineState.Half;
                        currNode.SetLineProgress(0.5f);
                    } else if ( bStargateWaitForTapButton ) {
                        currNode.m_LineState = cLevelNode.eLineState.Full;
                        currNode.SetLineProgress(1f);
                    } else {
                        currNode.m_LineState = cLevelNode.eLineState.Half;
                        currNode.SetLineProgress(0.5f);
                    }

                    // Animate line filling up if the latest level was just unlocked or stars were collected
                    if(bAnimateLine && nCurrStars > 0 && nextNode != null) {
                        if(m_FillRoutine != null)
                            StopCoroutine(m_FillRoutine);
                        m_FillRoutine = StartCoroutine(LineFillup(currNode, nextNode, (bPassbyStargate == false) ? 0f : 0.5f));
                        // Marks this node's line as animating; the marker check below and the next
                        // node's holder both read it.
                        bCallToAction = true;
                    }
                } else if ( i > nCurrIndex ){

                    currNode.m_LineState = cLevelNode.eLineState.Empty;
                    currNode.SetLineProgress(0f);

                } else { // fully filled

                    currNode.m_LineState = cLevelNode.eLineState.Full;
                    currNode.SetLineProgress(1f);
                }
            } else {
                currNode.m_LineState = cLevelNode.eLineState.Empty;
                currNode.SetLineProgress(0f);
            }


            // Show or Hide line nodes
            if ( currNode.m_LineNode != null ) {
                // A marker is active only on nodes below the unlocked level whose line isn't
                // animating. It shows a tap button only when it is the locked stargate.
                bool bActive = i <= nLevelUnlockedIndex - 1 && !bCallToAction;
                currNode.m_LineNode.SetLockedState(!bActive);
                currNode.m_LineNode.SetStargateButton(bActive && currNode.m_Index == m_nLockedStargateLevelIndex);
            }
        }

    }
    /// <summary>
    /// Shows the node's star slots: with 0 stars all slots are hidden; otherwise every empty slot
    /// shows, with one full star per star earned. For example, 2 stars fills slots 0 and 1. Labels
    /// switch to gold at 3 or more.
    /// </summary>
    public void UpdateLevelStars(int levelIndex, int stars) {
        // Out of range indices are logged and ignored.
        if(levelIndex < 0 || levelIndex >= m_Nodes.Length) {
            Debug.LogErrorFormat("[cLevelScrollMap] (UpdateLevelStars) Level index {0} is invalid! The index should be in the range of [0,{1}]", levelIndex, m_Nodes.Length - 1 );
            return;
        }

        cLevelNode node = m_Nodes[levelIndex];

        // Loops over m_StarsFull, so m_StarsEmpty must be at least as long; BulkEdit gives both
        // three entries.
        for(int i = 0, len = node.m_StarsFull.Length; i < len; i++) {

            if(stars <= 0) {
                node.m_StarsEmpty[i].SetActive(false);
                node.m_StarsFull[i].SetActive(false);
            } else {
                node.m_StarsEmpty[i].SetActive(true);
                node.m_StarsFull[i].SetActive( i+1 <= stars );
            }
        }

        node.m_LabelGold.gameObject.SetActive(stars >= 3);
        node.m_LabelDefault.gameObject.SetActive(!node.m_LabelGold.gameObject.activeSelf);

        // When collecting a star, check if we should unlock an ability upgrade
        if(stars > 0) {
            eTraitUnlock unlock = m_TraitsUpgradeData.GetLevelIndexTraitUnlock(levelIndex);
            switch(unlock) {
                case eTraitUnlock.Jump:
                {
                    if(Main.SaveDataPlayer.GetJumpTier() == -1) {
                        Main.SaveDataPlayer.SetJumpTier(1);
                    }
                    return;
                }
                case eTraitUnlock.BeastMode:
                {
                    if(Main.SaveDataPlayer.GetBeastModeTier() == -1) {
                        Main.SaveDataPlayer.SetBeastModeTier(1);
                    }
                    return;
                }
                case eTraitUnlock.Truck:
                {
                    if(Main.SaveDataPlayer.GetTruckTier() == -1) {
                        Main.SaveDataPlayer.SetTruckTier(1);
                    }
                    return;
                }
                case eTraitUnlock.Spin:
                {
                    if(Main.SaveDataPlayer.GetSpinTier() == -1) {
                        Main.SaveDataPlayer.SetSpinTier(1);
                    }
                    return;
                }
            }
        }
    }
    /// <summary>
    /// Buttons pass a 1 based level number; the local copy gives each closure its own value.
    /// </summary>
    private void SetupButtonClickEvents() {
        int nLen = m_Nodes.Length;
        for ( int i = 0; i < nLen; i++ ) {
            m_Nodes[i].m_Button.onClick.RemoveAllListeners( );
            int levelNumber = i + 1; // 1 through to N
            m_Nodes[i].m_Button.onClick.AddListener( () => { OnLevelButtonPressed( levelNumber ); } );
        }
    }
    /// <summary>
    /// Checks run in order: a missing trait tier opens a popup offering the skill screen; tapping
    /// the node whose panel is already open only plays a lower pitched click; otherwise the side
    /// panel opens for that node.
    /// </summary>
    private void OnLevelButtonPressed(int levelNumber) {
        int nLevelIndex = levelNumber-1;
        cLevelData levelData = Main.LevelManager.m_LevelList.m_Levels[nLevelIndex];

        int nReqTierOut = 0;
        eTrait traitTypeOut = eTrait.SPIN;
        string strErrorStringOut;
        if(levelData.GetPlayerLackingRequiredTrait(out nReqTierOut , out traitTypeOut)) {
            Main.AudioManager.TryPlaySoundPitched(cAudioManager.eSound.BUTTON_PRESS, 0.6f);
            // Trait names are lowercased with underscores turned into spaces; for example,
            // BEAST_MODE becomes "beast mode".
            strErrorStringOut = string.Format("You'll need tier {0} in your {1} skill!\nGo to the skill screen?", nReqTierOut, traitTypeOut.ToString().ToLower().Replace('_', ' '));
            Main.m_GenericPopupScreen.SetupRequireTraitLevelPopup(strErrorStringOut, traitTypeOut , OnGoToTraits );
            Main.UIManager.ShowPage( cPage.ePage.RATE_ME_SCREEN );
            return;
        }

        if ( nLevelIndex == (m_LevelSidePanel.GetCurrentNodeIndex( ) ) && m_LevelSidePanel.gameObject.activeSelf ) { 
            Main.AudioManager.TryPlaySoundPitched( cAudioManager.eSound.BUTTON_PRESS, 0.6f );
            return;
        }

        Main.AudioManager.TryPlaySound( cAudioManager.eSound.BUTTON_PRESS );

        // The panel gets the node's m_Index, which matches the level index when BulkEdit numbered
        // the nodes.
        m_LevelSidePanel.Show( m_Nodes[nLevelIndex].m_Index );
    }
    private void OnGoToTraits() {
        Main.GameManager.StartState( cGameManager.eState.TRAITS , false );
    }
    /// <summary>
    /// Works out which node groups overlap the visible part of the content and activates only
    /// those.
    /// </summary>
    private void OnScrollValueChanged(Vector2 scrollVector) {
        // Fix for RTL # 
        if(m_ContentSizeFitter.enabled || m_LayoutGroup.enabled) {
            return;
        }

        TryHideSidePanelOnTap();

        float fNormVal = scrollVector.x;
        float viewportWidth = m_ViewportRect.rect.width;

        // Scroll value back into world space
        float scrollValue = fNormVal * (m_ContentRect.rect.width - viewportWidth);
        float viewRectMinX = scrollValue - 50f;
        float viewRectMaxX = scrollValue + viewportWidth + 50f;

        float currWidthSum = 0f;
        int groupsLen = m_Groups.Length;

        // find a group that is visible and if it should unhide, otherwise hide!
        for(int i = 0; i < groupsLen; i++) {
            RectTransform nodeGroupRectTrans = m_Groups[i];

            // Groups are assumed to sit side by side from the content's left edge, each starting
            // where the previous one's right edge ended. For example, with 800 wide groups pivoted
            // at the left, group 1 covers 800 to 1600 and stays active for the range above, while
            // group 0 (0 to 800) is hidden.
            float rectRangeMinX = currWidthSum + nodeGroupRectTrans.rect.xMin;
            float rectRangeMaxX = currWidthSum + nodeGroupRectTrans.rect.xMax;

            currWidthSum = rectRangeMaxX;

            // SetActive is called only when the state changes.
            if(rectRangeMinX > viewRectMaxX || rectRangeMaxX < viewRectMinX) {
                if(nodeGroupRectTrans.gameObject.activeSelf)
                    nodeGroupRectTrans.gameObject.SetActive(false);
            } else {
                if(!nodeGroupRectTrans.gameObject.activeSelf)
                    nodeGroupRectTrans.gameObject.SetActive(true);
            }
        }
    }
    /// <summary>
    /// Hides the side panel only when it is shown and not in the middle of its own animation, so a
    /// scroll during its opening animation leaves it open.
    /// </summary>
    public void TryHideSidePanelOnTap() {

        if ( m_LevelSidePanel.gameObject.activeInHierarchy && !m_LevelSidePanel.IsAnimPlaying() ) {
            m_LevelSidePanel.Hide(false);
        }
    
    }
    /// <summary>
    /// A tap does one of two things. If this is the locked gate, enough stars are cached and the
    /// gate level itself has stars, the line fills past the gate and the next gate becomes locked.
    /// If instead this is the unlocked level and stars are short, a popup states how many more are
    /// needed.
    /// </summary>
    private void OnStargatePressed(int levelIndex) {
        Debug.LogFormat("Stargate with index {0} was pressed.", levelIndex);

        int nStargateStarsRequired = Main.LevelManager.m_LevelList.m_Levels[levelIndex].m_nStarRequiredToProgress;
        // Stars still needed, never below 0. For example, a requirement of 20 with 17 stars
        // collected leaves 3.
        int nStarsDiff = Math.Max(0, nStargateStarsRequired - m_nCollectedStars);

        int nLevelStars = Main.SaveDataPlayer.GetLevelStars(levelIndex);

        // Stargate button press
        if(levelIndex == m_nLockedStargateLevelIndex && nStarsDiff <= 0 && nLevelStars > 0) {
            List<cLevelData> levels = Main.LevelManager.m_LevelList.m_Levels;
            int nLen = levels.Count;

            if(m_FillRoutine != null)
                StopCoroutine(m_FillRoutine);

            cLevelNode currNode = m_Nodes[levelIndex];
            // Clamped so a gate on the last level uses itself as the next node.
            cLevelNode nextNode = m_Nodes[Mathf.Min(nLen-1, levelIndex+1)];
            // Starts at half, where a locked gate's line stops.
            m_FillRoutine = StartCoroutine(LineFillup(currNode, nextNode, 0.5f));

            // Find new locked stargate index
            m_nLockedStargateLevelIndex = cSaveDataComponent_Player.cSaveDataPlayer.NUM_LEVELS;
            for ( int i = levelIndex + 1; i < nLen; i++ ) {
                if ( levels[i].m_nStarRequiredToProgress > 0 ) {
                    m_nLockedStargateLevelIndex = i;
                    break;
                }
            }

            Main.SaveDataManager.SaveGame();
        } else if(levelIndex == Main.SaveDataPlayer.GetLevelUnlockedIndex() && nStarsDiff != 0) {
            // Plural "s" for every count except 1.
            string content = string.Format("You require {0} more star{1} to progress.", nStarsDiff, nStarsDiff!=1?"s":string.Empty);
            Main.m_GenericPopupScreen.SetupGeneric(content, null, null, null, ePopupText.Text, ePopupItem.None, ePopupButtons.Ok);
            Main.UIManager.ShowPage( cPage.ePage.RATE_ME_SCREEN );
        }
    }
    /// <summary>
    /// Turning the trait FTUE on hides an open side panel; turning it off does nothing.
    /// </summary>
    private void SetTraitFTUE(bool active) {
        if(active && m_LevelSidePanel.gameObject.activeInHierarchy) {
            m_LevelSidePanel.Hide(false);
        }
    }
    /// <summary>
    /// Animates one node's line from startPercent to its limit, moves the particles along it, and
    /// triggers the node's marker partway. When the fill is done it handles marker rewards and
    /// popups, plays the next node's unlock animation and restores the top bar.
    /// m_bAnimationInterupted stays true until nearly the end.
    /// </summary>
    private IEnumerator LineFillup(cLevelNode node, cLevelNode next, float startPercent = 0f) {
        m_bAnimationInterupted = true;

        m_LevelSelectScreen.ShowTraits(false);
        Main.m_TopBarScreen.HideHomeButton( );

        node.SetLineProgress(startPercent);
        yield return new WaitForEndOfFrame();

        // Waits while the ad framework reports it is active, so the fill is not played behind an
        // ad.
        while(Main.AdFrameworkManager.IsActive()) {
            yield return new WaitForSeconds(0.2f);
        }
        yield return new WaitForSeconds(0.5f);      
        // Traits and home button are hidden again after each wait, so they stay hidden for the
        // whole sequence.
        m_LevelSelectScreen.ShowTraits(false);
        Main.m_TopBarScreen.HideHomeButton( );

        bool bLineNode = node.m_LineNode != null;
        bool bStargate = bLineNode && node.m_LineNode.m_Type == cLevelSelectLineNode.eType.StarGate;

        bool bPassbyStargate = false;
        bool bStargateTurnToButton = false;

        // Change anim duration if it's a stargate
        float timer = m_fLineRevealDuration;
        float limit = 1f;
        if(bStargate) {
            int nNumStarsRequired = Main.LevelManager.m_LevelList.m_Levels[node.m_Index].m_nStarRequiredToProgress;
            // Both flags start true when the cached star total reaches this gate's requirement; a
            // gate that is still the locked one is then not passed, so its fill stops at half and
            // it turns into a tap button.
            bStargateTurnToButton = m_nCollectedStars >= nNumStarsRequired;
            bPassbyStargate = m_nCollectedStars >= nNumStarsRequired;

            if(node.m_Index == m_nLockedStargateLevelIndex) {
                bPassbyStargate = false;
            }

            // For example, with a reveal duration of 2, a locked gate runs 1 second to a limit of
            // 0.5, and a passed gate runs 2 seconds to a limit of 1.
            timer = (bPassbyStargate == false) ? m_fLineRevealDuration * 0.5f : m_fLineRevealDuration;
            limit = (bPassbyStargate == false) ? 0.5f : 1f;

            // Passing a gate moves progress forward straight away; the locked gate was already
            // moved on to the next gate when this one was tapped.
            if(bPassbyStargate && next != null) {
                Main.SaveDataPlayer.SetLevelUnlockedIndex(next.m_Index);
            }
        }

        bool bDoneAnim = false;
        // The line's parent rect gives the start point and height along which the particles
        // travel.
        RectTransform nodeRectTrans = node.m_BackgroundLine.transform.parent.GetComponent<RectTransform>();
        RectTransform pfxRectTrans = node.m_LineParticles.GetComponent<RectTransform>();

        // position particles at start of line
        pfxRectTrans.position = nodeRectTrans.position;
        if(!node.m_LineParticles.gameObject.activeSelf)
        {
            node.m_LineParticles.gameObject.SetActive( true );
        }
        node.m_LineParticles.SetEmission(true);
        while(timer > 0f) {
            timer = Mathf.Max(0f, timer - Time.deltaTime);
            // Progress is measured against this run's own duration (half of it for a locked gate,
            // whose limit is 0.5), so the line fills smoothly from its start to its limit.
            float percent = 1f - timer / (m_fLineRevealDuration * limit);
            // percent climbs from 0 to 1 over the run; SmoothStep eases the fill between start and
            // limit. For example, from 0 to 1 over 2 seconds the fill reaches 0.5 after 1 second.
            float lerp = Mathf.SmoothStep(startPercent, limit, percent);
            node.SetLineProgress( lerp );
            pfxRectTrans.position = Vector3.Lerp(nodeRectTrans.position, nodeRectTrans.position + nodeRectTrans.up * ( nodeRectTrans.rect.height / 58f ), lerp);

            // General star trigger
            if ( bLineNode ) {
                // Non gate markers, and passed gates, fire their animation once when the fill
                // crosses half.
                if ( ( !bStargate || bPassbyStargate ) && !bDoneAnim && node.m_LineNode != null && node.m_LineNode.m_Animation != null && lerp >= 0.5f ) {
                    bDoneAnim = true;
                    if ( node.m_LineNode.m_Type == cLevelSelectLineNode.eType.StarGate ) {
                        node.m_LineNode.TriggerStargateTapUnlock( );
                    } else {
                        node.m_LineNode.m_Animation.Play( );
                    }
                }
            }

            if (timer <= 0f)
            {

                // Turn into a stargate or an unlock trigger star node
                if (bStargate)
                {
                    // Finally open the next node
                    if ( bPassbyStargate  )
                    {
                        // do nothing to stop bug 12574 & 12616. 
                    }
                    else
                    {
                        // On the last frame a locked gate becomes a tap button if the stars are
                        // enough; otherwise it stays locked.
                        if ( bStargateTurnToButton )
                        {
                            node.m_LineNode.SetLockedState( false );
                            node.m_LineNode.SetStargateButton( true );
                            node.m_LineNode.m_Animation.Play();
                        }
                        else
                        {
                            node.m_LineNode.SetLockedState( true );
                            node.m_LineNode.SetStargateButton( false );
                        }
                    }
                }
            }
            yield return null;
        }
        node.m_LineParticles.SetEmission(false);

        m_LevelSelectScreen.ShowTraits(false);
        Main.m_TopBarScreen.HideHomeButton( );
        bool bRequiresRateMePopup = false;
        bool unlockedTrait = false;

        // Trait markers and the beast point reward each wait 1 second and then open a popup page.
        // The beast point case grants and saves the reward and shows its popup only the first
        // time.
        if ( node.m_LineNode != null ) {

            switch ( node.m_LineNode.m_Type ) {

                case cLevelSelectLineNode.eType.JumpTrait:
                {
                    yield return new WaitForSeconds( 1f );
                    Main.m_GenericPopupScreen.SetupTraitUnlockedPopup(eTraitUnlock.Jump);
                    Main.UIManager.ShowPage( cPage.ePage.RATE_ME_SCREEN );
                    unlockedTrait = true;
                    bRequiresRateMePopup = true;
                    break;
                }
                case cLevelSelectLineNode.eType.BeastModeTrait:
                {
                    yield return new WaitForSeconds( 1f );
                    Main.m_GenericPopupScreen.SetupTraitUnlockedPopup(eTraitUnlock.BeastMode);
                    Main.UIManager.ShowPage( cPage.ePage.RATE_ME_SCREEN );
                    unlockedTrait = true;
                    bRequiresRateMePopup = true;
                    break;
                }
                case cLevelSelectLineNode.eType.TruckTrait:
                {
                    yield return new WaitForSeconds( 1f );
                    Main.m_GenericPopupScreen.SetupTraitUnlockedPopup(eTraitUnlock.Truck);
                    Main.UIManager.ShowPage( cPage.ePage.RATE_ME_SCREEN );
                    unlockedTrait = true;
                    bRequiresRateMePopup = true;
                    break;
                }
                case cLevelSelectLineNode.eType.SpinTrait:
                {
                    yield return new WaitForSeconds( 1f );
                    Main.m_GenericPopupScreen.SetupTraitUnlockedPopup(eTraitUnlock.Spin);
                    Main.UIManager.ShowPage( cPage.ePage.RATE_ME_SCREEN );
                    unlockedTrait = true;
                    bRequiresRateMePopup = true;
                    break;
                }
                case cLevelSelectLineNode.eType.BeastPoint:
                {
                    yield return new WaitForSeconds( 1f );

                    int reward = Main.LevelManager.m_LevelList.m_Levels[node.m_Index].m_RewardBeastPoints;
                    Main.m_TopBarScreen.AddBeastPoints(reward , true );
                    // Logs the reward as a resource source event through the GameAnalytics SDK.
                    Main.AnalyticsManager.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "BeastPoints", reward , "Play" , "StageProgress" );
                    if ( !Main.SaveDataPlayer.GetShownBeastPointFTUEPopup() ) {
                        Main.SaveDataPlayer.SetShownBeastPointFTUEPopup( true );
                        Main.m_GenericPopupScreen.SetupBeastPointFTUEPopup( reward );
                        Main.UIManager.ShowPage( cPage.ePage.RATE_ME_SCREEN );
                        bRequiresRateMePopup = true;
                    }
                    Main.SaveDataManager.SaveGame();
                    Main.AnalyticsManager.LogReceivedBeastPoints(reward, "Beast Point Node" );
                    break;
                }
            }
        }
        yield return new WaitForEndOfFrame();

        // Holds the sequence until the popup page closes.
        if ( bRequiresRateMePopup ) {
            while ( Main.UIManager.IsPageActive( cPage.ePage.RATE_ME_SCREEN ) ) {
                yield return null;
            }
        }

        bool upgradeFtueIncomplete = !Main.SaveDataPlayer.GetHasShownTruckTraitUpgrade();
        // The truck upgrade FTUE starts only once, and only when this fill ran to the end on the
        // node whose index plus two equals m_nTruckTraitFTUELevelUnlock.
        if ( upgradeFtueIncomplete && timer <= 0f && (node.m_Index + 2) == m_nTruckTraitFTUELevelUnlock ) {
            Main.GameManager.m_bTraitUpgradeFTUEActive = true;
            m_TraitFTUESubScreen.SetFtueActive(true);

            Main.m_FtueDialogueScreen.Setup(m_TraitUpgradeFtueDialogue);
            Main.m_LevelSelectScreen.ForceShowForFtue();
            Main.UIManager.ShowPage(cPage.ePage.NARRATIVE_SCREEN);
        }

        if(next != null && next.m_Animation != null) {
            // The next node plays its unlock animation only when this line passed its gate or had
            // none, and the total wait is padded to at least 0.2 seconds.
            if(!bStargate || bPassbyStargate) {
                next.m_Animation.Play();
                float fAnimLength = next.m_Animation.clip.length;
                yield return new WaitForSeconds(fAnimLength);
                next.SetCallToAction( true );
                if(fAnimLength < 0.2f) {
                    yield return new WaitForSeconds(0.2f - fAnimLength);
                }
            } else {
                yield return new WaitForSeconds(0.2f);
            }
        } else {
            yield return new WaitForSeconds(0.2f);
        }

        m_LevelSelectScreen.RefreshTraitsButton();

        if (unlockedTrait == true) {
            m_LevelSelectScreen.m_TraitButtonAnimator.SetBool(cLevelNode.ANIM_CALL_TO_ACTION_BOOL, true);
        }

        // Cleared before the final waits, so a disable after this point no longer counts as
        // interrupted.
        m_bAnimationInterupted = false;

        yield return new WaitForSeconds(0.1f);

        // Waits for the next node's animation to stop before showing the traits and home button
        // again.
        if ( next != null && next.m_Animation != null ) {

            while ( next.m_Animation.isPlaying )
                yield return null;
            
            yield return new WaitForSeconds( 0.1f );
        }
        m_LevelSelectScreen.ShowTraits( true );
        Main.m_TopBarScreen.ShowHomeButton( );
    }
    /// <summary>
    /// Eases the scroll so the unlocked node ends up as close to the viewport's centre as the
    /// content allows.
    /// </summary>
    private IEnumerator AutoScroll(bool bStartDelay = true) {
        if(bStartDelay) {
            yield return new WaitForSeconds(m_fAutoScrollStartDelay);
        }

        int nodeIndex = Main.SaveDataPlayer.GetLevelUnlockedIndex();

        // Find the center of the view port as we do not want the node to go outside of view
        // OR get the center normalized scroll value, need low cc
        float xMin = m_ContentRect.rect.xMin + m_ViewportRect.rect.width/2f;
        float xMax = m_ContentRect.rect.xMax - m_ViewportRect.rect.width/2f;

        float xNode = m_ContentRect.InverseTransformPoint(m_Nodes[nodeIndex].GetComponent<RectTransform>().position).x;
        float xNodeClamped = Mathf.Clamp(xNode, xMin, xMax);
        // A node at x 0 in that example gives a target of 0.5; nodes beyond the range clamp to 0
        // or 1.
        float targetScrollValue = Mathf.Clamp01((xNodeClamped - xMin) / (xMax - xMin));
        // Starts from the current position but never more than 0.25 left of the target, which
        // keeps forward scrolls short. For example, from 0.1 toward 0.5 the scroll starts at 0.25,
        // and a 0.25 move times a 3 second maximum is 0.75, which the 1 second minimum raises to
        // 1.
        float startScrollValue = Mathf.Max(Mathf.Max(0f, m_Scroller.normalizedPosition.x), targetScrollValue-0.25f);
        float scrollValueDiff = Mathf.Abs(targetScrollValue - startScrollValue);

        // Setup for lerp
        m_Scroller.horizontalNormalizedPosition = startScrollValue;
        float duration = Mathf.Max(m_fMinAutoScrollDuration, scrollValueDiff * m_fMaxAutoScrollDuration);
        float timer = duration;

        // play lerp
        while(timer > 0f) {
            timer = Math.Max(0f, timer - Time.deltaTime);
            float percent = 1f - timer / duration;
            float scroll = Mathf.SmoothStep(startScrollValue, targetScrollValue, percent);
            m_Scroller.horizontalNormalizedPosition = scroll;
            yield return null;
        }
    }
    #endregion

    #region HELPER_METHODS 
        
    /// <summary>
    /// Editor helper: takes the content rect from this object, the viewport from its parent, and
    /// the fitter and layout from this object.
    /// </summary>
    [ContextMenu( "Setup Components" )]
    private void SetupComponents() {
        m_ContentRect = GetComponent<RectTransform>();
        m_ViewportRect = m_ContentRect.transform.parent.GetComponent<RectTransform>();
        m_Scroller = GetComponentInParent<ScrollRect>();
        m_ContentSizeFitter = GetComponent<ContentSizeFitter>();
        m_LayoutGroup = GetComponent<HorizontalLayoutGroup>();
    }

    [ContextMenu( "Number all child text components" )]
    private void NumberAllTextChildren() {
        int iMax = m_Nodes.Length;
        for ( int i = 0; i < iMax; i++ ) {
            cLevelNode node = m_Nodes[i];
            string text = ( ( node.m_Index + 1 ) ).ToString( "0" );
            m_Nodes[i].m_LabelDefault.SetText( text );
            m_Nodes[i].m_LabelGold.SetText( text );
        }
    }

    [ContextMenu( "Bulk Setup" )]
    private void BulkEdit() {
        List<cLevelNode> allNodes = new List<cLevelNode>( );
        int currIndex = 0;
        int childCount = transform.childCount;
        m_Groups = new RectTransform[ childCount ];
        for ( int i = 0; i < childCount; i++ ) {
            Transform child = this.transform.GetChild( i );
            m_Groups[i] = child.GetComponent<RectTransform>( );

            cLevelNode[] nodes = child.GetComponentsInChildren<cLevelNode>( );
            int nLen = nodes.Length;
            for ( int j = nLen - 1; j >= 0; j-- ) {
                cLevelNode node = nodes[j];

                // add to nodes array
                allNodes.Add( node );

                // setup variables
                Button button = node.GetComponentInChildren<Button>();
                node.m_Button = button;
                button.gameObject.name = string.Format( "Level_{0}_Button", currIndex + 1 );
                node.m_Index = currIndex++;
                node.m_UnlockedHolder = button.transform.parent;
                node.m_Root = node.m_UnlockedHolder.parent;
                node.m_LockedHolder = node.m_Root.Find( "Locked_Holder" );
            }
        }

        // cast list to array
        m_Nodes = allNodes.ToArray( );

        // for nodes setup..
        int NUM_STAR_SLOTS = 3;

        int iMax = m_Nodes.Length;
        for ( int i = 0; i < iMax; i++ ) {
            cLevelNode node = m_Nodes[i];

            Transform nodeButton = node.m_Button.transform;

            // get components
            Transform stroke = nodeButton.Find( "ButtonStroke_Sprite" );
            Transform defaultText = nodeButton.Find( "ButtonDefault_Text" );
            Transform goldText = nodeButton.Find( "ButtonGold_Text" );

            node.m_LabelDefault = defaultText.GetComponent<TextMeshProUGUI>();
            node.m_LabelGold = goldText.GetComponent<TextMeshProUGUI>();

            node.m_Button.image = stroke.GetComponent<Image>();
            node.m_Button.image.raycastTarget = true;

            node.m_Button.onClick.RemoveAllListeners( );

            node.m_ButtonAnimator = node.m_Button.GetComponent<Animator>();

            // destroy any cButtons
            if ( nodeButton.GetComponent<cButton>() != null ) {
                DestroyImmediate( nodeButton.gameObject.GetComponent<cButton>() );
            }

            // get stars and stuff		
            Transform starHolder = node.m_UnlockedHolder.Find( "StarsHolder" );
            node.m_StarsEmpty = new GameObject[ NUM_STAR_SLOTS ];
            node.m_StarsFull = new GameObject[ NUM_STAR_SLOTS ];
            for ( int j = 0; j < NUM_STAR_SLOTS; j++ ) {
                Transform child = starHolder.Find( string.Format( "StarEmpty{0}_Sprite", j + 1 ) );
                node.m_StarsEmpty[j] = child.gameObject;

                child = starHolder.Find( string.Format( "StarFull{0}_Holder", j + 1 ) );
                node.m_StarsFull[j] = child.gameObject;
            }

            // Get the animation
            node.m_Animation = node.GetComponent<Animation>();
        }
    }

    [ContextMenu( "Replace Nodes with First Node" )]

    private void ReplaceAllWithFirstNode() {
        cLevelNode node = m_Nodes[ 0 ];
        int nLen = m_Nodes.Length - 1;
        for ( int i = 1; i < nLen; i++ ) {
            int siblingIndex = m_Nodes[ i ].transform.GetSiblingIndex();
            m_Nodes[i] = m_Nodes[i].ReplaceWithClone( node );
            m_Nodes[ i ].transform.SetSiblingIndex( siblingIndex );
        }
    }

    [ContextMenu( "Assign Paths to Nodes" )]
    private void SetupPathWithNode() {

        // get holders
        for ( int i = 0; i < transform.childCount; i++ ) {
            Transform groupHolder = transform.GetChild( i );

            // get paths inside
            List<Transform> paths = new List<Transform>();
            for ( int j = 0; j < groupHolder.childCount; j++ ) {
                Transform possiblePath = groupHolder.GetChild( j );
                if ( possiblePath.gameObject.name.ToLower().Contains( "path" ) && possiblePath.transform.childCount > 0 ) {
                    paths.Add( possiblePath );
                }
            }

            // assign nodes in correct order
            cLevelNode[] nodes = groupHolder.gameObject.GetComponentsInChildren<cLevelNode>( true );
            if ( paths.Count != nodes.Length ) {
                Debug.LogError( "Not equal amount of paths and nodes! holder: " + groupHolder.gameObject.name + " paths:" + paths.Count + " - nodes: " + nodes.Length );
            } else {
                // assign nodes to paths
                for ( int j = 0; j < nodes.Length; j++ ) {

                    nodes[j].m_BackgroundLine = paths[j].GetChild(1).GetComponent<Image>();
                    nodes[j].m_UnlockLine = nodes[j].m_BackgroundLine.transform.GetChild(0).GetComponent<Image>();
                    nodes[j].m_LineParticles = paths[j].GetComponentInChildren<cUIParticleSystem>(true);
                    nodes[j].m_LineParticles = paths[j].GetComponentInChildren<cUIParticleSystem>(true);
                }
            }

        }
    }

    [ContextMenu( "Assign Keep Anim Tag" )]
    private void SetKeepAnimTagOnNodes() {
        int nLen = m_Nodes.Length;
        for ( int i = 0; i < nLen; i++ ) {
            GameObject nodeObj = m_Nodes[i].gameObject;

            nodeObj.tag = "KeepAnimationCullingType";
        }
    }

    [ContextMenu("*Full Auto Setup*")]
    private void FullAutoSetup() {
        SetupComponents();
        BulkEdit();
        NumberAllTextChildren();
        SetupPathWithNode();
        ReplaceAllWithFirstNode();
        SetKeepAnimTagOnNodes();
    }
    #endregion
}
