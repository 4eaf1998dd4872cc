using System;

namespace PELMEDEX.IceLib.QualityManagement
{
    /// <summary>
    /// This class represents the object that is passed to the
    /// <see cref="RecorderQuestionnairesManager.RecorderQuestionnaireDirectoryRightsChanged" /> event
    /// </summary>
    internal class RecorderQuestionnaireDirectoryRightsChangedEventArgs : EventArgs
    {
        /// <summary>
        /// The ModifiedICUid value is kept exactly as passed; no check is made on it here, so it
        /// may be null or empty.
        /// </summary>
        private readonly string _modifiedICUid;

        internal RecorderQuestionnaireDirectoryRightsChangedEventArgs(string modifiedICUid)
        {
            _modifiedICUid = modifiedICUid;
        }

        public string ModifiedICUid
        {
            get
            {
                return _modifiedICUid;
            }
        }
    }
}
