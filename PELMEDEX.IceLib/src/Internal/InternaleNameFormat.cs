namespace PELMEDEX.IceLib.Internal
{
	/// <summary>
	/// The comment on the first member forbids reordering, because the implicit values 0 to 5 are
	/// positional.
	/// </summary>
	internal enum InternaleNameFormat
	{
		eNameFormat_IADefault,	//do not change the order of this enum
		eNameFormat_FML,		//first name, middle initial, last name
		eNameFormat_LFM,		//last name, first name, middle initial
		eNameFormat_LF,			//last name, first
		eNameFormat_LF_FML,		//last name, first - first name -, middle initial, last name
		eNameFormat_LF_LFM		//last name, first - last name, first name, middle initial
	}
}
