/*
 * Fetches JSON from a web service and turns it into result objects for two list calls. Both public
 * calls build a path relative to Address and go through Request, which maps network, HTTP and JSON
 * failures to a ServerError and returns null on any of them. The callers treat null or a missing
 * array as ERROR_JSON and hand back an empty list on each reported error. The protocol pair fixed
 * at construction only shapes the templates query.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Net;
using Newtonsoft.Json;

namespace QuameTix
{
    /// <summary>
    /// Client of the maker's template web service: lists the manufacturers and the device templates
    /// for one pair of protocols. A template's file is a URL that frmDownloadUpdateDlg downloads.
    /// The service's address is the appSettings key TemplateServerAddress.
    /// </summary>
    public class TemplateServer
    {
        public const string ADDRESS_SETTING = "TemplateServerAddress";
        const string DEFAULT_ADDRESS = "http://127.0.0.1:8085/";
        const int TIMEOUT_MS = 10000;

        /// <summary>
        /// Their ToString names become the internal and external query values.
        /// </summary>
        Internal_Protocol _intProtocol;
        External_Protocol _extProtocol;

        public TemplateServer(Internal_Protocol intProtocol, External_Protocol extProtocol)
        {
            _intProtocol = intProtocol;
            _extProtocol = extProtocol;
        }

        /// <summary>
        /// Base address of the service, always ending with '/'.
        /// </summary>
        public static string Address
        {
            get
            {
                string address = ConfigurationManager.AppSettings[ADDRESS_SETTING];
                if (String.IsNullOrEmpty(address))
                    address = DEFAULT_ADDRESS;
                // The trailing slash matters because Request resolves paths against this base: a
                // base path ending in api without the slash would lose that segment when
                // templates/list is resolved, while with it the result is api/templates/list.
                return address.EndsWith("/") ? address : address + "/";
            }
        }

        /// <summary>
        /// GET templates/manufacturers, answered with {"manufacturers":[{"id":..,"name":..}]}.
        /// </summary>
        public List<ManufacturerResult> GetManufacturersList(out ServerError error)
        {
            ManufacturerListResult result = Request<ManufacturerListResult>("templates/manufacturers", out error);
            if (error != ServerError.NO_ERROR)
                return new List<ManufacturerResult>();
            // A body of JSON null deserializes to null, and a body without the manufacturers key
            // leaves the list null; both count as ERROR_JSON.
            if (result == null || result.manufacturers == null)
            {
                error = ServerError.ERROR_JSON;
                return new List<ManufacturerResult>();
            }
            return result.manufacturers;
        }

        /// <summary>
        /// GET templates/list?internal=..&amp;external=.. (the protocols' names), answered with
        /// {"templates":[TemplateResult...]}. No template for the pair is ERROR_NOTFOUND.
        /// </summary>
        public List<TemplateResult> GetTemplatesList(out ServerError error)
        {
            // Escaping keeps a name containing spaces or '&' from breaking the query.
            string query = "templates/list?internal=" + Uri.EscapeDataString(_intProtocol.ToString()) +
                "&external=" + Uri.EscapeDataString(_extProtocol.ToString());
            TemplatesListResult result = Request<TemplatesListResult>(query, out error);
            if (error != ServerError.NO_ERROR)
                return new List<TemplateResult>();
            if (result == null || result.templates == null)
            {
                error = ServerError.ERROR_JSON;
                return new List<TemplateResult>();
            }
            // An empty array is reported as ERROR_NOTFOUND, though the empty list is still
            // returned.
            if (result.templates.Count == 0)
                error = ServerError.ERROR_NOTFOUND;
            return result.templates;
        }

        T Request<T>(string relativeUrl, out ServerError error) where T : class
        {
            string json;
            try
            {
                // A new client for each request, disposed by using, with TIMEOUT_MS as its
                // Timeout.
                using (JalvirixWebClient client = new JalvirixWebClient { Timeout = TIMEOUT_MS })
                {
                    json = client.DownloadString(new Uri(new Uri(Address), relativeUrl));
                }
            }
            catch (WebException ex)
            {
                // No HTTP response, as when the host can't be reached or the request times out, is
                // a connection error; a 404 is not found; any other status is a request error.
                HttpWebResponse response = ex.Response as HttpWebResponse;
                if (response == null)
                    error = ServerError.ERROR_CONNECTING;
                else if (response.StatusCode == HttpStatusCode.NotFound)
                    error = ServerError.ERROR_NOTFOUND;
                else
                    error = ServerError.ERROR_REQUEST;
                return null;
            }

            try
            {
                // Set before deserializing because an out parameter must be assigned on every
                // return; a JsonException then overwrites it.
                error = ServerError.NO_ERROR;
                return JsonConvert.DeserializeObject<T>(json);
            }
            catch (JsonException)
            {
                error = ServerError.ERROR_JSON;
                return null;
            }
        }
    }
}
