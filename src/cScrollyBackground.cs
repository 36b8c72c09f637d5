/*
 * Draws a screen background from one quad whose shader blends two layers, A and B. Each layer
 * shows one of four horizontal strips of the texture and pans sideways across it. OnAwake must run
 * before the first Update: it builds the mesh, adds the renderer and filter, picks two different
 * starting strips and caches the shader property IDs. Each Update advances both pans and runs a
 * fade state machine per layer, so one layer fades out as its pan nears the end while the other
 * fades in. It then writes the fades, pans, vignette and canvas fade into a property block.
 * OnDisable reseeds the strips and states so the next enable starts a fresh cycle.
 */
using System;
using UnityEngine;

public class cScrollyBackground : MonoBehaviour, IAwake
{
    /// <summary>
    /// Material used while the parent canvas alpha is exactly 1; m_AlphaMaterial is used whenever
    /// the alpha is below 1.
    /// </summary>
    public Material m_Material;
    public Material m_AlphaMaterial;
    /// <summary>
    /// Material currently on the renderer, tracked so Update only swaps materials when the canvas
    /// alpha crosses 1.
    /// </summary>
    [NonSerialized]
    private Material m_CurrMtl;

    /// <summary>
    /// Seconds a layer takes to pan from 0 to m_UMax. m_FadeTime is how long a full fade in or out
    /// lasts. m_FadeOverlap is how many seconds before one layer's pan ends the other layer is told
    /// to start.
    /// </summary>
    public float m_ScrollTime = 10.0f;
    public float m_FadeTime = 2f;
    public float m_FadeOverlap = 0.1f;

    public float m_VignetteStrength = 0.3f;

    private Mesh m_BGMesh;

    /// <summary>
    /// Width in U of the window each layer shows; m_UMax is the distance a pan travels. Both are
    /// set in CreateMesh.
    /// </summary>
    private float m_UWidth = 1.0f;
    private float m_UMax;

    private MeshFilter m_MeshFilter;
    private MeshRenderer m_MeshRenderer;

    private MaterialPropertyBlock m_MeshPropBlock;


    private CanvasGroup m_ParentCanvas;

    /// <summary>
    /// Packed for the shader: x and z are the horizontal pans of A and B, and y and w are their
    /// strip offsets in V (0, 0.25, 0.5 or 0.75).
    /// </summary>
    private Vector4 m_LayerPan = Vector4.zero;

    public bool m_ReverseDirection = true;
    /// <summary>
    /// Fade level layer A starts from after a disable, so it reappears partly visible rather than
    /// from 0.
    /// </summary>
    public float m_ReappearStartFade = 0.5f;

    private int m_LayerAFadeID;
    private int m_LayerBFadeID;
    private int m_VignetteStrengthID;
    private int m_LayerPanID;
    private int m_ScreenFadeID;


    private float m_LayerAFade = 0.0f;
    private float m_LayerBFade = 0.0f;
    private eState m_StateA = eState.FADE_IN_AND_SCROLL;
    private eState m_StateB = eState.IDLE;
    private int m_LayerASlot = 0;
    private int m_LayerBSlot = 1;

    private float m_PanAX = 0;
    private float m_PanBX = 0;

    private cQualityManager.eQuality m_eCurrentQualitySettings;

    private enum eState
    {
        IDLE,       // Does nothing.
        FADE_IN_AND_SCROLL,     // Fade in, pan in same slot.
        FADE_OUT,   // Fades out, then moves to new pan.
    }

    public void OnAwake()
    {
        CreateMesh();
        m_ParentCanvas = transform.parent.GetComponent<CanvasGroup>();
    }

