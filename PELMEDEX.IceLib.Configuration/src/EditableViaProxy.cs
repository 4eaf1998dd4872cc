/*
 * Lets an object take its editability from another IEditable, called its proxy, and offers static
 * helpers that set, copy, try-set or clear that proxy on any object. Objects that don't implement
 * IEditableViaProxy are passed over without error. With no proxy an object is editable; once a
 * proxy is set, IsEditable gives the proxy's answer. A proxy can be cleared but can't be swapped
 * for a different non-null one, so one object never takes its editability from two sources.
 */
using System;

namespace PELMEDEX.IceLib.Configuration
{    
    internal interface IEditableViaProxy
    {
        IEditable EditableProxy { get; set; }
    }

    internal class EditableViaProxy : IEditableViaProxy, IEditable
    {
        private IEditable _EditableProxy;

        /// <summary>
        /// One shared instance that always reports not editable, handed to objects that must be
        /// locked.
        /// </summary>
        public static readonly IEditable ReadOnlyProxy = new ReadOnlyEditableProxy();

        public EditableViaProxy() { }

        public EditableViaProxy(IEditable editableProxy)
        {
            _EditableProxy = editableProxy;
        }

        public static void SetReadOnlyProxyOnObject(object editableObject)
        {
            IEditableViaProxy editableViaProxyTarget = editableObject as IEditableViaProxy;
            if (editableViaProxyTarget != null)
            {
                // Any existing proxy throws here, even ReadOnlyProxy itself, though the property
                // setter would accept the same instance again.
                if (editableViaProxyTarget.EditableProxy != null)
                    throw new InvalidOperationException(Localization.LoadStringWithThreadCulture("PROPERTY_VALUE_SHARING_NOT_ALLOWED"));

                editableViaProxyTarget.EditableProxy = ReadOnlyProxy;
            }
        }

        public static void CopyEditableProxyToObject(IEditableViaProxy editableViaProxySource, object editableObject)
        {
            IEditableViaProxy editableViaProxyTarget = editableObject as IEditableViaProxy;
            if (editableViaProxyTarget != null)
            {
                // Throws only when both sides hold a proxy; if the source has none, the target's
                // proxy is set to null.
                if (editableViaProxyTarget.EditableProxy != null && editableViaProxySource.EditableProxy != null)
                    throw new InvalidOperationException(Localization.LoadStringWithThreadCulture("PROPERTY_VALUE_SHARING_NOT_ALLOWED"));

                editableViaProxyTarget.EditableProxy = editableViaProxySource.EditableProxy;
            }
        }

        public static void SetEditableProxyOnObject(object editableObject, IEditable editableSource)
        {
            IEditableViaProxy editableViaProxyTarget = editableObject as IEditableViaProxy;
            if (editableViaProxyTarget != null)
            {
                if (editableViaProxyTarget.EditableProxy != null)
                    throw new InvalidOperationException(Localization.LoadStringWithThreadCulture("PROPERTY_VALUE_SHARING_NOT_ALLOWED"));

                editableViaProxyTarget.EditableProxy = editableSource;
            }
        }

        /// <summary>
        /// Non-throwing variant: returns false when the target lacks the interface or already holds
        /// a proxy, leaving it unchanged.
        /// </summary>
        public static bool TrySetEditableProxyOnObject(object editableObject, IEditable editableSource)
        {
            bool result = false;
            IEditableViaProxy editableViaProxyTarget = editableObject as IEditableViaProxy;
            if (editableViaProxyTarget != null)
            {
                if (editableViaProxyTarget.EditableProxy == null)
                {
                    editableViaProxyTarget.EditableProxy = editableSource;
                    result = true;
                }
            }

            return result;
        }

        public static void ClearEditableProxyOnObject(object editableObject)
        {
            IEditableViaProxy editableViaProxyTarget = editableObject as IEditableViaProxy;
            if (editableViaProxyTarget != null)
            {
                // Always succeeds, because the setter accepts null in every state.
                editableViaProxyTarget.EditableProxy = null;
            }
        }

        #region - IEditable & IEditableViaProxy & ReadOnlyProxy -

        public bool IsEditable
        {
            get
            {
                // No proxy means editable, so a new instance can be changed until a proxy is set.
                return (_EditableProxy == null ? true : _EditableProxy.IsEditable);
            }
        }

        public IEditable EditableProxy
        {
            get
            {
                return _EditableProxy;
            }

            set
            {
                // Assigning the current proxy again does nothing, and setting null clears without
                // a check.
                if (_EditableProxy != value)
                {
                    if (_EditableProxy != null && value != null)
                        throw new InvalidOperationException(Localization.LoadStringWithThreadCulture("PROPERTY_VALUE_SHARING_NOT_ALLOWED"));

                    _EditableProxy = value;
                }
            }
        }

        private class ReadOnlyEditableProxy : IEditable
        {
            bool IEditable.IsEditable
            {
                get
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Thrown when a proxy reports false, for example after SetReadOnlyProxyOnObject.
        /// </summary>
        public void ThrowIfNotEditable()
        {
            if (IsEditable == false)
                throw new InvalidOperationException(Localization.LoadStringWithThreadCulture("PROPERTY_SET_NOT_ALLOWED_PREPAREFOREDIT"));
        }

        #endregion - IEditable & IEditableViaProxy & ReadOnlyProxy -
    }
}
