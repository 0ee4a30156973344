/*
 * Runs the view item that exports recorded video from one camera and submits it as a face
 * recognition search. Construction reads the server address and export folder from the settings
 * panel and asks the server for the longest allowed export. It then shows either the main form or
 * a retry panel. Create export checks the times, starts an MKVExporter into a new folder, and
 * launches a thread that polls it every 100 ms and marshals progress, errors and info back through
 * the Dispatcher. Reaching 100 percent submits the folder with the slider's threshold. Init and
 * Close set the shutdown flag that the polling thread watches.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Input;
using System.Windows.Media;
using VideoOS.Platform;
using VideoOS.Platform.Client;
using VideoOS.Platform.Data;
using VideoOS.Platform.Messaging;
using VideoOS.Platform.UI;
using XProtect_VideoSearch_Plugin.Services;

namespace XProtect_VideoSearch_Plugin.Client
{
    /// <summary>
    /// Interaction logic for XProtect_VideoSearch_PluginViewItemWpfUserControl.xaml
    /// </summary>
    public partial class XProtect_VideoSearch_PluginViewItemWpfUserControl : ViewItemWpfUserControl
    {
        /// <summary>
        /// Static, so every instance of this view item in the process shares the address and folder
        /// of whichever instance was constructed last.
        /// </summary>
        static string corvoAddress = null;
        static string exportPath = null;
        /// <summary>
        /// These bounds match the slider's Minimum and Maximum in the XAML. The text box pushes a
        /// value to the slider only when it lies within 45..99 inclusive.
        /// </summary>
        private static int defaultThreshold = 92;
        private static int minThreshold = 45;
        private static int maxThreshold = 99;

        Item _selectedCamera = null;

        private XProtect_VideoSearch_PluginViewItemManager _viewItemManager;
        private object _themeChangedReceiver = null;

        private bool _shutDown = false;
        private MKVExporter _exporter = null;

        /// <summary>
        /// The pickers show seconds only. ".000" is appended to their text before parsing so it
        /// matches this pattern with milliseconds.
        /// </summary>
        static string dateTimePickerFormat = "yyyy/MM/dd HH:mm:ss.fff";
        /// <summary>
        /// Times in the export folder's and file's names are written as digits alone.
        /// </summary>
        static string exportNameTimeFormat = "ddMMyyyyHHmmss";
        private DateTime exportStartTime;
        private DateTime exportEndTime;

        /// <summary>
        /// Longest export in minutes, as reported by the server. A value of -1 is treated as a
        /// failed connection and brings up the retry panel instead of the form.
        /// </summary>
        private int maxExportTimeMin = -1;

        private XProtect_VideoSearch_PluginSettingsPanelPlugin _settingsPanelPlugin;
        /// <summary>
        /// Keys under which the settings panel stores the server address and the export folder.
        /// </summary>
        private const string _propertyId_corvoAddress = "corvoVideoSearchCorvoAddress";
        private const string _propertyId_exportDir = "corvoVideoSearchExportDir";

        public XProtect_VideoSearch_PluginViewItemWpfUserControl(XProtect_VideoSearch_PluginViewItemManager viewItemManager, XProtect_VideoSearch_PluginSettingsPanelPlugin settingsPanelPlugin)
        {
            _viewItemManager = viewItemManager;

            _settingsPanelPlugin = settingsPanelPlugin;

            _settingsPanelPlugin.LoadProperties(false);

            corvoAddress = _settingsPanelPlugin.GetProperty(_propertyId_corvoAddress);
            exportPath = _settingsPanelPlugin.GetProperty(_propertyId_exportDir);

            // An export needs both the server address and the folder, so if either is missing the
            // user is told and construction stops here.
            if (string.IsNullOrEmpty(corvoAddress) || string.IsNullOrEmpty(exportPath))
            {
                System.Windows.MessageBox.Show("Please initialize Corvo Identify Video Search plugin settings.");
                return;
            }

            InitializeComponent();

            // The server is queried on the thread that builds the control, before either grid is
            // made visible.
            maxExportTimeMin = CorvoConnectionService.GetMaxExportDuration(corvoAddress);

            if (maxExportTimeMin == -1)
            {
                label_connectionError.Content = "Could not connect to Corvo Identify with '" + corvoAddress + "' address.";
                grid_main.Visibility = System.Windows.Visibility.Hidden;
                grid_tryConnection.Visibility = System.Windows.Visibility.Visible;
                return;
            }

            grid_main.Visibility = System.Windows.Visibility.Visible;
            grid_tryConnection.Visibility = System.Windows.Visibility.Hidden;

            // The default window is the 30 minutes ending five minutes ago. For example, opened at
            // 12:00 it spans 11:25 to 11:55.
            dateTimePicker_exportStart.Value = DateTime.Now.AddMinutes(-35);
            dateTimePicker_exportEnd.Value = DateTime.Now.AddMinutes(-5);

            slider_threshold.Value = defaultThreshold;
            textbox_threshold.Text = defaultThreshold.ToString();
        }

        private static System.Windows.Media.Color GetWindowsMediaColor(System.Drawing.Color inColor)
        {
            // Copies alpha, red, green and blue one to one. For example, GDI (255, 10, 20, 30)
            // becomes media ARGB (255, 10, 20, 30).
            return System.Windows.Media.Color.FromArgb(inColor.A, inColor.R, inColor.G, inColor.B);
        }

        #region Private methods
        private void SetUpApplicationEventListeners()
        {
            // The returned receiver object is kept so that Close can unregister the same
            // registration.
            _themeChangedReceiver = EnvironmentManager.Instance.RegisterReceiver(
                ThemeChangedIndicationHandler,
                new MessageIdFilter(MessageId.SmartClient.ThemeChangedIndication));
        }

        private void RemoveApplicationEventListeners()
        {
            EnvironmentManager.Instance.UnRegisterReceiver(_themeChangedReceiver);
            _themeChangedReceiver = null;
        }
        #endregion

        #region Overridden methods
        public override void Init()
        {
            SetUpApplicationEventListeners();
            // The flag is cleared here so that a view item initialised again lets a new polling
            // thread keep running.
            _shutDown = false;
        }
        
        public override void Close()
        {
            RemoveApplicationEventListeners();
            // A polling thread that sees this flag leaves its loop and cancels the running export.
            _shutDown = true;
        }
        #endregion

        #region Control generated events
        // Example handling of mouse events on ViewItemWpfUserControl - for user interaction detection
        private void ViewItemWpfUserControl_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                FireClickEvent();
            }
            else if (e.ChangedButton == MouseButton.Right)
            {
                FireRightClickEvent(e);
            }
        }

        // Example handling of mouse events on ViewItemWpfUserControl - for user interaction detection
        private void ViewItemWpfUserControl_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                FireDoubleClickEvent();
            }
        }

        #region Example ViewManagerWpfUserControlRightClickEvent
        /// <summary>
        /// Delegate for firing RightClickEvent - to enable ViewManagerRightClickEventHandler.
        /// </summary>
        public event EventHandler RightClickEvent;

        #region protected virtual FireRightClickEvent(EventArgs e)
        /// <summary>
        /// FireRightClickEvent informs anyone who is subscribing that the user has done a Right-click on the control.
        /// </summary>
        /// <param name="e">Event arguments to be passed with the event. This may be null.</param>
        protected virtual void FireRightClickEvent(EventArgs e)
        {
            // Raised only when there is a subscriber. The arguments are passed through as given.
            if (RightClickEvent != null)
                RightClickEvent(this, e);
        }
        #endregion
        #endregion
        #endregion

        #region ApplicationEvent handling
        /// <summary>
        /// Handle indication from the messaging that the selected theme has change to another theme.
        /// </summary>
        /// <param name="message"><see cref="VideoOS.Platform.Messaging.Message"/></param>
        /// <returns><see cref="VideoOS.Platform.Messaging.Message"/></returns>
        private object ThemeChangedIndicationHandler(Message message, FQID destination, FQID source)
        {
            return null;
        }
        #endregion

        private void Button_selectCamera_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The picker lists only cameras from the system-defined hierarchy. The chosen item is
            // kept in _selectedCamera, which EnableCreateButton requires and the export uses for
            // its name and source.
            ItemPickerForm f = new ItemPickerForm();
            f.KindFilter = Kind.Camera;
            f.AutoAccept = true;
            f.Init(Configuration.Instance.GetItems(ItemHierarchy.SystemDefined));
            if (f.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                _selectedCamera = f.SelectedItem;
                buttonText_selectCamera.Text = _selectedCamera.Name;
                EnableCreateButton();
            }
        }

        private void Button_createExport_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            label_error.Visibility = System.Windows.Visibility.Hidden;
            label_info.Visibility = System.Windows.Visibility.Hidden;

            progressBar_export.Value = 0;
            progressBar_export.Foreground = System.Windows.Media.Brushes.ForestGreen;

            try
            {
                // The picker text is parsed rather than Value, using the current culture. Any text
                // that does not match the pattern lands in the catch and stops the export.
                exportStartTime = DateTime.ParseExact(dateTimePicker_exportStart.Text + ".000", dateTimePickerFormat, CultureInfo.CurrentCulture);
                exportEndTime = DateTime.ParseExact(dateTimePicker_exportEnd.Text + ".000", dateTimePickerFormat, CultureInfo.CurrentCulture);
            }
            catch
            {
                ShowError("Export times could not parse.");
                return;
            }

            // The end may be at most maxExportTimeMin after the start. With a maximum of 30, a
            // start of 10:00 and an end of 10:30 pass, because 10:30 is not earlier than 10:30,
            // but an end of 10:31 is rejected.
            if (exportStartTime.AddMinutes(maxExportTimeMin) < exportEndTime)
            {
                ShowError("The selected export interval couldn't be longer than '" + maxExportTimeMin + "' minutes.");
                return;
            }

            _exporter = new MKVExporter();
            _exporter.Filename = GenerateExportFileName(_selectedCamera.Name, exportStartTime, exportEndTime) + ".mkv";
            // Each export gets its own subfolder named from the current time down to the second.
            // That folder is later given to the server as the search source.
            _exporter.Path = exportPath + "\\corvo_" + DateTime.Now.ToString(exportNameTimeFormat);
            _exporter.CameraList.Add(_selectedCamera);

            // The folder is created before Init and StartExport so the exporter has somewhere to
            // write.
            Directory.CreateDirectory(_exporter.Path);

            try
            {
                _exporter.Init();
                _exporter.StartExport(exportStartTime, exportEndTime);

                progressBar_export.Visibility = System.Windows.Visibility.Visible;
                // Polling runs off the UI thread so the view stays responsive. The thread reaches
                // the controls only through UpdateProgress and ShowError, which marshal to the
                // Dispatcher.
                Thread updateProgressThread = new Thread(UpdateProgressThread);
                updateProgressThread.Start();
            }
            catch (Exception ex)
            {
                ShowError(ex.Message);
                return;
            }

            // Cancel and Create share one grid cell. Cancel is shown while the export runs, and
            // ShowError, ShowInfo and the 100 percent branch switch back to Create.
            button_cancelExport.IsEnabled = true;
            button_createExport.IsEnabled = false;

            button_cancelExport.Visibility = System.Windows.Visibility.Visible;
            button_createExport.Visibility = System.Windows.Visibility.Hidden;
        }

        private void Button_cancelExport_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The polling thread sees the result of the cancel through LastError and reports it.
            _exporter.Cancel();
        }

        private void DateTimePicker_ValueChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<object> e)
        {
            EnableCreateButton();
        }

        private void EnableCreateButton()
        {
            // A lifted DateTime comparison is false when either picker is empty. So the button is
            // enabled only with a camera chosen, both times set, and the start strictly earlier
            // than the end.
            button_createExport.IsEnabled = _selectedCamera != null && dateTimePicker_exportStart.Value < dateTimePicker_exportEnd.Value;
            progressBar_export.Visibility = System.Windows.Visibility.Hidden;
        }

        private string GenerateExportFileName(string cameraName, DateTime startTime, DateTime endTime)
        {
            // The camera name and both times are joined and all spaces removed. The times are
            // written as digits, like the export folder's name, so the name holds no slash or colon.
            return("corvo_" + cameraName + startTime.ToString(exportNameTimeFormat) + "_" + endTime.ToString(exportNameTimeFormat)).Replace(" ", "");
        }

        private void UpdateProgressThread()
        {
            // LastError stays at -1 while the export is running. Any other value, or a shutdown,
            // ends the loop.
            while (!_shutDown && _exporter.LastError == -1)
            {
                UpdateProgress(_exporter.Progress);
                Thread.Sleep(100);
            }

            if (_shutDown)
            {
                // When the view is closing, the export is cancelled and no message is shown.
                _exporter.Cancel();
            }
            else
            {
                // A code of 0 means success, and progress is forced to 100 so that the search is
                // submitted. A code of 1 is reported as a cancel and returns without EndExport.
                // Any other code shows the exporter's own error text.
                if (_exporter.LastError == 0)
                    UpdateProgress(100);
                else if (_exporter.LastError == 1)
                {
                    ShowError("Export cancelled.");
                    return;
                }
                else
                    ShowError(_exporter.LastErrorString);

                _exporter.EndExport();
            }
        }

        private void UpdateProgress(int progress)
        {
            if (!this.CheckAccess())
            {
                // Invoke blocks the polling thread until the UI thread has applied the value, so
                // updates arrive in order.
                this.Dispatcher.Invoke(new UpdateProgressDelegate(UpdateProgress), progress);
            }
            else
            {
                progressBar_export.Value = progress;

                if (progress == 100)
                {
                    // The text box is set from the slider so that the shown threshold matches the
                    // one submitted. For example, after a typed "120" was refused and the slider
                    // stayed at 92, the box shows 92 again.
                    textbox_threshold.Text = ((int)slider_threshold.Value).ToString();
                    // The export folder, camera name, start time and threshold together make up
                    // the search job. A false return is shown as an error and turns the bar red.
                    if (CorvoConnectionService.CreateVideoSearch(_exporter.Path, corvoAddress, _selectedCamera.Name, exportStartTime, (int)slider_threshold.Value))
                        ShowInfo("Face recognition search began with export. Recognition alarms will appear in the 'Alarm Manager' tab.");
                    else
                    {
                        ShowError("Face recognition search couldn't began with export.");
                        progressBar_export.Foreground = System.Windows.Media.Brushes.Red;
                    }

                    // The buttons are restored whether or not the search was accepted, so another
                    // export can be started.
                    button_cancelExport.IsEnabled = false;
                    button_createExport.IsEnabled = true;

                    button_cancelExport.Visibility = System.Windows.Visibility.Hidden;
                    button_createExport.Visibility = System.Windows.Visibility.Visible;
                }
            }
        }

        private void ShowError(string error)
        {
            if (!this.CheckAccess())
            {
                // Can be called from the polling thread or the UI thread. Off the UI thread it
                // re-enters itself through the Dispatcher before touching any control.
                this.Dispatcher.Invoke(new ShowErrorDelegate(ShowError), error);
            }
            else
            {
                textBlock_error.Text = error;

                // Any error ends the current run, so Cancel is hidden and Create is shown and
                // enabled again. The error and info labels are mutually exclusive.
                button_cancelExport.IsEnabled = false;
                button_createExport.IsEnabled = true;
                button_cancelExport.Visibility = System.Windows.Visibility.Hidden;
                button_createExport.Visibility = System.Windows.Visibility.Visible;

                label_error.Visibility = System.Windows.Visibility.Visible;
                label_info.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        private void ShowInfo(string message)
        {
            if (!this.CheckAccess())
            {
                // Marshals itself to the UI thread in the same way as ShowError, and hides the
                // error label so only the info message is shown.
                this.Dispatcher.Invoke(new ShowInfoDelegate(ShowInfo), message);
            }
            else
            {
                textBlock_info.Text = message;

                button_cancelExport.IsEnabled = false;
                button_cancelExport.Visibility = System.Windows.Visibility.Hidden;
                button_createExport.Visibility = System.Windows.Visibility.Visible;

                label_error.Visibility = System.Windows.Visibility.Hidden;
                label_info.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// Delegate types used to re-invoke the helpers on the UI thread.
        /// </summary>
        private delegate void ShowErrorDelegate(string error);
        private delegate void ShowInfoDelegate(string message);
        private delegate void UpdateProgressDelegate(int progress);

        private void Textbox_threshold_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            // Both threshold events can fire while InitializeComponent is still assigning the
            // named controls, so either control may still be null here.
            if (slider_threshold == null || textbox_threshold == null)
                return;

            if (!string.IsNullOrEmpty(textbox_threshold.Text))
            {
                int val;

                // Only whole numbers from 45 to 99 reach the slider. Text such as "120" or "abc"
                // leaves the slider unchanged while the box keeps what was typed.
                if (int.TryParse(textbox_threshold.Text, out val) && (val >= minThreshold) && !(val > maxThreshold))
                {
                    slider_threshold.Value = val;
                }
            }
        }

        private void Slider_threshold_ValueChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<double> e)
        {
            if (slider_threshold == null || textbox_threshold == null)
                return;

            // Setting the text raises TextChanged, which sets the slider to the same value. WPF
            // raises no new ValueChanged for an unchanged value, so the two handlers do not loop.
            textbox_threshold.Text = ((int)e.NewValue).ToString();
        }

        private void Button_tryConnection_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Repeats the constructor's server check and the form defaults, so a failed connection
            // can be retried without reopening the view item.
            maxExportTimeMin = CorvoConnectionService.GetMaxExportDuration(corvoAddress);

            if (maxExportTimeMin == -1)
            {
                label_connectionError.Content = "Could not connect to Corvo Identify with '" + corvoAddress + "' address.";
                grid_main.Visibility = System.Windows.Visibility.Hidden;
                grid_tryConnection.Visibility = System.Windows.Visibility.Visible;
                return;
            }

            grid_main.Visibility = System.Windows.Visibility.Visible;
            grid_tryConnection.Visibility = System.Windows.Visibility.Hidden;

            dateTimePicker_exportStart.Value = DateTime.Now.AddMinutes(-35);
            dateTimePicker_exportEnd.Value = DateTime.Now.AddMinutes(-5);

            slider_threshold.Value = defaultThreshold;
            textbox_threshold.Text = defaultThreshold.ToString();
        }
    }
}
