/*
 * xUnit tests check that the plugin definition exposes its id, an icon and a HelpPage control, and
 * that an item the manager creates shows in its list and in the platform configuration until
 * deleted.
 */
using System;
using VideoOS.Platform;
using Xunit;
using XProtect_VideoSearch_Plugin.Admin;

namespace XProtect_VideoSearch_Plugin.Tests
{
    public class PluginDefinitionTests
    {
        [Fact]
        public void DefinitionHasItsIdIconAndHelpPage()
        {
            var definition = new XProtect_VideoSearch_PluginDefinition();

            Assert.Equal(XProtect_VideoSearch_PluginDefinition.XProtect_VideoSearch_PluginPluginId, definition.Id);
            Assert.NotNull(definition.Icon);
            Assert.IsType<HelpPage>(definition.GenerateUserControl());
        }

        [Fact]
        public void ItemManagerCreatesListsAndDeletesItemsWhereTheViewItemReadsThem()
        {
            var kind = XProtect_VideoSearch_PluginDefinition.XProtect_VideoSearch_PluginKind;
            var manager = new XProtect_VideoSearch_PluginItemManager(kind);

            // A new Guid gives the item an id that no earlier run used.
            var item = manager.CreateItem(null, new FQID { ObjectId = Guid.NewGuid() });

            Assert.Contains(item, manager.GetItems());
            // The item must also be in the shared Configuration.Instance under the plugin id and
            // kind, not only in the manager's list.
            Assert.Contains(item, Configuration.Instance.GetItemConfigurations(XProtect_VideoSearch_PluginDefinition.XProtect_VideoSearch_PluginPluginId, null, kind));
            manager.DeleteItem(item);
            Assert.DoesNotContain(item, manager.GetItems());
        }
    }
}
