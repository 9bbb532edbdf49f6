using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Windows.Forms;
using Newtonsoft.Json;

namespace QuameTix
{
    /// <summary>
    /// Copying this struct copies sendingAddress, because GroupAddress is a struct. The copy shares
    /// the listeningAddresses, operationIDs and filterIDs lists with the original.
    /// </summary>
    public struct KNXComObject
    {
        public string description;
        public string allowedValues; // empty if not overriden

        /// <summary>
        /// The U property of the flags attribute.
        /// </summary>
        public bool U;
        /// <summary>
        /// The T property of the flags attribute.
        /// </summary>
        public bool T;
        /// <summary>
        /// The "Ri" property of the flags attribute.
        /// </summary>
        public bool Ri;
        /// <summary>
        /// The W property of the flags attribute.
        /// </summary>
        public bool W;
        /// <summary>
        /// The R property of the flags attribute.
        /// </summary>
        public bool R;
        public bool commEnabled;

        public int priority;

        /// <summary>
        /// This is an int, while configID and conversionID are short. Assigning between them needs
        /// an explicit cast, and values above 32767 do not fit the short fields.
        /// </summary>
        public int externalID;
        /// <summary>
        /// The config identification number. It is an index in internal models.
        /// </summary>
        public short configID;

        /// <summary>
        /// Group address ID: configID of the writing group address (0 if customized, to be determined by the index of the list element search).
        /// </summary>
        public short updateGA;

        /// <summary>
        /// List of operations to be performed on data.
        /// </summary>
        public List<ConversionID> operationIDs;
        /// <summary>
        /// List of filters to be performed on data.
        /// </summary>
        public List<ConversionID> filterIDs;
        /// <summary>
        /// The conversion identification number
        /// </summary>
        public short conversionID;

        public bool useLinkTables;
        /// <summary>
        /// This holds its own GroupAddress value. Changing an entry in some other list of group
        /// addresses does not update it.
        /// </summary>
        public GroupAddress sendingAddress;
        /// <summary>
        /// The list of listening group addresses assigned to this object.
        /// </summary>
        /// <seealso cref="QuameTix.ConversionID" />
        public List<GroupAddress> listeningAddresses;
        public DPT dpt;
        public bool isVirtual;
        public bool isGeneral;
        public bool isFixed;
    }

    /// <summary>
    /// Group address struct: address and unique identifier.
    /// </summary>
    public struct GroupAddress
    {
        public short index;
        /// <summary>
        /// Unsigned, 0 - 65535. Taking a value from KNXProjGroupAddress.address needs a cast that
        /// maps negative shorts back up, e.g. -32767 becomes 32769.
        /// </summary>
        public ushort address;
        public string addressString;
    }

    /// <summary>
    /// Structure defining the auto enum properties
    /// </summary>
    /// <seealso cref="QuameTix.DPT"/>
    public struct KNXAutoEnumStruct
    {
        public int startAddress;
        public int increment;
        public int level;
    }

    public struct KNXTempSensor
    {
        public bool enabled;
    }
}
