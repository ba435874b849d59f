/*
 * Drives the main AR screen through its controls and checks what it shows, what it prints and
 * which native calls it makes. The like, comment and asset addresses answer within the test run.
 * Each test starts from the scene SceneTest builds. run sends a click, toggle, key or similar
 * command. Host.Run and Host.Step advance frames by the given seconds or by one. until steps
 * frames until its condition holds or times out. openCapture and setInfo put the screen into the
 * capture-preview and content-found states that several tests need first. server reads and changes
 * the server's like totals directly.
 */
using System.IO;
using System.Linq;
using System.Net.Http;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;
using Xunit;

public class CameraScreenTests : SceneTest
{
    const string plane = "ARCamera/BackgroundPlane";

    /// <summary>
    /// The 0.6 s after the click is enough for the capture preview to be open, as the share test
    /// asserts right after calling this.
    /// </summary>
    static void openCapture()
    {
        run("click Canvas/captureBtn");
        Host.Run(0.6f);
    }

    /// <summary>
    /// Content must be found and one frame stepped before the resource info arrives. The JSON
    /// carries ppId, businessId 7, the logo address and attentionNum, which the tests read back as
    /// the comment count. Likes are not in it: they come from the server, which answers 8 for each
    /// fresh ppId these tests use.
    /// </summary>
    static void setInfo(int ppId, int attentionNum, string logo = "http://assets.example/ShareFiles/images/logo.png")
    {
        ui.SetContentFound("Wine");
        Host.Step();
        ui.SetResourceDataInfo(Newtonsoft.Json.JsonConvert.DeserializeObject<ResourceDataInfo>(
        "{body:{appInfo:{ppId:" + ppId + "},productInfo:{businessId:7,businessLogo:'" + logo + "',attentionNum:" + attentionNum + "}}}"));
    }

    [Fact]
    public void StartsInArModeAndTheTogglesSwitchPanelsAndScanType()
    {
        // This is the scan prompt shown while nothing is found; SetContentClosed brings the same
        // text back.
        Assert.Equal("请对准扫描目标", text("Canvas/InfoText"));
        Assert.True(shown("Canvas/tipsBtn") && shown("Canvas/recordBtn"));
        run("toggle Canvas/cardToggle on");
        Assert.True(shown("Canvas/cardScanPanelObj") && !shown("Canvas/tipsBtn") && !shown("Canvas/qrScanPanelObj"));
        run("toggle Canvas/qrToggle on");
        Assert.True(shown("Canvas/qrScanPanelObj") && !shown("Canvas/cardScanPanelObj") && !shown("Canvas/tipsBtn"));
        run("toggle Canvas/arToggle on");
        Assert.True(shown("Canvas/tipsBtn") && !shown("Canvas/qrScanPanelObj") && !shown("Canvas/cardScanPanelObj"));
        // The toggles were switched card, then QR, then AR, so the printed scan types run 2, 0, 1.
        Assert.Contains("SetARScanType 2\nSetARScanType 0\nSetARScanType 1\n", output.ToString());
    }

    [Fact]
    public void BackClosesThePreviewThenTheTipsThenTheContentThenLeaves()
    {
        // The tips panel is opened on top of the capture preview, so each back step below closes
        // exactly one layer.
        openCapture();
        tips();
        run("click Canvas/gobackButton");
        Host.Run(0.6f);
        Assert.False(shown("Canvas/captureObj"));
        Assert.True(shown("Canvas/tipsPanelObj"));
        run("key Escape");
        Assert.False(shown("Canvas/tipsPanelObj"));
        ui.SetContentFound("Wine");
        run("key Escape");
        Assert.False(shown("Canvas/appContent"));
        // Nothing has reached native code yet: every earlier back was handled inside the app.
        Assert.Empty(Host.NativeCalls);
        // With no preview, tips or content left, back leaves the app through the native call.
        run("click Canvas/gobackButton");
        Assert.Equal("GoBackToNative()", lastNative);

        void tips() => run("click Canvas/tipsBtn");
    }

