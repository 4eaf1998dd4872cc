using System;

namespace PELMEDEX.Components
{
	/// <summary>
	/// Provides event arguments for handling an UnresolvedComponent event.
	/// </summary>
	public class UnhandledResolveEventArgs : EventArgs
	{
		/// <summary>
		/// Gets the container.
		/// </summary>
		public IComponentContainer Container { get; private set; }

		/// <summary>
		/// Gets the requested alias.
		/// </summary>
		public ComponentAlias RequestedAlias { get; private set; }

		/// <summary>
		/// Gets or sets the resolved component.
		/// </summary>
		public Object ResolvedComponent { get; set; }

		/// <summary>
		/// Gets a value indicating whether this instance has been resolved.
		/// </summary>
		public Boolean HasBeenResolved
		{
			// Being resolved is defined purely by a non-null component, so a handler cannot report
			// success with null.
			get { return (ResolvedComponent != null); }
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="UnhandledResolveEventArgs"/> class.
		/// </summary>
		/// <param name="componentContainer">The component container.</param>
		/// <param name="requestedAlias">The requested alias.</param>
		public UnhandledResolveEventArgs(IComponentContainer componentContainer, ComponentAlias requestedAlias)
		{
			Container = componentContainer;
			RequestedAlias = requestedAlias;
		}
	}
}
