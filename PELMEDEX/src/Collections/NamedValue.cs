using System;
using PELMEDEX.Xml.Serialization;

namespace PELMEDEX.Collections
{
	/// <summary>
	/// Summary description for NamedValue.
	/// </summary>
	[Serializable]
	public class NamedValue<T> : XmlSerializationBase
	{

		#region Private Instance Variables
		/// <summary>
		/// The name of this value.
		/// </summary>
		private string m_Name;

		/// <summary>
		/// The actual value.
		/// </summary>
		private T m_Value;
		#endregion

		#region Constructors
		/// <summary>
		/// Parameterless so that XmlSerializer can create instances; Name then stays null.
		/// </summary>
		public NamedValue()
		{
		}

		public NamedValue(string name, T value)
		{
			// Only this constructor rejects a null or empty name. The Name setter accepts any
			// value.
			Guard.ArgumentNotNullOrEmptyString(name, "name");

			m_Name = name;
			m_Value = value;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets or sets the name of this value.
		/// </summary>
		public string Name
		{
			get
			{
				return m_Name;
			}
			set
			{
				m_Name = value;
			}
		}

		/// <summary>
		/// Default Get and Set for the Value Object (in .Net)
		/// </summary>
		public T Value
		{
			get
			{
				return m_Value;
			}
			set
			{
				m_Value = value;
			}
		}
		#endregion

		#region ToString
		public override string ToString()
		{
			// Only the name is shown, so values of any type format the same way.
			return string.Format("[Name: '{0}']", Name);
		}
		#endregion
	}
}
