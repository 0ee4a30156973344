using System.Windows.Forms;

namespace XProtect_VideoSearch_Plugin
{
    /// <summary>
    /// The plugin's page in the client: what the plugin does and where it is set up.
    /// </summary>
    public class HelpPage : UserControl
    {
        public HelpPage()
        {
            Controls.Add(new Label
            {
                Dock = DockStyle.Fill,
                Text = "Corvo Video Search exports recorded video of one camera and sends it to a Corvo Identify " +
                       "server for a face recognition search. Recognition alarms appear in the 'Alarm Manager' tab.\n\n" +
                       "Set the Corvo address and the export folder in the Smart Client settings panel " +
                       "'Corvo Identify Video Search', then add the 'Corvo Identify Video Search' view item to a view."
            });
        }
    }
}
