/*
 * Accepts an IValueDefinedListener through Register.
 */
namespace PELMEDEX.IceLib.Configuration
{
	internal interface IValueDefinedProvider
	{
		void Register(IValueDefinedListener listener);
	}
}
