using System.Text;

// This class is used to convert Byte arrays into a readable utf8 string
// So that we can read returned player names from Photon
public static class Utf8Helper
{
    public static string BytesToUtf8String(byte[] bytes)
    {
        if (bytes == null)
            return string.Empty;
        // Trailing NULs are stripped so names read from fixed-size padded buffers compare equal to
        // plain strings.
        return Encoding.UTF8.GetString(bytes).TrimEnd(new[] { '\0' });
    }
    public static byte[] StringToUtf8Bytes(string str)
    {
        if (str == null)
            return new byte[0];
        return Encoding.UTF8.GetBytes(str);
    }
}
