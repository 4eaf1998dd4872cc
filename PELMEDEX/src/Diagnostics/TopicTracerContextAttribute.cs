/*
 * Typed tracing context attribute that turns a value into a name-prefixed display string and wraps
 * it in a disposable handle. Null constructor arguments become empty text, or "{}" for the display
 * format, so Create always has a pattern to format against.
 */
using System;

namespace PELMEDEX.Diagnostics
{
	[CLSCompliant(false)]
	public class TopicTracerContextAttribute<T> : ITopicTracerContextAttribute<T>
	{
		private readonly string _Name;
		private readonly string _Description;
		private readonly string _DisplayFormat;

		public TopicTracerContextAttribute(string name, string description, string displayFormat)
		{
			_Name = name ?? string.Empty;
			_Description = description ?? string.Empty;
			_DisplayFormat = displayFormat ?? "{}";
		}

		private class Instance : IDisposable
		{
			private readonly string _Value;
			private readonly TopicTracerContextAttribute<T> _Parent;

			public Instance(TopicTracerContextAttribute<T> parent, string value)
			{
				_Parent = parent;
				_Value = value;
			}

			public void Dispose()
			{
			}
		}

		public IDisposable Create(T value)
		{
			// The value goes to IonTracingStringFormatter.Format as its single argument, so name
			// "Id", format "={}" and value 5 store "Id=5"; a null string value shows as "(null)",
			// and a format without {} gets the value appended at its end.
			return new Instance(this, _Name + IonTracingStringFormatter.Format(_DisplayFormat, value));
		}
	}
}
