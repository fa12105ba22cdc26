/*
 * A summary dialog that, once visible, hands the retrieved directory list to whoever subscribed to
 * UpdatesFromWeb and then shows the counts. The subscriber runs synchronously inside the Shown
 * handler and can report its counts through NumNew, NumUpdates and NumObsolete. Each of those
 * setters calls Refresh, which repaints the label at once even though the UI thread is busy.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CalteLix
{
    public partial class FormWebUpdateHandler : Form
    {
        #region Delegates

        /// <summary>
        /// Subscribers receive the form itself, so they can post counts through NumNew, NumUpdates
        /// and NumObsolete while they work, along with the same list object the constructor was
        /// given.
        /// </summary>
        public delegate void UpdatesFromWebHandler(FormWebUpdateHandler frm, List<CDirectoryStatus> DirStatsFromWeb);

        #endregion

        #region Events

        /// <summary>
        /// Raised only from the Shown handler, and Shown fires just the first time a form is
        /// displayed, so subscribers must be attached before the form is first shown.
        /// </summary>
        public event UpdatesFromWebHandler UpdatesFromWeb;

        #endregion

        #region Private Properties

        /// <summary>
        /// Kept as the caller's list object; when a subscriber exists, a null list makes the Shown
        /// handler throw NullReferenceException at the Count read.
        /// </summary>
        List<CDirectoryStatus> mDirStatsFromWeb;
        private System.Windows.Forms.Label lblNumNew;
        private System.Windows.Forms.Label lblNumUpdatesTitle;
        private System.Windows.Forms.Label lblNumUpdates;
        private System.Windows.Forms.Label lblNumNewTitle;
        private System.Windows.Forms.Label lblNumObsolete;
        private System.Windows.Forms.Label lblNumObsoleteTitle;
        private System.Windows.Forms.Label lblNumDirectories;
        private System.Windows.Forms.Label lblNumDirectoriesTitle;
        private System.Windows.Forms.Button btnOk;
        #endregion

        #region Constructors

        public FormWebUpdateHandler(List<CDirectoryStatus> DirStatsFromWeb)
        {
            // Must run before anything else here because it creates btnOk and the labels that the
            // Shown handler and the count setters write to.
            this.InitializeComponent();

            mDirStatsFromWeb = DirStatsFromWeb;
            // Shown fires after the form is on screen, so the dialog is already visible when the
            // subscriber starts blocking the UI thread.
            this.Shown += new EventHandler(this.FormWebUpdateHandler_Shown);
        }
        #endregion

        /// <summary>
        /// OK stays disabled while subscribers run, so it cannot be pressed mid-update. With no
        /// subscriber the directory count keeps 0, no message appears and OK is simply enabled.
        /// </summary>
        void FormWebUpdateHandler_Shown(object sender, EventArgs e)
        {
            if (this.UpdatesFromWeb != null)
            {
                this.btnOk.Enabled = false;

                // Set before the event is raised so the retrieved count is visible during the
                // update; for example, a list of 40 entries shows 40.
                lblNumDirectories.Text = mDirStatsFromWeb.Count.ToString();
                this.UpdatesFromWeb(this, mDirStatsFromWeb);
                // MessageBox.Show blocks until dismissed, so OK is re-enabled only after the user
                // closes this message.
                MessageBox.Show(Core.Messages.WEB_UPDATE_COMPLETE, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            this.btnOk.Enabled = true;
        }

        #region Public Properties

        /// <summary>
        /// Writes to the label beside the New Directories title, which is the field named
        /// lblNumUpdates.
        /// </summary>
        public int NumNew
        {
            set { lblNumUpdates.Text = value.ToString(); this.Refresh(); }
        }

        /// <summary>
        /// Writes to the label beside the Updated Directories title, which is the field named
        /// lblNumNew.
        /// </summary>
        public int NumUpdates
        {
            set { lblNumNew.Text = value.ToString(); this.Refresh(); }
        }

        public int NumObsolete
        {
            // Unlike the other two setters, this one writes to the label beside its own title,
            // Deleted Directories.
            set { lblNumObsolete.Text = value.ToString(); this.Refresh(); }
        }

        #endregion

        /// <summary>
        /// Setting DialogResult closes the form when it was opened with ShowDialog; this matters
        /// because ControlBox is false, so the window has no close button.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblNumUpdatesTitle = new System.Windows.Forms.Label();
            this.lblNumNew = new System.Windows.Forms.Label();
            this.lblNumNewTitle = new System.Windows.Forms.Label();
            this.lblNumUpdates = new System.Windows.Forms.Label();
            this.lblNumDirectories = new System.Windows.Forms.Label();
            this.lblNumDirectoriesTitle = new System.Windows.Forms.Label();
            this.lblNumObsolete = new System.Windows.Forms.Label();
            this.lblNumObsoleteTitle = new System.Windows.Forms.Label();
            this.btnOk = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblNumUpdatesTitle
            // 
            this.lblNumUpdatesTitle.AutoSize = true;
            this.lblNumUpdatesTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblNumUpdatesTitle.Location = new System.Drawing.Point(85, 32);
            this.lblNumUpdatesTitle.Name = "lblNumUpdatesTitle";
            this.lblNumUpdatesTitle.Size = new System.Drawing.Size(121, 13);
            this.lblNumUpdatesTitle.TabIndex = 2;
            this.lblNumUpdatesTitle.Text = "Updated Directories:";
            // 
            // lblNumNew
            // 
            this.lblNumNew.AutoSize = true;
            this.lblNumNew.Location = new System.Drawing.Point(216, 32);
            this.lblNumNew.Name = "lblNumNew";
            this.lblNumNew.Size = new System.Drawing.Size(13, 13);
            this.lblNumNew.TabIndex = 1;
            this.lblNumNew.Text = "0";
            // 
            // lblNumNewTitle
            // 
            this.lblNumNewTitle.AutoSize = true;
            this.lblNumNewTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblNumNewTitle.Location = new System.Drawing.Point(110, 57);
            this.lblNumNewTitle.Name = "lblNumNewTitle";
            this.lblNumNewTitle.Size = new System.Drawing.Size(96, 13);
            this.lblNumNewTitle.TabIndex = 3;
            this.lblNumNewTitle.Text = "New Directories:";
            // 
            // lblNumUpdates
            // 
            this.lblNumUpdates.AutoSize = true;
            this.lblNumUpdates.Location = new System.Drawing.Point(216, 57);
            this.lblNumUpdates.Name = "lblNumUpdates";
            this.lblNumUpdates.Size = new System.Drawing.Size(13, 13);
            this.lblNumUpdates.TabIndex = 4;
            this.lblNumUpdates.Text = "0";
            // 
            // lblNumDirectories
            // 
            this.lblNumDirectories.AutoSize = true;
            this.lblNumDirectories.Location = new System.Drawing.Point(216, 9);
            this.lblNumDirectories.Name = "lblNumDirectories";
            this.lblNumDirectories.Size = new System.Drawing.Size(13, 13);
            this.lblNumDirectories.TabIndex = 5;
            this.lblNumDirectories.Text = "0";
            // 
            // lblNumDirectoriesTitle
            // 
            this.lblNumDirectoriesTitle.AutoSize = true;
            this.lblNumDirectoriesTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblNumDirectoriesTitle.Location = new System.Drawing.Point(12, 9);
            this.lblNumDirectoriesTitle.Name = "lblNumDirectoriesTitle";
            this.lblNumDirectoriesTitle.Size = new System.Drawing.Size(198, 13);
            this.lblNumDirectoriesTitle.TabIndex = 0;
            this.lblNumDirectoriesTitle.Text = "Number Directories Retrieved:";
            // 
            // lblNumObsolete
            // 
            this.lblNumObsolete.AutoSize = true;
            this.lblNumObsolete.Location = new System.Drawing.Point(216, 80);
            this.lblNumObsolete.Name = "lblNumObsolete";
            this.lblNumObsolete.Size = new System.Drawing.Size(13, 13);
            this.lblNumObsolete.TabIndex = 7;
            this.lblNumObsolete.Text = "0";
            // 
            // lblNumObsoleteTitle
            // 
            this.lblNumObsoleteTitle.AutoSize = true;
            this.lblNumObsoleteTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblNumObsoleteTitle.Location = new System.Drawing.Point(83, 80);
            this.lblNumObsoleteTitle.Name = "lblNumObsoleteTitle";
            this.lblNumObsoleteTitle.Size = new System.Drawing.Size(123, 13);
            this.lblNumObsoleteTitle.TabIndex = 6;
            this.lblNumObsoleteTitle.Text = "Deleted Directories:";
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(131, 103);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 8;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // FormWebUpdateHandler
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(341, 134);
            this.ControlBox = false;
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.lblNumObsolete);
            this.Controls.Add(this.lblNumObsoleteTitle);
            this.Controls.Add(this.lblNumDirectories);
            this.Controls.Add(this.lblNumUpdates);
            this.Controls.Add(this.lblNumNewTitle);
            this.Controls.Add(this.lblNumUpdatesTitle);
            this.Controls.Add(this.lblNumNew);
            this.Controls.Add(this.lblNumDirectoriesTitle);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "FormWebUpdateHandler";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Updating Directory Database";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
