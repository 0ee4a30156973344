/*
 * Plugs a settings category into the client. Init loads the stored properties. GenerateUserControl
 * builds the panel and passes this instance to it, so the panel reads and writes its values
 * through GetProperty and SetProperty. TrySaveChanges persists them and always reports success
 * with an empty message.
 */
using System;
using System.Windows.Controls;
using VideoOS.Platform.Client;
using XProtect_VideoSearch_Plugin.Services;

namespace XProtect_VideoSearch_Plugin.Client
{
    public class XProtect_VideoSearch_PluginSettingsPanelPlugin : SettingsPanelPlugin
    {
        private System.Windows.Controls.UserControl _userControl;

        public override Guid Id => XProtect_VideoSearch_PluginDefinition.XProtect_VideoSearch_PluginSettingsPanel;

        public override string Title { get { return "Corvo Identify Video Search"; } }

        public override void Close()
        {
        }

        public override void CloseUserControl()
        {
            // Drops the reference when the host closes the panel. The next GenerateUserControl
            // call builds a fresh panel that rereads the stored properties.
            _userControl = null;
        }

        public override System.Windows.Controls.UserControl GenerateUserControl()
        {
            _userControl = new XProtect_VideoSearch_PluginSettingsPanelControl(this);
            return _userControl;
        }

        public override void Init()
        {
            LoadProperties(false);
        }

        public override bool TrySaveChanges(out string errorMessage)
        {
            SaveProperties(false);

            errorMessage = string.Empty;
            // Because this always returns true, the panel's error message box is never shown for
            // this class.
            return true;
        }
    }
}
