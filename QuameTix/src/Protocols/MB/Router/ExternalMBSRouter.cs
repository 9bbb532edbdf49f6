/*
 * Holds a Modbus router's serial (RTU) and TCP settings plus a list of signal objects, and moves
 * them between an XML project section, a binary XblNode tree and the settings form's controls.
 * ParseProtocolXML fills the settings and appends objects to _mbsObjects, and GetXMLProtocol
 * writes them back in the same element layout. CreateExternalXBLNode builds the binary tree from
 * the settings and from _enabledMbsObjects. This class reads _enabledMbsObjects but never assigns
 * it, so a caller must set it before building nodes or parsing value-change lines. The
 * grid-related overrides return fixed answers.
 */
namespace QuameTix.Protocols.MB.Router {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;
	using System.Windows.Forms;
	using System.Xml;
	using System.Threading;
	using QuameTix.JalvirixUtils;
	using Props = QuameTix.Properties;

	class ExternalMBSRouter : ExternalProtocol {
		private readonly string _myTabName = "Modbus Router";
		private readonly string _myPrefix = "MR";
		public int maxObjects = -1;
		internal readonly bool CheckMBSParams = true;
		private frmExternalMBSRouter _myForm;
		public List<MbsRouterObject> _mbsObjects;
		public List<MbsRouterObject> _enabledMbsObjects;
		public int objectsCount;
		public int columnsCount;
		public int baudRate;
		public int parity;
		public int dataBits;
		public int stopBits;
		public int timeInterFrame;
		public int timeout;
		public int tcpPort;
		public int keepAlive;
		public event EventHandler UpdateObjectInDataGridView;

		/// <summary>
		/// With defaultParams false, every numeric setting stays 0 until ParseProtocolXML or direct
		/// assignment sets it. _enabledMbsObjects is left null here.
		/// </summary>
		public ExternalMBSRouter(bool defaultParams = false, bool initializeForm = true) {
			if(initializeForm) {
				_myForm = new frmExternalMBSRouter();
			}
			_mbsObjects = new List<MbsRouterObject>();
			if(defaultParams) {
				SetDefaultParams();
			}
		}

		private void SetDefaultParams() {
			timeout = 1000;
			baudRate = 9600;
			dataBits = 8;
			parity = 0;
			stopBits = 1;
			timeInterFrame = 1000;
			tcpPort = 502;
			keepAlive = 10;
		}

		/// <summary>
		/// Each call replaces _myForm with a new form set up to be embedded as a filling,
		/// scrollable child control, so any form made by the constructor is dropped.
		/// </summary>
		public override Form GetMyForm() {
			_myForm = new frmExternalMBSRouter();
			_myForm.TopLevel = false;
			_myForm.AutoScroll = true;
			_myForm.Dock = DockStyle.Fill;
			return _myForm;
		}

		public override List<DataGridViewColumn> GetExternalCols() {
			return new List<DataGridViewColumn>();
		}
		/// <summary>
		/// Children are added in the order RTU, TCP, signal index, conversions. The last two are
		/// skipped when their builders return null. Lengths are updated only after all children are
		/// in place. Any exception, including a null _enabledMbsObjects, is logged and turned into
		/// a false return with a null node and a resource message.
		/// </summary>
		public override bool CreateExternalXBLNode(out XblNode externalNode, out string messageError) {
			messageError = "";
			try {
				externalNode = new XblNode(19, 0, null, true);

				XblNode rtuNode = CreateRTUConfigNode();
				if(rtuNode != null) { externalNode.Items.Add(rtuNode); }

				XblNode tcpNode = CreateTCPConfigNode();
				if(tcpNode != null) { externalNode.Items.Add(tcpNode); }

				XblNode idxNode = CreateIdxExternalNode();
				if(idxNode != null) { externalNode.Items.Add(idxNode); }

				XblNode convNode = CreateConversionsNode();
				if(convNode != null) { externalNode.Items.Add(convNode); }

				XBLParser.UpdateNodeLenghtAndData(ref externalNode);
				return true;
			} catch(Exception ex) {
				JalvirixLog.WriteError(ex);
				externalNode = null;
				messageError = Props.Resources.error_createExternalXBLNode; ;
				return false;
			}
		}

