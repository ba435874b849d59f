/*
 * Exposed to Lua through XLua's LuaCallCSharp attribute. It waits on any yield value, running an
 * IEnumerator as a nested coroutine, then invokes the callback.
 */
using UnityEngine;
using System;
using System.Collections;
using XLua;

[LuaCallCSharp]
public class MyCoroutine : MonoBehaviour
{
    public void YieldAndCallback(System.Object to_yield, System.Action callback)
    {
        StartCoroutine(CoBody(to_yield, callback));
    }

    private IEnumerator CoBody(object to_yield, System.Action callback)
    {
        if (to_yield is IEnumerator)
        {
            yield return StartCoroutine(to_yield as IEnumerator);
        }
        else
        {
            yield return to_yield;
        }
        callback();
    }
}
