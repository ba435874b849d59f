/*
 * Drives the detail panel for a recognised item. It shows the like count, the comment count and a
 * company logo, and it forwards the like, comment, company and close taps. SetResourceDataInfo
 * must run before the like, comment or company buttons are tapped, because their handlers read
 * minfo. That call loads the logo, sets the comment count and sends a like-state check; the
 * check's reply fills likeInfo and sets the like icon. After the comment screen is opened, the
 * next app resume requests a fresh comment count.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using Newtonsoft.Json;

public class UIContrller_AppContent : MonoBehaviour
{
    public Button closeAppBtn;
    public Button likeBtn;
    public Button commentBtn;
    public Button companyBtn;

    public Text likeText;
    public Text commentText;
    public RawImage iconImage;

    /// <summary>
    /// Taken from likeBtn in initUI, so it is null until Start has run; like taps and like replies
    /// both depend on it.
    /// </summary>
    private LikeImage likeImage;
    private ResourceDataInfo minfo;
    private LikeDataInfo likeInfo;

    /// <summary>
    /// Set when the comment screen is requested and cleared on the next resume, so only that one
    /// resume refetches the comment count.
    /// </summary>
    private bool isGoingToComment;

    void Start () {
        initUI();
    }

    private void initUI() {
        closeAppBtn.onClick.AddListener(OnAppCloseBtnClick);
        likeBtn.onClick.AddListener(OnLikeBtnClick);
        commentBtn.onClick.AddListener(OnCommentBtnClick);
        companyBtn.onClick.AddListener(OnCompanyBtnClick);

        likeImage = likeBtn.GetComponent<LikeImage>();
    }

    private void OnAppCloseBtnClick() {
        UIController.Instance.CloseAppContent();
    }

    private void OnLikeBtnClick() {
        // The shown count comes from the last server state in likeInfo, not from the current
        // label. Repeated taps therefore switch between two values instead of drifting. Only the
        // CHECK_LIKE response refreshes likeInfo; until it has arrived the label stays as it is.
        if (likeImage.isLiked) {
            doLikeAction(minfo.body.appInfo.ppId, JJNetWork.CANCEL_LIKE);
            likeImage.setLiked(false, true);
            if (likeInfo == null)
                return;

            // Example: total 8 with thumbsUp true gives 7, and with thumbsUp false it stays 8. The
            // clamp keeps the floor at zero, so a total of 0 with thumbsUp true gives -1, which
            // becomes 0.
            int value = likeInfo.body.total + (likeInfo.body.thumbsUp ? -1 : 0);
            value = Mathf.Clamp(value, 0, value);
            likeText.text = getLikeOrCommentString(value);
        }
        else {
            doLikeAction(minfo.body.appInfo.ppId, JJNetWork.DO_LIKE);
            likeImage.setLiked(true, true);
            if (likeInfo == null)
                return;

            // Example: total 8 with thumbsUp false gives 9, and with thumbsUp true it stays 8, so
            // the label never counts the user twice.
            int value = likeInfo.body.total + (likeInfo.body.thumbsUp ? 0 : 1);
            likeText.text = getLikeOrCommentString(value);
        }
    }

    private void OnCommentBtnClick() {
        isGoingToComment = true;
        JJManager<MobileDispatcher>.Instance.NotifyOpenComment(minfo.body.appInfo.ppId);
    }

    private void OnCompanyBtnClick() {
        JJManager<MobileDispatcher>.Instance.NotifyOpenCompany(minfo.body.productInfo.businessId);
    }

    public void SetResourceDataInfo(ResourceDataInfo info) {
        minfo = info;
        // The last item's like state is not this one's; the CHECK_LIKE reply below sets it.
        likeInfo = null;
        getCompanyIcon(info.body.productInfo.businessLogo);
        commentText.text = getLikeOrCommentString(info.body.productInfo.attentionNum);
        doLikeAction(info.body.appInfo.ppId, JJNetWork.CHECK_LIKE, true);
    }

    private void getCompanyIcon(string url) {
        JJNetWork.Instance.GetImageResource(url, (content, errorCode) => {
            if (errorCode == JJNetWork.WWW_SUCCESS) {
                Texture2D icon = (Texture2D)content;
                iconImage.texture = icon;
            }
        });
    }

    /// <summary>
    /// Only calls with needSetState true, which is the CHECK_LIKE from SetResourceDataInfo, apply
    /// the reply. The replies to like and cancel taps are only logged, so the optimistic label set
    /// by the tap handler stays on screen.
    /// </summary>
    private void doLikeAction(int appid, int optype, bool needSetState = false) {
        JJNetWork.Instance.DoLikeAction(appid, optype, (content, errorCode) => {
            string body = (string)content;
            BoxLog.debug("getLikeAction  " + content + "  " + errorCode);
            if (!needSetState)
                return;

            if (errorCode == JJNetWork.WWW_SUCCESS) {
                LikeDataInfo info = null;
                try {
                    //解析json字符串生成C#对象
                    info = JsonConvert.DeserializeObject<LikeDataInfo>(body);
                    likeText.text = getLikeOrCommentString(info.body.total);
                    bool isLiked = info.body.thumbsUp;
                    likeImage.setLiked(isLiked, false);
                    // Assigned last, so likeInfo is only set once the label and icon have been
                    // updated from the same reply.
                    likeInfo = info;
                }
                catch (Exception ex) {
                    BoxLog.debug("Exception 解析json出错：" + ex.ToString());
                }
            }
        });
    }

    /// <summary>
    /// Counts below 10000 print as-is. Larger counts become whole ten-thousands plus one truncated
    /// decimal and the 万 suffix. For example, 12345 gives 1 and (2345/1000)=2, so "1.2万", and 30000
    /// gives "3万" because the zero decimal is dropped.
    /// </summary>
    private string getLikeOrCommentString(int likeCount) {
        var mlikeText = string.Empty;
        if (likeCount < 10000) {
            mlikeText = likeCount + string.Empty;
        }
        else {
            int wanLike = likeCount / 10000;
            int qianWanLike = (likeCount - wanLike * 10000) / 1000;
            mlikeText = wanLike + (qianWanLike == 0 ? string.Empty : "." + qianWanLike) + "万";
        }
        return mlikeText;
    }

    void OnApplicationPause(bool pause) {
        // Runs on resume (pause false) only after a comment-screen request, so the shown count
        // catches up with comments posted there.
        if (!pause && isGoingToComment) {
            isGoingToComment = false;
            getCommentCount();
        }
    }

    private void getCommentCount() {
        //GetCommentList
        JJNetWork.Instance.GetCommentList(minfo.body.appInfo.ppId, (content, errorCode) => {
            string body = (string)content;
            BoxLog.debug("GetCommentList  " + content + "  " + errorCode);
            if (errorCode == JJNetWork.WWW_SUCCESS) {
                CommentInfo info = null;
                try {
                    //解析json字符串生成C#对象
                    info = JsonConvert.DeserializeObject<CommentInfo>(body);
                    commentText.text = getLikeOrCommentString(info.body.countRecord);
                }
                catch (Exception ex) {
                    BoxLog.debug("Exception 解析json出错：" + ex.ToString());
                }
            }
        });
    }

}
