/*
 * Data holders for the web service's firmware and software answers: each answer wraps one result
 * object, and FirmwareRequest carries the id and app name of a firmware query.
 */
namespace QuameTix
{
    public class ServerFwResult
    {
        public FirmwareResult firmware;
    }

    public class ServerSwResult
    {
        public SoftwareResult software;
    }

    public class SoftwareResult
    {
        public string title;
        public string type;
        public string version;
        public string url;
        public string changelog;
    }

    public class FirmwareResult
    {
        public string compatibility_id;
        public string app_name;
        public string version;
        public string file_name;
        public string file_path;
        public string last_updated;
        public string changelog;
    }

    public class FirmwareRequest
    {
        /// <summary>
        /// The request sends the id as a number, while FirmwareResult returns compatibility_id as a
        /// string.
        /// </summary>
        public int compatibility_id;
        public string app_name;
    }
}
