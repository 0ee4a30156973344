using System;
using System.Collections.Generic;
using VideoOS.Platform;
using VideoOS.Platform.Admin;

namespace XProtect_VideoSearch_Plugin.Admin
{
    /// <summary>
    /// Management Client manager for the plugin's items of one kind, kept in the configuration
    /// under the plugin's Id, where the view item manager reads them.
    /// </summary>
    public class XProtect_VideoSearch_PluginItemManager : ItemManager
    {
        private readonly Guid _kind;

        public XProtect_VideoSearch_PluginItemManager(Guid kind)
        {
            _kind = kind;
        }

        public override List<Item> GetItems()
        {
            return Configuration.Instance.GetItemConfigurations(XProtect_VideoSearch_PluginDefinition.XProtect_VideoSearch_PluginPluginId, null, _kind);
        }

        public override Item CreateItem(Item parentItem, FQID suggestedFQID)
        {
            var item = new Item(new FQID { ObjectId = suggestedFQID.ObjectId, Kind = _kind }, "Corvo Video Search");
            Configuration.Instance.SaveItemConfiguration(XProtect_VideoSearch_PluginDefinition.XProtect_VideoSearch_PluginPluginId, item);
            return item;
        }

        public override void DeleteItem(Item item)
        {
            Configuration.Instance.DeleteItemConfiguration(XProtect_VideoSearch_PluginDefinition.XProtect_VideoSearch_PluginPluginId, item);
        }
    }
}
