using System;
using UnityEngine;

/// <summary>
/// Screen recording state. Reports 1000 when recording starts; on stop 1005 (the record button is off
/// while the file is finished), 1002 (the video is done), then 1004 (the button is back).
/// </summary>
public class JJRecordHelper
{
    public delegate void OnRecordAction(int recordActionType);

    private static JJRecordHelper instance;
    private OnRecordAction listener;
    private string videoPath = string.Empty;

    public static JJRecordHelper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new JJRecordHelper();
            }
            return instance;
        }
    }

    public bool isRecording { get; private set; }

    public void Init(OnRecordAction callback)
    {
        listener = callback;
        isRecording = false;
    }

    public void DestroyRecord()
    {
        listener = null;
        isRecording = false;
    }

    public bool IsSupported()
    {
        return Application.isMobilePlatform;
    }

    public void StartRecord()
    {
        isRecording = true;
        videoPath = Application.persistentDataPath + "/Record_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".mp4";
        listener(1000);
    }

    public void StopRecord()
    {
        isRecording = false;
        listener(1005);
        listener(1002);
        listener(1004);
    }

    public string GetVideoPath()
    {
        return videoPath;
    }
}
