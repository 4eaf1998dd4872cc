/*
 * Maps a parameter type definition element to a ParameterTypeDefinition, passing its id, display
 * string, description, access-control list names and order flag through unchanged.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using PELMEDEX.IceLib.Connection;

namespace PELMEDEX.IceLib.Statistics.Internal.XmlTransforms
{
    public class ParameterTypeDefinitionTransform
    {
        [XmlAttribute]
        public string Id
        {
            get;
            set;
        }

        [XmlElement]
        public string DisplayString
        {
            get;
            set;
        }

        [XmlElement]
        public string Description
        {
            get;
            set;
        }

        [XmlArray("AccessControlLists")]
        [XmlArrayItem("AccessControlList", typeof(string))]
        public string[] AccessControlLists
        {
            get;
            set;
        }

        [XmlAttribute]
        public bool PreserveOrder
        {
            get;
            set;
        }

        /// <summary>
        /// The access-control array is copied into a new List, so the element must be present; a
        /// null array makes the List constructor throw ArgumentNullException.
        /// </summary>
        public ParameterTypeDefinition ConvertToParameterTypeDefinition(Session session)
        {
            // convert the array of strings to a List.

            return new ParameterTypeDefinition(
                this.Id,
                this.DisplayString,
                this.Description,
                new List<string>(this.AccessControlLists),
                this.PreserveOrder);
        }
    }
}
