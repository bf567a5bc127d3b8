/*
 * A filter group, also used as a preset: name, amount, IDs and an immutable Filters collection.
 * Each edit method copies Filters into a list, changes the copy and stores it as a new read-only
 * collection. Code that holds the earlier collection therefore keeps its old contents. Filters
 * must be set, through SetFilters or a derived type, before any edit, because ToList on null
 * throws. Lookups and the change check go through the virtual GetFilters, so a derived type can
 * change which filters they see.
 */
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Common.Collections.Interfaces;
using Common.Infrastructure.Enums;
using Common.MVVM.Extensions;
using System.Collections.Generic;
using System.Linq;

namespace Common.Core.DataModels.Filters
{
	public abstract class BaseFiltersGroupDTO : IFiltersGroupDTO, IFiltersGroupMIPL
	{
		public string Name { get; set; }

		public double Amount { get; set; }

		public string GroupIdentifier { get; set; }

		public byte Priority { get; set; }

		public string Uuid { get; set; }

		public uint ID { get; protected set; }

		public bool IsFavorite { get; set; }

		public IExtendedReadOnlyCollection<IFilterDTO> Filters { get; protected set; }

		public uint LayerID { get; set; }

		/// <summary>
		/// If the filter is not in the group, nothing is removed, but Filters is still replaced
		/// with an equal collection.
		/// </summary>
		public void Remove(IFilterDTO filterDto)
		{
			var listFilters = Filters.ToList();
			listFilters.Remove(filterDto);
			Filters = listFilters.ToExtendedReadOnly();
		}

		/// <summary>
		/// An index outside 0 to Count-1 throws ArgumentOutOfRangeException before Filters is
		/// replaced.
		/// </summary>
		public void RemoveAt(int index)
		{
			var listFilters = Filters.ToList();
			listFilters.RemoveAt(index);
			Filters = listFilters.ToExtendedReadOnly();
		}

		/// <summary>
		/// Valid indexes run from 0 to Count, and Count appends at the end.
		/// </summary>
		public void Insert(int index, IFilterDTO newFilter)
		{
			var listFilters = Filters.ToList();
			listFilters.Insert(index, newFilter);
			Filters = listFilters.ToExtendedReadOnly();
		}

		public void Add(IFilterDTO filter)
		{
			var listFilters = Filters.ToList();
			listFilters.Add(filter);
			Filters = listFilters.ToExtendedReadOnly();
		}

		public int IdGroup { get; set; }
		public string PresetFilePath { get; set; }
		public bool IsCompositePreset { get; set; }

		/// <summary>
		/// MemberwiseClone copies every field shallowly, then each filter is cloned and set through
		/// the virtual SetFilters, so the copy does not share filter objects with the original.
		/// </summary>
		public IFiltersGroupDTO Clone()
		{
			var result = (IFiltersGroupDTO)MemberwiseClone();

			var listFilters = new List<IFilterDTO>();
			Filters.ToList().ForEach(x => listFilters.Add((IFilterDTO)x.Clone()));

			result.SetFilters(listFilters);
			return result;
		}

		public virtual void SetFilters(IList<IFilterDTO> filters)
		{
			Filters = filters.ToExtendedReadOnly();
		}

		/// <summary>
		/// Поиск фильтра <see cref="IFilterDTO"/> по идентификатору.
		/// </summary>
		/// <returns>Возвращает первый найденный фильтр или <c>null</c>.</returns>
		public IFilterDTO FindFilter(uint filterID)
		{
			return GetFilters().FirstOrDefault(x => x.ID == filterID);
		}

		/// <summary>
		/// Поиск фильтра <see cref="IFilterDTO"/> по его типу.
		/// </summary>
		/// <returns>Возвращает первый найденный фильтр или <c>null</c>.</returns>
		public IFilterDTO FindFilter(FilterType filterType)
		{
			return GetFilters().FirstOrDefault(x => x.FilterType == filterType);
		}

		/// <summary>
		/// True as soon as any effect of any filter reports a change; a group with no filters gives
		/// false.
		/// </summary>
		public bool GetIsAnyFilterChanged()
		{
			return GetFilters()
				.SelectMany(x => x.Effects)
				.Any(x => x.IsEffectChanged());
		}

		protected virtual IEnumerable<IFilterDTO> GetFilters()
		{
			return Filters;
		}
	}
}
