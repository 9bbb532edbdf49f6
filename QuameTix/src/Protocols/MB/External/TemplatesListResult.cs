/*
 * Root of the templates/list answer; GetTemplatesList treats a missing array as ERROR_JSON.
 */
namespace QuameTix.Protocols.MB.External
{
    using System.Collections.Generic;
    public class TemplatesListResult
    {
        public List<TemplateResult> templates { get; set; }
    }
}
