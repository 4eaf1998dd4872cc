/*
 * Marker attribute for properties; it carries no data, so only its presence matters.
 */
using System;

namespace PELMEDEX.ResourcesCommon
{
    [AttributeUsage(AttributeTargets.Property)]
    public class CategoryDefaultImageAttribute : Attribute
    {
        public CategoryDefaultImageAttribute()
        {
        }
    }
}
