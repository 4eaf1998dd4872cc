using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;

namespace PELMEDEX.Runtime.Serialization
{
	/// <summary>
	/// Serializes objects into a single base64 encoded string.
	/// </summary>
	public static class Base64StringSerializer
	{
		/// <summary>
		/// Shared by every call. Simple assembly style lets data written by one assembly version be
		/// read by another.
		/// </summary>
		private static readonly BinaryFormatter _NoOptionsFormatter;
		private static readonly BinaryFormatter _AssemblyNameDebugReleaseInvariantFormatter;

		static Base64StringSerializer()
		{
			_NoOptionsFormatter = new BinaryFormatter
			{
				// Handle versioning differences between different releases of assemblies.
				AssemblyFormat = FormatterAssemblyStyle.Simple
			};

			_AssemblyNameDebugReleaseInvariantFormatter = new BinaryFormatter
			{
				AssemblyFormat = FormatterAssemblyStyle.Simple,
				Binder = new AssemblyNameDebugReleaseInvariantBinder()
			};
		}

		/// <summary>
		/// Deserializes the string <paramref name="s" /> into an object.
		/// </summary>
		/// <param name="s">The string to be deserialized into the object.</param>
		/// <param name="options">A bitwise combination of values that specify optional .NET Framework Libraries runtime behavior.</param>
		/// <returns>The object encoded in <paramref name="s" />.</returns>
		/// <exception cref="System.FormatException">The format of <paramref name="s" /> is invalid.</exception>
		/// <exception cref="SerializationException">
		/// Thrown when serialization or deserialization fails;
		/// the original exception (if any) may be obtained through the InnerException property.
		/// </exception>
		public static object Deserialize(string s, Base64StringSerializerOptions options)
		{
			// A null string is rejected here. Text that is not valid base64 raises FormatException
			// from Convert.
			Guard.ArgumentNotNull(s, "s");
			Guard.ArgumentIsValidEnumValue(options, "options");

			using (var ms = new MemoryStream(Convert.FromBase64String(s)))
			{
				var formatter = GetFormatterForOptions(options);
				return formatter.Deserialize(ms);
			}
		}

		/// <summary>
		/// Deserializes the string <paramref name="s" /> into an object.
		/// </summary>
		/// <param name="s">The string to be deserialized into the object.</param>
		/// <returns>The object encoded in <paramref name="s" />.</returns>
		/// <exception cref="System.FormatException">The format of <paramref name="s" /> is invalid.</exception>
		/// <exception cref="SerializationException">
		/// Thrown when serialization or deserialization fails;
		/// the original exception (if any) may be obtained through the InnerException property.
		/// </exception>
		public static object Deserialize(string s)
		{
			return Deserialize(s, Base64StringSerializerOptions.None);
		}

		private static BinaryFormatter GetFormatterForOptions(Base64StringSerializerOptions options)
		{
			// Only this flag is tested. Any other bits fall through to the default formatter.
			if((options & Base64StringSerializerOptions.AssemblyNameDebugReleaseInvariant) == Base64StringSerializerOptions.AssemblyNameDebugReleaseInvariant)
			{
				return _AssemblyNameDebugReleaseInvariantFormatter;
			}

			return _NoOptionsFormatter;
		}

		/// <summary>
		/// Deserializes the string <paramref name="s" /> into an object.
		/// </summary>
		/// <typeparam name="TObject">Represents the deserialized object type.</typeparam>
		/// <param name="s">The string to be deserialized into the object.</param>
		/// <param name="options">A bitwise combination of values that specify optional .NET Framework Libraries runtime behavior.</param>
		/// <returns>The object encoded in <paramref name="s" />.</returns>
		/// <exception cref="System.FormatException">The format of <paramref name="s" /> is invalid.</exception>
		/// <exception cref="SerializationException">
		/// Thrown when serialization or deserialization fails;
		/// the original exception (if any) may be obtained through the InnerException property.
		/// </exception>
		/// <exception cref="InvalidCastException">The type returned by Deserialize(s) does not match the type <typeparamref name="TObject" />.</exception>
		public static TObject Deserialize<TObject>(string s, Base64StringSerializerOptions options)
		{
			return (TObject)Deserialize(s, options);
		}