    private void CreateMesh()
    {

        m_BGMesh = new Mesh();

        Vector3[] verts =
        {
            new Vector3(1, 1, 1),
            new Vector3(1, -1, 1),
            new Vector3(-1, 1, 1),
            new Vector3(-1, -1, 1),
        };


        //Two pixel buffer between the edges of the uv coordinates, to stop stupid samploing errors.
        float pxBufferSize = (1.0f / 1024f) * 1.0f;

        float aspect = (float)Main.QualityManager.m_NativeResolution.width / Main.QualityManager.m_NativeResolution.height;

        // The window is aspect times the strip height of 0.25 wide, so its U:V span matches the
        // screen's shape; at 16:9 this gives 0.444, and m_UMax becomes 0.556.
        m_UWidth = aspect * 0.25f;


        m_UMax = 1 - m_UWidth;

        // B draws from three values and skips past A's slot, so it always gets a strip other than
        // A's: with A = 2, a draw of 2 becomes 3 and a draw of 1 stays 1.
        m_LayerASlot = UnityEngine.Random.Range(0, 4);
        m_LayerBSlot = UnityEngine.Random.Range(0, 3);
        if (m_LayerBSlot >= m_LayerASlot)
            m_LayerBSlot++;


        m_LayerPan.y = 0.25f * m_LayerASlot;
        m_LayerPan.w = 0.25f * m_LayerBSlot;

        //Set UVs.
        Vector2[] uvs =
        {
            new Vector2(m_UWidth - pxBufferSize, 0.25f - pxBufferSize),
            new Vector2(m_UWidth - pxBufferSize, 0.0f + pxBufferSize),
            new Vector2(0.0f + pxBufferSize, 0.25f - pxBufferSize),
            new Vector2(0.0f + pxBufferSize, 0.0f + pxBufferSize),
        };

        // Two triangles, 0-1-2 and 2-1-3, cover the four corners of the quad.
        int[] tris =
        {
            0,
            1,
            2,
            2,
            1,
            3
        };


        m_BGMesh.vertices = verts;
        m_BGMesh.uv = uvs;
        m_BGMesh.triangles = tris;

        m_BGMesh.RecalculateNormals();


        m_MeshRenderer = gameObject.AddComponent<MeshRenderer>();
        m_MeshFilter = gameObject.AddComponent<MeshFilter>();

        m_MeshFilter.mesh = m_BGMesh;

        m_MeshRenderer.material = m_AlphaMaterial;
        m_CurrMtl = m_AlphaMaterial;

        // Reused every frame: Update reads the renderer's block into it, changes the values and
        // writes it back.
        m_MeshPropBlock = new MaterialPropertyBlock();

        m_LayerAFadeID = Shader.PropertyToID("_LayerAFade");
        m_LayerBFadeID = Shader.PropertyToID("_LayerBFade");
        m_VignetteStrengthID = Shader.PropertyToID("_VignetteStrength");
        m_LayerPanID = Shader.PropertyToID("_LayerPanAXY_BXY");
        m_ScreenFadeID = Shader.PropertyToID("_ScreenFade");
    }

    private void Start()
    {
        m_eCurrentQualitySettings = Main.QualityManager.GetQualityLevel();

        UpdateMeshBasedOnQuality();
    }


    private void UpdateMeshBasedOnQuality()
    {
    }


