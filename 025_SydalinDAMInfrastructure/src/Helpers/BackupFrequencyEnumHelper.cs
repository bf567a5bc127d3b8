/*
 * Turns a BackupFrequencyEnum into a backup interval, a translated title and a translated
 * description.
 */
using System;
using Common.Infrastructure.Common;
using Common.Infrastructure.Common.Extensions;
using Common.Localizer.Helpers;
using Sydalin.DAM.Infrastructure.Enums;

namespace Sydalin.DAM.Infrastructure.Helpers
{
    public static class BackupFrequencyEnumHelper
    {
        public static TimeSpan GetBackupInterval(BackupFrequencyEnum backupFrequency)
        {
            int backupIntervalInMinutes;
            // Rarely gives 60 minutes, Normal 20 and Often 5, matching the descriptions on the
            // enum.
            switch (backupFrequency)
            {
                case BackupFrequencyEnum.Rarely:
                    {
                        backupIntervalInMinutes = 60;
                        break;
                    }
                case BackupFrequencyEnum.Normal:
                    {
                        backupIntervalInMinutes = 20;
                        break;
                    }
                case BackupFrequencyEnum.Often:
                    {
                        backupIntervalInMinutes = 5;
                        break;
                    }
                // OncePerSession and any undefined value give TimeSpan.Zero rather than a periodic
                // interval.
                default:
                    {
                        backupIntervalInMinutes = 0;
                        break;
                    }
            }

            return TimeSpan.FromMinutes(backupIntervalInMinutes);
        }
        public static string GetTitle(BackupFrequencyEnum backupFrequency)
        {
            // For periodic values the title is the enum name, for example Normal; for
            // OncePerSession it is fixed text. Both are passed through Translate.
            return (backupFrequency == BackupFrequencyEnum.OncePerSession
                ? "Once per session"
                : backupFrequency.ToString()).Translate();
        }

        public static string GetDescription(BackupFrequencyEnum backupFrequency)
        {
            // Unlike GetTitle, this uses the description text; for example, Often gives "Once per
            // 5m" before translation.
            return backupFrequency.GetDescription().Translate();
        }
    }
}
