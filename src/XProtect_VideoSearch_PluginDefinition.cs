using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using VideoOS.Platform;
using VideoOS.Platform.Admin;
using VideoOS.Platform.Background;
using VideoOS.Platform.Client;
using XProtect_VideoSearch_Plugin.Admin;
using XProtect_VideoSearch_Plugin.Client;

namespace XProtect_VideoSearch_Plugin
{
    /// <summary>
    /// Administrator client PluginDefinition 
    /// </summary>
    public partial class XProtect_VideoSearch_PluginDefinition : PluginDefinition
    {
        internal static Guid XProtect_VideoSearch_PluginPluginId = new Guid("7618c67b-437b-4f0e-93d3-053718cf62a2");
        internal static Guid XProtect_VideoSearch_PluginKind = new Guid("127c92fe-e3b9-46f0-830e-c795025d1a11");
        internal static Guid XProtect_VideoSearch_PluginViewItemPlugin = new Guid("9f838dad-a462-4c3a-a468-460d91a3046e");
        internal static Guid XProtect_VideoSearch_PluginSettingsPanel = new Guid("2b0a10ca-4782-4f04-bac1-6e2ad339f1ac");
        internal static Image TreeNodeImage => _treeNodeImage;

        private List<BackgroundPlugin> _backgroundPlugins = new List<BackgroundPlugin>();
        private System.Collections.ObjectModel.Collection<SettingsPanelPlugin> _settingsPanelPlugins = new System.Collections.ObjectModel.Collection<SettingsPanelPlugin>();
        private List<ViewItemPlugin> _viewItemPlugins = new List<ViewItemPlugin>();
        private List<ItemNode> _itemNodes = new List<ItemNode>();
        private List<string> _messageIdStrings = new List<string>();
        private List<SecurityAction> _securityActions = new List<SecurityAction>();
        private List<ViewItemToolbarPlugin> _viewItemToolbarPlugins = new List<ViewItemToolbarPlugin>();
        private List<ToolsOptionsDialogPlugin> _toolsOptionsDialogPlugins = new List<ToolsOptionsDialogPlugin>();

        private static Image _treeNodeImage = Properties.Resources.corvoLogo;
        private static Image _topTreeNodeImage = Properties.Resources.corvoLogo;
        private UserControl _treeNodeInfoUserControl;

        /// <summary>
        /// The init method.
        /// Initialize ItemNodes
        /// </summary>
        public override void Init()
        {
            _itemNodes.Add(new ItemNode(XProtect_VideoSearch_PluginKind,System.Guid.Empty, "Corvo Video Search", _treeNodeImage, "Corvo Video Search", _treeNodeImage, Category.Integrations, true, ItemsAllowed.Many, new XProtect_VideoSearch_PluginItemManager(XProtect_VideoSearch_PluginKind), null));

            if (EnvironmentManager.Instance.EnvironmentType == EnvironmentType.SmartClient)
            {
                _viewItemPlugins.Add(new XProtect_VideoSearch_PluginViewItemPlugin());
                _settingsPanelPlugins.Add(new XProtect_VideoSearch_PluginSettingsPanelPlugin());
            }
        }

        /// <summary>
        /// The close method.
        /// Clear all ItemNodes.
        /// </summary>
        public override void Close()
        {
            _itemNodes.Clear();
            _viewItemPlugins.Clear();
            _settingsPanelPlugins.Clear();
            _backgroundPlugins.Clear();
            _viewItemToolbarPlugins.Clear();
            _toolsOptionsDialogPlugins.Clear();
        }

        /// <summary>
        /// The list of MessageIds known by this plugin.
        /// </summary>
        public override List<string> PluginDefinedMessageIds
        {
            get
            {
                return _messageIdStrings;
            }
        }

        public override List<SecurityAction> SecurityActions
        {
            get
            {
                return _securityActions;
            }

            set
            {
            }
        }

        /// <summary>
        /// Gets the plugin's id.
        /// </summary>
        public override System.Guid Id
        {
            get { return XProtect_VideoSearch_PluginPluginId; }
        }

        /// <summary>
        /// Gets the plugin's shared node id.
        /// </summary>
        public override System.Guid SharedNodeId
        {
            get { return System.Guid.Empty; }
        }

        /// <summary>
        /// Gets the name of the plugins.
        /// </summary>
        public override string Name
        {
            get { return "Corvo Video Search"; }
        }

        /// <summary>
        /// Gets the name of the plugin manufacturer.
        /// </summary>
        public override string Manufacturer
        {
            get { return "Syteto"; }
        }

        /// <summary>
        /// Gets the version string.
        /// </summary>
        public override string VersionString
        {
            get { return "1.0.0.0"; }
        }

        /// <summary>
        /// Gets an image to be used as icon for the plugin.
        /// </summary>
        public override Image Icon
        {
            get { return _topTreeNodeImage; }
        }

        /// <summary>
        /// Gets the ItemNodes this plugin contains.
        /// ItemNodes build the frame work for user defined configuration data.
        /// </summary>
        public override List<ItemNode> ItemNodes
        {
            get { return _itemNodes; }
        }

        /// <summary>
        /// Gets all the ToolsOptionsDialogPlugins this plugin contains.
        /// It allows you to extend the options dialog, on the settings tab.
        /// </summary>
        public override List<ToolsOptionsDialogPlugin> ToolsOptionsDialogPlugins
        {
            get { return _toolsOptionsDialogPlugins; }
        }

        /// <summary>
        /// Returns the user control that appears in the info panel for the plugin
        /// </summary>
        /// <returns>UserControl to display on Home->Info</returns>
        public override UserControl GenerateUserControl()
        {
            _treeNodeInfoUserControl = new HelpPage();
            return _treeNodeInfoUserControl;
        }

        public override bool UserControlFillEntirePanel
        {
            get { return false; }
        }

        /// <summary>
        /// Gets all the ViewItemPlugin's this plugin contains.
        /// It allows you to extend the Smart Client with one or more new view item types.
        /// </summary>
        public override List<ViewItemPlugin> ViewItemPlugins
        {
            get { return _viewItemPlugins; }
        }

        /// <summary>
        /// Gets all the SettingsPlugin's this plugin contains.
        /// It allows you to extend the Smart Client Setting dialog with new categories.
        /// </summary>
        public override System.Collections.ObjectModel.Collection<SettingsPanelPlugin> SettingsPanelPlugins
        {
            get { return _settingsPanelPlugins; }
        }

        /// <summary>
        /// Gets all the ViewItemToolbarPlugin's extensions this plugin contains.
        /// It allows you to extend the Smart Client with new view item toolbar buttons.
        /// </summary>
        public override List<ViewItemToolbarPlugin> ViewItemToolbarPlugins
        {
            get { return _viewItemToolbarPlugins; }
        }

        public override List<BackgroundPlugin> BackgroundPlugins
        {
            get { return _backgroundPlugins; }
        }
    }
}
