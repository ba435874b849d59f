/*
 * Pop-up form that shows a title and a body message. Its "Button" child closes the form.
 * SetMessages writes to the Text fields cached in Init, so it needs Init to have run first.
 */
using SUIFW;
using UnityEngine;
using UnityEngine.UI;

public class UIFormsVuforiaMessagePanel : BaseUIForm
{
    private Text titleText;
    private Text bodyText;

    public override void Init()
    {
        CurrentUIType.UIForms_Type = UIFormType.PopUp;

        GameObject gameObj = UnityHelper.FindTheChildNode(this.gameObject, "MessageTitle").gameObject;
        titleText = gameObj.GetComponent<Text>();

        gameObj = UnityHelper.FindTheChildNode(this.gameObject, "MessageBody").gameObject;
        bodyText = gameObj.GetComponent<Text>();

        RegisterButtonObjectEvent("Button",
            p => { CloseUIForm(); });

    }

    public void SetMessages(string title, string body) {
        titleText.text = title;
        bodyText.text = body;
    }
}