    private void Update()
    {
        if (m_eCurrentQualitySettings != Main.QualityManager.GetQualityLevel())
        {
            m_eCurrentQualitySettings = Main.QualityManager.GetQualityLevel();
            UpdateMeshBasedOnQuality();
        }

        var canvasAlpha = m_ParentCanvas.alpha;

        if (canvasAlpha < 1.0f)
        {
            if (m_CurrMtl != m_AlphaMaterial)
            {
                m_MeshRenderer.material = m_AlphaMaterial;
                m_CurrMtl = m_AlphaMaterial;
            }
        }
        else
        {
            if (m_CurrMtl != m_Material)
            {
                m_MeshRenderer.material = m_Material;
                m_CurrMtl = m_Material;
            }
        }

        // The material chosen above stays on the renderer.
        m_MeshRenderer.material = m_CurrMtl;

        m_MeshRenderer.GetPropertyBlock(m_MeshPropBlock);

        // Pan speed chosen so a full run from 0 to m_UMax takes m_ScrollTime seconds, e.g. 0.556 /
        // 10 = 0.0556 U per second.
        float moveSpeed = m_UMax / m_ScrollTime;

        float moveLen = Time.deltaTime * moveSpeed;

        m_PanAX += moveLen;
        m_PanBX += moveLen;

        // Fraction of a full fade applied this frame, so a fade in or out lasts m_FadeTime
        // seconds.
        float fadeRate = Time.deltaTime / m_FadeTime;

        // Seconds left before each pan reaches m_UMax. With the numbers above, a layer at pan 0.45
        // has (0.556 - 0.45) / 0.0556 ≈ 1.9 s left, under a 2 s fade time, so it starts fading
        // out.
        float fadeATime = ((m_UMax - m_PanAX) / moveSpeed);
        float fadeBTime = ((m_UMax - m_PanBX) / moveSpeed);

        //State for the first sprite.
        switch (m_StateA)
        {
            case eState.FADE_IN_AND_SCROLL:
                m_LayerAFade += fadeRate;
                m_LayerAFade = Mathf.Min(m_LayerAFade, 1.0f);

                //Check to see if we are supposed to fade out.
                //We'll do this if the total time left for this image is less than the fade time
                if (fadeATime <= m_FadeTime)
                {
                    m_StateA = eState.FADE_OUT;
                    // Cancels this frame's rise so the fade heads down from the switch frame.
                    // Because a fade lasts m_FadeTime, it reaches 0 about when the pan reaches
                    // m_UMax.
                    m_LayerAFade -= fadeRate;
                }
                break;
            case eState.FADE_OUT:
                m_LayerAFade -= fadeRate;
                if (m_LayerAFade <= 0.0f)
                {
                    m_StateA = eState.IDLE;
                    // New strip for A, drawn the same way as in CreateMesh but excluding B's
                    // current slot.
                    m_LayerASlot = UnityEngine.Random.Range(0, 3);
                    if (m_LayerASlot >= m_LayerBSlot)
                        m_LayerASlot++;

                    m_LayerPan.y = 0.25f * m_LayerASlot;
                }
                break;
            default:
                // An idle layer is held at pan 0 and fade 0, so it starts from the beginning when
                // it is set to fade in again.
                m_PanAX = 0.0f;
                m_LayerAFade = 0.0f;
                break;
        }

        //If the other image is showing near the end, we should prepare this one for fading back in.
        if (fadeBTime <= m_FadeOverlap)
        {
            m_StateA = eState.FADE_IN_AND_SCROLL;
        }

        //Second Sprite (same as above).
        switch (m_StateB)
        {
            case eState.FADE_IN_AND_SCROLL:
                m_LayerBFade += fadeRate;
                m_LayerBFade = Mathf.Min(m_LayerBFade, 1.0f);

                if (fadeBTime <= m_FadeTime)
                {
                    m_StateB = eState.FADE_OUT;
                    m_LayerBFade -= fadeRate;
                }
                break;
            case eState.FADE_OUT:
                m_LayerBFade -= fadeRate;
                if (m_LayerBFade <= 0.0f)
                {
                    m_StateB = eState.IDLE;
                    m_LayerBSlot = UnityEngine.Random.Range(0, 3);
                    if (m_LayerBSlot >= m_LayerASlot)
                        m_LayerBSlot++;

                    m_LayerPan.w = 0.25f * m_LayerBSlot;
                }
                break;
            default:
                m_PanBX = 0.0f;
                m_LayerBFade = 0.0f;
                break;
        }

        if (fadeATime <= m_FadeOverlap)
        {
            m_StateB = eState.FADE_IN_AND_SCROLL;
        }

        //Final check to make sure that at least one FadeIn and scroll is occuring all the time.
        if (m_StateA == eState.IDLE && m_StateB == eState.IDLE)
        {
            m_StateA = eState.FADE_IN_AND_SCROLL;
        }
        
        if (m_ReverseDirection)
        {
            // Reversed, the visible pan runs from m_UMax down to 0 instead of from 0 up to m_UMax.
            m_LayerPan.x = m_UMax - m_PanAX;
            m_LayerPan.z = m_UMax - m_PanBX;
        }
        else
        {
            m_LayerPan.x = m_PanAX;
            m_LayerPan.z = m_PanBX;
        }
 
        //Populate the properties.
        m_MeshPropBlock.SetFloat(m_LayerAFadeID, m_LayerAFade);
        m_MeshPropBlock.SetFloat(m_LayerBFadeID, m_LayerBFade);
        m_MeshPropBlock.SetVector(m_LayerPanID, m_LayerPan);
        m_MeshPropBlock.SetFloat(m_VignetteStrengthID, m_VignetteStrength);

        // Screen fade is only written while the alpha is below 1, the case where the alpha
        // material is on the renderer.
        if (canvasAlpha < 1.0f)
        {
            m_MeshPropBlock.SetFloat(m_ScreenFadeID, canvasAlpha);
        }

        m_MeshRenderer.SetPropertyBlock(m_MeshPropBlock);
    }

    private void OnDisable()
    {
        // Reseeds the strips, states, pans and fades so the next enable begins a new cycle, with A
        // visible at m_ReappearStartFade and B idle.
        m_LayerASlot = UnityEngine.Random.Range(0, 4);
        m_LayerBSlot = UnityEngine.Random.Range(0, 3);
        if (m_LayerBSlot >= m_LayerASlot)
            m_LayerBSlot++;
 
        m_LayerPan.y = 0.25f * m_LayerASlot;
        m_LayerPan.w = 0.25f * m_LayerBSlot;

        m_StateA = eState.FADE_IN_AND_SCROLL;
        m_StateB = eState.IDLE;

        m_PanAX = 0.0f;
        m_PanBX = 0.0f;

        m_LayerAFade = m_ReappearStartFade;
        m_LayerBFade = 0.0f;
    }
}
