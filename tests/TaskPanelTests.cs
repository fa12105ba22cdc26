// TaskPanelLibrary: the task panes' layout and action clicks, and the painted panels.
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TaskPanelLibrary;
using Xunit;

namespace Tests
{
    public class TaskPanelTests
    {
        [Fact]
        public void PanesShareOneWidthStackAndReportActionTags()
        {
            Ui.Run(() =>
            {
                var Panes = new CTaskPanes { Dock = DockStyle.Fill };
                CTaskPane First = Panes.AddPane("Short");
                Panes.AddOption(First, "Open", 1);
                CTaskPane Second = Panes.AddPane("A much longer pane title than the first");
                Panes.AddOption(Second, "Save", 2);
                Panes.AddOption(Second, "Close everything that is open", 3);
                int Tag = 0;
                object Sender = null;
                Panes.TakeActionEvent += (s, t) => { Sender = s; Tag = t; };
                using (Ui.Show(Panes, 600, 600))
                {
                    Assert.Equal(First.Width, Second.Width);
                    Assert.Equal(Second.DesiredWidth, Second.Width);
                    Assert.Equal(First.Left, Second.Left);
                    Assert.Equal(Panes.FirstPaneYOffset, First.Top);
                    Assert.Equal(First.Bottom + Panes.SecondPaneYOffset, Second.Top);
                    Assert.True(Second.Height > First.Height);

                    Button Save = Second.Controls.OfType<CTaskPaneAction>()
                        .Select(a => a.Controls.OfType<Button>().Single()).Single(b => b.Text == "Save");
                    Save.PerformClick();
                    Assert.Equal(2, Tag);
                    Assert.Same(Second, Sender);
                }
            });
        }

        static Bitmap Draw(Control C)
        {
            var Image = new Bitmap(C.Width, C.Height);
            using (var G = Graphics.FromImage(Image)) { G.Clear(Color.Magenta); }
            C.DrawToBitmap(Image, new Rectangle(0, 0, C.Width, C.Height));
            return Image;
        }

        static void Near(Color Want, Color Got)
        {
            Assert.True(System.Math.Abs(Want.R - Got.R) < 24 && System.Math.Abs(Want.G - Got.G) < 24 && System.Math.Abs(Want.B - Got.B) < 24,
                "wanted " + Want + ", got " + Got);
        }

        [Fact]
        public void PanelsPaintTheirColoursWhereTheyBelong()
        {
            Ui.Run(() =>
            {
                var Round = new RoundPanel { Size = new Size(200, 150), ShadowColor = Color.Red, FillColor = Color.Blue, BackColor = Color.Blue, BorderColor = Color.Lime, Radius = 0 };
                var Titled = new TitledPanel2 { Size = new Size(200, 150), TitleFromColor = Color.Red, TitleToColor = Color.Red, FillColor = Color.Blue, FillToColor = Color.Blue, Radius = 0 };
                var Help = new QuickHelpControl();
                var Form = new Form();
                Form.Controls.AddRange(new Control[] { Round, Titled, Help });
                using (Form)
                {
                    Form.Show();
                    Ui.Pump();
                    Bitmap R = Draw(Round);
                    Near(Color.Red, R.GetPixel(195, 145));      // the shadow edge, bottom right
                    Near(Color.Blue, R.GetPixel(100, 70));      // the face
                    Near(Color.Lime, R.GetPixel(1, 70));        // the border on the left
                    Near(Color.Blue, R.GetPixel(195, 5));       // the background: no shadow above its offset

                    Bitmap T = Draw(Titled);
                    Near(Color.Red, T.GetPixel(100, 3));        // the title strip
                    Near(Color.Blue, T.GetPixel(100, 100));     // the body
                    Titled.TopPadding = 40;
                    Titled.ShowTitle = false;
                    Near(Color.Blue, Draw(Titled).GetPixel(100, 40));   // no separator under a hidden title
                    Titled.ShowTitle = true;
                    Assert.Equal(40, Titled.TopPadding);

                    var Panel = Help.Controls.OfType<TitledPanel>().Single();
                    Bitmap H = Draw(Panel);
                    Near(Panel.TitleGradientColor, H.GetPixel(200, 3));  // the title band's top
                    Near(Panel.FormBorderColor, H.GetPixel(200, 45));   // the body under the band
                    Near(Panel.ShadowColor, H.GetPixel(Panel.Width - 3, Panel.Height - 3));
                    Near(Panel.BorderColor, H.GetPixel(0, 100));
                    Help.Location = new Point(50, 60);
                    Help.Width = 300;
                    PictureBox Icon = Panel.Controls.OfType<PictureBox>().Single();
                    Assert.Equal(new Point(Panel.Width - Icon.Width - 5, 3), Icon.Location);
                }
            });
        }
    }
}
