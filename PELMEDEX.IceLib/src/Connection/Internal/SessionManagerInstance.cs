using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Text;
using System.Collections;

namespace PELMEDEX.IceLib.Connection.Internal
{
	/// <summary>
	/// Session Manager Instance information.
	/// </summary>
	public class SessionManagerInstance : IEquatable<SessionManagerInstance>, IComparable<SessionManagerInstance>
	{
		#region Private Fields

		private string _SessionManagerName;
		private string _ServerName;
		private SessionManagerInstanceType _InstanceType;
		private string _LocationId;
		private SwitchType _SwitchType;
		private List<string> _QualifiedNames;
		/// <summary>
		/// Initialized here so that Equals and ToString can read the count without a null check.
		/// This does not cover _QualifiedNames, which stays null until set.
		/// </summary>
		private Dictionary<string, string> _AdditionalProperties = new Dictionary<string, string>();

		#endregion

		/// <summary>
		/// Gets or sets the name of the session manager instance.
		/// </summary>
		/// <value>The name of the session manager instance.</value>
		[XmlAttribute]
		public string SessionManagerName
		{
			get { return _SessionManagerName; }
			set { _SessionManagerName = value; }
		}

		/// <summary>
		/// Gets or sets the name of the server.
		/// </summary>
		/// <value>The name of the server.</value>
		[XmlAttribute]
		public string ServerName
		{
			get { return _ServerName; }
			set { _ServerName = value; }
		}

		/// <summary>
		/// Gets or sets the location id.
		/// </summary>
		/// <value>The location id.</value>
		[XmlAttribute]
		public string LocationId
		{
			get { return _LocationId; }
			set { _LocationId = value; }
		}

		/// <summary>
		/// Gets or sets the type of the instance.
		/// </summary>
		/// <value>The type of the instance.</value>
		[XmlAttribute]
		public SessionManagerInstanceType InstanceType
		{
			get { return _InstanceType; }
			set { _InstanceType = value; }
		}

		/// <summary>
		/// Gets or sets the type of the session manager instance.
		/// </summary>
		/// <value>The type of the session manager instance.</value>
		[XmlAttribute]
		public SwitchType SwitchType
		{
			get { return _SwitchType; }
			set { _SwitchType = value; }
		}

		/// <summary>
		/// Gets or sets the qualified names.
		/// </summary>
		/// <value>The qualified names.</value>
		[XmlArray("QualifiedNames")]
		public List<string> QualifiedNames
		{
			get { return _QualifiedNames; }
			set { _QualifiedNames = value; }
		}

		/// <summary>
		/// Gets or sets the additional properties.
		/// </summary>
		/// <value>The additional properties.</value>
		[XmlIgnore]
		public Dictionary<string, string> AdditionalProperties
		{
			get { return _AdditionalProperties; }
			set { _AdditionalProperties = value; }

		}

		/// <summary>
		/// Gets or sets the additional properties as an array.
		/// </summary>
		/// <value>The additional properties array.</value>
		[XmlArray("AdditionalProperties")]
		[XmlArrayItem("AdditionalProperties", Type = typeof(DictionaryEntry))]
		public DictionaryEntry[] AdditionalPropertiesArray
		{
			get
			{
				// DictionaryEntry wraps the dictionary because XmlSerializer cannot serialize
				// Dictionary directly. The array is rebuilt on every get.
				DictionaryEntry[] array = new DictionaryEntry[AdditionalProperties.Count];
				int index = 0;
				foreach (KeyValuePair<string, string> entry in AdditionalProperties)
				{
					DictionaryEntry dictEntry = new DictionaryEntry();
					dictEntry.Key = entry.Key;
					dictEntry.Value = entry.Value;
					array[index] = dictEntry;
					++index;
				}
				return array;
			}

			set
			{
				// A null array throws after the clear. A duplicate key throws partway through,
				// leaving the entries read before it in place.
				AdditionalProperties.Clear();

				for (int x = 0; x < value.Length; x++)
					AdditionalProperties.Add((string)value[x].Key, (string)value[x].Value);
			}
		}

		/// <summary>
		/// Session Manager Instance default constructor.
		/// </summary>
		public SessionManagerInstance()
		{
		}

