using UnityEngine;
using I2.Loc;
using System.Collections;
using System.Collections.Generic;
using ArabicSupport;
using TMPro;
using UnityEngine.Rendering;

public class cTextureGenerationManager : MonoBehaviour
{
  // Public Camera that will take the renders
  [SerializeField]
  Camera m_RenderCamera;
  // Text component we will be changing and saving to texture
  [SpaceAttribute]
  [SerializeField]
  TextMeshProUGUI m_NameTextComponent;
  [SerializeField]
  TextMeshProUGUI m_NumberTextComponent;
  // Which assset is goign to house our textues?
  [SerializeField]
  cCharacterCreationLookup m_CreationLookupAsset;
  // The string collection containing the names
  [SerializeField]
  cStringCollection m_NamesCollection;
  // Routine to manage the rendering
  Coroutine m_RenderRoutine;
  // Resolutions that everything will render at
  [SerializeField]
  Point2 m_NameRenderResolution = new Point2(128, 32);
  [SerializeField]
  Point2 m_NumberRenderResolution = new Point2(128, 128);
  // The number of randomised enemy names that will be rendered
  [SerializeField]
  int m_nEnemyNameCount = 5;
  // Should this override the array containing all the names?
  // Set to true when generating the enemy names
  bool m_bOverrideArray = true;
  // Are we generating names or numbers?
  bool m_bRenderingNames = true;
  // Used to determine if the render is finished or not
  public bool m_bIsBusy { get; private set; }
  // Called after the objects are awake
  void Start()
  {
    Main.m_TexGenManager = this;
    // Ensure that the render camera is not hijacking everything
    m_RenderCamera.targetTexture = null;
    // Rendering is driven manually through Render() below, so the camera stays disabled and only
    // draws when asked.
    m_RenderCamera.forceIntoRenderTexture = true;
    m_RenderCamera.enabled = false;

    m_bIsBusy = false;
    // The camera object is active only while a render pass is busy, so this hides it until the
    // first pass starts.
    m_RenderCamera.gameObject.SetActive( m_bIsBusy );

    // Names, then the player name, then numbers are rendered in sequence; each step waits for the
    // previous pass to clear m_bIsBusy.
    StartCoroutine( FullRenderRoutine() );
  }
  // Creates a render texture with the specified resolution
  RenderTexture CreateRenderTexture( Point2 size )
  {
    // ARGB32 with no depth buffer is enough for flat text, and clamp with no mips keeps glyph
    // edges from bleeding at the borders.
    RenderTexture newRT = new RenderTexture( size.x, size.y, 0, RenderTextureFormat.ARGB32, RenderTextureReadWrite.sRGB );
    newRT.dimension = UnityEngine.Rendering.TextureDimension.Tex2D;
    newRT.antiAliasing = 1;
    newRT.useMipMap = false;
    newRT.autoGenerateMips = false;
    newRT.wrapMode = TextureWrapMode.Clamp;
    newRT.filterMode = FilterMode.Bilinear;
    newRT.anisoLevel = 1;

    return newRT;
  }
  // Sets up the starting conditions for the enemy names
  public void GenerateNameTextures()
  {
    // Set up the string queue we will reference from
    Queue<string> nameQueue = new Queue<string>();
    // Add the player name first so we can rely on its location in the array
    nameQueue.Enqueue( Main.SaveDataPlayer.GetPlayerName() );

    // Add the shuffled names
    for ( int renderCount = 1; renderCount <= m_nEnemyNameCount; ++renderCount )
    {
      // The player name sits at index 0, so enemy names fill indices 1 to m_nEnemyNameCount; the
      // default of 5 gives six textures.
      nameQueue.Enqueue( m_NamesCollection.GetShuffledRandomEntry() );
    }
    m_bOverrideArray = true;
    m_bRenderingNames = true;
    StartGenerationRoutine( nameQueue );
  }
  public void GeneratePlayerNameTexture()
  {
    // Set up the string queue we will reference from
    Queue<string> nameQueue = new Queue<string>();
    // Add the player name first so we can rely on its location in the array
    nameQueue.Enqueue( Main.SaveDataPlayer.GetPlayerName() );
    // This pass only overwrites existing entries, so the enemy names from the earlier pass are
    // kept and only slot 0 is refreshed.
    m_bOverrideArray = false;
    m_bRenderingNames = true;
    StartGenerationRoutine( nameQueue );
  }
  public void GenerateAllNumbers()
  {
    // Set up the string queue we will reference from
    Queue<string> numberQueue = new Queue<string>(100);
    // Add the player first so we can get out in the array
    numberQueue.Enqueue( Main.SaveDataPlayer.GetPlayerNumber().ToString("00") );
    // Slot 0 holds the player's number and slots 1 to 99 hold "01" to "99", so a number n is at
    // index n, for example 7 at index 7.
    for( int numberCount = 1; numberCount <= 99; ++numberCount )
    {
      numberQueue.Enqueue( numberCount.ToString("00") );
    }
    m_bOverrideArray = true;
    m_bRenderingNames = false;
    StartGenerationRoutine( numberQueue );
  }
  public void SetPlayerNumberFromGeneratedNumbers()
  {
    int playerNumber = Main.SaveDataPlayer.GetPlayerNumber();
    // Check out the numbers assset to ensure our number is in the correct place
    m_CreationLookupAsset.m_KitNumberTextues[0] = m_CreationLookupAsset.m_KitNumberTextues[playerNumber];
  }
  // Given a queue of names, runs the coroutine to parse and store the names as textures
  void StartGenerationRoutine( Queue<string> nameQueue )
  {
    // Only one pass runs at a time; stopping the old one mid-pass leaves its render texture in
    // place and m_bIsBusy still true until the new pass ends.
    if ( m_RenderRoutine != null ) { StopCoroutine( m_RenderRoutine ); }
    m_RenderRoutine = StartCoroutine( NameRenderRoutine( nameQueue ) );
  }
  Texture2D CreateTexture2DFromRenderTexture( RenderTexture rt )
  {
    Texture2D newTexture = new Texture2D( rt.width, rt.height, TextureFormat.ARGB32, false, true );
    newTexture.filterMode = FilterMode.Bilinear;
    newTexture.wrapMode = TextureWrapMode.Clamp;
    // ReadPixels copies from RenderTexture.active, so the caller must have made rt active before
    // calling this.
    newTexture.ReadPixels( new Rect( 0,0, rt.width, rt.height ), 0, 0 );
    newTexture.Apply();
    return newTexture;
  }
  IEnumerator NameRenderRoutine( Queue<string> textQueue )
  {
    // With an empty queue no pass starts and m_bIsBusy stays unchanged.
    if ( textQueue == null || textQueue.Count <= 0 ) { yield break; }
      
    m_bIsBusy = true;
    Queue<Texture2D> textureQueue = new Queue<Texture2D> ();
    m_RenderCamera.gameObject.SetActive( m_bIsBusy );
    // Make sure the correct text is displayed
    m_NameTextComponent.enabled = m_bRenderingNames;
    m_NumberTextComponent.enabled = !m_bRenderingNames;
    // Get the text that we will be updating
    TextMeshProUGUI activeText = m_bRenderingNames ? m_NameTextComponent : m_NumberTextComponent;
    RenderTexture rt = CreateRenderTexture( m_bRenderingNames ? m_NameRenderResolution : m_NumberRenderResolution );
    m_RenderCamera.targetTexture = rt;

    int renderTick = 0;
    while ( textQueue.Count > 0 )
    {
      ++renderTick;
      if ( m_bRenderingNames )
      {
        // Only the first dequeued entry, which is the player name, gets the team colour.
        if ( renderTick <= 1 )
        {
          // Player name, tint it to its team colour
          int nTeamIndex = Main.SaveDataPlayer.GetPlayerTeam();
          cTeamData teamData = Main.m_CharacterCreationManager.m_TeamArray[nTeamIndex];
          Color teamColour = teamData.m_ColourScheme.m_NumberFillColour;
          activeText.color = teamColour;
        }
        else
        {
          // Opponent, do not tint it
          activeText.color = Color.white;
        }
      }
      // Get the name and tell the UI Text to give it to us
      activeText.SetText( textQueue.Dequeue() );
      // Wait til the text has updated
      yield return new WaitForEndOfFrame();
      // Keep track of the original
      RenderTexture originalRT = RenderTexture.active;
      // Make sure that the render texture is being targeted
      RenderTexture.active = rt;
      // The target is cleared each time so the previous string's glyphs don't remain under the new
      // one.
      GL.Clear( true, true, Color.clear, 0 );
      m_RenderCamera.Render();
      // Store the texture
      Texture2D newTexture = CreateTexture2DFromRenderTexture( rt );
      textureQueue.Enqueue( newTexture );
      // Restore the original RT
      RenderTexture.active = originalRT;
    }
    m_RenderCamera.targetTexture = null;
    rt.Release();
    // The texture data has already been copied into Texture2D objects, so the render texture can
    // be freed here.
    Destroy( rt );
    if ( m_bRenderingNames )
    {
      if ( m_bOverrideArray )
      {
        // Create new texture array from the generated textures
        m_CreationLookupAsset.m_KitNameTextures = textureQueue.ToArray();
      }
      else
      {
        // This only writes as many entries as both the existing array and the new queue hold; with
        // one player name, just slot 0 changes.
        int nLoopCount = Mathf.Min( m_CreationLookupAsset.m_KitNameTextures.Length, textureQueue.Count );
        for( int count = 0; count < nLoopCount; ++count )
        {
          // The texture this slot held before is released as it is replaced.
          Destroy( m_CreationLookupAsset.m_KitNameTextures[count] );
          m_CreationLookupAsset.m_KitNameTextures[count] = textureQueue.Dequeue();
        }
      }
    }
    else
    {
      m_CreationLookupAsset.m_KitNumberTextues = textureQueue.ToArray();
    }
    m_bIsBusy = false;
    m_RenderCamera.gameObject.SetActive( m_bIsBusy );
  }
  IEnumerator FullRenderRoutine()
  {
    GenerateNameTextures();
    // WaitForEndOfFrame is polled until the previous pass clears m_bIsBusy, because each Generate
    // call would stop any pass still running.
    while( m_bIsBusy )
    {
      yield return new WaitForEndOfFrame();
    }
    GeneratePlayerNameTexture();
    while( m_bIsBusy )
    {
      yield return new WaitForEndOfFrame();
    }
    GenerateAllNumbers();
  }
}
