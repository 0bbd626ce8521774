/*
 * Converts strings to Base64 GZip text and back in two formats that cannot be mixed. Text written
 * by Compress carries a 4-byte prefix and must be read by Decompress, while text from CompressGZip
 * is read by DecompressGZip.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace JW_Scheduler.Models
{
    /// <summary>
    /// Compresses strings to Base64 text and back.
    /// CompressGZip / DecompressGZip: UTF-8 text, GZip, Base64 (the current format).
    /// Compress / Decompress: the older format, the same with the length of the uncompressed UTF-8 text
    /// written as a 4-byte little-endian prefix before the GZip data.
    /// </summary>
    public static class StringCompressor
    {
        public static string CompressGZip(string text)
        {
            // A null input is treated as "", so null and empty text compress alike.
            byte[] buffer = Encoding.UTF8.GetBytes(text ?? "");
            using (var memoryStream = new MemoryStream())
            {
                // leaveOpen is true so memoryStream stays usable after the GZip stream is
                // disposed. That disposal at the end of the inner block flushes the final GZip
                // data, which is why ToArray is called only afterwards.
                using (var gZipStream = new GZipStream(memoryStream, CompressionLevel.Optimal, true))
                {
                    gZipStream.Write(buffer, 0, buffer.Length);
                }
                return Convert.ToBase64String(memoryStream.ToArray());
            }
        }

        public static string DecompressGZip(string compressedText)
        {
            // Input that is not valid Base64 makes Convert.FromBase64String throw a
            // FormatException; no error is caught here.
            byte[] gZipBuffer = Convert.FromBase64String(compressedText);
            using (var inputStream = new MemoryStream(gZipBuffer))
            using (var gZipStream = new GZipStream(inputStream, CompressionMode.Decompress))
            using (var outputStream = new MemoryStream())
            {
                gZipStream.CopyTo(outputStream);
                return Encoding.UTF8.GetString(outputStream.ToArray());
            }
        }

        public static string Compress(string text)
        {
            byte[] buffer = Encoding.UTF8.GetBytes(text ?? "");
            byte[] compressedData;
            using (var memoryStream = new MemoryStream())
            {
                using (var gZipStream = new GZipStream(memoryStream, CompressionMode.Compress, true))
                {
                    gZipStream.Write(buffer, 0, buffer.Length);
                }
                compressedData = memoryStream.ToArray();
            }

            // Four extra bytes are reserved at the front for the length prefix.
            byte[] gZipBuffer = new byte[compressedData.Length + 4];
            Buffer.BlockCopy(compressedData, 0, gZipBuffer, 4, compressedData.Length);
            // The prefix is the UTF-8 byte count, not the character count: "é" gives 2.
            // BitConverter writes it in the machine's byte order, which is little-endian on the
            // usual platforms.
            Buffer.BlockCopy(BitConverter.GetBytes(buffer.Length), 0, gZipBuffer, 0, 4);
            return Convert.ToBase64String(gZipBuffer);
        }

        public static string Decompress(string compressedText)
        {
            byte[] gZipBuffer = Convert.FromBase64String(compressedText);
            // The stored length is used only as the output stream's starting capacity. Math.Max
            // keeps a corrupt negative prefix from throwing on that constructor.
            int dataLength = BitConverter.ToInt32(gZipBuffer, 0);
            // The stream starts after the 4-byte prefix so that GZip sees only its own data.
            using (var inputStream = new MemoryStream(gZipBuffer, 4, gZipBuffer.Length - 4))
            using (var gZipStream = new GZipStream(inputStream, CompressionMode.Decompress))
            using (var outputStream = new MemoryStream(Math.Max(dataLength, 0)))
            {
                gZipStream.CopyTo(outputStream);
                return Encoding.UTF8.GetString(outputStream.ToArray());
            }
        }
    }
}
