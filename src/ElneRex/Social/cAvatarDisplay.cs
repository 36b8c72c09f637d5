/*
 * Shows one leaderboard entry: the player's name, avatar, score and rank, plus a background chosen
 * by whether the entry is the local player. ChangeSocialPlayer is the entry point. It stores the
 * player, leaderboard name and display type, then updates the name, avatar, score, rank and
 * backgrounds in turn. A null player instead clears the texts and the avatar. The name and
 * background choices compare the player by reference with Main.SocialPlayerManager.GetMe(). Avatar
 * textures are filled by the player, and the sprite built from them is kept so it can be destroyed
 * when the next one replaces it.
 */
namespace ElneRex.Social
{
    using UnityEngine;
    using UnityEngine.UI;
    using TMPro;

    public class cAvatarDisplay : MonoBehaviour
    {
        /// <summary>
        /// Chooses which of the player's names UpdateName shows. The local player with a non-empty
        /// m_MyName is the exception.
        /// </summary>
        public enum eNameType
        {
            FIRST_NAME,
            LAST_NAME,
            FULL_NAME
        }

        protected cSocialPlayer m_SocialPlayer;
        protected string m_LeaderboardName = string.Empty;
        /// <summary>
        /// HIGHSCORE makes UpdateScore read the player's best score. Any other value reads the
        /// score at the given history index.
        /// </summary>
        protected cLeaderboardDisplay.eLeaderboardDisplayType m_DisplayType;

        /// <summary>
        /// Taken from the same GameObject in Start, but only when it has not already been set.
        /// </summary>
        protected CanvasGroup m_CanvasGroup;

        // Some useful properties
        public Image m_Avatar;

        [Tooltip("If you want a different background for you, put the game object holding that background here")]
        public GameObject m_MeBackgroundVarient;
        [Tooltip("If you want a different background for friends, put the game object holding that background here")]
        public GameObject m_FriendBackgroundVarient;

        public TextMeshProUGUI m_PlayerName;

        [Tooltip("This is useful when the usual font doesn't support all characters (i.e. great for leaderboards with foreign characters)")]
        [UnityEngine.Serialization.FormerlySerializedAs("m_TestText")]
        public Text m_AlternateFontText;
        public eNameType m_NameType;

        public TextMeshProUGUI m_Score;
        public TextMeshProUGUI m_Rank;

        [Tooltip("If this is you, what name should be displayed (leave blank if you want to use the name that comes from the social service you're connected to")]
        public string m_MyName = "Me";

        public bool m_IncludeCommaSeperatorInScore = true; // comma separator. 10,000 vs 10000.

        protected eSocialType m_SocialType;
        protected Texture2D m_Texture;
        protected Sprite m_AvatarSprite;

        [Tooltip("If the score is 0, display this object")]
        public GameObject m_NoScoreSetObject;

        void Start()
        {
            SetCanvasGroup();
        }

        private void SetCanvasGroup()
        {
            if (m_CanvasGroup == null)
            {
                m_CanvasGroup = GetComponent<CanvasGroup>();
            }
        }

        /// <summary>
        /// Sets the social type to SOCIAL_INVALID and blanks the sprite, texture reference, texts
        /// and leaderboard name. Backgrounds and the no-score object keep their current state.
        /// </summary>
        public virtual void ResetToDefault()
        {
            m_SocialType = eSocialType.SOCIAL_INVALID;

            if (m_Avatar != null)
            {
                m_Avatar.sprite = null;
            }

            if (m_Texture != null)
            {
                m_Texture = null;
            }

            if (m_PlayerName != null)
            {
                m_PlayerName.text = string.Empty;
            }

            if (m_Score != null)
            {
                m_Score.text = string.Empty;
            }


            if (m_Rank != null)
            {
                m_Rank.text = string.Empty;
            }

            m_LeaderboardName = string.Empty;
        }

        /// <summary>
        /// The leaderboard name and display type are stored before UpdateScore, because it reads
        /// m_DisplayType. The rank is shown exactly as passed in.
        /// </summary>
        public virtual void ChangeSocialPlayer(cSocialPlayer socialPlayer, eSocialType socialType, int rank, cLeaderboardDisplay.eLeaderboardDisplayType displayType, string leaderboardName, int historyIndex = 0)
        {
            m_SocialPlayer = socialPlayer;

            if (m_SocialPlayer == null)
            {
                ResetToDefault();
                return;
            }

            m_LeaderboardName = leaderboardName;
            m_DisplayType = displayType;

            UpdateName(socialType);

            ChangeSocialType(socialType);

            UpdateAvatar(socialType);

            UpdateName(socialType);

            UpdateScore(m_LeaderboardName, historyIndex);

            UpdateRank(rank);

            UpdateBackgrounds();
        }

        public virtual void ChangeSocialType(eSocialType socialType)
        {
            m_SocialType = socialType;
        }