    [Fact]
    public void SwitchCameraMirrorsThePlaneForTheFrontCameraAndClosingReturnsToTheBack()
    {
        Host.Run(1.6f);
        run("click Canvas/switchCameraButton");
        Assert.Equal(CameraDevice.CameraDirection.CAMERA_FRONT, CameraDevice.Instance.GetCameraDirection());
        // This is the front camera in portrait: the plane is 5.625 * 960 / 540 = 10 wide, and its
        // z scale is negated to mirror the image.
        Assert.Equal(new Vector3(5.625f * 960 / 540, 1, -5.625f), find(plane).transform.localScale);
        run("orient landscape");
        // In landscape the two sizes swap places (10 and 5.625), and the mirroring moves to x.
        Assert.Equal(new Vector3(-10, 1, 5.625f), find(plane).transform.localScale);
        run("click Canvas/switchCameraButton");
        // On the back camera the size is the same, with no negative axis.
        Assert.Equal(new Vector3(10, 1, 5.625f), find(plane).transform.localScale);
        run("click Canvas/switchCameraButton");
        // The camera was left on the front one; closing the content puts it back on the back
        // camera.
        ui.CloseAppContent();
        Assert.Equal(CameraDevice.CameraDirection.CAMERA_BACK, CameraDevice.Instance.GetCameraDirection());
    }

    [Fact]
    public void EachShareButtonClosesThePreviewAndSendsTheSavedPicture()
    {
        // Share types count from 0 to 3 in the order of the buttons below.
        int type = 0;
        foreach (var share in new[] { "wechatFriends", "wechatMoment", "qqFriends", "qqZone" })
        {
            openCapture();
            Assert.True(shown("Canvas/capturePanelObj") && shown("Canvas/shareBarObj"));
            Assert.NotNull(get<RawImage>("Canvas/screenshotImage").texture);
            run("click Canvas/" + share + "ShareBtn");
            Host.Run(0.6f);
            Assert.False(shown("Canvas/captureObj"));
            // The saved picture's path is the second argument of the native call. The next lines
            // check the whole call and that the file was written.
            var path = lastNative.Split(", ")[1].TrimEnd(')');
            Assert.Equal("SharePictureToSocial(" + type++ + ", " + path + ")", lastNative);
            Assert.True(File.Exists(path));
        }
    }

    [Fact]
    public void RecordingFillsOverTenSecondsThenStopsByItselfOrOnTheButton()
    {
        run("click Canvas/recordBtn");
        Host.Run(3.5f);
        // After 3.5 s of frames the timer reads 3.5s. While recording, only the stop button is
        // offered.
        Assert.Equal("3.5s", text("Canvas/recordTimeText"));
        Assert.True(shown("Canvas/recordingBtn") && !shown("Canvas/captureBtn") && !shown("Canvas/recordBtn"));
        // Another 6.6 s makes 10.1 s, past the 10 s limit. So recording has stopped by itself,
        // saved a video under persistentDataPath with a Record_ name, and reset the progress fill
        // to 0.
        Host.Run(6.6f);
        Assert.True(!shown("Canvas/recordingBtn") && shown("Canvas/captureBtn") && shown("Canvas/recordBtn") && shown("Canvas/recordTipText"));
        Assert.StartsWith("SaveVideoToAlbum(" + Application.persistentDataPath + "/Record_", lastNative);
        Assert.Equal(0f, get<Image>("Canvas/recordProgressImage").fillAmount);
        // The tip shown after the save is gone 5.1 s later.
        Host.Run(5.1f);
        Assert.False(shown("Canvas/recordTipText"));

        run("click Canvas/recordBtn");
        run("click Canvas/recordingBtn");
        Assert.False(JJRecordHelper.Instance.isRecording);
        // There are two saves: the automatic stop above and this manual one.
        Assert.Equal(2, Host.NativeCalls.Count);
    }

    [Fact]
    public void BuyButtonSlidesInByItsWidthAndOpensItsAddress()
    {
        ui.SetBuyBtnUrl("http://shop.example/item");
        // After 0.9 s the button still sits at its start, x 400. By 1.6 s it has slid 180 to x
        // 220.
        Host.Run(0.9f);
        Assert.Equal(400f, find("Canvas/buyBtn").transform.localPosition.x);
        Host.Run(0.7f);
        Assert.Equal(220f, find("Canvas/buyBtn").transform.localPosition.x, 3);
        run("click Canvas/buyBtn");
        Assert.Equal("OpenWeb(http://shop.example/item)", lastNative);
        // A null or an empty address hides the button, even straight after a valid one.
        ui.SetBuyBtnUrl(null);
        Assert.False(shown("Canvas/buyBtn"));
        ui.SetBuyBtnUrl("http://shop.example/item");
        ui.SetBuyBtnUrl("");
        Assert.False(shown("Canvas/buyBtn"));
    }

