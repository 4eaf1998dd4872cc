using System;
using System.Text;

namespace PELMEDEX.Diagnostics
{
	/// <summary>
	/// Places arguments in order into each "{}" token; no index or format specifier is read inside
	/// braces.
	/// </summary>
	public static class IonTracingStringFormatter
	{
		/// <summary>
		/// Format string for tracing. For format, {} is token for placing dataArgument in, '{' and '}' can be escaped by doubling them up.
		/// </summary>
		/// <param name="format">String format. For format, {} is token for placing dataArgument in, '{' and '}' can be escaped by doubling them up.</param>
		/// <param name="data">Arguments to be placed into format string.</param>
		/// <returns></returns>
		public static string Format(string format, params object[] data)
		{
			// With no arguments the format is returned untouched, including null.
			if (data == null || data.Length == 0)
			{
				return format;
			}

			var formatIndex = 0;
			// A null format gives -1 here, taking the append-all path below, where appending null
			// adds nothing.
			var nextInsertIndex = format?.IndexOf("{}") ?? -1;
			var dataIndex = 0;

			var output = new StringBuilder();

			if (nextInsertIndex < 0)
			{
				output.Append(format);
				// No "{}" tokens: arguments are appended directly after the format with no
				// separator, e.g. ("x=", 5) gives "x=5".
				while (dataIndex < data.Length)
				{
					output.Append(FormatArgument(data[dataIndex]));
					dataIndex++;
				}

				return output.ToString();
			}

			while (nextInsertIndex >= 0 && format != null)
			{
				output.Append(format, formatIndex, nextInsertIndex - formatIndex);
				// Surplus tokens with no argument left are dropped; "{}-{}" with one argument 7
				// gives "7-".
				if (dataIndex < data.Length)
				{
					output.Append(FormatArgument(data[dataIndex++]));
				}
				// Skips the two-character token.
				formatIndex = nextInsertIndex + 2;
				nextInsertIndex = format.IndexOf("{}", formatIndex);
			}

			output.Append(format, formatIndex, format.Length - formatIndex);
			// Arguments beyond the token count are appended with no separator.
			while (dataIndex < data.Length)
			{
				output.Append(FormatArgument(data[dataIndex]));
				dataIndex++;
			}

			return output.ToString();
		}

		public static string FormatArgument(object dataArgument)
		{
			if (dataArgument == null)
			{
				return "(null)";
			}
			// A ToString that throws must not break tracing, so a placeholder is written instead.
			try
			{
				return dataArgument.ToString();
			}
			catch (Exception)
			{
				return "(error while getting string)";
			}
		}
	}
}
