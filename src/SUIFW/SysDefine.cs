namespace SUIFW
{
    // UI窗体类型
    public enum UIFormType
    {
        Normal,
        Fixed,
        PopUp
    }

    // UI窗体显示类型
    public enum UIFormShowMode
    {
        Normal
    }

    // UI窗体透明度类型
    public enum UIFormLucenyType
    {
        Lucency
    }
}
