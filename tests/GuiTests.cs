/*
 * Tests the GUI-side pieces that need no main window. DownloadCommand tests parse pages served by
 * a Site and check the media info or the error message. AccountManager tests write a real subkey
 * under the current user's registry and check what FillGlobalSettings puts into the static
 * SettingsContainer. Control tests check how list cells format and cut their text, how
 * MultiPictureLabel lays out its pictures and label, and how ImageCombo draws its items. Parsing
 * runs asynchronously, so Parse waits on the ParsingFinished event and hands back its sender and
 * arguments.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using CommonLib;
using gui.Controls;
using gui.Model;
using gui.Model.MainForm;
using gui.Model.Views.ListView;
using gui.Model.Views.ListView.TextItems;
using Microsoft.Win32;
using Xunit;

namespace tests
{
    public class DownloadCommandTests : IDisposable
    {
        private readonly Site _site = new Site();

        public void Dispose() { _site.Dispose(); }

        /// <summary>
        /// Only the link, login and password are passed in; the command's other arguments are null.
        /// The handler stores the result before setting the event, so it is in place once WaitOne
        /// returns, and the test fails if nothing arrives within 20 s.
        /// </summary>
        private Tuple<object, ParsingEventArgs> Parse(string url, string login = null, string password = null)
        {
            Tuple<object, ParsingEventArgs> result = null;
            ManualResetEvent done = new ManualResetEvent(false);
            DownloadCommand command = new DownloadCommand(url, null, null, null, login, password);
            command.ParsingFinished += (s, e) => { result = Tuple.Create(s, (ParsingEventArgs)e); done.Set(); };
            command.execute();
            Assert.True(done.WaitOne(20000));
            return result;
        }

        /// <summary>
        /// The page gives a relative og:video link and an absolute og:video:url link. It puts the
        /// second one's attributes in reversed order with single quotes, and escapes the title with
        /// &amp;amp;.
        /// </summary>
        private void AddVideoPage()
        {
            _site.AddFile("low.mp4", 1000);
            _site.AddFile("high.mp4", 3000);
            _site.AddPage("video.html", "<html><head><meta property=\"og:title\" content=\"Sample &amp; video\" />" +
                "<meta property=\"video:duration\" content=\"125\"><meta property=\"og:video\" content=\"low.mp4\">" +
                "<meta content='" + _site.Url("high.mp4") + "' property='og:video:url'></head></html>");
        }

        [Fact]
        public void PageWithTwoQualitiesGivesTheVideo()
        {
            AddVideoPage();
            Tuple<object, ParsingEventArgs> result = Parse(_site.Url("video.html"));

            // On success the event's sender is the DownloadManager whose parser holds the media
            // info.
            MediaInfo info = ((DownloadManager)result.Item1).LibParser.getMediaInfo();
            // An empty message means success; the failure tests below expect text here.
            Assert.Equal("", result.Item2.Message);
            Assert.Equal("Sample & video", info.Title);
            Assert.Equal(125, info.Duration);
            // The relative "low.mp4" is resolved against the page's URL, and both qualities keep
            // the page's order.
            Assert.Equal(new[] { _site.Url("low.mp4"), _site.Url("high.mp4") }, info.QualityInfos.Select(q => q.MediaUrl));
            // Each quality's FileSize matches the length of the file the Site serves, 1000 and
            // 3000 bytes.
            Assert.Equal(new[] { 1000, 3000 }, info.QualityInfos.Select(q => q.FileSize));
        }

        [Fact]
        public void PageWithoutVideoGivesVideoNotFound()
        {
            _site.AddPage("text.html", "<html><head><meta property=\"og:title\" content=\"Text\"></head></html>");
            Tuple<object, ParsingEventArgs> result = Parse(_site.Url("text.html"));
            // When parsing fails the sender is null and only the message carries the outcome.
            Assert.Null(result.Item1);
            Assert.Equal("Video not found", result.Item2.Message);
        }

        [Fact]
        public void EmptyLinkGivesInsertedLinkError()
        {
            Assert.Equal("Inserted link error", Parse("").Item2.Message);
        }

        [Fact]
        public void PageBehindTheSiteLoginOpensOnlyWithTheRightLogin()
        {
            AddVideoPage();
            // The stub serves the page only with this login.
            _site.Stub.SiteLogin = "user:secret";
            Assert.IsType<DownloadManager>(Parse(_site.Url("video.html"), "user", "secret").Item1);
            // A wrong login gives the same message as an empty link.
            Assert.Equal("Inserted link error", Parse(_site.Url("video.html"), "user", "wrong").Item2.Message);
        }
    }

    public class AccountManagerTests : IDisposable
    {
        /// <summary>
        /// CreateSubKey opens the key, or creates it if it is missing; Dispose closes it and
        /// deletes the whole tree.
        /// </summary>
        private readonly RegistryKey _accounts = Registry.CurrentUser.CreateSubKey(Common.REGISTRY_PATH_ACCOUNTS);

        /// <summary>
        /// The static settings are cleared first so a value left by other code cannot satisfy or
        /// spoil the asserts.
        /// </summary>
        public AccountManagerTests()
        {
            SettingsContainer.Login = null;
            SettingsContainer.Password = null;
        }

        public void Dispose()
        {
            _accounts.Close();
            Registry.CurrentUser.DeleteSubKeyTree(Common.REGISTRY_PATH_ACCOUNTS);
            SettingsContainer.Login = null;
            SettingsContainer.Password = null;
        }

        [Fact]
        public void CheckedSlotWithPasswordIsLoaded()
        {
            // Numbered values hold account names, "Checked" holds the chosen slot number, and each
            // account name holds its password; slot 2 is chosen here, so its name and password are
            // the ones expected.
            _accounts.SetValue("1", "NotUsed");
            _accounts.SetValue("2", "alice");
            _accounts.SetValue("3", "bob");
            _accounts.SetValue("Checked", "2");
            _accounts.SetValue("alice", "secret");
            _accounts.SetValue("bob", "other");
            AccountManager.FillGlobalSettings();
            Assert.Equal("alice", SettingsContainer.Login);
            Assert.Equal("secret", SettingsContainer.Password);
        }

        [Fact]
        public void CheckedSlotWithoutPasswordLoadsNothing()
        {
            // The checked slot names an account that has no password value, so both settings are
            // expected to stay null.
            _accounts.SetValue("1", "bob");
            _accounts.SetValue("Checked", "1");
            AccountManager.FillGlobalSettings();
            Assert.Null(SettingsContainer.Login);
            Assert.Null(SettingsContainer.Password);
        }
    }

    public class ControlTests
    {
        private readonly Font _font = new Font(FontFamily.GenericSansSerif, 8.25f);

        [Fact]
        public void CellsShowDurationAndSizeCutToTheColumn()
        {
            // 3725 s is 1 h 2 min 5 s, shown as "01:02:05".
            Assert.Equal("01:02:05", new SubItemText(new DurationTextItem(200, _font) { Text = "3725" }).Text);
            // 1572864 bytes is 1.5 × 1048576; string.Format makes the expected text use the
            // current culture's decimal separator.
            Assert.Equal(string.Format("{0}", 1.5), new SubItemText(new SizeTextItem(200, _font) { Text = "1572864" }).Text);

            // Cut to less than the column, the last three characters left turn into "...".
            string cut = new SubItemText(new DurationTextItem(50, _font) { Text = "3725" }).Text;
            Assert.EndsWith("...", cut);
            // The text left before "..." must be the start of "01:02".
            Assert.StartsWith(cut.Substring(0, cut.Length - 3), "01:02");
            // With a zero-width column only the "..." is left.
            Assert.Equal("...", new SubItemText(new DurationTextItem(0, _font) { Text = "3725" }).Text);
        }

        [Fact]
        public void MultiPictureLabelLaysOutWithAndWithoutBottomImage()
        {
            MultiPictureLabel plain = new MultiPictureLabel(40, null, new Bitmap(16, 16), "Ready");
            Control label = plain.Controls[0];
            // With no bottom image the width is the 16-pixel picture plus the text width plus 25,
            // and the height is the 40 passed in.
            Assert.Equal(new Size(16 + TextRenderer.MeasureText("Ready", label.Font).Width + 25, 40), plain.Size);
            // Controls[1] is the small picture: x is 5, and y is (40 − 16) / 2 = 12.
            Assert.Equal(new Point(5, 12), plain.Controls[1].Location);
            // Controls[0] is the label: x is 5 + 16 + 5 = 26, and it is centred in the full
            // height.
            Assert.Equal(new Point(26, (40 - label.Height) / 2), label.Location);

            MultiPictureLabel framed = new MultiPictureLabel(40, new Bitmap(200, 30), new Bitmap(16, 16), "Ready");
            // A bottom image sets the width to its own 200 pixels.
            Assert.Equal(new Size(200, 40), framed.Size);
            // The bottom picture is centred in the height: (40 − 30) / 2 = 5.
            Assert.Equal(new Point(0, 5), framed.Controls[2].Location);
            Assert.Equal(new Point(5, 12), framed.Controls[1].Location);
            // The label is centred in the bottom image, so its y is offset by that image's top of
            // 5.
            Assert.Equal(new Point(26, 5 + (30 - framed.Controls[0].Height) / 2), framed.Controls[0].Location);

            // A wider top image moves the label; no bottom image clears the bottom picture.
            framed.TopImage = new Bitmap(32, 16);
            // A 32-pixel-wide top image moves the label to 5 + 32 + 5 = 42.
            Assert.Equal(42, framed.Controls[0].Left);
            framed.BottomImage = null;
            Assert.Null(((PictureBox)framed.Controls[2]).Image);
        }

        /// <summary>
        /// Exposes the combo's protected OnDrawItem by drawing one item into a fresh 100 × 20
        /// bitmap.
        /// </summary>
        private class DrawnCombo : ImageCombo.ImageCombo
        {
            public DrawnCombo() : base(Color.White, Color.Blue) { }

            public Bitmap Draw(int index)
            {
                Bitmap bitmap = new Bitmap(100, 20);
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    OnDrawItem(new DrawItemEventArgs(graphics, Font, new Rectangle(0, 0, 100, 20), index, DrawItemState.None));
                }
                return bitmap;
            }
        }

        /// <summary>
        /// Scans every pixel and returns true on the first one that passes the test.
        /// </summary>
        private static bool Has(Bitmap bitmap, Func<Color, bool> test)
        {
            for (int x = 0; x < bitmap.Width; x++)
                for (int y = 0; y < bitmap.Height; y++)
                    if (test(bitmap.GetPixel(x, y))) return true;
            return false;
        }

        [Fact]
        public void ImageComboDrawsItemsInTheirOwnOrTheComboColour()
        {
            DrawnCombo combo = new DrawnCombo();
            combo.Items.Add(new ImageCombo.ImageComboItem("Red") { ForeColor = Color.Red, Mark = true });
            combo.Items.Add(new ImageCombo.ImageComboItem("Plain"));
            Func<Color, bool> red = c => c.R > 200 && c.G < 100 && c.B < 100;
            Func<Color, bool> dark = c => c.R < 100 && c.G < 100 && c.B < 100;

            Bitmap first = combo.Draw(0), second = combo.Draw(1);
            Assert.True(Has(first, red));
            // The plain item must be drawn with dark pixels and none of the first item's red.
            Assert.True(Has(second, dark) && !Has(second, red));
            // GetItemText gives the item's own text.
            Assert.Equal("Plain", combo.GetItemText(combo.Items[1]));
        }
    }
}
