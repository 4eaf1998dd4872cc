namespace PELMEDEX.IceLib.Internal.Messages
{
	/// <summary>
	/// Enum representing ZenreFen Saml cookie actions
	/// </summary>
	internal enum InternalZenreFenSamlType
	{
		/// <summary>
		/// The empty representing SAML value
		/// </summary>
		None,

		/// <summary>
		/// The SAML assertion representing SAML value
		/// </summary>
		SamlAssertion,

		/// <summary>
		/// The SAML authentication resonse representing SAML value
		/// </summary>
		SamlResponse
	}
}
