/*
 * Describes stored procedures and their parameters as objects that XmlSerializer maps to and from
 * XML, under a "root" element holding a "procedures" list. StoredProcedureProvider keeps one
 * shared instance in Current, built on first access by deserializing from a static stream. That
 * stream is set through ResourceStream or the stream constructor, and it must be in place before
 * Current is first read. After that the cached instance is returned and the stream is not read
 * again. Procedure bodies are then looked up by name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using PELMEDEX.Xml.Serialization;

#pragma warning disable 660,661

namespace PELMEDEX.Data.SqlClient
{
	[Serializable]
	public class Parameter : XmlSerializationBase
	{
		public Parameter() {}

		private string m_Name = string.Empty;
		private string m_Sqltype = string.Empty;
		private System.Data.ParameterDirection m_Direction;
		private int m_Size = 0;
		private int m_Precision = 0;
		private int m_Scale = 0;
		private string m_Defaultvalue = string.Empty;

		[XmlAttribute("name")]
		public string Name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		[XmlAttribute("type")]
		public string SqlType
		{
			get { return m_Sqltype; }
			set { m_Sqltype = value; }
		}

		[XmlAttribute("direction")]
		public System.Data.ParameterDirection Direction
		{
			get { return m_Direction; }
			set { m_Direction = value; }
		}

		[XmlAttribute("size")]
		public int Size
		{
			get { return m_Size; }
			set { m_Size = value; }
		}

		[XmlAttribute("precision")]
		public int Precision
		{
			get { return m_Precision; }
			set { m_Precision = value; }
		}

		[XmlAttribute("scale")]
		public int Scale
		{
			get { return m_Scale; }
			set { m_Scale = value; }
		}

		[XmlAttribute("default")]
		public string DefaultValue
		{
			get{ return m_Defaultvalue; }
			set{ m_Defaultvalue = value; }
		}
	}

	[Serializable]
	public class Procedure : XmlSerializationBase
	{
		public Procedure() {}

		private List<Parameter> m_Parameters = new List<Parameter>();
		private string m_Name = string.Empty;
		private string m_Comment = string.Empty;
		private string m_Body = string.Empty;

		[XmlArray("parameters")]
		[XmlArrayItem("parameter", typeof(Parameter))]
		public List<Parameter> Parameters
		{
			get { return m_Parameters; }
			set { m_Parameters = value; }
		}

		[XmlAttribute("name")]
		public string Name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		[XmlElement("comment")]
		public string Comment
		{
			get { return m_Comment; }
			set { m_Comment = value; }
		}

		[XmlElement("body")]
		public string Body
		{
			get { return m_Body; }
			set { m_Body = value; }
		}

		/// <summary>
		/// Compares names with case-sensitive ordinal equality and returns the first match, or null
		/// when no parameter has that name.
		/// </summary>
		public Parameter Parameter(string paramName)
		{
			foreach (Parameter parm in m_Parameters)
			{
				if (parm.Name == paramName)
				{
					return parm;
				}
			}
			return null;
		}
	}

	[Serializable]
    [XmlRoot("root")]
	public class StoredProcedureProvider : XmlSerializationBase
	{
		/// <summary>
		/// Shared by all threads; nothing here resets it once it is set.
		/// </summary>
		private static StoredProcedureProvider _Current = null;
		private static Stream _ResourceStream = null;

		public StoredProcedureProvider() {}

		/// <summary>
		/// Assigns the static stream shared by every instance, so constructing one changes what
		/// Current will load if it has not been loaded yet.
		/// </summary>
		public StoredProcedureProvider(Stream resourceStream)
		{
			_ResourceStream = resourceStream;
		}

		public static Stream ResourceStream
		{
			get { return _ResourceStream; }
			set { _ResourceStream = value; }
		}

		public static StoredProcedureProvider Current
		{
			get
			{
				if (_Current == null)
				{
					// The null check is repeated inside the lock so that two threads that both saw
					// null deserialize only once.
					lock (typeof(StoredProcedureProvider))
					{
						if (_Current == null)
						{
							_Current = (StoredProcedureProvider) Deserialize();
						}
					}
				}
				return _Current;
			}
		}

		private List<Procedure> _procedures = new List<Procedure>();

		[XmlArray("procedures")]
		[XmlArrayItem("procedure", typeof(Procedure))]
		public List<Procedure> Procedures
		{
			get { return _procedures; }
			set { _procedures = value; }
		}

		public Procedure this[string name]
		{
			get
			{
				// Returns the first procedure whose name matches exactly, or null.
				return _procedures.FirstOrDefault(procedure => procedure.Name == name);
			}
		}

		public Procedure this[int index]
		{
			get { return _procedures[index]; }
		}

		public void Serialize(string filename)
		{
			this.Save(filename);
		}

		private static object Deserialize()
		{
			if (_ResourceStream == null)
			{
				throw new System.NullReferenceException("The resource stream has not been specified to deserialize.");
			}

				var serializer = new XmlSerializer(typeof(StoredProcedureProvider));
				// With DTD processing prohibited, a document containing a DTD makes the read throw
				// an XmlException. A null resolver leaves no external resources to fetch.
				var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
				// The reader starts at the stream's current position. CloseInput keeps its
				// default, so disposing the reader leaves the stream itself open.
				using (XmlReader reader = XmlReader.Create(_ResourceStream, settings))
				{
					return serializer.Deserialize(reader);
				}

		}

		public static string GetProcedureBodyFromEmbeddedResource(string name)
		{
			Procedure procedure = StoredProcedureProvider.Current[name];

			if (procedure == null)
			{
				// Thrown before the second lookup, so callers get a message naming the missing
				// query instead of a null reference.
				throw new ApplicationException("Cannot find the query '" + name + "' in the embedded xml file.");
			}

			return StoredProcedureProvider.Current[name].Body;
		}
	}

	[Serializable]
	public class TableValueFunction : Procedure
	{
		public TableValueFunction() {}
	}
}
