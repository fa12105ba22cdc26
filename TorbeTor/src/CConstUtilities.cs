/*
 * Formats dates by a numeric style code, and shows a dialog that runs an email confirmer and
 * reports its progress. The dialog creates an EmailConfirmer in its constructor, subscribes to its
 * four events, and starts the run with ClickConfirmationEmails when the form is first shown. Each
 * event handler forwards to a setter. When called off the UI thread, the setter posts itself back
 * with BeginInvoke, then updates a label or the link list, or shows an error box. When the
 * confirmer finishes, or the user presses Close, its error-message handlers are cleared, and Close
 * also sets DialogResult to end the dialog.
 */
using System;
using System.Windows.Forms;

namespace TorbeTor
{
    /// <summary>
    /// Turns a date into text by a numeric style code.
    /// </summary>
    public sealed class CDateFormatter
    {
        public CDateFormatter()
        {
        }

        /// <summary>
        /// Explicit patterns exist only for codes 1 to 11. Code 12, 0 and any other value use the
        /// current culture's short date pattern.
        /// </summary>
        public static int NumberOfDateFormats()
        {
            // The count is a fixed number, not derived from the switch in DateToString, so adding
            // or removing a case there needs this value changed by hand.
            return 12;
        }

        public static string DateToString(int Format, DateTime Value)
        {
            // Month names and the "/" separator come from the current culture. For example, 5
            // March 2024 with code 2 gives "05-Mar-2024" under an English culture, and code 5 may
            // print other separators elsewhere. Codes 7 and 8 give the same text as 1 and 2.
            switch (Format)
            {
                case 1:
                    // For 5 March 2024 under an English culture this gives "05 March 2024", and
                    // code 3 below gives "05 March 24".
                    return string.Format("{0:dd MMMM yyyy}", Value);
                case 2:
                    return string.Format("{0:dd-MMM-yyyy}", Value);
                case 3:
                    return String.Format("{0:dd MMMM yy}", Value);
                case 4:
                    return string.Format("{0:dd-MMM-yy}", Value);
                case 5:
                    return string.Format("{0:dd/MM/yyyy}", Value);
                case 6:
                    return string.Format("{0:dd/MM/yy}", Value);
                case 7:
                    return Value.ToString("dd MMMM yyyy");
                case 8:
                    return Value.ToString("dd-MMM-yyyy");
                case 9:
                    // The dash is a literal character, not the culture's separator, so 5 March
                    // 2024 gives "05-03-24" under a Gregorian calendar.
                    return Value.ToString("dd-MM-yy");
                case 10:
                    return Value.ToString("dd-MM-yyyy");
                case 11:
                    return Value.ToString("dd/MM/yy");
                default:
                    // This branch covers 0, 12, negative codes and anything above 12.
                    return Value.ToShortDateString();
            }
        }
    }

    /// <summary>
    /// Progress window for one confirmation run. The confirmer's events may arrive on another
    /// thread, so every setter below reposts itself to the UI thread.
    /// </summary>
    public sealed class FormConfirmationEmails : System.Windows.Forms.Form
    {
        /// <summary>
        /// Each delegate matches the signature of one setter, so BeginInvoke can call that same
        /// setter again on the UI thread with the same arguments boxed in an object array.
        /// </summary>
        private delegate void LogLineHandler(int PercentComplete, string Link);
        private delegate void StringHandler(string Message);
        private delegate void ProgressHandler(int Number, int Total);
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label m_lblProgressCounter;
        private System.Windows.Forms.Label m_lblTotalDownloadedEmails;
        private System.Windows.Forms.Label m_lblTotalDownloadedLinks;
        private System.Windows.Forms.Label m_lblTotalDownloadedLinksLbl;
        private System.Windows.Forms.ListBox m_lstListOfLinks;
        private System.Windows.Forms.SplitContainer m_spltMain;
        private System.Windows.Forms.SplitContainer m_spltDownloadInfo;
        private System.Windows.Forms.Button m_btnCancel;
        private System.Windows.Forms.FlowLayoutPanel m_pnlButtons;
        private System.Windows.Forms.Label m_lblProgressMessage;
        private System.Windows.Forms.Label m_lblProgressTitle;
        /// <summary>
        /// Created once in the constructor and kept for the form's lifetime. The finish handler and
        /// the Close button both clear its error-message handlers.
        /// </summary>
        private EmailConfirmer m_Confirmer = null;

