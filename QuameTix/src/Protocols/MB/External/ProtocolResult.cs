/*
 * One protocol of a template, either its internal or external side.
 */
namespace QuameTix.Protocols.MB.External
{
    public class ProtocolResult
    {
        public int id { get; set; }
        public string name { get; set; }
    }
}
