/*
 * Registers the add-on with the client platform. It gives a minimum platform version of 21.1; the
 * identifier, name, vendor, version and icon are in XProtect_VideoSearch_PluginDefinition.cs. The static
 * constructor sets up logging once, before any instance is built. Each instance then creates the
 * one user control and exposes it to the platform through PluginChildNodes. No roles are declared,
 * so RoleActions always returns an empty list.
 */
using System;
using System.Collections.Generic;
using VideoOS.Platform;
using VideoOS.Platform.Client;
using VideoOS.Platform.Util;

namespace XProtect_VideoSearch_Plugin
{
    /// <summary>
    /// Definition class of the XProtect_VideoSearch_Plugin.
    /// This class is in charge of describing to the system which objects are part of the plugin, their name, ID and so on.    
    /// </summary>
    public partial class XProtect_VideoSearch_PluginDefinition : PluginDefinition
    {
        /// <summary>
        /// Backing list that PluginChildNodes hands to the platform. It is where the node wrapping
        /// the user control is placed.
        /// </summary>
        readonly List<ItemNode> _pluginChildNodes = new List<ItemNode>();
        /// <summary>
        /// Built once per definition instance in the constructor. It is wrapped in an ItemNode only
        /// when the platform reads PluginChildNodes.
        /// </summary>
        internal HelpPage XProtect_VideoSearch_PluginUserControl;


        public XProtect_VideoSearch_PluginDefinition()
        {            
            // The control exists before the platform first reads PluginChildNodes, so that getter
            // never wraps a null control.
            XProtect_VideoSearch_PluginUserControl = new HelpPage();
        }

        /// <summary>
        /// Static constructor to initialize common logging to all plugin instances.
        /// </summary>
        static XProtect_VideoSearch_PluginDefinition()
        {
            LoggerUtility.InitializeLog();
        }

        /// <summary>
        /// Gets a string describing which VideoOS plugin version must at least be present on the system in order
        /// for the plugin to be loaded.
        /// 
        /// The format must be "major.minor.revision".
        /// </summary>
        /// <returns>A version string.</returns>
        /// <remarks>Override getting this property if the plugin depends on a newer version than the initial one.</remarks>
        public override string MinimumCompatibleVersion => "21.1";

        /// <summary>
        /// Describes the composition of the XProtect_VideoSearch_PluginDefinition. In this case, there are no top
        /// level nodes apart from the one defined by XProtect_VideoSearch_PluginUserControl.
        /// </summary>
        public override List<ItemNode> PluginChildNodes
        {
            get
            {                
                // Only contain UserControl for the XProtect_VideoSearch_Plugin plugin, added on the first read. 
                if (_pluginChildNodes.Count == 0)
                    _pluginChildNodes.Add(new ItemNode(XProtect_VideoSearch_PluginUserControl));
                // The same list instance is returned on every read.
                return _pluginChildNodes;
            }
        }

        /// <summary>
        /// List of roles that are supported by this plugin.
        /// </summary>
        public override List<RoleAction> RoleActions => new List<RoleAction>();
    }
}
