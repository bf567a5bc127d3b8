namespace Common.Core.Interfaces
{
    /// <summary>
    /// Interface for classes, that implements navigate functionality from one state to another
    /// </summary>
    public interface INavigateAware
    {
        /// <summary>
        /// Navigate to current state from any prev
        /// </summary>
        void OnNavigateTo(IImageDocument document);

        /// <summary>
        /// Navigate from current state to any next
        /// </summary>
        void OnNavigateFrom();
    }
}
