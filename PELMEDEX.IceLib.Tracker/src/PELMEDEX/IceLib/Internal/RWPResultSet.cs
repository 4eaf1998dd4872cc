/*
 * Maps an XML document whose root element is rows, with no namespace, onto an array of
 * RWPResultXML objects, one per row child element, for use with XmlSerializer.
 */
using System;
using System.Data.SqlClient;

using PELMEDEX.IceLib;
using PELMEDEX.Diagnostics;

namespace PELMEDEX.IceLib.Internal
{
	[System.SerializableAttribute()]
	[System.Xml.Serialization.XmlRootAttribute("rows", Namespace="", IsNullable=false)]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class RWPResultSet
    {
        private RWPResultXML[] _Results;
		
		/// <summary>
		/// Repeated unqualified row elements fill this array in document order.
		/// </summary>
		[System.Xml.Serialization.XmlElementAttribute("row", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public RWPResultXML[] Results 
		{
			get
			{
				return this._Results;
			}
			set
			{
				this._Results = value;
			}
		}
    }
}
