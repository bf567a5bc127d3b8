using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Linq;
using Common.Core.Interfaces.Filters;
using Common.ExportDialog.Helpers;
using Common.ExportDialog.ViewModels;
using Common.Filters.Helpers;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.OverwriteDialog.Enums;
using Prism.Events;
using Sydalin4.RightPanel.Factories;
using Sydalin4.RightPanel.Filters;
using Sydalin4.RightPanel.ViewModels.Tabs;
using Sydalin4.Tests.Core;
using Unity;
using Xunit;

namespace Sydalin4.Tests.Filters
{
    public class FiltersRulesTests
    {
        /// <summary>
        /// The curve reaches its last knot also when that knot sits on the last sample but one,
        /// and a single knot gives a flat curve.
        /// </summary>
        [Fact]
        public void TheSplineCurveHoldsItsEndKnotsAndASingleKnotIsFlat()
        {
            var curve = SplineHelper.CreateSplineCurve(new List<Point> { new Point(0, 0), new Point(9, 9) }, 10);
            Assert.Equal(0.9, curve[9], 6);
            Assert.Equal(0.9, curve[10], 6);
            Assert.Equal(0.5, curve[5], 6);

            var flat = SplineHelper.CreateSplineCurve(new List<Point> { new Point(5, 4) }, 10);
            Assert.All(flat, value => Assert.Equal(0.4, value, 6));
        }

        /// <summary>
        /// An export size over the cap is brought down along both edges, keeping the proportions.
        /// </summary>
        [Fact]
        public void AResizePastTheCapKeepsTheProportions()
        {
            var wide = new ResizeParametersViewModel(4000, 2000) { Height = 10000 };
            Assert.Equal(15000, wide.Width);
            Assert.Equal(7500, wide.Height);
            Assert.True(wide.CanExport());

            var tall = new ResizeParametersViewModel(2000, 4000) { Width = 10000 };
            Assert.Equal(7500, tall.Width);
            Assert.Equal(15000, tall.Height);

            var small = new ResizeParametersViewModel(4000, 3000) { Height = 1500 };
            Assert.Equal(2000, small.Width);
        }

        /// <summary>
        /// The Develop page's filter tabs, as the program's factory makes them (resolved from the
        /// start's container, as the main content does): after Essentials come Creative, Portrait
        /// and Pro; each tab makes its filters, each with its sliders, from the catalogue the
        /// program ships; and the modified tab finds the layer's legacy filters under its own key.
        /// </summary>
        [Fact]
        public void EveryTabHasItsFiltersAndTheModifiedTabFindsTheLayersLegacyFilters()
        {
            var core = new CoreDocument();
            FilterCatalog.AddFiltersService(core);
            var document = core.Document;
            // The panel lives as long as the program: it listens on events and binds commands of
            // its own here, so that it does not act on later tests' documents.
            var events = EventContainer.EventInstance.EventAggregator;
            var commands = CommandMediatorContainer.Instance.GetMediator<object>();
            EventContainer.SetEventAggregator(new EventAggregator());
            var start = Shell.StartContainerTests.BuildStartContainer();
            List<FilterGroupType> tabs;
            try
            {
                start.Resolve<IFiltersInfo>().Load();
                tabs = start.Resolve<FiltersTabsFactory>().CrateTabButtons().Select(x => x.GetTab()).OfType<FiltersTabViewModel>().Select(x => x.Type).ToList();
            }
            finally
            {
                EventContainer.SetEventAggregator(events);
                CommandMediatorContainer.Instance.RegisterMediatorContainer(commands);
            }
            Assert.Equal(new List<FilterGroupType> { FilterGroupType.Canvas, FilterGroupType.Essentials, FilterGroupType.Creative, FilterGroupType.Portrait,
                FilterGroupType.Pro, FilterGroupType.Deprecated }, tabs);
            var provider = start.Resolve<IFiltersIdentifiersProvider>();
            var tabsFactory = start.Resolve<IFiltersDTOFactory>();
            foreach (var tab in tabs)
            {
                var filters = tabsFactory.CreateFilters(tab, document.CurrentLayer);
                Assert.NotEmpty(filters);
                Assert.Equal(provider.GetFilterIdentifiers(tab), filters.Select(x => x.FilterType));
                Assert.All(filters, filter => Assert.NotEmpty(filter.Effects));
            }

            document.FiltersService.AddFilter(document, FilterType.Exposure, "Exposure");
            document.FiltersService.AddFilter(document, FilterType.Vignette, "Vignette");

            var legacy = new ModifiedFiltersDTOFactory(provider, core.Container.Resolve<IFiltersInfo>())
                .CreateFilters(FilterGroupType.Deprecated, document.CurrentLayer);

            Assert.Equal(FilterType.Vignette, legacy.Single().FilterType);
        }

        /// <summary>
        /// An export path: a missing folder is made; an existing file is overwritten, kept beside
        /// or skipped as the user's standing answer says; an empty path or a bare file name is
        /// skipped.
        /// </summary>
        [Fact]
        public void TheExportPathFollowsTheOverwriteAnswer()
        {
            CoreDocument.InitAppStorages();
            var folder = Path.Combine(TestEnvironment.AppDataFolder, "export-paths");
            var path = Path.Combine(folder, "photo.jpg");

            Assert.True(new ExportPathValidator(FileOverwriteEnum.Ask).ValidateExportPath(path, out var created));
            Assert.Equal(path, created);
            Assert.True(Directory.Exists(folder));
            File.WriteAllText(path, string.Empty);

            Assert.True(new ExportPathValidator(FileOverwriteEnum.AlwaysOverwrite).ValidateExportPath(path, out var overwritten));
            Assert.Equal(path, overwritten);
            Assert.True(new ExportPathValidator(FileOverwriteEnum.KeepBothAlways).ValidateExportPath(path, out var beside));
            Assert.NotEqual(path, beside);
            Assert.Equal(folder, Path.GetDirectoryName(beside));
            Assert.False(File.Exists(beside));
            Assert.False(new ExportPathValidator(FileOverwriteEnum.SkipAll).ValidateExportPath(path, out var skipped));
            Assert.Null(skipped);
            Assert.False(new ExportPathValidator(FileOverwriteEnum.Ask).ValidateExportPath(string.Empty, out _));
            Assert.False(new ExportPathValidator(FileOverwriteEnum.Ask).ValidateExportPath("photo.jpg", out _));
        }
    }
}
