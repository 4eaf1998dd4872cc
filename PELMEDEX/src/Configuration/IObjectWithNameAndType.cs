/*
 * A named object that also exposes a Type, read-only like the name.
 */
using System;

namespace PELMEDEX.Configuration
{
    public interface IObjectWithNameAndType : IObjectWithName
    {
        Type Type { get; }
    }
}
