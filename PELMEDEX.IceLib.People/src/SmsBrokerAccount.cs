/*
 * Holds one SMS broker account's broker, account ID, local address and association, set once
 * through the internal constructor because every setter is private; a shared default instance
 * comes from the private constructor instead.
 */
using System;

namespace PELMEDEX.IceLib.People
{
    internal class SmsBrokerAccount
    {
        /// <summary>
        /// Shared instance whose string properties stay null and whose association type is Default.
        /// </summary>
        internal static readonly SmsBrokerAccount DefaultSmsBrokerAccount = new SmsBrokerAccount();

        internal string Broker { get; private set; }
        internal string AccountId { get; private set; }
        internal string LocalAddress { get; private set; }
        internal SmsBrokerAccountAssociationType AssociationType { get; private set; }
        internal string Association { get; private set; }

        internal SmsBrokerAccount(string broker, string accountId, string localAddress, SmsBrokerAccountAssociationType associationType, string association)
        {
            Broker = broker;
            AccountId = accountId;
            LocalAddress = localAddress;
            AssociationType = associationType;
            Association = association;
        }


        // Default SmsBrokerAccount
        private SmsBrokerAccount()
        {
            AssociationType = SmsBrokerAccountAssociationType.Default;
        }

        public override string ToString()
        {
            // String.Format writes null arguments as empty text, so the default instance prints
            // blank values.
            return String.Format("Broker: {0}, Account ID: {1}, Local Address: {2}, Association Type: {3}, Association: {4}",
                Broker, AccountId, LocalAddress, AssociationType.ToString(), Association);
        }
    }
}
