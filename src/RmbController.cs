/*
 * Shows a model with tappable marker buttons. Each marker opens a matching content panel with a
 * pop-in animation, a click sound, a delayed narration clip and a short particle effect. Markers
 * and panels are paired by hierarchy order, so the nth marker opens the panel that holds the nth
 * close button. Drag rotates the model at any time, while pinch scaling and two-finger panning
 * work only after the target is lost. onStart must run before taps or gestures, since it caches
 * the audio source and builds both button arrays.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class RmbController : ContentController
{
    public GameObject dingziGroup;
    public GameObject contentGroup;
    public AudioClip[] audioGroup;

    private Button[] dingziBtns;
    private GameObject[] contentGroupObjs;
    private AudioSource audioPlayer;

    public GameObject effectPrefabObj;
    private GameObject effectObj;
    private bool isOnCard;

    private float aniTime = 0.2f;
    private GameObject preTargetObj;

    private bool isSharePanelShown;

    private float animTime = 0.2f;
    /// <summary>
    /// Pinch scale bounds, applied per axis.
    /// </summary>
    private Vector3 minScale = new Vector3(4.75f, 4.75f, 4.75f);
    private Vector3 maxScale = new Vector3(20f, 20f, 20f);
    /// <summary>
    /// All three gesture handlers share this value, and each overwrites it on mobile. On desktop,
    /// drag uses whatever was set last: 1 at first, 0.012 after any pinch.
    /// </summary>
    private float scaleSpeed = 1f;

    public override void onAwake()
    {
        base.onAwake();
        keepAliveWhenLost = true;
        isOnCard = true;
    }

    public override void onTargetLost()
    {
        base.onTargetLost();

        isOnCard = false;
    }

    public override void onTargetFound()
    {
        base.onTargetFound();
        isOnCard = true;
    }

    public override void onTargetRefound()
    {
        base.onTargetRefound();
        isOnCard = true;
    }

    public override void onStart()
    {
        base.onStart();

        audioPlayer = GetComponent<AudioSource>();
        initDingziGroup();
        initContentGroup();

        JJManager<SysConfigManager>.Instance.RegisterUIOnSharePanelShown((isShown) =>
        {
            OnSharePanelShown(isShown);
        });
        JJManager<GestureManager>.Instance.RegisterDragListener(OnDragListenerHandler);
        JJManager<GestureManager>.Instance.RegisterPinchListener(OnPinchListenerHandler);
        JJManager<GestureManager>.Instance.RegisterTwoFingersPanListener(OnTwoFingersPanListenerHandler);
    }

    public override void onDestroy()
    {
        base.onDestroy();

        JJManager<SysConfigManager>.Instance.UnRegisterUIOnSharePanelShown();
    }

    private void OnDragListenerHandler(DragGesture gesture)
    {
        if (Application.isMobilePlatform)
        {
            scaleSpeed = 0.15f;
        }
        float delrx = gesture.DeltaMove.x * scaleSpeed;
        float delry = gesture.DeltaMove.y * scaleSpeed;
        // Horizontal drag spins the model about its own forward axis. Vertical drag tilts it about
        // the world right axis, so tilting looks the same however far the model has been spun.
        transform.Rotate(-delrx * Vector3.forward);
        transform.Rotate(delry * Vector3.right, Space.World);
    }

    private void OnPinchListenerHandler(PinchGesture gesture)
    {
        if (isOnCard)
        {
            return;
        }

        if (Application.isMobilePlatform)
        {
            scaleSpeed = 0.012f;
        }
        else
        {
            scaleSpeed = 0.012f;
        }
        float delDis = gesture.Delta * scaleSpeed;
        // Example: scale 19.9 with a pinch delta of 20 gives 19.9 + 20 × 0.012 = 20.14, which is
        // clamped to 20.
        Vector3 newScale = transform.localScale + new Vector3(delDis, delDis, delDis);

        newScale = Vector3.Min(newScale, maxScale);
        newScale = Vector3.Max(newScale, minScale);

        transform.localScale = newScale;
    }

    private void OnTwoFingersPanListenerHandler(TwoFingersPanGesture gesture)
    {
        if (isOnCard)
        {
            return;
        }

        if (Application.isMobilePlatform)
        {
            scaleSpeed = 0.015f;
        }
        // Finger motion maps onto the local x–z plane, so vertical finger movement moves the model
        // in depth, not up.
        transform.localPosition += new Vector3(gesture.DeltaMove.x, 0, gesture.DeltaMove.y) * scaleSpeed;
    }

    private void initDingziGroup()
    {
        dingziBtns = dingziGroup.GetComponentsInChildren<Button>();
        foreach (var item in dingziBtns)
        {
            Button temp = item;
            item.onClick.AddListener(() =>
            {
                onDingziBtnClick(temp);
            });
        }
    }

    private void initContentGroup()
    {
        // The group is activated first because GetComponentsInChildren skips inactive objects,
        // which would leave the close buttons unwired.
        contentGroup.SetActive(true);

        Button[] btns = contentGroup.GetComponentsInChildren<Button>();

        // The array is sized by the direct child count but filled one slot per close button found.
        // Each button's parent becomes the panel that button closes, and the panel starts hidden.
        contentGroupObjs = new GameObject[contentGroup.transform.childCount];

        int i = 0;
        foreach (var item in btns)
        {
            Button temp = item;
            item.onClick.AddListener(() =>
            {
                onCloseBtnClick(temp.transform.parent.gameObject);
            });
            contentGroupObjs[i] = temp.transform.parent.gameObject;
            contentGroupObjs[i].SetActive(false);
            i++;
        }
    }

    public void onDingziBtnClick(Button dingziBtn)
    {
        int index = 0;
        // Finds the tapped marker's position in dingziBtns; that index selects both the panel and
        // the narration clip.
        foreach (var item in dingziBtns)
        {
            if (item.Equals(dingziBtn))
            {
                break;
            }
            index++;
        }

        Debug.Log("onCloseBtnClick " + dingziBtn + "  " + index + "  " + contentGroupObjs[index]);

        GameObject targetObj = contentGroupObjs[index];
        // Tapping the marker of the panel already open does nothing.
        if (preTargetObj == targetObj)
        {
            return;
        }
        if (preTargetObj != null)
        {
            // The previous panel must close first, because its StopAllCoroutines and audio stop
            // would otherwise cancel the narration started below.
            onCloseBtnClick(preTargetObj);
        }
        targetObj.transform.localScale = new Vector3(0.001f, 0.001f, 0.001f);
        targetObj.SetActive(true);
        // Panels grow from 0.001 to 0.045 over aniTime.
        targetObj.transform.DOScale(new Vector3(0.045f, 0.045f, 0.045f), aniTime);
        preTargetObj = targetObj;

        playDingziClickSound();
        StartCoroutine(playContentSound(index));
        playEffect(targetObj);
    }

    public void onCloseBtnClick(GameObject contentObj)
    {
        Debug.Log("onCloseBtnClick " + contentObj);
        contentObj.transform.DOScale(new Vector3(0.001f, 0.001f, 0.001f), aniTime).OnComplete(() =>
        {
            contentObj.gameObject.SetActive(false);
        });
        // Cancels any narration still waiting in playContentSound and silences the clip now
        // playing.
        StopAllCoroutines();
        audioPlayer.Stop();
        preTargetObj = null;
    }

    /// <summary>
    /// 播放点击按钮的声音
    /// </summary>
    private void playDingziClickSound()
    {
        // Clip 7 is the click sound, so audioGroup needs at least eight clips.
        audioPlayer.clip = audioGroup[7];
        audioPlayer.Play();
    }

    private IEnumerator playContentSound(int index)
    {
        // The 1.2 s wait lets the click sound play before the narration replaces it on the same
        // source.
        yield return new WaitForSeconds(1.2f);
        // Markers 0–5 use their own clip, marker 10 reuses clip 4, and every other index, such as
        // 8, plays clip 6.
        if (index < 6)
        {
            audioPlayer.clip = audioGroup[index];
            audioPlayer.Play();

        }
        else if (index == 10)
        {
            audioPlayer.clip = audioGroup[4];
            audioPlayer.Play();
        }
        else
        {
            audioPlayer.clip = audioGroup[6];
            audioPlayer.Play();
        }
    }

    /// <summary>
    /// 播放特效
    /// </summary>
    /// <param name="targetObj"></param>
    private void playEffect(GameObject targetObj)
    {
        // A tap within 0.4 s of the last one replaces its effect, which would else stay.
        CancelInvoke("destoryEffect");
        destoryEffect();
        effectObj = Instantiate(effectPrefabObj);
        effectObj.transform.position = targetObj.transform.position;
        Invoke("destoryEffect", 0.4f);
    }

    private void destoryEffect()
    {
        if (effectObj != null)
        {
            Destroy(effectObj);
        }
        effectObj = null;
    }

    private void OnSharePanelShown(bool isShown)
    {
        isSharePanelShown = isShown;

        // Audio stops both when the share panel shows and when it hides, and it is not resumed.
        audioPlayer.Stop();
    }
}
