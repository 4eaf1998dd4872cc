namespace PELMEDEX.Collections {
	using System;
	using System.Collections;
	using System.Data;
	using System.Reflection;

	/// <summary>
	/// Contains methods for converting collections into other types.
	/// </summary>
	public static class DataTableCreator {
		/// <summary>
		/// Creates the data table.
		/// </summary>
		/// <param name="list">The list.</param>
		/// <returns></returns>
		public static DataTable CreateDataTable(IList list) {
			DataTable tbl = new DataTable();
			// Must run before list[0] is read.
			Guard.CollectionNotEmpty(list, "list");

			tbl.TableName = list[0].GetType().Name;
			DataRow dr;
			// Get list of properties using reflection
			PropertyInfo[] properties = list[0].GetType().GetProperties();
			// Create columns
			for (int j = 0; j < properties.Length; j++) {
				// Columns come from the first item's type; every later item is read by these same
				// property names.
				tbl.Columns.Add(properties[j].Name, Nullable.GetUnderlyingType(properties[j].PropertyType) ?? properties[j].PropertyType);
			}
			// Populate rows
			for (int i = 0; i < list.Count; i++) {
				dr = tbl.NewRow();
				for (int j = 0; j < properties.Length; j++) {
					Object obj = list[i];
					Object res = obj.GetType().InvokeMember(properties[j].Name, BindingFlags.GetProperty, null, obj, new object[0]);
					if (res != null) {
						// Null values leave the cell as DBNull.
						dr[j] = res;
					}
				}
				tbl.Rows.Add(dr);
			}
			return tbl;
		}
	}
}
