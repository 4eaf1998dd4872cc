/*
 * Bit flags naming which command item properties changed; All sets the low twelve bits, which
 * covers every defined flag.
 */
using System;

namespace PELMEDEX.Commands
{
    [Flags]
    public enum CommandItemProperties
    {
        None = 0,
        Title = 0x0001,
        Description = 0x0002,
        Image = 0x0004,
        State = 0x0010,
        All = 0x0FFF
    }
}
