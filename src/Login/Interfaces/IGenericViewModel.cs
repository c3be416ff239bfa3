namespace Mopups.PreBaked.Interfaces
{
    /// <summary>
    /// A popup page that holds a view model of type T.
    /// </summary>
    public interface IGenericViewModel<T>
    {
        /// <summary>
        /// Lets callers reach a popup's view model without knowing the page's concrete type.
        /// </summary>
        T GetViewModel();

        void SetViewModel(T viewModel);
    }
}
