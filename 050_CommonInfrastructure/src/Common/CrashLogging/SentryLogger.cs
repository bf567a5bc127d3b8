/*
 * Static wrapper over the Sentry SDK. Initialize starts it with a DSN and keeps the returned
 * handle for Dispose. Configure and SetUserName set tags and the user on the shared scope, and
 * CaptureUnhandledException sends an exception along with tags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Infrastructure.Common.Extensions;
using Common.MVVM.Extensions;
using Sentry;
using Sentry.Protocol;

namespace Common.Infrastructure.Common.CrashLogging
{
    public static class SentryLogger
    {
        private const string ErrorType = "error_type";

        private static IDisposable _sentry;

        public static void Initialize(string dsn)
        {
            // The returned handle is what Dispose releases; Dispose does nothing if Initialize was
            // never called.
            _sentry = SentrySdk.Init(dsn);
        }

        public static void Configure(string culture = "", string production = "")
        {
            SentrySdk.ConfigureScope(
                scope =>
                {
                    // Null or empty arguments leave any earlier tag untouched, so Configure can
                    // update just one of the two.
                    if (!string.IsNullOrEmpty(culture))
                        scope.SetTag(CrashType.CultureScope.GetDescription(), culture);

                    if (!string.IsNullOrEmpty(production))
                        scope.SetTag(CrashType.ProductionScope.GetDescription(), production);
                });
        }

        public static void SetUserName(string userName)
        {
            SentrySdk.ConfigureScope(scope => { scope.User = new User {Username = userName}; });
        }

        public static void Dispose()
        {
            _sentry?.Dispose();
        }

        public static void CaptureUnhandledException(Exception exception, params ExceptionTag[] tags)
        {
            // Null tags are dropped before extras are built, since ToKeyValuePair would be called
            // on each.
            Capture(AsExceptionEvent(exception), CrashType.ErrorTypeUnhandled,
                tags.Where(x => x != null).ToList());
        }

        private static void Capture(Action capturingAction, CrashType errorType, List<ExceptionTag> extraTags)
        {
            // WithScope limits the extras and the error_type tag to this one event. The capture is
            // passed in as an action so that it runs inside that scope, not before it.
            SentrySdk.WithScope(scope =>
                {
                    if (extraTags.HasItems())
                        scope.SetExtras(extraTags.Select(x => x.ToKeyValuePair()));

                    var error = errorType.GetDescription();

                    scope.SetTag(ErrorType, error);

                    capturingAction();
                }
            );
        }

        private static Action AsExceptionEvent(Exception exception)
        {
            return () => { SentrySdk.CaptureException(exception); };
        }
    }
}
