/*
 * Plain data holders for a Modbus master setup. TCP nodes carry lists of devices, and objects tie
 * a signal to a device, a register address and read and write function codes. Poll records
 * describe a register span on one device read with one function. No logic or shared state lives
 * here. Since these are structs, a copy is independent except for its List fields, which still
 * point at the same list.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Xml.Serialization;

namespace QuameTix
{
    /// <summary>
    /// A default record leaves func at 0, and 0 is not a member of ModbusFunction, so an unset
    /// record holds no named function.
    /// </summary>
    public struct PollRecord
    {
        public int indexFirst;
        public int indexLast;

        public int regStart;
        public int regStop;

        public int device;
        public ModbusFunction func;
    }

    public struct PollingCandidate
    {
        public bool isContained;
        public int signalIndex;
    }

    public enum MBMObjectType
    {
        UNSIGNED = 0,
        SIGNED_C2 = 1,
        SIGNED_C1 = 2,
        FLOAT = 3,
        BITFIELDS = 4,
        NO_FORMAT = -1
    }

    /// <summary>
    /// Member values equal the Modbus function codes, so casting to int gives the protocol code.
    /// NO_FUNCTION at -1 cannot collide with any of them.
    /// </summary>
    public enum ModbusFunction
    {
        READ_COILS = 1,
        READ_DISC_INPUTS = 2,
        READ_HOLD_REGS = 3,
        READ_INPUT_REGS = 4,
        WRITE_SINGLE_COIL = 5,
        WRITE_SINGLE_REG = 6,
        WRITE_MULT_COILS = 15,
        WRITE_MULT_REGS = 16,
        NO_FUNCTION = -1
    }

    public struct TCPNode
    {
        public string description;
        public IPAddress IPAddress;
        public int port;
        public int index;

        /// <summary>
        /// Holds MBMDevice values, so reading an element yields a copy, and a change only takes
        /// effect once the element is written back into the list.
        /// </summary>
        public List<MBMDevice> containedDevices;

        public int timeInterFrameOnSlvChg;
        public int timeoutRetry;
        public int timeoutConn;
        public int timeoutRx;
        public int timeInterFrame;
    }

    public struct MBMObject
    {
        public int port;
        public int deviceIndex;

        public ModbusFunction readFunc;
        public ModbusFunction writeFunc;

        public int dataLength;
        public MBMObjectType format;
        public int byteOrder;

        public int bit;
        public int numOfBits;

        public int address;
        public bool isBroadcast;

        public int externalID;
        public int configID;
        public bool useLinkTables;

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
        public int conversionID;

        public bool isVirtual;
        public bool isFixed;
    }

    public struct MBMDevice
    {
        public int index;
        public int port;
        public string name;
        public string manufacturer;
        public int slaveIndex;
        public int timeout;
        public bool enabled;
        public int firstIndex;
        public int lastIndex;
        public int errExternalID;
        public int nodeIndex;
        public bool useLinkTables;
    }

    public struct ScannedGroup
    {
        public int groupID;
        /// <summary>
        /// List of indoor id's
        /// </summary>
        public List<int> addresses;
        public String model;
        public String fanSpeed;
        public String fanAuto;
        public String fanExlow;
        public bool urc;

        public bool enabled;
    }
}
