using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Reflection;
using PELMEDEX.Properties;
using PELMEDEX.Reflection;

namespace PELMEDEX.Data
{
	/// <summary>
	/// Adapts classes to dataset format.
	/// </summary>
	public class ObjectAdapter
	{
		/// <summary>
		/// Converts an array of objects (usually a class instance) to a DataSet. 
		/// The name of the DataTable is taken from the type of the source object.
		/// </summary>
		/// <param name="ds">The DataSet to add the DataTable to.</param>
		/// <param name="source">The objects to bind to a DataTable.</param>
		public void Fill(DataSet ds, object source)
		{
			string tableName = source.GetType().Name;
			Fill(ds, tableName, source);
		}

		/// <summary>
		/// Converts an IList to a dataset.
		/// </summary>
		/// <param name="ds">The DataSet to add the DataTable to.</param>
		/// <param name="tableName">The name of the table to create.</param>
		/// <param name="source">The objects to bind to a DataTable.</param>
		public void Fill(DataSet ds, string tableName, object source)
		{
			// An existing table with this name is filled again; columns are merged in and the new
			// rows are appended.
			DataTable existingDataTable = ds.Tables[tableName];
			bool overwrite = (existingDataTable != null);
			if (!overwrite)
			{
				existingDataTable = new DataTable(tableName);
			}

			Fill(existingDataTable, source);

			if (!overwrite)
			{
				ds.Tables.Add(existingDataTable);
			}
		}

		/// <summary>
		/// Converts an IList to a dataset.
		/// </summary>
		/// <param name="dt">The DataTable to add the data to.</param>
		/// <param name="source">The objects to bind to a DataTable.</param>
		public void Fill(DataTable dt, object source)
		{
			if (source == null)
				throw new ArgumentException(Resources.NullNotValid);

			List<string> columns = GetColumns(source);
			// A source with no readable properties or fields adds nothing, not even rows.
			if (columns.Count < 1)
			{
				return;
			}

			foreach (string col in columns)
			{
				if (!dt.Columns.Contains(col))
				{
					// Columns are added untyped (string), matching GetField, which always returns
					// text.
					dt.Columns.Add(col);
				}
			}

			CopyData(dt, GetIList(source), columns);
		}

		private IList GetIList(object source)
		{
			var listSource = source as IListSource;
			if (listSource != null)
			{
				return (listSource.GetList());
			}

			var list = source as IList;
			if (list != null)
			{
				return list;
			}

			// A single object that is not a list becomes a one-row list.
			return new ArrayList { source };
		}



		private void CopyData(DataTable dt, IList ds, List<string> columns)
		{
			dt.BeginLoadData();
			for (int count = 0; count < ds.Count; count++)
			{
				DataRow toCreate = dt.NewRow();
				foreach (string col in columns)
				{
					// A value that cannot be read stops the load with the DataException from
					// GetField, which names the column, rather than storing its message as data.
					toCreate[col] = GetField(ds[count], col);
				}
				dt.Rows.Add(toCreate);
			}
			dt.EndLoadData();
		}

		private List<string> GetColumns(object source)
		{
			var returnList = new List<string>();

			object src;
			var listSource = source as IListSource;
			if (listSource != null)
			{
				src = listSource.GetList();
			}
			else
			{
				src = source;
			}

			var dv = src as DataView;
			if (dv != null)
			{
				returnList = ScanDataView(dv);
			}
			else
			{
				var list = src as IEnumerable;
				if (list != null)
				{
					// For an enumerable, columns come from the element type, not from the
					// collection's own members.
					Type t = src.GetType().GetChildItemType();
					returnList = ScanObject(t);
				}
				else
				{
					returnList = ScanObject(src.GetType());
				}
			}

			return returnList;
		}

		private List<string> ScanDataView(DataView ds)
		{
			var columns = new List<string>();
			for (int i = 0; i < ds.Table.Columns.Count; i++)
			{
				columns.Add(ds.Table.Columns[i].ColumnName);
			}

			return columns;
		}

		private List<string> ScanObject(Type sourceType)
		{
			var columns = new List<string>();

			if (sourceType != null)
			{
				PropertyInfo[] properties = sourceType.GetProperties();
				if (properties.Length >= 0)
				{
					for (int i = 0; i < properties.Length; i++)
					{
						if (properties[i].CanRead)
						{
							columns.Add(properties[i].Name);
						}
					}
				}

				FieldInfo[] fields = sourceType.GetFields();
				if (fields.Length >= 0)
				{
					for (int i = 0; i < fields.Length; i++)
					{
						columns.Add(fields[i].Name);
					}
				}
			}

			return columns;
		}

		private static string GetField(object obj, string fieldName)
		{
			var dr = obj as DataRowView;
			if (dr != null)
			{
				return dr[fieldName].ToString();
			}

			// Primitive and string items have no members to match the column names, so the whole
			// value is returned.
			if (obj is ValueType && obj.GetType().IsPrimitive)
			{
				return obj.ToString();
			}

			var s = obj as string;
			if (s != null)
			{
				return s;
			}

			try
			{

				Type t = obj.GetType();
				PropertyInfo p = t.GetProperty(fieldName);
				if (p == null || !p.CanRead)
				{
					FieldInfo f = t.GetField(fieldName);
					if (f == null)
					{
						throw new DataException(Resources.NoSuchValueExistsException + @" " + fieldName);
					}
					// A field or property whose value is null gives a null cell.
					return f.GetValue(obj)?.ToString();
				}

				return p.GetValue(obj, null)?.ToString();
			}

			catch (Exception e)
			{
				throw new DataException(Resources.ErrorReadingValueException + @" " + fieldName, e);
			}
		}
	}
}
