/*
 * Progress and cancellation surface shaped like the matching BackgroundWorker members.
 */
namespace MELDADEX.APP.BO
{
    public interface IActionWorker
    {
        void ReportProgress(int percentProgress);
        void ReportProgress(int percentProgress, object userState);

        bool CancellationPending { get; }
    }
}
