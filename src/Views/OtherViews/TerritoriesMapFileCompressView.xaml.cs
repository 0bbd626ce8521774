using System.Windows;
using System.Windows.Input;

namespace JW_Scheduler.Views.OtherViews
{
    /// <summary>
    /// Interaction logic for TerritoriesMapFileCompressView.xaml
    /// Sets the JPG quality (MapCompressionQuality) of a map file that is too big; saving is possible once the compressed size fits (CanSaveAndCompress).
    /// </summary>
    public partial class TerritoriesMapFileCompressView : Window
    {
        public TerritoriesMapFileCompressView()
        {
            InitializeComponent();
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            this.DragMove();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void Button_ClickCancel(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
