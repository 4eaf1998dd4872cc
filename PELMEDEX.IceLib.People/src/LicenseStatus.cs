namespace PELMEDEX.IceLib.People
{
    /// <summary>
    /// Specifies what the status of the license is, or what the status of
    /// an action the license was performing.
    /// </summary>
    public enum LicenseStatusType { UnknownError = -1, None = 0, Available = 1, NotAssigned = 2, 
		/// <summary>
		/// The values are explicit, so they can be compared by number. UnknownError is negative and
		/// None is 0.
		/// </summary>
		LicenseUnavailable = 3, UserOnAnotherStation = 4, StationAlreadyInUseOnAnotherMachine = 5, 
		StationAlreadyInUseByAnotherUser = 6, OtherApplicationUsingLicense = 7,  FeatureUnavailable = 8 }

    /// <summary>
    /// LicenseRequestType enum
    /// </summary>
    public enum LicenseRequestType { Query, Request, Replace, Release }
}
