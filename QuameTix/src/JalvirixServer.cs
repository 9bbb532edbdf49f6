using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Windows.Forms;
using MetroFramework;
using Newtonsoft.Json;
using QuameTix.Properties;

namespace QuameTix
{
    /// <summary>
    /// Client of the manufacturer's web service: last software version, last firmware of an
    /// application and its download. The service's address is the appSettings key
    /// "WebServiceAddress" of the program's config file.
    /// </summary>
    public class JalvirixServer
    {
        private const int TIMEOUT_MILISECONDS = 10000;

        /// <summary>
        /// Raised when the server has a newer firmware than the device and the caller only checks.
        /// The sender is the server's Version, the first argument the FirmwareResult.
        /// </summary>
        public event EventHandler<MyEventArgs> FirmwareAvailable;

        /// <summary>
        /// Set by the caller when the user declines the firmware or its download fails. It is not
        /// cleared here: the caller clears it once it has acted on it.
        /// </summary>
        public bool CancelFWUpdate { get; set; }

        /// <summary>
        /// Path of the last firmware file downloaded.
        /// </summary>
        public string OutputFile { get; private set; }

        /// <summary>
        /// Base address of the web service, always ending in '/'.
        /// </summary>
        public static string ServiceAddress
        {
            get
            {
                string address = ConfigurationManager.AppSettings["WebServiceAddress"];
                if (string.IsNullOrEmpty(address))
                    address = "https://www.vendor.example/";
                return address.EndsWith("/") ? address : address + "/";
            }
        }

        /// <summary>
        /// Asks the server for the last version of a software (e.g. "MAPS").
        /// </summary>
        public static SoftwareResult GetSoftwareLastVersion(string softwareType, out ServerError error)
        {
            string reply = Request(ServiceAddress + "v1/software-last-version/" + softwareType, null, out error);
            if (error != ServerError.NONE)
                return null;
            try
            {
                ServerSwResult result = JsonConvert.DeserializeObject<ServerSwResult>(reply);
                if (result == null || result.software == null)
                {
                    error = ServerError.ERROR_JSON;
                    return null;
                }
                return result.software;
            }
            catch (JsonException)
            {
                error = ServerError.ERROR_JSON;
                return null;
            }
        }

        /// <summary>
        /// Asks the server for the last firmware of an application.
        /// </summary>
        private static FirmwareResult GetFirmwareLastVersion(string appName, string compID, out ServerError error)
        {
            // The body of a JalvirixServerRequest: {"firmware": {"compatibility_id": .., "app_name": ..}}.
            var request = new
            {
                firmware = new FirmwareRequest { app_name = appName, compatibility_id = Convert.ToInt32(compID) }
            };
            string reply = Request(ServiceAddress + "v1/firmware-last-version/", JsonConvert.SerializeObject(request), out error);
            if (error != ServerError.NONE)
                return null;
            try
            {
                ServerFwResult result = JsonConvert.DeserializeObject<ServerFwResult>(reply);
                if (result == null || result.firmware == null)
                {
                    error = ServerError.ERROR_JSON;
                    return null;
                }
                return result.firmware;
            }
            catch (JsonException)
            {
                error = ServerError.ERROR_JSON;
                return null;
            }
        }

        /// <summary>
        /// Looks on the server for a firmware newer than the device's. With checkOnly,
        /// FirmwareAvailable is raised and its handler downloads (DownloadFirmwareFromServer);
        /// otherwise it is downloaded here. Returns true when the server has a newer firmware;
        /// outputFile (and OutputFile) is the file downloaded, if any.
        /// </summary>
        /// <param name="showMessages">Tells the user when there is nothing newer or the server failed.</param>
        public bool DownloadFirmwareIfNeed(string appName, string appVersion, string compID, out string outputFile, bool showMessages = true, bool checkOnly = false)
        {
            outputFile = "";
            OutputFile = "";
            ServerError error;
            FirmwareResult firmware = GetFirmwareLastVersion(appName, compID, out error);
            if (firmware == null)
            {
                if (showMessages)
                    ShowMessage(GetErrorMessage(error));
                return false;
            }

            Version serverVersion;
            Version deviceVersion;
            if (!Version.TryParse(firmware.version, out serverVersion) || !Version.TryParse(appVersion, out deviceVersion))
            {
                if (showMessages)
                    ShowMessage(Resources.error_serverJson);
                return false;
            }
            if (serverVersion <= deviceVersion)
            {
                if (showMessages)
                    ShowMessage(Resources.message_FirmUpToDate);
                return false;
            }

            if (checkOnly)
            {
                EventHandler<MyEventArgs> ev = FirmwareAvailable;
                if (ev != null)
                    ev.Invoke(serverVersion, new MyEventArgs(firmware));
            }
            else if (!DownloadFirmwareFromServer(serverVersion, firmware))
            {
                if (showMessages)
                    ShowMessage(Resources.message_fwUpdateError);
                CancelFWUpdate = true;
            }
            outputFile = OutputFile;
            return true;
        }

        /// <summary>
        /// Downloads the firmware file into the temporary folder and keeps its path in OutputFile.
        /// </summary>
        public bool DownloadFirmwareFromServer(Version serverVersion, FirmwareResult firmware)
        {
            string fileName = string.IsNullOrEmpty(firmware.file_name) ? firmware.app_name + "_" + serverVersion + ".bin" : firmware.file_name;
            string path = Path.Combine(Path.GetTempPath(), fileName);
            try
            {
                using (JalvirixWebClient client = new JalvirixWebClient { Timeout = TIMEOUT_MILISECONDS })
                {
                    client.DownloadFile(new Uri(new Uri(ServiceAddress), firmware.file_path), path);
                }
            }
            catch (Exception)
            {
                return false;
            }
            OutputFile = path;
            return true;
        }

        /// <summary>
        /// GET (no body) or POST of a JSON body. The error tells a server that could not be reached
        /// from one that answered with an error.
        /// </summary>
        private static string Request(string url, string jsonBody, out ServerError error)
        {
            try
            {
                using (JalvirixWebClient client = new JalvirixWebClient { Timeout = TIMEOUT_MILISECONDS })
                {
                    client.Headers[HttpRequestHeader.ContentType] = "application/json";
                    string reply = jsonBody == null ? client.DownloadString(url) : client.UploadString(url, jsonBody);
                    error = ServerError.NONE;
                    return reply;
                }
            }
            catch (WebException ex)
            {
                HttpWebResponse response = ex.Response as HttpWebResponse;
                if (response == null)
                    error = ServerError.ERROR_CONNECTING;
                else if (response.StatusCode == HttpStatusCode.NotFound)
                    error = ServerError.ERROR_NOTFOUND;
                else
                    error = ServerError.ERROR_REQUEST;
                return null;
            }
        }

        private static string GetErrorMessage(ServerError error)
        {
            switch (error)
            {
                case ServerError.ERROR_NOTFOUND: return Resources.error_serverNotFound;
                case ServerError.ERROR_JSON: return Resources.error_serverJson;
                case ServerError.ERROR_REQUEST: return Resources.error_serverRequest;
                default: return Resources.error_serverConnecting;
            }
        }

        private static void ShowMessage(string message)
        {
            if (Application.OpenForms.Count > 0)
                MetroMessageBox.Show(Application.OpenForms[0], message, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }
    }
}
