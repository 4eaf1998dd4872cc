using System;
using System.ComponentModel;
using System.Data.SqlTypes;
using System.Reflection;

namespace PELMEDEX.Data
{
	/// <summary>
	/// Wraps a property of a System.Data.SqlTypes type (SqlInt32, SqlString, ...) so that it binds
	/// as its plain value: a null Sql value reads as null, and null is written as the type's Null.
	/// </summary>
	public class SqlPropertyDescriptor : PropertyDescriptor
	{
		private readonly Type _SqlType;
		private readonly PropertyInfo _ValueProperty;

		private SqlPropertyDescriptor(string name, Type sqlType)
			: base(name, null)
		{
			_SqlType = sqlType;
			_ValueProperty = sqlType.GetProperty("Value");
		}

		/// <summary>
		/// Gets the descriptor for the property of the given name whose type is the given Sql type.
		/// </summary>
		public static SqlPropertyDescriptor GetProperty(string name, Type sqlType)
		{
			Guard.ArgumentNotNullOrEmptyString(name, "name");
			Guard.ArgumentNotNull(sqlType, "sqlType");

			return new SqlPropertyDescriptor(name, sqlType);
		}

		public override Type ComponentType
		{
			get { return typeof(object); }
		}

		public override bool IsReadOnly
		{
			get { return false; }
		}

		/// <summary>
		/// The plain type that the Sql type holds (int for SqlInt32).
		/// </summary>
		public override Type PropertyType
		{
			get { return _ValueProperty != null ? _ValueProperty.PropertyType : typeof(object); }
		}

		public override bool CanResetValue(object component)
		{
			return false;
		}

		public override void ResetValue(object component)
		{
			SetValue(component, null);
		}

		public override bool ShouldSerializeValue(object component)
		{
			return false;
		}

		public override object GetValue(object component)
		{
			object sqlValue = GetSqlProperty(component).GetValue(component, null);

			var nullable = sqlValue as INullable;
			if (sqlValue == null || (nullable != null && nullable.IsNull) || _ValueProperty == null)
			{
				return null;
			}

			return _ValueProperty.GetValue(sqlValue, null);
		}

		public override void SetValue(object component, object value)
		{
			object sqlValue;
			if (value == null || value == DBNull.Value)
			{
				FieldInfo nullField = _SqlType.GetField("Null", BindingFlags.Public | BindingFlags.Static);
				sqlValue = nullField != null ? nullField.GetValue(null) : null;
			}
			else
			{
				sqlValue = Activator.CreateInstance(_SqlType, Convert.ChangeType(value, PropertyType));
			}

			GetSqlProperty(component).SetValue(component, sqlValue, null);
			OnValueChanged(component, EventArgs.Empty);
		}

		private PropertyInfo GetSqlProperty(object component)
		{
			Guard.ArgumentNotNull(component, "component");

			return component.GetType().GetProperty(Name, _SqlType);
		}
	}
}