		private XblNode CreateRTUConfigNode() {
			XblNode node = new XblNode(0x01, 0, null, true);
			// Four-byte fields have their byte order set by XBLParser.ReverseBytes before
			// BitConverter turns them into bytes. The one-byte fields keep only element 0 of
			// BitConverter's int bytes, which is the low byte on little-endian hosts, so 8 becomes
			// 0x08 and values above 255 lose their high bytes.
			XblNode baudRateNode = new XblNode(0x01, 4, BitConverter.GetBytes(XBLParser.ReverseBytes((uint)baudRate)));
			XblNode dataBitsNode = new XblNode(0x02, 1, new byte[] { BitConverter.GetBytes(dataBits)[0] });
			XblNode parityNode = new XblNode(0x03, 1, new byte[] { BitConverter.GetBytes(parity)[0] });
			XblNode stopBitsNode = new XblNode(0x04, 1, new byte[] { BitConverter.GetBytes(stopBits)[0] });
			XblNode timeInterFrameNode = new XblNode(0x05, 4, BitConverter.GetBytes(XBLParser.ReverseBytes((uint)timeInterFrame)));
			XblNode timeoutNode = new XblNode(0x06, 4, BitConverter.GetBytes(XBLParser.ReverseBytes((uint)timeout)));

			node.Items.Add(baudRateNode);
			node.Items.Add(dataBitsNode);
			node.Items.Add(parityNode);
			node.Items.Add(stopBitsNode);
			node.Items.Add(timeInterFrameNode);
			node.Items.Add(timeoutNode);
			XBLParser.UpdateNodeLenghtAndData(ref node);

			return node;
		}

