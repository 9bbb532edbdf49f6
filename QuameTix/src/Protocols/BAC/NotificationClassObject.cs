/*
 * Holds a notification class's settings: config id, name, type, instance, object id, priorities,
 * an acknowledgement value and a destination list. The copy constructor gives the copy a new
 * destination list of new BACnetDestination objects. CopyTo shares the source's list instead. When
 * built from XML, the type is fixed to NC. JalvirixBACnet helpers derive the object id and parse
 * the priority and acknowledgement texts.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace QuameTix.Protocols.BAC
{
    public class NotificationClassObject
    {
        public int configID;
        public string name;
        public int objectID;
        public BacnetType typeIndex;
        public int bacInstance;
        public int[] priority;
        public int ackRequired;
        public List<BACnetDestination> bacDestinationArray;
        public NotificationClassObject()
        {
        }
        public NotificationClassObject(NotificationClassObject baseObject)
        {
            ackRequired = baseObject.ackRequired;
            bacDestinationArray = new List<BACnetDestination>();
            // The source's bacDestinationArray must not be null; the parameterless constructor
            // leaves it null, and enumerating null throws NullReferenceException.
            foreach (BACnetDestination obj in baseObject.bacDestinationArray)
            {
                bacDestinationArray.Add(new BACnetDestination(obj));
            }
            bacInstance = baseObject.bacInstance;
            configID = baseObject.configID;
            name = baseObject.name;
            objectID = baseObject.objectID;
            // Only the array reference is assigned, so the copy and the source share one priority
            // array.
            priority = baseObject.priority;
            typeIndex = baseObject.typeIndex;
        }
        /// <summary>
        /// The Id, Name, BACInstance, Priority and AckRequired children must exist.
        /// BACNetDestinations may be missing, which gives an empty destination list.
        /// </summary>
        public NotificationClassObject(XmlNode ncNode)
        {
            configID = Convert.ToInt32(ncNode.SelectSingleNode("Id").InnerText);
            name = ncNode.SelectSingleNode("Name").InnerText;

            typeIndex = BacnetType.NC;
            bacInstance = Convert.ToInt32(ncNode.SelectSingleNode("BACInstance").InnerText);
            // The object id is not read from the XML; it is computed from the fixed type and the
            // parsed instance.
            objectID = JalvirixBACnet.GetObjectID(typeIndex, bacInstance);
            priority = JalvirixBACnet.ParsePriorityFromString(ncNode.SelectSingleNode("Priority").InnerText);
            ackRequired = JalvirixBACnet.ParseAckRequiredFromString(ncNode.SelectSingleNode("AckRequired").InnerText);
            XmlNode auxNode = ncNode.SelectSingleNode("BACNetDestinations");
            bacDestinationArray = ParseBACDestination(auxNode);
        }

        public NotificationClassObject CopyTo()
        {
            // Unlike the copy constructor, this shares both the destination list and the priority
            // array with the source. A destination added to either one shows in both.
            return new NotificationClassObject() { typeIndex = this.typeIndex, priority = priority, objectID = objectID, name = name, configID = configID, bacInstance = bacInstance, bacDestinationArray = bacDestinationArray, ackRequired = ackRequired };
        }

        /// <summary>
        /// Builds one BACnetDestination per BACnetDestinationObject child, in document order. A
        /// null node gives an empty list, not null.
        /// </summary>
        internal List<BACnetDestination> ParseBACDestination(XmlNode auxNode)
        {
            List<BACnetDestination> auxList = new List<BACnetDestination>();
            if (auxNode == null)
            {
                return auxList;
            }
            foreach (XmlNode bacDestNode in auxNode.SelectNodes("BACnetDestinationObject"))
            {
                BACnetDestination bacDest = new BACnetDestination(bacDestNode);
                auxList.Add(bacDest);
            }
            return auxList;
        }

    }
}
