using System;
using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// Screen capture, taken at the end of the frame.
/// </summary>
public class JJTools : JJAbstract<JJTools>
{
    public delegate void OnCaptureCallback(Texture2D texture);

    /// <summary>
    /// isSave also writes the capture as a PNG under GetRelativePath().
    /// </summary>
    public static void CaptureScreen(OnCaptureCallback callback, bool isSave)
    {
        Instance.StartCoroutine(Instance.capture(callback, isSave ? newFileName() : null));
    }

    /// <summary>
    /// Saves the capture as a PNG under GetRelativePath() and returns its file name at once.
    /// </summary>
    public string CaptureScreen2(OnCaptureCallback callback)
    {
        string filename = newFileName();
        StartCoroutine(capture(callback, filename));
        return filename;
    }

    public static string GetRelativePath()
    {
        return Application.persistentDataPath + "/";
    }

    private static string newFileName()
    {
        return "Screenshot_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".png";
    }

    private IEnumerator capture(OnCaptureCallback callback, string filename)
    {
        yield return new WaitForEndOfFrame();
        Texture2D texture = new Texture2D(Screen.width, Screen.height);
        texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        texture.Apply();
        if (filename != null)
        {
            File.WriteAllBytes(GetRelativePath() + filename, texture.EncodeToPNG());
        }
        callback(texture);
    }
}
