// TitledPanel: the title box QuickHelpControl hosts; a body with a border and an offset shadow,
// under a title bar of TitleHeight that shows Text in TextFont.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace TaskPanelLibrary
{
    [Designer("System.Windows.Forms.Design.ParentControlDesigner,System.Design", typeof(System.ComponentModel.Design.IDesigner))]
    public sealed class TitledPanel : UserControl
    {
        #region Fields

        private Color mBorderColor = Color.Black;
        private int mBorderWidth = 1;
        private Color mFormBorderColor = Color.White;
        private Color mGradientColor = Color.WhiteSmoke;
        private bool mGradientEnabled = true;
        private Color mShadowColor = Color.Black;
        private int mShadowWidth = 10;
        private bool mShadow = true;
        private Font mTextFont;
        private Color mTextGlowColor = Color.White;
        private double mTextGlowWidth;
        private Color mTitleForeColor = Color.Black;
        private Color mTitleGradientColor = Color.LightSteelBlue;
        private int mTitleHeight = 35;

        #endregion

        public TitledPanel()
        {
            SetStyle(ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            mTextFont = Font;
            Paint += new PaintEventHandler(TitledPanel_Paint);
            Resize += new EventHandler(TitledPanel_Resize);
        }

        #region Properties

        public Color BorderColor { get { return mBorderColor; } set { mBorderColor = value; Invalidate(); } }
        public int BorderWidth { get { return mBorderWidth; } set { mBorderWidth = value; Invalidate(); } }
        /// <summary>The body's colour, the top of its gradient when GradientEnabled.</summary>
        public Color FormBorderColor { get { return mFormBorderColor; } set { mFormBorderColor = value; Invalidate(); } }
        /// <summary>Where the body's and the title's gradients end.</summary>
        public Color GradientColor { get { return mGradientColor; } set { mGradientColor = value; Invalidate(); } }
        public bool GradientEnabled { get { return mGradientEnabled; } set { mGradientEnabled = value; Invalidate(); } }
        public float Glow { get; set; }
        public float GlowColor { get; set; }
        /// <summary>
        /// Set by QuickHelpControl with no icon (Image null, DrawIcon off) and DrawRoundedRect off:
        /// the panel draws square corners and no icon.
        /// </summary>
        public Image Image { get; set; }
        public int Radius { get; set; }
        public bool RoundBottom { get; set; }
        public bool DrawRoundedRect { get; set; }
        public bool DrawIcon { get; set; }
        public Color ShadowColor { get { return mShadowColor; } set { mShadowColor = value; Invalidate(); } }
        public int ShadowWidth { get { return mShadowWidth; } set { mShadowWidth = value; Invalidate(); } }
        public bool Shadow { get { return mShadow; } set { mShadow = value; Invalidate(); } }
        [Browsable(true)]
        public override string Text { get { return base.Text; } set { base.Text = value; Invalidate(); } }
        public Font TextFont { get { return mTextFont; } set { mTextFont = value; Invalidate(); } }
        /// <summary>An outline of TextGlowWidth in this colour is drawn round the title text.</summary>
        public Color TextGlowColor { get { return mTextGlowColor; } set { mTextGlowColor = value; Invalidate(); } }
        public double TextGlowWidth { get { return mTextGlowWidth; } set { mTextGlowWidth = value; Invalidate(); } }
        public Color TitleForeColor { get { return mTitleForeColor; } set { mTitleForeColor = value; Invalidate(); } }
        /// <summary>The title bar's colour, the top of its gradient when GradientEnabled.</summary>
        public Color TitleGradientColor { get { return mTitleGradientColor; } set { mTitleGradientColor = value; Invalidate(); } }
        public int TitleHeight { get { return mTitleHeight; } set { mTitleHeight = value; Invalidate(); } }

        #endregion

        #region Painting

        private static GraphicsPath Shape(Rectangle Rect)
        {
            return RoundPanel.GetRoundedRect(Rect, 0, false);
        }

        private Brush FillBrush(Rectangle Rect, Color From)
        {
            if (!mGradientEnabled || Rect.Height <= 0) { return new SolidBrush(From); }
            return new LinearGradientBrush(new Point(0, Rect.Top), new Point(0, Rect.Bottom), From, mGradientColor);
        }

        /// <summary>
        /// The shadow first, offset by ShadowWidth; then the body, the title bar clipped to its
        /// TitleHeight, the border and the title text.
        /// </summary>
        private void TitledPanel_Paint(object sender, PaintEventArgs e)
        {
            Rectangle Rect = ClientRectangle;
            Rect.Width -= mBorderWidth;
            Rect.Height -= mBorderWidth;
            if (mShadow)
            {
                Rect.Width -= mShadowWidth;
                Rect.Height -= mShadowWidth;
            }
            if (Rect.Width <= 0 || Rect.Height <= 0) { return; }
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

            if (mShadow)
            {
                Rectangle ShadowRect = Rect;
                ShadowRect.Offset(mShadowWidth, mShadowWidth);
                using (GraphicsPath ShadowPath = Shape(ShadowRect))
                using (Brush b = new SolidBrush(mShadowColor))
                {
                    e.Graphics.FillPath(b, ShadowPath);
                }
            }

            using (GraphicsPath Body = Shape(Rect))
            {
                using (Brush b = FillBrush(Rect, mFormBorderColor)) { e.Graphics.FillPath(b, Body); }

                Rectangle TitleRect = new Rectangle(Rect.X, Rect.Y, Rect.Width, Math.Min(mTitleHeight, Rect.Height));
                Region OldClip = e.Graphics.Clip;
                e.Graphics.SetClip(TitleRect, CombineMode.Intersect);
                using (Brush b = FillBrush(TitleRect, mTitleGradientColor)) { e.Graphics.FillPath(b, Body); }
                e.Graphics.Clip = OldClip;

                using (Pen BorderPen = new Pen(mBorderColor, mBorderWidth))
                {
                    e.Graphics.DrawPath(BorderPen, Body);
                    e.Graphics.DrawLine(BorderPen, Rect.Left, TitleRect.Bottom, Rect.Right, TitleRect.Bottom);
                }
            }

            SizeF TextSize = e.Graphics.MeasureString(Text, mTextFont);
            PointF TextPoint = new PointF(Rect.X + 8, Rect.Y + (mTitleHeight - TextSize.Height) / 2.0f);
            if (mTextGlowWidth > 0)
            {
                using (GraphicsPath TextPath = new GraphicsPath())
                using (Pen GlowPen = new Pen(mTextGlowColor, (float)mTextGlowWidth))
                {
                    TextPath.AddString(Text, mTextFont.FontFamily, (int)mTextFont.Style, e.Graphics.DpiY * mTextFont.SizeInPoints / 72f, TextPoint, StringFormat.GenericDefault);
                    e.Graphics.DrawPath(GlowPen, TextPath);
                }
            }
            using (Brush TextBrush = new SolidBrush(mTitleForeColor))
            {
                e.Graphics.DrawString(Text, mTextFont, TextBrush, TextPoint);
            }
        }

        private void TitledPanel_Resize(object sender, EventArgs e)
        {
            Invalidate();
        }

        #endregion
    }
}
