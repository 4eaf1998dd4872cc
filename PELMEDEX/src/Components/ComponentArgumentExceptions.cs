using System.Globalization;
using System;
using System.Runtime.Serialization;
using PELMEDEX.Properties;


namespace PELMEDEX.Components
{
	/// <summary>
	/// Represents an exception where a duplicate component registration exists in a <see cref="IComponentContainer">Component Container</see>
	/// while the only allowed registration type is singular.
	/// </summary>
	[global::System.Serializable]
	public class DuplicateComponentException : System.Exception
	{
		#region Constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="DuplicateComponentException" /> class with
		/// default properties.
		/// </summary>
		public DuplicateComponentException()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DuplicateComponentException" /> class with
		/// the specified duplicate component type.
		/// </summary>
		/// <param name="componentType">Type of the component that is duplicate.</param>
		public DuplicateComponentException(System.Type componentType)
			: base(string.Format(CultureInfo.CurrentCulture, Resources.ExceptionDuplicateComponent, componentType))
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DuplicateComponentException" /> class with
		/// the specified duplicate component type and specified inner exception.
		/// </summary>
		/// <param name="componentType">Type of the component that is duplicate.</param>
		/// <param name="innerException">
		/// The exception that is the cause of the current exception.
		/// If the innerException parameter is not a null reference, the current exception is raised in a catch block that handles the inner exception.
		/// </param>
		public DuplicateComponentException(System.Type componentType, System.Exception innerException)
			: base(string.Format(CultureInfo.CurrentCulture, Resources.ExceptionDuplicateComponent, componentType), innerException)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DuplicateComponentException" /> class with
		/// the specified serialized data.
		/// </summary>
		/// <param name="info">
		/// The <see cref="SerializationInfo"/> that holds the serialized object data about the exception being thrown.
		/// </param>
		/// <param name="context">
		/// The <see cref="StreamingContext"/> that contains contextual information about the source or destination.
		/// </param>
		protected DuplicateComponentException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base(info, context)
		{
		}
		#endregion
	}


	/// <summary>
	/// Represents an exception when a required component is not registered with a <see cref="IComponentContainer">Component Container</see>.
	/// </summary>
	[global::System.Serializable]
	public class MissingComponentException : System.Exception
	{
		#region Constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="MissingComponentException" /> class with
		/// default properties.
		/// </summary>
		public MissingComponentException()
		{
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="MissingComponentException" /> class with
		/// the specified missing component type.
		/// </summary>
		/// <param name="componentType">Type of the component that was being requested.</param>
		public MissingComponentException(System.Type componentType)
			: base(string.Format(CultureInfo.CurrentCulture, Resources.ExceptionMissingComponent, componentType))
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MissingComponentException" /> class with
		/// the specified missing component type and specified inner exception.
		/// </summary>
		/// <param name="componentType">Type of the component that was being requested.</param>
		/// <param name="innerException">
		/// The exception that is the cause of the current exception.
		/// If the innerException parameter is not a null reference, the current exception is raised in a catch block that handles the inner exception.
		/// </param>
		public MissingComponentException(System.Type componentType, System.Exception innerException)
			: base(string.Format(CultureInfo.CurrentCulture, Resources.ExceptionMissingComponent, componentType), innerException)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MissingComponentException" /> class with
		/// the specified missing component type and the instance that requested it.
		/// </summary>
		/// <param name="componentType">Type of the component that was being requested.</param>
		/// <param name="componentInstance">The component instance that requested the missing component type.</param>
		public MissingComponentException(Type componentType, object componentInstance)
			: base(string.Format(CultureInfo.CurrentCulture, Resources.ExceptionMissingComponentForComponent, componentType, componentInstance))
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MissingComponentException" /> class with
		/// the specified missing component type, the instance that requested it, and the specified inner exception.
		/// </summary>
		/// <param name="componentType">Type of the component that was being requested.</param>
		/// <param name="componentInstance">The component instance that requested the missing component type.</param>
		/// <param name="innerException">
		/// The exception that is the cause of the current exception.
		/// If the innerException parameter is not a null reference, the current exception is raised in a catch block that handles the inner exception.
		/// </param>
		public MissingComponentException(Type componentType, object componentInstance, System.Exception innerException)
			: base(string.Format(CultureInfo.CurrentCulture, Resources.ExceptionMissingComponentForComponent, componentType, componentInstance), innerException)
		{
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="MissingComponentException" /> class with
		/// the specified serialized data.
		/// </summary>
		/// <param name="info">
		/// The <see cref="SerializationInfo"/> that holds the serialized object data about the exception being thrown.
		/// </param>
		/// <param name="context">
		/// The <see cref="StreamingContext"/> that contains contextual information about the source or destination.
		/// </param>
		protected MissingComponentException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base(info, context)
		{
		}
		#endregion
	}
}
