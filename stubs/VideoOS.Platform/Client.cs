/*
 * Stands in for the XProtect client SDK (VideoOS.Platform.Client), which is not served by NuGet:
 * the Smart Client's plug-in base classes, with only the members the plug-in uses.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace VideoOS.Platform.Client
{
    public abstract class ViewItemPlugin
    {
        public abstract Guid Id { get; }
        public abstract string Name { get; }
        public abstract Image Icon { get; }
        public abstract void Init();
        public abstract void Close();
        public abstract ViewItemManager GenerateViewItemManager();
    }

    /// <summary>
    /// Holds the properties of one view item; the client calls PropertiesLoaded once they are read.
    /// </summary>
    public abstract class ViewItemManager
    {
        private readonly Dictionary<string, string> _properties = new Dictionary<string, string>();

        protected ViewItemManager(string type)
        {
        }

        public virtual void PropertiesLoaded()
        {
        }

        public abstract ViewItemWpfUserControl GenerateViewItemWpfUserControl();

        public string GetProperty(string key)
        {
            string value;
            return _properties.TryGetValue(key, out value) ? value : null;
        }

        public void SetProperty(string key, string value)
        {
            _properties[key] = value;
        }

        /// <summary>
        /// The client saves the properties with the view; this stand-in keeps them in the manager.
        /// </summary>
        public void SaveProperties()
        {
        }
    }

    public class ViewItemWpfUserControl : System.Windows.Controls.UserControl
    {
        public virtual void Init()
        {
        }

        public virtual void Close()
        {
        }

        /// <summary>
        /// Tells the client that the view item was clicked; this stand-in has no view to select it in.
        /// </summary>
        protected void FireClickEvent()
        {
        }

        protected void FireDoubleClickEvent()
        {
        }
    }

    /// <summary>
    /// A panel of the Smart Client's settings. Saved properties are kept by Id, so a new instance
    /// with the same Id reads them after LoadProperties.
    /// </summary>
    public abstract class SettingsPanelPlugin
    {
        private static readonly Dictionary<Guid, Dictionary<string, string>> SavedProperties = new Dictionary<Guid, Dictionary<string, string>>();
        private Dictionary<string, string> _properties = new Dictionary<string, string>();

        public abstract Guid Id { get; }
        public abstract string Title { get; }
        public abstract void Init();
        public abstract void Close();
        public abstract void CloseUserControl();
        public abstract System.Windows.Controls.UserControl GenerateUserControl();
        public abstract bool TrySaveChanges(out string errorMessage);

        public string GetProperty(string key)
        {
            string value;
            return _properties.TryGetValue(key, out value) ? value : null;
        }

        public void SetProperty(string key, string value)
        {
            _properties[key] = value;
        }

        public void LoadProperties(bool userSettings)
        {
            lock (SavedProperties)
            {
                Dictionary<string, string> saved;
                if (SavedProperties.TryGetValue(Id, out saved))
                    _properties = new Dictionary<string, string>(saved);
            }
        }

        public void SaveProperties(bool userSettings)
        {
            lock (SavedProperties)
                SavedProperties[Id] = new Dictionary<string, string>(_properties);
        }
    }

    public abstract class ViewItemToolbarPlugin
    {
    }

    public abstract class ToolsOptionsDialogPlugin
    {
    }
}
