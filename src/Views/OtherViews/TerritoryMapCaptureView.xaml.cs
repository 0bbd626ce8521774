using JW_Scheduler.UI_Objects;
using JW_Scheduler.ViewModels.TerritoriesViewModels;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace JW_Scheduler.Views.OtherViews
{
    /// <summary>
    /// Interaction logic for TerritoryMapCaptureView.xaml
    /// Draws the boundary (MapPolygon, well-known text in meters) of the selected territory and, on Save,
    /// captures it as the territory's map: a JPG in the maps folder named ID-MapID.JPG, like a map added from a file.
    /// </summary>
    public partial class TerritoryMapCaptureView : Window
    {
        private const double MARGIN = 20;

        public TerritoryMapCaptureView()
        {
            InitializeComponent();
        }

        private TerritoriesViewModel TerritoriesViewModel => DataContext as TerritoriesViewModel;

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (TerritoriesViewModel?.SelectedTerritory == null)
            {
                return;
            }

            // every "x y" pair of the well-known text (the outer ring comes first)
            List<Point> points = Regex.Matches(TerritoriesViewModel.SelectedTerritory.MapPolygon ?? "", @"(-?\d+(?:\.\d+)?(?:[eE][-+]?\d+)?)\s+(-?\d+(?:\.\d+)?(?:[eE][-+]?\d+)?)")
                .Select(m => new Point(double.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture), double.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture)))
                .ToList();
            if (points.Count == 0)
            {
                return;
            }

            double minX = points.Min(p => p.X), maxX = points.Max(p => p.X);
            double minY = points.Min(p => p.Y), maxY = points.Max(p => p.Y);
            double scale = Math.Min((MapCanvas.Width - 2 * MARGIN) / Math.Max(maxX - minX, 1), (MapCanvas.Height - 2 * MARGIN) / Math.Max(maxY - minY, 1));

            // north up: the y of the map grows upwards, the y of the canvas downwards
            TerritoryBoundary.Points = new PointCollection(points.Select(p => new Point(MARGIN + (p.X - minX) * scale, MARGIN + (maxY - p.Y) * scale)));
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            this.DragMove();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var territory = TerritoriesViewModel?.SelectedTerritory;
            if (territory == null)
            {
                DialogResult = false;
                return;
            }

            // Create the Maps folder if it is not already created
            if (!Directory.Exists(ProgramConstants.MAPS_FOLDER_NEW))
                Directory.CreateDirectory(ProgramConstants.MAPS_FOLDER_NEW);

            var bitmap = new RenderTargetBitmap((int)MapCaptureArea.ActualWidth, (int)MapCaptureArea.ActualHeight, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(MapCaptureArea);

            territory.MapID = JW_Scheduler.Models.JWSchedulerDataObject.Random.Next(100, 999);
            territory.MapFileName = territory.ID.ToString() + "-" + territory.MapID.ToString() + ".JPG";

            var encoder = new JpegBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            using (var stream = File.Create(ProgramConstants.MAPS_FOLDER_NEW + territory.MapFileName))
            {
                encoder.Save(stream);
            }

            DialogResult = true;
        }

        private void Button_ClickCancel(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
