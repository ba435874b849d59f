using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The full-screen button switches the video to full screen (landscape) and back, and tells the callback.
/// </summary>
public class VideoController2 : MonoBehaviour
{
    public delegate void OnVideoFullScreen(bool isFull);

    public Button fullScreenBtn;

    private bool isFullScreen;
    private OnVideoFullScreen onVideoFullScreen;

    void Start()
    {
        fullScreenBtn.onClick.AddListener(onFullScreenBtnClick);
    }

    public void setOnVideoFullScreenCallback(OnVideoFullScreen callback)
    {
        onVideoFullScreen = callback;
    }

    private void onFullScreenBtnClick()
    {
        isFullScreen = !isFullScreen;
        Screen.orientation = isFullScreen ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait;
        if (onVideoFullScreen != null)
        {
            onVideoFullScreen(isFullScreen);
        }
    }
}
