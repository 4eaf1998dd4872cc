/*
 * Lets code set an editable flag and read it back through IsEditable.
 */
namespace PELMEDEX.IceLib.Configuration
{
	internal interface IEditableProvider
	{
		void FlagEditable(bool isEditable);

		bool IsEditable { get; }
	}
}
