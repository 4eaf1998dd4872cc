/*
 * Holds one annotation in display form for reading. It is keyed by AnnotationId rather than Id,
 * and it carries an ICUserId string where Annotation stores an InteractionId. InteractionDetails
 * exposes a read-only list of these. Every value is nullable and has a public setter.
 */
using System;

namespace PELMEDEX.IceLib.Tracker
{
    public class AnnotationView
    {
        private Int64? _AnnotationId;
        private String _IndividualId;
        private String _Text;
        private Boolean? _IsPrivate;
        private String _ICUserId;
        private Int64? _Version;

        /// <summary>
        /// Nulls all six fields, so a reused instance carries nothing over from an earlier
        /// annotation.
        /// </summary>
        public void Reset()
        {
            this._AnnotationId = null;
            this._IndividualId = null;
            this._Text = null;
            this._IsPrivate = null;
            this._ICUserId = null;
            this._Version = null;
        }

        public Int64? AnnotationId
        {
            get { return _AnnotationId;  }
            set { _AnnotationId = value; }
        }

        public String IndividualId
        {
            get { return _IndividualId;  }
            set { _IndividualId = value; }
        }

        public String Text
        {
            get { return _Text;  }
            set { _Text = value; }
        }

        public Boolean? IsPrivate
        {
            get { return _IsPrivate;  }
            set { _IsPrivate = value; }
        }

        /// <summary>
        /// A plain string, not a reference to the separate ICUserId class.
        /// </summary>
        public String ICUserId
        {
            get { return _ICUserId;  }
            set { _ICUserId = value; }
        }

        public Int64? Version
        {
            get { return _Version;  }
            set { _Version = value; }
        }
    }
}
