using System;
using System.Data;
using System.Data.Common;
using System.Transactions;
using PELMEDEX.Properties;

namespace PELMEDEX.Data
{
	/// <summary>
	/// A class of data utility methods
	/// </summary>
	public static class DataUtilities
	{
		/// <summary>
		/// Convert an IDataReader to a DataSet
		/// </summary>
		/// <param name="reader">The IDataReader object to convert to a DataSet</param>
		/// <returns>A DataSet object</returns>
		public static DataSet ConvertDataReaderToDataSet(IDataReader reader)
		{
			// One table is added per result set, so a batch of three statements yields three
			// tables in reader order.
			DataSet resultsetSet = new DataSet();
			// A do-while is used because the reader is already positioned on its first result set;
			// NextResult advances to the following one and returns false after the last.
			do
			{
				// an open IDataReader maintains state to indicate whether or not
				//   it has returned a result set.  Iterate over each one in the
				//   IDataReader to convert to a DataSet with multiple tables
				// Create new data table
				DataTable schemaTable = reader.GetSchemaTable();
				// Columns are taken from the schema table's ColumnName and DataType; a duplicate
				// column name in one result set is given a numeric suffix.
				DataTable dataTable = new DataTable();
				if (schemaTable != null)
				{
					// A query returning records was executed
					for (int i = 0; i < schemaTable.Rows.Count; i++)
					{
						// Schema rows come in ordinal order, which is what lets the fill loop
						// below assign values by index.
						DataRow dataRow = schemaTable.Rows[i];
						// Create a column name that is unique in the data table
						string columnName = (string) dataRow["ColumnName"];
						string baseColumnName = columnName;
						for (int suffix = 1; dataTable.Columns.Contains(columnName); suffix++)
						{
							columnName = baseColumnName + suffix;
						}
						// Add the column definition to the data table
						DataColumn column = new DataColumn(columnName, (Type) dataRow["DataType"]);
						dataTable.Columns.Add(column);
					}

					// The table is added before it is filled, so it is still in the DataSet if a
					// Read call throws partway through.
					resultsetSet.Tables.Add(dataTable);

					// Fill the data table we just created
					while (reader.Read())
					{
						DataRow dataRow = dataTable.NewRow();
						for (int i = 0; i < reader.FieldCount; i++)
						{
							// DBNull values are copied as they are; the columns are nullable by
							// default, so this does not fail.
							dataRow[i] = reader.GetValue(i);
						}

						dataTable.Rows.Add(dataRow);
					}
				}
				else
				{
					// No records were returned
					DataColumn column = new DataColumn("RowsAffected");
					// A statement that returns no rows still gets a one-row table holding
					// RecordsAffected, which keeps table indexes aligned with statement order.
					dataTable.Columns.Add(column);
					resultsetSet.Tables.Add(dataTable);
					DataRow dataRow = dataTable.NewRow();
					// RecordsAffected is -1 for statements such as SELECT or DDL that report no
					// count.
					dataRow[0] = reader.RecordsAffected;
					dataTable.Rows.Add(dataRow);
				}
			} while (reader.NextResult());

			return resultsetSet;
		}

