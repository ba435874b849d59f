/*
 * Extends the UI Slider to report drag phases to subscribers. Begin, each drag step and end are
 * sent through SliderState as the int constants above. SliderState is a plain listener list that
 * ignores duplicate delegates and calls listeners in the order they were added.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


/// <summary>
/// 扩展进度条的拖动方式
/// </summary>
public class SliderExt : Slider, IBeginDragHandler, IEndDragHandler
{
    public const int NOT_DRAG = 0; //停止拖动进度条
    public const int START_DRAG = 1; //开始拖动
    public const int DRAGGING = 2; //正在拖动
    public const int END_DRAG = 3; //拖动结束

    public SliderState onSliderStateChanged = new SliderState(); //进度条滑块状态

    private bool isDragging;

    public class SliderState
    {
        public delegate void onSliderDragStateAction(int dragState);

        public List<onSliderDragStateAction> callList = new List<onSliderDragStateAction>();

        public void SetDragState(int state)
        {
            foreach (var call in callList)
            {
                call(state);
            }
        }

        public void AddListener(onSliderDragStateAction call)
        {
            // Delegates compare by target and method, so adding the same handler twice registers
            // it only once.
            if (!callList.Contains(call))
            {
                callList.Add(call);
            }
        }

        public void RemoveListener(onSliderDragStateAction call)
        {
            if (callList.Contains(call))
            {
                callList.Remove(call);
            }
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        isDragging = true;
        onSliderStateChanged.SetDragState(START_DRAG);
    }

    public override void OnDrag(PointerEventData eventData)
    {
        // The base call keeps the slider value following the pointer, so listeners receive
        // DRAGGING after the value has already moved.
        base.OnDrag(eventData);
        isDragging = true;
        onSliderStateChanged.SetDragState(DRAGGING);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        isDragging = false;
        onSliderStateChanged.SetDragState(END_DRAG);
    }
}
