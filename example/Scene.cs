/*
 * Build starts the server, resets the host, clears the root list, creates every root inactive,
 * then fills the camera canvas, forms and chosen content, and activates the roots last so
 * components wake with their references set. Root, Child and Wire are the building blocks shared
 * across this partial class, and Find walks a slash path down from a root. StartServer runs the
 * server at most once per process and points HttpClient's default proxy at it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The engine's part of the scene file: builds the main scene with every object and field the app's
/// scripts read, plus one content on its image target. Public, so the tests build the same scene.
/// </summary>
public static partial class Scene
{
    /// <summary>
    /// Every object Root made since the last Build; these get activated at its end.
    /// </summary>
    static readonly List<GameObject> roots = new List<GameObject>();
    /// <summary>
    /// The server address, null until the first StartServer.
    /// </summary>
    static string server;

    /// <summary>Starts the server stand-in once and points the HTTP proxy setting at it.</summary>
    public static string StartServer()
    {
        // Later calls return the same address without starting again.
        if (server == null)
        {
            server = Backend.Server.Start();
            HttpClient.DefaultProxy = new WebProxy(server);
        }
        return server;
    }

    public static void Build(string content = null)
    {
        StartServer();
        // The host is reset before the root list is cleared, so each Build starts from an empty
        // scene.
        Host.Reset();
        roots.Clear();

        var arCamera = Root("ARCamera", typeof(Camera), typeof(VidoeBackground));
        arCamera.tag = "MainCamera";
        // 10 by 5.625 is a 16:9 ratio (10 / 5.625 ≈ 1.78).
        Child(arCamera, "BackgroundPlane").transform.localScale = new Vector3(10f, 1f, 5.625f);
        Root("IOSCamera", typeof(IOSVideoBackgroud));
        buildCameraScreen(Root("Canvas", typeof(Canvas), typeof(MyCamera)));
        Root("Directional Light", typeof(Light));
        Root("Egg", typeof(Animator), typeof(eggtext));
        Root("MyCoroutine", typeof(MyCoroutine));
        Root("Slider", typeof(SliderExt));
        Root("Test", typeof(SUIFW.Test));
        Root("TestLoad", typeof(TestLoad));
        Root("AliyunOCR", typeof(AliyunOCR));
        buildForms();
        buildContent(content);

        // The scene is loaded whole before its objects wake.
        foreach (var r in roots)
            r.SetActive(true);
    }

    /// <summary>
    /// Fields set by hand here are skipped by Wire, which then fills the rest, such as the toggles
    /// and cardInfo used below.
    /// </summary>
    static void buildCameraScreen(GameObject canvas)
    {
        var ui = canvas.AddComponent<UIController>();
        ui.captureObj = Child(canvas, "captureObj", typeof(CanvasGroup));
        ui.downloadLoadingObj = Child(canvas, "downloadLoadingObj");
        Child(ui.downloadLoadingObj, "Text", typeof(Text));
        ui.loadingObj = Child(canvas, "loadingObj");
        ui.loadingImageObj = Child(ui.loadingObj, "loadingImageObj");
        ui.errorTipObj = Child(canvas, "errorTipObj");
        ui.errorText = Child(ui.errorTipObj, "errorText", typeof(Text)).GetComponent<Text>();
        ui.tipsPanelObj = Child(canvas, "tipsPanelObj");
        ui.tipsCloseBtn = Child(ui.tipsPanelObj, "tipsCloseBtn", typeof(Button)).GetComponent<Button>();
        ui.buyBtn = Child(canvas, "buyBtn", typeof(RectTransform), typeof(Button)).GetComponent<Button>();
        // Sizes the buy button to 180 by 80 and places it at (400, -800).
        ui.buyBtn.GetComponent<RectTransform>().sizeDelta = new Vector2(180f, 80f);
        ui.buyBtn.transform.localPosition = new Vector3(400f, -800f, 0f);
        ui.appContent = Child(canvas, "appContent", typeof(UIContrller_AppContent)).GetComponent<UIContrller_AppContent>();
        ui.appContent.likeBtn = Child(ui.appContent.gameObject, "likeBtn", typeof(Button), typeof(LikeImage)).GetComponent<Button>();
        // Wired on its own because it is already set on ui, so Wire(ui) skips it and never
        // recurses into it.
        Wire(ui.appContent);
        Wire(ui);
        // The QR and card toggles start off; the AR toggle keeps its value.
        ui.qrToggle.isOn = ui.cardToggle.isOn = false;
        var modes = Child(canvas, "modes", typeof(ToggleGroup)).GetComponent<ToggleGroup>();
        ui.qrToggle.group = ui.arToggle.group = ui.cardToggle.group = modes;
        // These objects start hidden, including cardInfo, which Wire created.
        foreach (var hidden in new[] { ui.captureObj, ui.downloadLoadingObj, ui.loadingObj, ui.errorTipObj, ui.cardInfo.gameObject, ui.appContent.gameObject })
            hidden.SetActive(false);
    }

    /// <summary>
    /// Roots start inactive, so components added here don't wake until Build activates the root.
    /// </summary>
    public static GameObject Root(string name, params Type[] types)
    {
        var g = new GameObject(name);
        g.SetActive(false);
        roots.Add(g);
        foreach (var t in types)
            g.AddComponent(t);
        return g;
    }

    public static GameObject Child(GameObject parent, string name, params Type[] types)
    {
        var g = new GameObject(name);
        // Passing false keeps the child's local transform as made.
        g.transform.SetParent(parent.transform, false);
        foreach (var t in types)
            g.AddComponent(t);
        return g;
    }

    /// <summary>As the inspector would: a child named after each empty public field, holding what the field asks for.</summary>
    public static T Wire<T>(T b) where T : Component
    {
        // Only public instance fields declared on the type itself are wired, so fields inherited
        // from a base class are left unset.
        foreach (var f in b.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
        {
            var t = f.FieldType;
            // Skips fields that already hold a live object and fields that are neither GameObject
            // nor Component types.
            if (f.GetValue(b) is UnityEngine.Object o && o || !(t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t)))
                continue;
            // The child takes the field's name; a GameObject field gets a bare child, a component
            // field a child with that component.
            var g = Child(b.gameObject, f.Name, t == typeof(GameObject) ? new Type[0] : new[] { t });
            var c = t == typeof(GameObject) ? (object)g : g.GetComponent(t);
            f.SetValue(b, c);
            // Recurses only into the app's own components, so engine types such as Button are not
            // wired.
            if (c is Component mine && t.Assembly == typeof(UIController).Assembly)
                Wire(mine);
        }
        return b;
    }

    /// <summary>An object by its path from a root, active or not.</summary>
    public static GameObject Find(string path)
    {
        // "Canvas/appContent/likeBtn" splits into root "Canvas" and "appContent/likeBtn", which
        // Transform.Find follows; a missing root gives null.
        var parts = path.Split('/', 2);
        var root = Host.Scene().FirstOrDefault(g => g.transform.parent == null && g.name == parts[0]);
        return parts.Length == 1 ? root : root?.transform.Find(parts[1])?.gameObject;
    }
}
