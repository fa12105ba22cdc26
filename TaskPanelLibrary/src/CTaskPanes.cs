/*
 * A container control that stacks task panes top to bottom over a vertical gradient background and
 * passes their action events on to its own subscribers. AddPane creates each pane and records it
 * in order. Every appearance setter stores its value and calls the private PerformLayout, which
 * runs ComputeMetrics and repaints only after Load has set loaded. ComputeMetrics copies the
 * shared styling into each pane, sizes every pane to one common width and places them down the
 * control.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Drawing;

namespace TaskPanelLibrary
{
	public sealed class CTaskPanes : UserControl
	{
		public CTaskPanes()
		{
			InitializeComponent();
			// Both pane fonts start as the control's own Font, so ComputeMetrics always has a font
			// to hand to panes even if neither font property is set.
			titleFont = Font;
			actionFont = Font;
		}

		#region Events
		/// <summary>
		/// Subscribers get the sender and tag unchanged from the pane's own event, through
		/// p_TakeAction.
		/// </summary>
		public delegate void TakeAction(object sender, int Tag);
		public event TakeAction TakeActionEvent;
		#endregion

		#region Appearence
		#region Colors
		/// <summary>
		/// Values set before Load are only stored here; they reach the panes at the ComputeMetrics
		/// call in CTaskPanes_Load.
		/// </summary>
		Color topColor = Color.DarkGreen; public Color TopColor {get { return this.topColor; } set { this.topColor = value; this.PerformLayout();  } }
		Color bottomColor = Color.Green; public Color BottomColor {get {return this.bottomColor; } set { this.bottomColor = value; this.PerformLayout();  } }
		
		
		Color paneTopColor = Color.DarkGreen; public Color TaskPaneTopColor {get { return this.paneTopColor; } set { this.paneTopColor = value; this.PerformLayout();  } }

		Color buttonDownColor = Color.Orange; public Color ButtonDownColor { get { return this.buttonDownColor; } set { this.buttonDownColor = value; this.PerformLayout();  } }
		Color buttonMouseOverColor = Color.LightGreen; public Color ButtonMouseOverColor { get { return this.buttonMouseOverColor; } set { this.buttonMouseOverColor = value; this.PerformLayout();  } }
		int postTitleMargin = 4; public int PostTitleMargin { get { return this.postTitleMargin; } set { this.postTitleMargin = value; this.PerformLayout();  } }
		public int MinPaneWidth { get { return minPaneWidth; } set { minPaneWidth = value; PerformLayout(); } }
		int postActionsMargin = 4; public int PostActionsMargin { get { return this.postActionsMargin; } set { this.postActionsMargin = value; this.PerformLayout();  } }
		Color paneTitleForeColor = Color.Black; public Color TaskPaneTitleForeColor { get { return this.paneTitleForeColor; } set { this.paneTitleForeColor = value; this.PerformLayout();  } }
		Color paneActionForeColor = Color.Black; public Color TaskPaneActionForeColor { get { return this.paneActionForeColor; } set { this.paneActionForeColor = value; this.PerformLayout();  } }
		Color paneActionBackColor = Color.Blue; public Color TaskPaneActionBackColor { get { return this.paneActionBackColor; } set { this.paneActionBackColor = value; this.PerformLayout();  } }
		Color paneBottomColor = Color.Green; public Color TaskPaneBottomColor { get { return this.paneBottomColor; } set { this.paneBottomColor = value; this.PerformLayout();  } }
		#endregion
		#region Fonts
		int actionLeftMargin = 10; public int TaskPaneActionLeftMargin { get { return this.actionLeftMargin; } set { this.actionLeftMargin = value; this.PerformLayout();  } }
		int actionRightMargin = 10; public int TaskPaneActionRightMargin { get { return this.actionRightMargin; } set { this.actionRightMargin = value; this.PerformLayout();  } }
		int actionYMargin = 10; public int TaskPaneActionYMargin { get { return this.actionYMargin; } set { this.actionYMargin = value; this.PerformLayout();  } }
		Font titleFont; public Font TaskPaneTitleFont { get { return this.titleFont; } set { this.titleFont = value; this.PerformLayout();  } }
		Font actionFont ;public Font TaskPaneActionFont { get { return this.actionFont; } set { this.actionFont = value; this.PerformLayout();  } }
		#endregion
		#endregion
		
		#region Panel Layout

		#region Fields
		/// <summary>
		/// Set only in CTaskPanes_Load; until then PerformLayout does nothing.
		/// </summary>
		bool loaded;
		/// <summary>
		/// Insertion order here is the top-to-bottom order used by ComputeMetrics.
		/// </summary>
		ArrayList panes = new ArrayList();
		#endregion
		#region Properties
		public Color TaskPaneTitleFromColor { get { return this.titleFromColor; } set { this.titleFromColor = value; this.PerformLayout();  } }
		public Color TaskPaneTitleToColor { get { return this.titleToColor; } set { this.titleToColor = value; this.PerformLayout();  } }
		int cornerRadius = 10;
		Color shadowColor = Color.Gray;
		public int TaskPaneCornerRadius {
			get {
				return this.cornerRadius;
			}
			set {
				this.cornerRadius = value;
				this.PerformLayout();
			}
		}
		Color titleFromColor = Color.PaleGreen;
		Color titleToColor = Color.White;
		#endregion
		#region Methods
		/// <summary>
		/// No layout runs here; the new pane is styled and placed at the next ComputeMetrics, at
		/// Load or from any appearance setter.
		/// </summary>
		public CTaskPane AddPane(string Title)
		{
			CTaskPane Pane = new CTaskPane();
			panes.Add(Pane);
			Controls.Add(Pane);
			Pane.Title = Title;
			return Pane;
		}
		#region Rezising
		public int FirstPaneYOffset { get { return firstPaneYOffset; } set { firstPaneYOffset = value; PerformLayout(); } }
		public int SecondPaneYOffset { get { return secondPaneYOffset; } set { secondPaneYOffset = value; PerformLayout(); } }
		public int PaneXOffset { get { return paneXOffset; } set { paneXOffset = value; PerformLayout(); } }
		public int DesiredWidth
		{
			get
			{
				// Adds the side offset on both sides, e.g. paneWidth 180 and PaneXOffset 10 give
				// 200; before the first layout paneWidth is still its default of 10.
				if (MinPaneWidth > paneWidth) { return MinPaneWidth + 2 * PaneXOffset; }
				return paneWidth + 2 * PaneXOffset;
			}
		}
		/// <summary>
		/// Two passes are needed because the common width must be known from every pane before any
		/// pane is given its width and asked to lay out its actions.
		/// </summary>
		private void ComputeMetrics()
		{
			// Starting from MinPaneWidth means the result is never narrower than it, however
			// narrow each pane's DesiredWidth is.
			paneWidth = MinPaneWidth;

			int y = firstPaneYOffset;
			int x = PaneXOffset;

			foreach (CTaskPane p in panes)
			{
				p.TopColor = paneTopColor;
				p.BottomColor = paneBottomColor;
				p.Font = titleFont;
				p.ActionFont = actionFont;
				p.TitleFromColor = titleFromColor;
				p.TitleToColor = titleToColor;
				p.Radius = cornerRadius;
				p.ForeColor = paneTitleForeColor;
				p.ActionForeColor = paneActionForeColor;
				p.ActionBackColor = paneActionBackColor;
				p.LeftMargin = actionLeftMargin;
				p.RightMargin = actionRightMargin;
				p.ActionMargin = actionYMargin;
				p.ShadowColor = shadowColor;
				p.PostTitleMargin = postTitleMargin;
				p.ButtonDownColor = buttonDownColor;
				p.ButtonMouseOverColor = buttonMouseOverColor;
				if(p.DesiredWidth > paneWidth)
				{
					paneWidth = (p.DesiredWidth);
				}
			}

			foreach (CTaskPane p in panes)
			{
				p.Left = x;
				p.Top = y;
				p.Width = paneWidth;
				// Each pane's height is what RePositionAllActions returns plus postActionsMargin,
				// and the next pane starts secondPaneYOffset below it; e.g. offsets of 10, heights
				// 80 and 60, margin 4 put the panes at tops 10 and 104.
				int Height = p.RePositionAllActions();
				Height += postActionsMargin;
				p.Height = Height;
				y += Height + secondPaneYOffset;
				// Removing before adding keeps exactly one handler per pane, since this loop runs
				// on every layout pass.
				p.TakeActionEvent -= new CTaskPane.TakeAction(p_TakeAction);
				p.TakeActionEvent += new CTaskPane.TakeAction(p_TakeAction);
			}
		}

		void p_TakeAction(object sender, int tag)
		{
			// The event is null when nothing has subscribed, so raising it unchecked would throw.
			if (TakeActionEvent != null) { TakeActionEvent(sender, tag); }
		}
		#endregion
		/// <summary>
		/// Only forwards to the pane; no layout pass runs, so the pane's height is refreshed at the
		/// next ComputeMetrics.
		/// </summary>
		public void AddOption(CTaskPane Pane, string Option, int Tag)
		{
			Pane.AddOption(Option, Tag);
		}
		public Color TaskPaneShadowColor { get { return this.shadowColor; } set { this.shadowColor = value; this.PerformLayout(); } }
		private int GetTitleHeight() { return TextRenderer.MeasureText("A", Font).Height; }
		#endregion
		/// <summary>
		/// The private method is the one called by every setter in this class; before Load it skips
		/// both the layout and the repaint.
		/// </summary>
		private void PerformLayout()
		{
			if (loaded)
			{
				ComputeMetrics();
				Invalidate();
			}
		}
		private void CTaskPanes_Load(object sender, EventArgs e)
		{
			loaded = true;
			ComputeMetrics();
		}
		private void PaneResize(object sender, EventArgs e)
		{
			// A size change only repaints, because the background gradient spans the full height;
			// pane positions do not depend on the control's size.
			Invalidate();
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
		
		int minPaneWidth = 0;
		private void CTaskPanes_Paint(object sender, PaintEventArgs e)
		{
			Rectangle rect = ClientRectangle;
			// With zero height the gradient's two end points would coincide, which
			// LinearGradientBrush does not accept.
			if (rect.Height == 0 || ClientRectangle.Width == 0) { return; }
			
			LinearGradientBrush br = new LinearGradientBrush(new Point(0, 0), new Point(0, Height), topColor , bottomColor);
			e.Graphics.FillRectangle(br, ClientRectangle);
			br.Dispose();
		}

		private System.ComponentModel.IContainer components;
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// CTaskPanes
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.DoubleBuffered = true;
			this.Name = "CTaskPanes";
			this.Size = new System.Drawing.Size(345, 504);
			this.Load += new System.EventHandler(this.CTaskPanes_Load);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.CTaskPanes_Paint);
			this.SizeChanged += new System.EventHandler(this.PaneResize);
			this.ResumeLayout(false);

		}

		#endregion

		/// <summary>
		/// Layout defaults in pixels; paneWidth is overwritten by each ComputeMetrics pass.
		/// </summary>
		private int paneWidth = 10;
		private int firstPaneYOffset = 10;
		private int secondPaneYOffset = 10;
		private int paneXOffset = 10;
	}
}
