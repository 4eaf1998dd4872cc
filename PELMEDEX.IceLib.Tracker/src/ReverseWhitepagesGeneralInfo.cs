/*
 * Holds settings and results for a reverse-whitepages lookup tied to an interaction: the address
 * and its type and direction, display and summary text, origin and owner, and several flags. Every
 * field is a reference or nullable type, so null means "not supplied". There are no checks,
 * defaults or Reset method, and values stay until they are overwritten. InteractionDirection uses
 * its fully qualified type from the Interactions namespace. InteractionType is written
 * unqualified, so it resolves through this namespace or an enclosing one.
 */
namespace PELMEDEX.IceLib.Tracker
{
    public class ReverseWhitepagesGeneralInfo
    {
        private string _InteractionAddress;
        private string _Source;
        private string _ICInteractionAttribute;
        private string _DisplayName;
        private string _ContactSummary;
        private string _Origin;
        private string _Owner;
        /// <summary>
        /// This flag and the three after it are three-state; code reading them must handle null as
        /// well as true and false.
        /// </summary>
        private bool? _IsPrivate;
        private bool? _Replicate;
        private bool? _IsDefinitiveResult;
        private bool? _IsStopSource;
        /// <summary>
        /// Nullable enum: null is distinct from every defined direction, including the one whose
        /// value is zero.
        /// </summary>
        private PELMEDEX.IceLib.Interactions.InteractionDirection? _InteractionDirection;
        private InteractionType? _InteractionType;

        /// <summary>
        /// Plain text with no format check; nothing here ties it to the chosen InteractionType.
        /// </summary>
        public string InteractionAddress 
        { 
            get {return _InteractionAddress;}
            set { _InteractionAddress = value;}
        }

        public InteractionType? InteractionType 
        { 
            get {return _InteractionType;}
            set { _InteractionType = value;}
        }

        public string Source
        {
            get { return _Source; }
            set { _Source = value; }
        }

        public bool? IsPrivate
        {
            get { return _IsPrivate; }
            set { _IsPrivate = value; }
        }

        public bool? Replicate
        {
            get { return _Replicate; }
            set { _Replicate = value; }
        }

        public bool? IsDefinitiveResult
        {
            get { return _IsDefinitiveResult; }
            set { _IsDefinitiveResult = value; }
        }

        public bool? IsStopSource
        {
            get { return _IsStopSource; }
            set { _IsStopSource = value; }
        }

        public string ICInteractionAttribute
        {
            get { return _ICInteractionAttribute; }
            set { _ICInteractionAttribute = value; }
        }

        public string DisplayName
        {
            get { return _DisplayName; }
            set { _DisplayName = value; }
        }

        public string ContactSummary
        {
            get { return _ContactSummary; }
            set { _ContactSummary = value; }
        }

        public string Origin
        {
            get { return _Origin; }
            set { _Origin = value; }
        }

        public PELMEDEX.IceLib.Interactions.InteractionDirection? InteractionDirection
        {
            get { return _InteractionDirection; }
            set { _InteractionDirection = value; }
        }

        public string Owner
        {
            get { return _Owner; }
            set { _Owner = value; }
        }





    }
}
