/*
 * Decompresses NetClient message bodies. Each body is one raw Deflate stream (RFC 1951, no zlib
 * header), compressed on its own (System.IO.Compression.DeflateStream), so nothing carries over
 * between messages and reset() has no state to clear. The server compresses the same way.
 */
using System.IO;
using System.IO.Compression;

public class Compress
{
    public void reset()
    {
    }

    /// <summary>
    /// Inflates src[0, srcLen) into dst and returns the byte count; 0 or less drops the message.
    /// </summary>
    public int decompress(byte[] src, int srcLen, byte[] dst)
    {
        try
        {
            using (DeflateStream stream = new DeflateStream(new MemoryStream(src, 0, srcLen), CompressionMode.Decompress))
            {
                int total = 0;
                int n;
                while (total < dst.Length && (n = stream.Read(dst, total, dst.Length - total)) > 0)
                {
                    total += n;
                }
                return total;
            }
        }
        catch (InvalidDataException)
        {
            return -1;
        }
    }
}
