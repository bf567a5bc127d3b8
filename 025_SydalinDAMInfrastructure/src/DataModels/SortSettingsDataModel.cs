/*
 * Holds the field and direction used to sort images.
 */
using System.ComponentModel;
using Sydalin.DAM.Infrastructure.Enums;

namespace Sydalin.DAM.Infrastructure.DataModels
{
    public class SortSettingsDataModel
    {
        private const SortTypeEnum DefaultSortType = SortTypeEnum.CaptureTime;

        public SortTypeEnum SortType { get; set; }

        public ListSortDirection SortDirection { get; set; }

        /// <summary>
        /// Leaves both properties at their zero values, DeletionDate and Ascending.
        /// </summary>
        public SortSettingsDataModel()
        {
        }

        /// <summary>
        /// Only the direction is given, so the sort type is CaptureTime.
        /// </summary>
        public SortSettingsDataModel(ListSortDirection sortDirection)
            : this(DefaultSortType, sortDirection)
        {
        }

        public SortSettingsDataModel(SortTypeEnum sortType, ListSortDirection sortDirection)
        {
            SortType = sortType;
            SortDirection = sortDirection;
        }
    }
}
