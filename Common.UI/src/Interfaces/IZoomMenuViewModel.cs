namespace Common.UI.Interfaces
{
    /// <summary>
    /// The toolbar's zoom menu: apply the selected value and step in or out.
    /// </summary>
    public interface IZoomMenuViewModel
    {
        void ZoomCommandExecute();

        void ZoomInCommandExecute();

        void ZoomOutCommandExecute();

        bool ZoomCommandCanExecute();

        bool ZoomInCommandCanExecute();

        bool ZoomOutCommandCanExecute();
    }
}