        public virtual void UpdateName(eSocialType socialType)
        {
            if (m_SocialPlayer != null && m_PlayerName != null)
            {
                // A reference comparison: only the object GetMe returns counts as the local
                // player.
                if (m_SocialPlayer == Main.SocialPlayerManager.GetMe() && string.IsNullOrEmpty(m_MyName) == false)
                {
                    m_PlayerName.text = m_MyName;
                }
                else
                {
                    // There is no default case, so a value outside the three leaves the text as it
                    // was.
                    switch (m_NameType)
                    {
                        case eNameType.FIRST_NAME:
                            m_PlayerName.text = m_SocialPlayer.GetFirstName(socialType);
                            break;
                        case eNameType.LAST_NAME:
                            m_PlayerName.text = m_SocialPlayer.GetLastName(socialType);
                            break;
                        case eNameType.FULL_NAME:
                            m_PlayerName.text = m_SocialPlayer.GetFullName(socialType);
                            break;
                    }
                }
            }

            // After this block m_PlayerName is empty, so the placeholder check below acts only
            // when no alternate text is set.
            if (m_AlternateFontText != null && m_PlayerName != null)
            {
                m_PlayerName.ForceMeshUpdate();
                m_AlternateFontText.text = m_PlayerName.text;
                m_PlayerName.text = string.Empty;
            }

            if (m_PlayerName != null)
            {
                // Any name starting with the marker is replaced; for example, "WaitingForName123"
                // becomes "Waiting For Name".
                if (m_PlayerName.text.StartsWith("WaitingForName"))
                {
                    m_PlayerName.text = "Waiting For Name";
                    m_PlayerName.ForceMeshUpdate(); // make sure meshes update so we can see the name we set above. If someone wants to test false, feel free to remove.
                }
            }
        }

        public virtual void UpdateAvatar(eSocialType socialType)
        {
            if (m_SocialPlayer != null && m_Avatar != null)
            {
                // GetAvatar fills m_Texture by ref, and a new sprite is built on each success in
                // place of the one built before.
                if (m_SocialPlayer.GetAvatar(socialType, ref m_Texture) == true)
                {
                    if (m_AvatarSprite != null)
                    {
                        Destroy(m_AvatarSprite);
                    }
                    // The rect spans the whole texture, and the pivot (0.5, 0.5) centres the
                    // sprite.
                    m_Avatar.sprite = m_AvatarSprite = Sprite.Create(m_Texture, new Rect(0, 0, m_Texture.width, m_Texture.height), new Vector2(0.5f, 0.5f));
                }
            }
        }

        public void UpdateScore(string leaderboardName, int historyIndex)
        {
            if (m_SocialPlayer != null && m_Score != null)
            {
                int score = 0;

                if (m_DisplayType == cLeaderboardDisplay.eLeaderboardDisplayType.HIGHSCORE)
                {
                    score = m_SocialPlayer.GetHighscore(leaderboardName);
                }
                else
                {
                    score = m_SocialPlayer.GetScore(leaderboardName, historyIndex);
                }

                if (m_IncludeCommaSeperatorInScore)
                {
                    // Group separators follow the current culture's format, so 10000 shows as
                    // "10,000" and 0 shows as "0".
                    m_Score.text = score.ToString("#,##0"); // comma separator. 10,000 vs 10000.
                }
                else
                {
                    // Plain digits, so 10000 shows as "10000".
                    m_Score.SetText("{0}", score);
                }

                // Only a score of exactly 0 shows the no-score object; negative scores hide it.
                if (score == 0)
                {
                    if (m_NoScoreSetObject != null)
                    {
                        m_NoScoreSetObject.SetActive(true);
                    }
                }
                else
                {
                    if (m_NoScoreSetObject != null)
                    {
                        m_NoScoreSetObject.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// Shows the given value directly, without reading the player's scores or touching the
        /// no-score object.
        /// </summary>
        public void UpdateScore(int score)
        {
            if (m_SocialPlayer != null && m_Score != null)
            {              
                if (m_IncludeCommaSeperatorInScore)
                {
                    m_Score.text = score.ToString("#,##0"); // comma separator. 10,000 vs 10000.
                }
                else
                {
                    m_Score.SetText("{0}", score);
                }            
            }
        }

        public void UpdateRank(int rank)
        {
            if (m_SocialPlayer != null && m_Rank != null)
            {
                m_Rank.text = rank.ToString();
            }
        }

        public void UpdateBackgrounds()
        {
            // Both variants must be assigned. If only one is set, neither is changed.
            if (m_MeBackgroundVarient != null && m_FriendBackgroundVarient != null)
            {
                if (m_SocialPlayer == null)
                {
                    m_FriendBackgroundVarient.SetActive(true);
                    m_MeBackgroundVarient.SetActive(false);
                }
                else if (m_SocialPlayer == Main.SocialPlayerManager.GetMe())
                {
                    m_FriendBackgroundVarient.SetActive(false);
                    m_MeBackgroundVarient.SetActive(true);
                }
                else // != me
                {
                    m_FriendBackgroundVarient.SetActive(true);
                    m_MeBackgroundVarient.SetActive(false);
                }
            }
        }

        public virtual bool IsPlayerValid()
        {
            return m_SocialPlayer != null;
        }

        public bool IsTextureValid()
        {
            return m_Texture != null;
        }

        /// <summary>
        /// Toggles the whole GameObject, not only the CanvasGroup.
        /// </summary>
        public void SetVisible(bool visible)
        {
            gameObject.SetActive(visible);
        }
    }
}
