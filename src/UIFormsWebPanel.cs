/*
 * Pop-up that counts down before sending a go-to-web notification, which UIAppContentCommand
 * handles. SetWebUrl fills in the texts and starts a countdown tween. Either the tween finishing
 * or a button press calls gotoWeb. OnAppClose cancels any countdown still pending.
 */
using PureMVC.Interfaces;
using SUIFW;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIFormsWebPanel : BaseUIForm
{
    /// <summary>
    /// Used both as the tween length in seconds and as the first number shown.
    /// </summary>
    private int countSpend = 3;

    private Text titleText;
    private Text bodyText;
    private Text buttonText;

    private Tweener countTweener;

    public override void Init()
    {
        CurrentUIType.UIForms_Type = UIFormType.PopUp;

        AppFacade.Instance.RegisterCommand("CMD_UI_WEBPANEL_GOTOWEB", typeof(UIAppContentCommand));

        GameObject gameObj = UnityHelper.FindTheChildNode(this.gameObject, "MessageTitle").gameObject;
        titleText = gameObj.GetComponent<Text>();

        gameObj = UnityHelper.FindTheChildNode(this.gameObject, "MessageBody").gameObject;
        bodyText = gameObj.GetComponent<Text>();

        gameObj = UnityHelper.FindTheChildNode(this.gameObject, "Text").gameObject;
        buttonText = gameObj.GetComponent<Text>();

        RegisterButtonObjectEvent("Button",
            p =>
            {
                gotoWeb();
            });
    }

    public void SetWebUrl(string url) {
        titleText.text = "即将前往网页";
        bodyText.text = url;
        // val runs from 0 to 3 over 3 seconds, so count = 3 - (int)val shows (3), (2), (1) and
        // finally (0) when val reaches 3.
        countTweener = DOVirtual.Float(0, countSpend, countSpend, (val) => {
            int count = countSpend - (int)val;
            buttonText.text = "(" + count + ")";
        }).OnComplete(() => {
            gotoWeb();
        });
    }

    private void gotoWeb() {
        // Kill(false) stops the tween without completing it, so pressing the button mid-countdown
        // does not fire OnComplete and send a second notification.
        countTweener.Kill(false);
        countTweener = null;
        titleText.text = "前往网页";
        buttonText.text = "前往";
        AppFacade.Instance.SendNotification("CMD_UI_WEBPANEL_GOTOWEB");
    }

    public void OnAppClose() {
        if (countTweener != null){
            countTweener.Kill(false);
            countTweener = null;
        }
    }
}
