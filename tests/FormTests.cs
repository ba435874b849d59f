/*
 * Checks the form-based pieces of the screen. The top bar's buttons lead to the same actions as
 * the canvas buttons, and its setters write straight into its children. The message panel shows
 * two texts, and the web panel counts down before opening an address.
 */
using UnityEngine;
using UnityEngine.UI;
using Vuforia;
using Xunit;

public class FormTests : SceneTest
{
    const string c = "TopBar/AppContents/";

    [Fact]
    public void TopBarButtonsReachTheirActionsAndItsSettersShowWhatTheyAreGiven()
    {
        // Back leaves the app, Intro opens the tips and SwitchCam turns to the front camera, as
        // the canvas buttons do.
        run("click TopBar/GobackButton");
        Assert.Equal("GoBackToNative()", lastNative);
        run("click TopBar/Intro");
        Assert.True(shown("Canvas/tipsPanelObj"));
        run("click TopBar/SwitchCam");
        Assert.Equal(CameraDevice.CameraDirection.CAMERA_FRONT, CameraDevice.Instance.GetCameraDirection());
        ui.SetContentFound("Wine");
        ui.SetResourceDataInfo(Newtonsoft.Json.JsonConvert.DeserializeObject<ResourceDataInfo>("{body:{appInfo:{ppId:201},productInfo:{businessId:7,businessLogo:'http://assets.example/ShareFiles/images/logo.png'}}}"));
        until(() => text("Canvas/appContent/likeText") == "8");
        // The bar's like, comment and company buttons change the same counts and send the same
        // native calls as the canvas panel.
        run("click " + c + "like");
        Assert.Equal("9", text("Canvas/appContent/likeText"));
        run("click " + c + "comment");
        Assert.Equal("NotifyOpenComment(201)", lastNative);
        run("click " + c + "companyIcon");
        Assert.Equal("NotifyOpenCompany(7)", lastNative);
        run("click " + c + "closeBtn");
        Assert.False(shown("Canvas/appContent"));

        var bar = get<UIFormsTopBar>("TopBar");
        // Hiding the contents leaves the back button. setShow(true) with the back button hidden
        // shows the close button instead.
        bar.ShowAppContents(false);
        Assert.True(!shown("TopBar/AppContents") && shown("TopBar/GobackButton"));
        bar.setShow(true);
        bar.SetBackBtnShown(false);
        Assert.True(shown(c + "closeBtn") && !shown("TopBar/GobackButton"));
        bar.SetLikeCount("12");
        bar.SetCommentCount("1.2万");
        var icon = new Texture2D(2, 2);
        bar.SetCompanyIcon(icon);
        bar.SetLikeState(true, false);
        bar.SetScanImageTipShown(false);
        Assert.Equal(("12", "1.2万"), (text(c + "like/Text"), text(c + "comment/Text")));
        Assert.Same(icon, get<RawImage>(c + "companyIcon").texture);
        Assert.True(get<LikeImage>(c + "like").isLiked);
        Assert.False(shown("TopBar/Intro"));
    }

    [Fact]
    public void MessagePanelShowsItsMessagesAndItsButtonClosesIt()
    {
        get<UIFormsVuforiaMessagePanel>("MessagePanel").SetMessages("标题", "正文");
        Assert.Equal(("标题", "正文"), (text("MessagePanel/MessageTitle"), text("MessagePanel/MessageBody")));
        run("click MessagePanel/Button");
        Assert.False(shown("MessagePanel"));
    }

    [Fact]
    public void WebPanelCountsDownThenOpensTheAddressOnce()
    {
        var web = get<UIFormsWebPanel>("WebPanel");
        web.SetWebUrl("http://web.example/page");
        Assert.Equal(("即将前往网页", "http://web.example/page"), (text("WebPanel/MessageTitle"), text("WebPanel/MessageBody")));
        // The button reads (3), (2) and (1), each checked 0.9 s into its second. At 3.1 s the
        // title and button change, and the address has been opened exactly once.
        foreach (var count in new[] { "(3)", "(2)", "(1)" })
        {
            Host.Run(0.9f);
            Assert.Equal(count, text("WebPanel/Button/Text"));
            Host.Run(0.1f);
        }
        Host.Run(0.1f);
        Assert.Equal(("前往网页", "前往"), (text("WebPanel/MessageTitle"), text("WebPanel/Button/Text")));
        Assert.Equal(new[] { "OpenWeb(http://web.example/page)" }, Host.NativeCalls);

        web.SetWebUrl("http://web.example/now");
        // Clicking opens the address at once, and the running countdown opens nothing more.
        // OnAppClose cancels a countdown before it opens.
        run("click WebPanel/Button");
        Host.Run(3.5f);
        web.SetWebUrl("http://web.example/closed");
        web.OnAppClose();
        Host.Run(3.5f);
        Assert.Equal(new[] { "OpenWeb(http://web.example/page)", "OpenWeb(http://web.example/now)" }, Host.NativeCalls);
    }
}
