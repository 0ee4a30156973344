/*
 * Edits and stores two settings, a server address and an export folder, as string properties on
 * the owning settings-panel plugin, and can probe the server from the same panel. The constructor
 * fills the text box and the folder button's caption from the plugin's stored properties. A folder
 * picked in the dialog is held in a field until Save writes both values to the plugin and then
 * asks it to persist them. The test button calls the connection service and shows the outcome in
 * its own caption.
 */
using System.Windows;
using System.Windows.Controls;
using XProtect_VideoSearch_Plugin.Services;

namespace XProtect_VideoSearch_Plugin.Client
{
    /// <summary>
    /// Interaction logic for XProtect_VideoSearch_PluginSettingsPanelControl.xaml
    /// </summary>
    public partial class XProtect_VideoSearch_PluginSettingsPanelControl : System.Windows.Controls.UserControl
    {
        private readonly XProtect_VideoSearch_PluginSettingsPanelPlugin _plugin;
        private const string _propertyId_corvoAddress  = "corvoVideoSearchCorvoAddress";
        private const string _propertyId_exportDir = "corvoVideoSearchExportDir";
        /// <summary>
        /// Stays null until a stored value or a folder choice sets it. Save writes it as it is, so
        /// saving without picking a folder writes back whatever was loaded.
        /// </summary>
        private string exportDir = null;

        public XProtect_VideoSearch_PluginSettingsPanelControl(XProtect_VideoSearch_PluginSettingsPanelPlugin plugin)
        {
            _plugin = plugin;
            InitializeComponent();
            textBox_corvoAddress.Text = _plugin.GetProperty(_propertyId_corvoAddress);
            exportDir = _plugin.GetProperty(_propertyId_exportDir);
            // With nothing stored, the button keeps its default caption.
            if (!string.IsNullOrEmpty(exportDir))
                button_selectDirectory.Content = exportDir;

        }

        private void Button_save_Click(object sender, RoutedEventArgs e)
        {

            _plugin.SetProperty(_propertyId_corvoAddress, textBox_corvoAddress.Text);
            // Both properties must be set before TrySaveChanges, because that call persists only
            // what has already been set.
            _plugin.SetProperty(_propertyId_exportDir, exportDir);
            if (!_plugin.TrySaveChanges(out var errorMessage))
            {
                MessageBox.Show(errorMessage);
            }
        }

        private void Button_selectDirectory_Click(object sender, RoutedEventArgs e)
        {


            // Cancelling the dialog leaves the held folder and the button caption unchanged. The
            // using block disposes the Windows Forms dialog afterwards.
            using (var dialog = new System.Windows.Forms.FolderBrowserDialog())
            if(dialog.ShowDialog()== System.Windows.Forms.DialogResult.OK)
            {
                exportDir = dialog.SelectedPath;
                button_selectDirectory.Content=exportDir;
            }
        }

        private void Button_test_Click(object sender, RoutedEventArgs e)
        {
            var result = CorvoConnectionService.GetMaxExportDuration(textBox_corvoAddress.Text);
            // The service returns -1 for any exception, including a reply that is not a number.
            // Any other value counts as connected.
            if (result == -1)
                button_test.Content = "Connection Failed";
            else
                button_test.Content = "Successfully Connected";

        }
    }
}
