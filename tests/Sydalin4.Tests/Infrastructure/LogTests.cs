/*
 * Checks that once LogSettings.Initialize has run, Log.Info text reaches common.log under local
 * application data.
 */
using System;
using System.IO;
using Common.Infrastructure.Logics.Loggers;
using Xunit;

namespace Sydalin4.Tests.Infrastructure
{
    public class LogTests
    {
        [Fact]
        public void AfterInitializeMessagesGoToTheLogFile()
        {
            LogSettings.Initialize();
            // The GUID makes the message unique, so text left from earlier runs cannot pass the
            // check.
            var message = "log test " + Guid.NewGuid();

            Log.Info(message);

            var logFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                "Sydalin4", "Logs", "common.log");
            Assert.Contains(message, File.ReadAllText(logFile));
            Assert.Equal(2, LogSettings.CountDocumentCopiesForPresets);
        }
    }
}
