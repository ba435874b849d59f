/*
 * Fills a promotion screen from a list of resource entries, using each entry's position as its
 * role. Entry 0 is the video, entries 1 to 5 are images, and entries 6 and 7 are the links the two
 * buy buttons open. Start wires the buttons and a fullscreen callback that hides the overlay UI
 * while the video is fullscreen. It then reads the list from the ContentController on the same
 * object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using RenderHeads.Media.AVProVideo;
using System;

public class PromotionOneResManager : MonoBehaviour
{
    public MediaPlayer video;
    public GameObject resUIOb;

    public RawImage titleImage;
    public RawImage bottomBgImage;
    public RawImage bottomTitleImage;
    public RawImage buyBtn1Image;
    public RawImage buyBtn2Image;


    public Button buyBtn1;
    public Button buyBtn2;

    private List<ResourceDataContentInfo> contents;

    // Use this for initialization
    void Start ()
    {
        buyBtn1.onClick.AddListener(() =>
        {
            // The entry is read at click time, so the list must hold at least eight entries by
            // then.
            JJManager<MobileDispatcher>.Instance.OpenWeb(contents[6].ossUrl);
        });
        buyBtn2.onClick.AddListener(() =>
        {
            JJManager<MobileDispatcher>.Instance.OpenWeb(contents[7].ossUrl);
        });

        GetComponent<VideoController2>().setOnVideoFullScreenCallback((isFull) =>
        {
            resUIOb.SetActive(!isFull);
        });
        setResInfo(GetComponent<ContentController>().contents);
    }

    public void setResInfo(List<ResourceDataContentInfo> _contents) {
        contents = _contents;

        video.m_VideoLocation = MediaPlayer.FileLocation.AbsolutePathOrURL;
        string videoUrl = contents[0].ossUrl;
        if (videoUrl.Contains("http://"))
        {
            videoUrl = videoUrl.Replace("http://", "https://");
        }
        video.m_VideoPath = videoUrl;

        string titleImageUrl = contents[1].ossUrl;
        setRawImage(titleImage, titleImageUrl);
        string bottomBgImageUrl = contents[2].ossUrl;
        setRawImage(bottomBgImage, bottomBgImageUrl);
        string bottomTitleImageUrl = contents[3].ossUrl;
        setRawImage(bottomTitleImage, bottomTitleImageUrl);
        string buyBtn1ImageUrl = contents[4].ossUrl;
        setRawImage(buyBtn1Image, buyBtn1ImageUrl);
        string buyBtn2ImageUrl = contents[5].ossUrl;
        setRawImage(buyBtn2Image, buyBtn2ImageUrl);
    }

    private void setRawImage(RawImage image, string url)
    {
        if (string.IsNullOrEmpty(url))
        {
            image.gameObject.SetActive(false);
        }
        // The image stays hidden until its texture arrives, and it remains hidden if the download
        // returns any error code.
        image.gameObject.SetActive(false);

        JJAbstract<JJNetWork>.Instance.GetImageResource(url, (object content, int errorCode) =>
        {
            if (errorCode == JJAbstract<JJNetWork>.WWW_SUCCESS)
            {
                image.gameObject.SetActive(true);
                Texture2D btnTex2D = (Texture2D)content;
                image.texture = btnTex2D;
            }
        });
    }
}
