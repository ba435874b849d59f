using DG.Tweening;
using BELVORIA;
using System.Collections;
using UnityEngine;
using Vuforia;

#if UNITY_IOS
using UnityEngine.VR;
#endif

/// <summary>
/// This class monitors the device's orientation setting, and adjusts the projection of
/// the Camera and the scale of the Background object for landscape mode and portrait mode. 
/// </summary>
[RequireComponent(typeof(Camera))]
public class VidoeBackground : VideoBackgroundAbstractBehaviour
{
    #region PRIVATE_MEMBER_VARIABLES

    private bool mFlipped = false;
    private CameraDevice.CameraDirection direction;
    #endregion // PRIVATE_MEMBER_VARIABLES
    #region MONOBEHAVIOUR_METHODS

    private Transform backgroundPlane;
    private Vector3 planeRearCam;
    private Vector3 planeFrontCam;
    private bool isInit;

    Matrix4x4 initPortraitMat;
    Matrix4x4 initLandscapeMat;

    bool isLandscape;

    bool mFlipVertical = true;
    bool mFlipHorizontal = true;

    bool mFirstCall = true;
    bool firstRun = true;

    void OnEnable()
    {
    }

    IEnumerator Start()
    {
        yield return new WaitForSeconds(1.5f);
        backgroundPlane = this.transform.GetChild(0).GetComponent<Transform>();
        float x = backgroundPlane.transform.localScale.x;
        float y = backgroundPlane.transform.localScale.y;
        float z = backgroundPlane.transform.localScale.z;
        planeRearCam = new Vector3(x, y, z);
        planeFrontCam = new Vector3(x, y, -z);

        initPortraitMat = GetComponent<Camera>().projectionMatrix;
        initLandscapeMat = initPortraitMat;

        float tmp = initLandscapeMat.m00;
        initLandscapeMat.m00 = initLandscapeMat.m11;
        initLandscapeMat.m11 = tmp;

        isInit = true;
    }

    void OnPreCull()
    {
        if (!isInit)
            return;

        GetComponent<Camera>().ResetProjectionMatrix();

        if (Screen.orientation == ScreenOrientation.Portrait
            || Screen.orientation == ScreenOrientation.PortraitUpsideDown)
        {
            GetComponent<Camera>().projectionMatrix = initPortraitMat;
        }
        else
        {
            GetComponent<Camera>().projectionMatrix = initLandscapeMat;
        }

        if (CameraDevice.Instance != null)
        {
            direction = CameraDevice.Instance.GetCameraDirection();
            switch (direction)
            {
                case CameraDevice.CameraDirection.CAMERA_FRONT:

                    float planeScale = Screen.height * 1.0f / Screen.width;

                    Vector3 currentPlaneScale = planeRearCam;

                    if (Screen.orientation == ScreenOrientation.Portrait
                        || Screen.orientation == ScreenOrientation.PortraitUpsideDown)
                    {
                        backgroundPlane.localScale = new Vector3(
                            currentPlaneScale.z * planeScale,
                            currentPlaneScale.y
                            , Mathf.Abs(currentPlaneScale.z) * -1
                            );

                    }
                    else
                    {
                        backgroundPlane.localScale = new Vector3(
                            -planeRearCam.x,
                            planeRearCam.y
                            , planeRearCam.z
                            );
                    }

                    break;
                case CameraDevice.CameraDirection.CAMERA_BACK:

                    backgroundPlane.localScale = planeRearCam;
                    
                    mFlipped = false;
                    mFirstCall = true;
                    break;
            }
        }
        else
        {
            BoxLog.debug("<color=cyan>CameraDevice.Instance = null</color>");
        }

    }

    /// <summary>
    /// Event OnPreRender: Called before the camera starts rendering the scene
    /// </summary>
    void OnPreRender()
    {
        // Flip the camera's culling according to video background mirroring
        if (direction == CameraDevice.CameraDirection.CAMERA_FRONT)
        {
            if ((mFlipVertical && !mFlipHorizontal) || (mFlipHorizontal && !mFlipVertical))
            {
                GL.SetRevertBackfacing(true);
            }
        }
    }

    /// <summary>
    /// Event OnPostRender: Called after the camera finished rendering the scene
    /// </summary>
    void OnPostRender()
    {
        // Reset Default Culling
        if (direction == CameraDevice.CameraDirection.CAMERA_FRONT)
        {
            if ((mFlipVertical && !mFlipHorizontal) || (mFlipHorizontal && !mFlipVertical))
            {
                GL.SetRevertBackfacing(false);
            }
        }


    }


    void OnGUI2()
    {
        if (!isInit)
            return;

        GUIStyle style = new GUIStyle();
        style.fontSize = 30;
        style.normal.textColor = Color.yellow;

        GUILayout.Label("localScale: " + backgroundPlane.localScale, style);
        GUILayout.Space(20);

        GUILayout.Label(string.Empty + Camera.main.projectionMatrix, style);
        GUILayout.Space(20);
        GUILayout.Label(string.Empty + Camera.main.fieldOfView, style);

        if (GUI.Button(new Rect(10, 250, 200, 120), "reset camera"))
        {
            GetComponent<Camera>().ResetFieldOfView();
            GetComponent<Camera>().ResetAspect();
            GetComponent<Camera>().ResetCullingMatrix();
            GetComponent<Camera>().ResetWorldToCameraMatrix();
        }


        return;
    }


    #endregion // MONOBEHAVIOUR_METHODS
}
