/*
 * Plain settings record for a UI window: its type, show mode, transparency, and a stack-clearing
 * flag.
 */
namespace SUIFW
{
    public class UIType  //UI信息（属性）类
    {
        // 是否清空“栈集合”中的数据
        public bool IsClearStack;


        // UI窗体类型
        public UIFormType UIForms_Type;

        // UI窗体显示类型
        public UIFormShowMode UIForms_ShowMode;

        // UI窗体透明度类型
        public UIFormLucenyType UIForm_LucencyType;
    }
}
