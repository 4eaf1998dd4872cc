/*
 * Defines plain data classes that XmlSerializer maps to and from XML. There are two groups. One is
 * a list of external system configurations, each holding a system name. The other is the response
 * management data: an RxData root that holds server documents, three lists of legacy items, a
 * server string, a collapse flag and one user document. Documents derive from nodes, so each
 * document is the top of a tree of nested nodes and items. Every class has a public parameterless
 * constructor and public get/set properties, which XmlSerializer needs to build and fill objects.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace PELMEDEX.IceLib.Internal
{
	#region XmlExternalSystemConfigurations class

	/// <summary>
	/// Wrapper for External System Configuration, used for serialization
	/// </summary>
	[XmlRoot("ExternalSystemConfiguration")]
	[Serializable()]
	public class XmlExternalSystemConfiguration
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public XmlExternalSystemConfiguration()
		{
		}

		/// <summary>
		/// Starts as an empty string rather than null, so a new instance still writes an empty
		/// SystemName element; XmlSerializer leaves out null strings.
		/// </summary>
		private string _SystemName = String.Empty;

		/// <summary>
		/// Name of the external system
		/// </summary>
		[XmlElement("SystemName")]
		public string SystemName
		{
			get { return _SystemName; }
			set { _SystemName = value; }
		}
	}

	/// <summary>
	/// Wrapper for serializing External System Configurations
	/// </summary>
	[XmlRoot("ExternalSystemConfigurationData")]
	[Serializable()]
	public class XmlExternalSystemConfigurations
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public XmlExternalSystemConfigurations()
		{
		}

		/// <summary>
		/// Created up front so that Systems is never null on a new object. A configuration with no
		/// systems writes an empty Collection element.
		/// </summary>
		private List<XmlExternalSystemConfiguration> _List = new List<XmlExternalSystemConfiguration>();
		/// <summary>
		/// List of external systems
		/// </summary>
		[XmlArray("Collection")]
		[XmlArrayItem("ExternalSystemConfiguration", typeof(XmlExternalSystemConfiguration))]
		public List<XmlExternalSystemConfiguration> Systems
		{
			get { return _List; }
			set { _List = value; }
		}
	}

	#endregion

	#region XMLRxData class

	/// <summary>
	/// Class containing references to all serializable data in the Response Management datastore
	/// 
	/// This is the "root" object that the XmlSerializer interacts with.
	/// </summary>
	[SerializableAttribute()]
	[XmlRootAttribute("RxData")]
	public class XMLRxData
	{
		public XMLRxData()
		{

		}
		/// <summary>
		/// All four lists start empty, so callers can add to them at once without null checks.
		/// </summary>
		private List<XMLRxDoc> _XMLServerDocs = new List<XMLRxDoc>();
		private List<XMLRxLegacyItem> _XMLMessages = new List<XMLRxLegacyItem>();
		private List<XMLRxLegacyItem> _XMLUrls = new List<XMLRxLegacyItem>();
		private List<XMLRxLegacyItem> _XMLFiles = new List<XMLRxLegacyItem>();

		/// <summary>
		/// Produces a ServerDocs wrapper that holds one I3_Response_Management_Document element per
		/// document.
		/// </summary>
		[XmlArray("ServerDocs")]
		[XmlArrayItem("I3_Response_Management_Document", typeof(XMLRxDoc))]
		public List<XMLRxDoc> XMLServerDocs
		{
			get
			{
				return _XMLServerDocs;
			}
			set
			{
				_XMLServerDocs = value;
			}
		}

		/// <summary>
		/// The three legacy lists all use ResMgt_Item for each entry, so only the wrapper names
		/// IntMessages, IntURLs and IntFiles tell them apart in the XML.
		/// </summary>
		[XmlArray("IntMessages")]
		[XmlArrayItem("ResMgt_Item", typeof(XMLRxLegacyItem))]
		public List<XMLRxLegacyItem> XMLMessages
		{
			get
			{
				return _XMLMessages;
			}
			set
			{
				_XMLMessages = value;
			}
		}

		[XmlArray("IntURLs")]
		[XmlArrayItem("ResMgt_Item", typeof(XMLRxLegacyItem))]
		public List<XMLRxLegacyItem> XMLUrls
		{
			get
			{
				return _XMLUrls;
			}
			set
			{
				_XMLUrls = value;
			}
		}

		[XmlArray("IntFiles")]
		[XmlArrayItem("ResMgt_Item", typeof(XMLRxLegacyItem))]
		public List<XMLRxLegacyItem> XMLFiles
		{
			get
			{
				return _XMLFiles;
			}
			set
			{
				_XMLFiles = value;
			}
		}

		private string _Server = string.Empty;

		[XmlElement("Server")]
		public string Server
		{
			get
			{
				return _Server;
			}
			set
			{
				_Server = value;
			}
		}

		/// <summary>
		/// Defaults to false when the InitCollapsed element is absent on read.
		/// </summary>
		private bool _InitCollapsed;

		[XmlElement("InitCollapsed")]
		public bool InitCollapsed
		{
			get
			{
				return _InitCollapsed;
			}
			set
			{
				_InitCollapsed = value;
			}
		}

		/// <summary>
		/// Left null, so the element is omitted on write when no user document is set, and stays
		/// null after reading XML that lacks it.
		/// </summary>
		private XMLRxDoc _XMLUserDoc;

		/// <summary>
		/// Uses the same element name as the entries inside ServerDocs, but this one sits directly
		/// under RxData with no wrapper.
		/// </summary>
		[XmlElement("I3_Response_Management_Document")]
		public XMLRxDoc XMLUserDoc
		{
			get
			{
				return _XMLUserDoc;
			}
			set
			{
				_XMLUserDoc = value;
			}
		}
	}
	#endregion

	#region XMLRxNode class
	/// <summary>
	/// Recursive tree node. Because its lists use XmlElement rather than XmlArray, child
	/// ResMgt_Node and ResMgt_Item elements appear directly inside the node, with no wrapper
	/// element.
	/// </summary>
	[SerializableAttribute()]
	[XmlRootAttribute("ResMgt_Node")]
	public class XMLRxNode
	{
		public XMLRxNode() { }

		private List<XMLRxNode> _ChildNodes = new List<XMLRxNode>();
		private List<XMLRxItem> _Items = new List<XMLRxItem>();
		private string _Title = string.Empty;
		private string _Guid = string.Empty;

		[XmlAttribute("title")]
		public string Title
		{
			get
			{
				return _Title;
			}
			set
			{
				_Title = value;
			}
		}

		[XmlAttribute("guid")]
		public string Guid
		{
			get
			{
				return _Guid;
			}
			set
			{
				_Guid = value;
			}
		}

		[XmlElement("ResMgt_Node", typeof(XMLRxNode))]
		public List<XMLRxNode> ChildNodes
		{
			get
			{
				return _ChildNodes;
			}
			set
			{
				_ChildNodes = value;
			}
		}

		[XmlElement("ResMgt_Item", typeof(XMLRxItem))]
		public List<XMLRxItem> Items
		{
			get
			{
				return _Items;
			}
			set
			{
				_Items = value;
			}
		}
	}
	#endregion

	#region XMLRxDoc class
	/// <summary>
	/// Inherits title, guid, child nodes and items from XMLRxNode and adds description and server
	/// attributes. Its root name matches the element name used for documents in XMLRxData.
	/// </summary>
	[SerializableAttribute()]
	[XmlRootAttribute("I3_Response_Management_Document")]
	public class XMLRxDoc : XMLRxNode
	{
		public XMLRxDoc() { }

		private string _Server = string.Empty;
		private string _Description = string.Empty;

		[XmlAttribute("description")]
		public string Description
		{
			get
			{
				return _Description;
			}
			set
			{
				_Description = value;
			}
		}

		[XmlAttribute("server")]
		public string Server
		{
			get
			{
				return _Server;
			}
			set
			{
				_Server = value;
			}
		}
	}
	#endregion

	#region XMLRxItem class
	[SerializableAttribute()]
	[XmlRootAttribute("ResMgt_Item")]
	public class XMLRxItem
	{
		public XMLRxItem() { }

		private string _Title = string.Empty;
		private string _Type = string.Empty;
		private string _Guid = string.Empty;
		private string _Text = string.Empty;
		private string _Shortcut = string.Empty;
		/// <summary>
		/// Not initialised, so the keywords element is written only when an array has been
		/// assigned.
		/// </summary>
		private string[] _Keywords;

		[XmlAttribute("title")]
		public string Title
		{
			get
			{
				return _Title;
			}
			set
			{
				_Title = value;
			}
		}

		/// <summary>
		/// Shares the _Title field with Title, so a written item carries identical title and name
		/// attributes. When both attributes are read, only one value survives.
		/// </summary>
		[XmlAttribute("name")]
		public string Name
		{
			get
			{
				return _Title;
			}
			set
			{
				_Title = value;
			}
		}

		[XmlAttribute("type")]
		public string Type
		{
			get
			{
				return _Type;
			}
			set
			{
				_Type = value;
			}
		}

		[XmlAttribute("guid")]
		public string Guid
		{
			get
			{
				return _Guid;
			}
			set
			{
				_Guid = value;
			}
		}

		/// <summary>
		/// Maps to the element's text content rather than an attribute or child element, alongside
		/// any keywords child.
		/// </summary>
		[XmlText]
		public string Text
		{
			get
			{
				return _Text;
			}
			set
			{
				_Text = value;
			}
		}

		[XmlAttribute("shortcut")]
		public string Shortcut
		{
			get
			{
				return _Shortcut;
			}
			set
			{
				_Shortcut = value;
			}
		}

		[XmlArray("keywords")]
		[XmlArrayItem("keyword", typeof(string))]
		public string[] Keywords
		{
			get
			{
				return _Keywords;
			}
			set
			{
				_Keywords = value;
			}
		}
	}
	#endregion

	#region XMLRxLegacy class
	/// <summary>
	/// Shares the ResMgt_Item name with XMLRxItem, but stores its name and text as child elements
	/// rather than attributes. The typeof in each XmlArrayItem decides which class is built for an
	/// entry.
	/// </summary>
	[SerializableAttribute()]
	[XmlRootAttribute("ResMgt_Item")]
	public class XMLRxLegacyItem
	{
		public XMLRxLegacyItem() { }		

		private string _Title = string.Empty;
		private string _Text = string.Empty;

		/// <summary>
		/// Serialized under the element name Name, not Title.
		/// </summary>
		[XmlElement("Name")]
		public string Title
		{
			get
			{
				return _Title;
			}
			set
			{
				_Title = value;
			}
		}

		[XmlElement("Text")]
		public string Text
		{
			get
			{
				return _Text;
			}
			set
			{
				_Text = value;
			}
		}
	}
	#endregion
}
