/*
 * Stands in for the XProtect client SDK's MKV export (VideoOS.Platform.Data), which is not served
 * by NuGet. There is no recording server here: the export writes a placeholder file named Filename
 * into Path in the background, with Progress going from 0 to 100. LastError is -1 while it runs,
 * 0 when it is done, 1 after Cancel and 2 when the file can't be written.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace VideoOS.Platform.Data
{
    public class MKVExporter
    {
        private volatile bool _cancelled;
        private Thread _exportThread;

        public string Filename { get; set; }
        public string Path { get; set; }
        public List<Item> CameraList { get; } = new List<Item>();
        public int Progress { get; private set; }
        public int LastError { get; private set; } = -1;
        public string LastErrorString { get; private set; } = string.Empty;

        public void Init()
        {
            if (CameraList.Count == 0)
                throw new InvalidOperationException("No camera to export.");
            if (!Directory.Exists(Path))
                throw new InvalidOperationException("The export folder '" + Path + "' does not exist.");
        }

        public bool StartExport(DateTime startTime, DateTime endTime)
        {
            LastError = -1;
            Progress = 0;
            _cancelled = false;
            _exportThread = new Thread(() => Export(startTime, endTime)) { IsBackground = true };
            _exportThread.Start();
            return true;
        }

        private void Export(DateTime startTime, DateTime endTime)
        {
            try
            {
                using (var writer = new StreamWriter(System.IO.Path.Combine(Path, Filename)))
                {
                    writer.WriteLine(CameraList[0].Name + " " + startTime.ToString("o") + " " + endTime.ToString("o"));
                    // Progress stays below 100 until LastError says the export is done.
                    for (Progress = 0; Progress < 99; Progress++)
                    {
                        if (_cancelled)
                        {
                            LastErrorString = "Export cancelled.";
                            LastError = 1;
                            return;
                        }
                        Thread.Sleep(20);
                    }
                }
                LastError = 0;
                Progress = 100;
            }
            catch (Exception ex)
            {
                LastErrorString = ex.Message;
                LastError = 2;
            }
        }

        public void Cancel()
        {
            _cancelled = true;
        }

        public void EndExport()
        {
            _exportThread?.Join();
        }
    }
}
