using System.Collections.Generic;
using System.Collections.ObjectModel;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Directories
{
    /// <summary>
    /// A schema id and its columns. A null column list becomes empty, so Columns never returns
    /// null.
    /// </summary>
    internal class DirectorySchema
    {
        private readonly string _Id;
        private readonly List<DirectoryColumn> _Columns;

        /// <summary>
        /// Prevents a default instance of the <see cref="DirectorySchema"/> class 
        /// from being created.
        /// </summary>
        private DirectorySchema()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DirectorySchema"/> class.
        /// </summary>
        internal DirectorySchema(string id, List<DirectoryColumn> columns)
        {
            _Id = id;
            _Columns = columns;
            if (_Columns == null)
            {
                _Columns = new List<DirectoryColumn>();
            }
        }

        /// <summary>
        /// Gets the id.
        /// </summary>
        /// <value>The id.</value>
        public string Id
        {
            get { return _Id; }
        }
        /// <summary>
        /// Gets the columns.
        /// </summary>
        /// <value>The columns.</value>
        public ReadOnlyCollection<DirectoryColumn> Columns
        {
            // A read-only wrapper over the live list, not a snapshot.
            get { return _Columns.AsReadOnly(); }
        }
    }
}
