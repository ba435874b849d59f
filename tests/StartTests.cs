/*
 * Scene tests that call the loaded scene's components directly and advance simulated time with
 * Host, then check camera wiring, light and animator state, coroutine timing, slider drag events,
 * plane scaling and printed output.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class StartTests : SceneTest
{
    [Fact]
    public void MyCameraGivesItsCanvasTheMainCamera()
    {
        Assert.Same(Scene.Find("ARCamera").GetComponent<Camera>(), Scene.Find("Canvas").GetComponent<Canvas>().worldCamera);
    }

    [Fact]
    public void EggtextStopsTheAnimatorAndDimsTheLight()
    {
        Scene.Find("Egg").GetComponent<eggtext>().setvalue();
        var light = Scene.Find("Directional Light").GetComponent<Light>();
        Assert.True(Scene.Find("Egg").GetComponent<Animator>().stopped);
        // Comparing a tuple checks both light values in one assertion.
        Assert.Equal((0.5f, 0.5f), (light.intensity, light.bounceIntensity));
    }

    [Fact]
    public void YieldAndCallbackWaitsForTheSecondsAndForANestedRoutine()
    {
        var co = Scene.Find("MyCoroutine").GetComponent<MyCoroutine>();
        int calls = 0;
        co.YieldAndCallback(new WaitForSeconds(1f), () => calls++);
        // After 0.9 seconds the one-second wait has not ended, and the added 0.2 seconds push it
        // past.
        Host.Run(0.9f);
        Assert.Equal(0, calls);
        Host.Run(0.2f);
        Assert.Equal(1, calls);

        bool finished = false;
        IEnumerator nested()
        {
            yield return null;
            yield return new WaitForSeconds(0.5f);
            finished = true;
        }
        // The callback adds 1 only if the nested routine has finished, and 100 otherwise, so a
        // callback that fires early shows up in the count.
        co.YieldAndCallback(nested(), () => calls += finished ? 1 : 100);
        // The nested routine needs one frame plus half a second, so 0.3 seconds is too early and
        // 0.8 seconds in total is enough.
        Host.Run(0.3f);
        Assert.Equal(1, calls);
        Host.Run(0.5f);
        Assert.Equal(2, calls);
    }

    [Fact]
    public void SliderExtSendsTheDragStatesInOrderOncePerListener()
    {
        var slider = Scene.Find("Slider").GetComponent<SliderExt>();
        var seen = new List<int>();
        SliderExt.SliderState.onSliderDragStateAction listener = s => seen.Add(s);
        SliderExt.SliderState.onSliderDragStateAction removed = s => seen.Add(-s);
        slider.onSliderStateChanged.AddListener(listener);
        // The listener is added twice and the second one is removed, yet each state must appear
        // once and no negative values may appear.
        slider.onSliderStateChanged.AddListener(listener);
        slider.onSliderStateChanged.AddListener(removed);
        slider.onSliderStateChanged.RemoveListener(removed);
        var e = new UnityEngine.EventSystems.PointerEventData { delta = new Vector2(20, 0) };
        slider.OnBeginDrag(e);
        slider.OnDrag(e);
        slider.OnDrag(e);
        slider.OnEndDrag(e);
        Assert.Equal(new[] { SliderExt.START_DRAG, SliderExt.DRAGGING, SliderExt.DRAGGING, SliderExt.END_DRAG }, seen);
        // Two drags with an x delta of 20 must leave the value at 0.4, to three decimal places.
        Assert.Equal(0.4f, slider.value, 3);
    }

    [Fact]
    public void VidoeBackgroundTakesThePlaneScaleAfterOneAndAHalfSeconds()
    {
        var plane = Scene.Find("ARCamera/BackgroundPlane").transform;
        Host.Run(1f);
        plane.localScale = new Vector3(2, 1, 3);
        Host.Step();
        Assert.Equal(new Vector3(2, 1, 3), plane.localScale);
        Host.Run(0.6f);
        // Past 1.5 seconds, a new scale is overwritten on the next step by the earlier one.
        plane.localScale = Vector3.one;
        Host.Step();
        Assert.Equal(new Vector3(2, 1, 3), plane.localScale);
    }

    [Fact]
    public void IOSVideoBackgroudBringsACameraAndTheStackTestPrintsFromTheTop()
    {
        Assert.NotNull(Scene.Find("IOSCamera").GetComponent<Camera>());
        // Removing carriage returns lets output with either line ending match.
        Assert.Contains("wangwu\nlisi\nzhangsan\n", output.ToString().Replace("\r", ""));
    }
}
