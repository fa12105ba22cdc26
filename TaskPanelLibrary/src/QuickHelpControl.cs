/*
 * Builds a fixed "Quick Help" box: a TitledPanel docked to fill the control, holding a label and a
 * picture box. The picture box's position is worked out from the panel's width once after
 * construction and again whenever the panel's size changes, so it stays near the top-right corner.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;

namespace TaskPanelLibrary
{
    /// <summary>
    /// ParentControlDesigner lets the control accept child controls when edited in the Windows
    /// Forms designer.
    /// </summary>
    [Designer("System.Windows.Forms.Design.ParentControlDesigner,System.Design", typeof (IDesigner))]
    public sealed class QuickHelpControl : UserControl
    {
        #region Define

        private IContainer components;
        private TitledPanel TitledPanel1;
        private PictureBox PictureBox1;

        private Label Label1;
        #endregion Define
        #region ctor

        public QuickHelpControl()
        {
            AfterInit();


            // The icon is placed 5 pixels in from the panel's right edge and 3 pixels down.
            PictureBox1.Location = new Point(TitledPanel1.Width - PictureBox1.Width - 5, 3);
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
            TitledPanel1 = new TitledPanel();
            PictureBox1 = new PictureBox();
            Label1 = new Label();
            // Layout is suspended on both the panel and the control, and the picture box setup
            // sits between BeginInit and EndInit, so the property changes below are applied
            // together rather than one by one.
            TitledPanel1.SuspendLayout();
            ((ISupportInitialize) (PictureBox1)).BeginInit();
            SuspendLayout();
            TitledPanel1.BackColor = Color.Transparent;
            TitledPanel1.BorderColor = Color.FromArgb(103, 130, 173);
            TitledPanel1.BorderStyle = BorderStyle.FixedSingle;
            TitledPanel1.BorderWidth = 1;
            TitledPanel1.Controls.Add(Label1);
            TitledPanel1.Controls.Add(PictureBox1);
            TitledPanel1.Dock = DockStyle.Fill;
            TitledPanel1.FormBorderColor = Color.White;
            TitledPanel1.GradientColor = Color.WhiteSmoke;
            TitledPanel1.GradientEnabled = true;
            TitledPanel1.ForeColor = Color.Silver;
            TitledPanel1.Glow = 0F;
            TitledPanel1.GlowColor = 0.8F;
            TitledPanel1.Image = null;
            TitledPanel1.Location = new Point(0, 0);
            TitledPanel1.Name = "TitledPanel1";
            TitledPanel1.Padding = new Padding(0, 40, 0, 0);
            TitledPanel1.Radius = 30;
            TitledPanel1.RoundBottom = false;
            TitledPanel1.DrawRoundedRect = false;
            TitledPanel1.DrawIcon = false;
            TitledPanel1.ShadowColor = Color.Black;
            TitledPanel1.ShadowWidth = 10;
            TitledPanel1.Shadow = true;
            TitledPanel1.Size = new Size(389, 341);
            TitledPanel1.TabIndex = 66;
            TitledPanel1.Text = "Quick Help";
            TitledPanel1.TextFont = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            TitledPanel1.TextGlowColor = Color.FromArgb(136, 170, 215);
            TitledPanel1.TextGlowWidth = 0.75;
            TitledPanel1.TitleForeColor = Color.Black;
            TitledPanel1.TitleGradientColor = Color.FromArgb(211, 225, 241);
            TitledPanel1.TitleHeight = 35;
            // Registered here so every later resize of the panel, including one caused by docking
            // into a resized control, moves the icon.
            TitledPanel1.SizeChanged += new EventHandler(TitledPanel1_SizeChanged);
            PictureBox1.Image = CImageList.Image(3);
            PictureBox1.Location = new Point(259, 2);
            PictureBox1.Name = "PictureBox1";
            PictureBox1.Size = new Size(36, 33);
            PictureBox1.TabIndex = 66;
            PictureBox1.TabStop = false;
            Label1.AutoSize = true;
            Label1.ForeColor = Color.Black;
            Label1.Location = new Point(62, 79);
            Label1.Name = "Label1";
            Label1.Size = new Size(35, 13);
            Label1.TabIndex = 67;
            Label1.Text = "Label1";
            AutoScaleDimensions = new SizeF(6.0F, 13.0F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(TitledPanel1);
            Name = "QuickHelpControl";
            Size = new Size(389, 341);
            TitledPanel1.ResumeLayout(false);
            TitledPanel1.PerformLayout();
            ((ISupportInitialize) (PictureBox1)).EndInit();
            ResumeLayout(false);
        }

        #endregion
        #region Event Procedures

        /// <summary>
        /// Works out the icon position from the panel's new width with the same formula as the
        /// constructor.
        /// </summary>
        private void TitledPanel1_SizeChanged(object sender, EventArgs e)
        {
            PictureBox1.Location = new Point(TitledPanel1.Width - PictureBox1.Width - 5, 3);
        }

        #endregion Event Procedures
    }
}
