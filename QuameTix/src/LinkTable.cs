using System;
using System.Collections.Generic;
using System.Text;
namespace QuameTix
{
    /// <summary>
    /// Procedures to manage the link table in the project.
    /// </summary>
    public class LinkTable
    {
        //Link table items array
        private List<LinkTableItem> mLinkItemsArray;

        /// <summary>
        /// Gets the number of items in the table.
        /// </summary>
        public int ItemCount
        {
            get
            {
                return this.mLinkItemsArray.Count;
            }
        }

        /// <summary>
        /// Create a new link table.
        /// </summary>
        public LinkTable()
        {
            this.mLinkItemsArray = new List<LinkTableItem>();
        }

        /// <summary>
        /// Add a link table item to the table.
        /// </summary>
        /// <param name="item">New item to be added.</param>
        /// <returns>Index of the item in the link table.</returns>
        public int AddLinkItem( LinkTableItem item )
        {
            this.mLinkItemsArray.Add(item);
            return this.mLinkItemsArray.Count - 1;
        }

        /// <summary>
        /// Get the required link table.
        /// </summary>
        /// <param name="itemID">Index of the requested item.</param>
        /// <returns>Requested link table item.</returns>
        public LinkTableItem GetLinkItem(int itemID, int protocolID)
        {
            // Walks forward from itemID until the protocol matches or an item marked isLast is
            // reached. If nothing matches, it returns an empty item.
            if (this.mLinkItemsArray[itemID].idxProtocol == protocolID)
                return this.mLinkItemsArray[itemID];
            else 
            {
                if (!this.mLinkItemsArray[itemID].isLast)
                    return GetLinkItem(itemID + 1, protocolID);
            }
            return new LinkTableItem();
        }

        /// <summary>
        /// Create a new link table item and add it to the table.
        /// </summary>
        /// <param name="protocolID">Parameter protocol.</param>
        /// <param name="externalID">Parameter External</param>
        /// <param name="conversionID">In case that link needs a conversion, this contains the index., of the conversion </param>
        /// <param name="isLast">Boolean variable to tell if the link is the last in the link of the parameter.</param>
        /// <returns>Index of the new item in the table.</returns>
        public int CreateNewLinkItem( int protocolID, int externalID, int conversionID, bool isLast )
        {
            LinkTableItem item = new LinkTableItem();
            // idxLink always equals the item's position in the list.
            item.idxLink = this.mLinkItemsArray.Count;
            item.idxProtocol = protocolID;
            item.idxExternal = externalID;
            item.idxConversion = conversionID;
            item.isLast = isLast;
            AddLinkItem(item);

            return this.mLinkItemsArray.Count-1;
        }

        /// <summary>
        /// Create all the link items in the table with one complete function.
        /// </summary>
        /// <param name="protocolIndex">Port of the protocol.</param>
        /// <param name="externalIDs">Ports of the external protocols that are linked with the protocol port</param>
        /// <param name="conversionIDs">Index of the conversion to be applied to each link</param>
        /// <returns>Index of the first item in the link items</returns>
        public int CreateLinkTableCollection( int protocolIndex, List<int> externalIDs, List<int> conversionIDs)
        {
            // The returned index is where this collection starts. An empty externalIDs list adds
            // nothing and returns the current count.
            int firstItemIndex = this.mLinkItemsArray.Count; 
            for(int i = 0; i < externalIDs.Count; i++)
            {
                // Only the final link of the collection is marked isLast. conversionIDs must be at
                // least as long as externalIDs.
                if (externalIDs.Count == (i + 1))
                    CreateNewLinkItem(protocolIndex, externalIDs[i], conversionIDs[i], true);
                else
                    CreateNewLinkItem(protocolIndex, externalIDs[i], conversionIDs[i], false);
            }
            return firstItemIndex;
        }

        /// <summary>
        /// Get the whole link table array
        /// </summary>
        /// <returns>Bytes of the link table in XBL format.</returns>
        public byte[] GetLinkTableXBLArray()
        {
            // 7 bytes per item: isLast, the protocol index's first byte, the external index as 4
            // reversed bytes, and the conversion index's first byte.
            byte[] xblByteArray = new byte[ mLinkItemsArray.Count * 7 ];
            int j = 0;
            for (int i = 0; i < mLinkItemsArray.Count; i++)
            {
                Buffer.BlockCopy(BitConverter.GetBytes(mLinkItemsArray[i].isLast), 0, xblByteArray, j, 1);
                Buffer.BlockCopy(BitConverter.GetBytes(mLinkItemsArray[i].idxProtocol), 0, xblByteArray, j + 1, 1);
                Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((uint)mLinkItemsArray[i].idxExternal)), 0, xblByteArray, j + 2, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(mLinkItemsArray[i].idxConversion), 0, xblByteArray, j + 6, 1);
                j += 7;
            }

            return xblByteArray;
        }

        /// <summary>
        /// Update a given linktable element
        /// </summary>
        /// <param name="linkIndex">Link table element to modify</param>
        /// <param name="newExternalID">New parameter to be set in the LinkTableItem</param>
        public void UpdateLinkTable(int linkIndex, int newExternalID)
        {
            // Reads the item, changes it and writes it back, so the list holds the new value even
            // if LinkTableItem is a value type.
            LinkTableItem temp = mLinkItemsArray[linkIndex];
            temp.idxExternal = newExternalID;

            mLinkItemsArray[linkIndex] = temp;
        }

        internal void ClearTable()
        {
            mLinkItemsArray.Clear();
        }
    }
}
