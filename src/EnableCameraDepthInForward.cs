/*
 * At start, switches the attached camera to render a depth texture unless a depth mode is already
 * set.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class EnableCameraDepthInForward : MonoBehaviour {
    
	// Use this for initialization
	void Start () {
        Set();
    }

    void Set() {
        // Only the None case is overridden, so any mode set elsewhere stays as it is.
        if (GetComponent<Camera>().depthTextureMode == DepthTextureMode.None) {
            GetComponent<Camera>().depthTextureMode = DepthTextureMode.Depth;
        }
        

    }
}
