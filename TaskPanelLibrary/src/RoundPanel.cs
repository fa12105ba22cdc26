/*
 * Paints a panel as a rounded rectangle with an optional drop shadow offset to the right and down,
 * a border, and a vertical gradient fill from FillColor at the top to BackColor at the bottom.
 * Each visual property setter stores its value and invalidates the control. The Paint handler
 * rebuilds every shape from the current client size, so size and style changes both show on the
 * next paint. RoundBottom switches the lower corners between rounded and square, and the static
 * path helpers take everything they need as arguments.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace TaskPanelLibrary
{
    /// <summary>
    /// Lets the panel host child controls in the designer.
    /// </summary>
    [Designer("System.Windows.Forms.Design.ParentControlDesigner,System.Design", typeof (IDesigner))]
    public sealed class RoundPanel : UserControl
    {
        #region Define

        private IContainer components;
        private int _Radius = 30;
        private bool _RoundBottom = true;
        private bool _Shadow = true;
        private Color _ShadowColor = Color.Black;
        private Color _BorderColor = Color.Black;
        private int _BorderWidth = 1;
        private Color _FillColor = Color.White;
        private int _ShadowWidth = 10;

        #endregion Define

        #region ctor

        public RoundPanel()
        {
            AfterInit();
            // These styles make the control paint itself wholly in its Paint handler,
            // double-buffered, and allow the transparent BackColor set in AfterInit.
            SetStyle(ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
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
            BackColor = Color.Transparent;
            DoubleBuffered = true;
            Name = "RoundRectPanel";
            Size = new Size(384, 346);
            Paint += UserControl1_Paint;
            ResumeLayout(false);
        } //AfterInit

        #endregion ctor
        #region Common properties

        public bool RoundBottom
        {
            get { return _RoundBottom; }
            set
            {
                _RoundBottom = value;
                Invalidate();
            }
        }

        public int Radius
        {
            get { return _Radius; }
            set
            {
                _Radius = value;
                Invalidate();
            }
        }

        public bool Shadow
        {
            get { return _Shadow; }
            set
            {
                _Shadow = value;
                Invalidate();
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

        public Color FillColor
        {
            get { return _FillColor; }
            set
            {
                _FillColor = value;
                Invalidate();
            }
        }

        public Color BorderColor
        {
            get { return _BorderColor; }
            set
            {
                _BorderColor = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Values below 1 are stored as 1, so the border pen and the inset in Paint are at least
        /// one pixel.
        /// </summary>
        public int BorderWidth
        {
            get { return _BorderWidth; }
            set
            {
                _BorderWidth = value;
                if (_BorderWidth < 1)
                {
                    _BorderWidth = 1;
                }

                Invalidate();
            }
        }

        /// <summary>
        /// How far the shadow is offset right and down, and how much the panel body shrinks to make
        /// room for it.
        /// </summary>
        public int ShadowWidth
        {
            get { return _ShadowWidth; }
            set
            {
                _ShadowWidth = value;
                Invalidate();
            }
        }

        #endregion Common properties
        #region Procedures

        /// <summary>
        /// Follows the same shape rules as CTaskPane's rounded rectangle. With RoundBottom false,
        /// the two lower arcs shrink to one-pixel arcs in the bottom corners, which draws square
        /// lower corners. The capsule case does not look at RoundBottom.
        /// </summary>
        public static GraphicsPath GetRoundedRect(RectangleF baseRect, int radius, bool RoundBottom)
        {
            GraphicsPath Path;

            if (radius <= 0)
            {
                Path = new GraphicsPath();
                Path.AddRectangle(baseRect);
                Path.CloseFigure();
                return Path;
            }

            if (radius >= (Math.Min(baseRect.Width, baseRect.Height))/2.0)
            {
                return GetCapsule(baseRect);
            }

            // Diameter of the arc

            float _diameter = radius*2.0F;
            SizeF sizeF = new SizeF(_diameter, _diameter);
            RectangleF arc = new RectangleF(baseRect.Location, sizeF);
            Path = new GraphicsPath();

            // top left arc
            Path.AddArc(arc, 180, 90);

            // top right arc
            arc.X = baseRect.Right - _diameter;
            Path.AddArc(arc, 270, 90);

            // bottom right
            if (!RoundBottom)
            {
                // A one-pixel arc box is rebuilt at the right edge; the shared Y step below moves
                // it to the bottom, and the bottom-left step reuses it.
                _diameter = 1.0F;
                sizeF = new SizeF(_diameter, _diameter);
                arc = new RectangleF(baseRect.Location, sizeF);
                arc.X = baseRect.Right - 1.0F;
            }

            // With RoundBottom true this uses the full diameter, so the box lands in the
            // bottom-right corner.
            arc.Y = baseRect.Bottom - _diameter;
            Path.AddArc(arc, 0, 90);

            // bottom left arc
            arc.X = baseRect.Left;
            Path.AddArc(arc, 90, 90);
            Path.CloseFigure();
            return Path;
        }

        /// <summary>
        /// Builds the capsule used when the radius is too large: half circles on the short sides, a
        /// circle for a square, and an ellipse over baseRect if adding the arcs throws; the figure
        /// is closed either way.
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

        #endregion Procedures
        #region Events

        /// <summary>
        /// Paints the shadow, the border and then the fill, each on a rectangle derived from the
        /// one before. For example, with a 384 by 346 client area, border 1 and shadow 10, the
        /// working rectangle starts at (1,1) sized 383 by 345. The shadow is filled at (11,11)
        /// sized 373 by 335, the border is drawn around (1,1) sized 372 by 334, and the gradient
        /// fills (2,2) sized 370 by 332.
        /// </summary>
        private void UserControl1_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            Rectangle FillRect = ClientRectangle;
            FillRect.Width = FillRect.Width - _BorderWidth;
            FillRect.Height = FillRect.Height - _BorderWidth;
            FillRect.X = FillRect.X + _BorderWidth;
            FillRect.Y = FillRect.Y + _BorderWidth;

            if (_Shadow)
            {
                Brush b = new SolidBrush(_ShadowColor);

                //Decrease the shadow area to Draw the shade
                Rectangle ShadowRect = FillRect;
                // The shadow is the body rectangle shifted right and down by ShadowWidth, with
                // width and height cut by the same amount so its right and bottom edges stay where
                // the body's were.
                ShadowRect.X += this.ShadowWidth;
                ShadowRect.Y += this.ShadowWidth;
                ShadowRect.Width -= this.ShadowWidth;
                ShadowRect.Height -= this.ShadowWidth;
                GraphicsPath GP = GetRoundedRect(ShadowRect, _Radius, this.RoundBottom);
                e.Graphics.FillPath(b, GP);
                GP.Dispose();
                b.Dispose();
                // Shrinking the body by the shadow width uncovers the shadow's right and bottom
                // strips.
                FillRect.Height -= this.ShadowWidth;
                FillRect.Width -= this.ShadowWidth;
            }

            // The body is cut by the border width a second time before the border is drawn; GDI+
            // centres a pen on its path by default, so half the border width falls outside the
            // shape.
            FillRect.Width -= _BorderWidth;
            FillRect.Height -= _BorderWidth;
            GraphicsPath PageRect = GetRoundedRect(FillRect, _Radius, this.RoundBottom);
            Pen myPen = new Pen(_BorderColor, _BorderWidth);
            e.Graphics.DrawPath(myPen, PageRect);
            myPen.Dispose();
            PageRect.Dispose();

            FillRect.Width = FillRect.Width - 2;
            FillRect.Height = FillRect.Height - 2;
            FillRect.X = FillRect.X + 1;
            FillRect.Y = FillRect.Y + 1;
            // The gradient runs over the fill's own height, so FillColor is at its top edge and
            // BackColor at its bottom; with the transparent BackColor from AfterInit, the fill
            // fades out towards the bottom.
            LinearGradientBrush gradBrush = new LinearGradientBrush(new Point(FillRect.X, FillRect.Y), new Point(FillRect.X, FillRect.Y + FillRect.Height - 1), this.FillColor, this.BackColor);
            GraphicsPath gPath = GetRoundedRect(FillRect, _Radius, this.RoundBottom);
            e.Graphics.FillPath(gradBrush, gPath);
            gradBrush.Dispose();
            gPath.Dispose();
        } //UserControl1_Paint

        #endregion Events
    }
}
