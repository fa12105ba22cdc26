using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace TaskPanelLibrary
{
	/// <summary>
	/// ParentControlDesigner lets the designer drop child controls into this panel.
	/// </summary>
	[Designer("System.Windows.Forms.Design.ParentControlDesigner,System.Design", typeof(System.ComponentModel.Design.IDesigner))]
    public sealed class TitledPanel2 : UserControl
    {

        #region Fields

		private IContainer components;
		private PictureBox Picture1;
        private string mTitle = "";
        private double mTitleHeightRatio = 0.75;
        private Color mTitleTextColor = Color.Black;
        private Image Icon1;
        private Font mFont;
        #region Colors 

        private Color mFillColor = Color.White;
        private Color mFillToColor = Color.White;
        private Color mBorderColor = Color.Black;
        #endregion
        private Image mTitleImage;

        #region Others for the CTaskPane
        private bool mRoundBottom;
        private bool mRoundTop;
        private bool mFillVertical = true;
        private bool mTitleFillVertical ;
        private int mBorderWidth =1;
        private int mTopPadding =10;
        private int mRadius =30;
        public bool mShowTitle =true;

        #endregion

        #region Gradients
        private float mGradientFocus =0.5f;
        private float mGradientScale = 0.5f;
        #endregion

        #endregion

        #region Constructors

        /// <summary>Creates an instance of <see cref="TitledPanel2"/>.</summary>
        public TitledPanel2()
        {
            InitializeComponent();
            SetStyle(ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            // DockPadding.Top reserves the title strip so docked children start below it.
            DockPadding.Top = TopPadding;
            // The title font is fixed to the control's font at construction; later Font changes
            // are ignored unless TitleFont is set.
            mFont = Font;
        }

        #endregion
        protected override void Dispose(bool disposing)
		{
            if (disposing)
            {
                if (components != null) { components.Dispose(); }
            }
			base.Dispose(disposing);
		}
        /// <summary>Gets or sets the focus of the
        /// <see cref="TitleFromColor"/> -<see cref="TitleToColor"/> gradient.
        /// </summary>
        public float GradientFocus
        {
            get { return mGradientFocus; }
            set
            {
                mGradientFocus = value;
                // Values are clamped to 0..1 because SetSigmaBellShape accepts only that range.
                if (mGradientFocus < 0) { mGradientFocus = 0; }
                else if (mGradientFocus > 1) { mGradientFocus = 1; }
                Invalidate();
            }
        }
        private void InitializeComponent()
        {
            Picture1 = new PictureBox();
            ((System.ComponentModel.ISupportInitialize)(Picture1)).BeginInit();
            SuspendLayout();

            Picture1.Location = new System.Drawing.Point(6, 4);
            Picture1.Name = "PictureBox1";
            Picture1.Size = new System.Drawing.Size(24, 24);
            Picture1.TabIndex = 0;
            Picture1.TabStop = false;
            BackColor = Color.Transparent;
            Controls.Add(Picture1);
            DoubleBuffered = true;
            Name = "TitledPanel2";
            Size = new System.Drawing.Size(384, 346);
            Resize += new EventHandler(TitledPanel_Resize);
            Paint += new PaintEventHandler(TitledPanel_Paint);
            ((System.ComponentModel.ISupportInitialize)(Picture1)).EndInit();
            ResumeLayout(false);
        }


        #region Backgrounds
        public bool RoundBottom { get { return this.mRoundBottom;} set { mRoundBottom = value; Invalidate(); } }
		/// <summary>Gets or sets the title picture.</summary>
		public Image TitleImage
		{
            get { return this.mTitleImage; }
            set 
			{
                mTitleImage = value;
                if(value == null)
				{
                    // The PictureBox is hidden rather than cleared; Paint treats a null TitleImage
                    // as having no picture and removes the picture offset.
                    Picture1.Visible = false;
				}
				else
				{
                    Picture1.Visible = true;
                    Picture1.Image = value;
				}
                Invalidate();
			}
		}
        public bool RoundTop { get { return this.mRoundTop; } set { mRoundTop = value; Invalidate(); } }
        public bool ShowTitle
        {
            get { return this.mShowTitle; }
            set
            {
                this.mShowTitle = value;
                // Assigning the stored title height reruns the TopPadding setter so DockPadding
                // switches between the title height and the border width, and the title height
                // is kept for when the title shows again.
                TopPadding = this.mTopPadding;
                Invalidate();
            }
        }

		/// <summary>Gets or sets the radius of round corners.</summary>
		public int Radius
		{
			get { return this.mRadius; }
			set
			{
				mRadius = value;
				// The title strip is kept at least as tall as the corner radius, through the
				// TopPadding setter so DockPadding follows.
				if (mRadius > mTopPadding) {TopPadding = mRadius; }
				Invalidate();
			}
		}
        #endregion
        #region Texts
        /// <summary>Gets or sets the amount the <see cref="GradientFocus"/>
        /// has an effect on the title gradient.</summary>
        /// <remarks>Effective between 0 and 1.</remarks>
        public float GradientScale
        {
            get { return mGradientScale; }
            set
            {
                mGradientScale = value;
                if (mGradientScale < 0) { mGradientScale = 0; }
                else if (mGradientScale > 1) { mGradientScale = 1; }
                Invalidate();
            }
        }
        /// <summary>Gets or sets the title text.</summary>
        public string Title
        {
            get { return mTitle; }
            set
            {
                mTitle = value;
                Invalidate();
            }
        }
        public double TitleHeightRatio
        {
            get { return mTitleHeightRatio; }
            set
            {
                mTitleHeightRatio = value;
                // The value is clamped to 0.1..1.
                if (mTitleHeightRatio < 0.1) { mTitleHeightRatio = 0.1; }
                else if (mTitleHeightRatio > 1) { mTitleHeightRatio = 1; }
                Invalidate();
            }
        }
        public Image Icon
        {
            get { return this.Icon1; }
            // Unlike the other setters, this one does not repaint; the new icon shows on the next
            // Paint.
            set { Icon1 = value; }
        }
        /// <summary>Gets or sets the color of the title text.</summary>
        public Color TitleTextColor
        {
            get { return mTitleTextColor; }
            set
            {
                mTitleTextColor = value;
                Invalidate();
            }
        }
        /// <summary>Gets or sets the title text font.</summary>
        public Font TitleFont
        {
            get { return mFont; }
            set
            {
                mFont = value;
                Invalidate();
            }
        }
        #endregion
        #region Colors
        public Color FillColor
        {
            get { return this.mFillColor; }
            set
            {
                mFillColor = value;
                Invalidate();
            }
        }
        public bool FillVertical { get { return this.mFillVertical; } set { mFillVertical = value; Invalidate(); } }
        public bool TitleFillVertical { get { return this.mTitleFillVertical; } set { mTitleFillVertical = value; Invalidate(); } }
        public Color FillToColor
        {
            get { return this.mFillToColor; }
            set
            {
                mFillToColor = value;
                Invalidate();
            }
        }
        /// <summary>Gets or sets color of border.</summary>
        public Color BorderColor
        {
            get { return mBorderColor; }
            set
            {
                mBorderColor = value;
                Invalidate();
            }
        }
        /// <summary>Gets or sets width of the border.</summary>
        public int BorderWidth
        {
            get { return this.mBorderWidth; }
            set
            {
                mBorderWidth = value;
                // Widths below 1 are raised to 1, so the border is always drawn.
                if (mBorderWidth < 1) { mBorderWidth = 1; }
                Invalidate();
            }
        }
        /// <summary>Gets or sets the top padding of the control.</summary>
        /// <remarks>The panel adjusts its client rectangle according to this
        /// value.</remarks>
        public int TopPadding
        {
            get
            {
                if(ShowTitle)
                {
				return this.mTopPadding;
				}
				return BorderWidth;
            }
            set
            {
                mTopPadding = value;
                // The minimum is 10 and never below the radius, so rounded title corners fit; for
                // example a radius of 30 with a request of 12 gives 30.
                if (mTopPadding < 10) { mTopPadding = 10; }
                if (mTopPadding < mRadius) { mTopPadding = mRadius; }
				if(ShowTitle)
				{
					// The extra 5 pixels leave room for the separator line below the title.
					DockPadding.Top = mTopPadding+5;
				}
				else
				{
					DockPadding.Top = BorderWidth;
				}
                Invalidate();
            }
        }
        /// <summary>Gets or sets starting color of the title gradient.</summary>
        public Color TitleFromColor
        {
            get { return mTitleFromColor; }
            set
            {
                mTitleFromColor = value;
                Invalidate();
            }
        }
        /// <summary>Gets or sets ending color of the title gradient.</summary>
        public Color TitleToColor
        {
            get { return this.mTitleToColor; }
            set
            {
                mTitleToColor = value;
                Invalidate();
            }
        }
        private Color mTitleToColor = Color.MistyRose;
        private Color mTitleFromColor = Color.Maroon;
        #endregion
        /// <summary>Gets a round rectangle.</summary>
        /// <param name="baseRect">The base rectangle that defines
        /// the initial top left arc's center.</param>
        /// <param name="radius">The radius of corners.</param>
        /// <returns>Returns round rectangle in form of a
        /// <see cref="GraphicsPath"/>.</returns>
        /// <remarks>Mind that returning path must be disposed by the calling
        /// method.</remarks>
        public static GraphicsPath GetRoundedRect(RectangleF baseRect, int radius, bool RoundBottom, bool RoundTop)
        {
            // if corner radius is less than or equal to zero, return the 
            // original rectangle
            if (radius <= 0)
            {
                // For radius 0 or less, a plain rectangle is returned.
                GraphicsPath mPath = new GraphicsPath();
                mPath.AddRectangle(baseRect);
                mPath.CloseFigure();
                return mPath;
            }

            // if the corner radius is greater than or equal to 
            // half the width, or height (whichever is shorter) 
            // then return a capsule instead of a lozenge
            if (radius >= (Math.Min(baseRect.Width, baseRect.Height)) / 2.0)
                return GetCapsule(baseRect);

            // create the arc for the rectangle sides and declare
            // a graphics path object for the drawing
            float diameter = (radius * 2);
            SizeF sizeF = new SizeF(diameter, diameter);
            RectangleF arc = new RectangleF(baseRect.Location, sizeF);
            GraphicsPath path = new GraphicsPath();
            if (!RoundTop)
            {
                // A 1-pixel arc gives an effectively square corner while keeping the four-arc path
                // shape.
                diameter = 1;
                sizeF = new SizeF(diameter, diameter);
                arc = new RectangleF(baseRect.Location, sizeF);
             }
            // top left arc  
            path.AddArc(arc, 180, 90);

            // top right arc
            arc.X = baseRect.Right - diameter;
            path.AddArc(arc, 270, 90);

            // bottom right arc
            if (!RoundTop)
            {
                if (RoundBottom)
                {
                    // The arc was shrunk for the square top, so it is rebuilt at full size for a
                    // rounded bottom.
                    diameter = (radius * 2);
                    sizeF = new SizeF(diameter, diameter);
                    arc = new RectangleF(baseRect.Location, sizeF);
                    arc.X = baseRect.Right - diameter;
                }
            }
            if (!RoundBottom)
            {
                diameter = 1;
                sizeF = new SizeF(diameter, diameter);
                arc = new RectangleF(baseRect.Location, sizeF);
                arc.X = baseRect.Right - 1;
            }
            // Whichever diameter is current, the bottom arcs sit flush with the bottom edge.
            arc.Y = baseRect.Bottom - diameter;
            path.AddArc(arc, 0, 90);
            
            //bottom left
            arc.X = baseRect.Left;
            path.AddArc(arc, 90, 90);

            path.CloseFigure();
            return path;
        }

		/// <summary>Gets a capsuled rectangle.</summary>
		/// <param name="baseRect">The base rectangle that defines capsule's
		/// ellipse areas.</param>
		/// <returns>Returns capsuled rectangle in form of a
		/// <see cref="GraphicsPath"/>.</returns>
		/// <remarks>Mind that the returning path must be disposed by the calling method.
		/// </remarks>
		public static GraphicsPath GetCapsule(RectangleF baseRect)
		{
			float diameter;
			System.Drawing.RectangleF arc;
			System.Drawing.Drawing2D.GraphicsPath path =
				new GraphicsPath();
			try
			{
				// The shorter side sets the diameter, so the two end caps are half circles.
				if (baseRect.Width > baseRect.Height)
				{
					// return horizontal capsule 
					diameter = baseRect.Height;
					SizeF sizeF = new SizeF(diameter, diameter);
					arc = new RectangleF(baseRect.Location, sizeF);
					path.AddArc(arc, 90, 180);
					arc.X = baseRect.Right - diameter;
					path.AddArc(arc, 270, 180);
				}
				else if (baseRect.Width < baseRect.Height)
				{
					// return vertical capsule 
					diameter = baseRect.Width;
					SizeF sizeF = new SizeF(diameter, diameter);
					arc = new RectangleF(baseRect.Location, sizeF);
					path.AddArc(arc, 180, 180);
					arc.Y = baseRect.Bottom - diameter;
					path.AddArc(arc, 0, 180);
				}
				else
				{
					// return circle
					path.AddEllipse(baseRect);
				}
			}
			catch (Exception)
			{
				// If building the arcs throws, the shape falls back to an ellipse inscribed in the
				// rectangle.
				path.AddEllipse(baseRect);
			}
			finally
			{
				path.CloseFigure();
			}
			return path;
		}

		#region Outer

        /// <summary>Paints the panel.</summary>
        private void TitledPanel_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            e.Graphics.FillRectangle(Brushes.Transparent, ClientRectangle);
            //Rendering the shape
            Rectangle rect = ClientRectangle;
            // With a picture, the whole shape moves down a third of the picture's height so the
            // picture overhangs the top edge; 24 pixels give an 8-pixel shift.
            float PicturePad = (Picture1.Height / 3.0f);
            if(this.TitleImage == null) { PicturePad = 0; }
            
            // Removing the border width keeps the pen's stroke inside the client area.
            rect.Width = rect.Width - mBorderWidth;
            rect.Height -= (mBorderWidth + (int)PicturePad);
            rect.Y = rect.Y + (int)PicturePad;
            // Declare a brush object
            LinearGradientBrush gBrush;
            // Get the fill direction and compute the gradient slope
            if (FillVertical)
            {
                // Declare a brush object
                gBrush = new LinearGradientBrush(new Point(rect.X, rect.Y),
                new Point(rect.X, rect.Y + rect.Height - 1), mFillColor , mFillToColor );
            }
            else
            {
                // Declare a brush object
                gBrush = new LinearGradientBrush(new Point(rect.X, rect.Y),
                new Point(rect.Width - 1, rect.Y), mFillColor , mFillToColor);
            }
            // Declare graphics path
            GraphicsPath path = GetRoundedRect(rect, mRadius, RoundBottom, RoundTop);
            // Draw the graphics
            e.Graphics.FillPath(gBrush, path);
            path.Dispose();
            gBrush.Dispose();

            #region Title
            // Title text starts after the picture's right edge, for example 6 + 24 = 30.
            float ImageX = 0;
            if (this.TitleImage != null)
            {
                ImageX = Picture1.Width + Picture1.Left;
            }

            Rectangle TitleArea = rect;
            TitleArea.Height = this.TopPadding;
            // Clipping to the title strip, then drawing a shape twice as tall with no bottom
            // rounding, gives rounded top corners and a straight bottom edge at the separator.
            Region OldClip = e.Graphics.Clip;
            e.Graphics.SetClip(TitleArea);
            //The title should exend below
            TitleArea.Height = TitleArea.Height + TopPadding;


            // Declare graphics path
            GraphicsPath TitlePath = GetRoundedRect(TitleArea, mRadius, false, RoundTop);

            // Get the fill direction and compute the gradient slope
			if(mTitleFillVertical)
			{
				// Declare a brush object
				gBrush = new LinearGradientBrush(new Point(0, 0),
				new Point(0, TitleArea.Height -mRadius), mTitleFromColor, mTitleToColor);
			}
			else
			{
				// Declare a brush object
				gBrush = new LinearGradientBrush(new Point(0, TitleArea.Height - mRadius),
				new Point(TitleArea.Width, 0), mTitleFromColor, mTitleToColor);
			}
			//Now define the focus
			gBrush.SetSigmaBellShape(GradientFocus, GradientScale);
			// Draw the Title
            e.Graphics.FillPath(gBrush, TitlePath);
            //Release resources
            e.Graphics.Clip = OldClip;
            OldClip.Dispose();
            // The clip is restored before the border is drawn so the border is not limited to the
            // title area.
            TitlePath.Dispose();
            gBrush.Dispose();
            #endregion

            #region Border 

            //Declare a graphics path
            GraphicsPath graPath = GetRoundedRect(rect, mRadius, RoundBottom, RoundTop);
            //Declare pen to draw the border
            Pen BorderPen = new Pen(mBorderColor, mBorderWidth);
            //Draw the border
            e.Graphics.DrawPath(BorderPen, graPath);
            //Draw the line below the Title
            PointF StartPoint = new PointF(rect.X, rect.Y + mTopPadding);
            // The separator, like the title text, is drawn only while the title shows.
            PointF EndPoint = new PointF(rect.X + rect.Width - 1, StartPoint.Y);
            if (ShowTitle) { e.Graphics.DrawLine(BorderPen, StartPoint, EndPoint); }
            BorderPen.Dispose();
            //Release resources
            graPath.Dispose();
            #endregion

            #region Multiline 
            SizeF titleSize = e.Graphics.MeasureString(mTitle, mFont);
            //Rendering the Title
            PointF titlePoint = new PointF(mRadius, (mTopPadding - titleSize.Height) / 2.0f);
            //If no picuture is there then then create space, else add to the end of the picture
            titlePoint.X = titlePoint.X + ImageX;
            titlePoint.Y = titlePoint.Y + PicturePad;
			SolidBrush TitleBrush = new SolidBrush(mTitleTextColor);
            if (ShowTitle) { e.Graphics.DrawString(this.mTitle, this.mFont, TitleBrush, titlePoint); }
			TitleBrush.Dispose();
			#endregion

            if(this.Icon != null)
			{
                // The icon is drawn at the origin, 6 pixels smaller than the title height.
                Rectangle IconArea = new Rectangle(0,0,this.TopPadding-6, this.TopPadding-6);
                e.Graphics.DrawImage(this.Icon, IconArea);
			}

        }

        #endregion

		private void TitledPanel_Resize(object sender, EventArgs e)
		{
            Invalidate();
		}

 
	}
}
