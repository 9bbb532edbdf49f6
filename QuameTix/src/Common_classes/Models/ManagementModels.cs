/*
 * Plain property classes that describe manufacturers, device models, protocols and templates.
 * TemplateResult ties one manufacturer, one model and an internal and external protocol to a
 * template file and version, and the two list classes each wrap one list of these entries.
 */
namespace QuameTix
{
    public class ManufacturerListResult
    {
        public System.Collections.Generic.List<ManufacturerResult> manufacturers { get; set; }
    }

    public class ManufacturerResult
    {
        public int id { get; set; }
        public string name { get; set; }
    }

    public class ModelResult
    {
        public int id { get; set; }
        public string name { get; set; }
        public string version { get; set; }
    }

    public class ProtocolResult
    {
        public int id { get; set; }
        public string name { get; set; }
    }

    public class TemplateResult
    {
        public int id { get; set; }
        /// <summary>
        /// Nested entries are whole objects rather than ids, so any of them is null until it is
        /// assigned.
        /// </summary>
        public ManufacturerResult manufacturer { get; set; }
        public ModelResult model { get; set; }
        public ProtocolResult protocolInternal { get; set; }
        public ProtocolResult protocolExternal { get; set; }
        public string file { get; set; }
        public string version { get; set; }
    }

    public class TemplatesListResult
    {
        public System.Collections.Generic.List<TemplateResult> templates { get; set; }
    }
}
