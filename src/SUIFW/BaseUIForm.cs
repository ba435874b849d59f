using System;
using UnityEngine;
using UnityEngine.UI;

namespace SUIFW
{
    /// <summary>
    /// Base of the UI forms: its UI type, Init when the form wakes, button events by child name or path.
    /// </summary>
    public class BaseUIForm : MonoBehaviour
    {
        private UIType _CurrentUIType = new UIType();

        public UIType CurrentUIType
        {
            get { return _CurrentUIType; }
            set { _CurrentUIType = value; }
        }

        void Awake()
        {
            Init();
        }

        public virtual void Init()
        {
        }

        // 按钮点击时把按钮对象交给处理方法
        protected void RegisterButtonObjectEvent(string buttonName, Action<GameObject> delHandle)
        {
            GameObject goButton = UnityHelper.FindTheChildNode(this.gameObject, buttonName).gameObject;
            goButton.GetComponent<Button>().onClick.AddListener(() => delHandle(goButton));
        }

        public virtual void CloseUIForm()
        {
            this.gameObject.SetActive(false);
        }
    }
}
