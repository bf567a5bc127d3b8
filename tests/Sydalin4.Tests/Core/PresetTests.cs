/*
 * Tests the presets storage and serializer taken from a test document's container. A look is
 * saved, read back and copied. A pack with one good and one unreadable look is imported, and its
 * folder survives a delete while a file in it is locked. A look whose two filters point at the
 * same texture is serialized with that texture recorded once. Each look starts as a clone of the
 * current layer's filter group, then gets its own name, Uuid and group.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Common.Core.DataModels;
using Common.Core.DTO;
using Common.Core.Enums;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Interfaces.Presets;
using Common.Infrastructure.Enums;
using PListNet;
using PListNet.Nodes;
using Unity;
using Xunit;

namespace Sydalin4.Tests.Core
{
    public class PresetTests
    {
        [Fact]
        public void LookIsSavedAndReadBackWithItsFilters()
        {
            var core = new CoreDocument();
            var document = core.Document;
            core.LayersManager.AddFilter(document, document.CurrentLayer.ID, FilterType.BrightnessContrast);
            var storage = core.Container.Resolve<IPresetsStorage>();

            // The name holds braces, which the save path and the read-back name both have to
            // handle.
            var saved = storage.AddNewPreset("Warm {evening}", document.CurrentLayer.FiltersGroup.Clone(), 0.8);

            Assert.NotNull(saved);
            Assert.True(File.Exists(saved.PresetFilePath));
            var read = storage.GetPresetFromFile(saved.PresetFilePath, saved.Name, 2);
            Assert.Equal(saved.Uuid, read.Uuid);
            Assert.Equal(FilterType.BrightnessContrast, read.Filters.Single().FilterType);
            // Blend modes are compared by their text rather than by reference.
            Assert.Equal(saved.Filters.Single().BlendMode.ToString(), read.Filters.Single().BlendMode.ToString());

            // A look that is open for reading elsewhere is copied, as only reading it is needed.
            var copy = Path.Combine(core.Folder, "copy.lmp");
            // FileShare.Read admits other readers but no writers, so CopyPreset succeeds only if
            // it opens the source for reading alone.
            using (File.Open(saved.PresetFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                storage.CopyPreset(saved, copy);
            }
            Assert.True(File.Exists(copy));
            // The copy reads back with a Uuid different from the source's.
            Assert.NotEqual(saved.Uuid, storage.GetPresetFromFile(copy, saved.Name, 2).Uuid);
        }

        [Fact]
        public void PackWithOneBadLookKeepsItsGroupAndAFolderInUseIsNotDeleted()
        {
            var core = new CoreDocument();
            var storage = core.Container.Resolve<IPresetsStorage>();
            var look = core.Document.CurrentLayer.FiltersGroup.Clone();
            look.Name = "Good";
            look.Uuid = "6f1c";
            look.GroupIdentifier = "Pack";
            var pack = Path.Combine(core.Folder, "pack.mplumpack");
            using (var zip = ZipFile.Open(pack, ZipArchiveMode.Create))
            {
                // Files at the top load before composite folders: a good look, then a bad one.
                using (var stream = zip.CreateEntry("good.lmp").Open())
                {
                    PList.Save(core.Container.Resolve<IPresetSerializer>().Serialize(look, 1, core.Folder).Preset, stream, PListFormat.Xml);
                }
                // The entry path makes bad.lmp a folder holding preset.lmp, whose text is no valid
                // plist, so that look fails to load.
                using (var writer = new StreamWriter(zip.CreateEntry("bad.lmp/preset.lmp").Open()))
                {
                    writer.Write("not a look");
                }
            }

            var result = storage.AddNewGroup(pack);

            // One look loading and one failing gives the partial result, and the group keeps the
            // good look.
            Assert.Equal(AddPresetsResultEnum.SomeOfPresetsAdded, result.AddPresetsResult);
            Assert.Single(storage.GetPresetsGroup(result.GroupID));
            var group = storage.GetGroups().Single(x => x.Id == result.GroupID);
            // Files of the top folder are listed before those of its subfolders, so the file in
            // use is not the last one looked at.
            using (File.Open(Path.Combine(group.PathToPresetsGroup, "good.lmp"), FileMode.Open, FileAccess.Read, FileShare.None))
            {
                // good.lmp is opened with FileShare.None, so deleting it fails and the group
                // folder has to stay in place.
                storage.DeleteGroup(group);
            }
            Assert.True(Directory.Exists(group.PathToPresetsGroup));
        }

        /// <summary>
        /// A look whose two filters use the same texture file is saved, the file recorded once.
        /// </summary>
        [Fact]
        public void LookWithTwoFiltersOnTheSameTextureFileIsSaved()
        {
            var core = new CoreDocument();
            var texture = CoreDocument.WriteImage(Path.Combine(core.Folder, "texture.png"), 8, 8);
            var look = core.Document.CurrentLayer.FiltersGroup.Clone();
            look.Name = "Textured";
            look.Uuid = "7a2d";
            look.GroupIdentifier = "User";
            // Each call builds a new filter, so the look holds two distinct filters that name the
            // same texture file through NamedString data.
            IFilterDTO Overlay() => new FilterDTO(FilterType.BrightnessContrast, "Overlay", "Overlay", 0, new List<EffectsGroup>())
            {
                Effects = new List<IEffectDTO>
                {
                    new EffectDTO { EffectName = "MIPLTextureOverlayEffect", ParamName = "Texture", OptionalDataType = OptionalDataTypes.NamedString, OptionalData = texture },
                },
            };
            look.SetFilters(new List<IFilterDTO> { Overlay(), Overlay() });

            var result = core.Container.Resolve<IPresetSerializer>().Serialize(look, 1, core.Folder);

            // CachedResources has one entry for the shared file, not one per filter.
            Assert.Single((DictionaryNode)result.Preset["CachedResources"]);
        }
    }
}
