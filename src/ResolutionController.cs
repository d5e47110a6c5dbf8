/*
 * Keeps one persistent instance that reads the native screen size once and applies a stored
 * fullscreen scale. Setting 0 gives half size, 1 (the default) three quarters, and any other value
 * full size. Example: 1920x1080 at setting 1 becomes 1440x810.
 */
using UnityEngine;

public class ResolutionController : MonoBehaviour
{
    public static ResolutionController instance;

    int h;
    int w;

    void Start()
    {
        if (instance != null)
        {

            Destroy(this);
            return;
        }
        instance = this;
        DontDestroyOnLoad(this);
        h = Screen.height;
        w = Screen.width;
        SetRes(PlayerPrefs.GetInt("Resolutions", 1));
    }

    public void SetRes(int i)
    {
        if(i == 0)
        {
            Screen.SetResolution((int)(w * 0.5f), (int)(h * 0.5f), true);
        }
        else if (i == 1)
        {
            Screen.SetResolution((int)(w * 0.75f), (int)(h * 0.75f), true);
        }
        else
        {
            Screen.SetResolution(w * 1, h * 1, true);
        }
    }

    void Update()
    {

    }
}
