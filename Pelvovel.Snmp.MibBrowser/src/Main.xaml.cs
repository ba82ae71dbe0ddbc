/*
 * Main window. It builds a ServiceAccessPoint from the shared settings and gives the variables
 * list an OID, Type and Value grid. A Walk click copies the host, root OID and current access
 * point on the UI thread and queues the walk on a one-thread pool. Results or the error message go
 * back through Dispatcher.Invoke, because WPF controls may only be touched on the UI thread. The
 * settings dialog edits the same settings object and rebuilds the access point through this
 * window; closing the window disposes the pool.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using BradeLin.Async;
using Pelvovel.Snmp.MibBrowser.Settings;

namespace Pelvovel.Snmp.MibBrowser
{
    /// <summary>
    /// Interaction logic for Main.xaml
    /// </summary>
    public partial class Main : Window
    {
        private MibBrowserSettings _settings;
        private ServiceAccessPoint _serviceAccessPoint;
        // One background thread runs the walks, so the window stays responsive.
        private CustomThreadPool _threadPool;

        public Main()
        {
            InitializeComponent();

            _settings = new MibBrowserSettings();
            // Must run before the first walk, which reads _serviceAccessPoint.
            CreateServiceAccessPoint();
            _threadPool = new CustomThreadPool(1);

            GridView gridView = new GridView();
            // The binding paths name Variable's Oid, Type and Value properties.
            gridView.Columns.Add(new GridViewColumn { Header = "OID", DisplayMemberBinding = new Binding("Oid") });
            gridView.Columns.Add(new GridViewColumn { Header = "Type", DisplayMemberBinding = new Binding("Type") });
            gridView.Columns.Add(new GridViewColumn { Header = "Value", DisplayMemberBinding = new Binding("Value") });
            _mibWalkGrid.VariablesListView.View = gridView;

            _buttonWalk.Click += new RoutedEventHandler(_buttonWalk_Click);
            _buttonSettings.Click += new RoutedEventHandler(_buttonSettings_Click);
            this.Closed += new EventHandler(Main_Closed);
        }

        /// <summary>
        /// Rebuilds the connection from the shared settings object; the settings window's Apply
        /// and OK call it.
        /// </summary>
        public void CreateServiceAccessPoint()
        {
            _serviceAccessPoint = new ServiceAccessPoint(_settings.ReadCommunity, _settings.SnmpVersion, _settings.Timeout);
        }

        private void _buttonSettings_Click(object sender, RoutedEventArgs e)
        {
            SettingsWindow settingsWindow = new SettingsWindow();
            settingsWindow.Owner = this;
            // The dialog binds to this same instance, so its edits change _settings directly.
            settingsWindow.DataContext = _settings;
            settingsWindow.MainWindowRef = this;
            settingsWindow.ShowDialog();
        }

        private void _buttonWalk_Click(object sender, RoutedEventArgs e)
        {
            // Text boxes can be read only on the UI thread, so the inputs are copied here. The
            // captured access point also keeps a queued walk on the settings it started with if
            // the access point is rebuilt meanwhile.
            ServiceAccessPoint serviceAccessPoint = _serviceAccessPoint;
            string host = _textBoxHost.Text;
            string rootOid = _textBoxRootOid.Text;

            _threadPool.QueueUserWorkItem(delegate
            {
                try
                {
                    // This runs on the pool thread and blocks there for the whole walk, including
                    // any timeout.
                    IList<Variable> variables = serviceAccessPoint.Walk(host, rootOid);
                    // New variables are appended; results of earlier walks stay in the list.
                    Dispatcher.Invoke(new Action(delegate
                    {
                        foreach (Variable variable in variables)
                            _mibWalkGrid.Variables.Add(variable);
                    }));
                }
                catch (Exception ex)
                {
                    Dispatcher.Invoke(new Action(delegate
                    {
                        MessageBox.Show(this, ex.Message, "Walk failed", MessageBoxButton.OK, MessageBoxImage.Error);
                    }));
                }
            }, null);
        }

        private void Main_Closed(object sender, EventArgs e)
        {
            // Releases the pool when the window closes.
            _threadPool.Dispose();
        }
    }
}
