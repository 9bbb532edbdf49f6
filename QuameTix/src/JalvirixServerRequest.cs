using System.Linq;

namespace QuameTix
{
    /**
     * Class for serializing data to request templates and firmware files from Jalvirix servers
     */
    public class JalvirixServerRequest
    {
        /// <summary>
        /// The only member, so a serialized request carries just the firmware part.
        /// </summary>
        public FirmwareRequest firmware;
    }
}
