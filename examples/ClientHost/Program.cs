/*
 * Example host: loads the plug-in as the XProtect Smart Client or Management Client does, with
 * the client SDK stand-in from stubs/VideoOS.Platform in place of the client.
 *   ClientHost [smartclient|administration]
 */
using System;
using System.Windows;
using VideoOS.Platform;
using XProtect_VideoSearch_Plugin;

namespace ClientHost
{
    public static class Program
    {
        /// <summary>
        /// WPF windows and WinForms controls must be created on a single-threaded apartment thread,
        /// so both branches below depend on this attribute.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            // Only an exact, case-sensitive "administration" picks the Management Client path. No
            // argument, "smartclient" or any other text runs the Smart Client path.
            var administration = args.Length > 0 && args[0] == "administration";
            EnvironmentManager.Instance.EnvironmentType = administration ? EnvironmentType.Administration : EnvironmentType.SmartClient;
            // GetItems returns the configuration's own list, so the two cameras added here are
            // what the plug-in later finds as system items. Each gets a new random ObjectId on
            // every run.
            var cameras = Configuration.Instance.GetItems(ItemHierarchy.SystemDefined);
            cameras.Add(new Item(new FQID { ObjectId = Guid.NewGuid(), Kind = Kind.Camera }, "Camera 1"));
            cameras.Add(new Item(new FQID { ObjectId = Guid.NewGuid(), Kind = Kind.Camera }, "Camera 2"));

            var definition = new XProtect_VideoSearch_PluginDefinition();
            // Init runs once, before any of the definition's plug-ins are read, and is paired with
            // the Close at the end.
            definition.Init();

            if (administration)
            {
                var form = new System.Windows.Forms.Form { Text = definition.Name };
                var userControl = definition.GenerateUserControl();
                userControl.Dock = System.Windows.Forms.DockStyle.Fill;
                form.Controls.Add(userControl);
                // Application.Run blocks until the form is closed, and Close follows only then.
                System.Windows.Forms.Application.Run(form);
            }
            else
            {
                // The panels open one at a time as modal dialogs. After each dialog closes,
                // CloseUserControl runs and then Close, before the next panel opens.
                foreach (var settingsPanel in definition.SettingsPanelPlugins)
                {
                    settingsPanel.Init();
                    new Window { Title = settingsPanel.Title, Content = settingsPanel.GenerateUserControl(), Width = 400, Height = 300 }.ShowDialog();
                    settingsPanel.CloseUserControl();
                    settingsPanel.Close();
                }
                foreach (var viewItemPlugin in definition.ViewItemPlugins)
                {
                    var viewItemManager = viewItemPlugin.GenerateViewItemManager();
                    // PropertiesLoaded is called before the control is generated, as the client
                    // would after reading saved properties. Nothing is loaded here, so the manager
                    // starts with no properties.
                    viewItemManager.PropertiesLoaded();
                    var viewItem = viewItemManager.GenerateViewItemWpfUserControl();
                    viewItem.Init();
                    var window = new Window { Title = viewItemPlugin.Name, Content = viewItem, Width = 500, Height = 450 };
                    // Tying Close to the Closed event makes the view item shut down however the
                    // window is closed, including from the title bar.
                    window.Closed += (sender, e) => viewItem.Close();
                    window.ShowDialog();
                }
            }

            // This runs only after every dialog or the management form has been closed.
            definition.Close();
        }
    }
}
