using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The business-card scan: a screenshot every couple of seconds goes to the OCR service, until a reply
/// succeeds or the scan type changes.
/// </summary>
public partial class AliyunOCR : MonoBehaviour
{
    private const float SCAN_INTERVAL = 2f;

    private string url = "http://ocr.example/ocr/businesscard";
    private bool isScanning;

    public void StartBusinessCardScan()
    {
        StopAllCoroutines();
        isScanning = true;
        StartCoroutine(scan());
    }

    public void StopBusinessCardScan()
    {
        isScanning = false;
        StopAllCoroutines();
    }

    private IEnumerator scan()
    {
        while (isScanning)
        {
            yield return new WaitForSeconds(SCAN_INTERVAL);
            JJTools.CaptureScreen((texture) => {
                if (isScanning)
                {
                    uploadImage(Convert.ToBase64String(texture.EncodeToJPG()));
                }
            }, false);
        }
    }
}
