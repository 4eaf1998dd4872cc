namespace PELMEDEX.Patterns.Mvp
{
    /// <summary>
    ///     Implement this interface on <c>Views</c>
    ///     that have a <c>Presenter</c>.
    /// </summary>
    /// <typeparam name="TPresenter">The <c>Presenter</c> type.</typeparam>
    /// <typeparam name="TView">The <c>View</c> type.</typeparam>
    public interface IPresenterContainer<TPresenter, TView>
        where TPresenter : IPresenter<TView>
    {
        /// <summary>
        ///     Gets or sets the current <see cref="IPresenter{TView}" />.
        /// </summary>
        TPresenter Presenter { get; set; }
    }
}
