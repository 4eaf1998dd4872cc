using System;
using PELMEDEX.IceLib.Connection.StsMethods;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Connection
{
	/// <summary>
	/// Context passed to <see cref="SecurityTokenServicePresenter"/> by the client.
	/// </summary>
	public sealed class SecurityTokenServicePresenterContext
	{
		private readonly AuthProviderContext _ProviderContext;
		/// <summary>
		/// Not readonly: it stays null until SetStsMethod runs after the method is created.
		/// </summary>
		private SecurityTokenServiceMethod _Method;
		private readonly InstanceId _InstanceId = new InstanceId();

		/// <summary>
		/// Constructor leveraged by Security Token Authentication as a mechanism for exposing 
		/// useful information to a presenter.
		/// </summary>
		/// <param name="providerContext">The provider context used to generate the presenter context.</param>
		internal SecurityTokenServicePresenterContext(AuthProviderContext providerContext)
		{
			Guard.ArgumentNotNull(providerContext, "providerContext");
			_ProviderContext = providerContext;
		}

		/// <summary>
		/// Sets the <see cref="SecurityTokenServiceMethod"/> for the authenticating client. This will allow the use of 
		/// methods including <see cref="Abort"/> which would otherwise not be available.
		/// </summary>
		/// <param name="method">The method this context pertains to.</param>
		internal void SetStsMethod(SecurityTokenServiceMethod method)
		{
			// Until this is called, Abort only traces a warning and does nothing else.
			_Method = method;
		}

		/// <summary>
		/// This convenience property exposes the ProviderContext used to generate the presenter context instance.
		/// </summary>
		public AuthProviderContext ProviderContext
		{
			get { return _ProviderContext; }
		}

		/// <summary>
		/// This method may be invoked by an <see cref="SecurityTokenServicePresenter"/> instance to abort an authentication request with the provider.
		/// </summary>
		/// <param name="reason">The reason for the abortion.</param>
		/// <exception cref="NotSupportedException">Thrown if the <see cref="SecurityTokenServiceMethod"/> does not support aborting.</exception>
		public void Abort(string reason)
		{
			// The reason is traced before aborting, whether or not a method is set.
			TraceTopics.Session.note("Aborted authentication with provider '{}'. InstanceId={} Reason:\n{}", _ProviderContext.Id, _InstanceId, reason);
			try
			{
				if (_Method != null)
				{
					_Method.Abort();
				}
				else
				{
					TraceTopics.Session.warning("STS Method not set. InstanceId={}", _InstanceId);
				}
			}
			catch (Exception e)
			{
				TraceTopics.Session.exception(e, "Exception in STS method while aborting. InstanceId={}", _InstanceId);
				// The exception is traced, then rethrown unchanged so the presenter sees why the
				// abort failed.
				throw;
			}
		}
	}
}
