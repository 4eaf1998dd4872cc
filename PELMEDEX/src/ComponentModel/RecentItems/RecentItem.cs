using System;
using System.ComponentModel;

using PELMEDEX.Xml.Serialization;

namespace PELMEDEX.ComponentModel.RecentItems
{
    /// <summary>
    /// Implements a simple recent item class.
    /// </summary>
    [Serializable()]
    public class RecentItem : XmlSerializationBase, System.IComparable<RecentItem>
    {
        private string m_ID;
        private string m_Name;
        private DateTime m_LastAccessedDateTime;
        private object m_Tag;

        /// <summary>
        /// Gets or sets the unique identifier.
        /// </summary>
        [Description("Gets or sets the unique identifier.")]
        public string ID
        {
            get { return m_ID; }
            set { m_ID = value; }
        }

        /// <summary>
        /// Gets or sets the name used to represent this item.
        /// </summary>
        [Description("Gets or sets the name used to represent this item.")]
        public string Name
        {
            get
            {
                // An empty or null name falls back to ID. For example, new RecentItem("doc1") has
                // Name "doc1".
                return (string.IsNullOrEmpty(m_Name) ? ID : m_Name);
            }
            set { m_Name = value; }
        }

        /// <summary>
        /// Gets the date time when this item was last accessed.
        /// </summary>
        [Description("Gets the date time when this item was last accessed.")]
        [ReadOnly(true)]
        public DateTime LastAccessedDateTime
        {
            get { return m_LastAccessedDateTime; }
            set { m_LastAccessedDateTime = value; }
        }

        /// <summary>
        /// Gets or sets the custom tag data.
        /// </summary>
        [Browsable(false)]
        public object Tag
        {
            get { return m_Tag; }
            set { m_Tag = value; }
        }

        /// <summary>
        /// Initializes a new instance of the RecentItem class.
        /// </summary>
        public RecentItem()
            : base()
        {
            // A new object always holds MinValue here, so every constructor stamps the current
            // time. Constructors that take a lastAccessDateTime overwrite the stamp afterwards.
            if (LastAccessedDateTime == DateTime.MinValue)
            {
                Touch();
            }
        }

        /// <summary>
        /// Initializes a new instance of the RecentItem class.
        /// </summary>
        /// <param name="ID"></param>
        public RecentItem(string ID)
            : this()
        {
            this.ID = ID;
        }

        /// <summary>
        /// Initializes a new instance of the RecentItem class.
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="name"></param>
        public RecentItem(string ID, string name)
            : this(ID)
        {
            this.ID = ID;
            Name = name;
        }

        /// <summary>
        /// Initializes a new instance of the RecentItem class.
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="name"></param>
        /// <param name="lastAccessDateTime"></param>
        public RecentItem(string ID, string name, DateTime lastAccessDateTime)
            : this(ID, name)
        {
            // Replaces the time stamped by the base constructor.
            m_LastAccessedDateTime = lastAccessDateTime;
        }

        /// <summary>
        /// Initializes a new instance of the RecentItem class.
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="name"></param>
        /// <param name="tag"></param>
        public RecentItem(string ID, string name, object tag)
            : this(ID, name)
        {
            Tag = tag;
        }

        /// <summary>
        /// Initializes a new instance of the RecentItemBase class.
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="name"></param>
        /// <param name="tag"></param>
        /// <param name="lastAccessDateTime"></param>
        public RecentItem(string ID, string name, object tag, DateTime lastAccessDateTime)
            : this(ID, name, tag)
        {
            // Replaces the time stamped by the base constructor.
            m_LastAccessedDateTime = lastAccessDateTime;
        }

        /// <summary>
        /// Initializes a new instance of the RecentItem class.
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="lastAccessDateTime"></param>
        public RecentItem(string ID, DateTime lastAccessDateTime)
            : this(ID, string.Empty, lastAccessDateTime)
        {
        }

        /// <summary>
        /// Updates the last access date time.
        /// </summary>
        public void Touch()
        {
            // Local time, as DateTime.Now returns, so ordering follows the local clock.
            m_LastAccessedDateTime = DateTime.Now;
        }

        #region IComparable<RecentItem> Members

        public int CompareTo(RecentItem other)
        {
            // Ascending by last access, oldest first. other must be non-null.
            return m_LastAccessedDateTime.CompareTo(other.m_LastAccessedDateTime);
        }

        #endregion
    }

    
}