        public FormConfirmationEmails(EmailAccountDetails AccountDetails, EmailConfirmerConfiguration Configuration)
        {
            InitializeComponent();
            m_Confirmer = new EmailConfirmer(AccountDetails, Configuration);
            // Handlers are attached before Shown starts the run, so no early event is missed.
            m_Confirmer.ConfirmerMessageHandler += new EmailConfirmer.EmailConfirmerErrorHandler(m_Confirmer_ConfirmerMessageHandler);
            m_Confirmer.ConfirmerFinishedHandler += new EmailConfirmer.EmailConfirmerHandler(m_Confirmer_ConfirmerFinishedHandler);
            m_Confirmer.ConfirmerProgress += new EmailConfirmer.EmailConfirmerProgressHandler(m_Confirmer_ConfirmerProgress);
            m_Confirmer.EmailConfirmerEmailDownloaded += new EmailConfirmer.EmailDownloadedHandler(m_Confirmer_EmailConfirmerEmailDownloaded);
            // Starting from Shown rather than the constructor ensures the window handle exists,
            // which BeginInvoke needs.
            this.Shown += new EventHandler(FormConfirmationEmails_Shown);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Two horizontal split containers with fixed splitters. The outer one puts the status area
        /// above a 40-pixel button bar, and the inner one puts a 52-pixel strip of status labels
        /// above the link list.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_lblProgressCounter = new System.Windows.Forms.Label();
            this.m_lblTotalDownloadedEmails = new System.Windows.Forms.Label();
            this.m_lblTotalDownloadedLinks = new System.Windows.Forms.Label();
            this.m_lblTotalDownloadedLinksLbl = new System.Windows.Forms.Label();
            this.m_lstListOfLinks = new System.Windows.Forms.ListBox();
            this.m_spltMain = new System.Windows.Forms.SplitContainer();
            this.m_lblProgressMessage = new System.Windows.Forms.Label();
            this.m_lblProgressTitle = new System.Windows.Forms.Label();
            this.m_spltDownloadInfo = new System.Windows.Forms.SplitContainer();
            this.m_pnlButtons = new System.Windows.Forms.FlowLayoutPanel();
            this.m_btnCancel = new System.Windows.Forms.Button();
            this.m_spltMain.Panel1.SuspendLayout();
            this.m_spltMain.Panel2.SuspendLayout();
            this.m_spltMain.SuspendLayout();
            this.m_spltDownloadInfo.Panel1.SuspendLayout();
            this.m_spltDownloadInfo.Panel2.SuspendLayout();
            this.m_spltDownloadInfo.SuspendLayout();
            this.m_pnlButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_lblProgressCounter
            // 
            this.m_lblProgressCounter.AutoSize = true;
            this.m_lblProgressCounter.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_lblProgressCounter.Location = new System.Drawing.Point(5, 7);
            this.m_lblProgressCounter.Name = "m_lblProgressCounter";
            this.m_lblProgressCounter.Size = new System.Drawing.Size(121, 13);
            this.m_lblProgressCounter.TabIndex = 0;
            this.m_lblProgressCounter.Text = "Connecting to Server...";
            // 
            // m_lblTotalDownloadedEmails
            // 
            this.m_lblTotalDownloadedEmails.AutoSize = true;
            this.m_lblTotalDownloadedEmails.Location = new System.Drawing.Point(132, 7);
            this.m_lblTotalDownloadedEmails.Name = "m_lblTotalDownloadedEmails";
            this.m_lblTotalDownloadedEmails.Size = new System.Drawing.Size(115, 13);
            this.m_lblTotalDownloadedEmails.TabIndex = 1;
            this.m_lblTotalDownloadedEmails.Text = "Downloaded Emails...";
            // 
            // m_lblTotalDownloadedLinks
            // 
            this.m_lblTotalDownloadedLinks.AutoSize = true;
            this.m_lblTotalDownloadedLinks.Location = new System.Drawing.Point(132, 32);
            this.m_lblTotalDownloadedLinks.Name = "m_lblTotalDownloadedLinks";
            this.m_lblTotalDownloadedLinks.Size = new System.Drawing.Size(74, 13);
            this.m_lblTotalDownloadedLinks.TabIndex = 4;
            this.m_lblTotalDownloadedLinks.Text = "Clicked Links...";
            // 
            // m_lblTotalDownloadedLinksLbl
            // 
            this.m_lblTotalDownloadedLinksLbl.AutoSize = true;
            this.m_lblTotalDownloadedLinksLbl.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_lblTotalDownloadedLinksLbl.Location = new System.Drawing.Point(85, 32);
            this.m_lblTotalDownloadedLinksLbl.Name = "m_lblTotalDownloadedLinksLbl";
            this.m_lblTotalDownloadedLinksLbl.Size = new System.Drawing.Size(41, 13);
            this.m_lblTotalDownloadedLinksLbl.TabIndex = 3;
            this.m_lblTotalDownloadedLinksLbl.Text = "Links:";
            // 
            // m_lblProgressTitle
            // 
            this.m_lblProgressTitle.AutoSize = true;
            this.m_lblProgressTitle.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_lblProgressTitle.Location = new System.Drawing.Point(346, 7);
            this.m_lblProgressTitle.Name = "m_lblProgressTitle";
            this.m_lblProgressTitle.Size = new System.Drawing.Size(85, 13);
            this.m_lblProgressTitle.TabIndex = 5;
            this.m_lblProgressTitle.Text = "Current Action:";
            // 
            // m_lblProgressMessage
            // 
            this.m_lblProgressMessage.AutoSize = true;
            this.m_lblProgressMessage.Location = new System.Drawing.Point(437, 7);
            this.m_lblProgressMessage.Name = "m_lblProgressMessage";
            this.m_lblProgressMessage.Size = new System.Drawing.Size(98, 13);
            this.m_lblProgressMessage.TabIndex = 6;
            this.m_lblProgressMessage.Text = "Waiting to Start...";
            // 
            // m_lstListOfLinks
            // 
            this.m_lstListOfLinks.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_lstListOfLinks.FormattingEnabled = true;
            this.m_lstListOfLinks.Location = new System.Drawing.Point(0, 0);
            this.m_lstListOfLinks.Name = "m_lstListOfLinks";
            this.m_lstListOfLinks.Size = new System.Drawing.Size(596, 134);
            this.m_lstListOfLinks.TabIndex = 5;
            // 
            // m_spltMain
            // 
            this.m_spltMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_spltMain.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.m_spltMain.IsSplitterFixed = true;
            this.m_spltMain.Location = new System.Drawing.Point(0, 0);
            this.m_spltMain.Name = "m_spltMain";
            this.m_spltMain.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // m_spltMain.Panel1
            // 
            this.m_spltMain.Panel1.Controls.Add(this.m_lblProgressMessage);
            this.m_spltMain.Panel1.Controls.Add(this.m_lblProgressTitle);
            this.m_spltMain.Panel1.Controls.Add(this.m_lblTotalDownloadedEmails);
            this.m_spltMain.Panel1.Controls.Add(this.m_lblTotalDownloadedLinks);
            this.m_spltMain.Panel1.Controls.Add(this.m_lblTotalDownloadedLinksLbl);
            this.m_spltMain.Panel1.Controls.Add(this.m_lblProgressCounter);
            // 
            // m_spltMain.Panel2
            // 
            this.m_spltMain.Panel2.Controls.Add(this.m_lstListOfLinks);
            this.m_spltMain.Size = new System.Drawing.Size(596, 194);
            this.m_spltMain.SplitterDistance = 52;
            this.m_spltMain.TabIndex = 6;
            // 
            // m_spltDownloadInfo
            // 
            this.m_spltDownloadInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_spltDownloadInfo.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.m_spltDownloadInfo.IsSplitterFixed = true;
            this.m_spltDownloadInfo.Location = new System.Drawing.Point(0, 0);
            this.m_spltDownloadInfo.Name = "m_spltDownloadInfo";
            this.m_spltDownloadInfo.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // m_spltDownloadInfo.Panel1
            // 
            this.m_spltDownloadInfo.Panel1.Controls.Add(this.m_spltMain);
            // 
            // m_spltDownloadInfo.Panel2
            // 
            this.m_spltDownloadInfo.Panel2.Controls.Add(this.m_pnlButtons);
            this.m_spltDownloadInfo.Size = new System.Drawing.Size(596, 238);
            this.m_spltDownloadInfo.SplitterDistance = 194;
            this.m_spltDownloadInfo.TabIndex = 7;
            // 
            // m_pnlButtons
            // 
            this.m_pnlButtons.Controls.Add(this.m_btnCancel);
            this.m_pnlButtons.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_pnlButtons.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.m_pnlButtons.Location = new System.Drawing.Point(0, 0);
            this.m_pnlButtons.Name = "m_pnlButtons";
            this.m_pnlButtons.Padding = new System.Windows.Forms.Padding(0, 5, 5, 0);
            this.m_pnlButtons.Size = new System.Drawing.Size(596, 40);
            this.m_pnlButtons.TabIndex = 1;
            // 
            // m_btnCancel
            // 
            this.m_btnCancel.Location = new System.Drawing.Point(513, 8);
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.Size = new System.Drawing.Size(75, 23);
            this.m_btnCancel.TabIndex = 0;
            this.m_btnCancel.Text = "Close";
            this.m_btnCancel.UseVisualStyleBackColor = true;
            this.m_btnCancel.Click += new System.EventHandler(this.m_btnCancel_Click);
            // 
            // FormConfirmationEmails
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(596, 238);
            this.Controls.Add(this.m_spltDownloadInfo);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormConfirmationEmails";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Downloading Emails";
            this.m_spltMain.Panel1.ResumeLayout(false);
            this.m_spltMain.Panel1.PerformLayout();
            this.m_spltMain.Panel2.ResumeLayout(false);
            this.m_spltMain.ResumeLayout(false);
            this.m_spltDownloadInfo.Panel1.ResumeLayout(false);
            this.m_spltDownloadInfo.Panel2.ResumeLayout(false);
            this.m_spltDownloadInfo.ResumeLayout(false);
            this.m_pnlButtons.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        private void SetClickLinkText(int PercentComplete, string Link)
        {
            // BeginInvoke does not wait, so a call from another thread returns before the list
            // changes. Posted calls still run in the order they were made.
            if(m_lstListOfLinks.InvokeRequired)
            {
                LogLineHandler oCallback = new LogLineHandler(SetClickLinkText);
                // The returned IAsyncResult is not used, and nothing waits for the posted call to
                // complete.
                IAsyncResult oResult = BeginInvoke(oCallback, new object[] { PercentComplete, Link });
            }
            else
            {
                // Already on the UI thread here, so SetActionText updates the label directly.
                SetActionText(PercentComplete.ToString() + @" %: Clicking Link...");
                // Each progress event appends one entry. Nothing in this form clears the list, so
                // it grows by one line per link reported.
                m_lstListOfLinks.Items.Add(Link);
            }
        }

        void m_Confirmer_ConfirmerProgress(object sender, int PercentComplete, string LinkDownloaded)
        {
            // The confirmer's sender is ignored. Only the percentage and the link text reach the
            // UI.
            SetClickLinkText(PercentComplete, LinkDownloaded);
        }

        private void SetCurrentLineText(int Number, int Total)
        {
            if(m_lblTotalDownloadedEmails.InvokeRequired)
            {
                ProgressHandler oCallback = new ProgressHandler(SetCurrentLineText);
                IAsyncResult oResult = BeginInvoke(oCallback, new object[] { Number, Total });
            }
            else
            {
                // For example, Number 3 and Total 10 give "3 of 10 emails downloaded.".
                m_lblTotalDownloadedEmails.Text = Number.ToString() + " of " + Total.ToString() + " emails downloaded.";
            }
        }

        void m_Confirmer_EmailConfirmerEmailDownloaded(object sender, int NumberDownloaded, int TotalToDownload)
        {
            SetCurrentLineText(NumberDownloaded, TotalToDownload);
        }

        void FormConfirmationEmails_Shown(object sender, EventArgs e)
        {
            // Shown is raised only the first time the form is displayed, so the run starts once
            // per form instance.
            m_Confirmer.ClickConfirmationEmails();
        }

        private void SetActionText(string ActionText)
        {
            if(this.InvokeRequired)
            {
                StringHandler oCallback = new StringHandler(SetActionText);
                IAsyncResult oResult = BeginInvoke(oCallback, new object[]{ActionText});
            }
            else
            {
                m_lblProgressMessage.Text = ActionText;
                // Refresh repaints at once instead of waiting for the next paint message.
                this.Refresh();
            }
        }

        private void SetProgressCounter(string ProgressString)
        {
            if (this.InvokeRequired)
            {
                // Same reposting pattern as SetActionText, but it targets the bold counter label
                // in the top-left of the status strip.
                StringHandler oCallback = new StringHandler(SetProgressCounter);
                IAsyncResult oResult = BeginInvoke(oCallback, new object[] { ProgressString });
            }
            else
            {
                m_lblProgressCounter.Text = ProgressString;
                this.Refresh();
            }
        }

        private void SetMessageBoxMessageText(string ActionText)
        {
            if(this.InvokeRequired)
            {
                StringHandler oCallback = new StringHandler(SetMessageBoxMessageText);
                // Unlike the other setters, the result of BeginInvoke is not even stored. The
                // behaviour is the same.
                this.BeginInvoke(oCallback, new object[]{ActionText});
            }
            else
            {
                m_lblTotalDownloadedLinks.Text = ActionText;
                // Only the finishing text turns the label green, matched without regard to case.
                // Nothing here sets the colour back.
                if(ActionText.ToLower().Equals(@"waiting to start..."))
                {
                    m_lblTotalDownloadedLinks.ForeColor = System.Drawing.Color.Green;
                }
            }
        }

        void m_Confirmer_ConfirmerFinishedHandler(object sender)
        {
            // The counter label, which starts as "Connecting to Server...", is replaced with the
            // final status text.
            SetProgressCounter(@"Finished Finder Confirmation Email Process...");
            // "Waiting to Start..." lowercases to exactly the string tested in
            // SetMessageBoxMessageText, so this call is what turns the links label green.
            SetMessageBoxMessageText(@"Waiting to Start...");
            // After finishing, further error messages from the confirmer no longer open a message
            // box.
            m_Confirmer.ClearConfirmerErrorMessageHandlers();
        }

        private void ShowErrorMessageText(string ErrorMessage)
        {
            if(this.InvokeRequired)
            {
                StringHandler oCallback = new StringHandler(ShowErrorMessageText);
                // Errors raised on another thread are queued behind any earlier posted updates and
                // are shown after them.
                IAsyncResult oResult = BeginInvoke(oCallback, new object[] { ErrorMessage });
            }
            else
            {
                // The box is modal and holds the UI thread until dismissed. Posted updates wait
                // behind it.
                MessageBox.Show(ErrorMessage, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        void m_Confirmer_ConfirmerMessageHandler(object sender, string Message)
        {
            // Each message from the confirmer opens its own modal box, so several errors in a row
            // produce several boxes one after another.
            ShowErrorMessageText(Message);
        }

        private void m_btnCancel_Click(object sender, EventArgs e)
        {
            // Any exception from clearing the handlers is swallowed so Close always ends the
            // dialog.
            try
            {
                // Clearing here keeps late error events from the confirmer from opening message
                // boxes over a dialog that is closing.
                m_Confirmer.ClearConfirmerErrorMessageHandlers();
            }
            catch(Exception)
            {
            }
            // Setting DialogResult closes the form when it is shown modally.
            this.DialogResult = DialogResult.OK;
        }
    }
}
