/*
 * The device model of a template: id, name and version string.
 */
namespace QuameTix.Protocols.MB.External
{
    public class ModelResult
    {
        public int id { get; set; }
        public string name { get; set; }
        public string version { get; set; }
    }
}
