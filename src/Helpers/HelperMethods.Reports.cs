using JW_Scheduler.Models;
using System.Globalization;
using System.Linq;

namespace JW_Scheduler.Helpers
{
    public static partial class HelperMethods
    {
        /// <summary>
        /// The months a report covers, as printed under its title: "MMMM yyyy" for one month, otherwise
        /// "MMMM yyyy - MMMM yyyy", with month names in the given culture.
        /// </summary>
        public static string GetMonthRangeString(Month startMonth, Month endMonth, CultureInfo cultureInfo)
        {
            // Both ends are formatted the same way, so a range whose ends fall in the same month
            // and year prints once, e.g. "March 2024" rather than "March 2024 - March 2024".
            string start = startMonth.Date.ToString("MMMM yyyy", cultureInfo);
            string end = endMonth.Date.ToString("MMMM yyyy", cultureInfo);

            if (start == end)
            {
                return start;
            }

            return start + " - " + end;
        }

        /// <summary>
        /// The pages of a report, rendered as images, one below the other in one image: a PNG file holds one image, so a
        /// report of several pages saved as an image keeps all its pages. The page images are disposed.
        /// </summary>
        public static System.Drawing.Image CombinePageImages(System.Drawing.Image[] pages)
        {
            // pages must hold at least one image, since Max throws on an empty sequence. The
            // canvas is as wide as the widest page and as tall as all pages stacked.
            int width = pages.Max(x => x.Width);
            int height = pages.Sum(x => x.Height);
            System.Drawing.Bitmap combined = new System.Drawing.Bitmap(width, height);
            using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(combined))
            {
                // A new Bitmap starts transparent, so this fill leaves white to the right of any
                // page narrower than the widest.
                graphics.Clear(System.Drawing.Color.White);
                int y = 0;
                foreach (System.Drawing.Image page in pages)
                {
                    graphics.DrawImage(page, 0, y, page.Width, page.Height);
                    y += page.Height;
                    // Each page is disposed once drawn, so the caller's array holds disposed
                    // images after this call.
                    page.Dispose();
                }
            }
            return combined;
        }
    }
}
