/*
 * Tracks which configured item of this plugin's kind a view item points at. PropertiesLoaded reads
 * the stored GUID and the list of configured items, then assigns SelectedItemId. That setter
 * writes the GUID back, looks up the matching item's name and saves the properties. The control
 * built for the view item receives this manager together with a new settings-panel plugin
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using VideoOS.Platform;
using VideoOS.Platform.Client;

namespace XProtect_VideoSearch_Plugin.Client
{
    public class XProtect_VideoSearch_PluginViewItemManager : ViewItemManager
    {
        private Guid _selectedItemId;
        private string _selectedItemName;
        private List<Item> _configItems;

        public XProtect_VideoSearch_PluginViewItemManager()
            : base("XProtect_VideoSearch_PluginViewItemManager")
        {
        }

        public override void PropertiesLoaded()
        {
            string selectedGuid = GetProperty("SelectedGUID");
            _configItems = Configuration.Instance.GetItemConfigurations(XProtect_VideoSearch_PluginDefinition.XProtect_VideoSearch_PluginPluginId, 
                null, XProtect_VideoSearch_PluginDefinition.XProtect_VideoSearch_PluginKind);
            // The stored string must be in GUID format, or the Guid constructor throws. Nothing is
            // selected if no GUID was stored or no item list came back.
            if (selectedGuid != null && _configItems != null)
            {
                // This assigns through the property rather than the field, so every load also
                // rewrites the property, refreshes the name and saves.
                SelectedItemId = new Guid(selectedGuid);
            }
        }

        public override ViewItemWpfUserControl GenerateViewItemWpfUserControl()
        {
            return new XProtect_VideoSearch_PluginViewItemWpfUserControl(this, new XProtect_VideoSearch_PluginSettingsPanelPlugin());
        }

        public List<Item> ConfigItems
        {
            get { return _configItems; }
        }

        public Guid SelectedItemId
        {
            get
            {
                return _selectedItemId;
            }
            set
            {
                _selectedItemId = value;
                SetProperty("SelectedGUID", _selectedItemId.ToString());
                // If no item matches, the previous name is kept. If several items match, the last
                // one wins.
                if (_configItems != null)
                {
                    foreach (var item in _configItems)
                    {
                        if (item.FQID.ObjectId == _selectedItemId)
                        {
                            SelectedItemName = item.Name;
                        }
                    }
                }
                // Properties are persisted on every assignment, not only when the view is saved.
                SaveProperties();
            }
        }

        public string SelectedItemName
        {
            get
            {
                return _selectedItemName;
            }

            set
            {
                _selectedItemName = value;
            }
        }
    }
}
