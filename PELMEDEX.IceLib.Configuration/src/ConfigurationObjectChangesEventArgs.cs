/*
 * Passes event data that maps each changed configuration object to a read-only list of the
 * property enum values that changed on it.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
#endregion

namespace PELMEDEX.IceLib.Configuration
{
    public class ConfigurationObjectChangesEventArgs<TConfigurationObject, TPropertyEnum> : EventArgs
        where TConfigurationObject : ConfigurationObject
        where TPropertyEnum : struct
    {
        private readonly IDictionary<TConfigurationObject, ReadOnlyCollection<TPropertyEnum>> _ObjectsChanged;

        /// <summary>
        /// The dictionary reference is kept as passed, with no copy, so later edits to it show
        /// through ObjectsChanged, and a null argument gives a null ObjectsChanged.
        /// </summary>
        internal ConfigurationObjectChangesEventArgs(IDictionary<TConfigurationObject, ReadOnlyCollection<TPropertyEnum>> objectsChanged)
        {
            _ObjectsChanged = objectsChanged;
        }

        public IDictionary<TConfigurationObject, ReadOnlyCollection<TPropertyEnum>> ObjectsChanged
        {
            get
            {
                return _ObjectsChanged;
            }
        }
    }
}
