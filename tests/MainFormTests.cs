/*
 * Drives MainForm the way a user would. It enters a link, clicks find and waits for a quality to
 * be chosen, then sets a folder and clicks download. It waits for the list row to read "Finished"
 * and checks the saved bytes, then checks that pausing a finished row leaves it "Finished".
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using gui.Model.MainForm;
using Xunit;

namespace tests
{
    public class MainFormTests : IDisposable
    {
        private readonly Site _site = new Site();

        public void Dispose() { _site.Dispose(); }

        /// <summary>
        /// Tries up to 400 times with 25 ms sleeps, about 10 s, and pumps the message queue each
        /// time so the form's events and updates run on this thread; the final assert fails the
        /// test if the condition never held.
        /// </summary>
        private static void WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 400 && !condition(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(25);
            }
            Assert.True(condition());
        }

        [Fact]
        public void FindThenDownloadWritesTheFileAndFinishesTheRow()
        {
            byte[] data = _site.AddFile("clip.mp4", 300000);
            _site.AddPage("clip.html", "<meta property=\"og:title\" content=\"Clip\"><meta property=\"og:video\" content=\"clip.mp4\">");
            using (MainForm form = new MainForm())
            {
                form.Show();
                // Searches all nested controls by name and takes the first match.
                Func<string, Control> control = name => form.Controls.Find(name, true)[0];

                control("linkBox").Text = _site.Url("clip.html");
                ((Button)control("findButton")).PerformClick();
                WaitFor(() => ((ComboBox)control("qualityCombo")).SelectedIndex == 0);

                // Downloads into the Site's temp folder, outside the served "site" folder, where
                // the saved file is expected under the media's file name.
                control("folderBox").Text = _site.Dir;
                ((Button)control("downloadButton")).PerformClick();
                ListView list = (ListView)control("downloadsList");
                // Sub-item 4 is the column that shows the download's status.
                WaitFor(() => list.Items.Count == 1 && list.Items[0].SubItems[4].Text == "Finished");
                Assert.Equal(data, File.ReadAllBytes(Path.Combine(_site.Dir, "clip.mp4")));

                list.Items[0].Selected = true;
                ((Button)control("pauseButton")).PerformClick();
                Assert.Equal("Finished", list.Items[0].SubItems[4].Text);
            }
        }
    }
}
