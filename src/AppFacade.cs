/*
 * Lazily created facade whose constructor routes five top-bar notification names to
 * UIAppContentCommand.
 */
using PureMVC.Patterns;

/// <summary>
/// The app's PureMVC facade. The top bar's notifications go to UIAppContentCommand.
/// </summary>
public class AppFacade : Facade
{
    private static AppFacade instance;

    public static AppFacade Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new AppFacade();
            }
            return instance;
        }
    }

    /// <summary>
    /// Private, so Instance is the only way in and the commands are registered once.
    /// </summary>
    private AppFacade()
    {
        RegisterCommand("CMD_UI_TOPBAR_CLOSE_APP", typeof(UIAppContentCommand));
        RegisterCommand("CMD_UI_TOPBAR_SWITCH_CAMERA", typeof(UIAppContentCommand));
        RegisterCommand("CMD_UI_TOPBAR_COMPANY_CLICK", typeof(UIAppContentCommand));
        RegisterCommand("CMD_UI_TOPBAR_LIKE_CLICK", typeof(UIAppContentCommand));
        RegisterCommand("CMD_UI_TOPBAR_COMMENT_CLICK", typeof(UIAppContentCommand));
    }
}
