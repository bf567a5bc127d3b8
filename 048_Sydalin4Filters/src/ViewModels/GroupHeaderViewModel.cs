/*
 * Holds a group title for display, translated once when it is constructed and read-only
 * afterwards.
 */
using Common.MVVM;
using Common.Localizer.Helpers;

namespace Sydalin4.Filters.ViewModels
{
    public class GroupHeaderViewModel : ObservableItem
    {
        #region Properties

        public string Header { get; }

        #endregion

        #region Constructors

        public GroupHeaderViewModel(string header)
        {
            Header = TranslatorExtension.Translate(header);
        }

        #endregion
    }
}
