/*
 * Runs the scanning screen's overlay: top and bottom bars, the capture preview with its share bar,
 * recording controls, loading and error popups, scan-mode toggles and the buy button. Awake
 * publishes the component through the static Instance field and registers OnRecordAction with the
 * recorder. Start then stores each bar's starting position, which every show/hide tween uses as
 * its base. SetContentFound and SetContentClosed flip isContentAlive, and that flag, together with
 * which panels are open, decides what the back button or the Escape key does. The share buttons
 * act on shareType and captureFilePath from the most recent capture.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using System;

public class UIController : MonoBehaviour
{
    /// <summary>
    /// The share handlers send a picture for SHARE_TYPE_PICTURE and the recorder's video path for
    /// SHARE_TYPE_VIDEO. Any other value, such as SHARE_TYPE_NONE, makes them only close the
    /// preview.
    /// </summary>
    const int SHARE_TYPE_NONE = 10000;
    const int SHARE_TYPE_PICTURE = 10001;
    const int SHARE_TYPE_VIDEO = 10002;

    [Header("TopBar")]
    //top topbar容器
    public GameObject topUIObj;
    //识别到的信息文字
    public Text InfoText;
    //识别后返回按钮
    public Button gobackButton;
    //切换摄像头按钮
    public Button switchCameraButton;

    [Header("ButtomBar")]
    //bottom topbar容器
    public GameObject bottomUIObj;
    //识别中的截图按钮
    public Button captureBtn;
    //识别中的录像按钮
    public Button recordBtn;
    //识别中的录像中按钮
    public Button recordingBtn;
    //录像进度条
    public Image recordProgressImage;
    //录像提示文字
    public Text recordTipText;
    //录像时间文字
    public Text recordTimeText;
    //购物按钮
    public Button buyBtn;

    [Header("CapturePanel")]
    //截图预览面板容器
    public GameObject captureObj;
    //截图预览面板
    public GameObject capturePanelObj;
    //截图预览纹理区域
    public RawImage screenshotImage;
    //预览面板关闭按钮
    public Button closeCaptureBtn;

    [Header("ShareBar")]
    //截图预览分享容器
    public GameObject shareBarObj;
    //微信分享按钮
    public Button wechatFriendsShareBtn;
    //朋友圈分享按钮
    public Button wechatMomentShareBtn;
    //QQ分享按钮
    public Button qqFriendsShareBtn;
    //QQ空间分享按钮
    public Button qqZoneShareBtn;

    /// <summary>
    /// Assigned in Awake with no check, so a later UIController replaces an earlier one;
    /// UIContrller_AppContent reaches this class through it to close content.
    /// </summary>
    public static UIController Instance;

    [Header("Loading")]
    //正在加载UI
    public GameObject loadingObj;
    public GameObject loadingImageObj;

    //正在下载资源UI显示进度
    public GameObject downloadLoadingObj;


    [Header("ErrorTip")]
    //错误提示框
    public GameObject errorTipObj;
    //错误提示文字
    public Text errorText;

    [Header("Tips")]
    //提示按钮
    public Button tipsBtn;
    //提示关闭按钮
    public Button tipsCloseBtn;
    //提示容器
    public GameObject tipsPanelObj;

    [Header("ScanType")]
    //二维码toggle
    public Toggle qrToggle;
    //AR toggle
    public Toggle arToggle;
    //名片toggle
    public Toggle cardToggle;
    //名片识别界面
    public GameObject cardScanPanelObj;
    //二维码界面
    public GameObject qrScanPanelObj;

    public UICardInfo cardInfo;

    
    //未识别到东西时提示文字信息
    private string infoTextInitContent = "请对准扫描目标";
    /// <summary>
    /// Relative path plus the file name returned by the last capture; it stays empty until the
    /// first capture.
    /// </summary>
    private string captureFilePath = string.Empty;

    //截图后的分享类型，有为空的情况；
    //未直接分享；
    //系统对接分享截图；系统对接分享视频
    private int shareType = SHARE_TYPE_PICTURE;

    //页面UI显示和消失的动画时长
    private float animTime = 0.5f;

    //启动果壳时的各种数据
    private Vector3 topbarInitPos, bottombarInitPos, sharebarInitPos, buyBtnInitPos;

    //有果壳展现时，为true；无果壳展现时为false
    private bool isContentAlive = false;
    /// <summary>
    /// Mirrors whether the loading popup is shown, and only SetShowHideLoadingObj changes it.
    /// </summary>
    private bool isLoadingContent = false;

    public delegate void OnSharePanelShown(bool isShown);
    /// <summary>
    /// Called with true when the capture preview opens and with false when its fade-out ends.
    /// </summary>
    public OnSharePanelShown onSharePanelShownListener = null;

    public UIContrller_AppContent appContent;

    private string shopUrl = string.Empty;

    void Awake () {
        Instance = this;
        // Registered in Awake, before any Start runs, so recorder events reach OnRecordAction from
        // the first frame.
        JJRecordHelper.Instance.Init(OnRecordAction);
    }

    void Start () {
        initUI();
    }

    void OnDestroy() {
        JJRecordHelper.Instance.DestroyRecord();
    }

    private void initUI() {
        InfoText.text = infoTextInitContent;

        // These base positions must be captured before any tween moves the bars, because every
        // show/hide target is computed as an offset from them.
        topbarInitPos = topUIObj.transform.localPosition;
        bottombarInitPos = bottomUIObj.transform.localPosition;
        sharebarInitPos = shareBarObj.transform.localPosition;
        buyBtnInitPos = buyBtn.transform.localPosition;

        recordProgressImage.fillAmount = 0f;
        bottomUIObj.gameObject.SetActive(false);
        capturePanelObj.gameObject.SetActive(false);
        shareBarObj.gameObject.SetActive(false);
        recordingBtn.gameObject.SetActive(false);

        tipsPanelObj.SetActive(false);

        gobackButton.onClick.AddListener(onGobackButtonClick);
        switchCameraButton.onClick.AddListener(onSwitchCameraButtonClick);
            
        captureBtn.onClick.AddListener(onCaptureButtonClick);
        recordBtn.onClick.AddListener(onRecordButtonClick);
        // Both record buttons share one handler, which toggles by the recorder's isRecording
        // state.
        recordingBtn.onClick.AddListener(onRecordButtonClick);
        buyBtn.onClick.AddListener(onBuyButtonClick);

        closeCaptureBtn.onClick.AddListener(onCloseCaptureButtonClick);
        wechatFriendsShareBtn.onClick.AddListener(onWechatFriendsShareButtonClick);
        wechatMomentShareBtn.onClick.AddListener(onWechatMomentShareButtonClick);
        qqFriendsShareBtn.onClick.AddListener(onQQFriendsShareButtonClick);
        qqZoneShareBtn.onClick.AddListener(onQQZoneShareButtonClick);

        tipsBtn.onClick.AddListener(onTipsButtonClick);
        tipsCloseBtn.onClick.AddListener(onTipsCloseButtonClick);

        // Toggles report false when switched off, and that is ignored, so only the newly selected
        // toggle sets the mode.
        qrToggle.onValueChanged.AddListener((isEnable) => {
            if (isEnable) {
                setScanType(0);
            }
        });
        arToggle.onValueChanged.AddListener((isEnable) => {
            if (isEnable) {
                setScanType(1);
            }
        });
        cardToggle.onValueChanged.AddListener((isEnable) => {
            if (isEnable) {
                setScanType(2);
            }
        });

        // Starts in mode 1, which hides the QR and card panels and shows the tips button.
        setScanType(1);

        bool isSupportRecord = JJRecordHelper.Instance.IsSupported();
        // Hidden when the recorder reports no support, and it stays hidden until a record event
        // re-enables it.
        recordBtn.gameObject.SetActive(isSupportRecord);
    }

    /// <summary>
    /// Mode 0 shows the QR panel, 2 shows the card panel and 1 shows the tips button; the same
    /// number is passed to the scan manager.
    /// </summary>
    private void setScanType(int type) {
        qrScanPanelObj.SetActive(type == 0);
        cardScanPanelObj.SetActive(type == 2);
        tipsBtn.gameObject.SetActive(type == 1);

        JJManager<ARScanManager>.Instance.SetARScanType(type);
    }

    /// <summary>
    /// Back closes the topmost layer first: the capture preview, then the tips panel. Only when
    /// neither is open does it close shown content or return to the native app.
    /// </summary>
    private void onGobackButtonClick() {
        if (captureObj.gameObject.activeSelf) {
            onCloseCaptureButtonClick();
            return;
        }
        else if (tipsPanelObj.gameObject.activeSelf) {
            onTipsCloseButtonClick();
            return;
        }

        if (isLoadingContent) {
            // Passing true hides the loading popup and clears isLoadingContent before navigating.
            SetShowHideLoadingObj(true);
        }

        if (isContentAlive) {
            CloseAppContent();
        }
        else {
            recordTipText.gameObject.SetActive(false);
            JJManager<MobileDispatcher>.Instance.GoBackToNative();
        }
    }

    /// <summary>
    /// Hides both bars at once without tweening, right after SetContentClosed has started sliding
    /// the bottom bar.
    /// </summary>
    public void CloseAppContent() {
        SetContentClosed();
        SetShowHideAllUI(false, false);
    }

    private void onSwitchCameraButtonClick() {
        JJManager<ARScanManager>.Instance.SwitchCamera();
    }

    private void onCaptureButtonClick() {
        // The callback sets the preview texture and opens the panel, while the returned file name
        // forms the path that the picture shares use.
        string filename = JJAbstract<JJTools>.Instance.CaptureScreen2((texture) => {
            shareType = SHARE_TYPE_PICTURE;
            screenshotImage.texture = texture;
            OpenCapturePanel();
        });
        captureFilePath = JJTools.GetRelativePath() + filename;
    }

    private void onRecordButtonClick() {
        Debug.Log("onRecordButtonClick...........isRecording." + JJRecordHelper.Instance.isRecording);
        if (JJRecordHelper.Instance.isRecording) {
            JJRecordHelper.Instance.StopRecord();
        }
        else {
            JJRecordHelper.Instance.StartRecord();
        }
    }

    private void onBuyButtonClick() {
        JJManager<MobileDispatcher>.Instance.OpenWeb(shopUrl);
    }

    private void onCloseCaptureButtonClick() {
        // Resetting the scale undoes the 0.6 shrink from OpenCapturePanel, so the next open starts
        // from full size.
        capturePanelObj.SetActive(false);
        capturePanelObj.transform.localScale = Vector3.one;
        showHideShareBarObj(true);
        // The fade runs on a CanvasGroup, and captureObj is only deactivated once the fade
        // completes.
        captureObj.GetComponent<CanvasGroup>().DOFade(0f, animTime)
            .OnComplete(() => {
                captureObj.gameObject.SetActive(false);
                // The listener is called only when it is set and its Target is non-null; otherwise
                // the field is cleared to null.
                if (onSharePanelShownListener != null && onSharePanelShownListener.Target != null) {
                    onSharePanelShownListener(false);
                }
                else
                    onSharePanelShownListener = null;
            });
        // With content showing, passing false slides the bottom bar back into view.
        if (isContentAlive)
            showHideBottomUIObj(false);
    }

    private void onWechatFriendsShareButtonClick() {
        // Every share button first closes the preview with its animations, and then hands the
        // picture path or the video path to the native side.
        onCloseCaptureButtonClick();
        Debug.Log("onWechatFriendsShareButtonClick  " + shareType);
        if (shareType == SHARE_TYPE_PICTURE) {
            JJManager<MobileDispatcher>.Instance.SharePictureToSocial(MobileDispatcher.SOCIALTYPE_WECHAT_FRIENDS, captureFilePath);
        }
        else if (shareType == SHARE_TYPE_VIDEO) {
            JJManager<MobileDispatcher>.Instance.ShareVideoToSocial(MobileDispatcher.SOCIALTYPE_WECHAT_FRIENDS, JJRecordHelper.Instance.GetVideoPath());
        }
    }

    private void onWechatMomentShareButtonClick() {
        onCloseCaptureButtonClick();
        Debug.Log("onWechatMomentShareButtonClick  " + shareType);
        if (shareType == SHARE_TYPE_PICTURE) {
            JJManager<MobileDispatcher>.Instance.SharePictureToSocial(MobileDispatcher.SOCIALTYPE_WECHAT_MOMENTS, captureFilePath);
        }
        else if (shareType == SHARE_TYPE_VIDEO) {
            JJManager<MobileDispatcher>.Instance.ShareVideoToSocial(MobileDispatcher.SOCIALTYPE_WECHAT_MOMENTS, JJRecordHelper.Instance.GetVideoPath());
        }
    }

    private void onQQFriendsShareButtonClick() {
        onCloseCaptureButtonClick();
        if (shareType == SHARE_TYPE_PICTURE) {
            JJManager<MobileDispatcher>.Instance.SharePictureToSocial(MobileDispatcher.SOCIALTYPE_QQ_FRIENDS, captureFilePath);
        }
        else if (shareType == SHARE_TYPE_VIDEO) {
            JJManager<MobileDispatcher>.Instance.ShareVideoToSocial(MobileDispatcher.SOCIALTYPE_QQ_FRIENDS, JJRecordHelper.Instance.GetVideoPath());
        }
    }

    private void onQQZoneShareButtonClick() {
        onCloseCaptureButtonClick();
        if (shareType == SHARE_TYPE_PICTURE) {
            JJManager<MobileDispatcher>.Instance.SharePictureToSocial(MobileDispatcher.SOCIALTYPE_QQ_ZONE, captureFilePath);
        }
        else if (shareType == SHARE_TYPE_VIDEO) {
            JJManager<MobileDispatcher>.Instance.ShareVideoToSocial(MobileDispatcher.SOCIALTYPE_QQ_ZONE, JJRecordHelper.Instance.GetVideoPath());
        }
    }

    /******   内容识别&消失开始  ********/
    public void SetContentFound(string title) {
        // Hiding tips and back while content is up leaves the content panel's own close button as
        // the on-screen way out.
        InfoText.text = title;
        showHideBottomUIObj(false);
        isContentAlive = true;
        tipsBtn.gameObject.SetActive(false);
        gobackButton.gameObject.SetActive(false);
        appContent.gameObject.SetActive(true);
    }

    public void SetContentClosed() {
        InfoText.text = infoTextInitContent;
        showHideBottomUIObj(true);
        isContentAlive = false;
        tipsBtn.gameObject.SetActive(true);
        gobackButton.gameObject.SetActive(true);
        appContent.gameObject.SetActive(false);
        // Closing content always returns to the back camera, whichever camera was active.
        JJManager<ARScanManager>.Instance.SwitchToBackCamera();
    }

    public void OpenCapturePanel() {
        if (onSharePanelShownListener != null && onSharePanelShownListener.Target != null) {
            onSharePanelShownListener(true);
        }
        else
            onSharePanelShownListener = null;
        captureObj.gameObject.SetActive(true);
        // The close path fades alpha to 0, so it is restored here before the panel is shown again.
        captureObj.GetComponent<CanvasGroup>().alpha = 1f;
        // Scales the panel from 1 down to 0.6. OnStart resets the scale, hides the bottom bar and
        // slides the share bar in.
        capturePanelObj.transform.DOScale(new Vector3(0.6f, 0.6f, 1f), animTime)
            .OnStart(() => {
                capturePanelObj.transform.localScale = Vector3.one;
                capturePanelObj.SetActive(true);
                showHideBottomUIObj(true);
                showHideShareBarObj(false);
            });
    }

    /******   内容识别&消失结束  ********/

    public void SetStillAliveWhenLostTarget() { }

    /******  动画代码部分开始  ********/
    private void showHideTopUIObj(bool isHidden) {
        topUIObj.SetActive(true);
        // Hidden targets the base y plus 200 (the subtraction of -200) and shown targets the base
        // y. The bar stays active during the move and is deactivated only when hiding completes.
        float destPos = topbarInitPos.y - (isHidden ? -200 : 0);
        topUIObj.transform.DOLocalMoveY(destPos, animTime)
            .OnComplete(() => {
                topUIObj.SetActive(!isHidden);
                BoxLog.debug("showHideTopUIObj  " + isHidden + "  " + topUIObj.transform.localPosition + " " + topbarInitPos);
            });
    }

    private void showHideBottomUIObj(bool isHidden) {
        bottomUIObj.SetActive(true);
        // Hidden targets the base y minus 200 and shown targets the base y plus 200; the bar's
        // active state is set when the tween completes.
        float destPos = bottombarInitPos.y + (isHidden ? -200 : 200);
        bottomUIObj.transform.DOLocalMoveY(destPos, animTime)
            .OnComplete(() => {
                bottomUIObj.SetActive(!isHidden);

            });
    }

    private void showHideShareBarObj(bool isHidden) {
        shareBarObj.SetActive(true);
        // Hidden targets the base y minus 200 and shown returns to the base y.
        float destPos = sharebarInitPos.y + (isHidden ? -200 : 0);
        shareBarObj.transform.DOLocalMoveY(destPos, animTime)
            .OnComplete(() => {
                shareBarObj.SetActive(!isHidden);
            });
    }

    /******  动画代码部分结束  ********/

    private void OnRecordAction(int recordActionType) {
        Debug.Log("OnRecordAction  " + recordActionType);
        switch (recordActionType) {
            // For 1000 the scan controls and content are hidden and the stop button is shown, and
            // a 10 second progress fill starts.
            case 1000:
            bottomUIObj.gameObject.SetActive(false);
            appContent.gameObject.SetActive(false);
            captureBtn.gameObject.SetActive(false);
            recordBtn.gameObject.SetActive(false);
            recordingBtn.gameObject.SetActive(true);

            recordProgressImage.fillAmount = 0f;
            // The fill runs linearly over 10 seconds. On completion it calls the record handler,
            // which stops recording if it is still running, so clips are capped at about 10
            // seconds.
            recordProgressImage.DOFillAmount(1f, 10f)
                .SetEase(Ease.Linear)
                .OnComplete(() => {
                    onRecordButtonClick();
                })
                .OnUpdate(() => {
                    // The fill amount times 10 gives elapsed seconds; a fill of 0.55, for example,
                    // shows "5.5s".
                    recordTimeText.text = string.Format("{0:0.0}s", recordProgressImage.fillAmount * 10);
                });

            recordTipText.gameObject.SetActive(false);
            break;

            // For 1002 the controls return, the progress tween is killed and reset, a tip shows
            // for 5 seconds, and the recorder's video path is saved to the album.
            case 1002:
            bottomUIObj.gameObject.SetActive(true);
            appContent.gameObject.SetActive(true);
            captureBtn.gameObject.SetActive(true);
            recordBtn.gameObject.SetActive(true);
            recordingBtn.gameObject.SetActive(false);
            recordProgressImage.DOKill();
            recordProgressImage.fillAmount = 0f;

            recordTipText.gameObject.SetActive(true);
            // The empty tween only serves as a 5 second timer that hides the tip on completion.
            DOVirtual.Float(0f, 1f, 5f, (float val) => {

            }).OnComplete(() => {
                recordTipText.gameObject.SetActive(false);
            });

            JJManager<MobileDispatcher>.Instance.SaveVideoToAlbum(JJRecordHelper.Instance.GetVideoPath());
            break;

            case 1005:
            // 1005 disables the record button and 1004 re-enables it; other codes leave the UI
            // unchanged.
            recordBtn.enabled = false;
            break;

            case 1004:
            recordBtn.enabled = true;

            break;
        }
    }

    /*****   弹框部分代码开始   *********/
    public void SetShowHideLoadingObj(bool isHidden) {
        // isHidden true hides the popup and kills its spin. False shows it and spins it by -720
        // degrees every 2 seconds, looping without end.
        isLoadingContent = !isHidden;
        loadingObj.SetActive(!isHidden);
        if (!isHidden) {
            loadingImageObj.transform.DOLocalRotate(new Vector3(0, 0, -360 * 2), 2, RotateMode.FastBeyond360)
                .SetLoops(-1);
        }
        else
            loadingImageObj.transform.DOKill();
    }
    /*****   弹框部分代码结束   *********/
    
    /*****  需要隐藏&出现的部分代码开始  *******/

    public void SetShowHideAllUI(bool isHidden, bool needAnim = true) {
        // Without animation both bars switch at once. With animation each slides through its
        // show/hide tween.
        if (!needAnim) {
            topUIObj.SetActive(!isHidden);
            bottomUIObj.SetActive(!isHidden);
        }
        else {
            showHideBottomUIObj(isHidden);
            showHideTopUIObj(isHidden);
        }
    }

    public void SetShowErrorTip(string errorStr) {
        // The 2.5 second hide is looked up by method name, so renaming hideErrorTip stops the tip
        // from hiding.
        Invoke("hideErrorTip", 2.5f);
        errorTipObj.SetActive(true);
        errorText.text = errorStr;
    }

    private void hideErrorTip() {
        errorTipObj.SetActive(false);
    }

    private void onTipsButtonClick() {
        tipsPanelObj.SetActive(true);
    }

    private void onTipsCloseButtonClick() {
        tipsPanelObj.SetActive(false);
    }

    /*****   视频识别部分代码开始   *********/
    public void SetBuyBtnUrl(string url) {
        BoxLog.debug(".....SetBuyBtnUrl " + url);
        shopUrl = url;
        // A null or empty URL hides the buy button; any other URL shows it and starts its
        // slide-in.
        if (url == null || url.Equals(string.Empty)) {
            buyBtn.gameObject.SetActive(false);
        }
        else {
            buyBtn.gameObject.SetActive(true);
            SetBuyBtnHidden(false);
        }
    }

    /// <summary>
    /// When shown, the button slides left by its own width after a 1 second delay (animTime*2). For
    /// example, width 200 from x 500 ends at 300. Hidden snaps it back to the base position.
    /// </summary>
    private void SetBuyBtnHidden(bool isHidden) {
        float editSizeW = buyBtn.GetComponent<RectTransform>().sizeDelta.x;
        float destPos = buyBtnInitPos.x - (isHidden ? 0f : editSizeW);
        if (isHidden) {
            buyBtn.gameObject.transform.localPosition = buyBtnInitPos;
            return;
        }
   
        buyBtn.gameObject.transform.localPosition = isHidden ? new Vector3(destPos, buyBtnInitPos.y, buyBtnInitPos.z) : buyBtnInitPos;
        buyBtn.gameObject.transform.DOLocalMoveX(destPos, animTime)
            .SetDelay(animTime * 2);
    }
    /*****   视频识别部分代码结束   *********/


    void OnApplicationPause(bool pause) {
        Debug.Log("OnApplicationPause  " + pause);
        // Pausing closes the tips panel; the panel is not reopened on resume.
        if (pause) {
            onTipsCloseButtonClick();
        }
    }

    public void SetCardInfo(AliyunOCRDataValue data) {
        cardInfo.SetInfo(data);
    }

    public void CloseCardInfo() {
        cardInfo.CloseCardInfo();
    }

    public void showProgress(int progress, bool isHidden = false) {
        // Values are clamped to 0 to 100, so -5 shows 0 and 150 shows 100; the percent sign is
        // drawn at size 50 through rich text.
        progress = Mathf.Clamp(progress, 0, 100);
        downloadLoadingObj.GetComponentInChildren<Text>(true).text = progress + "<size=50>%</size>";
        downloadLoadingObj.SetActive(!isHidden);
    }

    void Update() {
        // Escape, which Unity also reports for the Android back key, goes through the same path as
        // the on-screen back button.
        if (Input.GetKeyUp(KeyCode.Escape)) {
            onGobackButtonClick();
        }
    }

    void OnGUI2() {
        if (GUI.Button(new Rect(0, 0, 200, 60), "stop")) {
            SetBuyBtnUrl(String.Empty);
        }
        if (GUI.Button(new Rect(0, 80, 200, 60), "stop")) {
            SetBuyBtnUrl(null);
        }
    }

    /// <summary>
    /// Forwards the data to the content panel, which loads the logo, the counts and the like state.
    /// </summary>
    public void SetResourceDataInfo(ResourceDataInfo info) {
        appContent.SetResourceDataInfo(info);
    }

}
