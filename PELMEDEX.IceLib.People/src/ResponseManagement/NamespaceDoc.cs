namespace PELMEDEX.IceLib.People.ResponseManagement
{
	// Used just for the sake of adding the namespace documentation.
	[System.Runtime.CompilerServices.CompilerGenerated]
	internal sealed class NamespaceDoc
	{
	}
}
