/*
 * Wraps one flat, borderless Button that fills a user control, and turns its click into a
 * TakeActionEvent carrying the integer tag given at construction. The control's ForeColor and
 * BackColor are copied onto the button whenever they change. The pressed and hover colours pass
 * straight through to the button's flat appearance, which is how CTaskPane restyles it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TaskPanelLibrary
{
    public sealed class CTaskPaneAction : UserControl

    {
        #region Define

        private IContainer components;
        private Button btnAction;
        public delegate void TakeAction(object sender, int Tag);
        public event TakeAction TakeActionEvent;
        #endregion Define
        #region Constructor

        public CTaskPaneAction(int Tag)
        {
            AfterInit();
            // The tag is stored boxed in the button's Tag and unboxed as an int on each click.
            btnAction.Tag = Tag;
            // Replaces the white text colour set in AfterInit with the control's current
            // ForeColor.
            btnAction.ForeColor = this.ForeColor;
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
            btnAction = new Button();
            SuspendLayout();
            btnAction.AutoSize = true;
            btnAction.BackColor = Color.LightGreen;
            btnAction.Dock = DockStyle.Fill;
            btnAction.FlatAppearance.BorderSize = 0;
            btnAction.FlatAppearance.MouseDownBackColor = Color.FromArgb(255, 128, 0);
            btnAction.FlatAppearance.MouseOverBackColor = Color.FromArgb(0, 192, 0);
            btnAction.FlatStyle = FlatStyle.Flat;
            btnAction.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            btnAction.ForeColor = Color.White;
            btnAction.Location = new Point(0, 0);
            btnAction.Margin = new Padding(0);
            btnAction.Name = "btnAction";
            btnAction.Size = new Size(209, 21);
            btnAction.TabIndex = 1;
            btnAction.Text = "Add Attachment..";
            btnAction.TextAlign = ContentAlignment.TopLeft;
            btnAction.UseVisualStyleBackColor = false;
            btnAction.Click += new EventHandler(btnAction_Click);

            AutoScaleDimensions = new SizeF(6.0F, 13.0F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.Transparent;
            Controls.Add(btnAction);
            Margin = new Padding(0);
            Name = "CTaskPaneAction";
            Size = new Size(209, 21);
            Load += new EventHandler(CTaskPaneAction_Load);
            ForeColorChanged += new EventHandler(CTaskPaneAction_ForeColorChanged);
            BackColorChanged += new EventHandler(CTaskPaneAction_BackColorChanged);
            ResumeLayout(false);
            PerformLayout();
        } //AfterInit

        #endregion Constructor
        #region Event Declarations

        #endregion Event Declarations
        #region Properties Declarations

        /// <summary>
        /// Reads and writes the button's caption; after a write the control takes the button's
        /// current size.
        /// </summary>
        public string Text
        {
            get { return btnAction.Text; }
            set
            {
                btnAction.Text = value;

                this.Size = btnAction.Size;
            }
        }

        #endregion Properties Declarations
        #region Procedures

        #endregion Procedures
        #region Events

        /// <summary>
        /// Matches the control's height to the button's once the control is loaded.
        /// </summary>
        private void CTaskPaneAction_Load(object sender, EventArgs e)
        {
            Height = btnAction.Height;
        }

        private void btnAction_Click(object sender, EventArgs e)
        {
            if (TakeActionEvent != null)
            {
                TakeActionEvent(this, (int) btnAction.Tag);
            }
        }

        /// <summary>
        /// Keeps the button's text colour in step with the control's, so setting ForeColor from
        /// outside recolours the caption; the BackColor handler below does the same for the
        /// background.
        /// </summary>
        private void CTaskPaneAction_ForeColorChanged(object sender, EventArgs e)
        {
            btnAction.ForeColor = this.ForeColor;
        }

        private void CTaskPaneAction_BackColorChanged(object sender, EventArgs e)
        {
            btnAction.BackColor = this.BackColor;
        }

        #endregion Events

        /// <summary>
        /// Colours the button shows while pressed and while hovered; CTaskPane sets both on every
        /// layout pass.
        /// </summary>
        public Color ButtonDownColor
        {
            get { return btnAction.FlatAppearance.MouseDownBackColor; }
            set { btnAction.FlatAppearance.MouseDownBackColor = value; }
        }

        public Color ButtonMouseOverColor
        {
            get { return btnAction.FlatAppearance.MouseOverBackColor; }
            set { btnAction.FlatAppearance.MouseOverBackColor = value; }
        }
    }
}
