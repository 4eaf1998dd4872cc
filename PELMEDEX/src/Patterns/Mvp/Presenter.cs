/*
 * Holds a view of type TView for a presenter and announces each assignment of View through the
 * ViewSet event, even when the same view is set again. It inherits the dispose pattern from
 * Disposable, dropping ViewSet subscribers on explicit disposal.
 */
using System;
using System.Linq;

namespace PELMEDEX.Patterns.Mvp
{
    public abstract class Presenter<TView> : Disposable, IPresenter<TView>
    {
        #region Constants and Fields

        private TView m_View;
        private EventHandler m_ViewSet;

        public event EventHandler ViewSet
        {
            add { this.m_ViewSet += value; }
            remove { this.m_ViewSet -= value; }
        }

        #endregion

        #region Public Properties

        public TView View
        {
            get { return this.m_View; }
            set
            {
                this.m_View = value;
                OnViewSet(); 
            }
        }

        #endregion

        #region Public Methods

        public virtual void OnViewReady()
        {
        }

        #endregion

        #region Methods

        protected virtual void OnViewSet()
        {
            var handler = this.m_ViewSet;

            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Events need to be unhooked from the object's you are referencing.
                this.m_ViewSet = null;
            }

            // Subscribers are dropped before base.Dispose raises the Disposed event, and only on
            // explicit disposal, not from the finalizer.
            base.Dispose(disposing);
        }

        #endregion
    }
}
