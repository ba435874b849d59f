using System.IO;

/// <summary>
/// A request body: written to, then read by the request from its start.
/// </summary>
public class UploadStream : MemoryStream
{
    private long readPosition;

    public override int Read(byte[] buffer, int offset, int count)
    {
        long writePosition = Position;
        Position = readPosition;
        int read = base.Read(buffer, offset, count);
        readPosition = Position;
        Position = writePosition;
        return read;
    }
}
