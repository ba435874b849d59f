using UnityEngine;

/// <summary>
/// Calls to the phone's native side, through the engine's Android bridge.
/// </summary>
public class MobileDispatcher : MonoBehaviour
{
    public const int SOCIALTYPE_WECHAT_FRIENDS = 0;
    public const int SOCIALTYPE_WECHAT_MOMENTS = 1;
    public const int SOCIALTYPE_QQ_FRIENDS = 2;
    public const int SOCIALTYPE_QQ_ZONE = 3;

    public void OpenWeb(string url)
    {
        callNative("OpenWeb", url);
    }

    public void NotifyOpenComment(int ppId)
    {
        callNative("NotifyOpenComment", ppId);
    }

    public void NotifyOpenCompany(int businessId)
    {
        callNative("NotifyOpenCompany", businessId);
    }

    public void GoBackToNative()
    {
        callNative("GoBackToNative");
    }

    public void SharePictureToSocial(int socialType, string path)
    {
        callNative("SharePictureToSocial", socialType, path);
    }

    public void ShareVideoToSocial(int socialType, string path)
    {
        callNative("ShareVideoToSocial", socialType, path);
    }

    public void SaveVideoToAlbum(string path)
    {
        callNative("SaveVideoToAlbum", path);
    }

    private void callNative(string method, params object[] args)
    {
        AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        player.GetStatic<AndroidJavaObject>("currentActivity").Call(method, args);
    }
}
