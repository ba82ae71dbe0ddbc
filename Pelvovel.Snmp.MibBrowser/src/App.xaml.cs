using System.Windows;

namespace Pelvovel.Snmp.MibBrowser
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            // log4net reads its section of App.config before the main window opens.
            log4net.Config.XmlConfigurator.Configure();

            base.OnStartup(e);
        }
    }
}
