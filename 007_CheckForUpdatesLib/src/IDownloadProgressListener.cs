/*
 * Defines a callback that reports download progress as a long count.
 */
namespace CheckForUpdatesLib {
    public interface IDownloadProgressListener {
        void CurrentProgressStatus(long downloaded);
    }
}
