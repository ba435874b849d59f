using System;
using System.IO;
using System.IO.Compression;
using BestHTTP;
using UnityEngine;

/// <summary>
/// Requests to the app's server and asset downloads. Callbacks get WWW_SUCCESS or, on failure, the
/// HTTP status (-1 when there was no answer).
/// </summary>
public class JJNetWork : JJAbstract<JJNetWork>
{
    public const int CHECK_LIKE = 0;
    public const int DO_LIKE = 1;
    public const int CANCEL_LIKE = 2;

    private const string SERVER_URL = "http://api.example/api/";

    public delegate void OnRequestCallback(object content, int errorCode);
    public delegate void OnDownloadCallback(TaskItemInfo item);

    public void GetImageResource(string url, OnRequestCallback callback)
    {
        request(url, (response, errorCode) => {
            if (errorCode != WWW_SUCCESS)
            {
                callback(null, errorCode);
                return;
            }
            Texture2D texture = new Texture2D(2, 2);
            texture.LoadImage(response.Data);
            callback(texture, WWW_SUCCESS);
        }).Send();
    }

    public void DoLikeAction(int appid, int optype, OnRequestCallback callback)
    {
        requestText(SERVER_URL + "like?ppId=" + appid + "&opType=" + optype, callback);
    }

    public void GetCommentList(int appid, OnRequestCallback callback)
    {
        requestText(SERVER_URL + "comments?ppId=" + appid, callback);
    }

    /// <summary>
    /// Downloads a zip with its progress, then unzips it into a folder named after it.
    /// </summary>
    public void AddDownloadTask(string url, OnDownloadCallback callback)
    {
        TaskItemInfo item = new TaskItemInfo();
        item.url = url;
        item.folderPath = Application.persistentDataPath + "/" + Path.GetFileNameWithoutExtension(url);

        HTTPRequest req = request(url, (response, errorCode) => {
            if (errorCode != WWW_SUCCESS)
            {
                item.status = TaskItemInfo.STATUS_FAILED;
                callback(item);
                return;
            }
            string zipPath = item.folderPath + ".zip";
            File.WriteAllBytes(zipPath, response.Data);
            ZipFile.ExtractToDirectory(zipPath, item.folderPath, true);
            item.status = TaskItemInfo.STATUS_UNZIPPED;
            callback(item);
        });
        req.OnProgress = (originalRequest, downloaded, length) => {
            item.status = TaskItemInfo.STATUS_DOWNLOADING;
            item.progress = length > 0 ? (float)downloaded / length : 0f;
            callback(item);
        };
        req.Send();
    }

    // The server's answer as text
    private void requestText(string url, OnRequestCallback callback)
    {
        request(url, (response, errorCode) => {
            callback(response.DataAsText, errorCode);
        }).Send();
    }

    private HTTPRequest request(string url, Action<HTTPResponse, int> callback)
    {
        // An address that isn't one is sent as no address, so it fails like a request with no answer.
        Uri.TryCreate(url, UriKind.Absolute, out Uri uri);
        HTTPRequest req = new HTTPRequest(uri, (originalRequest, response) => {
            if (response.IsSuccess)
            {
                callback(response, WWW_SUCCESS);
            }
            else
            {
                BoxLog.debug("request failed " + url + "  " + response.Message);
                callback(response, response.StatusCode == 0 ? -1 : response.StatusCode);
            }
        });
        return req;
    }
}
