/*
 * Makes the attached camera render a depth texture from Start. A mode that is already set, other
 * than None, is left unchanged.
 */
using UnityEngine;

/// <summary>
/// Enables intermediate depth buffer for this camera
/// </summary>
[RequireComponent (typeof (Camera))]
public class EnableCameraDepthInForward : MonoBehaviour 
{

	void Start () 
	{
        Set();
	}

    void Set() 
	{
		if( GetComponent<Camera>().depthTextureMode == DepthTextureMode.None)
		{
			GetComponent<Camera>().depthTextureMode = DepthTextureMode.Depth;		
		}
	}
}
