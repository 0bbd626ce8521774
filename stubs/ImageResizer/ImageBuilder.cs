// Stand-in for the ImageResizer package (not served by any registry): decodes an image from a file
// or stream and re-encodes it, through System.Drawing, in the format and JPEG quality asked for,
// writing to a file or stream. System.Drawing runs on Windows only.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace ImageResizer
{
    public class ImageBuilder
    {
        public static ImageBuilder Current { get; } = new ImageBuilder();

        /// <summary>source: a file path or a readable Stream; dest: a file path or a writable Stream.</summary>
        public void Build(object source, object dest, ResizeSettings settings)
        {
            settings ??= new ResizeSettings();

            // Read the whole source first, so that dest may be the same file.
            byte[] sourceBytes = source switch
            {
                string path => File.ReadAllBytes(path),
                Stream stream => ReadAll(stream),
                _ => throw new ArgumentException("Source must be a file path or a Stream.", nameof(source))
            };

            using var input = new MemoryStream(sourceBytes);
            using var image = Image.FromStream(input);
            ImageFormat format = GetFormat(settings.Format) ?? image.RawFormat;

            using var output = new MemoryStream();
            if (format.Guid == ImageFormat.Jpeg.Guid)
            {
                // JPEG has no transparency: flatten onto white, as 24-bit colour.
                using var flat = new Bitmap(image.Width, image.Height, PixelFormat.Format24bppRgb);
                flat.SetResolution(image.HorizontalResolution, image.VerticalResolution);
                using (var graphics = Graphics.FromImage(flat))
                {
                    graphics.Clear(Color.White);
                    graphics.DrawImage(image, 0, 0, image.Width, image.Height);
                }

                ImageCodecInfo codec = ImageCodecInfo.GetImageEncoders().First(c => c.FormatID == ImageFormat.Jpeg.Guid);
                using var parameters = new EncoderParameters(1);
                parameters.Param[0] = new EncoderParameter(Encoder.Quality, (long)Math.Clamp(settings.Quality, 0, 100));
                flat.Save(output, codec, parameters);
            }
            else
            {
                image.Save(output, format);
            }

            switch (dest)
            {
                case string path:
                    File.WriteAllBytes(path, output.ToArray());
                    break;
                case Stream stream:
                    output.Position = 0;
                    output.CopyTo(stream);
                    break;
                default:
                    throw new ArgumentException("Destination must be a file path or a Stream.", nameof(dest));
            }
        }

        private static byte[] ReadAll(Stream stream)
        {
            using var copy = new MemoryStream();
            stream.CopyTo(copy);
            return copy.ToArray();
        }

        private static ImageFormat GetFormat(string format)
        {
            switch (format?.Trim().TrimStart('.').ToLowerInvariant())
            {
                case null:
                case "":
                    return null;
                case "jpg":
                case "jpeg":
                    return ImageFormat.Jpeg;
                case "png":
                    return ImageFormat.Png;
                case "gif":
                    return ImageFormat.Gif;
                case "bmp":
                    return ImageFormat.Bmp;
                case "tif":
                case "tiff":
                    return ImageFormat.Tiff;
                default:
                    throw new ArgumentException("Unsupported image format: " + format, nameof(format));
            }
        }
    }
}
