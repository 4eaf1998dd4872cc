/*
 * Runs a browser-based single sign-on and turns its completion data into a token. AuthenticateImpl
 * builds a scriptable object whose callback stores the completion data, then asks the context to
 * show the browser for the configured Service Provider endpoint. Authenticate validates that data.
 * Abort pushes error-only completion data into the same scriptable object, so it only acts while
 * an authentication has created one. ReadConfiguration from the base class must have succeeded
 * first, or the empty endpoint makes the Uri constructor throw.
 */
using System;
using System.Security;
using PELMEDEX.IceLib.Connection.Internal;
using PELMEDEX.Security;

namespace PELMEDEX.IceLib.Connection.StsMethods
{
	internal class Saml2BrowserSecurityTokenServiceMethod : SamlSecurityTokenServiceMethodBase
	{
		/// <summary>
		/// Kept in a field so Abort can reach the object that the pending AuthenticateImpl handed
		/// to the browser prompt.
		/// </summary>
		private CustomFormAuthScriptableClass _ScriptableObject;

		public Saml2BrowserSecurityTokenServiceMethod(SecurityTokenServiceMethodContext context)
			: base(context)
		{
		}

		/// <summary>
		/// A true result can still carry a non-empty error copied from the completion data, so
		/// callers should check both outputs; stsToken stays null on every false return.
		/// </summary>
		public override bool Authenticate(out SecureString stsToken, out string error)
		{
			SingleSignOnCompleteData result = AuthenticateImpl();
			stsToken = null;
			if (result == null)
			{
				error = "No Single Sign On completion data was returned from the presenter";
				return false;
			}
			if (String.IsNullOrEmpty(result.Token))
			{
				error = "No STS Token specified by the Service Provider";
				return false;
			}
			stsToken = result.Token.ConvertToSecureString();
			error = result.ErrorMessage;

			return true;
		}

		private SingleSignOnCompleteData AuthenticateImpl()
		{
			SingleSignOnCompleteData ssoCompleteData = null;

			// The lambda captures the local variable, so whatever the callback has assigned by the
			// time TryPromptForBrowserCredentials returns is the result; if it never fires, null
			// is returned.
			_ScriptableObject = new CustomFormAuthScriptableClass(it => { ssoCompleteData = it; });
			Context.TryPromptForBrowserCredentials(new SingleSignOnRequestData(new Uri(ServiceProviderEndpoint), _ScriptableObject, Context.ProviderContext.Id));
			return ssoCompleteData;
		}

		public override void Abort()
		{
			if (_ScriptableObject == null)
			{
				return;
			}

			// Abort the currently processing Authenticate.  (Simulating the user hitting cancel).
			_ScriptableObject.SingleSignOnCompleteImpl(
				new SingleSignOnCompleteData
				{
					ErrorMessage = Localization.LoadStringWithThreadCulture("SSO_OPERATION_ABORTED_ERROR")
				});
		}
	}
}
