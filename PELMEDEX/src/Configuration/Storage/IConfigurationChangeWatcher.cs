/*
 * Watches a named configuration section for changes; StartWatching and StopWatching control it,
 * and it is disposable.
 */
using System;

namespace PELMEDEX.Configuration.Storage
{
    public interface IConfigurationChangeWatcher : IDisposable
    {
        event ConfigurationChangedEventHandler ConfigurationChanged;

        void StartWatching();

        void StopWatching();

        string SectionName { get; }
    }
}
