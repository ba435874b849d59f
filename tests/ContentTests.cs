/*
 * Builds each AR content scene by name and checks how its models, audio and panels answer taps,
 * clicks, drags, pinches and the found, lost and refound calls. run "call" invokes those tracking
 * methods on the named controller directly. drag, pinch and pan feed gestures by the given
 * amounts. The expected numbers below trace those amounts through each content's rates and limits.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DalleniaTests : SceneTest
{
    public DalleniaTests() : base("dallenia") { }

    [Fact]
    public void HotspotsOpenTheirIntroAndTheContentParksOffTheCardWhenLost()
    {
        const string d = "ImageTarget/Dallenia", canvas = "DalleniaCanvas(Clone)/";
        // A hotspot opens its intro panel after 0.3 s without the effect sound, and tapping the
        // model leaves the intro open.
        run("tap " + d + "/hot_point_3");
        Host.Run(0.3f);
        Assert.StartsWith("<color=#F8D386FF><size=54>对称透视纹路防伪窗口", text(canvas + "conentText"));
        Assert.True(shown(canvas + "introRectTrans") && shown(canvas + "emptyMaskBtn"));
        Assert.False(get<AudioSource>(d + "/EffectAudio").isPlaying);
        run("tap " + d + "/Model");
        Assert.StartsWith("<color=#F8D386FF><size=54>对称", text(canvas + "conentText"));
        run("click " + canvas + "emptyMaskBtn");
        Host.Run(0.3f);
        Assert.False(shown(canvas + "introRectTrans"));

        // The volume toggle takes narration to 0 and back to 1 within 0.6 s. The capture panel
        // pauses narration, and closing the panel resumes it.
        var narration = get<AudioSource>(d + "/Audio");
        run("toggle " + canvas + "volumnBtn off");
        Host.Run(0.6f);
        Assert.Equal(0f, narration.volume);
        run("toggle " + canvas + "volumnBtn on");
        Host.Run(0.6f);
        Assert.Equal(1f, narration.volume);
        ui.OpenCapturePanel();
        Assert.False(narration.isPlaying);
        run("click Canvas/closeCaptureBtn");
        Host.Run(0.6f);
        Assert.True(narration.isPlaying);

        // Lost keeps the content shown, parked at (0, -3.85, 16), where hotspots now play the
        // effect sound.
        run("call " + d + " DalleniaController onTargetLost");
        Assert.True(shown(d));
        Assert.Equal(new Vector3(0, -3.85f, 16), find(d).transform.localPosition);
        run("tap " + d + "/hot_point_1");
        Assert.True(get<AudioSource>(d + "/EffectAudio").isPlaying);
        // A 100-unit drag turns the model by -30 degrees, read back as 330. After refound, the
        // same drag no longer turns it.
        run("drag 100 0");
        Assert.Equal(330f, find(d + "/Model").transform.localEulerAngles.y, 2);
        run("call " + d + " DalleniaController onTargetRefound");
        run("drag 100 0");
        Assert.Equal(330f, find(d + "/Model").transform.localEulerAngles.y, 2);
    }
}

public class RmbTests : SceneTest
{
    const string r = "ImageTarget/Rmb";

    public RmbTests() : base("rmb") { }

    AudioSource audio => get<AudioSource>(r);

    [Fact]
    public void ADingziGrowsItsPanelPlaysItsClipAndShowsTheEffect()
    {
        // dingzi2 plays clip7 first, then clip2 about 1.2 s later. Its panel grows to 0.045 in 0.3
        // s, with an effect at the panel's position that is gone 0.2 s later.
        run("click " + r + "/dingziGroup/dingzi2");
        Assert.Equal("clip7", audio.clip.name);
        Host.Run(0.3f);
        Assert.Equal(new Vector3(0.045f, 0.045f, 0.045f), find(r + "/contentGroup/panel2").transform.localScale);
        Assert.Equal(find(r + "/contentGroup/panel2").transform.position, GameObject.Find("RmbEffect(Clone)").transform.position);
        Host.Run(0.2f);
        Assert.Null(GameObject.Find("RmbEffect(Clone)"));
        Host.Run(0.7f);
        Assert.True(audio.isPlaying && audio.clip.name == "clip2");

        // Another dingzi hides the open panel; dingzi10 plays clip4 and dingzi8 plays clip6.
        run("click " + r + "/dingziGroup/dingzi10");
        Host.Run(1.3f);
        Assert.False(shown(r + "/contentGroup/panel2"));
        Assert.Equal("clip4", audio.clip.name);
        run("click " + r + "/dingziGroup/dingzi8");
        Host.Run(1.3f);
        Assert.Equal("clip6", audio.clip.name);
        // Close hides the panel and stops the audio.
        run("click " + r + "/contentGroup/panel8/closeBtn");
        Host.Run(0.3f);
        Assert.False(shown(r + "/contentGroup/panel8") || audio.isPlaying);

        run("click " + r + "/dingziGroup/dingzi1");
        // Opening the capture panel stops the audio too.
        ui.OpenCapturePanel();
        Assert.False(audio.isPlaying);
    }

    [Fact]
    public void PinchAndPanWorkOnlyOffTheCardWhileDragAlwaysTurns()
    {
        var t = find(r).transform;
        // A drag turns the target about z at -0.15 degrees per unit, so 10 units give 358.5.
        run("drag 10 0");
        Assert.Equal(358.5f, t.localEulerAngles.z, 2);
        // On the card, pinch and pan change nothing: scale stays 5 and position stays at zero.
        run("pinch 100");
        run("pan 100 50");
        Assert.Equal((5f, Vector3.zero), (t.localScale.x, t.localPosition));
        run("call " + r + " RmbController onTargetLost");
        // Off the card, pinch adds 0.012 per unit (5 + 100 × 0.012 = 6.2) and is clamped to
        // 4.75..20.
        run("pinch 100");
        Assert.Equal(6.2f, t.localScale.x, 4);
        run("pinch 10000");
        Assert.Equal(20f, t.localScale.x);
        run("pinch -10000");
        Assert.Equal(4.75f, t.localScale.x);
        // Pan moves 0.015 per unit with screen y mapped to z, so (100, 50) gives (1.5, 0, 0.75).
        run("pan 100 50");
        Assert.Equal(new Vector3(1.5f, 0, 0.75f), t.localPosition);
        // The sequence ends in refound, where pinch is ignored again.
        foreach (var back in new[] { "onTargetFound", "onTargetLost", "onTargetRefound" })
            run("call " + r + " RmbController " + back);
        run("pinch 100");
        Assert.Equal(4.75f, t.localScale.x);
    }
}

public class SyviraTests : SceneTest
{
    const string s = "ImageTarget/Syvira/";

    public SyviraTests() : base("syvira") { }

    [Fact]
    public void TheFairyComesFliesAwayAndLostStopsItAllUntilRefound()
    {
        // Both effects start at half scale.
        Assert.Equal(new Vector3(0.5f, 0.5f, 0.5f), find(s + "bottleObj/effect").transform.localScale);
        Assert.Equal(new Vector3(0.5f, 0.5f, 0.5f), find(s + "fairyObj/effect2Obj/effect").transform.localScale);
        // The fairy is hidden for the first 0.4 s. By 2.6 s it stands at z 0.34 with the ToShow
        // trigger set.
        Host.Run(0.4f);
        Assert.False(shown(s + "fairyObj"));
        Host.Run(2.2f);
        Assert.Equal(0.34f, find(s + "fairyObj").transform.localPosition.z);
        Assert.Equal("ToShow", get<Animator>(s + "fairyObj").lastTrigger);
        // About 15 s later it flies away, the bottle rises to y 0.2 and the bottle's effect shows.
        Host.Run(15f);
        Assert.True(shown(s + "bottleUpEffectObj") && get<Animator>(s + "fairyObj").lastTrigger == "FlyAway");
        Assert.Equal(0.2f, find(s + "bottleObj").transform.localPosition.y, 3);

        var sound = get<AudioSource>(s + "environmentObj");
        // Six seconds after lost, everything is hidden and silent and the bottle is back at zero,
        // yet a drag still turns it.
        run("call ImageTarget/Syvira SyviraFairyController onTargetLost");
        Host.Run(6f);
        Assert.False(shown(s + "fairyObj") || shown(s + "environmentObj") || shown(s + "fairyObj/effect2Obj") || sound.isPlaying);
        Assert.Equal(Vector3.zero, find(s + "bottleObj").transform.localPosition);
        run("drag 100 0");
        Assert.NotEqual(0f, find(s + "bottleObj").transform.localEulerAngles.y);

        // Refound while the capture panel is open shows the scene but keeps the sound off until
        // the panel closes. 2.1 s later the fairy is back at (0, 0, 0.34).
        ui.OpenCapturePanel();
        run("call ImageTarget/Syvira SyviraFairyController onTargetRefound");
        Assert.True(shown(s + "fairyObj") && shown(s + "environmentObj") && !sound.isPlaying);
        run("click Canvas/closeCaptureBtn");
        Host.Run(2.1f);
        Assert.True(sound.isPlaying);
        Assert.Equal(new Vector3(0, 0, 0.34f), find(s + "fairyObj").transform.localPosition);

        // Lost and refound late in the run start it over: one second later the fairy is at y 0.
        Host.Run(13.5f);
        run("call ImageTarget/Syvira SyviraFairyController onTargetLost");
        run("call ImageTarget/Syvira SyviraFairyController onTargetRefound");
        Host.Run(1f);
        Assert.Equal(0f, find(s + "fairyObj").transform.localPosition.y);
    }

    [Fact]
    public void ALostBeforeStartWaitsForIt()
    {
        // The scene is built again with no Host.Step after it, so the lost call reaches the
        // content before its first frame, the case the test name describes.
        Scene.Build("syvira");
        run("call ImageTarget/Syvira SyviraFairyController onTargetLost");
        Host.Run(0.5f);
        Assert.False(shown(s + "environmentObj"));
    }
}

public class PromotionTests : SceneTest
{
    const string p = "ImageTarget/Promotion";

    public PromotionTests() : base("promotion") { }

    [Fact]
    public void TheVideoImagesBuyButtonsAndFullScreenComeFromTheResourceList()
    {
        // The video address comes from the resource list.
        Assert.Equal("https://assets.example/ShareFiles/videos/promo.mp4", find(p + "/video").GetComponent<RenderHeads.Media.AVProVideo.MediaPlayer>().m_VideoPath);
        var images = new[] { "titleImage", "bottomBgImage", "bottomTitleImage", "buyBtn1Image", "buyBtn2Image" }.Select(n => p + "/resUIOb/" + n).ToArray();
        // All five images load as 4-pixel-wide textures. Each buy button opens its own address,
        // and the full-screen button toggles the overlay.
        until(() => images.All(shown));
        Assert.All(images, i => Assert.Equal(4, get<RawImage>(i).texture.width));
        run("click " + p + "/resUIOb/buyBtn1");
        run("click " + p + "/resUIOb/buyBtn2");
        Assert.Equal(new[] { "OpenWeb(http://shop.example/buy1)", "OpenWeb(http://shop.example/buy2)" }, Host.NativeCalls);
        run("click " + p + "/fullScreenBtn");
        Assert.False(shown(p + "/resUIOb"));
        run("click " + p + "/fullScreenBtn");
        Assert.True(shown(p + "/resUIOb"));

        var contents = get<ContentController>(p).contents;
        // The fourth entry is pointed at a missing image and the list is set again. The title
        // still loads, while bottomTitleImage stays hidden half a second later.
        contents[3].ossUrl = "http://assets.example/ShareFiles/images/missing.png";
        get<PromotionOneResManager>(p).setResInfo(contents);
        until(() => shown(images[0]));
        Host.Run(0.5f);
        Assert.False(shown(images[2]));
    }

    [Fact]
    public void AContentThatDoesNotKeepItselfAliveIsHiddenWhenLost()
    {
        // This content hides on lost and shows on found, and close destroys it, so find returns
        // null.
        run("call " + p + " ContentController onTargetLost");
        Assert.False(shown(p));
        run("call " + p + " ContentController onTargetFound");
        Assert.True(shown(p));
        run("call " + p + " ContentController onTargetClose");
        Assert.Null(find(p));
    }
}
