using System.Collections.Generic;
using Common.Core.DataModels.Filters;
using Common.Core.Interfaces.Filters;
using Common.MVVM.Extensions;

namespace Common.Core.DTO
{
    /// <summary>
    /// The filters group of a layer, made empty; its filters are added as the layer is edited.
    /// </summary>
    public class FiltersGroupDTO : BaseFiltersGroupDTO
    {
        public FiltersGroupDTO()
            : this(0)
        {
        }

        public FiltersGroupDTO(uint id)
        {
            ID = id;
            Filters = new List<IFilterDTO>().ToExtendedReadOnly();
        }
    }
}
