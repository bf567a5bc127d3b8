/*
 * Two checks on the top menu's models. The first reads the tool checks under the normal edition,
 * then swaps the process-wide ApplicationHelper.Instance by reflection for a helper whose AppInfo
 * says Express, reads the same checks again, and puts the saved instance back in a finally block.
 * The second builds the edit and filters models over the start container, publishes a gallery
 * navigation with the test thread set as the event's context, and expects undo, redo, reset-all
 * and create-preset all to answer false.
 */
using System;
using System.Reflection;
using System.Threading;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Special;
using Sydalin.Core.Containers;
using Sydalin.TopMenu.Models;
using Unity;
using Xunit;

namespace Sydalin4.Tests.Shell
{
    public class MenuEnablementTests
    {
        /// <summary>
        /// Sydalin 4 (App.GetAppInfo: ApplicationTypeEnum.Normal) offers every tool; the Express
        /// edition only the crop.
        /// </summary>
        [Fact]
        public void ToolsFollowTheEdition()
        {
            // BuildStartContainer runs TestEnvironment.EnsureInitialized, which sets the normal
            // edition's app info that these first answers rest on.
            StartContainerTests.BuildStartContainer();
            var tools = new ToolsMenuModel();
            Assert.True(tools.GetCanNavigateOnBrushMode());
            Assert.True(tools.GetCanNavigateOnCropMode());

            // Kept so the finally block can restore it; left unrestored, every later test would
            // run as Express.
            ApplicationHelper sydalin4 = ApplicationHelper.Instance;
            var express = new ApplicationHelper();
            // A fresh helper gets the Express info, so the shared instance's info is never
            // changed.
            typeof(ApplicationHelper).GetProperty(nameof(ApplicationHelper.AppInfo)).SetValue(express, new ApplicationInfo(ApplicationInfo.AppNameSydalinExpress,
                ApplicationInfo.AppNameSydalinExpress, ApplicationIDEnum.Sydalin4, ApplicationTypeEnum.Express, BundleIdEnum.Sydalin4, new Version(4, 0, 0, 1), 5));
            PropertyInfo instance = typeof(ApplicationHelper).GetProperty(nameof(ApplicationHelper.Instance));
            instance.SetValue(null, express);
            try
            {
                // The same tools model now answers differently, so its checks read the edition on
                // each call, not once when it is made.
                Assert.False(tools.GetCanNavigateOnBrushMode());
                Assert.False(tools.GetCanNavigateOnEraseMode());
                Assert.True(tools.GetCanNavigateOnCropMode());
            }
            finally
            {
                instance.SetValue(null, sydalin4);
            }
        }

        /// <summary>
        /// In the gallery with no image opened yet, the menu's checks, asked again on the
        /// navigation, answer false instead of reading a document that is not there.
        /// </summary>
        [Fact]
        public void EditAndFiltersChecksAreOffWithNoImageOpen()
        {
            var container = StartContainerTests.BuildStartContainer().Resolve<SydalinContainer>();
            var edit = new EditMenuModel(container);
            var filters = new FiltersMenuModel(container);
            var navigation = EventContainer.EventInstance.EventAggregator.GetEvent<NavigationToModuleEvent>();
            var testContext = SynchronizationContext.Current;
            // The test's thread as the UI thread the menu's models are told on.
            SynchronizationContext.SetSynchronizationContext(navigation.SynchronizationContext);
            try
            {
                navigation.Publish(NavigationToViewEnum.Gallery);
            }
            finally
            {
                // Restored so the next test does not start on the event's context.
                SynchronizationContext.SetSynchronizationContext(testContext);
            }

            Assert.False(edit.GetCanUndoInHistory());
            Assert.False(edit.GetCanRedoInHistory());
            Assert.False(filters.GetCanResetAll());
            Assert.False(filters.GetCanCreatePreset());
        }
    }
}
