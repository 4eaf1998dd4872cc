/*
 * Holds a settable IEditable proxy object.
 */
namespace PELMEDEX.IceLib.Configuration
{
	internal interface IEditableViaProxy
	{
		IEditable EditableProxy { get; set; }
	}
}
