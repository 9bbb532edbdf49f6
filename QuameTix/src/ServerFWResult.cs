/*
 * Two holder classes, each with a single public field for a firmware or a software result, so that
 * server replies can be mapped with Json.NET.
 */
using Newtonsoft.Json;

namespace QuameTix
{
    public class ServerFWResult
    {
        public FirmwareResult firmware;
    }

    public class ServerSWResult
    {
        public SoftwareResult software;
    }
}
