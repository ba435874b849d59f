// Stand-ins for the engine plug-ins that src/ names: Vuforia (camera device and video background), AVPro Video
// (MediaPlayer), XLua (LuaCallCSharp), PureMVC (facade, commands, notifications) and FingerGestures (gesture types).
using System;
using System.Collections.Generic;
using PureMVC.Interfaces;
using UnityEngine;

namespace Vuforia
{
    public class VideoBackgroundAbstractBehaviour : MonoBehaviour { }

    /// <summary>The phone's camera: which one is on. It starts on the back camera.</summary>
    public class CameraDevice
    {
        public enum CameraDirection { CAMERA_DEFAULT, CAMERA_BACK, CAMERA_FRONT }

        public static CameraDevice Instance { get; internal set; } = new CameraDevice();
        CameraDirection direction = CameraDirection.CAMERA_BACK;
        bool running = true;

        public CameraDirection GetCameraDirection() => direction;
        public bool Stop() => !(running = false);
        public bool Init(CameraDirection cameraDirection) => !running && (direction = cameraDirection) == cameraDirection;
        public bool Start() => running = true;
    }
}

namespace RenderHeads.Media.AVProVideo
{
    public class MediaPlayer : MonoBehaviour
    {
        public enum FileLocation { AbsolutePathOrURL, RelativeToStreamingAssetsFolder }

        public FileLocation m_VideoLocation = FileLocation.RelativeToStreamingAssetsFolder;
        public string m_VideoPath;
    }
}

namespace XLua
{
    [AttributeUsage(AttributeTargets.All)]
    public class LuaCallCSharpAttribute : Attribute { }
}

namespace PureMVC.Interfaces
{
    public interface INotification
    {
        string Name { get; }
    }

    public interface ICommand
    {
        void Execute(INotification notification);
    }
}

namespace PureMVC.Patterns
{
    public class Notification : INotification
    {
        public Notification(string name) { Name = name; }
        public string Name { get; }
    }

    public class SimpleCommand : ICommand
    {
        public virtual void Execute(INotification notification) { }
    }

    /// <summary>Maps notification names to command types; each notification runs a new command.</summary>
    public class Facade
    {
        readonly Dictionary<string, Type> commands = new Dictionary<string, Type>();

        public void RegisterCommand(string notificationName, Type commandType) => commands[notificationName] = commandType;

        /// <summary>
        /// Only a registered command runs here. A notification with no command does nothing. The
        /// PureMVC facade also passes each notification to registered mediators and observers.
        /// </summary>
        public void SendNotification(string notificationName)
        {
            if (commands.TryGetValue(notificationName, out var type))
                ((ICommand)Activator.CreateInstance(type)).Execute(new Notification(notificationName));
        }
    }
}

public class Gesture
{
    public GameObject Selection;
}

public class TapGesture : Gesture { }

public class DragGesture : Gesture
{
    public Vector2 DeltaMove;
}

public class PinchGesture : Gesture
{
    public float Delta;
}

public class TwoFingersPanGesture : Gesture
{
    public Vector2 DeltaMove;
}
