using System;
using Common.Core.DataModels.Filters;
using Common.Core.Interfaces.Filters;

namespace Common.Core.Models.Filters
{
    /// <summary>
    /// Makes the empty filters group of a new layer as the group type T of the program; T takes
    /// the group's id in its constructor.
    /// </summary>
    public class FiltersGroupFactory<T> : IFiltersGroupFactory where T : BaseFiltersGroupDTO
    {
        public IFiltersGroupDTO CreateFiltersGroupDTO()
        {
            return CreateFiltersGroupDTO(0);
        }

        public IFiltersGroupDTO CreateFiltersGroupDTO(uint id)
        {
            return (IFiltersGroupDTO)Activator.CreateInstance(typeof(T), id);
        }
    }
}
