/// <summary>
/// The JSON the app's server sends, as the code reads it.
/// </summary>
public class ResourceDataInfo
{
    public Body body;

    public class Body
    {
        public AppInfo appInfo;
        public ProductInfo productInfo;
    }

    public class AppInfo
    {
        public int ppId;
    }

    public class ProductInfo
    {
        public int businessId;
        public string businessLogo;
        public int attentionNum;
    }
}

/// <summary>
/// One entry of a content's resource list.
/// </summary>
public class ResourceDataContentInfo
{
    public string ossUrl;
}

public class LikeDataInfo
{
    public Body body;

    public class Body
    {
        public int total;
        public bool thumbsUp;
    }
}

public class CommentInfo
{
    public Body body;

    public class Body
    {
        public int countRecord;
    }
}

/// <summary>
/// A download: status 1002 while downloading (progress 0..1), 1006 when unzipped into folderPath,
/// 1003 when it failed.
/// </summary>
public class TaskItemInfo
{
    public const int STATUS_DOWNLOADING = 1002;
    public const int STATUS_FAILED = 1003;
    public const int STATUS_UNZIPPED = 1006;

    public string url;
    public int status;
    public float progress;
    public string folderPath;
}

/// <summary>
/// The fields of a business card.
/// </summary>
public class AliyunOCRDataValue
{
    public string name;
    public string[] company;
    public string[] department;
    public string[] title;
    public string[] tel_cell;
    public string[] tel_work;
    public string[] addr;
    public string[] email;
    public bool success;
}

/// <summary>
/// The OCR reply, in the request's shape: outputs[0].outputValue.dataValue holds the card as JSON.
/// </summary>
public class AliyunOCRResultData
{
    public Output[] outputs;

    public class Output
    {
        public OutputValue outputValue;
    }

    public class OutputValue
    {
        public string dataValue;
    }
}
