using RestSharp;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;

namespace XProtect_VideoSearch_Plugin.Services
{
    class CorvoConnectionService
    {
        static string maxExportDurationAddress = "/api/xprotect/maxExportDuration";
        static string createVideoSearchAddress = "/api/xprotect/createVideoSearch";
        static string parameter_cameraName = "cameraName";
        static string parameter_startTime = "startTime";
        static string parameter_threshold = "recognitionThreshold";
        static string parameter_video = "file";
        static string exportStartTimeFormat = "yyyy/MM/dd HH:mm:ss.fff";

        public static int GetMaxExportDuration(string corvoAddress)
        {
            if (!corvoAddress.StartsWith("http"))
                corvoAddress = "http://" + corvoAddress;
            try
            {

                var client = new RestClient(corvoAddress);
                var request = new RestRequest(maxExportDurationAddress, Method.GET);
                var result = client.Execute(request);
                // Any body that is not a plain integer makes int.Parse throw, and the catch turns
                // that into -1.
                return int.Parse(result.Content);

            }
            catch
            {
                return -1;
            }
        }

        public static bool CreateVideoSearch(string exportsLocation, string corvoAddress, string cameraName, DateTime startTime, int threshold)
        {
            if (!corvoAddress.StartsWith("http"))
                corvoAddress = "http://" + corvoAddress;
            try
            {
                // Searches subfolders too. The extension match is case-sensitive, so ".MKV" files
                // are skipped. A missing folder throws, and the catch returns false.
                var allfiles = Directory.GetFiles(exportsLocation, "*.*", SearchOption.AllDirectories)
    .Where(file => new[] { ".mkv" }.Contains(Path.GetExtension(file))).ToList();
                // Returns false without contacting the server when no files were found.
                if (allfiles.Count == 0)
                    return false;

                // The local time is converted to UTC and formatted as year/month/day, 24-hour time
                // and milliseconds. The invariant culture keeps "/" and ":" literal.
                var startTimeUTCString = startTime.ToUniversalTime().ToString(exportStartTimeFormat, CultureInfo.InvariantCulture);


                var client = new RestClient(corvoAddress);
                var request = new RestRequest(createVideoSearchAddress, Method.POST);
                request.AddParameter(parameter_cameraName, cameraName);
                request.AddParameter(parameter_startTime, startTimeUTCString);
                request.AddParameter(parameter_threshold, threshold);

                foreach (var file in allfiles)
                {
                    // Every file is added under the same form field name, giving one multipart
                    // request.
                    request.AddFile(parameter_video, file);

                }

                IRestResponse response = client.Execute(request);

                // Only status 200 counts as success. Any other status, even another 2xx code,
                // returns false.
                return response.StatusCode.Equals(System.Net.HttpStatusCode.OK);
            }
            catch
            {
                return false;
            }

        }


    }
}
