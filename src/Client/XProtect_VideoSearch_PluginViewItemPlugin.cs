/*
 * Registers a view item type with a fixed name, the shared tree icon and the id from the plugin
 * definition. GenerateViewItemManager returns a new manager on every call, so each placed view
 * item keeps its own selection. Init and Close do nothing.
 */
using System;
using System.Drawing;
using System.Windows.Controls;
using VideoOS.Platform.Client;

namespace XProtect_VideoSearch_Plugin.Client
{
    public class XProtect_VideoSearch_PluginViewItemPlugin : ViewItemPlugin
    {
        public XProtect_VideoSearch_PluginViewItemPlugin()
        {
        }

        public override void Init()
        {
        }

        public override void Close()
        {
        }

        public override System.Guid Id
        {
            get { return XProtect_VideoSearch_PluginDefinition.XProtect_VideoSearch_PluginViewItemPlugin; }
        }

        public override System.Drawing.Image Icon
        {
            get { return XProtect_VideoSearch_PluginDefinition.TreeNodeImage; }
        }

        public override string Name
        {
            get { return "Corvo Identify Video Search"; }
        }

        public override ViewItemManager GenerateViewItemManager()
        {
            return new XProtect_VideoSearch_PluginViewItemManager();
        }
    }
}
