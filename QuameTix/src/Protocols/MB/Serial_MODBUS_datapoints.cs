/*
 * Holds the configuration records for Modbus TCP nodes, their devices and datapoints, reads and
 * writes nodes and devices as XML, and encodes one datapoint as a list of XBL tags. MbmTcpNode
 * reads its attributes and then builds one MbmDevice per "Device" child element. Its ToXML writes
 * the same attribute names back and appends each device's own element. MbmObject.GenerateXBLItem
 * turns a datapoint into XblNode entries and leaves out optional tags when their field holds a
 * marker value (NO_FUNCTION, -1, 255 or false). The remaining classes are plain records with copy
 * helpers. Most of these copies share the operationIDs, filterIDs and ContainedDevices lists,
 * while MbmObject's copy constructor makes new lists.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Xml;
using System.Linq;
using QuameTix.Protocols;

namespace QuameTix.Protocols.MB
{
    /// <summary>
    /// Routing record for one signal: its external and configuration IDs, conversion and filter
    /// lists, flags and two signal indices; the class has no behaviour beyond copying.
    /// </summary>
    public class MbsRouterObject
    {
        public int externalID;
        public int configID;
        public bool useLinkTables;
        public List<ConversionId> operationIDs;             //Conversions for the management of the datapoint
        public List<ConversionId> filterIDs;                //Filters de equipo para el alineamiento
        public int conversionID;        //Origen del conversor (builtin u otro)
        public bool isVirtual;

        public bool isFixed;               //Guardar si este dato es opcional para todos los comunication points
        public bool isGeneral;             //Is it a general or specific signal
        public int signalIndex;
        public int signalSpecIndex;

        /// <summary>
        /// Returns a new object with every field copied; operationIDs and filterIDs are copied as
        /// references, so both objects share the same two lists and an edit through one shows in
        /// the other.
        /// </summary>
        public MbsRouterObject CopyTo()
        {
            MbsRouterObject toRet = new MbsRouterObject()
            {
                useLinkTables = this.useLinkTables,
                operationIDs = this.operationIDs,
                isVirtual = this.isVirtual,
                isGeneral = this.isGeneral, 
                isFixed = this.isFixed,
                configID = this.configID,
                conversionID = this.conversionID,
                externalID = this.externalID,
                filterIDs = this.filterIDs,
                signalIndex = this.signalIndex,
                signalSpecIndex = this.signalSpecIndex
            };

            return toRet;
        }
        /// <summary>
        /// Overwrites every field from baseObject with the same sharing of lists as CopyTo; a null
        /// baseObject throws NullReferenceException on the first read.
        /// </summary>
        public void CopyFrom( MbsRouterObject baseObject )
        {
            this.configID = baseObject.configID;
            this.conversionID = baseObject.conversionID;
            this.externalID = baseObject.externalID;
            this.filterIDs = baseObject.filterIDs;
            this.isFixed = baseObject.isFixed;
            this.isGeneral = baseObject.isGeneral;
            this.isVirtual = baseObject.isVirtual;
            this.operationIDs = baseObject.operationIDs;
            this.useLinkTables = baseObject.useLinkTables;
            
            this.signalIndex = baseObject.signalIndex;
            this.signalSpecIndex = baseObject.signalSpecIndex;
        }
        /// <summary>
        /// Delegates to CopyFrom, so it also shares the lists and needs a non-null argument.
        /// </summary>
        public MbsRouterObject( MbsRouterObject baseObject )
        {
            this.CopyFrom( baseObject );
        }

        public MbsRouterObject()
        {
           
        }
    }

    /// <summary>
    /// Modbus TCP endpoint with its timing values and the devices reached through it, read from and
    /// written to a TCPNode element by the XML constructor and ToXML.
    /// </summary>
    public class MbmTcpNode
    {
        public string Description { get; set; }       
        public IPAddress IPAddress { get; set; }
        public int Port { get; set; }
        public int Index { get; set; }
        public List<MbmDevice> ContainedDevices { get; set; }
        public int TimeInterFrameOnSlvChg { get; set; }     //Time between frames on end/begin slave variation
        public int TimeoutRetry { get; set; }               //Max. time between retries
        public int TimeoutConn { get; set; }                //Max. time between connection establishment and data reception
        public int TimeoutRx { get; set; }                  //Max. time after reception for a reply or transmission confirm.
        public int TimeInterFrame { get; set; }             //Time between frames

        /// <summary>
        /// Copies every property; ContainedDevices is copied as a reference, so the copy and
        /// baseObject share one device list.
        /// </summary>
        public MbmTcpNode(MbmTcpNode baseObject)
        {
            this.Description = baseObject.Description;
            this.IPAddress = baseObject.IPAddress;
            this.Port = baseObject.Port;
            this.Index = baseObject.Index;
            this.ContainedDevices = baseObject.ContainedDevices;
            this.TimeInterFrameOnSlvChg = baseObject.TimeInterFrameOnSlvChg;
            this.TimeoutRetry = baseObject.TimeoutRetry;
            this.TimeoutConn = baseObject.TimeoutConn;
            this.TimeoutRx = baseObject.TimeoutRx;
            this.TimeInterFrame = baseObject.TimeInterFrame;
        }

        public MbmTcpNode()
        {

        }

        /// <summary>
        /// NodeIndex, IP, Port, Description, TimeInterFrame, RetryTimeout, ConnTimeout and
        /// RxTimeout are required: a missing one makes the indexer return null so .Value throws
        /// NullReferenceException, and a malformed number or IP throws FormatException.
        /// </summary>
        public MbmTcpNode(XmlNode node)
        {
            Index = Convert.ToInt32(node.Attributes["NodeIndex"].Value.ToString());
            IPAddress = IPAddress.Parse( node.Attributes["IP"].Value.ToString() );
            Port = Convert.ToInt32(node.Attributes["Port"].Value.ToString());
            Description = node.Attributes["Description"].Value;
            // The XML attribute TimeInterFrame feeds TimeInterFrameOnSlvChg, not TimeInterFrame;
            // ToXML writes it back under the same name, so a round trip keeps the pairing.
            TimeInterFrameOnSlvChg = Convert.ToInt32(node.Attributes["TimeInterFrame"].Value);
            // TimeInterFrameNode is optional: when it is absent or not an integer, TimeInterFrame
            // falls back to 10, so files without it still load.
            int value;
            if (node.Attributes["TimeInterFrameNode"] != null && int.TryParse(node.Attributes["TimeInterFrameNode"].Value, out value))
            {
                this.TimeInterFrame = value;
            }
            else
            {
                this.TimeInterFrame = 10;
            }
            TimeoutRetry = Convert.ToInt32(node.Attributes["RetryTimeout"].Value);
            TimeoutConn = Convert.ToInt32(node.Attributes["ConnTimeout"].Value);
            TimeoutRx = Convert.ToInt32(node.Attributes["RxTimeout"].Value);
            ContainedDevices = new List<MbmDevice>();
            
            ContainedDevices = new List<MbmDevice>();
            // Each Device child becomes an MbmDevice given Index+1 as its node index, in document
            // order; a node with NodeIndex 0 gives its devices NodeIndex 1.
            foreach ( XmlNode deviceNode in node.SelectNodes( "Device" ) )
            {
                ContainedDevices.Add(new MbmDevice(deviceNode,Index+1));
            }
        }

        /// <summary>
        /// Writes the attribute names the XML constructor reads, including TimeInterFrameNode, so a
        /// saved node loads back with the same values; it needs ContainedDevices to be non-null,
        /// which the parameterless constructor does not ensure.
        /// </summary>
        internal XmlElement ToXML(XmlDocument xDoc)
        {
            XmlElement tcpNode = xDoc.CreateElement("TCPNode");

            tcpNode.SetAttribute("NodeIndex", Index.ToString());
            tcpNode.SetAttribute("IP", IPAddress.ToString());
            tcpNode.SetAttribute("Port", Port.ToString());
            tcpNode.SetAttribute("Description", Description);
            tcpNode.SetAttribute("TimeInterFrame", TimeInterFrameOnSlvChg.ToString());
            tcpNode.SetAttribute("RetryTimeout", TimeoutRetry.ToString());
            tcpNode.SetAttribute("ConnTimeout", TimeoutConn.ToString());
            tcpNode.SetAttribute("RxTimeout", TimeoutRx.ToString());
            tcpNode.SetAttribute("TimeInterFrameNode", TimeInterFrame.ToString());

            for (int i = 0; i < this.ContainedDevices.Count; i++)
            {
                tcpNode.AppendChild(this.ContainedDevices[i].ToXML(xDoc));
            }

            return tcpNode;
        }
    }

    /// <summary>
    /// One Modbus device under a node; the XML constructor fills only some properties, and Port,
    /// FirstIndex, LastIndex and UseLinkTables keep their defaults unless assigned after
    /// construction.
    /// </summary>
    public class MbmDevice
    {
        public int Index { get; set; }
        public int Port { get; set; }
        public string Name { get; set; }
        public string Manufacturer { get; set; }
        public int SlaveIndex { get; set; }
        public int Timeout { get; set; }
        public bool Enabled { get; set; }
        public int FirstIndex { get; set; }
        public int LastIndex { get; set; }
        public int ErrExternalID { get; set; }
        public int NodeIndex { get; set; }
        public bool UseLinkTables { get; set; }

        /// <summary>
        /// Copies every property; a null baseObject is accepted and leaves the new device with
        /// default values (zero, false, null).
        /// </summary>
        public MbmDevice(MbmDevice baseObject)
        {
            if (baseObject != null)
            {
                this.Enabled = baseObject.Enabled;
                this.ErrExternalID = baseObject.ErrExternalID;
                this.FirstIndex = baseObject.FirstIndex;
                this.Index = baseObject.Index;
                this.LastIndex = baseObject.LastIndex;
                this.Manufacturer = baseObject.Manufacturer;
                this.Name = baseObject.Name;
                this.NodeIndex = baseObject.NodeIndex;
                this.Port = baseObject.Port;
                this.SlaveIndex = baseObject.SlaveIndex;
                this.Timeout = baseObject.Timeout;
                this.UseLinkTables = baseObject.UseLinkTables;
            }
        }

        public MbmDevice( )
        {

        }
        /// <summary>
        /// Index, Name, SlaveNum, Timeout and Enabled are required attributes, while Manufacturer
        /// is read through JalvirixXML.GetAttributeWithDefault with an empty-string fallback.
        /// </summary>
        public MbmDevice(XmlNode devNode,int nodeIndex)
        {
            Index = Convert.ToInt32(devNode.Attributes["Index"].Value);
            Name = devNode.Attributes["Name"].Value.ToString();
            Manufacturer = JalvirixXML.GetAttributeWithDefault(devNode, "Manufacturer", "");
            SlaveIndex = Convert.ToInt32(devNode.Attributes["SlaveNum"].Value);
            Timeout = Convert.ToInt32(devNode.Attributes["Timeout"].Value);
            // Timeout is raised to at least 100: a stored 40 becomes 100, 250 stays 250, and ToXML
            // later saves the raised value.
            if (Timeout < 100) Timeout = 100;
            // Convert.ToBoolean accepts "True" or "False" in any letter case and throws
            // FormatException on anything else.
            Enabled = Convert.ToBoolean(devNode.Attributes["Enabled"].Value);
            // nodeIndex comes from the caller rather than the element, and ErrExternalID starts at
            // -1.
            NodeIndex = nodeIndex;
            ErrExternalID = -1;
        }

        /// <summary>
        /// Writes only the attributes the XML constructor reads, so NodeIndex, ErrExternalID, Port,
        /// FirstIndex, LastIndex and UseLinkTables are not saved; a null Name or Manufacturer
        /// throws NullReferenceException here.
        /// </summary>
        internal XmlElement ToXML(XmlDocument xDoc)
        {
            XmlElement device = xDoc.CreateElement("Device");

            device.SetAttribute("Index", Index.ToString());
            device.SetAttribute("Name", Name.ToString());
            device.SetAttribute("Manufacturer", Manufacturer.ToString());
            device.SetAttribute("SlaveNum", SlaveIndex.ToString());
            device.SetAttribute("Timeout", Timeout.ToString());
            device.SetAttribute("Enabled", Enabled.ToString());
            return device;
        }

    }

    /// <summary>
    /// Datapoint addressed through port, device, address and bit, with its read and write functions
    /// and decoding details; GenerateXBLItem encodes it as XBL tags.
    /// </summary>
    public class MbmObject
    {
        /// <summary>
        /// Unlike the other copy helpers in this file, this puts operationIDs and filterIDs into
        /// new lists with ToList, so adding or removing entries on the copy leaves baseObject's
        /// lists unchanged; null lists make ToList throw ArgumentNullException.
        /// </summary>
        public MbmObject(MbmObject baseObject)
        {
            this.address = baseObject.address;
            this.bit = baseObject.bit;
            this.byteOrder = baseObject.byteOrder;
            this.configID = baseObject.configID;
            this.conversionID = baseObject.conversionID;
            this.dataLength = baseObject.dataLength;
            this.deviceIndex = baseObject.deviceIndex;
            this.externalID = baseObject.externalID;
            this.filterIDs = baseObject.filterIDs.ToList();
            this.format = baseObject.format;
            this.isBroadcast = baseObject.isBroadcast;
            this.isFixed = baseObject.isFixed;
            this.isVirtual = baseObject.isVirtual;
            this.numOfBits = baseObject.numOfBits;
            this.operationIDs = baseObject.operationIDs.ToList();
            this.port = baseObject.port;
            this.readFunc = baseObject.readFunc;
            this.useLinkTables = baseObject.useLinkTables;
            this.writeFunc = baseObject.writeFunc;
        }

        /// <summary>
        /// Starts with empty lists so the copy constructor's ToList calls and list operations on a
        /// fresh object don't meet null.
        /// </summary>
        public MbmObject()
        {
            this.operationIDs = new List<ConversionId>();
            this.filterIDs = new List<ConversionId>();
        }

        public int port;
        public int deviceIndex;
        public ModbusFunction readFunc;         //Function for reading the signal
        public ModbusFunction writeFunc;        //Function for writing the signal
        public int dataLength;                  //Nuber of registers of the signal
        public MbmObjectType format;            //Signal format
        public int byteOrder;
        public int bit;                         //Position of the bit in a word 
        public int numOfBits;                   //Number of bits for a bit block
        public int address;                     //Modbus Address
        public bool isBroadcast;                //Is it a broadcast signal

        public int externalID;                  //*External ID in the signal list
        public int configID;                    //*Config ID in XBL
        public bool useLinkTables;              //*Whether oprations have link tables or not
        public List<ConversionId> operationIDs; //*Conversions for the management of the datapoint
        public List<ConversionId> filterIDs;    //*Filters de equipo para el alineamiento
        public int conversionID;                //*Origen del conversor (builtin u otro)
        public bool isVirtual;
        public bool isFixed;                    //*Guardar si este dato es opcional para todos los comunication points

        /// <summary>
        /// Builds the XblNode entries (tag, length, bytes) for one datapoint, appended in this
        /// order: port, device index, optional read and write functions, data length, format, byte
        /// order, optional bit, address, external ID, configuration ID, then optional conversion
        /// index, bit count and broadcast flag.
        /// </summary>
        internal List<XblElement> GenerateXBLItem(List<MbmDevice> enabledDevices)
        {
            List<XblElement> subelementList = new List<XblElement>();
            byte[] data = new byte[1];

            //Port
            data = new byte[1];
            // One-byte fields take the first byte of BitConverter.GetBytes, the least significant
            // byte on a little-endian host, so values must fit 0–255: port 3 becomes {0x03}, while
            // 300 would be written as 44.
            Buffer.BlockCopy(BitConverter.GetBytes((uint)port), 0, data, 0, 1);
            subelementList.Add(new XblNode((uint)MODBUS_XBL_TAG.PORT, (uint)data.Length, data));

            //Device index
            data = new byte[1];
            // deviceIndex is passed with the enabled device list through
            // JalvirixMb.GetRealDeviceIndex, and the low byte of its result is stored.
            Buffer.BlockCopy(BitConverter.GetBytes((uint)JalvirixMb.GetRealDeviceIndex( enabledDevices,this.deviceIndex)), 0, data, 0, 1);
            subelementList.Add(new XblNode((uint)MODBUS_XBL_TAG.DEVICE_INDEX, (uint)data.Length, data));

            //Read function
            if (this.readFunc != ModbusFunction.NO_FUNCTION)
            {
                data = new byte[1];
                Buffer.BlockCopy(BitConverter.GetBytes((uint)this.readFunc), 0, data, 0, 1);
                subelementList.Add(new XblNode((uint)MODBUS_XBL_TAG.READ_FUNCTION, (uint)data.Length, data));
            }

            //Write function
            if (this.writeFunc != ModbusFunction.NO_FUNCTION)
            {
                data = new byte[1];
                Buffer.BlockCopy(BitConverter.GetBytes((uint)this.writeFunc), 0, data, 0, 1);
                subelementList.Add(new XblNode((uint)MODBUS_XBL_TAG.WRITE_FUNCTION, (uint)data.Length, data));
            }

            //Modbus data length in registers
            data = new byte[1];
            Buffer.BlockCopy(BitConverter.GetBytes((uint)dataLength), 0, data, 0, 1);
            subelementList.Add(new XblNode((uint)MODBUS_XBL_TAG.MODBUS_DATA_LENGTH, (uint)data.Length, data));

            //Format
            data = new byte[1];
            Buffer.BlockCopy(BitConverter.GetBytes((uint)this.format), 0, data, 0, 1);
            subelementList.Add(new XblNode((uint)MODBUS_XBL_TAG.DATAPOINT_FORMAT, (uint)data.Length, data));


            //Byte Order
            data = new byte[1];
            Buffer.BlockCopy(BitConverter.GetBytes((uint)this.byteOrder), 0, data, 0, 1);
            subelementList.Add(new XblNode((uint)MODBUS_XBL_TAG.DATAPOINT_BYTE_ORDER, (uint)data.Length, data));

            //Bit
            if (this.bit != -1)
            {
                data = new byte[1];
                Buffer.BlockCopy(BitConverter.GetBytes((uint)this.bit), 0, data, 0, 1);
                subelementList.Add(new XblNode((uint)MODBUS_XBL_TAG.BIT, (uint)data.Length, data));
            }

            //Address
            data = new byte[2];
            Buffer.BlockCopy(BitConverter.GetBytes((ushort)XBLParser.ReverseBytes((ushort)this.address)), 0, data, 0, 2);
            if (data[0] == 0)
            {
                data[0] = data[1];
                Array.Resize(ref data, 1);
            }
            XblNode node = new XblNode((uint)MODBUS_XBL_TAG.ADDRESS, (uint)data.Length, data);
            subelementList.Add(node);


            //External ID
			data = JalvirixBinaryOps.GetExternalIdBytes( externalID, useLinkTables );
            subelementList.Add(new XblNode((uint)MODBUS_XBL_TAG.EXTERNAL_ID, (uint)data.Length, data));


            // The configuration ID uses the same two-byte encoding and zero-first-byte shortening
            // as the address.
            data = new byte[2];
            Buffer.BlockCopy(BitConverter.GetBytes((ushort)XBLParser.ReverseBytes((ushort)this.configID)), 0, data, 0, 2);
            if (data[0] == 0)
            {
                data[0] = data[1];
                Array.Resize(ref data, 1);
            }

            subelementList.Add(new XblNode((uint)MODBUS_XBL_TAG.CONFIGURATION_ID, (uint)data.Length, data));

            //Conversion index for read functions
            if (readFunc != ModbusFunction.NO_FUNCTION && conversionID != 255)
            {
                data = new byte[1];
                data[0] = BitConverter.GetBytes(conversionID)[0];
                subelementList.Add(new XblNode((uint)MODBUS_XBL_TAG.CONVERSION_INDEX, 1, data));
            }

            //Number of bits for the BIT_BLOCK format
            if (numOfBits != -1)
            {
                data = new byte[1];
                Buffer.BlockCopy(BitConverter.GetBytes((uint)this.numOfBits), 0, data, 0, 1);
                subelementList.Add(new XblNode((uint)MODBUS_XBL_TAG.NUM_OF_BITS, (uint)data.Length, data));
            }

            //Broadcast
            if (isBroadcast)
            {
                data = new byte[1];
                Buffer.BlockCopy(BitConverter.GetBytes(isBroadcast), 0, data, 0, 1);
                subelementList.Add(new XblNode((uint)MODBUS_XBL_TAG.ISBROADCAST, (uint)data.Length, data));
            }

            return subelementList;
        }


        
       
    }


    /// <summary>
    /// Datapoint record with description, enable flag, register location, read/write permission and
    /// the same conversion and filter lists as the other records.
    /// </summary>
    public class MbsObject
    {
      
        public string description;
        public int externalID;
        public int configID;
        public bool useLinkTables;
        public bool isEnabled;
        public int dataLength;
        public MbmObjectType format;
        public int address;
        public int bit;

        public MbsReadWrite readWrite;          //Reading and writing permission
        public List<ConversionId> operationIDs;             //Conversions for the management of the datapoint
        public List<ConversionId> filterIDs;                //Filters de equipo para el alineamiento
        public int conversionID;        //Origen del conversor (builtin u otro)
        public bool isVirtual;
        public bool isFixed;               //Guardar si este dato es opcional para todos los comunication points
        public bool isGeneral;             //Is it a general or specific signal

        /// <summary>
        /// Returns a copy of every field; operationIDs and filterIDs are shared references, as in
        /// CopyFrom.
        /// </summary>
        public MbsObject CopyTo()
        {
            MbsObject toRo = new MbsObject()
            {
                useLinkTables = this.useLinkTables,
                readWrite = this.readWrite,
                operationIDs = this.operationIDs,
                isVirtual = this.isVirtual,
                isGeneral = this.isGeneral,
                isFixed = this.isFixed,
                isEnabled = this.isEnabled,
                format = this.format,
                address = this.address,
                bit = this.bit,
                configID = this.configID,
                conversionID = this.conversionID,
                dataLength = this.dataLength,
                description = this.description,
                externalID = this.externalID,
                filterIDs = this.filterIDs
            };

            return toRo;
        }
        /// <summary>
        /// Overwrites all fields from baseObject and shares its lists; a null baseObject throws
        /// NullReferenceException.
        /// </summary>
        public void CopyFrom( MbsObject baseObject )
        {
            this.address = baseObject.address;
            this.bit = baseObject.bit;
            this.configID = baseObject.configID;
            this.conversionID = baseObject.conversionID;
            this.dataLength = baseObject.dataLength;
            this.description = baseObject.description;
            this.externalID = baseObject.externalID;
            this.filterIDs = baseObject.filterIDs;
            this.format = baseObject.format;
            this.isEnabled = baseObject.isEnabled;
            this.isFixed = baseObject.isFixed;
            this.isGeneral = baseObject.isGeneral;
            this.isVirtual = baseObject.isVirtual;
            this.operationIDs = baseObject.operationIDs;
            this.readWrite = baseObject.readWrite;
            this.useLinkTables = baseObject.useLinkTables;
        }
        public MbsObject( MbsObject baseObject )
        {
            this.CopyFrom( baseObject );
        }

        public MbsObject()
        {
           
        }
    }

    /// <summary>
    /// Register range from startRegister to endRegister tied to a signal index; the class only
    /// stores and copies these three integers.
    /// </summary>
    public class PollingCandidate
    {
        public int startRegister;
        public int endRegister;
        public int signalIndex;


        /// <summary>
        /// All three fields are value types, so CopyTo and CopyFrom give fully independent copies.
        /// </summary>
        public PollingCandidate CopyTo()
        {
            var toRet = new PollingCandidate()
            {
                startRegister = this.startRegister,
                endRegister = this.endRegister,
                signalIndex = this.signalIndex
            };

            return toRet;
        }
        public void CopyFrom( PollingCandidate baseObject )
        {
            this.startRegister = baseObject.startRegister;
            this.endRegister = baseObject.endRegister;
            this.signalIndex = baseObject.signalIndex;
        }
        public PollingCandidate( PollingCandidate baseObject )
        {
            this.CopyFrom( baseObject );
        }

        public PollingCandidate()
        {
          
        }
    }

    /// <summary>
    /// One poll entry: registers regStart to regStop, indices indexFirst to indexLast, the device
    /// and the Modbus function; every field is a value, so copies are independent.
    /// </summary>
    public class PollRecord
    {
        public int indexFirst;
        public int indexLast;
        public int regStart;
        public int regStop;
        public int device;
        public ModbusFunction func;

        public PollRecord CopyTo()
        {
            PollRecord toRet = new PollRecord()
            {
                regStop = this.regStop,
                regStart = this.regStart,
                indexLast = this.indexLast,
                indexFirst = this.indexFirst,
                func = this.func,
                device = this.device
            };

            return toRet;
        }

        /// <summary>
        /// Overwrites all six fields; a null baseObject throws NullReferenceException.
        /// </summary>
        public void CopyFrom( PollRecord baseObject )
        {
            this.device = baseObject.device;
            this.func = baseObject.func;
            this.indexFirst = baseObject.indexFirst;
            this.indexLast = baseObject.indexLast;
            this.regStart = baseObject.regStart;
            this.regStop = baseObject.regStop;
        }

        public PollRecord( PollRecord baseObject )
        {
            this.CopyFrom( baseObject );
        }

        public PollRecord()
        {

        }
    }

    
}