		/// <summary>
		/// Is the Transaction object a distributed transaction?
		/// </summary>
		/// <param name="transaction">The transaction to inspect</param>
		/// <returns>True if the Transaction object describes a distributed transaction.</returns>
		public static bool IsDistributedTransaction(Transaction transaction)
		{
			if (transaction != null)
			{
				// A transaction that is not distributed has an empty DistributedIdentifier; the
				// value becomes non-empty once it is promoted.
				if (transaction.TransactionInformation.DistributedIdentifier != Guid.Empty)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Is the current ambient transaction a distributed transaction?
		/// </summary>
		/// <returns>True if the current Transaction object is in a distributed transaction.</returns>
		public static bool IsInDistributedTransaction()
		{
			return IsDistributedTransaction(Transaction.Current);
		}

		/// <summary>
		/// Get the .NET type that corresponds to a Database parameter type.
		/// </summary>
		/// <param name="parameter">The IDataParameter for which to get the corresponding .NET Type</param>
		/// <returns>A .NET Type</returns>
		public static Type GetType(IDataParameter parameter)
		{
			return GetType(parameter.DbType, parameter.IsNullable);
		}

		/// <summary>
		/// Get the .NET type that corresponds to a Database parameter type.
		/// </summary>
		/// <param name="parameter">The IDataParameter for which to get the corresponding .NET Type</param>
		/// <param name="allowNullable">Whether or not the type can be nullable</param>
		/// <returns>A .NET Type</returns>
		public static Type GetType(IDataParameter parameter, bool allowNullable)
		{
			// Nullable is applied only when both the caller and the parameter allow it.
			return GetType(parameter.DbType, allowNullable && parameter.IsNullable);
		}

		/// <summary>
		/// Get the .NET type that corresponds to a Database parameter type.
		/// </summary>
		/// <param name="dataType">The DbType for which to get the corresponding .NET Type</param>
		/// <returns>A .NET Type</returns>
		public static System.Type GetType(System.Data.DbType dataType)
		{
			return GetType(dataType, false);
		}

		/// <summary>
		/// Get the .NET type that corresponds to a Database parameter type.
		/// </summary>
		/// <param name="dataType">The DbType for which to get the corresponding .NET Type</param>
		/// <param name="isNullable">Whether or not the type can be nullable</param>
		/// <returns>A .NET Type</returns>
		public static System.Type GetType(System.Data.DbType dataType, bool isNullable)
		{
			System.Type retType = null;
			// Map the param type to the property type
			switch (dataType)
			{
				case DbType.AnsiString:
					retType = typeof(String);
					break;
				case DbType.AnsiStringFixedLength:
					retType = typeof(String);
					break;
				case DbType.Binary:
					retType = typeof(Byte[]);
					break;
				case DbType.Boolean:
					retType = typeof(Boolean);
					break;
				case DbType.Byte:
					retType = typeof(Byte);
					break;
				case DbType.Currency:
					retType = typeof(Decimal);
					break;
				case DbType.Date:
					retType = typeof(DateTime);
					break;
				case DbType.DateTime:
					retType = typeof(DateTime);
					break;
				case DbType.Decimal:
					retType = typeof(Decimal);
					break;
				case DbType.Double:
					retType = typeof(Double);
					break;
				case DbType.Guid:
					retType = typeof(Guid);
					break;
				case DbType.Int16:
					retType = typeof(Int16);
					break;
				case DbType.Int32:
					retType = typeof(Int32);
					break;
				case DbType.Int64:
					retType = typeof(Int64);
					break;
				case DbType.Object:
					retType = typeof(Object);
					break;
				case DbType.SByte:
					retType = typeof(SByte);
					break;
				case DbType.Single:
					retType = typeof(Single);
					break;
				case DbType.String:
					retType = typeof(String);
					break;
				case DbType.StringFixedLength:
					retType = typeof(String);
					break;
				case DbType.Time:
					retType = typeof(DateTime);
					break;
				case DbType.UInt16:
					retType = typeof(UInt16);
					break;
				case DbType.UInt32:
					retType = typeof(UInt32);
					break;
				case DbType.UInt64:
					retType = typeof(UInt64);
					break;
				case DbType.VarNumeric:
					retType = typeof(Decimal);
					break;
				case DbType.Xml:
					retType = typeof(String);
					break;
				// DbType values without a mapping, such as DateTime2 and DateTimeOffset, return
				// null whether or not isNullable is set.
				default:
					retType = null;
					break;
			}

			if (isNullable)
			{
				// Only value types are wrapped, so String and Byte[] stay as they are. For
				// example, Int32 with isNullable gives Nullable<Int32>.
				if (retType != null && retType.IsValueType)
				{
					retType = typeof(Nullable<>).MakeGenericType(new Type[] {retType});
				}
			}

			return retType;
		}


		/// <summary>
		/// Get the default, or non-initialized value of a primitive type
		/// </summary>
		/// <param name="dataType">The DbType to get the default value for</param>
		/// <returns>The default value</returns>
		public static object GetDefaultByType(DbType dataType)
		{
			// The boxed runtime type matters here: DefaultToDBNull compares with Object.Equals,
			// which needs the types to match as well as the values.
			switch (dataType)
			{
				case DbType.AnsiString:
					return String.Empty;
				case DbType.AnsiStringFixedLength:
					return String.Empty;
				case DbType.Binary:
					return new byte[0];
				case DbType.Boolean:
					return false;
				case DbType.Byte:
					return Convert.ToByte(0);
				case DbType.Currency:
					return Convert.ToDecimal(0);
				case DbType.Date:
					return DateTime.MinValue;
				case DbType.DateTime:
					return DateTime.MinValue;
				case DbType.Decimal:
					return Convert.ToDecimal(0);
				case DbType.Double:
					return Convert.ToDouble(0);
				case DbType.Guid:
					return Guid.Empty;
				case DbType.Int16:
					return Convert.ToInt16(0);
				case DbType.Int32:
					return Convert.ToInt32(0);
				case DbType.Int64:
					return Convert.ToInt64(0);
				case DbType.Object:
					return null;
				case DbType.SByte:
					return Convert.ToByte(0);
				case DbType.Single:
					return Convert.ToSingle(0);
				case DbType.String:
					return String.Empty;
				case DbType.StringFixedLength:
					return String.Empty;
				case DbType.Time:
					return DateTime.MinValue;
				case DbType.UInt16:
					return Convert.ToInt16(0);
				case DbType.UInt32:
					return Convert.ToInt32(0);
				case DbType.UInt64:
					return Convert.ToInt64(0);
				case DbType.VarNumeric:
					return Convert.ToInt32(0);
				case DbType.Xml:
					return String.Empty;
				default:
					return null;
			}
		}

		/// <summary>
		/// Gets the current value of an IDataParameter passed to IDbCommand.ExecuteNonQuery
		/// </summary>
		/// <param name="parameter">The IDataParameter to retrieve the value from</param>
		/// <returns>The current value of the parameter, treating null as the appropriate empty value for the data type.</returns>
		public static object GetDataValue(IDataParameter parameter)
		{
			// A value of null, as opposed to DBNull.Value, is returned unchanged.
			if (parameter.Value != DBNull.Value)
			{
				return parameter.Value;
			}

			return GetDefaultByType(parameter.DbType);
		}

		/// <summary>
		/// Used to convert default values to DBNull.Value
		/// </summary>
		/// <param name="val">The object to convert</param>
		/// <param name="dbType">The type that the object is expected to be</param>
		/// <returns>DBNull.Value if the object is null or the default for the type, otherwise the object itself</returns>
		public static object DefaultToDBNull(object val, DbType dbType)
		{
			// A value equal to the type's default also becomes DBNull. For example, 0 for Int32 or
			// String.Empty for String is stored as NULL, so a real zero or empty string cannot be
			// written this way.
			if (val == null || Object.Equals(val, GetDefaultByType(dbType)))
			{
				return DBNull.Value;
			}

			return val;
		}

		/// <summary>
		/// Returns the parameter value typed to the specified type
		/// </summary>
		/// <typeparam name="T">The generic return type</typeparam>
		/// <param name="parameter">The parameter representing the database value</param>
		/// <returns>An instance of the parameter value typed to the requested type</returns>
		public static T GetParameterValue<T>(IDataParameter parameter)
		{
			// With a value-type T, DBNull gives default(T), such as 0, so it cannot be told apart
			// from a stored zero.
			if (parameter.Value == DBNull.Value)
			{
				return default(T);
			}
			else
			{
				// An unboxing cast needs the exact boxed type; an Int16 value read as int throws
				// InvalidCastException.
				return (T) parameter.Value;
			}
		}

		/// <summary>
		/// Performs an escaping and truncation of the input string meant to be used as a string literal value
		/// in a SQL statement
		/// </summary>
		/// <param name="inputString">The string that is meant to be a string literal in a SQL statement.</param>
		/// <param name="maxLength">The maximum length of the string literal to be truncated at.</param>
		/// <returns>The correctly SQL escaped and truncated string.</returns>
		public static string NormalizeDatabaseString(string inputString, int maxLength)
		{
			// Quotes are doubled before truncating, so maxLength limits the escaped text. For
			// example, "ab'c" with maxLength 3 becomes "ab", so a doubled quote is never cut in
			// half.
			string toReturn = inputString.Replace("'", "''");
			// A maxLength of zero or less means no truncation.
			if (maxLength > 0 && toReturn.Length > maxLength)
			{
				toReturn = toReturn.Substring(0, maxLength);
				int trailingQuotes = 0;
				while (trailingQuotes < toReturn.Length && toReturn[toReturn.Length - 1 - trailingQuotes] == '\'')
				{
					trailingQuotes++;
				}
				if (trailingQuotes % 2 != 0)
				{
					toReturn = toReturn.Substring(0, toReturn.Length - 1);
				}
			}

			return toReturn;
		}

		/// <summary>
		/// Performs an escaping and truncation of the input string meant to be used as a string literal value
		/// in a SQL statement
		/// </summary>
		/// <param name="inputString">The string that is meant to be a string literal in a SQL statement.</param>
		/// <returns>The correctly SQL escaped string.</returns>
		public static string NormalizeDatabaseString(string inputString)
		{
			return NormalizeDatabaseString(inputString, -1);
		}


		/// <summary>
		/// Gets the string representation of a datetime in ISO format which is what SQL Server likes to be
		/// passed as a string literal for a datetime value
		/// </summary>
		/// <param name="inputDate">The date to get as an ISO formatted string literal</param>
		/// <returns>The date as a string as expected by SQL Server</returns>
		public static string GetDateStringInISOFormat(DateTime inputDate)
		{
			// The format string has no fractional seconds, so milliseconds are dropped, and the
			// time zone kind is ignored.
			return inputDate.ToString("yyyy-MM-dd HH:mm:ss");
		}
	}
}
