/*
 * Fixed top-bar form. Init maps named child buttons to notifications sent through the app facade,
 * or to the manager's back handler. It also caches child objects and their Text, RawImage and
 * LikeImage components by hierarchy path. The public setters then toggle visibility and write
 * counts, the icon and the like state, all through those cached fields, so Init must run before
 * any setter.
 */
using BELVORIA;
using PureMVC.Interfaces;
using SUIFW;
using UnityEngine;
using UnityEngine.UI;
using Debugger = BELVORIA.BoxLog;

public class UIFormsTopBar : BaseUIForm
{
    GameObject backBtnObj;
    GameObject closeBntObj;
    GameObject appContentsObj;
    Text likeCountText;
    Text commentCountText;
    RawImage companyIcon;
    LikeImage likeImage;
    GameObject scanImageTipObj;

    public override void Init()
    {
        CurrentUIType.UIForms_Type = UIFormType.Fixed;

        // Maps the notification sent by the Intro button (registered at the end of Init) to
        // UIAppContentCommand.
        AppFacade.Instance.RegisterCommand("CMD_UI_BOTTOMBAR_INTRO",   typeof(UIAppContentCommand));

        this.RegisterButtonObjectEvent("GobackButton", p => JJManager<AppManager>.Instance.OnBackPressed());

        this.RegisterButtonObjectEvent("closeBtn", btnObj => {
            AppFacade.Instance.SendNotification("CMD_UI_TOPBAR_CLOSE_APP");
        });
        
        this.RegisterButtonObjectEvent("SwitchCam", p => AppFacade.Instance.SendNotification("CMD_UI_TOPBAR_SWITCH_CAMERA"));

        this.RegisterButtonObjectEvent("companyIcon", p => AppFacade.Instance.SendNotification("CMD_UI_TOPBAR_COMPANY_CLICK"));

        this.RegisterButtonObjectEvent("AppContents/like", p => AppFacade.Instance.SendNotification("CMD_UI_TOPBAR_LIKE_CLICK"));
        this.RegisterButtonObjectEvent("AppContents/comment", p => AppFacade.Instance.SendNotification("CMD_UI_TOPBAR_COMMENT_CLICK"));



        backBtnObj = UnityHelper.FindTheChildNode(this.gameObject, "GobackButton").gameObject;
        // The close button sits under AppContents, so hiding AppContents also hides it in the
        // hierarchy whatever its own active flag is.
        closeBntObj = UnityHelper.FindTheChildNode(this.gameObject, "AppContents/closeBtn").gameObject;

        appContentsObj = UnityHelper.FindTheChildNode(this.gameObject, "AppContents").gameObject;

        var txtGo = UnityHelper.FindTheChildNode(this.gameObject, "AppContents/like/Text").gameObject;
        likeCountText = txtGo.GetComponent<Text>();

        txtGo = UnityHelper.FindTheChildNode(this.gameObject, "AppContents/comment/Text").gameObject;
        commentCountText = txtGo.GetComponent<Text>();

        txtGo = UnityHelper.FindTheChildNode(this.gameObject, "AppContents/companyIcon").gameObject;
        companyIcon = txtGo.GetComponent<RawImage>();

        txtGo = UnityHelper.FindTheChildNode(this.gameObject, "AppContents/like").gameObject;
        likeImage = txtGo.GetComponent<LikeImage>();


        // The Intro object serves both as the scan tip toggled by SetScanImageTipShown and as a
        // clickable button.
        scanImageTipObj = UnityHelper.FindTheChildNode(this.gameObject, "Intro").gameObject;

        this.RegisterButtonObjectEvent("Intro",

            p => AppFacade.Instance.SendNotification("CMD_UI_BOTTOMBAR_INTRO"));
    }

    /// <summary>
    /// The back button is shown exactly when the contents are hidden. ShowAppContents(false), for
    /// example, hides the contents and shows back; close stays active but is invisible under its
    /// inactive parent.
    /// </summary>
    public void ShowAppContents(bool isShown)
    {
        appContentsObj.SetActive(isShown);
        backBtnObj.SetActive(!isShown);
        closeBntObj.SetActive(true);
    }

    /// <summary>
    /// Back and close are kept mutually exclusive; AppContents itself is left untouched.
    /// </summary>
    public void SetBackBtnShown(bool isShow)
    {
        backBtnObj.SetActive(isShow);
        closeBntObj.SetActive(!isShow);
    }

    public void SetLikeCount(string content)
    {
        likeCountText.text = content;
    }

    public void SetCommentCount(string content)
    {
        commentCountText.text = content;
    }

    public void SetCompanyIcon(Texture2D texture)
    {
        companyIcon.texture = texture;
    }

    /// <summary>
    /// anim defaults to true and is passed straight to LikeImage.setLiked.
    /// </summary>
    public void SetLikeState(bool isLiked, bool anim = true)
    {
        likeImage.setLiked(isLiked, anim);
    }

    /// <summary>
    /// Both branches leave AppContents active exactly when isShow is true; unlike ShowAppContents,
    /// the back and close buttons are not touched.
    /// </summary>
    public void setShow(bool isShow)
    {
        if (isShow) {
            this.appContentsObj.SetActive (isShow);
            return;
        }

        this.appContentsObj.SetActive (isShow);
    }

    public void SetScanImageTipShown(bool isShown)
    {
        this.scanImageTipObj.SetActive(isShown);
    }
}
