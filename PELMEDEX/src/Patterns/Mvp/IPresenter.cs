using System;

namespace PELMEDEX.Patterns.Mvp
{
    /// <summary>
    ///     Implement this interface on <c>Presenter</c>s.
    /// </summary>
    /// <typeparam name="TView">
    ///     The <c>View</c> for the <c>Presenter</c>.
    /// </typeparam>
    public interface IPresenter<TView>
    {
        /// <summary>
        /// Settable, so a view can be attached after the presenter exists.
        /// </summary>
        TView View { get; set; }

        event EventHandler ViewSet;

        void OnViewReady();
    }
}
