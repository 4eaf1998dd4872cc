using System.ComponentModel;

namespace PELMEDEX
{
	/// <summary>
	/// ExpandableObjectConverter lets property grids expand Format and Arguments.
	/// </summary>
	[System.Serializable]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class FormattedString
	{
		private string m_Format;
		private object[] m_Arguments;

		/// <summary>
		/// Gets or sets the format.
		/// </summary>
		/// <value>The format.</value>
		[Description("Gets or sets the format.")]
		public string Format
		{
			get { return m_Format; }
			set { m_Format = value; }
		}

		/// <summary>
		/// Gets or sets the arguments.
		/// </summary>
		/// <value>The arguments.</value>
		[Description("Gets or sets the arguments.")]
		public object[] Arguments
		{
			get { return m_Arguments; }
			set { m_Arguments = value; }
		}

		public FormattedString() 
        {
        }
        
		public FormattedString(string format, params object[] arguments)
			: this()
		{
			m_Format = format;
			m_Arguments = arguments;
		}
        
        /// <summary>
        /// Returns the <see cref="T:System.String"/> representation of this <see cref="FormattedString"/> instance.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.String"/> representatiom of this <see cref="FormattedString"/>.
        /// </returns>
		public override string ToString()
		{
			// With no arguments the format is returned untouched, so "{0}" stays "{0}" and "{{" is
			// not unescaped. With arguments, an index past the array throws FormatException.
			if ((m_Arguments != null) && (m_Arguments.Length > 0))
				return string.Format(m_Format, m_Arguments);

			return m_Format;
		}
	}
}
