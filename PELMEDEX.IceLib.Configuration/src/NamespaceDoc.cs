/*
 * Grants three named assemblies access to this assembly's internal types, one of them identified
 * by strong-name public key, and declares an empty sealed class in the namespace.
 */
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("PELMEDEX.IceLib.Configuration.Tests, PublicKey=00240000048000009400000006020000002400005253413100040000010001003f4f19f210d6e0a3296a02a28bcd9f638e01d3b0b44c0f7c5abf8c90638f9107d21c3813b0a04523a440c40a0e48ae152d1d7ebb8b751f04e1cb3b5dbc7ae8b1d02c9a4bb8faab6a395312becf46c3e1c47043970c8cacdb94f485c7cebc53d5e5a7264c42f326970e6c70fefea1ce9cfb124206118787c7b6f4cb61f03bf49")]
[assembly: InternalsVisibleTo("PELMEDEX.Tests")]
[assembly: InternalsVisibleTo("StandInServer")]

namespace PELMEDEX.IceLib.Configuration
{
	internal sealed class NamespaceDoc
	{
		public NamespaceDoc()
		{
		}
	}
}
