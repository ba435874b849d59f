/*
 * Drives an AR item built around a boxed bottle model. It spawns a separate UI canvas, turns taps
 * on named guide points into an intro panel and an effect sound, and tracks whether the model sits
 * on the tracked card. onStart must run first: it caches the child Model, Audio and EffectAudio
 * objects and registers the tap and share-panel listeners the other methods depend on. When the
 * target is lost, the content stays alive and moves to a fixed pose off the card. When the target
 * is refound, the content returns to card mode.
 */
using System;
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;

public class DalleniaController : ContentController
{
    private GameObject modelObj;
    private BoxBottleController boxController;
    private DalleniaUIController uiController;

    private AudioSource audioSource;
    private AudioSource effectAudioSource;

    public GameObject canvasPrefab;
    private GameObject canvasObj;

    private Vector3[] bottleGuidePointAngles = new Vector3[] {
            new Vector3(0, -210f, 0),
            new Vector3(0, -180f, 0),
            new Vector3(-90f, 0, 0),
            new Vector3(0, 0, 0)
        };
    private float animTime = 0.2f;

    private Vector3[] bottleGuidePosition = new Vector3[] {
            new Vector3(0.04f, 0.02f, 0.07f),
            new Vector3(0, 0.015f, 0.0866f),
            new Vector3(0, 0.07f, 0.022f),
            new Vector3(0, 0.04f, -0.09f)
        };

    private Vector3[] bottleGuideScale = new Vector3[] {
            new Vector3(2f, 2f, 2f),
            new Vector3(1f, 1f, 1f),
            new Vector3(2f, 2f, 2f),
            new Vector3(2f, 2f, 2f)
        };

    private bool isOnCard;
    private bool isSharePanelShown;

    public override void onStart()
    {
        keepAliveWhenLost = true;

        // Instantiate with no parent puts the canvas at the scene root, not under this object, so
        // onDestroy has to destroy it explicitly.
        canvasObj = Instantiate(canvasPrefab);

        uiController = canvasObj.GetComponent<DalleniaUIController>();
        uiController.SetController(this);

        modelObj = transform.FindChild("Model").gameObject;
        boxController = modelObj.GetComponent<BoxBottleController>();
        audioSource = transform.FindChild("Audio").GetComponent<AudioSource>();
        effectAudioSource = transform.FindChild("EffectAudio").GetComponent<AudioSource>();

        JJManager<GestureManager>.Instance.RegisterClickListener(OnClickListenerHandler);
        setOnCard(true);

        JJManager<SysConfigManager>.Instance.RegisterUIOnSharePanelShown((isShown) => {
            OnSharePanelShown(isShown);
        });
    }

    private void OnSharePanelShown(bool isShown)
    {
        isSharePanelShown = isShown;
        // 弹出分享框后暂停饮酒声音，隐藏后恢复声音
        if (isSharePanelShown)
        {
            // Pause keeps the playback position, so UnPause on hiding resumes where the sound
            // stopped.
            audioSource.Pause();
        }
        else
        {
            audioSource.UnPause();
        }
    }

    /// 声音开关
    public void SetVolumnState(bool isOn)
    {
        if (audioSource != null)
        {
            // Fades the volume to 1 or 0 over 0.5 s instead of stopping playback, so the clip
            // keeps running silently while muted.
            audioSource.DOFade(isOn ? 1 : 0, 0.5f);
        }
    }

    private void OnClickListenerHandler(TapGesture gesture)
    {
        if (gesture.Selection != null)
        {
            Debug.Log("Click  " + gesture.Selection);
            string gname = gesture.Selection.name;
            // Guide points are recognized by name. The name must split on '_' into exactly three
            // parts, and the third is the intro index, so "a_b_2" opens intro 2. Any other shape
            // is ignored, while a non-numeric third part makes int.Parse throw.
            string[] parr = gname.Split('_');
            if (parr.Length != 3)
            {
                return;
            }

            int index = int.Parse(parr[2]);

            OnGuidePointClick(gesture.Selection, index);
            // The intro opens even while on the card; isOnCard gates only the effect sound.
            uiController.ShowIntro(index);
        }
    }

    /// 介绍点点击回调
    public void OnGuidePointClick(GameObject obj, int index)
    {
        // On the card, guide taps show the intro without the effect sound.
        if (isOnCard)
        {
            return;
        }
        
        effectAudioSource.Play();
    }

    public void HideIntro()
    {

    }

    private void setOnCard(bool isOn)
    {
        // boxController is looked up again from the model if it has not been cached yet.
        if (boxController == null)
        {
            boxController = modelObj.GetComponent<BoxBottleController>();
        }
        boxController.setOnCard(isOn);
        isOnCard = isOn;
    }

    public override void onDestroy()
    {
        base.onDestroy();
        Destroy(canvasObj);

        // Drops the share-panel callback registered in onStart.
        JJManager<SysConfigManager>.Instance.UnRegisterUIOnSharePanelShown();
    }

    public override void onTargetLost()
    {
        base.onTargetLost(false);

        // With the target lost, the model is reset to an unrotated local pose at (0, -3.85, 16)
        // and leaves card mode, so guide taps also play the effect sound.
        transform.localEulerAngles = Vector3.zero;
        transform.localPosition = new Vector3(0, -3.85f, 16);
        setOnCard(false);
    }

    public override void onTargetRefound()
    {
        base.onTargetRefound();

        setOnCard(true);
    }
}
