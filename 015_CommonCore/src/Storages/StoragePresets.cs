/*
 * Keeps presets in a dictionary keyed by ID, and every read or write of it happens under one lock.
 * Presets are found either by ID or by uuid, and a uuid lookup scans the values and returns the
 * first match. Favourite marks live both on the preset objects and in the uuid list held by
 * CommonSettings. UpdatePresetFavorite writes to both places and saves the list.
 * LoadFavoriteFromSettings copies the saved list onto the presets, so it only marks presets that
 * were already added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Core.Enums;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Enums;
using Common.Settings;

namespace Common.Core.Storages
{
    /// <summary>
    /// The loaded presets by their ID, with the groups they belong to and the favourite marks,
    /// which are kept in the common settings.
    /// </summary>
    public class StoragePresets
    {
        private readonly Dictionary<int, IFiltersGroupDTO> _presets = new Dictionary<int, IFiltersGroupDTO>();
        private readonly object _lock = new object();

        public void Add(int idPreset, IFiltersGroupDTO preset)
        {
            lock (_lock)
            {
                // Adding an ID that is already present replaces its preset instead of throwing.
                _presets[idPreset] = preset;
            }
        }

        public IFiltersGroupDTO GetValue(int idPreset)
        {
            lock (_lock)
            {
                return _presets.TryGetValue(idPreset, out var preset) ? preset : null;
            }
        }

        public IFiltersGroupDTO GetPreset(string uuid)
        {
            lock (_lock)
            {
                return _presets.Values.FirstOrDefault(x => x.Uuid == uuid);
            }
        }

        /// <summary>
        /// The stored preset with the same uuid is replaced and moved to the group; null when
        /// there is none.
        /// </summary>
        public IFiltersGroupDTO UpdatePresetByUuid(IFiltersGroupDTO preset, int idGroup)
        {
            lock (_lock)
            {
                // When no uuid matches, FirstOrDefault over the pairs yields a default pair whose
                // Value is null, and that null is the test for absence.
                var pair = _presets.FirstOrDefault(x => x.Value.Uuid == preset.Uuid);
                if (pair.Value == null)
                {
                    return null;
                }

                preset.IdGroup = idGroup;
                // The favourite mark is carried over from the stored preset, so replacing a preset
                // keeps its mark.
                preset.IsFavorite = pair.Value.IsFavorite;
                _presets[pair.Key] = preset;
                return preset;
            }
        }

        public bool IsUserPresetExist(string presetName)
        {
            lock (_lock)
            {
                // Only presets in the user group count, and names are compared ignoring case, so
                // "Warm" matches "warm".
                return _presets.Values.Any(x => x.IdGroup == (int)GroupsPresetEnum.UserGroup
                    && string.Equals(x.Name, presetName, StringComparison.OrdinalIgnoreCase));
            }
        }

        /// <summary>
        /// The favourite groups list every preset (All) or the marked ones (Favorite); any other
        /// group lists its own presets, in the order they were added.
        /// </summary>
        public IEnumerable<IFiltersGroupDTO> GetPresetsGroup(int idGroup)
        {
            lock (_lock)
            {
                // Presets are sorted by ID. Each branch calls ToList inside the lock, because a
                // deferred query would read the dictionary after the lock is released.
                var presets = _presets.OrderBy(x => x.Key).Select(x => x.Value);
                switch (idGroup)
                {
                    case (int)GroupPresets.All:
                        return presets.ToList();
                    case (int)GroupPresets.Favorite:
                        return presets.Where(x => x.IsFavorite).ToList();
                    default:
                        return presets.Where(x => x.IdGroup == idGroup).ToList();
                }
            }
        }

        public int GetPresetPositionInGroup(string uuid, int idGroup)
        {
            // Gives -1 when the uuid is not in the group.
            return GetPresetsGroup(idGroup).ToList().FindIndex(x => x.Uuid == uuid);
        }

        public void UpdatePresetFavorite(string uuid, bool isFavorite)
        {
            // GetPreset takes the lock on its own; the settings list is then changed outside that
            // lock.
            var preset = GetPreset(uuid);
            if (preset != null)
            {
                preset.IsFavorite = isFavorite;
            }

            var favorites = CommonSettings.Instance.FavoritePresets;
            // Removing the uuid before adding it keeps it in the list at most once, whether or not
            // it was there before.
            favorites.Remove(uuid);
            if (isFavorite)
            {
                favorites.Add(uuid);
            }

            CommonSettings.Instance.SaveFavoritePresets();
        }

        public void LoadFavoriteFromSettings()
        {
            // The HashSet makes each uuid lookup in the loop constant-time.
            var favorites = new HashSet<string>(CommonSettings.Instance.FavoritePresets);
            lock (_lock)
            {
                foreach (var preset in _presets.Values)
                {
                    // A preset without a uuid is never marked favourite.
                    preset.IsFavorite = preset.Uuid != null && favorites.Contains(preset.Uuid);
                }
            }
        }

        /// <summary>
        /// By uuid, as the looks handed out are copies of the stored ones.
        /// </summary>
        public void RemovePreset(IFiltersGroupDTO preset)
        {
            lock (_lock)
            {
                // Keys are collected into a list first, because removing from a dictionary while
                // enumerating it throws. Every preset sharing the uuid is removed.
                foreach (var key in _presets.Where(x => x.Value.Uuid == preset.Uuid).Select(x => x.Key).ToList())
                {
                    _presets.Remove(key);
                }
            }
        }

        public void RemovePresetsByGroup(int idGroup)
        {
            lock (_lock)
            {
                foreach (var key in _presets.Where(x => x.Value.IdGroup == idGroup).Select(x => x.Key).ToList())
                {
                    _presets.Remove(key);
                }
            }
        }
    }
}
