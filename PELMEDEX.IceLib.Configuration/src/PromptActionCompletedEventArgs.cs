/*
 * Carries a finished prompt action to ActionCompleted handlers. It holds which action ran and the
 * correlation id passed with it, both fixed at construction and read-only afterward.
 */
using System;
using PELMEDEX.IceLib.Connection;

namespace PELMEDEX.IceLib.Configuration
{
    internal class PromptActionCompletedEventArgs : EventArgs
    {
        private readonly PromptAction _Action;
        private readonly string _CorrelationId = string.Empty;

        public PromptActionCompletedEventArgs(PromptAction promptAction, string correlationId)
        {
            _Action = promptAction;
            _CorrelationId = correlationId;
        }

        #region Public Properties

        public PromptAction Action
        {
            get { return _Action; }
        }

        public string CorrelationId
        {
            get { return _CorrelationId; }
        }
        #endregion
    }
}