    [Fact]
    public void ContentLoadingErrorProgressAndPauseShowWhatTheyAreGiven()
    {
        ui.SetContentFound("Wine");
        Assert.True(text("Canvas/InfoText") == "Wine" && shown("Canvas/appContent") && !shown("Canvas/tipsBtn") && !shown("Canvas/gobackButton"));
        ui.SetContentClosed();
        Assert.True(text("Canvas/InfoText") == "请对准扫描目标" && !shown("Canvas/appContent") && shown("Canvas/tipsBtn"));

        // false shows the loading spinner and true hides it. Half a second of frames turns it.
        ui.SetShowHideLoadingObj(false);
        Host.Run(0.5f);
        var spin = find("Canvas/loadingObj/loadingImageObj").transform.localEulerAngles;
        Assert.True(shown("Canvas/loadingObj") && spin.z > 0);
        ui.SetShowHideLoadingObj(true);
        Host.Run(0.5f);
        Assert.False(shown("Canvas/loadingObj"));
        // Once hidden it stops turning: the angle holds where it was.
        Assert.Equal(spin, find("Canvas/loadingObj/loadingImageObj").transform.localEulerAngles);

        ui.SetShowErrorTip("网络错误");
        // The error tip is still up at 2.4 s and gone by 2.6 s.
        Host.Run(2.4f);
        Assert.Equal("网络错误", text("Canvas/errorTipObj/errorText"));
        Assert.True(shown("Canvas/errorTipObj"));
        Host.Run(0.2f);
        Assert.False(shown("Canvas/errorTipObj"));

        Assert.False(shown("Canvas/downloadLoadingObj"));
        // Percentages are clamped to 0..100 (150 shows 100, -5 shows 0), and a true second
        // argument hides the bar.
        ui.showProgress(150);
        Assert.True(shown("Canvas/downloadLoadingObj"));
        Assert.Equal("100<size=50>%</size>", text("Canvas/downloadLoadingObj/Text"));
        ui.showProgress(-5);
        Assert.Equal("0<size=50>%</size>", text("Canvas/downloadLoadingObj/Text"));
        ui.showProgress(40, true);
        Assert.False(shown("Canvas/downloadLoadingObj"));

        // Hiding all UI is immediate; showing it again takes up to 0.6 s.
        ui.SetShowHideAllUI(true, false);
        Assert.False(shown("Canvas/topUIObj") || shown("Canvas/bottomUIObj"));
        ui.SetShowHideAllUI(false);
        Host.Run(0.6f);
        Assert.True(shown("Canvas/topUIObj") && shown("Canvas/bottomUIObj"));

        run("click Canvas/tipsBtn");
        // Pausing the app closes the tips panel.
        run("pause on");
        Assert.False(shown("Canvas/tipsPanelObj"));
    }

    [Fact]
    public void AppContentPanelShowsAndChangesLikesAndCommentsOnTheServer()
    {
        setInfo(101, 12345);
        // Likes come from the server, comments from attentionNum (12345 shows as 1.2万), and the
        // logo loads as a 4-pixel-wide texture.
        until(() => text("Canvas/appContent/likeText") == "8");
        Assert.Equal("1.2万", text("Canvas/appContent/commentText"));
        until(() => get<RawImage>("Canvas/appContent/iconImage").texture?.width == 4);

        run("click Canvas/appContent/likeBtn");
        Assert.True(get<LikeImage>("Canvas/appContent/likeBtn").isLiked);
        Assert.Equal("9", text("Canvas/appContent/likeText"));
        // Each click changes the shown count at once, and the server total follows. Polling with
        // opType=0 reads the total without changing it.
        until(() => server("like?ppId=101&opType=0").Contains("\"total\":9"));
        run("click Canvas/appContent/likeBtn");
        Assert.Equal("8", text("Canvas/appContent/likeText"));
        until(() => server("like?ppId=101&opType=0").Contains("\"total\":8"));

        // Comments open natively. A comment posted straight to the server shows only after a pause
        // and resume fetch the count again.
        run("click Canvas/appContent/commentBtn");
        Assert.Equal("NotifyOpenComment(101)", lastNative);
        new HttpClient().PostAsync("http://api.example/api/comments?ppId=101", null).Wait();
        run("pause on");
        run("pause off");
        until(() => text("Canvas/appContent/commentText") == "1");

        run("click Canvas/appContent/companyBtn");
        Assert.Equal("NotifyOpenCompany(7)", lastNative);
        run("click Canvas/appContent/closeAppBtn");
        Assert.False(shown("Canvas/appContent"));
    }

