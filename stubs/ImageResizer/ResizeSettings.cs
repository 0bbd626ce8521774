// Stand-in for the ImageResizer package (not served by any registry): the settings that the
// callers pass to ImageBuilder.Build - the output format ("jpg", "png", ...) and the JPEG quality.
namespace ImageResizer
{
    public class ResizeSettings
    {
        /// <summary>Output format by extension ("jpg", "jpeg", "png", "gif", "bmp", "tif"); null or empty keeps the source format.</summary>
        public string Format { get; set; }

        /// <summary>JPEG quality, 0-100.</summary>
        public int Quality { get; set; } = 90;
    }
}
