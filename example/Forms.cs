/*
 * Builds the top bar and two message panels as inactive roots. Each one gets its named children
 * and their UI components before its form script is added, so the script finds its nodes when it
 * wakes.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>The SUIFW forms with the nodes they look up.</summary>
public static partial class Scene
{
    static void buildForms()
    {
        var bar = Root("TopBar");
        Child(bar, "GobackButton", typeof(Button));
        Child(bar, "SwitchCam", typeof(Button));
        Child(bar, "Intro", typeof(Button));
        var contents = Child(bar, "AppContents");
        Child(contents, "closeBtn", typeof(Button));
        // The like button also carries a LikeImage, and both it and the comment button get a Text
        // child.
        Child(Child(contents, "like", typeof(Button), typeof(LikeImage)), "Text", typeof(Text));
        Child(Child(contents, "comment", typeof(Button)), "Text", typeof(Text));
        Child(contents, "companyIcon", typeof(RawImage), typeof(Button));
        bar.AddComponent<UIFormsTopBar>();
        panel("MessagePanel").AddComponent<UIFormsVuforiaMessagePanel>();
        panel("WebPanel").AddComponent<UIFormsWebPanel>();
    }

    /// <summary>
    /// Both panels share one layout: a title, a body, and a button with a Text label.
    /// </summary>
    static GameObject panel(string name)
    {
        var g = Root(name);
        Child(g, "MessageTitle", typeof(Text));
        Child(g, "MessageBody", typeof(Text));
        Child(Child(g, "Button", typeof(Button)), "Text", typeof(Text));
        return g;
    }
}
