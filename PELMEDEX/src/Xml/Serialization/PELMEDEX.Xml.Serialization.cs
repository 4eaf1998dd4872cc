using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace PELMEDEX.Xml.Serialization
{
	/// <summary>
	/// A base implementation of Xml Serialization functionality that any
	/// object can inherit from to make it serializable as Xml.
	/// </summary>
	[Serializable]
	public abstract class XmlSerializationBase : IXmlSerialization
	{

		#region Public Instance Methods

		/// <summary>
		/// Saves this instance to the specified file.
		/// </summary>
		public void Save(string filePath)
		{
			// The file is deleted first because OpenWrite does not truncate, so a shorter output
			// would otherwise leave stale trailing bytes.
			if (File.Exists(filePath))
				File.Delete(filePath);

			Save(File.OpenWrite(filePath));
		}

		/// <summary>
		/// Saves this instance to the specified file.
		/// </summary>
		public void Save(FileStream fileStream)
		{
			Save(fileStream, true);
		}

		/// <summary>
		/// Saves this instance to the specified file.
		/// </summary>
		public void Save(FileStream fileStream, bool autoClose)
		{
			XmlSerializer serializer = null;

			try
			{
				// The serializer uses the runtime type, so derived classes write their own
				// members.
				serializer = new XmlSerializer(GetType());
				serializer.Serialize(fileStream, this);
			}
			finally
			{
				// When autoClose is false, the caller keeps ownership of the stream.
				if (autoClose)
					fileStream.Close(); // close outside begin/finally.
			}
		}

		/// <summary>
		/// Saves this instance to the specified file.
		/// </summary>
		public void Save(XmlWriter writer)
		{
			Save(writer, true);
		}

		/// <summary>
		/// Saves this instance to the specified file.
		/// </summary>
		public void Save(XmlWriter writer, bool autoClose)
		{
			XmlSerializer serializer = null;

			try
			{
				serializer = new XmlSerializer(GetType());
				serializer.Serialize(writer, this);
			}
			finally
			{
				if (autoClose)
					writer.Close(); // close outside begin/finally.
			}
		}

		/// <summary>
		/// Saves this instance to the specified file.
		/// </summary>
		public void Save(TextWriter writer)
		{
			Save(writer, true);
		}

		/// <summary>
		/// Saves this instance to the specified file.
		/// </summary>
		public void Save(TextWriter writer, bool autoClose)
		{
			XmlSerializer serializer = null;

			try
			{
				serializer = new XmlSerializer(GetType());
				serializer.Serialize(writer, this);
			}
			finally
			{
				if (autoClose)
					writer.Close(); // close outside begin/finally.
			}
		}

		/// <summary>
		/// Saves this instance to an XmlDocument.
		/// </summary>
		public void Save(XmlDocument xmlDocument)
		{
			xmlDocument.LoadXml(SaveToString());
		}

		/// <summary>
		/// Saves this instance as a native string.  Not for use
		/// when sending data across the network.
		/// </summary>
		public string SaveToString()
		{

			using (var stream = new MemoryStream())
			{
				// UTF-8 makes the writer emit a byte order mark at the start of the stream.
				var writer = new XmlTextWriter(stream, Encoding.UTF8);
				// autoClose is false so the MemoryStream stays readable for ToArray below.
				Save(writer, false);
				var output = StringUtilities.UTF8ByteArrayToString(stream.ToArray());
				// This drops the first character, which comes from decoding the byte order mark,
				// so that LoadXml accepts the text.
				output = output.Substring(1); // remove UTF-8 Constant
				writer.Close();
				stream.Close();
				return output;
			}
		}

		/// <summary>
		/// Creates an instance of this class from the specified file.
		/// </summary>
		public static XmlSerializationBase Load(string filePath, Type objectType)
		{
			// The opened file is closed by the autoClose overload called here.
			return Load(File.OpenRead(filePath), objectType);
		}

		/// <summary>
		/// Creates an instance of this class from the specified file.
		/// </summary>
		public static T Load<T>(string filePath)
		{
			return Load<T>(File.OpenRead(filePath));
		}

		/// <summary>
		/// Creates an instance of this class from the specified file.
		/// </summary>
		public static XmlSerializationBase Load(FileStream fileStream, Type objectType)
		{
			return Load(fileStream, objectType, true);
		}

		public static T Load<T>(FileStream fileStream, Type objectType)
		{
			return Load<T>(fileStream, objectType, true);
		}

		public static T Load<T>(FileStream fileStream)
		{
			return Load<T>(fileStream, true);
		}

		/// <summary>
		/// Creates an instance of this class from the specified file.
		/// </summary>
		public static XmlSerializationBase Load(FileStream fileStream, Type objectType, bool autoClose)
		{
			XmlSerializer serializer = null;

			try
			{
				serializer = new XmlSerializer(objectType);
				// The cast throws InvalidCastException if objectType does not derive from
				// XmlSerializationBase.
				return (XmlSerializationBase) serializer.Deserialize(fileStream);
			}
			finally
			{
				if (autoClose)
					fileStream.Close(); // close outside begin/finally.
			}
		}

		/// <summary>
		/// The serializer uses objectType, while the result is cast to T. The two must be
		/// compatible, or the cast throws.
		/// </summary>
		public static T Load<T>(FileStream fileStream, Type objectType, bool autoClose)
		{
			XmlSerializer serializer = null;

			try
			{
				serializer = new XmlSerializer(objectType);
				return (T)serializer.Deserialize(fileStream);
			}
			finally
			{
				if (autoClose)
					fileStream.Close(); // close outside begin/finally.
			}
		}

		public static T Load<T>(FileStream fileStream, bool autoClose)
		{
			XmlSerializer serializer = null;

			try
			{
				// Here the serializer uses typeof(T), not the runtime type of any instance.
				serializer = new XmlSerializer(typeof(T));
				return (T)serializer.Deserialize(fileStream);
			}
			finally
			{
				if (autoClose)
					fileStream.Close(); // close outside begin/finally.
			}
		}

		/// <summary>
		/// Creates an instance of this class from the specified file.
		/// </summary>
		public static XmlSerializationBase Load(XmlReader reader, Type objectType)
		{
			return Load(reader, objectType, true);
		}

		public static T Load<T>(XmlReader reader, Type objectType)
		{
			return Load<T>(reader, objectType, true);
		}

		public static T Load<T>(XmlReader reader)
		{
			return Load<T>(reader, true);
		}

		/// <summary>
		/// Creates an instance of this class from the specified file.
		/// </summary>
		public static XmlSerializationBase Load(XmlReader reader, Type objectType, bool autoClose)
		{
			XmlSerializer serializer = null;

			try
			{
				serializer = new XmlSerializer(objectType);
				return (XmlSerializationBase) serializer.Deserialize(reader);
			}
			finally
			{
				if (autoClose)
					reader.Close(); // close outside begin/finally.
			}
		}

		public static T Load<T>(XmlReader reader, Type objectType, bool autoClose)
		{
			XmlSerializer serializer = null;

			try
			{
				serializer = new XmlSerializer(objectType);
				return (T)serializer.Deserialize(reader);
			}
			finally
			{
				if (autoClose)
					reader.Close(); // close outside begin/finally.
			}
		}

		public static T Load<T>(XmlReader reader, bool autoClose)
		{
			XmlSerializer serializer = null;

			try
			{
				serializer = new XmlSerializer(typeof(T));
				return (T)serializer.Deserialize(reader);
			}
			finally
			{
				if (autoClose)
					reader.Close(); // close outside begin/finally.
			}
		}

		/// <summary>
		/// Creates an instance of this class from the specified file.
		/// </summary>
		public static XmlSerializationBase Load(TextReader reader, Type objectType)
		{
			return Load(reader, objectType, true);
		}

		public static T Load<T>(TextReader reader, Type objectType)
		{
			return Load<T>(reader, objectType, true);
		}

		public static T Load<T>(TextReader reader)
		{
			return Load<T>(reader, true);
		}

		/// <summary>
		/// Creates an instance of this class from the specified file.
		/// </summary>
		public static XmlSerializationBase Load(TextReader reader, Type objectType, bool autoClose)
		{
			XmlSerializer serializer = null;

			try
			{
				serializer = new XmlSerializer(objectType);
				return (XmlSerializationBase) serializer.Deserialize(reader);
			}
			finally
			{
				if (autoClose)
					reader.Close(); // close outside begin/finally.
			}
		}

		public static T Load<T>(TextReader reader, Type objectType, bool autoClose)
		{
			XmlSerializer serializer = null;

			try
			{
				serializer = new XmlSerializer(objectType);
				return (T)serializer.Deserialize(reader);
			}
			finally
			{
				if (autoClose)
					reader.Close(); // close outside begin/finally.
			}
		}

		public static T Load<T>(TextReader reader, bool autoClose)
		{
			XmlSerializer serializer = null;

			try
			{
				serializer = new XmlSerializer(typeof(T));
				return (T)serializer.Deserialize(reader);
			}
			finally
			{
				if (autoClose)
					reader.Close(); // close outside begin/finally.
			}
		}

		/// <summary>
		/// Creates an instance of this class from the specified xml string.
		/// </summary>
		public static XmlSerializationBase LoadFromString(string xml, Type objectType)
		{
			// The StringReader is not disposed. It holds no unmanaged resource.
			XmlSerializer serializer = new XmlSerializer(objectType);
			TextReader textReader = new StringReader(xml);
			return (XmlSerializationBase) serializer.Deserialize(textReader);
		}

		public static T LoadFromString<T>(string xml, Type objectType)
		{
			XmlSerializer serializer = new XmlSerializer(objectType);
			TextReader textReader = new StringReader(xml);
			return (T)serializer.Deserialize(textReader);
		}

		public static T LoadFromString<T>(string xml)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(T));
			TextReader textReader = new StringReader(xml);
			return (T)serializer.Deserialize(textReader);
		}

		#endregion Public Instance Methods
	}

	/// <summary>
	/// A base implementation of Xml Serialization functionality that any
	/// object can inherit from to make it serializable as Xml.
	/// </summary>
	[Serializable]
	public abstract class XmlSerializationCollection<TCollection> : List<TCollection>, IList<TCollection>, ICollection<TCollection>, IEnumerable<TCollection>, IEnumerable, IXmlSerialization
	{

		#region Public Instance Methods

		/// <summary>
		/// Saves this instance to the specified file.
		/// </summary>
		public void Save(string filePath)
		{
			if (File.Exists(filePath))
				File.Delete(filePath);

			// OpenWrite does not truncate the file, so the delete above keeps old bytes from
			// remaining.
			Save(File.OpenWrite(filePath));
		}

		/// <summary>
		/// Saves this instance to the specified file.
		/// </summary>
		public void Save(FileStream fileStream)
		{
			Save(fileStream, true);
		}

		/// <summary>
		/// Saves this instance to the specified file.
		/// </summary>
		public void Save(FileStream fileStream, bool autoClose)
		{
			XmlSerializer serializer = null;

			try
			{
				serializer = new XmlSerializer(GetType());
				serializer.Serialize(fileStream, this);
			}
			finally
			{
				if (autoClose)
					fileStream.Close(); // close outside begin/finally.
			}
		}

		/// <summary>
		/// Saves this instance to the specified file.
		/// </summary>
		public void Save(XmlWriter writer)
		{
			Save(writer, true);
		}

		/// <summary>
		/// Saves this instance to the specified file.
		/// </summary>
		public void Save(XmlWriter writer, bool autoClose)
		{
			XmlSerializer serializer = null;

			try
			{
				serializer = new XmlSerializer(GetType());
				serializer.Serialize(writer, this);
			}
			finally
			{
				if (autoClose)
					writer.Close(); // close outside begin/finally.
			}
		}

		/// <summary>
		/// Saves this instance to the specified file.
		/// </summary>
		public void Save(TextWriter writer)
		{
			Save(writer, true);
		}

		/// <summary>
		/// Saves this instance to the specified file.
		/// </summary>
		public void Save(TextWriter writer, bool autoClose)
		{
			XmlSerializer serializer = null;

			try
			{
				serializer = new XmlSerializer(GetType());
				serializer.Serialize(writer, this);
			}
			finally
			{
				if (autoClose)
					writer.Close(); // close outside begin/finally.
			}
		}

		/// <summary>
		/// Saves this instance to an XmlDocument.
		/// </summary>
		public void Save(XmlDocument xmlDocument)
		{
			xmlDocument.LoadXml(SaveToString());
		}

		/// <summary>
		/// Saves this instance as a native string.  Not for use
		/// when sending data across the network.
		/// </summary>
		public string SaveToString()
		{

			using (var stream = new MemoryStream())
			{
				// Writing UTF-8 produces a byte order mark, and the first character is dropped
				// below.
				var writer = new XmlTextWriter(stream, Encoding.UTF8);
				Save(writer, false);
				var output = StringUtilities.UTF8ByteArrayToString(stream.ToArray());
				// Removes the character decoded from the byte order mark.
				output = output.Substring(1); // remove UTF-8 Constant
				writer.Close();
				stream.Close();
				return output;
			}
		}

		/// <summary>
		/// Creates an instance of this class from the specified file.
		/// </summary>
		public static XmlSerializationCollection<TCollection> Load(string filePath, Type objectType)
		{
			return Load(File.OpenRead(filePath), objectType);
		}

		/// <summary>
		/// Creates an instance of this class from the specified file.
		/// </summary>
		public static T Load<T>(string filePath)
		{
			return Load<T>(File.OpenRead(filePath));
		}

		/// <summary>
		/// Creates an instance of this class from the specified file.
		/// </summary>
		public static XmlSerializationCollection<TCollection> Load(FileStream fileStream, Type objectType)
		{
			return Load(fileStream, objectType, true);
		}

		public static T Load<T>(FileStream fileStream)
		{
			return Load<T>(fileStream, true);
		}

		/// <summary>
		/// Creates an instance of this class from the specified file.
		/// </summary>
		public static XmlSerializationCollection<TCollection> Load(FileStream fileStream, Type objectType, bool autoClose)
		{
			XmlSerializer serializer = null;

			try
			{
				serializer = new XmlSerializer(objectType);
				// The cast throws if objectType is not this collection type.
				return (XmlSerializationCollection<TCollection>) serializer.Deserialize(fileStream);
			}
			finally
			{
				if (autoClose)
					fileStream.Close(); // close outside begin/finally.
			}
		}

		public static T Load<T>(FileStream fileStream, bool autoClose)
		{
			XmlSerializer serializer = null;

			try
			{
				serializer = new XmlSerializer(typeof(T));
				return (T) serializer.Deserialize(fileStream);
			}
			finally
			{
				if (autoClose)
					fileStream.Close(); // close outside begin/finally.
			}
		}

		/// <summary>
		/// Creates an instance of this class from the specified file.
		/// </summary>
		public static XmlSerializationCollection<TCollection> Load(XmlReader reader, Type objectType)
		{
			return Load(reader, objectType, true);
		}

		public static T Load<T>(XmlReader reader)
		{
			return Load<T>(reader, true);
		}

		/// <summary>
		/// Creates an instance of this class from the specified file.
		/// </summary>
		public static XmlSerializationCollection<TCollection> Load(XmlReader reader, Type objectType, bool autoClose)
		{
			XmlSerializer serializer = null;

			try
			{
				serializer = new XmlSerializer(objectType);
				return (XmlSerializationCollection<TCollection>) serializer.Deserialize(reader);
			}
			finally
			{
				if (autoClose)
					reader.Close(); // close outside begin/finally.
			}
		}

		public static T Load<T>(XmlReader reader, bool autoClose)
		{
			XmlSerializer serializer = null;

			try
			{
				serializer = new XmlSerializer(typeof(T));
				return (T) serializer.Deserialize(reader);
			}
			finally
			{
				if (autoClose)
					reader.Close(); // close outside begin/finally.
			}
		}

		/// <summary>
		/// Creates an instance of this class from the specified file.
		/// </summary>
		public static XmlSerializationCollection<TCollection> Load(TextReader reader, Type objectType)
		{
			return Load(reader, objectType, true);
		}

		public static T Load<T>(TextReader reader)
		{
			return Load<T>(reader, true);
		}

		/// <summary>
		/// Creates an instance of this class from the specified file.
		/// </summary>
		public static XmlSerializationCollection<TCollection> Load(TextReader reader, Type objectType, bool autoClose)
		{
			XmlSerializer serializer = null;

			try
			{
				serializer = new XmlSerializer(objectType);
				return (XmlSerializationCollection<TCollection>) serializer.Deserialize(reader);
			}
			finally
			{
				if (autoClose)
					reader.Close(); // close outside begin/finally.
			}
		}

		public static T Load<T>(TextReader reader, bool autoClose)
		{
			XmlSerializer serializer = null;

			try
			{
				serializer = new XmlSerializer(typeof(T));
				return (T) serializer.Deserialize(reader);
			}
			finally
			{
				if (autoClose)
					reader.Close(); // close outside begin/finally.
			}
		}

		/// <summary>
		/// Creates an instance of this class from the specified xml string.
		/// </summary>
		public static XmlSerializationCollection<TCollection> LoadFromString(string xml, Type objectType)
		{
			XmlSerializer serializer = new XmlSerializer(objectType);
			TextReader textReader = new StringReader(xml);
			return (XmlSerializationCollection<TCollection>) serializer.Deserialize(textReader);
		}

		public static T LoadFromString<T>(string xml)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(T));
			TextReader textReader = new StringReader(xml);
			return (T)serializer.Deserialize(textReader);
		}

		#endregion Public Instance Methods
	}
}
