namespace PELMEDEX.IceLib.Internal.Messages
{
	/// <summary>
	/// Types of files that can be used with an HTTP communications.
	/// </summary>
	internal enum HttpFileType
	{
		/// <summary>
		/// The file is unknown type.
		/// </summary>
		Unknown,
		/// <summary>
		/// The file is a personal rules file.
		/// </summary>
		PersonalRulesFile,
		/// <summary>
		/// The file is a personal file regarding the specified user.
		/// </summary>
		PersonalFile,
		/// <summary>
		/// The file is a temporary file.
		/// </summary>
		TempFile,
		/// <summary>
		/// The file is an email attachment.
		/// </summary>
		EmailAttachment,

		/// <summary>
		/// The file is a response management designed document.
		/// </summary>
		ResponseManagementDocument,

		/// <summary>
		/// The file is an image resource.
		/// </summary>
		ImageResource,

		/// <summary>
		/// The file is application data to be stored with the configuration.
		/// </summary>
		ProblemReport,
		/// <summary>
		/// The file is a client template.
		/// </summary>
		ClientTemplate,

		/// <summary>
		/// The file is application settings.
		/// </summary>
		ApplicationSettings,

		/// <summary>
		/// The file is a crystal report template.
		/// </summary>
		CrystalReportTemplate
	}
}
