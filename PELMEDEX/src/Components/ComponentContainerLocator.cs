namespace PELMEDEX.Components
{
	/// <summary>
	/// Provides the root, shared <see cref="IComponentContainer">Component Container</see> for applications.
	/// </summary>
	public static class ComponentContainerLocator
	{
		#region Properties

		/// <summary>
		/// Gets the root, shared <see cref="IComponentContainer">Component Container</see>.
		/// </summary>
		public static IComponentContainer RootComponentContainer
		{
			// Double-checked lazy creation: the volatile field makes the unlocked read see a fully
			// built container, and the lock makes sure only one is created.
			get
			{
				if (_ComponentContainer == null)
				{
					lock (_ComponentContainerLock)
					{
						if (_ComponentContainer == null)
						{
							// The shared container is never disposed or replaced here.
							_ComponentContainer = new ComponentContainer();
						}
					}
				}
				return _ComponentContainer;
			}
		}
	
		#endregion


		#region Fields

		private static readonly object _ComponentContainerLock = new object();
		private static volatile IComponentContainer _ComponentContainer;

		#endregion
	}
}
