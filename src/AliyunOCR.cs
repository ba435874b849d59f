/*
 * Sends a base64 JPEG as JSON to the OCR endpoint at url in a BestHTTP POST. On success it parses
 * the nested reply, stops the business card scan and hands the card fields to UIController;
 * failures are only logged.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

public partial class AliyunOCR : MonoBehaviour
{
    private void uploadImage(string imageData)
    {
        var bodyData = JsonConvert.SerializeObject(new                
            {
                inputs = new[]
                {
                    new
                    {
                        image = new
                        {
                            dataType = 50,//输入数据的类型，50(BASE64_STRING)
                            dataValue = String.Concat("data:image/jpg;base64,", imageData),//发送base64字符串时需要"data:image/jpg;base64,"开头
                        }
                    }
                }
            }
        );
        Debug.Log(url);

        // The callback runs when the request completes, and a "?" is appended to url before the
        // Uri is built.
        var request = new BestHTTP.HTTPRequest(new Uri(url + "?"), BestHTTP.HTTPMethods.Post, (originalRequest, response) =>
        {
            if (response.IsSuccess)
            {
                string result = response.DataAsText;
                Debug.Log(result);

                AliyunOCRResultData resultData =
                    JsonConvert.DeserializeObject<AliyunOCRResultData>(result);

                StopBusinessCardScan();
                // dataValue is itself a JSON string, so it is deserialized a second time; only the
                // first output is read, and an empty outputs array would throw here.
                UIController.Instance.SetCardInfo(JsonConvert.DeserializeObject<AliyunOCRDataValue>(resultData.outputs[0].outputValue.dataValue));
            }
            else
            {
                Debug.Log(response.Message);
            }
        });
        request.SetHeader("Content-Type", "application/json; charset=UTF-8");
        request.SetHeader("Authorization", "APPCODE <your-appcode>");
        // The body is UTF-8 encoded to match the charset in the Content-Type header.
        var postBytes = System.Text.Encoding.UTF8.GetBytes(bodyData);
        var uploadStream = new UploadStream();
        uploadStream.Write(postBytes, 0, postBytes.Length);
        request.UploadStream = uploadStream;
        request.Send();
    }

}
