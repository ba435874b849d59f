/*
 * Holds an effect object that HideEffect2 deactivates.
 */
using UnityEngine;

public class FairyController : MonoBehaviour
{
    public GameObject effect2Obj;

    public void HideEffect2()
    {
        effect2Obj.SetActive(false);
    }
}
