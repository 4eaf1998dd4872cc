/*
 * Callback interface with a single parameterless ValueChanged method.
 */
namespace PELMEDEX.IceLib.Configuration
{
	internal interface IValueDefinedListener
	{
		void ValueChanged();
	}
}
