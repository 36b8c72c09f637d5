/*
 * The game camera (state only, nothing is drawn). It has a mode (menus, the level intro, gameplay,
 * the end zone, the replays), follows a target during gameplay, jumps to the title or gameplay
 * anchors, and keeps the shake, end-zone and tackle flags. The intro camera runs for
 * m_fIntroDuration seconds of the Intro phase (cut short a little after a tap-to-skip) and then
 * moves the run on to its FTUE phase (or to the countdown when the level has no tutorial).
 */
using System.Collections;
using UnityEngine;

public class cCameraManager : MonoBehaviour
{
    public enum eCameraMode
    {
        MenuCamera,
        IntroCamera,
        InGameCamera,
        EndZoneCamera,
        GamesReplay,
        ReplayCamera
    }

    public Camera m_Camera;
    public Camera m_CameraComponent;
    public Animator m_Animator;
    public GameObject m_CameraHolder;

    public Transform m_TitleScreenAnchor;
    public Transform m_GameplayStartAnchor;

    public float m_fIntroDuration = 4.0f;
    // After a tap-to-skip the intro ends this long later, behind the fade to black.
    public float m_fSkipFadeTime = 0.5f;
    public Vector3 m_vFollowOffset = new Vector3(0.0f, 3.0f, -6.0f);

    [HideInInspector]
    public float m_fLastRotation = 0.0f;

    eCameraMode m_Mode = eCameraMode.MenuCamera;
    cPawn m_TrackTarget = null;
    float m_fIntroTimer = 0.0f;

    bool m_bCameraShake = false;
    bool m_bAtEndZone = false;
    bool m_bTackleMode = false;
    bool m_bHolderFollowsTarget = false;

    void Awake()
    {
        Main.CameraManager = this;
    }

    void Update()
    {
        // The intro only counts while the run is in its Intro phase (level creation may still be
        // running when the mode is set).
        if (m_Mode == eCameraMode.IntroCamera && Main.GameModeManager.m_eGameState == cGameModeManager.InGameState.Intro)
        {
            m_fIntroTimer += Time.deltaTime;
            if (Main.GameManager.m_bTappedToSkip)
            {
                m_fIntroTimer = Mathf.Max(m_fIntroTimer, m_fIntroDuration - m_fSkipFadeTime);
            }

            if (m_fIntroTimer >= m_fIntroDuration)
            {
                EndIntroCamera();
            }
        }
    }

    void LateUpdate()
    {
        bool bFollow = m_Mode == eCameraMode.InGameCamera || (m_Mode == eCameraMode.GamesReplay && m_bHolderFollowsTarget);
        if (bFollow && m_TrackTarget != null)
        {
            m_CameraHolder.transform.position = m_TrackTarget.transform.position + m_vFollowOffset;
        }
    }

    /// <summary>
    /// Ends the intro camera (once): the fade of a tap-to-skip is taken down, the camera goes to
    /// gameplay and the run moves to its FTUE phase when the level has a tutorial, else straight to
    /// the countdown.
    /// </summary>
    public void EndIntroCamera()
    {
        if (m_Mode != eCameraMode.IntroCamera || Main.GameModeManager.m_eGameState != cGameModeManager.InGameState.Intro)
        {
            return;
        }

        Main.UIManager.HidePage(cPage.ePage.FADE_TO_BLACK_SCREEN);
        m_Animator.enabled = false;
        SetCameraMode(eCameraMode.InGameCamera);
        Main.GameModeManager.SetState(Main.LevelManager.m_currentLevel.m_bHasFTUEData ? cGameModeManager.InGameState.FTUE : cGameModeManager.InGameState.Countdown);
    }

    public eCameraMode GetMode()
    {
        return m_Mode;
    }

    public void SetCameraMode(eCameraMode mode)
    {
        m_Mode = mode;

        switch (mode)
        {
            case eCameraMode.IntroCamera:
                m_fIntroTimer = 0.0f;
                m_bAtEndZone = false;
                m_bTackleMode = false;
                break;

            case eCameraMode.InGameCamera:
                m_bAtEndZone = false;
                m_bTackleMode = false;
                break;
        }
    }

    public void SetTrackTarget(cPawn target)
    {
        m_TrackTarget = target;
    }

    public void EnableCameraShake(bool on)
    {
        m_bCameraShake = on;
    }

    public void SetCameraToEndZone()
    {
        m_bAtEndZone = true;
        m_bTackleMode = false;
    }

    public void SetCameraToTackleMode()
    {
        m_bTackleMode = true;
        m_bAtEndZone = false;
    }

    /// <summary>
    /// Whether the camera holder keeps following the target (a lost run's replay follows the
    /// player down; a win stays on the end zone).
    /// </summary>
    public void UpdateHolder(bool bFollowTarget)
    {
        m_bHolderFollowsTarget = bFollowTarget;
    }

    public void TeleportToGameplayStartAnchor()
    {
        transform.position = m_GameplayStartAnchor.position;
        transform.rotation = m_GameplayStartAnchor.rotation;
    }

    public void TeleportToTitleScreenAnchor()
    {
        transform.position = m_TitleScreenAnchor.position;
        transform.rotation = m_TitleScreenAnchor.rotation;
        m_TrackTarget = null;
        SetCameraMode(eCameraMode.MenuCamera);
    }

    /// <summary>
    /// Renders the results background at the end of this frame, once the scene is up to date.
    /// </summary>
    public void RenderResultTextureLate()
    {
        StartCoroutine(RenderResultTextureRoutine());
    }

    IEnumerator RenderResultTextureRoutine()
    {
        yield return new WaitForEndOfFrame();
        Main.m_ResultScreen.SetupRenderTextureBackground();
    }
}
