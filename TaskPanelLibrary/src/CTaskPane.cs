/*
 * Draws a task pane with a rounded gradient title strip over a shaded gradient body, and stacks a
 * vertical list of CTaskPaneAction buttons beneath it. Callers add buttons with AddOption, each
 * carrying an integer tag, and a click on any button comes back out of TakeActionEvent with that
 * tag and the pane as sender. RePositionAllActions does the layout. The Load handler runs it once,
 * and AddOption and most styling setters run it again afterwards, so every button picks up the
 * current font, colours, margins and width. The title area's height, TopMargin, comes from the
 * control font and is shared by painting and layout, so both put the body at the same offset.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace TaskPanelLibrary
{
    public sealed class CTaskPane : UserControl
    {
        #region Define

        private IContainer components;
        /// <summary>
        /// Signature of the pane's click event; Tag is the integer passed to AddOption for the
        /// button that was clicked.
        /// </summary>
        public delegate void TakeAction(object sender, int Tag);
        public event TakeAction TakeActionEvent;
        /// <summary>
        /// Stays false until Load; until then AddOption only adds buttons and leaves positioning to
        /// the Load handler.
        /// </summary>
        private bool IsPropertiesReady = false;
        /// <summary>
        /// Holds the action buttons in the order they were added, which is the top-to-bottom order
        /// RePositionAllActions stacks them in.
        /// </summary>
        private System.Collections.ArrayList ActionControls = new System.Collections.ArrayList();
        private int _Radius = 10;
        private Color _ShadowColor = Color.Gray;
        private Color _ActionForeColor = Color.Black;
        private Color _ActionBackColor = Color.Yellow;
        /// <summary>
        /// Font applied to every action button and used for their text widths in DesiredWidth; it
        /// starts as the control's own font at construction.
        /// </summary>
        private Font ActionNewFont;
        private string _Title = "Title";
        private int _LeftMargin = 10;
        private int _RightMargin = 10;
        private int _ActionMargin = 10;
        private int _PostTitleMargin = 4;
        private Color _ButtonDownColor = Color.Orange;
        private Color _ButtonMouseOverColor = Color.LightGreen;
        private Rectangle CloseButtonRect;
        private Color _TopColor = Color.DarkGreen;
        private Color _BottomColor = Color.Green;
        private Color _TitleFromColor = Color.PaleGreen;
        private Color _TitleToColor = Color.White;

        #endregion Define

        #region ctor

        public CTaskPane()
        {
            AfterInit();
            ActionNewFont = this.Font;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        private void AfterInit()
        {
            SuspendLayout();
            AutoScaleDimensions = new SizeF(6.0F, 13.0F);
            AutoScaleMode = AutoScaleMode.Font;
            // A transparent background lets the parent show through around the rounded title
            // corners, which Paint leaves unpainted.
            BackColor = Color.Transparent;
            DoubleBuffered = true;
            ForeColor = SystemColors.ActiveCaption;
            Name = "CTaskPane";
            Size = new Size(391, 440);
            Load += new EventHandler(CTaskPane_Load);
            Paint += UserControl1_Paint;
            ResumeLayout(false);
        } //AfterInit

        #endregion ctor
        #region Properties Declarations

        public Color ButtonDownColor
        {
            get { return _ButtonDownColor; }
            set
            {
                _ButtonDownColor = value;
                // Repositioning pushes the new colour into every existing button.
                var H = RePositionAllActions();
                Invalidate();
            }
        }

        public Color ButtonMouseOverColor
        {
            get { return _ButtonMouseOverColor; }
            set
            {
                _ButtonMouseOverColor = value;
                var H = RePositionAllActions();
                Invalidate();
            }
        }

        /// <summary>
        /// Extra gap between the title strip and the first button; it is added into TopMargin, so
        /// it moves the top edge of the painted body as well as the buttons.
        /// </summary>
        public int PostTitleMargin
        {
            get { return _PostTitleMargin; }
            set
            {
                _PostTitleMargin = value;
                var H = RePositionAllActions();
                Invalidate();
            }
        }

        public int LeftMargin
        {
            get { return _LeftMargin; }
            set
            {
                _LeftMargin = value;
                var H = RePositionAllActions();
                Invalidate();
            }
        }

        public int RightMargin
        {
            get { return _RightMargin; }
            set
            {
                _RightMargin = value;
                var H = RePositionAllActions();
                Invalidate();
            }
        }

        public int ActionMargin
        {
            get { return _ActionMargin; }
            set
            {
                _ActionMargin = value;
                var H = RePositionAllActions();
                Invalidate();
            }
        }

        /// <summary>
        /// Width needed to show the title and the widest action text: the largest measured text
        /// width plus both margins and 10 pixels. For example, if the widest action text measures
        /// 120 pixels and both margins are the default 10, the result is 120 + 10 + 10 + 10 = 150.
        /// </summary>
        public int DesiredWidth
        {
            get
            {
                int Len = 0;
                int TmpLen;
                System.Drawing.Size ControlSize = TextRenderer.MeasureText(_Title, this.Font);
                TmpLen = ControlSize.Width;
                if (TmpLen > Len)
                {
                    Len = TmpLen;
                }

                foreach (CTaskPaneAction C in ActionControls)
                {
                    // Action texts are measured with a leading space and the action font, while
                    // the title is measured with the control font.
                    TmpLen = TextRenderer.MeasureText((" " + C.Text), ActionNewFont).Width;
                    if (TmpLen > Len)
                    {
                        Len = TmpLen;
                    }
                }

                return Len + _LeftMargin + _RightMargin + 10;
            }
        }

        public Font ActionFont
        {
            get { return ActionNewFont; }
            set
            {
                ActionNewFont = value;
                int H = RePositionAllActions();
                Invalidate();
            }
        }

        public Color ActionForeColor
        {
            get { return _ActionForeColor; }
            set
            {
                _ActionForeColor = value;
                int H = RePositionAllActions();
                Invalidate();
            }
        }

        public Color ActionBackColor
        {
            get { return _ActionBackColor; }
            set
            {
                _ActionBackColor = value;
                int H = RePositionAllActions();
                Invalidate();
            }
        }

        public Color TitleFromColor
        {
            get { return _TitleFromColor; }
            set
            {
                _TitleFromColor = value;
                Invalidate();
            }
        }

        public Color TitleToColor
        {
            get { return _TitleToColor; }
            set
            {
                _TitleToColor = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Corner radius of the title strip, passed to GetRoundedRect when painting.
        /// </summary>
        public int Radius
        {
            get { return _Radius; }
            set
            {
                _Radius = value;
            }
        }

        public Color ShadowColor
        {
            get { return _ShadowColor; }
            set
            {
                _ShadowColor = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Height of one line of the control font, measured on a sample with both an ascender and a
        /// descender; it sizes the title area and places the title text.
        /// </summary>
        private int TitleHeight()
        {
            return TextRenderer.MeasureText("Gg", Font).Height;
        }

        public Color TopColor
        {
            get { return _TopColor; }
            set
            {
                _TopColor = value;
                Invalidate();
            }
        }

        public Color BottomColor
        {
            get { return _BottomColor; }
            set
            {
                _BottomColor = value;
                Invalidate();
            }
        }

        public string Title
        {
            get { return _Title; }
            set
            {
                _Title = value;
                Invalidate();
            }
        }

        #endregion Properties Declarations
        #region Procedures

        /// <summary>
        /// Builds a closed path for baseRect with corners rounded by radius. A radius of zero or
        /// less gives a plain rectangle. A radius of at least half the shorter side gives a
        /// capsule, because the corner arcs would otherwise overlap; for example, a 100 by 40
        /// rectangle with radius 20 becomes a capsule. Otherwise four 90-degree arcs of diameter 2
        /// × radius are added clockwise from the top-left, and the path joins them with straight
        /// edges.
        /// </summary>
        public static GraphicsPath GetRoundedRect(RectangleF baseRect, int radius)
        {
            GraphicsPath Path;

            if (radius <= 0)
            {
                Path = new GraphicsPath();
                Path.AddRectangle(baseRect);
                Path.CloseFigure();
                return Path;
            }

            if (radius >= System.Math.Min(baseRect.Width, baseRect.Height)/2.0)
                return GetCapsule(baseRect);

            // Diameter of the arc

            float _diameter = radius*2.0F;
            // The arc box starts in the top-left corner and is moved to each corner in turn, so
            // each move changes only one coordinate.
            SizeF sizeF = new SizeF(_diameter, _diameter);
            RectangleF arc = new RectangleF(baseRect.Location, sizeF);
            Path = new GraphicsPath();

            // top left arc
            Path.AddArc(arc, 180, 90);

            // top right arc
            arc.X = baseRect.Right - _diameter;
            Path.AddArc(arc, 270, 90);

            // bottom right
            arc.Y = baseRect.Bottom - _diameter;
            Path.AddArc(arc, 0, 90);

            // bottom left arc
            arc.X = baseRect.Left;
            Path.AddArc(arc, 90, 90);
            Path.CloseFigure();
            return Path;
        }

        /// <summary>
        /// Builds a stadium shape. A wide rectangle gets two half circles facing left and right,
        /// with a diameter equal to its height. A tall one gets two half circles facing up and
        /// down, with a diameter equal to its width. Equal sides give a circle. If adding the arcs
        /// throws, the path falls back to an ellipse over baseRect, and the figure is closed in
        /// every case.
        /// </summary>
        public static GraphicsPath GetCapsule(RectangleF baseRect)
        {
            float DiameterF;
            RectangleF arc;
            GraphicsPath Path = new GraphicsPath();

            try
            {
                if (baseRect.Width > baseRect.Height)
                {
                    // Horizontal ellipse 
                    DiameterF = baseRect.Height;
                    SizeF sizeF = new SizeF(DiameterF, DiameterF);
                    arc = new RectangleF(baseRect.Location, sizeF);
                    Path.AddArc(arc, 90, 180);
                    arc.X = baseRect.Right - DiameterF;
                    Path.AddArc(arc, 270, 180);
                }
                else if (baseRect.Width < baseRect.Height)
                {
                    // Vertical ellipse
                    DiameterF = baseRect.Width;
                    SizeF sizeF = new SizeF(DiameterF, DiameterF);
                    arc = new RectangleF(baseRect.Location, sizeF);
                    Path.AddArc(arc, 180, 180);
                    arc.Y = baseRect.Bottom - DiameterF;
                    Path.AddArc(arc, 0, 180);
                }
                else
                {
                    // Circle
                    Path.AddEllipse(baseRect);
                }
            }
            catch (Exception)
            {
                Path.AddEllipse(baseRect);
            }
            finally
            {
                Path.CloseFigure();
            }

            return Path;
        } //GetCapsule

        /// <summary>
        /// Height of the title area: one and a half title lines plus PostTitleMargin. For example,
        /// a 13-pixel title line gives (int)(13 × 1.5) = 19, and with the default margin of 4 the
        /// result is 23. Paint starts the body here and RePositionAllActions places the first
        /// button here.
        /// </summary>
        private int TopMargin()
        {
            return (int) (TitleHeight()*1.5F) + _PostTitleMargin;
        }

        /// <summary>
        /// Paints the body below TopMargin first, as a shadow-coloured rectangle with a vertical
        /// gradient laid over it. It then paints the title strip as a rounded rectangle clipped so
        /// only its top half shows, and finally the title text.
        /// </summary>
        private void UserControl1_Paint(object sender, PaintEventArgs e)
        {
            LinearGradientBrush LGB;
            Rectangle R;
            Brush TmpB;
            Region OldClip;
            Rectangle NewClip;

            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            // The gradient spans the full control height, so the part of its range above TopMargin
            // is never shown in the body.
            LGB = new LinearGradientBrush(new Point(0, 0), new Point(0, Height), _TopColor, _BottomColor);
            R = new Rectangle(ClientRectangle.Left, ClientRectangle.Top + TopMargin(), ClientRectangle.Width, ClientRectangle.Height - TopMargin());
            TmpB = new SolidBrush(_ShadowColor);
            e.Graphics.FillRectangle(TmpB, R);
            // Shrinking the gradient rectangle by two in width and one in height, and shifting it
            // one pixel right, leaves a one-pixel strip of shadow colour on the left, right and
            // bottom edges.
            R.Width = R.Width - 2;
            R.Height = R.Height - 1;
            R.X = R.X + 1;
            e.Graphics.FillRectangle(LGB, R);
            TmpB.Dispose();
            LGB.Dispose();

            // The rounded rectangle is twice the title area's height, and clipping to its top half
            // plus one pixel leaves rounded top corners with a square lower edge that meets the
            // body.
            R = new Rectangle(0, 0, Width, TopMargin()*2);

            // The previous clip is saved and put back after the fill so the strip's clip does not
            // stay on the Graphics object.
            OldClip = e.Graphics.Clip;
            NewClip = new Rectangle(0, 0, R.Width + 1, TopMargin() + 1);
            e.Graphics.SetClip(NewClip);

            GraphicsPath GP = GetRoundedRect(R, _Radius);
            // The title gradient runs diagonally from the strip's top-left to the bottom-right of
            // the unclipped rectangle.
            LGB = new LinearGradientBrush(new Point(0, 0), new Point(R.Width, R.Height), _TitleFromColor, _TitleToColor);
            e.Graphics.FillPath(LGB, GP);
            e.Graphics.Clip = OldClip;
            OldClip.Dispose();

            using (Brush myBrush = new SolidBrush(ForeColor))
            {
                TextRenderer.MeasureText(_Title, Font);
                int X = _LeftMargin;
                // The title text starts half a title line down at the left margin, so it ends at
                // one and a half lines, the bottom of the title area before PostTitleMargin.
                int Y = (int) (TitleHeight()*0.5F);
                e.Graphics.DrawString(_Title, Font, myBrush, X, Y);
            }

            GP.Dispose();
            LGB.Dispose();
        } //UserControl1_Paint

        /// <summary>
        /// Creates a button showing Text that reports Tag when clicked, adds it to both the layout
        /// list and the child controls, and forwards its click event. Before Load the button keeps
        /// its default position until the Load handler lays everything out; after Load the whole
        /// list is stacked again at once.
        /// </summary>
        public void AddOption(string Text, int Tag)
        {
            CTaskPaneAction Ctrl = new CTaskPaneAction(Tag);
            Ctrl.Text = Text;
            Ctrl.ForeColor = _ActionForeColor;
            Ctrl.BackColor = _ActionBackColor;
            ActionControls.Add(Ctrl);
            Controls.Add(Ctrl);
            Ctrl.TakeActionEvent += new CTaskPaneAction.TakeAction(MyAction_TakeActionEvent);
            if (IsPropertiesReady)
            {
                int H = RePositionAllActions();
            }
        } //AddOption

        /// <summary>
        /// Re-raises a button's click with the pane as sender, so subscribers see the pane rather
        /// than the individual button.
        /// </summary>
        private void MyAction_TakeActionEvent(object sender, int Tag)
        {
            if (TakeActionEvent != null)
            {
                TakeActionEvent(this, Tag);
            }
        } //MyAction_TakeActionEvent

        /// <summary>
        ///  Returns the Next free top
        ///  Should be called after the properties were setted
        ///  </summary>
        ///  <returns>Next Free top to draw</returns>
        ///  <remarks></remarks>
        public int RePositionAllActions()
        {
            // Stacks the buttons downward from TopMargin. Each one gets the pane's current font,
            // colours and pressed and hover colours, is stretched between the left and right
            // margins, and is made 1.7 action-font lines high. For example, with TopMargin 23,
            // 22-pixel buttons and ActionMargin 10, two buttons start at 23 and 55 and the
            // returned next free top is 87.
            int Top = TopMargin();
            foreach (CTaskPaneAction C in ActionControls)
            {
                C.Top = Top;
                C.Font = ActionNewFont;
                C.ForeColor = _ActionForeColor;
                // The height is measured after Font is assigned, so it follows the font just
                // applied.
                C.Height = (int) (TextRenderer.MeasureText("Gg", C.Font).Height*1.7);
                C.BackColor = _ActionBackColor;
                C.ButtonDownColor = _ButtonDownColor;
                C.ButtonMouseOverColor = _ButtonMouseOverColor;
                Top += C.Height + _ActionMargin;
                C.Left = _LeftMargin;
                // Width is taken from the client width at the time of the call.
                C.Width = ClientRectangle.Width - _LeftMargin - _RightMargin;
            }

            return Top;
        }

        #endregion Procedures
        #region Events

        /// <summary>
        /// Marks the pane ready so later AddOption calls stack the buttons straight away, then lays
        /// out any buttons added before Load.
        /// </summary>
        private void CTaskPane_Load(object sender, EventArgs e)
        {
            IsPropertiesReady = true;
            int H = RePositionAllActions();
        }

        #endregion Events

    }
}
