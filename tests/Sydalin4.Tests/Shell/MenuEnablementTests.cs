using System;
using System.Reflection;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Special;
using Sydalin.TopMenu.Models;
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
            StartContainerTests.BuildStartContainer();
            var tools = new ToolsMenuModel();
            Assert.True(tools.GetCanNavigateOnBrushMode());
            Assert.True(tools.GetCanNavigateOnCropMode());

            ApplicationHelper sydalin4 = ApplicationHelper.Instance;
            var express = new ApplicationHelper();
            typeof(ApplicationHelper).GetProperty(nameof(ApplicationHelper.AppInfo)).SetValue(express, new ApplicationInfo(ApplicationInfo.AppNameSydalinExpress,
                ApplicationInfo.AppNameSydalinExpress, ApplicationIDEnum.Sydalin4, ApplicationTypeEnum.Express, BundleIdEnum.Sydalin4, new Version(4, 0, 0, 1), 5));
            PropertyInfo instance = typeof(ApplicationHelper).GetProperty(nameof(ApplicationHelper.Instance));
            instance.SetValue(null, express);
            try
            {
                Assert.False(tools.GetCanNavigateOnBrushMode());
                Assert.False(tools.GetCanNavigateOnEraseMode());
                Assert.True(tools.GetCanNavigateOnCropMode());
            }
            finally
            {
                instance.SetValue(null, sydalin4);
            }
        }
    }
}
