using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;

namespace PELMEDEX.IceLib.People
{
    /// <summary>
    /// Information passed to the icon cache when an icon has been downloaded.
    /// </summary>
    internal class IconDownloadedInfo
    {
        readonly List<StatusMessageProperty> _ChangedProperties;

        /// <summary>
        /// The id of the icon that was downloaded.
        /// </summary>
        public string Id { get; private set; }

        /// <summary>
        /// The icon that was downloaded.
        /// </summary>
        /// <remarks>
        /// If an icon could not be downloaded, this will be null.
        /// </remarks>
        public Icon Icon { get; private set; }

        /// <summary>
        /// The list of status message properties that changed.
        /// </summary>
        public ReadOnlyCollection<StatusMessageProperty> ChangedProperties
        {
            // Wraps the private list on every read, so callers cannot add or remove entries.
            get { return new ReadOnlyCollection<StatusMessageProperty>(_ChangedProperties); }
        }

        /// <summary>
        /// Creates an IconDownloadedInfo object.
        /// </summary>
        /// <param name="id">The id corresponding to the icon.</param>
        /// <param name="icon">The icon that was downloaded; if the icon failed to download, this will be null.</param>
        /// <param name="changedProperties">The list of status message properties that changed.</param>
        public IconDownloadedInfo(string id, Icon icon, IEnumerable<StatusMessageProperty> changedProperties)
        {
            Id = id;
            Icon = icon;
            // Copies the input so the set of changed properties is fixed at construction; a null
            // sequence throws here.
            _ChangedProperties = new List<StatusMessageProperty>(changedProperties);
        }
    }
}
