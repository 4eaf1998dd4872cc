/*
 * Marker attribute for classes that holds no data; only its presence matters.
 */
using System;

namespace PELMEDEX.ResourcesCommon
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ClassContainerAttribute : Attribute
    {
        public ClassContainerAttribute()
        {
        }
    }
}
