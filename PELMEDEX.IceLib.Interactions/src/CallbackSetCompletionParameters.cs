using System;
using System.Globalization;

namespace PELMEDEX.IceLib.Interactions
{
	/// <summary>
	/// Parameters related to changing the <see cref="Interaction.SetCallbackCompletionStatus"/> issued by non-controlling
	/// parties of a callback.
	/// </summary>
	/// <remarks>
	/// <para>This class is immutable.</para>
	/// </remarks>
	public class CallbackSetCompletionParameters
	{
		/// <summary>
		/// Initializes a new instance of <see cref="CallbackSetCompletionParameters"/>.
		/// </summary>
		/// <param name="completion">The new completion status.</param>
		public CallbackSetCompletionParameters(CallbackCompletion completion)
		{
			// The value is set only here, through the private setter. This is what makes the
			// instance unchangeable after construction.
			Completion = completion;
		}

		/// <summary>
		/// The <see cref="CallbackCompletion"/> new status for a given interaction.
		/// </summary>
		public CallbackCompletion Completion { get; private set; }

		/// <summary>
		/// Gets a string representation of current instance.
		/// </summary>
		public override string ToString()
		{
			// The invariant culture keeps the text the same regardless of the thread's culture.
			// GetType().Name reports a derived type's name when called on a subclass.
			return String.Format(CultureInfo.InvariantCulture, "[{0}: Completion={1}]", GetType().Name, Completion);
		}
	}
}
