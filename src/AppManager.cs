/*
 * OnBackPressed runs the listeners of UIController's goback button.
 */
using UnityEngine;

public class AppManager : MonoBehaviour
{
    // 与相机界面的返回按钮相同
    public void OnBackPressed()
    {
        UIController.Instance.gobackButton.onClick.Invoke();
    }
}