    [Fact]
    public void ALikeTheServerCountedIsTakenOffAndPutBackWithoutDrifting()
    {
        // opType=1 adds one like on the server before the item is shown, so the item opens liked
        // at 9.
        server("like?ppId=102&opType=1");
        setInfo(102, 0);
        until(() => text("Canvas/appContent/likeText") == "9");
        Assert.True(get<LikeImage>("Canvas/appContent/likeBtn").isLiked);
        // Taking off the counted like gives 8, and putting it back gives 9, not 10.
        run("click Canvas/appContent/likeBtn");
        Assert.Equal("8", text("Canvas/appContent/likeText"));
        run("click Canvas/appContent/likeBtn");
        Assert.Equal("9", text("Canvas/appContent/likeText"));
    }

    [Fact]
    public void ALikeTappedBeforeTheItemsLikeStateArrivesIsSentAndLeavesTheCount()
    {
        setInfo(105, 0);
        until(() => text("Canvas/appContent/likeText") == "8");
        // The second item's info is set and its like tapped with no frame between, before its like
        // state is fetched. The shown count stays at the first item's 8, while the like still
        // reaches the server, which goes to 9.
        setInfo(106, 0);
        run("click Canvas/appContent/likeBtn");
        Assert.Equal("8", text("Canvas/appContent/likeText"));
        until(() => server("like?ppId=106&opType=0").Contains("\"total\":9"));
    }

    [Fact]
    public void AnEmptyLogoAddressFailsQuietlyAndTheCountsAreStillShown()
    {
        // With an empty logo address the counts still show, and nothing lands in Host.Errors,
        // which Dispose checks.
        setInfo(104, 3, "");
        until(() => text("Canvas/appContent/likeText") == "8");
        Assert.Equal("3", text("Canvas/appContent/commentText"));
    }

    [Theory]
    [InlineData(9999, "9999")]
    [InlineData(20500, "2万")]
    public void CountsFromTenThousandAreShownIn万(int count, string shownAs)
    {
        setInfo(103, count);
        Assert.Equal(shownAs, text("Canvas/appContent/commentText"));
    }

    [Fact]
    public void LoadDownloadsUnzipsAndPlacesTheBundleAndTheNativeCaptureTakesAScreenshot()
    {
        // This downloads and unzips the bundle and places the model 6 units ahead, turned 270
        // degrees about x. Status 1002 is printed along the way, and the download bar is closed
        // afterwards.
        run("gui load");
        until(() => GameObject.Find("drbed002(Clone)") != null);
        var bed = GameObject.Find("drbed002(Clone)").transform;
        Assert.Equal(new Vector3(0, 0, 6), bed.position);
        Assert.Equal(270f, bed.localEulerAngles.x, 1);
        Assert.Contains("status 1002", output.ToString());
        Assert.False(shown("Canvas/downloadLoadingObj"));

        // A native screen capture message adds exactly one Screenshot_ file to the app's folder.
        int before = Directory.GetFiles(JJTools.GetRelativePath(), "Screenshot_*").Length;
        run("send SysConfigManager OnScreenCapture");
        Assert.Equal(before + 1, Directory.GetFiles(JJTools.GetRelativePath(), "Screenshot_*").Length);
    }

    [Fact]
    public void AFailedDownloadReportsItsStatus()
    {
        TaskItemInfo item = null;
        // A missing zip reaches the task's callback with the failed status.
        JJNetWork.Instance.AddDownloadTask("http://assets.example/ShareFiles/missing.zip", i => item = i);
        until(() => item != null);
        Assert.Equal(TaskItemInfo.STATUS_FAILED, item.status);
    }

    /// <summary>
    /// Queries the server directly, bypassing the app, so tests can read or seed like totals.
    /// </summary>
    static string server(string path) => new HttpClient().GetStringAsync("http://api.example/api/" + path).Result;
}
