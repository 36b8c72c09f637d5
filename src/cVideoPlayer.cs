/*
 * Plays a video from StreamingAssets on Awake. The URL is built from the streaming assets path
 * plus the clip file name, and camera alpha is set fully opaque before playing.
 */
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.UI;

[RequireComponent(typeof(VideoPlayer))]
public class cVideoPlayer : MonoBehaviour
{
    void Awake()
    {
        if (m_Player == null)
        {
            m_Player = GetComponent<VideoPlayer>();
        }

        m_Player.url = string.Format("{0}/{1}", Application.streamingAssetsPath, m_ClipFileName );
        m_Player.targetCameraAlpha = 1.0f;
        m_Player.Play();
    }

    [SerializeField]
    private VideoPlayer m_Player = null;

    [SerializeField]
    private string m_ClipFileName = string.Empty;
}
