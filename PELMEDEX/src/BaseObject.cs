using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace PELMEDEX
{
    /// <summary>
    /// Base implementation of the <see cref="INotifyPropertyChanged"/> interface.
    /// </summary>
    public class BaseObject : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets the property name from a strongly-typed projection.
        /// </summary>
        /// <remarks>
        /// An implicit type conversion is available from an <see cref="Expression"/>.
        /// </remarks>
        /// <example>
        /// <para>
        /// The following example shows how to handle a dependent property change event using
        /// a delegate.
        /// </para>
        /// <code lang="C#">
        /// private void HandleCollectionPropertyChanged(object sender, PropertyChangedEventArgs e)
        /// {
        ///     if (e.PropertyName == BaseObject.PropertyName(() => SelectedAccount))
        ///     {
        ///         // property name is "SelectedAccount"
        ///     }
        /// }
        /// </code>
        /// </example>
        public static string PropertyName<T>(Expression<Func<T>> expression)
        {
            return PELMEDEX.Reflection.Name.Of(expression);
        }

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Methods

        /// <summary>
        /// Raises the <see cref="PropertyChanged"/> event.
        /// </summary>
        /// <remarks>
        /// Warning: this code assumes that e actually has the correct name of the property that changed.
        /// </remarks>
        /// <param name="e">The property changed event arguments.</param>
        protected virtual void RaisePropertyChanged(PropertyChangedEventArgs e)
        {
            // Copying to a local first means a concurrent unsubscribe between the null check and
            // the call cannot turn the invocation into a null call.
            PropertyChangedEventHandler handlers = PropertyChanged;
            if (handlers != null)
            {
                handlers(this, e);
            }
        }

        /// <summary>
        /// Raises the <see cref="PropertyChanged"/> event.
        /// </summary>
        /// <param name="propertyName">The name of the changed property.</param>
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            // This overload does not go through the EventArgs overload, so overriding one does not
            // affect the other.
            PropertyChangedEventHandler handlers = PropertyChanged;
            if (handlers != null)
            {
                // Passing a null or empty name is conventionally read by binding engines as "all
                // properties changed".
                handlers(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Raises the <see cref="PropertyChanged"/> event.
        /// </summary>
        /// <typeparam name="T">The property type.</typeparam>
        /// <param name="property"> A strongly typed projection to the property method. </param>
        protected void RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            // The expression form keeps the raised name in step with property renames. It goes
            // through the virtual string overload, so overrides of that overload apply.
            RaisePropertyChanged(BaseObject.PropertyName(property));
        }

        #endregion
    }
}
