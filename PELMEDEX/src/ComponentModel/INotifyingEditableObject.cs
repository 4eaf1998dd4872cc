/*
 * Extends IEditableObject with events for begun, cancelled and ended edits, so observers can
 * follow an edit from its start to either commit or rollback.
 */
#region ***   Using   ***

using System;
using System.ComponentModel;

#endregion

namespace PELMEDEX.ComponentModel
{
  internal interface INotifyingEditableObject : IEditableObject
  {
    #region ***   Events   ***
    #region   EditBegun

    event EventHandler EditBegun;

    #endregion
    #region   EditCancelled

    event EventHandler EditCancelled;

    #endregion
    #region   EditEnded

    event EventHandler EditEnded;

    #endregion
    #endregion
  }
}
