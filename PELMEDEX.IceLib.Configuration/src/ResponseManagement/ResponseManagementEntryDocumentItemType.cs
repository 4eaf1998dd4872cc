/*
 * Document item kinds; None is 0 and Url is 3.
 */
namespace PELMEDEX.IceLib.Configuration.ResponseManagement
{
	public enum ResponseManagementEntryDocumentItemType
	{
		None,

		File,

		Text,

		Url
	}
}
