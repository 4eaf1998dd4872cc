/*
 * Carries the policy dictionary to RecorderPolicyChanged handlers; the dictionary is set once, in
 * the internal constructor.
 */
using System;
using System.Collections.Generic;

namespace PELMEDEX.IceLib.QualityManagement
{
    internal class RecorderPolicyEventArgs : EventArgs
    {
        public IDictionary<string, string> RecorderPolicies
        {
            get; private set;
        }

        internal RecorderPolicyEventArgs(IDictionary<string, string> recorderPolicies)
        {
            RecorderPolicies = recorderPolicies;
        }
    }
}
