/*
 * The states of a download row, and who changed it: the user with a button, or the download
 * itself. GuiStateEventArgs carries both.
 */
namespace gui.Model
{
    enum GuiState
    {
        Downloading,
        Paused,
        Finished,
        Aborted,
        Error
    }

    enum EventSubmitter
    {
        User,
        Downloader
    }
}
