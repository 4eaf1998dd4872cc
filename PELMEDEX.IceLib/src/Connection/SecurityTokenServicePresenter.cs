using System.Security;
using PELMEDEX.IceLib.Connection.Internal;
using PELMEDEX.IceLib.Internal;
using TraceTopics = PELMEDEX.IceLib.Internal.TraceTopics;

namespace PELMEDEX.IceLib.Connection
{
	/// <summary>
	/// Events plugins can use to request UI interaction.
	/// </summary>
	public abstract class SecurityTokenServicePresenter
	{
		private readonly SecurityTokenServicePresenterContext _Context;
		private readonly InstanceId _InstanceId = new InstanceId();

		/// <summary>
		/// Constructor leveraged by derived classes from which presenters will be instantiated by the Security Token Authentication.
		/// </summary>
		/// <param name="context">Context exposing information regarding the presenter.</param>
		protected SecurityTokenServicePresenter(SecurityTokenServicePresenterContext context)
		{
			// No null check here; Context and the default handlers assume the client passes a
			// context.
			_Context = context;
		}
		/// <summary>
		/// Gets the context information.
		/// </summary>
		protected SecurityTokenServicePresenterContext Context
		{
			get { return _Context; }
		}

		/// <summary>
		/// The default event handler for plugins that do not handle the TryPromptForBrowserCredentials event. 
		/// Derived classes can override this method or do nothing.  
		/// If it is left to the default, authentication will fail with an error saying the SSO provider does not
		/// have a presenter defined, thus it cannot authenticate.
		/// </summary>
		/// <param name="singleSignOnRequestData">The data for the event that contains the SSO script object.</param>
		// ReSharper disable ParameterHidesMember
		protected internal virtual void HandleTryPromptForBrowserCredentials(SingleSignOnRequestData singleSignOnRequestData)
		// ReSharper restore ParameterHidesMember
		{
			// The default completes the sign-on request immediately with an error, so the waiting
			// method receives a result instead of no reply.
			var errorData = new SingleSignOnCompleteData { ErrorMessage = Localization.LoadStringWithThreadCulture("MISSING_SSO_PRESENTER_ERROR") };
			singleSignOnRequestData.ScriptableObject.SingleSignOnCompleteImpl(errorData);
		}

		/// <summary>
		/// The default event handler for plugins that do not handle the TryPromptForCredentials event.
		/// Derived classes can override this method or do nothing.  
		/// </summary>
		/// <param name="userName">This out parameter is used by a plugin to return the user name.</param>
		/// <param name="password">This out parameter is used by a plugin to return the password.</param>
		/// <returns>True if web credentials are successfully supplied.  False otherwise.</returns>
		protected internal virtual bool HandleTryPromptForCredentials(out string userName, out SecureString password)
		{
			// The default supplies no credentials. Both outputs are null and false signals that
			// nothing was entered.
			TraceTopics.Session.verbose("Default prompt for credentials handler invoked for provider '{}'. InstanceId={}", _Context.ProviderContext.Id, _InstanceId);
			userName = null;
			password = null;
			return false;
		}
	}
}
