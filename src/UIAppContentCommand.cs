using PureMVC.Interfaces;
using PureMVC.Patterns;
using SUIFW;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The forms' notifications do what the camera screen's own controls do.
/// </summary>
public class UIAppContentCommand : SimpleCommand
{
    public override void Execute(INotification notification)
    {
        UIController ui = UIController.Instance;
        switch (notification.Name)
        {
            case "CMD_UI_BOTTOMBAR_INTRO":
                ui.tipsBtn.onClick.Invoke();
                break;
            case "CMD_UI_TOPBAR_CLOSE_APP":
                ui.CloseAppContent();
                break;
            case "CMD_UI_TOPBAR_SWITCH_CAMERA":
                JJManager<ARScanManager>.Instance.SwitchCamera();
                break;
            case "CMD_UI_TOPBAR_COMPANY_CLICK":
                ui.appContent.companyBtn.onClick.Invoke();
                break;
            case "CMD_UI_TOPBAR_LIKE_CLICK":
                ui.appContent.likeBtn.onClick.Invoke();
                break;
            case "CMD_UI_TOPBAR_COMMENT_CLICK":
                ui.appContent.commentBtn.onClick.Invoke();
                break;
            case "CMD_UI_WEBPANEL_GOTOWEB":
                // 网页面板正文显示的地址
                GameObject webPanel = Object.FindObjectOfType<UIFormsWebPanel>().gameObject;
                string url = UnityHelper.FindTheChildNode(webPanel, "MessageBody").GetComponent<Text>().text;
                JJManager<MobileDispatcher>.Instance.OpenWeb(url);
                break;
        }
    }
}
