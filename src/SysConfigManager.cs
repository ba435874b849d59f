using UnityEngine;

/// <summary>
/// Hands the share-panel state to the contents and the native side's screen-capture message to its listener.
/// </summary>
public class SysConfigManager : MonoBehaviour
{
    public delegate void OnScreenCaptureListener();

    private OnScreenCaptureListener screenCaptureListener;

    public void RegisterUIOnSharePanelShown(UIController.OnSharePanelShown listener)
    {
        UIController.Instance.onSharePanelShownListener = listener;
    }

    public void UnRegisterUIOnSharePanelShown()
    {
        UIController.Instance.onSharePanelShownListener = null;
    }

    public void RegisterScreenCapture(OnScreenCaptureListener listener)
    {
        screenCaptureListener = listener;
    }

    public void UnRegisterScreenCapture()
    {
        screenCaptureListener = null;
    }

    // 原生端截屏后发来的消息
    private void OnScreenCapture()
    {
        if (screenCaptureListener != null)
        {
            screenCaptureListener();
        }
    }
}