		/// <summary>
		/// Determines whether the specified <see cref="SessionManagerInstance">System.Object</see> is equal to the current <see cref="SessionManagerInstance">System.Object</see>.
		/// </summary>
		/// <param name="other">The <see cref="SessionManagerInstance">System.Object</see> to compare with the current <see cref="SessionManagerInstance">System.Object</see>.</param>
		/// <returns>
		/// 	<see langword="true"/> if the specified <see cref="SessionManagerInstance">System.Object</see> is equal to the current <see cref="SessionManagerInstance">System.Object</see>; otherwise, <see langword="false"/>.
		/// </returns>
		public bool Equals(SessionManagerInstance other)
		{
			if (other == null)
				return false;

			// SessionManagerName is not compared, so two instances that differ only by name are
			// equal.
			if (string.Compare(_LocationId, other._LocationId, StringComparison.OrdinalIgnoreCase) != 0)
				return false;

			if (string.Compare(_ServerName, other._ServerName, StringComparison.OrdinalIgnoreCase) != 0)
				return false;

			if (_InstanceType != other._InstanceType)
				return false;

			if (_SwitchType != other._SwitchType)
				return false;

			// Instances where only one side has QualifiedNames are not equal.
			if ((_QualifiedNames == null) != (other._QualifiedNames == null))
				return false;

			if (_QualifiedNames != null && _QualifiedNames.Count != other._QualifiedNames.Count)
				return false;

			if (_AdditionalProperties.Count != other._AdditionalProperties.Count)
				return false;

			// Equal counts plus containment treat the lists as sets. Duplicates can make two lists
			// with different contents compare equal, for example {a, a, b} and {a, b, b}.
			foreach (string qualifiedName in _QualifiedNames ?? new List<string>())
			{
				if (!other._QualifiedNames.Contains(qualifiedName))
					return false;
			}

			foreach (KeyValuePair<string, string> kvp in _AdditionalProperties)
			{
				string otherValue;
				if (!other._AdditionalProperties.TryGetValue(kvp.Key, out otherValue))
					return false;

				// Keys are matched by the dictionary's default comparer, which is case-sensitive
				// for dictionaries built in this class, but values are compared ignoring case.
				if (string.Compare(kvp.Value, otherValue, StringComparison.OrdinalIgnoreCase) != 0)
					return false;
			}

			return true;
		}

		/// <summary>
		/// Returns the result of comparing this instance of the other session manager instance.
		/// </summary>
		/// <param name="other">Instance to compare.</param>
		/// <returns></returns>
		public virtual int CompareTo(SessionManagerInstance other)
		{
			if (other == null)
				return -1;

			// This is reference equality, because no == operator overload appears in this class.
			// Ordering uses InstanceType only, so distinct instances of the same type compare as
			// 0.
			if (this == other)
				return 0;

			return InstanceType.CompareTo(other.InstanceType);
		}

		/// <summary>
		/// Determines if the instance is greater than the other instance.
		/// </summary>
		/// <param name="a"></param>
		/// <param name="b"></param>
		/// <returns></returns>
		public static bool operator >(SessionManagerInstance a, SessionManagerInstance b)
		{
			// A null left operand throws, while a null right operand sorts after the instance.
			return a.CompareTo(b) > 0;
		}

		/// <summary>
		/// Determines if a instance is greater then or equal to another instance.
		/// </summary>
		/// <param name="a"></param>
		/// <param name="b"></param>
		/// <returns></returns>
		public static bool operator >=(SessionManagerInstance a, SessionManagerInstance b)
		{
			return a.CompareTo(b) >= 0;
		}

		/// <summary>
		/// Determines if a instance is less than another instance.
		/// </summary>
		/// <param name="a"></param>
		/// <param name="b"></param>
		/// <returns></returns>
		public static bool operator <(SessionManagerInstance a, SessionManagerInstance b)
		{
			return a.CompareTo(b) < 0;
		}

		/// <summary>
		/// Determines if a instance is less then or equal to another instance.
		/// </summary>
		/// <param name="a"></param>
		/// <param name="b"></param>
		/// <returns></returns>
		public static bool operator <=(SessionManagerInstance a, SessionManagerInstance b)
		{
			return a.CompareTo(b) <= 0;
		}

		/// <summary>
		/// ToString method override.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();

			sb.Append("[Session Manager Instance: ");
			sb.Append("SessionManagerName=");
			sb.Append(SessionManagerName);
			sb.Append(" ServerName=");
			sb.Append(ServerName);
			sb.Append(" LocationId=");
			sb.Append(LocationId);
			sb.Append(" InstanceType=");
			sb.Append(InstanceType);
			sb.Append(" SwitchType=");
			sb.Append(SwitchType);

			if (QualifiedNames != null)
			{
				sb.Append(" QualifiedNames=");
				foreach (string qualifiedName in QualifiedNames)
				{
					sb.Append(qualifiedName);
					sb.Append(" ");
				}
			}

			// This is never null because the getter always returns an array; an empty dictionary
			// still prints the label.
			if (AdditionalPropertiesArray != null)
			{
				sb.Append(" AdditionalPropertiesArray=");
				foreach (DictionaryEntry entry in AdditionalPropertiesArray)
				{
					sb.Append(entry);
					sb.Append(" ");
				}
			}

			return sb.ToString();
		}
	}
}
