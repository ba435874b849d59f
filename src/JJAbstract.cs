using UnityEngine;

/// <summary>
/// Base of the app's service components; Instance is the one in the scene.
/// </summary>
public abstract class JJAbstract<T> : MonoBehaviour where T : JJAbstract<T>
{
    // 请求成功
    public const int WWW_SUCCESS = 0;

    public static T Instance
    {
        get { return JJManager<T>.Instance; }
    }
}
