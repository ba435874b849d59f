global using BoxLog = BELVORIA.BoxLog;

namespace BELVORIA
{
    /// <summary>
    /// The app's log. The global name BoxLog is this same class.
    /// </summary>
    public static class BoxLog
    {
        public static void debug(string message)
        {
            UnityEngine.Debug.Log(message);
        }
    }
}
