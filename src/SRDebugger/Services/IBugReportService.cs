/*
 * Bug report sending: SendBugReport takes a report and a completion callback, plus an optional
 * progress callback on a 0-to-1 scale.
 */
using System;

namespace SRDebugger.Services
{
    /// <summary>
    /// Callback for the result of the bug report service.
    /// </summary>
    /// <param name="didSucceed">If true, the bug report was successfully sent.</param>
    /// <param name="errorMessage">If didSucceed is false, this variable may be set with a failure reason, otherwise it is undefined.</param>
    public delegate void BugReportCompleteCallback(bool didSucceed, string errorMessage);

    /// <summary>
    /// Callback for the progress of the bug report service, if the upload is not instantaneous.
    /// </summary>
    /// <param name="progress">Progress on a scale of 0 - 1.</param>
    public delegate void BugReportProgressCallback(float progress);


    public interface IBugReportService
    {
        /// <summary>
        /// progressCallback defaults to null, so a two-argument call passes no progress handler.
        /// </summary>
        void SendBugReport(BugReport report, BugReportCompleteCallback completeHandler,
            BugReportProgressCallback progressCallback = null);
    }
}
