/*
 * Keeps one listener list per gesture kind. The OnTap, OnDrag, OnPinch and OnTwoFingerDrag methods
 * are reached by SendMessage and hand the gesture to each listener of that kind in registration
 * order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands the gestures that FingerGestures sends to this object (OnTap, OnDrag, OnPinch,
/// OnTwoFingerDrag) to the registered listeners.
/// </summary>
public class GestureManager : MonoBehaviour
{
    /// <summary>
    /// No method removes listeners, and one registered twice is called twice.
    /// </summary>
    private List<Action<TapGesture>> clickListeners = new List<Action<TapGesture>>();
    private List<Action<DragGesture>> dragListeners = new List<Action<DragGesture>>();
    private List<Action<PinchGesture>> pinchListeners = new List<Action<PinchGesture>>();
    private List<Action<TwoFingersPanGesture>> panListeners = new List<Action<TwoFingersPanGesture>>();

    public void RegisterClickListener(Action<TapGesture> listener)
    {
        clickListeners.Add(listener);
    }

    public void RegisterDragListener(Action<DragGesture> listener)
    {
        dragListeners.Add(listener);
    }

    public void RegisterPinchListener(Action<PinchGesture> listener)
    {
        pinchListeners.Add(listener);
    }

    public void RegisterTwoFingersPanListener(Action<TwoFingersPanGesture> listener)
    {
        panListeners.Add(listener);
    }

    void OnTap(TapGesture gesture)
    {
        dispatch(clickListeners, gesture);
    }

    void OnDrag(DragGesture gesture)
    {
        dispatch(dragListeners, gesture);
    }

    void OnPinch(PinchGesture gesture)
    {
        dispatch(pinchListeners, gesture);
    }

    void OnTwoFingerDrag(TwoFingersPanGesture gesture)
    {
        dispatch(panListeners, gesture);
    }

    // A copy, so a listener may register another while they are called
    private void dispatch<T>(List<Action<T>> listeners, T gesture)
    {
        foreach (Action<T> listener in listeners.ToArray())
        {
            // A listener that throws stops the ones after it.
            listener(gesture);
        }
    }
}
