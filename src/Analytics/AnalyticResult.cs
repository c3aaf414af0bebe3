/*
 * Outcome codes for analytics calls; Successful is the zero default.
 */
namespace Bellanor.Core.Analytics
{
    public enum AnalyticResult
    {
        Successful,
        NoConnection,
        NotInitialized,
        BadRequest,
        RequestOverflow,
        NotSupported,
        Unknown,
        Skipped,
    }
}
