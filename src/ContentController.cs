using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the AR contents. The tracker calls onTargetFound, onTargetLost, onTargetRefound and
/// onTargetClose; the engine's Awake, Start and OnDestroy run onAwake, onStart and onDestroy.
/// </summary>
public class ContentController : MonoBehaviour
{
    // 识别丢失后是否保持显示
    public bool keepAliveWhenLost;
    // 内容的资源列表
    public List<ResourceDataContentInfo> contents = new List<ResourceDataContentInfo>();
    // 内容所在的识别图
    public GameObject TargetParentObj;

    void Awake()
    {
        TargetParentObj = transform.parent.gameObject;
        onAwake();
    }

    void Start()
    {
        onStart();
    }

    void OnDestroy()
    {
        onDestroy();
    }

    public virtual void onAwake() { }

    public virtual void onStart() { }

    public virtual void onDestroy() { }

    public virtual void onTargetFound()
    {
        gameObject.SetActive(true);
    }

    public virtual void onTargetRefound()
    {
        gameObject.SetActive(true);
    }

    public virtual void onTargetLost()
    {
        onTargetLost(!keepAliveWhenLost);
    }

    public virtual void onTargetLost(bool isHidden)
    {
        if (isHidden)
        {
            gameObject.SetActive(false);
        }
    }

    public virtual void onTargetClose()
    {
        Destroy(gameObject);
    }
}
