/*
 * Starts or stops card scanning as the scan type changes, and switches the Vuforia camera between
 * front and back.
 */
using UnityEngine;
using Vuforia;

/// <summary>
/// Scan type (0 code, 1 AR, 2 card) and the phone's camera.
/// </summary>
public class ARScanManager : MonoBehaviour
{
    public void SetARScanType(int type)
    {
        BoxLog.debug("SetARScanType " + type);
        // 名片模式开始扫描名片，其他模式停止
        if (type == 2)
        {
            // Type 2 starts the card scan; every other type stops it.
            JJManager<AliyunOCR>.Instance.StartBusinessCardScan();
        }
        else
        {
            JJManager<AliyunOCR>.Instance.StopBusinessCardScan();
        }
    }

    public void SwitchCamera()
    {
        // The front camera goes to back, and any other direction goes to front.
        if (CameraDevice.Instance.GetCameraDirection() == CameraDevice.CameraDirection.CAMERA_FRONT)
        {
            switchTo(CameraDevice.CameraDirection.CAMERA_BACK);
        }
        else
        {
            switchTo(CameraDevice.CameraDirection.CAMERA_FRONT);
        }
    }

    public void SwitchToBackCamera()
    {
        // Leaves the camera running when it already faces back.
        if (CameraDevice.Instance.GetCameraDirection() != CameraDevice.CameraDirection.CAMERA_BACK)
        {
            switchTo(CameraDevice.CameraDirection.CAMERA_BACK);
        }
    }

    private void switchTo(CameraDevice.CameraDirection direction)
    {
        // Stops the device, initializes it with the new direction, then starts it again.
        CameraDevice.Instance.Stop();
        CameraDevice.Instance.Init(direction);
        CameraDevice.Instance.Start();
    }
}
