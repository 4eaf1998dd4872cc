/*
 * CommandItem holds a named command's title, description, image and state, and lets subscribers
 * decide on and carry out execution through events. ExecuteCommand first calls CanExecuteCommand,
 * which asks the CanExecute handlers only while the state is Enabled. If no handler sets Cancel,
 * the Execute handlers are raised with the caller's context. Each property setter goes through one
 * generic helper, which writes the field and raises Changed with the property's identity only when
 * the value really differs. Events and properties are implemented explicitly, so callers reach
 * them through an ICommandItem reference.
 */
using System;
using System.ComponentModel;
using PELMEDEX.Diagnostics;
using PELMEDEX.ResourcesCommon;

namespace PELMEDEX.Commands
{
    /// <summary>
    /// A named command that can be enabled, checked and executed.
    /// </summary>
    public class CommandItem : ICommandItem
    {
        private readonly string _Name;

        private string _Title;

        private string _Description;

        private IImageContainer _ImageContainer;

        private CommandState _State;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="CommandItem"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="title">The title.</param>
        /// <param name="description">The description.</param>
        /// <param name="image">The image.</param>
        /// <param name="commandState">State of the command.</param>
        protected internal CommandItem(string name, string title, string description, IImageContainer image, CommandState commandState)
        {
            // Null name, title and description become empty strings, so these getters return
            // non-null values until a setter assigns null; the image is stored as given, null
            // included.
            _Name = name ?? String.Empty;
            _Title = title ?? String.Empty;
            _Description = description ?? String.Empty;
            _ImageContainer = image;
            _State = commandState;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CommandItem"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="title">The title.</param>
        protected internal CommandItem(string name, string title)
            : this(name, title, null, null, CommandState.Enabled)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CommandItem"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="title">The title.</param>
        /// <param name="description">The description.</param>
        /// <param name="image">The image.</param>
        protected internal CommandItem(string name, string title, string description, IImageContainer image)
            : this(name, title, description, image, CommandState.Enabled)
        {
        }

        public override string ToString()
        {
            return String.Format("[{0}: Name='{1}', Title='{2}'", GetType().Name, _Name, _Title == null ? "(null)" : _Title);
        }

        private void RaiseExecute(object context)
        {
            using (CommonTraceTopics.Common.Scope("CommandItem.RaiseExecute: Name='{}', Context='{}'", _Name, context))
            {
                // The caller's context is wrapped in EventArgs<object>, so Execute handlers
                // receive whatever ExecuteCommand was given, null included.
                EventsHelper.Raise(_Execute, this, new EventArgs<object>(context));
            }
        }

        private void RaiseCanExecute(CancelEventArgs cancelArgs)
        {
            using (CommonTraceTopics.Common.Scope("CommandItem.RaiseCanExecute: Name='{}'", _Name))
            {
                // The same args object goes to the handlers, and its Cancel flag after the raise
                // is what CanExecuteCommand reads as the veto.
                EventsHelper.Raise(_CanExecute, this, cancelArgs);
                if (cancelArgs.Cancel)
                {
                    CommonTraceTopics.Common.Verbose("CommandItem: RaiseCanExecute canceled: Name='{}'", _Name);
                    return;
                }
            }
        }

        /// <summary>
        /// These explicit accessors only forward to private delegate fields, which the Raise
        /// methods and the property helper invoke.
        /// </summary>
        event EventHandler<CancelEventArgs> ICommandItem.CanExecute
        {
            add { _CanExecute += value; }
            remove { _CanExecute -= value; }
        }

        event EventHandler<EventArgs<object>> ICommandItem.Execute
        {
            add { _Execute += value; }
            remove { _Execute -= value; }
        }

        private EventHandler<EventArgs<object>> _Execute;

        private EventHandler<CancelEventArgs> _CanExecute;

        /// <summary>
        /// Changed carries only which property changed; handlers read the new value back through
        /// the interface.
        /// </summary>
        private EventHandler<EventArgs<CommandItemProperties>> _Changed;

        event EventHandler<PELMEDEX.EventArgs<CommandItemProperties>> ICommandItem.Changed
        {
            add { _Changed += value; }
            remove { _Changed -= value; }
        }

        /// <summary>
        /// Getter and setter delegates let one generic helper serve the string, image and
        /// CommandState properties alike.
        /// </summary>
        private delegate TProperty GetValueFromActualValues<TProperty>();
        private delegate void SetValueToActualValues<TProperty>(TProperty newValue);

        string ICommandItem.Title
        {
            get { return _Title; }
            // Setting the title "Open" to "Open" raises nothing; setting it to "Save" stores it
            // and raises Changed with CommandItemProperties.Title.
            set { this.SetPropertyAndRaiseEvent(CommandItemProperties.Title, value, () => _Title, v => _Title = v); }
        }

        string ICommandItem.Description
        {
            get { return _Description; }
            set { this.SetPropertyAndRaiseEvent(CommandItemProperties.Description, value, () => _Description, v => _Description = v); }
        }

        IImageContainer ICommandItem.Image
        {
            get { return _ImageContainer; }
            set { this.SetPropertyAndRaiseEvent(CommandItemProperties.Image, value, () => _ImageContainer, v => _ImageContainer = v); }
        }

        CommandState ICommandItem.State
        {
            get { return _State; }
            set { this.SetPropertyAndRaiseEvent(CommandItemProperties.State, value, () => _State, v => _State = v); }
        }

        /// <summary>
        /// Name has no setter: it is fixed at construction and never raises Changed.
        /// </summary>
        string ICommandItem.Name
        {
            get { return _Name; }
        }

        bool ICommandItem.ExecuteCommand(object context)
        {
            // Execute handlers run only after the state check and every CanExecute handler have
            // allowed it; the same flag is returned so callers know whether anything ran.
            bool canExecute = ((ICommandItem)this).CanExecuteCommand();
            if (canExecute)
            {
                RaiseExecute(context);
            }
            return canExecute;
        }

        bool ICommandItem.CanExecuteCommand()
        {
            bool canExecute = false;

            // Any state other than Enabled returns false without asking the CanExecute handlers.
            if (_State == CommandState.Enabled)
            {
                CancelEventArgs args = new CancelEventArgs();
                RaiseCanExecute(args);
                canExecute = !args.Cancel;
            }
            return canExecute;
        }

        private void SetPropertyAndRaiseEvent<TProperty>(CommandItemProperties property, TProperty newValue, GetValueFromActualValues<TProperty> propertyGetter, SetValueToActualValues<TProperty> propertySetter)
        {
            TProperty current = propertyGetter();
            // The first test catches null to non-null; the second uses the current value's Equals.
            // Null to null counts as unchanged, and "Open" to null counts as a change.
            if ((current == null && newValue != null) || (current != null && !current.Equals(newValue)))
            {
                // The field is written before Changed is raised, so handlers reading the property
                // already see the new value.
                propertySetter(newValue);
                CommonTraceTopics.Common.Verbose("Command value changed. Name='{}', '{}'='{}'", _Name, property, newValue);
                EventsHelper.Raise(_Changed, this, new EventArgs<CommandItemProperties>(property));
            }
        }
    }
}
