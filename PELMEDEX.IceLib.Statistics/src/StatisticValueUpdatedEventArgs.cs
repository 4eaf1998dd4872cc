/*
 * Wraps the given key and value arrays in read-only views without copying them, so later changes
 * to the arrays show through; a null array makes the constructor throw ArgumentNullException.
 */
using System;
using System.Collections.ObjectModel;

namespace PELMEDEX.IceLib.Statistics
{
    //------------------------------------------------------------------------------------

    public class StatisticValueUpdatedEventArgs : EventArgs
    {
        private StatisticValueUpdatedEventArgs()
        {
        }

        internal StatisticValueUpdatedEventArgs(StatisticKey[] statKey, StatisticValue[] statValue)
        {
            StatisticKeys = new ReadOnlyCollection<StatisticKey>(statKey);
            StatisticValues = new ReadOnlyCollection<StatisticValue>(statValue);
        }

        public ReadOnlyCollection<StatisticKey> StatisticKeys { get; private set; }

        public ReadOnlyCollection<StatisticValue> StatisticValues { get; private set; }
    }

    //------------------------------------------------------------------------------------
}
