/*
 * Runs the on-screen part of the bottle content. It forwards a volume toggle to the
 * DalleniaController and shows an intro panel that pops in with a text chosen by index and is
 * dismissed by a full-screen mask button. SetController must be called before any toggle or hide,
 * since both go through controller; DalleniaController does this right after instantiating the
 * canvas.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class DalleniaUIController : MonoBehaviour
{
    [Header("ActionBar")]
    public Toggle volumnBtn;

    [Header("IntroPanel")]
    public RectTransform introRectTrans;
    public Text conentText;
    public Button emptyMaskBtn;

    private DalleniaController controller;

    /// <summary>
    /// Intro texts indexed by guide point number, so ShowIntro accepts only 0 to 4.
    /// </summary>
    private string[] introStrs = new string[] {
            "<color=#F8D386FF><size=54>匠芯RFID电子标签</size></color>\n通过先进印刷电子技术将无源非硅基芯片防伪追溯电子标签（又称匠芯RFID）运用到鸿福楼烤鸭商品的外包装上，实现商品的“来源可追溯、流向可查询、风险可防范、责任可追究”的目的。消费者可以通过鸿福楼销售网点的专有识别终端设备，验证所购买鸿福楼产品的真伪，并了解商品背后的详细信息。",
            "<color=#F8D386FF><size=54>匠芯RFID电子标签</size></color>\n通过先进印刷电子技术将无源非硅基芯片防伪追溯电子标签（又称匠芯RFID）运用到鸿福楼烤鸭商品的外包装上，实现商品的“来源可追溯、流向可查询、风险可防范、责任可追究”的目的。消费者可以通过鸿福楼销售网点的专有识别终端设备，验证所购买鸿福楼产品的真伪，并了解商品背后的详细信息。",
            "<color=#F8D386FF><size=54>“一物一码”二维码</size></color>\n四步教你识别鸿福楼正品信息：\n第一步：扫描包装袋背面二维码，进入鸿福楼微信授权页，认准官方微信号：鸿福楼食品公司；\n第二步：点击授权，进入验真页面后看到经授权的消费者微信头像及昵称；\n第三步：点击“验”按钮，会继续跳转至下一页面；\n第四步：跳转至鸿福楼食品公司官方网站www.shop.example，弹框显示产品详细信息，手机页面上显示的信息应与产品包装上的生产日期等信息一致。",
            "<color=#F8D386FF><size=54>对称透视纹路防伪窗口</size></color>\n防伪窗口由两个独立的纹理图案组成，只有将两个窗口完全重合后，可透过窗口显示出纹理“鸿福楼”三个字的logo图案。",
            "<color=#F8D386FF><size=54>水印防伪印章</size></color>\n在不同的产品上，会随机显示具有水印特效的“鸿”、“福”和“楼”三个字的印章。"
        };

    public void SetController(DalleniaController _controller)
    {
        controller = _controller;
    }

    void Start()
    {
        volumnBtn.onValueChanged.AddListener(onVolumnValueChanged);
        emptyMaskBtn.onClick.AddListener(onEmptyMaskClicked);

        // The mask starts hidden and becomes clickable only after the panel has fully scaled in.
        emptyMaskBtn.gameObject.SetActive(false);
    }

    private void onVolumnValueChanged(bool isOn)
    {
        if (controller != null)
        {
            controller.SetVolumnState(isOn);
        }
    }

    private void onEmptyMaskClicked()
    {
        HideIntro();
    }

    public void ShowIntro(int index)
    {
        // Killing the running tween drops a pending hide's OnComplete, which would otherwise
        // deactivate the panel just shown.
        introRectTrans.DOKill();
        conentText.text = introStrs[index];
        introRectTrans.gameObject.SetActive(true);
        introRectTrans.DOScale(Vector3.one, 0.2f).OnComplete(() =>
        {
            emptyMaskBtn.gameObject.SetActive(true);
        });
    }

    public void HideIntro()
    {
        // Hiding collapses only the x axis to 0 over 0.2 s and deactivates the panel when done.
        // The mask is hidden at once so it stops catching taps during the collapse.
        introRectTrans.DOScale(new Vector3(0, 1, 1), 0.2f).OnComplete(() =>
        {
            introRectTrans.gameObject.SetActive(false);
        });
        emptyMaskBtn.gameObject.SetActive(false);
        controller.HideIntro();
    }
}
