/*
 * Describes a named command with an editable title, description, image and state. Changed reports
 * which CommandItemProperties changed, CanExecute handlers get CancelEventArgs so they can set
 * Cancel, and Execute carries an object payload.
 */
using System;
using System.ComponentModel;
using PELMEDEX.ResourcesCommon;

namespace PELMEDEX.Commands
{
    public interface ICommandItem
    {
        event EventHandler<EventArgs<CommandItemProperties>> Changed;

        event EventHandler<CancelEventArgs> CanExecute;

        event EventHandler<EventArgs<object>> Execute;

        string Name { get; }

        string Title { get; set; }

        string Description { get; set; }

        IImageContainer Image { get; set; }

        CommandState State { get; set; }

        bool ExecuteCommand(object context);

        bool CanExecuteCommand();
    }
}
