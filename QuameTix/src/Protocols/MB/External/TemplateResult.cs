/*
 * One entry of the templates list answer, nesting its manufacturer, model and two protocols beside
 * the file and version strings.
 */
namespace QuameTix.Protocols.MB.External
{
    public class TemplateResult
    {
        public int id { get; set; }
        public ManufacturerResult manufacturer { get; set; }
        public ModelResult model { get; set; }
        public ProtocolResult protocolInternal { get; set; }
        public ProtocolResult protocolExternal { get; set; }
        public string file { get; set; }
        public string version { get; set; }
    }
}
