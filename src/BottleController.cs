using UnityEngine;

/// <summary>
/// While enabled, a drag turns the bottle around its up axis.
/// </summary>
public class BottleController : MonoBehaviour
{
    private const float ROTATE_SPEED = 0.3f;
    private bool isControllerEnable;

    void Start()
    {
        JJManager<GestureManager>.Instance.RegisterDragListener(onDrag);
    }

    public void SetBottleControllerEnable(bool isEnable)
    {
        isControllerEnable = isEnable;
    }

    private void onDrag(DragGesture gesture)
    {
        if (isControllerEnable)
        {
            transform.Rotate(new Vector3(0, -gesture.DeltaMove.x * ROTATE_SPEED, 0));
        }
    }
}
