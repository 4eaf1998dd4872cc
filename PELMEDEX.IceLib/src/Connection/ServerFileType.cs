namespace PELMEDEX.IceLib.Connection
{
    /// <summary>
    /// The kind of file stored on the server, which picks its folder and transfer type.
    /// </summary>
    public enum ServerFileType
    {
        /// <summary>No particular kind; not cached.</summary>
        NotApplicable = 0,
        /// <summary>Personal storage.</summary>
        PersonalStorage,
        /// <summary>A fax.</summary>
        Fax,
        /// <summary>A voice mail.</summary>
        Voicemail,
        /// <summary>An e-mail attachment.</summary>
        Email,
        /// <summary>A chat transcript.</summary>
        Chat,
        /// <summary>A chat attachment.</summary>
        ChatAttachment,
        /// <summary>Application settings.</summary>
        ApplicationSettings,
        /// <summary>An image.</summary>
        Image,
        /// <summary>An image resource.</summary>
        ImageResource,
        /// <summary>A problem report.</summary>
        ProblemReport,
        /// <summary>A prompt.</summary>
        Prompt,
        /// <summary>A report.</summary>
        Reports,
        /// <summary>A response document.</summary>
        ResponseDoc,
        /// <summary>A response management document.</summary>
        ResponseManagementDocument,
        /// <summary>A client template.</summary>
        ClientTemplate,
        /// <summary>A Crystal report template.</summary>
        CrystalReportTemplate,
        /// <summary>A file transferred to a machine.</summary>
        xfertomachine
    }
}
