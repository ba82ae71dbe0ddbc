/*
 * Shows a list of Variable items in a list view by binding it to an observable collection, so
 * items added to or removed from Variables appear as rows; menuItemClear_Click empties the list.
 */
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;

namespace Pelvovel.Snmp.MibBrowser.Controls
{
    /// <summary>
    /// Interaction logic for MibWalkGrid.xaml
    /// </summary>
    public partial class MibWalkGrid : UserControl
    {
        public ObservableCollection<Variable> Variables { get; set; } 

        public SortableListView VariablesListView
        {
            get { return _listView; }
        } 

        public MibWalkGrid()
        {
            InitializeComponent();

            Variables = new ObservableCollection<Variable>();

            // The collection is bound here, after it is created. Replacing Variables later through
            // its setter would leave the view showing the old collection.
            _listView.ItemsSource = Variables;       
        }

        private void menuItemClear_Click(object sender, RoutedEventArgs e)
        {
            Variables.Clear();
        }
    }
}
