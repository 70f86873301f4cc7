/*
 * The main window, laid out in code. Find parses the link with a DownloadCommand and fills the
 * quality list; Download starts an HTTP downloader for the chosen quality into the folder and adds
 * a row to the downloads list. A timer shows each row's progress, and Pause, Resume and Abort act
 * on the chosen row. Every state change of a row reaches it as a GuiStateEventArgs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using CommonLib;
using DownloaderLib;
using GlacialComponents.Controls;
using gui.Controls;
using gui.Model.Views.ListView;
using gui.Model.Views.ListView.TextItems;
using gui.Util;
using ImageCombo;

namespace gui.Model.MainForm
{
    class MainForm : Form
    {
        #region Variables.

        private const int COLUMN_WIDTH = 90;
        private const int STATE_COLUMN = 4;
        private const int PROGRESS_COLUMN = 3;

        private TextBox _linkBox = new TextBox();
        private Button _findButton = new Button();
        private ImageCombo.ImageCombo _qualityCombo = new ImageCombo.ImageCombo(Color.White, Color.LightBlue);
        private TextBox _folderBox = new TextBox();
        private Button _downloadButton = new Button();
        private GlacialList _downloadsList = new GlacialList();
        private Button _pauseButton = new Button();
        private Button _resumeButton = new Button();
        private Button _abortButton = new Button();
        private MultiPictureLabel _status = new MultiPictureLabel(24, null, new Bitmap(16, 16), "Ready");
        private Timer _progressTimer = new Timer();

        private MediaInfo _mediaInfo;
        /// <summary>
        /// One downloader per row of the downloads list, at the row's index.
        /// </summary>
        private List<IDownloader> _downloaders = new List<IDownloader>();

        #endregion

        #region Constructor.

        public MainForm()
        {
            AccountManager.FillGlobalSettings();

            this.Text = "Video downloader";
            this.ClientSize = new Size(600, 400);
            place(this._linkBox, "linkBox", null, 10, 10, 480);
            place(this._findButton, "findButton", "Find", 500, 8, 90);
            place(this._qualityCombo, "qualityCombo", null, 10, 40, 150);
            place(this._folderBox, "folderBox", Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), 170, 40, 320);
            place(this._downloadButton, "downloadButton", "Download", 500, 38, 90);
            place(this._downloadsList, "downloadsList", null, 10, 70, 580);
            place(this._pauseButton, "pauseButton", "Pause", 10, 340, 90);
            place(this._resumeButton, "resumeButton", "Resume", 110, 340, 90);
            place(this._abortButton, "abortButton", "Abort", 210, 340, 90);
            place(this._status, "status", null, 10, 370, 580);

            this._qualityCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            this._downloadsList.Height = 260;
            foreach (string column in new[] { "Title", "Duration", "Size, MB", "Progress", "State" })
            {
                this._downloadsList.Columns.Add(column, COLUMN_WIDTH);
            }

            this._findButton.Click += find;
            this._downloadButton.Click += download;
            this._pauseButton.Click += delegate { userChange(GuiState.Paused); };
            this._resumeButton.Click += delegate { userChange(GuiState.Downloading); };
            this._abortButton.Click += delegate { userChange(GuiState.Aborted); };

            this._progressTimer.Interval = 500;
            this._progressTimer.Tick += showProgress;
            this._progressTimer.Start();
        }

        private void place(Control control, string name, string text, int x, int y, int width)
        {
            control.Name = name;
            if (text != null) control.Text = text;
            control.Location = new Point(x, y);
            control.Width = width;
            this.Controls.Add(control);
        }

        #endregion

        #region Find.

        private void find(object sender, EventArgs e)
        {
            DownloadCommand command = new DownloadCommand(this._linkBox.Text, SettingsContainer.ProxyUrl,
                SettingsContainer.ProxyLogin, SettingsContainer.ProxyPassword, SettingsContainer.Login, SettingsContainer.Password);
            // ParsingFinished comes on a worker thread.
            command.ParsingFinished += (s, args) => this.BeginInvoke(new EventHandler(parsingFinished), s, args);
            command.execute();
        }

        private void parsingFinished(object sender, EventArgs e)
        {
            DownloadManager manager = sender as DownloadManager;
            if (manager == null)
            {
                this._status.LabelText = ((ParsingEventArgs)e).Message;
                return;
            }

            this._mediaInfo = manager.LibParser.getMediaInfo();
            this._qualityCombo.Items.Clear();
            foreach (QualityInfo quality in this._mediaInfo.QualityInfos)
            {
                this._qualityCombo.Items.Add(new ImageComboItem(Converter.convertToMBytes(quality.FileSize) + " MB"));
            }
            this._qualityCombo.SelectedIndex = 0;
            this._status.LabelText = this._mediaInfo.Title;
        }

        #endregion

        #region Download.

        private void download(object sender, EventArgs e)
        {
            if (this._mediaInfo == null || this._qualityCombo.SelectedIndex < 0) return;

            QualityInfo quality = this._mediaInfo.QualityInfos[this._qualityCombo.SelectedIndex];
            quality.OutputPath = Path.Combine(this._folderBox.Text, Path.GetFileName(new Uri(quality.MediaUrl).LocalPath));

            HTTPDownloader downloader = (HTTPDownloader)DownloaderFactory.createDownloader(DownloaderType.HTTP);
            int id = this._downloaders.Count;
            // DownloadFinishedEventHandler comes on a worker thread.
            downloader.DownloadFinishedEventHandler += (s, args) => this.BeginInvoke(new EventHandler<GuiStateEventArgs>(stateChanged), this,
                new GuiStateEventArgs { State = GuiState.Finished, Id = id, EventSubmitter = EventSubmitter.Downloader });
            downloader.setQualityInfo(quality);
            if (!String.IsNullOrEmpty(SettingsContainer.ProxyUrl))
            {
                downloader.setProxyInfo(new ProxyInfo { ProxyUrl = SettingsContainer.ProxyUrl,
                    ProxyLogin = SettingsContainer.ProxyLogin, ProxyPassword = SettingsContainer.ProxyPassword });
            }
            downloader.download();
            if (downloader.getError() != Error.Success)
            {
                this._status.LabelText = downloader.getError().ToString();
                return;
            }

            Font font = this._downloadsList.Font;
            this._downloaders.Add(downloader);
            this._downloadsList.Items.Add(new ListViewItem(new ListViewItem.ListViewSubItem[] {
                new GLSubItem { Text = this._mediaInfo.Title },
                new SubItemText(new DurationTextItem(COLUMN_WIDTH, font) { Text = this._mediaInfo.Duration.ToString() }),
                new SubItemText(new SizeTextItem(COLUMN_WIDTH, font) { Text = quality.FileSize.ToString() }),
                new GLSubItem { Text = "0%" },
                new GLSubItem { Text = GuiState.Downloading.ToString() } }, -1));
        }

        #endregion

        #region Rows.

        private void userChange(GuiState state)
        {
            if (this._downloadsList.SelectedIndices.Count == 0) return;

            int id = this._downloadsList.SelectedIndices[0];
            // A finished or aborted download is over: its row keeps its state.
            string shown = this._downloadsList.Items[id].SubItems[STATE_COLUMN].Text;
            if (shown == GuiState.Finished.ToString() || shown == GuiState.Aborted.ToString()) return;

            switch (state)
            {
                case GuiState.Paused: this._downloaders[id].suspend(); break;
                case GuiState.Downloading: this._downloaders[id].resume(); break;
                case GuiState.Aborted: this._downloaders[id].abort(); break;
            }
            stateChanged(this, new GuiStateEventArgs { State = state, Id = id, EventSubmitter = EventSubmitter.User });
        }

        private void stateChanged(object sender, GuiStateEventArgs e)
        {
            this._downloadsList.Items[e.Id].SubItems[STATE_COLUMN].Text = e.State.ToString();
        }

        private void showProgress(object sender, EventArgs e)
        {
            for (int i = 0; i < this._downloaders.Count; i++)
            {
                Error error = this._downloaders[i].getError();
                int progress = this._downloaders[i].getProgress();
                // The progress is -1 once the file is whole.
                this._downloadsList.Items[i].SubItems[PROGRESS_COLUMN].Text =
                    error != Error.Success ? error.ToString() : (progress < 0 ? 100 : progress) + "%";
            }
        }

        #endregion
    }
}
