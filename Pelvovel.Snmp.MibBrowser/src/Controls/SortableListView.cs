using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Pelvovel.Snmp.MibBrowser.Controls
{
    /// <summary>
    /// A ListView that sorts its items by a GridView column's DisplayMemberBinding path when that
    /// column's header is clicked. A second click on the same header reverses the direction.
    /// </summary>
    public class SortableListView : ListView
    {
        private GridViewColumnHeader _lastHeaderClicked;
        private ListSortDirection _lastDirection;

        public SortableListView()
        {
            this.AddHandler(GridViewColumnHeader.ClickEvent, new RoutedEventHandler(columnHeader_Click));
        }

        private void columnHeader_Click(object sender, RoutedEventArgs e)
        {
            // The padding header beyond the last column has no Column.
            GridViewColumnHeader header = e.OriginalSource as GridViewColumnHeader;
            if (header == null || header.Column == null)
                return;

            Binding binding = header.Column.DisplayMemberBinding as Binding;
            if (binding == null)
                return;

            ListSortDirection direction = ListSortDirection.Ascending;
            if (header == _lastHeaderClicked && _lastDirection == ListSortDirection.Ascending)
                direction = ListSortDirection.Descending;

            this.Items.SortDescriptions.Clear();
            this.Items.SortDescriptions.Add(new SortDescription(binding.Path.Path, direction));

            _lastHeaderClicked = header;
            _lastDirection = direction;
        }
    }
}
