/*
 * One manufacturer entry of the service's JSON, matched by name.
 */
namespace QuameTix.Protocols.MB.External
{
    public class ManufacturerResult
    {
        public int id { get; set; }
        public string name { get; set; }
    }
}
