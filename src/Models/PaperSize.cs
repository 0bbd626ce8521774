using JW_Scheduler.UI_Objects.Enums;

namespace JW_Scheduler.Models
{
    /// <summary>
    /// A paper size of the territory master map with the image size in pixels for one quality.
    /// </summary>
    public class PaperSize
    {
        public TerritoryMasterMapPaperSizes Size { get; set; }
        public TerritoryMasterMapQualityTypes Quality { get; set; }
        public int WidthPixels { get; set; }
        public int HeightPixels { get; set; }
    }
}
