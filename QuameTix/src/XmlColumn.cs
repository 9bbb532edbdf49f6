/*
 * Describes one column by name, width and two enable flags, and copies it both ways: CopyTo builds
 * a new instance from this one, while CopyFrom and the copy constructor overwrite this one's four
 * properties from another.
 */
using QuameTix.Common.Models;
using System;

namespace QuameTix
{
    [Serializable]
    public class XmlColumn : IModel<XmlColumn>
    {
        public string colName { get; set; }
        public bool signalsEnabled { get; set; }
        public bool diagnosticEnabled { get; set; }
        public int Width { get; set; }

        public XmlColumn(XmlColumn baseObject)
        {
            CopyFrom(baseObject);
        }

        public XmlColumn() { }

        public XmlColumn CopyTo()
        {
            return new XmlColumn()
            {
                colName = colName,
                diagnosticEnabled = diagnosticEnabled,
                signalsEnabled = signalsEnabled,
                Width = Width
            };
        }

        /// <summary>
        /// Reads each property of baseObject directly, so a null argument throws
        /// NullReferenceException.
        /// </summary>
        public void CopyFrom(XmlColumn baseObject)
        {
            this.Width = baseObject.Width;
            this.signalsEnabled = baseObject.signalsEnabled;
            this.diagnosticEnabled = baseObject.diagnosticEnabled;
            this.colName = baseObject.colName;
        }
    }
}