		/// <summary>
		/// Deserializes the string <paramref name="s" /> into an object.
		/// </summary>
		/// <typeparam name="TObject">Represents the deserialized object type.</typeparam>
		/// <param name="s">The string to be deserialized into the object.</param>
		/// <returns>The object encoded in <paramref name="s" />.</returns>
		/// <exception cref="System.FormatException">The format of <paramref name="s" /> is invalid.</exception>
		/// <exception cref="SerializationException">
		/// Thrown when serialization or deserialization fails;
		/// the original exception (if any) may be obtained through the InnerException property.
		/// </exception>
		/// <exception cref="InvalidCastException">The type returned by Deserialize(s) does not match the type <typeparamref name="TObject" />.</exception>
		public static TObject Deserialize<TObject>(string s)
		{
			return (TObject)Deserialize(s, Base64StringSerializerOptions.None);
		}

		/// <summary>
		/// Serializes an object, or graph of objects with the given root to a single base64 encoded string.
		/// </summary>
		/// <param name="graph">The object to serialize.</param>
		/// <returns>The serialized form of the graph.</returns>
		/// <exception cref="ArgumentException">graph is not serializable.</exception>
		/// <exception cref="ArgumentNullException">A null reference is passed to graph.</exception>
		public static string Serialize(object graph)
		{
			Guard.ArgumentNotNull(graph, "graph");

			using (var ms = new MemoryStream())
			{
				// Serialization never uses the binder; the option only affects reading.
				_NoOptionsFormatter.Serialize(ms, graph);
				var bytes = ms.ToArray();
				return Convert.ToBase64String(bytes);
			}
		}
	}

	/// <summary>
	/// Resolves types whose assembly name differs only by a trailing "D". For example, data written
	/// by "LibD" can be read where only "Lib" is loaded, and the reverse.
	/// </summary>
	internal class AssemblyNameDebugReleaseInvariantBinder : SerializationBinder
	{
		/// <summary>
		/// Computed once, from this library's own assembly name.
		/// </summary>
		private static readonly bool CurrentLibraryIsDebug = IsDebug;

		private static bool IsDebug
		{
			get
			{
				var currentLibraryAssembly = typeof(AssemblyNameDebugReleaseInvariantBinder).Assembly;
				var parsedName = new AssemblyName(currentLibraryAssembly.FullName);
				return IsDebugName(parsedName.Name);
			}
		}

		public override Type BindToType(string assemblyName, string typeName)
		{
			// An exact match on the recorded assembly always wins.
			var searchedType = GetType(assemblyName, typeName);
			if (searchedType != null)
			{
				return searchedType;
			}

			var parsedName = new AssemblyName(assemblyName);
			// Tries the variant matching this library's own flavour first, then the other.
			var type = CurrentLibraryIsDebug
								? TryGetDebugVersion(parsedName, typeName) ?? TryGetReleaseVersion(parsedName, typeName)
								: TryGetReleaseVersion(parsedName, typeName) ?? TryGetDebugVersion(parsedName, typeName);
			if (type == null)
			{
				// Last resort: the bare type name, which Type.GetType resolves only in the calling
				// assembly or mscorlib. The result is null when nothing matches.
				type = Type.GetType(typeName, false);
			}

			return type;
		}

		private static Type TryGetDebugVersion(AssemblyName parsedName, string typeName)
		{
			if (!IsDebugName(parsedName.Name))
			{
				// Changes parsedName in place, and the caller passes the same instance to both
				// helpers. For example, "Lib" becomes "LibD".
				parsedName.Name += "D";
				return GetType(parsedName.FullName, typeName);
			}

			return null;
		}

		private static Type TryGetReleaseVersion(AssemblyName parsedName, string typeName)
		{
			if (IsDebugName(parsedName.Name))
			{
				// Drops the final character, so "LibD" becomes "Lib".
				parsedName.Name = parsedName.Name.Substring(0, parsedName.Name.Length - 1);
				return GetType(parsedName.FullName, typeName);
			}

			return null;
		}

		private static Type GetType(string assemblyName, string typeName)
		{
			return Type.GetType(typeName + ", " + assemblyName, false);
		}

		private static bool IsDebugName(string name)
		{
			// Ordinal and case-sensitive: "Libd" is not a debug name, but any name that happens to
			// end in "D" is.
			return name.EndsWith("D", StringComparison.Ordinal);
		}
	}
}
