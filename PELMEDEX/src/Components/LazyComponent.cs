using System;
using PELMEDEX.Components.Internal;


namespace PELMEDEX.Components
{
	/// <summary>
	/// Provides a strongly typed lazy component that can be resolved upon retrieving of the Value property.
	/// </summary>
	/// <typeparam name="TComponent">Strongly typed component type to be retrieved.</typeparam>
	public class LazyComponent<TComponent> : Lazy<TComponent>
		where TComponent : class
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="LazyComponent&lt;TComponent&gt;"/> class.
		/// </summary>
		/// <param name="factoryAction">The factory method that can resolve the component if necessary.</param>
		public LazyComponent(TryComponentRetrievalAction<TComponent> factoryAction)
			: base(() =>
				{
					// The try-result is ignored; a failed retrieval yields the default, null, as
					// Value.
					TComponent result;
					// Runs once, on first Value access, with the thread-safety mode Lazy uses by
					// default; a resolve failure is not retried.
					factoryAction(out result);
					return result;
				})
		{
		}
	}
}
