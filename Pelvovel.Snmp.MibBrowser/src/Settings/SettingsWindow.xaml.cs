/*
 * Edits a MibBrowserSettings object that arrives as the window's DataContext and is shared with
 * the main window, so the handlers write straight into the live settings. On load, the values are
 * copied into a backup. Apply asks the main window to recreate its service access point and
 * refreshes the backup. OK applies any pending changes and closes, and Cancel copies the backup
 * back into the shared object. A PendingChanges flag, mirrored in the Apply button's enabled
 * state, tracks edits made since the window loaded or was last applied.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using Microsoft.Win32;
using System.IO;

namespace Pelvovel.Snmp.MibBrowser.Settings
{
    /// <summary>
    /// Interaction logic for SettingsWindow.xaml
    /// </summary>
    public partial class SettingsWindow : Window
    {
        private MibBrowserSettings _settings;
        /// <summary>
        /// This is a separate instance, so later edits to _settings do not touch it.
        /// </summary>
        private MibBrowserSettings _settingsBackUp;
        private Cursor _userCursor;
        private bool _pendingChanges;

        /// <summary>
        /// This must be set before Apply or OK runs with pending changes, because Apply calls it
        /// without a null check.
        /// </summary>
        public Main MainWindowRef { get; set; }

        /// <summary>
        /// Setting the flag also switches the Apply button on or off, so the button always matches
        /// the flag.
        /// </summary>
        private bool PendingChanges
        {
            get
            {
                return _pendingChanges;
            }
            set
            {
                _pendingChanges = value;
                if(_pendingChanges)
                {
                    _buttonApply.IsEnabled = true;
                }
                else
                {
                    _buttonApply.IsEnabled = false;
                }
            }
        }

        public SettingsWindow()
        {
            InitializeComponent();

            this.Loaded += new RoutedEventHandler(SettingsWindow_Loaded);
        }

        private void SettingsWindow_Loaded(object sender, RoutedEventArgs e)
        {
            _userCursor = this.Cursor;
            // The DataContext must already hold a MibBrowserSettings when the window loads, or
            // this cast fails.
            _settings = (MibBrowserSettings)this.DataContext;
            // The backup holds a copy of the values, so Cancel can undo edits made through
            // bindings or handlers.
            _settingsBackUp = new MibBrowserSettings();
            _settings.CopyTo(_settingsBackUp);

            _buttonApply.Click += new RoutedEventHandler(_buttonApply_Click);
            _buttonOk.Click += new RoutedEventHandler(_buttonOk_Click);
            _buttonCancel.Click += new RoutedEventHandler(_buttonCancel_Click);
            _buttonBrowseRepo.Click += new RoutedEventHandler(_buttonBrowseRepo_Click);
            _comboBoxVersion.SelectionChanged += new SelectionChangedEventHandler(_comboBoxVersion_SelectionChanged);
            _textBoxReadCommunity.KeyDown += new KeyEventHandler(_textBox_KeyDown);
            _textBoxWriteCommunity.KeyDown += new KeyEventHandler(_textBox_KeyDown);
            _textBoxTimeout.KeyDown += new KeyEventHandler(_textBox_KeyDown);
            _textBoxMibRepo.KeyDown += new KeyEventHandler(_textBox_KeyDown);


            // The combo's SelectionChanged handler is already attached, so selecting the current
            // version here marks the window as having pending changes.
            LoadVersionCombo();
            // This resets the flag after LoadVersionCombo, so opening the window does not leave
            // Apply enabled.
            this.PendingChanges = false;
           
        }

        private void LoadVersionCombo()
        {
            // Only V1 and V2 are offered; if the setting is V3, neither case matches and nothing
            // is selected.
            _comboBoxVersion.Items.Add("V1");
            _comboBoxVersion.Items.Add("V2");

            switch(_settings.SnmpVersion)
            {
                case SnmpVersion.V1:
                    _comboBoxVersion.SelectedItem = "V1";
                    break;
                case SnmpVersion.V2:
                    _comboBoxVersion.SelectedItem = "V2";
                    break;
            }
        }

        private void _textBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Any key pressed in the four text boxes counts as a change, even one that does not
            // alter the text.
            this.PendingChanges = true;
        }

        private void _comboBoxVersion_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string selectedValue = (string)_comboBoxVersion.SelectedItem;

            // The comparison ignores letter case; a value that matches none of the three leaves
            // the version unchanged but still marks a pending change.
            if(selectedValue.ToLower() == "v1")
                _settings.SnmpVersion = SnmpVersion.V1;
            else if (selectedValue.ToLower() == "v2")
                _settings.SnmpVersion = SnmpVersion.V2;
            else if (selectedValue.ToLower() == "v3")
                _settings.SnmpVersion = SnmpVersion.V3;

            this.PendingChanges = true;
        }

        private void _buttonApply_Click(object sender, RoutedEventArgs e)
        {
            this.Cursor = Cursors.Wait;
            // The main window is asked to rebuild from the settings that have already been edited
            // in place, before the backup is refreshed.
            this.MainWindowRef.CreateServiceAccessPoint();
            // What is applied is kept by a later Cancel.
            _settings.CopyTo(_settingsBackUp);

            this.PendingChanges = false;
            this.Cursor = _userCursor;
        }

        private void _buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            // The backed-up values are copied into the shared object that the main window uses.
            _settingsBackUp.CopyTo(_settings);
            this.Close();
        }

        private void _buttonOk_Click(object sender, RoutedEventArgs e)
        {
            if(this.PendingChanges)
            {
                // The handler ignores its arguments, so it can be called directly with nulls.
                _buttonApply_Click(null, null);
            }
            this.Close();
        }

        #region MibRepo Directory Select

        private void _buttonBrowseRepo_Click(object sender, RoutedEventArgs e)
        {
            // Configure open file dialog box
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();

            dlg.Title = "Please choose a folder";
            // The file-open dialog is used to pick a folder: with CheckFileExists off and a
            // placeholder name, the user can accept it inside any directory.
            dlg.CheckFileExists = false;
            dlg.FileName = "[Get Folder…]";
            // This filter only lists files named no.files, which keeps the view mostly to folders.
            dlg.Filter = "Folders|no.files";
            dlg.InitialDirectory = @"c:\";
            dlg.FileOk += new System.ComponentModel.CancelEventHandler(openFolderDialog_FileOk);

            // Open document
            dlg.ShowDialog();
        }

        void openFolderDialog_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog dlg = sender as OpenFileDialog;

            // Only the directory part of the chosen path is kept; for example, C:\Mibs\[Get
            // Folder…] gives C:\Mibs.
            _textBoxMibRepo.Text = System.IO.Path.GetDirectoryName(dlg.FileName);
            _settings.MibRepository = _textBoxMibRepo.Text;
            PendingChanges = true;
        }

        #endregion
    }
}
