using System;
using System.Reflection;
using PELMEDEX.Xml.Serialization;
using PELMEDEX.Extensions;
using System.Xml.Serialization;

namespace PELMEDEX.Reflection
{
	public sealed class AssemblyInfoWrapper : XmlSerializationBase
	{
		#region Private Members

		private string m_Name = string.Empty;
		private Version m_Version = new Version();
		private String m_Description = string.Empty;
		private String m_Copyright = string.Empty;
		private String m_Company = string.Empty;
		private String m_Product = string.Empty;
		private String m_Title = string.Empty;
		private String m_FileVersion = string.Empty;
		private String m_Configuration = string.Empty;
		private String m_Culture = string.Empty;
		private String m_Trademark = string.Empty;
		private AssemblyName[] m_References;
		/// <summary>
		/// This is the source of the metadata; replacing it through the Assembly property reads the
		/// attribute-derived fields again.
		/// </summary>
		private Assembly m_Assembly;

		#endregion

		#region Constructors

		/// <summary>
		/// Reads no assembly: the string fields start as string.Empty, Version as 0.0 and
		/// References as null.
		/// </summary>
		public AssemblyInfoWrapper() { }

		/// <summary>
		/// Assembly.LoadFrom throws if the file is missing or is not a valid assembly, before any
		/// metadata field is written.
		/// </summary>
		public AssemblyInfoWrapper(string assemblyFile)
		{
			// The assembly is loaded in the load-from context so its custom attributes can be read.
			this.Assembly = Assembly.LoadFrom(assemblyFile);
		}

		/// <summary>
		/// Passing null leaves the field null, so the != check in the setter skips GetAssemblyInfo
		/// and the wrapper keeps its defaults.
		/// </summary>
		public AssemblyInfoWrapper(Assembly assembly)
		{
			this.Assembly = assembly;
		}

		#endregion

		#region Private Help Methods

		private void GetAssemblyInfo()
		{
			// Only the first attribute of each type is used, and a missing attribute leaves a
			// newly built wrapper's field at string.Empty.
			object[] result = m_Assembly.GetCustomAttributes(typeof(AssemblyTitleAttribute), true);

			if(result.Length > 0)
			{
				m_Title = ((AssemblyTitleAttribute)result[0]).Title;
			}

			result = m_Assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), true);

			if(result.Length > 0)
			{
				m_Product = ((AssemblyProductAttribute)result[0]).Product;
			}

			// Version comes from the assembly name rather than from an attribute, so it is written
			// on every read.
			m_Version = m_Assembly.GetName().Version;

			result = m_Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), true);

			if(result.Length > 0)
			{
				m_Copyright = ((AssemblyCopyrightAttribute)result[0]).Copyright;
			}

			result = m_Assembly.GetCustomAttributes(typeof(AssemblyCompanyAttribute), true);

			if(result.Length > 0)
			{
				m_Company = ((AssemblyCompanyAttribute)result[0]).Company;
			}

			result = m_Assembly.GetCustomAttributes(typeof(AssemblyDescriptionAttribute), true);

			if(result.Length > 0)
			{
				m_Description = ((AssemblyDescriptionAttribute)result[0]).Description;
			}

			result = m_Assembly.GetCustomAttributes(typeof(AssemblyCultureAttribute), true);

			if(result.Length > 0)
			{
				m_Culture = ((AssemblyCultureAttribute)result[0]).Culture;
			}

			// GetReferencedAssemblies returns names only and does not load the referenced
			// assemblies.
			m_References = m_Assembly.GetReferencedAssemblies();
		}

		#endregion

		#region Public Methods

		public Assembly Assembly
		{
			get
			{
				return m_Assembly;
			}
			set
			{
				// A reference comparison, so assigning the same assembly again skips the re-read;
				// assigning null after a real assembly reaches GetAssemblyInfo, which dereferences
				// m_Assembly and throws.
				if(m_Assembly != value)
				{
					m_Assembly = value;
					GetAssemblyInfo();
				}
			}
		}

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
		public Version Version
		{
			get
			{
				return m_Version;
			}
			set
			{
				m_Version = value;
			}
		}
		public string Description
		{
			get
			{
				return m_Description;
			}
			set
			{
				m_Description = value;
			}
		}
		public string Copyright
		{
			get
			{
				return m_Copyright;
			}
			set
			{
				m_Copyright = value;
			}
		}
		public string Company
		{
			get
			{
				return m_Company;
			}
			set
			{
				m_Company = value;
			}
		}
		public string Product
		{
			get
			{
				return m_Product;
			}
			set
			{
				m_Product = value;
			}
		}
		public string Title
		{
			get
			{
				return m_Title;
			}
			set
			{
				m_Title = value;
			}
		}
		public string FileVersion
		{
			get
			{
				return m_FileVersion;
			}
			set
			{
				m_FileVersion = value;
			}
		}
		public string Configuration
		{
			get
			{
				return m_Configuration;
			}
			set
			{
				m_Configuration = value;
			}
		}
		public string Culture
		{
			get
			{
				return m_Culture;
			}
			set
			{
				m_Culture = value;
			}
		}
		public string Trademark
		{
			get
			{
				return m_Trademark;
			}
			set
			{
				m_Trademark = value;
			}
		}
		/// <summary>
		/// This is null until an assembly has been read, unlike the string properties, which
		/// default to string.Empty.
		/// </summary>
		public AssemblyName[] References
		{
			get
			{
				return m_References;
			}
			set
			{
				m_References = value;
			}
		}

		#endregion
	}
}
