using System;

namespace PELMEDEX.ComponentModel.RecentItems
{
    /// <summary>
    /// Provides data for recent item events.
    /// </summary>
    public class RecentItemEventArgs : EventArgs
    {
        private RecentItem m_RecentItem;

        /// <summary>
        /// Gets or sets the name of the type.
        /// </summary>
        /// <value>The name of the type.</value>
        public string TypeName
        {
            get { return m_TypeName; }
            set { m_TypeName = value; }
        }
        /// <summary>
        /// Only the parameterless constructor leaves this as an empty string; the other constructor
        /// stores whatever it is given, including null.
        /// </summary>
        private string m_TypeName = string.Empty;

        /// <summary>Gets or sets the recent item.</summary>
        public RecentItem RecentItem
        {
            get { return m_RecentItem; }
            set { m_RecentItem = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RecentItemEventArgs"/> class.
        /// </summary>
        public RecentItemEventArgs()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RecentItemEventArgs"/> class.
        /// </summary>
        /// <param name="typeName">Name of the type.</param>
        /// <param name="recentItem">The recent item.</param>
        public RecentItemEventArgs(string typeName, RecentItem recentItem)
            : this()
        {
            // RecentItemManager passes the dictionary key of the list the item belongs to.
            m_TypeName = typeName;
            m_RecentItem = recentItem;
        }
    }
}
