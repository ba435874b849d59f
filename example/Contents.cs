/*
 * Builds the AR content named by the argument under an ImageTarget root. Each case creates the
 * content object with its controller, adds the children that controller looks up by name, and
 * fills its prefab and reference fields, partly through Wire. Everything under the target stays
 * inactive with its root until Build activates the roots, so the controllers wake only after this
 * wiring.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The AR contents, each on its image target, as their prefabs hold them.</summary>
public static partial class Scene
{
    static void buildContent(string content)
    {
        // A null name returns before the ImageTarget root exists, so the scene has no target at
        // all; an unknown name still leaves an empty ImageTarget.
        if (content == null)
            return;
        var target = Root("ImageTarget");
        switch (content)
        {
            case "dallenia":
                var dallenia = Child(target, "Dallenia", typeof(DalleniaController)).GetComponent<DalleniaController>();
                Child(dallenia.gameObject, "Model", typeof(BoxBottleController));
                // Only the "Audio" source is started here; "EffectAudio" stays silent.
                playing(Child(dallenia.gameObject, "Audio", typeof(AudioSource)));
                Child(dallenia.gameObject, "EffectAudio", typeof(AudioSource));
                // Makes five children, hot_point_0 through hot_point_4.
                for (int i = 0; i < 5; i++)
                    Child(dallenia.gameObject, "hot_point_" + i);
                var canvas = Host.Prefab(new GameObject("DalleniaCanvas"));
                // Wire gives every empty public GameObject or Component field of the UI controller
                // a child, which is how introRectTrans can be hidden on the next line.
                var ui = Wire(canvas.AddComponent<DalleniaUIController>());
                ui.introRectTrans.gameObject.SetActive(false);
                // The canvas is handed to the controller as its prefab rather than placed under
                // the target.
                dallenia.canvasPrefab = canvas;
                break;
            case "rmb":
                var rmb = Child(target, "Rmb", typeof(AudioSource), typeof(RmbController)).GetComponent<RmbController>();
                // Set before Wire, so Wire leaves this field alone and wires only the empty ones,
                // including dingziGroup and contentGroup used below.
                rmb.effectPrefabObj = Host.Prefab(new GameObject("RmbEffect"));
                Wire(rmb);
                rmb.transform.localScale = new Vector3(5, 5, 5);
                for (int i = 0; i < 11; i++)
                {
                    Child(rmb.dingziGroup, "dingzi" + i, typeof(Button));
                    // The close button's parent is the panel, so each panel sits at x = i: panel3
                    // lands at (3, 1, 0).
                    Child(Child(rmb.contentGroup, "panel" + i), "closeBtn", typeof(Button)).transform.parent.localPosition = new Vector3(i, 1, 0);
                }
                // Eight named clips, clip0 through clip7.
                rmb.audioGroup = Enumerable.Range(0, 8).Select(i => new AudioClip { name = "clip" + i }).ToArray();
                break;
            case "syvira":
                var syvira = Wire(Child(target, "Syvira", typeof(SyviraFairyController)).GetComponent<SyviraFairyController>());
                syvira.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
                var fairy = Wire(syvira.fairyObj.AddComponent<FairyController>());
                syvira.fairyObj.AddComponent<Animator>();
                Child(fairy.effect2Obj, "effect", typeof(ParticleScaler));
                syvira.bottleObj.AddComponent<BottleController>();
                playing(syvira.environmentObj.AddComponent<AudioSource>().gameObject);
                Child(syvira.bottleObj, "effect", typeof(ParticleScaler));
                // The bottle-up effect starts hidden.
                syvira.bottleUpEffectObj.SetActive(false);
                break;
            case "promotion":
                var promotion = Child(target, "Promotion", typeof(VideoController2), typeof(ContentController), typeof(PromotionOneResManager));
                var res = Wire(promotion.GetComponent<PromotionOneResManager>());
                Wire(promotion.GetComponent<VideoController2>());
                // Each overlay moves under resUIOb and keeps its local position, rotation and
                // scale, because worldPositionStays is false.
                foreach (var overlay in new Component[] { res.titleImage, res.bottomBgImage, res.bottomTitleImage, res.buyBtn1Image, res.buyBtn2Image, res.buyBtn1, res.buyBtn2 })
                    overlay.transform.SetParent(res.resUIOb.transform, false);
                var files = new[] { "videos/promo.mp4", "images/title.png", "images/bottom_bg.png", "images/bottom_title.png", "images/buy1.png", "images/buy2.png" };
                // Eight entries in order: the six asset files first, then the two shop links, each
                // stored as an ossUrl.
                promotion.GetComponent<ContentController>().contents = files.Select(f => "http://assets.example/ShareFiles/" + f)
                    .Concat(new[] { "http://shop.example/buy1", "http://shop.example/buy2" })
                    .Select(url => new ResourceDataContentInfo { ossUrl = url }).ToList();
                break;
        }
    }

    // The source plays on awake.
    static void playing(GameObject g) => g.GetComponent<AudioSource>().Play();
}
