/*
 * Checks the business-card scan. The card toggle starts uploads to the OCR address, which the app
 * prints and uploads counts, until a reply parses into the card panel. The AR toggle stops the
 * scan before any upload.
 */
using UnityEngine;
using System.Reflection;
using System.Text.RegularExpressions;
using Xunit;

public class CardScanTests : SceneTest
{
    /// <summary>
    /// Each printed OCR address line stands for one upload.
    /// </summary>
    int uploads => Regex.Matches(output.ToString(), "http://ocr.example/ocr/businesscard\n").Count;

    [Fact]
    public void TheCardToggleScansUntilAReplySucceedsThenShowsTheCard()
    {
        run("toggle Canvas/cardToggle on");
        // Sending text that is not base64 gets a Bad Request reply, which must not show the card.
        typeof(AliyunOCR).GetMethod("uploadImage", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(get<AliyunOCR>("AliyunOCR"), new object[] { "not base64" });
        // Under the 2 s until the scan's first upload, in frames slow enough for the reply.
        for (int i = 0; i < 50 && !output.ToString().Contains("Bad Request"); i++)
        {
            System.Threading.Thread.Sleep(50);
            Host.Step();
        }
        Assert.Contains("Bad Request", output.ToString());
        Assert.False(shown("Canvas/cardInfo"));

        until(() => shown("Canvas/cardInfo"));
        Assert.Equal(("张伟", "市场部 经理", "zhangwei@star.example"), (text("Canvas/cardInfo/nameText"), text("Canvas/cardInfo/titleText"), text("Canvas/cardInfo/emailText")));
        int sent = uploads;
        // Once a card is shown, no further uploads go out.
        Host.Run(4.5f);
        Assert.Equal(sent, uploads);
        ui.CloseCardInfo();
        Assert.False(shown("Canvas/cardInfo"));
    }

    [Fact]
    public void TheArToggleStopsTheScan()
    {
        run("toggle Canvas/cardToggle on");
        run("toggle Canvas/arToggle on");
        Host.Run(4.5f);
        Assert.Equal(0, uploads);
    }
}
