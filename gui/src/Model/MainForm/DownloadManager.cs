/*
 * Holds the parser of one parsing attempt; DownloadCommand raises ParsingFinished with it as the
 * sender, so the window reads the found video from LibParser.getMediaInfo().
 */
namespace gui.Model.MainForm
{
    class DownloadManager
    {
        public ParserLib.Parser LibParser { get; set; }
    }
}
