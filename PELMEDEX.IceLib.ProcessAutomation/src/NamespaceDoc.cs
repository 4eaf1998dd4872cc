using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("PELMEDEX.IceLib.ProcessAutomation")]
[assembly: AssemblyDescription("The .NET IceLib Process Automation module contains a rich API that provides " +
                               "easy access to workgroup default media and routing capabilities. This includes defaults " +
                               "voice, file and chat.")]
[assembly: ComVisible(false)]
[assembly: InternalsVisibleTo("StandInServer")]
[assembly: InternalsVisibleTo("PELMEDEX.Tests")]
[assembly: Guid("81f17ba1-69b3-4889-8cec-335b372bc891")]

namespace PELMEDEX.IceLib.ProcessAutomation
{
    /// <summary>
    /// The <see cref="NamespaceDoc"/> type is defined since file-system documentation tools expect an ordinary type,
    /// rather than a namespace, to which documentation is attached.
    /// </summary>
    internal sealed class NamespaceDoc
    {
    }
}
