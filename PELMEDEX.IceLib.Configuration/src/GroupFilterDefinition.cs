using System.Collections.Generic;
using System.Xml;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Creates groups of <see cref="FilterDefinition{T,TPropertyEnum}"/>s
    /// that can be used to filter query results. 
    /// </summary>
    /// <remarks>
    /// <para>
    /// <see cref="GroupFilterDefinition{T,TPropertyEnum}"/> can be used to pass many filters to a query
    /// and build filtered results against those criteria.  For example, to show
    /// workgroups that begin with "Cat" and "ClassicAgent", a 
    /// <see cref="GroupFilterDefinition{T,TPropertyEnum}"/> and <see cref="CompareFilterDefinition{T,TPropertyEnum}"/>
    /// can be used to set the criteria:
    /// </para>
    /// <code source="..\Examples\CSharp\Configuration\WriteQueryResultsToConsoleExample.cs" region="GroupFilterDefinition Example" lang="CS" />
    /// <code source="..\Examples\VB.NET\Configuration\WriteQueryResultsToConsoleExample.vb" region="GroupFilterDefinition Example" lang="VB.NET" />
    /// </remarks>
    /// <typeparam name="TFilteredObject"><see cref="ConfigurationObject"/> that this filter can filter.</typeparam>
    /// <typeparam name="TPropertyEnum">Properties defining this <see cref="ConfigurationObject"/>.</typeparam>
    public class GroupFilterDefinition<TFilteredObject, TPropertyEnum> : FilterDefinition<TFilteredObject, TPropertyEnum>
        where TFilteredObject : ConfigurationObject
        where TPropertyEnum : struct
    {
        /// <summary>
        /// The caller's sequence is kept, not copied, and is enumerated each time it is used.
        /// </summary>
        private readonly IEnumerable<FilterDefinition<TFilteredObject, TPropertyEnum>> _Filters;

        /// <summary>
        /// This constructor creates a <see cref="GroupFilterDefinition{T,TPropertyEnum}"/> to group
        /// a set of <see cref="FilterDefinition{T,TPropertyEnum}"/>.  Filters themselves can be 
        /// <see cref="GroupFilterDefinition{T,TPropertyEnum}"/> and <see cref="StoredFilter"/>.
        /// </summary>
        /// <param name="filterDefinitions">A set of <see cref="FilterDefinition{T,TPropertyEnum}"/>. </param>
        public GroupFilterDefinition(IEnumerable<FilterDefinition<TFilteredObject, TPropertyEnum>> filterDefinitions)
        {
            Guard.ArgumentNotNull(filterDefinitions, "filterDefinitions");

            _Filters = filterDefinitions;
        }

        /// <summary>
        /// Gets the set of filters as <see cref="FilterDefinition{T,TPropertyEnum}"/>s.
        /// </summary>
        public IEnumerable<FilterDefinition<TFilteredObject, TPropertyEnum>> Filters { get { return _Filters; } }

        /// <summary>
        /// Every child is written, and none short-circuits the rest; the result is true if at least
        /// one child wrote something.
        /// </summary>
        internal override bool ConvertValueToWire(XmlWriter xmlWriter, TPropertyEnum sortProperty, string sortDirectionWireValue)
        {
            bool oneConverted = false;

            foreach (var filter in _Filters)
            {
                // Children that are groups recurse, and their output goes to the same writer.
                bool filterConverted = filter.ConvertValueToWire(xmlWriter, sortProperty, sortDirectionWireValue);
                if (filterConverted)
                {
                    oneConverted = true;
                }
            }

            return oneConverted;
        }

        /// <summary>
        /// Converts a <see cref="GroupFilterDefinition{T,TPropertyEnum}"/> to a readable string.
        /// </summary>
        public override string ToString()
        {
            var returnString = new System.Text.StringBuilder();
            returnString.AppendLine("[GroupFilterDefinition: ");
            foreach (var filter in _Filters)
            {
                returnString.AppendLine(filter.ToString());
            }
            returnString.Append("]");

            return returnString.ToString();
        }

        /// <summary>
        /// A shallow clone: the new group shares the same child sequence and filter objects.
        /// </summary>
        internal override FilterDefinition<TFilteredObject, TPropertyEnum> Clone()
        {
            return new GroupFilterDefinition<TFilteredObject, TPropertyEnum>(_Filters);
        }
    }
}