		private XblNode CreateTCPConfigNode() {
			XblNode node = new XblNode(0x02, 0, null, true);
			byte[] portBytes = new byte[2];
			// The cast to ushort keeps only the low 16 bits, so the port 502 (0x01F6) fits but
			// 70000 would wrap. BitConverter already returns two bytes for a ushort, and the copy
			// places them in a fixed-size buffer.
			Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)tcpPort)), 0, portBytes, 0, 2);
			XblNode portNode = new XblNode(0x01, (uint)portBytes.Length, portBytes);
			node.Items.Add(portNode);

			byte[] keepAliveBytes = new byte[2];
			Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)keepAlive)), 0, keepAliveBytes, 0, 2); ;
			XblNode keepAliveNode = new XblNode(0x02, (uint)keepAliveBytes.Length, keepAliveBytes);
			node.Items.Add(keepAliveNode);
			XBLParser.UpdateNodeLenghtAndData(ref node);

			return node;
		}

		/// <summary>
		/// One child per enabled object, tagged signalIndex + 1: an object with signalIndex 0 gets
		/// tag 1. The payload is whatever JalvirixBinaryOps.GetExternalIdBytes returns for its
		/// externalID. An empty enabled list yields null, so the caller leaves this section out.
		/// </summary>
		private XblNode CreateIdxExternalNode() {
			XblNode node = new XblNode(0x03, 0, null, true);
			for(int i = 0; i < _enabledMbsObjects.Count; i++) {
				byte[] bytes = JalvirixBinaryOps.GetExternalIdBytes(_enabledMbsObjects[i].externalID);
				XblNode item = new XblNode((uint)(_enabledMbsObjects[i].signalIndex + 1), (uint)bytes.Length, bytes);
				node.Items.Add(item);
			}

			if(_enabledMbsObjects.Count > 0) {
				return node;
			}

			return null;
		}

		/// <summary>
		/// Objects whose conversionID is 0xFF are skipped. Both object builders in this class set
		/// 0xFF, so items appear only if conversionID is changed elsewhere. When nothing remains,
		/// null is returned and the section is left out.
		/// </summary>
		private XblNode CreateConversionsNode() {
			XblNode node = new XblNode(0x04, 0, null, true);
			for(int i = 0; i < _enabledMbsObjects.Count; i++) {
				if(_enabledMbsObjects[i].conversionID != 0xFF) {
					byte[] Byte = new byte[1];
					Byte[0] = BitConverter.GetBytes(_enabledMbsObjects[i].conversionID)[0];
					XblNode item = new XblNode((uint)(_enabledMbsObjects[i].signalIndex + 1), (uint)Byte.Length, Byte);
					node.Items.Add(item);
				}
			}

			if(node.Items.Count > 0) {
				return node;
			}

			return null;
		}

		/// <summary>
		/// The optional conversionID becomes a single operation entry, and -1 means none. The
		/// filter list starts empty, and conversionID is fixed at 0xFF whatever is passed.
		/// objectsCount is not incremented here, unlike in ParseMBSObjectsXML.
		/// </summary>
		public void CreateMBSObject(int idxConfig, int idxExternal, bool isFixed, bool isVirtual, bool isGeneral,
									int signalIndex, int signalSpecIndex, int conversionID = -1, bool conversionInverted = false) {
			MbsRouterObject mbsObj = new MbsRouterObject();
			mbsObj.configID = (short)idxConfig;
			mbsObj.externalID = (short)idxExternal;
			mbsObj.operationIDs = new List<ConversionId>();
			mbsObj.filterIDs = new List<ConversionId>();
			mbsObj.signalIndex = signalIndex;
			mbsObj.signalSpecIndex = signalSpecIndex;
			if(conversionID != -1) {
				var convId = new ConversionId();
				convId.ConversionIndex = (short)conversionID;
				convId.IsInverted = conversionInverted;
				mbsObj.operationIDs.Add(convId);
			}
			mbsObj.conversionID = 0xFF;
			mbsObj.isFixed = isFixed;
			mbsObj.isVirtual = isVirtual;
			mbsObj.isGeneral = isGeneral;
			_mbsObjects.Add(mbsObj);
		}

		internal void ParseProtocolXML(XmlNode node) {
			XmlNode auxNode, rtuNode;
			rtuNode = node.SelectSingleNode("RTUConfig");
			// Baudrate, DataBits, Parity, StopBits and TCPConfig/Port are required: if they are
			// missing, the attribute or node lookup is null and throws. TimeInterframe, Timeout
			// and KeepAlive fall back to "60", "1000" and "10". The 60 differs from
			// SetDefaultParams' 1000.
			baudRate = Convert.ToInt32(rtuNode.Attributes["Baudrate"].Value);
			dataBits = Convert.ToInt32(rtuNode.Attributes["DataBits"].Value);
			parity = Convert.ToInt32(rtuNode.Attributes["Parity"].Value);
			stopBits = Convert.ToInt32(rtuNode.Attributes["StopBits"].Value);
			timeInterFrame = Convert.ToInt32(JalvirixXML.GetAttributeWithDefault(rtuNode, "TimeInterframe", "60"));
			timeout = Convert.ToInt32(JalvirixXML.GetAttributeWithDefault(rtuNode, "Timeout", "1000"));
			tcpPort = Convert.ToInt32(node.SelectSingleNode("TCPConfig").Attributes["Port"].Value);
			keepAlive = Convert.ToInt32(JalvirixXML.GetAttributeWithDefault(node.SelectSingleNode("TCPConfig"), "KeepAlive", "10"));
			auxNode = node.SelectSingleNode("Signals");
			ParseMBSObjectsXML(auxNode);
		}

		/// <summary>
		/// Objects are appended, not replaced, and objectsCount grows by one per Signal without
		/// being reset. A second parse over the same list therefore duplicates entries.
		/// </summary>
		internal void ParseMBSObjectsXML(XmlNode auxNode) {
			if(auxNode == null) return;
			var oldSignalNodes = auxNode.SelectNodes("Signal");
			foreach(XmlNode signalNode in oldSignalNodes) {
				MbsRouterObject signal = new MbsRouterObject();
				// idxConfig, idxExternal, IdxFilters and IdxOperations must exist, or
				// SelectSingleNode returns null and the read throws. Elements are found by name,
				// so their order in the file does not matter.
				signal.configID = Convert.ToInt16(signalNode.SelectSingleNode("idxConfig").InnerText);
				signal.externalID = Convert.ToInt16(signalNode.SelectSingleNode("idxExternal").InnerText);
				signal.filterIDs = JalvirixConversion.ParseConversionIDs(signalNode.SelectSingleNode("IdxFilters").InnerText);
				signal.operationIDs = JalvirixConversion.ParseConversionIDs(signalNode.SelectSingleNode("IdxOperations").InnerText);
				// conversionID is not stored in XML, so every reloaded object gets the 0xFF value
				// that CreateConversionsNode skips.
				signal.conversionID = 0xFF;

				signal.signalIndex = Convert.ToInt16(JalvirixXML.GetInnerTextWithDefault(signalNode, "SignalIndex", "0"));
				// SignalSpecIndex reads the "SignalSpecIndex" element that CreateObjectNode writes,
				// and falls back to signalIndex when that element is missing.
				signal.signalSpecIndex = Convert.ToInt16(JalvirixXML.GetInnerTextWithDefault(signalNode, "SignalSpecIndex", signal.signalIndex.ToString()));

				// Without a Virtual element, all three flags are false. With one, Status and Fixed
				// are required and General defaults to False.
				XmlNode auxVirtual = signalNode.SelectSingleNode("Virtual");
				if(auxVirtual != null) {
					signal.isVirtual = Convert.ToBoolean(auxVirtual.Attributes["Status"].Value);
					signal.isFixed = Convert.ToBoolean(auxVirtual.Attributes["Fixed"].Value);
					signal.isGeneral = Convert.ToBoolean(JalvirixXML.GetAttributeWithDefault(auxVirtual, "General", "False"));
				} else {
					signal.isVirtual = false;
					signal.isFixed = false;
					signal.isGeneral = false;
				}

				this._mbsObjects.Add(signal);
				this.objectsCount++;
			}
		}

		internal XmlElement GetXMLProtocol(XmlElement node, XmlDocument xDoc) {
			XmlElement subNode = xDoc.CreateElement("RTUConfig");
			subNode.SetAttribute("TimeInterframe", timeInterFrame.ToString());
			subNode.SetAttribute("Baudrate", baudRate.ToString());
			subNode.SetAttribute("DataBits", dataBits.ToString());
			subNode.SetAttribute("Parity", parity.ToString());
			subNode.SetAttribute("StopBits", stopBits.ToString());
			subNode.SetAttribute("Timeout", timeout.ToString());
			node.AppendChild(subNode);

			subNode = xDoc.CreateElement("TCPConfig");
			subNode.SetAttribute("Port", tcpPort.ToString());
			subNode.SetAttribute("KeepAlive", keepAlive.ToString());
			node.AppendChild(subNode);

			subNode = xDoc.CreateElement("Signals");
			// Every object in _mbsObjects is written, not just the enabled ones.
			for(int i = 0; i < _mbsObjects.Count; i++) {
				XmlElement auxNode = CreateObjectNode(i, xDoc);
				subNode.AppendChild(auxNode);
			}
			node.AppendChild(subNode);
			return node;
		}

		internal XmlElement CreateObjectNode(int i, XmlDocument xDoc) {
			XmlElement node = xDoc.CreateElement("Signal");
			node.SetAttribute("ID", _mbsObjects[i].configID.ToString());

			XmlElement subNode = xDoc.CreateElement("idxConfig");
			subNode.InnerText = _mbsObjects[i].configID.ToString();
			node.AppendChild(subNode);

			subNode = xDoc.CreateElement("idxExternal");
			subNode.InnerText = _mbsObjects[i].externalID.ToString();
			node.AppendChild(subNode);

			subNode = xDoc.CreateElement("IdxOperations");
			StringBuilder sb = new StringBuilder();
			// Entries are written as "index,flag" joined by ";", with 1 meaning inverted. For
			// example, operation 3 plus inverted operation 5 gives "3,0;5,1", and an empty list
			// gives an empty string. This is the text ParseMBSObjectsXML hands to
			// JalvirixConversion.ParseConversionIDs.
			for(int j = 0; j < _mbsObjects[i].operationIDs.Count; j++) {
				sb.Append(_mbsObjects[i].operationIDs[j].ConversionIndex.ToString());
				sb.Append(_mbsObjects[i].operationIDs[j].IsInverted ? ",1" : ",0");
				if(j != _mbsObjects[i].operationIDs.Count - 1) {
					sb.Append(";");
				}
			}
			subNode.InnerText = sb.ToString();
			node.AppendChild(subNode);

			subNode = xDoc.CreateElement("SignalIndex");
			subNode.InnerText = _mbsObjects[i].signalIndex.ToString();
			node.AppendChild(subNode);

			subNode = xDoc.CreateElement("SignalSpecIndex");
			subNode.InnerText = _mbsObjects[i].signalSpecIndex.ToString();
			node.AppendChild(subNode);

			subNode = xDoc.CreateElement("IdxFilters");
			sb = new StringBuilder();
			for(int j = 0; j < _mbsObjects[i].filterIDs.Count; j++) {
				sb.Append(_mbsObjects[i].filterIDs[j].ConversionIndex.ToString());
				sb.Append(_mbsObjects[i].filterIDs[j].IsInverted ? ",1" : ",0");
				if(j != _mbsObjects[i].filterIDs.Count - 1) {
					sb.Append(";");
				}
			}
			subNode.InnerText = sb.ToString();
			node.AppendChild(subNode);

			subNode = xDoc.CreateElement("Virtual");
			// bool.ToString yields "True"/"False", which Convert.ToBoolean reads back on load.
			subNode.SetAttribute("Status", _mbsObjects[i].isVirtual.ToString());
			subNode.SetAttribute("Fixed", _mbsObjects[i].isFixed.ToString());
			subNode.SetAttribute("General", _mbsObjects[i].isGeneral.ToString());
			node.AppendChild(subNode);

			return node;
		}

		public override void SaveThisRow(DataGridViewRow tempDataRow, int rowIndex) { }

		public override DataGridViewRow CheckThisRow(DataGridViewRow dataGridViewRow, int indexChanged, ref bool isCorrect) {
			return dataGridViewRow;
		}

		public override string GetTabName() {
			return _myTabName;
		}

		public override string GetPrefix() {
			return _myPrefix;
		}

		internal bool CheckColumnMultiselect(int columnIndex) {
			return true;
		}

		public override bool GetWriteEnabled(int index) {
			return false;
		}

		public override bool SortByNumber(int index) {
			return false;
		}

		public override bool CheckAllowedValue(int columnIndex, object value, out string errorMessage, out RowValidation errorRow, List<object> args = null) {
			errorMessage = "";
			bool valueOk = true;
			errorRow = RowValidation.OK;

			return valueOk;
		}

		/// <summary>
		/// The line is expected as "name:HEX=value;...". The hex part is a position in
		/// _enabledMbsObjects, not an externalID. For example, "x:0A=12.5;y" picks enabled object
		/// 10, sets id to its configID and parses "12.5" into value. A value of "f" or an empty
		/// value gives 255. A line with no ':' or '=' makes the indexing throw.
		/// </summary>
		internal void ParseExternalChangeOfValue(string line, ref double value, ref int id) {
			var vals = line.Split('=');
			int externalIdx = int.Parse(vals[0].Split(':')[1], System.Globalization.NumberStyles.HexNumber);
			id = _enabledMbsObjects[externalIdx].configID;
			if(vals[1] == "f" || vals[1] == "") {
				value = 255;
			} else {
				var valAux = vals[1].Split(';')[0];
				value = TypeUtils.ParseDoubleFromValueString(valAux);
			}
		}

		internal void LoadFormOptions(frmExternalMBSRouter externalForm) {
			// isLoadingParams is true only while the stored values are copied into the controls,
			// and is reset at the end.
			externalForm.isLoadingParams = true;
			externalForm.cb_baudrate.Text = this.baudRate.ToString();
			externalForm.cb_dataBits.Text = this.dataBits.ToString();
			// Parity is used directly as the list index, so it must lie within cb_parity's items.
			// The NumericUpDown assignments below throw ArgumentOutOfRangeException if a value is
			// outside that control's Minimum and Maximum.
			externalForm.cb_parity.SelectedIndex = this.parity;
			externalForm.cb_stopBits.Text = this.stopBits.ToString();
			externalForm.nb_timeInterFrame.Value = this.timeInterFrame;
			externalForm.nb_devTimeout.Value = this.timeout;
			// The four known frame formats map to data-type entries: 8/none/1 to 0, 8/parity 2/1
			// to 1, 8/parity 1/1 to 2 and 8/none/2 to 3. Any other combination leaves the
			// selection unchanged.
			if(this.dataBits == 8 && this.parity == 0 && this.stopBits == 1) {
				externalForm.cb_dataType.SelectedIndex = 0;
			} else if(this.dataBits == 8 && this.parity == 2 && this.stopBits == 1) {
				externalForm.cb_dataType.SelectedIndex = 1;
			} else if(this.dataBits == 8 && this.parity == 1 && this.stopBits == 1) {
				externalForm.cb_dataType.SelectedIndex = 2;
			} else if(this.dataBits == 8 && this.parity == 0 && this.stopBits == 2) {
				externalForm.cb_dataType.SelectedIndex = 3;
			}
			externalForm.nb_tcpPort.Value = this.tcpPort;
			externalForm.nb_keepAlive.Value = this.keepAlive;

			externalForm.isLoadingParams = false;
		}

	}
}
