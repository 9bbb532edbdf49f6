/*
 * Deserialization target of the manufacturers answer in GetManufacturersList.
 */
namespace QuameTix.Protocols.MB.External
{
    using System.Collections.Generic;
    public class ManufacturerListResult
    {
        public List<ManufacturerResult> manufacturers { get; set; }
    }
}
