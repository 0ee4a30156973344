/*
 * Stands in for the XProtect client SDK (VideoOS.Platform), which is not served by NuGet: the
 * plug-in base classes and the client's environment and configuration, with only the members the
 * plug-in uses. The client itself (Smart Client, Management Client) is not rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;
using VideoOS.Platform.Admin;
using VideoOS.Platform.Background;
using VideoOS.Platform.Client;
using VideoOS.Platform.Messaging;

namespace VideoOS.Platform
{
    public abstract class PluginDefinition
    {
        public abstract Guid Id { get; }
        public abstract string Name { get; }
        public abstract Guid SharedNodeId { get; }
        public abstract string Manufacturer { get; }
        public abstract string VersionString { get; }
        public abstract Image Icon { get; }
        public abstract string MinimumCompatibleVersion { get; }
        public abstract void Init();
        public abstract void Close();
        public abstract List<ItemNode> ItemNodes { get; }
        public abstract List<ItemNode> PluginChildNodes { get; }
        public abstract List<string> PluginDefinedMessageIds { get; }
        public abstract List<SecurityAction> SecurityActions { get; set; }
        public abstract List<RoleAction> RoleActions { get; }
        public abstract UserControl GenerateUserControl();
        public abstract bool UserControlFillEntirePanel { get; }
        public abstract List<ViewItemPlugin> ViewItemPlugins { get; }
        public abstract Collection<SettingsPanelPlugin> SettingsPanelPlugins { get; }
        public abstract List<ViewItemToolbarPlugin> ViewItemToolbarPlugins { get; }
        public abstract List<ToolsOptionsDialogPlugin> ToolsOptionsDialogPlugins { get; }
        public abstract List<BackgroundPlugin> BackgroundPlugins { get; }
    }

    /// <summary>
    /// A node of the plugin in the client's tree: a kind of item with its manager, or a user control.
    /// </summary>
    public class ItemNode
    {
        public ItemNode(Guid kind, Guid parentKind, string name, Image image, string namePlural, Image imagePlural,
            Category category, bool option, ItemsAllowed itemsAllowed, ItemManager itemManager, List<ItemNode> childNodes)
        {
        }

        public ItemNode(UserControl userControl)
        {
        }
    }

    public enum Category { Integrations }

    public enum ItemsAllowed { Many }

    public enum EnvironmentType { SmartClient, Administration }

    public class SecurityAction
    {
    }

    public class RoleAction
    {
    }

    public class EnvironmentManager
    {
        public static EnvironmentManager Instance { get; } = new EnvironmentManager();

        /// <summary>
        /// Which client loaded the plugin; the host sets it.
        /// </summary>
        public EnvironmentType EnvironmentType { get; set; }

        public object RegisterReceiver(MessageReceiver receiver, MessageIdFilter filter)
        {
            // This stand-in sends no messages, so a registration is only a token to hand back.
            return new object();
        }

        public void UnRegisterReceiver(object registration)
        {
        }
    }

    public class FQID
    {
        public Guid ObjectId { get; set; }
        public Guid Kind { get; set; }
    }

    public class Item
    {
        public Item(FQID fqid, string name)
        {
            FQID = fqid;
            Name = name;
        }

        public FQID FQID { get; }
        public string Name { get; set; }
    }

    public static class Kind
    {
        public static readonly Guid Camera = new Guid("351322e3-b8c8-420e-bef5-45a8b15149eb");
    }

    public enum ItemHierarchy { SystemDefined }

    /// <summary>
    /// The client's configuration: its own items, and the items that plugins keep under their Id.
    /// </summary>
    public class Configuration
    {
        private readonly List<Item> _items = new List<Item>();
        private readonly Dictionary<Guid, List<Item>> _itemConfigurations = new Dictionary<Guid, List<Item>>();

        public static Configuration Instance { get; } = new Configuration();

        /// <summary>
        /// The system's items, such as its cameras; the host adds them to this list.
        /// </summary>
        public List<Item> GetItems(ItemHierarchy hierarchy)
        {
            return _items;
        }

        public List<Item> GetItemConfigurations(Guid pluginId, Item parentItem, Guid kind)
        {
            List<Item> items;
            return _itemConfigurations.TryGetValue(pluginId, out items) ? items.FindAll(item => item.FQID.Kind == kind) : new List<Item>();
        }

        /// <summary>
        /// Keeps the item, in place of one saved before with the same ObjectId.
        /// </summary>
        public void SaveItemConfiguration(Guid pluginId, Item item)
        {
            DeleteItemConfiguration(pluginId, item);
            SavedItems(pluginId).Add(item);
        }

        public void DeleteItemConfiguration(Guid pluginId, Item item)
        {
            SavedItems(pluginId).RemoveAll(saved => saved.FQID.ObjectId == item.FQID.ObjectId);
        }

        private List<Item> SavedItems(Guid pluginId)
        {
            if (!_itemConfigurations.ContainsKey(pluginId))
                _itemConfigurations[pluginId] = new List<Item>();
            return _itemConfigurations[pluginId];
        }
    }
}

namespace VideoOS.Platform.Admin
{
    /// <summary>
    /// The Management Client's manager of one kind of item of a plugin.
    /// </summary>
    public abstract class ItemManager
    {
        public abstract List<Item> GetItems();
        public abstract Item CreateItem(Item parentItem, FQID suggestedFQID);
        public abstract void DeleteItem(Item item);
    }
}

namespace VideoOS.Platform.Background
{
    public abstract class BackgroundPlugin
    {
    }
}

namespace VideoOS.Platform.Messaging
{
    public delegate object MessageReceiver(Message message, FQID destination, FQID source);

    public class Message
    {
    }

    public class MessageIdFilter
    {
        public MessageIdFilter(string messageId)
        {
        }
    }

    public static class MessageId
    {
        public static class SmartClient
        {
            public const string ThemeChangedIndication = "SmartClient.ThemeChangedIndication";
        }
    }
}

namespace VideoOS.Platform.Util
{
    public static class LoggerUtility
    {
        /// <summary>
        /// The client sets up its log for the plugin here; this stand-in has no log to set up.
        /// </summary>
        public static void InitializeLog()
        {
        }
    }
}
