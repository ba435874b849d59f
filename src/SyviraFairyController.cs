/*
 * Plays a timed fairy-and-bottle scene on a tracked target. Half a second after start the fairy
 * glides in; fifteen seconds later it flies off while the bottle rises, spins and moves away.
 * Losing the target cancels pending stages, hides the scene, glides the bottle home and hands it
 * to BottleController. Refinding the target restores the start-up poses captured in onStart and
 * replays the scene. hasInit covers a lost event that arrives before onStart has run.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

// 小妖控制器
public class SyviraFairyController : ContentController
{
    public GameObject fairyObj;
    public GameObject bottleObj;
    private Animator fairyAnim;
    public GameObject environmentObj;
    private BottleController bottleController;
    public GameObject bottleUpEffectObj;

    private Vector3 initFairyObjPos;
    private Vector3 initBottleObjPos;
    private Vector3 initBottleObjAngle;

    private AudioSource audioSource;
    private FairyController fairyController;

    private Tween bottleSpinTween, bottleMoveTween, bottleRiseTween, fairyRiseTween, bottleReturnTween;

    private bool hasInit;
    private bool isSharePanelShown;

    public override void onAwake()
    {
        base.onAwake();
        keepAliveWhenLost = true; // 保持识别丢失后的显示
    }

    public override void onStart()
    {
        base.onStart();

        initFairyObjPos = fairyObj.transform.localPosition;
        initBottleObjPos = bottleObj.transform.localPosition;
        initBottleObjAngle = bottleObj.transform.localEulerAngles;

        // Particles are scaled by this object's world x scale. FindObjectsOfType searches the
        // whole scene, so every active ParticleScaler is set, not only those under this object.
        float scale = transform.lossyScale.x;

        ParticleScaler[] scalerList = FindObjectsOfType<ParticleScaler>();
        BoxLog.debug("ParticleScaler  " + scalerList.Length);
        foreach (var item in scalerList)
        {
            item.SetParticleScale(scale);
        }

        fairyAnim = GetComponentInChildren<Animator>();
        bottleController = GetComponentInChildren<BottleController>();
        audioSource = GetComponentInChildren<AudioSource>();
        fairyController = GetComponentInChildren<FairyController>();

        fairyObj.SetActive(false);

        // Delayed by 0.5 s; onTargetLost cancels it if the target is lost before then.
        Invoke("startAnimation", 0.5f);

        JJManager<SysConfigManager>.Instance.RegisterUIOnSharePanelShown((isShown) =>
        {
            OnSharePanelShown(isShown);
        });

        hasInit = true;
    }

    public override void onDestroy()
    {
        base.onDestroy();
        JJManager<SysConfigManager>.Instance.UnRegisterUIOnSharePanelShown();
    }

    public override void onTargetRefound()
    {
        base.onTargetRefound();

        BoxLog.debug("onTargetRefound。" + TargetParentObj);

        // The bottle's own controller is switched off while the scripted scene plays and back on
        // when the target is lost.
        bottleController.SetBottleControllerEnable(false);

        reset();
        // Replays at once, without the 0.5 s delay used on first start.
        startAnimation();

        if (!isSharePanelShown)
        {
            audioSource.Play();
        }
    }

    public override void onTargetClose()
    {
        base.onTargetClose();
    }

    public override void onTargetLost()
    {
        // Vuforia初始化之前会收到onTargetLost
        if (!hasInit)
        {
            // Polls every 0.2 s until onStart has run, then repeats this handler, so the lost
            // state is still applied once start-up is complete.
            StartCoroutine(waitAppInit());
            return;
        }
        
        base.onTargetLost(false);

        // Cancels the pending fly-off so it cannot start while the scene is hidden.
        if (IsInvoking("DelayCall"))
        {
            CancelInvoke("DelayCall");
        }

        if (bottleRiseTween != null)
        {
            bottleRiseTween.Kill();
        }
        if (bottleSpinTween != null)
        {
            bottleSpinTween.Kill();
        }
        if (bottleMoveTween != null)
        {
            bottleMoveTween.Kill();
        }
        if (fairyRiseTween != null)
        {
            fairyRiseTween.Kill();
        }
        if (IsInvoking("startAnimation"))
        {
            CancelInvoke("startAnimation");
        }

        fairyObj.SetActive(false);
        environmentObj.SetActive(false);
        bottleUpEffectObj.SetActive(false);

        // The bottle glides back to its local origin over 1.2 s; reset() kills it on a refound.
        bottleReturnTween = bottleObj.transform.DOLocalMove(Vector3.zero, 1.2f);

        bottleController.SetBottleControllerEnable(true);

        audioSource.Stop();

        fairyController.HideEffect2();
    }

    IEnumerator waitAppInit()
    {
        while (!hasInit)
        {
            yield return new WaitForSeconds(0.2f);
        }
        onTargetLost();
    }

    private void startAnimation()
    {
        fairyObj.SetActive(true);
        // The fairy reaches local z 0.34 after 2 s at constant speed, then triggers its show
        // animation.
        fairyObj.transform.DOLocalMoveZ(0.34f, 2f)
            .SetEase(Ease.Linear)
            .OnComplete(() =>
            {
                fairyAnim.SetTrigger("ToShow");
            });

        // The fly-off is scheduled 15 s after the glide begins, which is 13 s after it ends.
        Invoke("DelayCall", 15f);
    }

    private void DelayCall()
    {
        bottleUpEffectObj.SetActive(true);
        fairyAnim.SetTrigger("FlyAway");
        // The fairy climbs to local y 2.4 over 5 s while the bottle sequence below runs alongside.
        fairyRiseTween = fairyObj.transform.DOLocalMoveY(2.4f, 5f)
            .SetEase(Ease.Linear);

        // The bottle rises for 2 s, spins 361° for 2 s, then moves to z -0.5 for 2 s after a 1 s
        // delay, about 7 s in all. Each stage, like the fairy's rise, is stored so onTargetLost can
        // kill it.
        bottleRiseTween = bottleObj.transform.DOLocalMoveY(0.2f, 2f)
            .OnComplete(() =>
            {
                bottleSpinTween = bottleObj.transform.DOLocalRotate(new Vector3(0, -361f, 0), 2f, RotateMode.FastBeyond360).OnComplete(() =>
                {
                    bottleMoveTween = bottleObj.transform.DOLocalMoveZ(-0.5f, 2f)
                    .SetDelay(1f);
                });
            });
    }

    private void reset()
    {
        // Kills the glide-home tween from onTargetLost so it cannot pull the bottle away from the
        // restored pose.
        if (bottleReturnTween != null)
        {
            bottleReturnTween.Kill();
        }
        fairyObj.SetActive(true);
        environmentObj.SetActive(true);

        fairyObj.transform.localPosition = initFairyObjPos;
        bottleObj.transform.localPosition = initBottleObjPos;
        bottleObj.transform.localEulerAngles = initBottleObjAngle;
    }

    private void OnSharePanelShown(bool isShown)
    {
        isSharePanelShown = isShown;

        // 弹出分享框后暂停饮酒声音，隐藏后恢复声音
        if (isSharePanelShown)
        {
            audioSource.Pause();
        }
        else
        {
            // environmentObj is inactive after the target is lost, so audio stays off in that
            // case. Play restarts the clip from its beginning.
            if (environmentObj.activeSelf)
            {
                audioSource.Play();
            }
        }
    }
}
