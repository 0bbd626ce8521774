using System.Windows;

namespace JW_Scheduler
{
    public partial class App : Application
    {
    }
}
