/*
 * Message describing a station: an extension, an Int32 station type, two booleans and three SIP
 * strings. SendTo writes the seven fields in declared order, checking each field's set flag
 * through AssertFieldSetBeforeWriting first. ReadFrom reads them back in that same order with
 * ReadString, ReadInt32 and ReadBoolean. Every property setter raises its own flag, so fields
 * filled by ReadFrom count as set, while fields written directly to the backing variables do not.
 */
namespace PELMEDEX.IceLib.Internal.Messages {
    using System.Xml.XPath;
    using System.Security.Cryptography;
    using System.Security.Principal;
    using PELMEDEX.IceLib.Connection;
    using PELMEDEX.ThinBridge;




    internal class StationInfo : Message {
        
        protected string _Extension;
        /// <summary>
        /// Each _InternalUseOnlyHasSet flag starts false and only its setter raises it. Nothing in
        /// this class lowers a flag again, so a reused instance stays marked.
        /// </summary>
        protected bool _InternalUseOnlyHasSetExtension = false;
        protected int _StationType;
        protected bool _InternalUseOnlyHasSetStationType = false;
        /// <summary>
        /// Backing booleans default to false, so without the set flags an unset CanBeDialed would
        /// look the same as an explicit false.
        /// </summary>
        protected bool _CanBeDialed;
        protected bool _InternalUseOnlyHasSetCanBeDialed = false;
        protected bool _RingAlways;
        protected bool _InternalUseOnlyHasSetRingAlways = false;
        protected string _SipAddress;
        protected bool _InternalUseOnlyHasSetSipAddress = false;
        protected string _SipUser;
        protected bool _InternalUseOnlyHasSetSipUser = false;
        protected string _SipPassword;
        protected bool _InternalUseOnlyHasSetSipPassword = false;
        /// <summary>
        /// Used to get or set the Extension
        /// </summary>
        public string Extension {
            get { return _Extension; }
            set {
                _Extension = value;
                _InternalUseOnlyHasSetExtension = true;
            }
        }
        /// <summary>
        /// Used to get or set the StationType
        /// </summary>
        public int StationType {
            get { return _StationType; }
            set {
                _StationType = value;
                _InternalUseOnlyHasSetStationType = true;
            }
        }
        /// <summary>
        /// Used to get or set the CanBeDialed
        /// </summary>
        public bool CanBeDialed {
            get { return _CanBeDialed; }
            set {
                _CanBeDialed = value;
                _InternalUseOnlyHasSetCanBeDialed = true;
            }
        }
        /// <summary>
        /// Used to get or set the RingAlways
        /// </summary>
        public bool RingAlways {
            get { return _RingAlways; }
            set {
                _RingAlways = value;
                _InternalUseOnlyHasSetRingAlways = true;
            }
        }
        /// <summary>
        /// Used to get or set the SipAddress
        /// </summary>
        public string SipAddress {
            get { return _SipAddress; }
            set {
                _SipAddress = value;
                _InternalUseOnlyHasSetSipAddress = true;
            }
        }
        /// <summary>
        /// Used to get or set the SipUser
        /// </summary>
        public string SipUser {
            get { return _SipUser; }
            set {
                _SipUser = value;
                _InternalUseOnlyHasSetSipUser = true;
            }
        }
        /// <summary>
        /// Used to get or set the SipPassword
        /// </summary>
        public string SipPassword {
            get { return _SipPassword; }
            set {
                _SipPassword = value;
                _InternalUseOnlyHasSetSipPassword = true;
            }
        }
        /// <summary>
        /// The wire form carries no field names or count, so this order of seven writes is the
        /// format itself. Inserting or reordering a field here without the same change in ReadFrom
        /// shifts every field that follows.
        /// </summary>
        public override bool SendTo(PELMEDEX.IceLib.Connection.Session session, NotifierWriter writer)
        {
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetExtension, "Extension");
            writer.Write(Extension); // -- Write StationInfo.Extension --
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetStationType, "StationType");
            writer.Write(StationType); // -- Write StationInfo.StationType --
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetCanBeDialed, "CanBeDialed");
            writer.Write(CanBeDialed); // -- Write StationInfo.CanBeDialed --
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetRingAlways, "RingAlways");
            writer.Write(RingAlways); // -- Write StationInfo.RingAlways --
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetSipAddress, "SipAddress");
            writer.Write(SipAddress); // -- Write StationInfo.SipAddress --
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetSipUser, "SipUser");
            writer.Write(SipUser); // -- Write StationInfo.SipUser --
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetSipPassword, "SipPassword");
            writer.Write(SipPassword); // -- Write StationInfo.SipPassword --
            return true;
        }
        /// <summary>
        /// Assigns through the properties, so after a read all seven set flags are true and the
        /// message can be sent back without setting anything.
        /// </summary>
        public override Message ReadFrom(PELMEDEX.IceLib.Connection.Session session, NotifierReader reader)
        {
            Extension = reader.ReadString(); // -- Read StationInfo.Extension --
            StationType = reader.ReadInt32(); // -- Read StationInfo.StationType --
            // ReadBoolean is used for both flags, matching the bool values SendTo writes for
            // CanBeDialed and RingAlways.
            CanBeDialed = reader.ReadBoolean(); // -- Read StationInfo.CanBeDialed --
            RingAlways = reader.ReadBoolean(); // -- Read StationInfo.RingAlways --
            SipAddress = reader.ReadString(); // -- Read StationInfo.SipAddress --
            SipUser = reader.ReadString(); // -- Read StationInfo.SipUser --
            SipPassword = reader.ReadString(); // -- Read StationInfo.SipPassword --
            return this;
        }
    }

}
