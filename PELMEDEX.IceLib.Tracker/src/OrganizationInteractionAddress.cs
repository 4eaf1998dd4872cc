/*
 * Holds one interaction address owned by an organization, together with its type and subtype ids
 * and flags that mark it as a default. Every field is nullable or a reference, so null marks "not
 * supplied". Reset clears the instance for reuse. Only Version cannot be set from outside the
 * assembly. The class stores the default flags independently, so nothing prevents several
 * addresses, or none, from being marked as default.
 */
using System;
using PELMEDEX.Diagnostics;

namespace PELMEDEX.IceLib.Tracker
{
    public class OrganizationInteractionAddress
    {
        private long? _InteractionAddressInstanceId;
        private string _OrganizationId;
        private long? _InteractionAddressTypeId;
        private long? _InteractionAddressSubtypeId;
        private string _Value;
        private bool? _IsDefault;
        private bool? _IsDefaultInteractionAddressForLocation;
        private bool? _IsDefaultInteractionAddressForIndividual;
        private DateTime? _SystemInsertDate;
        private long? _Version;


        /// <summary>
        /// Leaves all fields null, the same state Reset produces.
        /// </summary>
        public OrganizationInteractionAddress()
        {

        }


        /// <summary>
        /// Clears all ten fields. A field added to the class must be cleared here too, or a reused
        /// instance keeps its previous value.
        /// </summary>
        public void Reset()
        {
            _InteractionAddressInstanceId = null;
            _OrganizationId = null;
            _InteractionAddressTypeId = null;
            _InteractionAddressSubtypeId = null;
            _Value = null;
            _IsDefault = null;
            _IsDefaultInteractionAddressForLocation = null;
            _IsDefaultInteractionAddressForIndividual = null;
            _SystemInsertDate = null;
            _Version = null;
        }

        public long? InteractionAddressInstanceId
        {
            get { return _InteractionAddressInstanceId; }
            set { _InteractionAddressInstanceId = value; }
        }

        /// <summary>
        /// String link to the owning organization; it is not checked against any organization here.
        /// </summary>
        public string OrganizationId
        {
            get { return _OrganizationId; }
            set { _OrganizationId = value; }
        }

        public long? InteractionAddressTypeId
        {
            get { return _InteractionAddressTypeId; }
            set { _InteractionAddressTypeId = value; }
        }

        public long? InteractionAddressSubtypeId
        {
            get { return _InteractionAddressSubtypeId; }
            set { _InteractionAddressSubtypeId = value; }
        }

        /// <summary>
        /// Free text with no format check here; its meaning depends on the type and subtype ids.
        /// </summary>
        public string Value
        {
            get { return _Value; }
            set { _Value = value; }
        }

        public bool? IsDefault
        {
            get { return _IsDefault; }
            set { _IsDefault = value; }
        }

        /// <summary>
        /// Independent of IsDefault and of the individual flag; setting one leaves the others
        /// unchanged.
        /// </summary>
        public bool? IsDefaultInteractionAddressForLocation
        {
            get { return _IsDefaultInteractionAddressForLocation; }
            set { _IsDefaultInteractionAddressForLocation = value; }
        }

        public bool? IsDefaultInteractionAddressForIndividual
        {
            get { return _IsDefaultInteractionAddressForIndividual; }
            set { _IsDefaultInteractionAddressForIndividual = value; }
        }

        /// <summary>
        /// Publicly settable, so a caller can supply or overwrite the insert timestamp.
        /// </summary>
        public DateTime? SystemInsertDate
        {
            get { return _SystemInsertDate; }
            set { _SystemInsertDate = value; }
        }

        /// <summary>
        /// Readable by all but set only by code within the assembly.
        /// </summary>
        public long? Version
        {
            get { return _Version; }
            internal set { _Version = value; }
        }
    }
}
