using System;

namespace PELMEDEX.Components
{
	/// <summary>
	/// Event args that contain a registered component.
	/// </summary>
	/// <typeparam name="TComponent">The strongly typed component the event arg contains.</typeparam>
	public class ComponentRegisteredEventArgs<TComponent> : EventArgs
		where TComponent : class
	{
		/// <summary>
		/// Gets the component that has been registered and can be resolved.
		/// </summary>
		public LazyComponent<TComponent> Component { get; private set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="ComponentRegisteredEventArgs&lt;TComponent&gt;"/> class.
		/// </summary>
		/// <param name="lazyComponent">The <see cref="LazyComponent&lt;TComponent&gt;"/> containing the registered and resolved component.</param>
		public ComponentRegisteredEventArgs(LazyComponent<TComponent> lazyComponent)
		{
			Component = lazyComponent;
		}
	}

	/// <summary>
	/// Utilized by the component container to notify the container when a resolvable component has been registered.
	/// </summary>
	/// <typeparam name="TComponent">The strongly typed component the event arg contains.</typeparam>
	public class ComponentNotifier<TComponent> where TComponent : class
	{
		/// <summary>
		/// True if the component is available.
		/// </summary>
		private volatile bool _ComponentAvailable;

		/// <summary>
		/// The factory method to resolve the component.
		/// </summary>
		private TryComponentRetrievalAction<TComponent> _FactoryAction;

		/// <summary>
		/// Occurs when a component is available for querying through the <see cref="IComponentContainer"/>.
		/// </summary>
		public event EventHandler<ComponentRegisteredEventArgs<TComponent>> ComponentAvailable
		{
			add
			{
				// A subscriber that attaches after availability is notified immediately; only that
				// subscriber receives the event.
				_ComponentAvailableEventHandler += value;
				// Volatile read, so a flag set on another thread is seen here.
				if (_ComponentAvailable)
				{
					RaiseComponentAvailableEvent(value);
				}
			}
			remove { _ComponentAvailableEventHandler -= value; }
		}

		/// <summary>
		/// Adds a factory method
		/// </summary>
		/// <param name="factoryAction">The factory action.</param>
		public void HandleComponentAvailable(TryComponentRetrievalAction<TComponent> factoryAction)
		{
			Guard.ArgumentNotNull(factoryAction, "factoryAction");

			// The factory is stored before the flag is set, so a subscriber that sees the flag
			// also finds a factory.
			_FactoryAction = factoryAction;
			_ComponentAvailable = true;
			// Raised on every call; a repeated registration notifies the subscribers again. The
			// field is read once, so a concurrent unsubscribe cannot null it between the check and
			// the call.
			RaiseComponentAvailableEvent(_ComponentAvailableEventHandler);
		}

		private EventHandler<ComponentRegisteredEventArgs<TComponent>> _ComponentAvailableEventHandler;

		/// <summary>
		/// Raises the <see cref="ComponentAvailable"/> event to the handlers given.
		/// </summary>
		private void RaiseComponentAvailableEvent(EventHandler<ComponentRegisteredEventArgs<TComponent>> handler)
		{
			if (handler != null)
			{
				// Each raise wraps the factory in a new LazyComponent, so each event arg resolves
				// the component on its own.
				handler(this, new ComponentRegisteredEventArgs<TComponent>(new LazyComponent<TComponent>(_FactoryAction)));
			}
		}
	}
}
