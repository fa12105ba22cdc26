using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TorbeTor
{
    public sealed class FormLoginProcessCD : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Button ButtonCancel;
        private Label labelChecking;
        private Label labelFailed;
        private TextBox textBoxShowMessages;
        private Label labelOk;
        private Timer timer1;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="LoginURL">Login URL</param>
        /// <param name="UserName">User name</param>
        /// <param name="Password">Password</param>
        /// <param name="AppVersion">Application version</param>
        public FormLoginProcessCD(string LoginURL, string UserName, string Password, string AppVersion)
        {
            InitializeComponent();
            TheRawData = "";
            m_Format = "";
            TheLatestVersion = "";
            m_UserName = UserName;
            m_Password = Password;
            m_AppVersion = AppVersion;
            m_Data = "";
            m_Login = new CLogin(LoginURL);
            TurnOffVisibleStatus();
        }

        /// <summary>
        /// Constructor with additional data
        /// </summary>
        /// <param name="LoginURL">Login URL</param>
        /// <param name="UserName">User name</param>
        /// <param name="Password">Password</param>
        /// <param name="AppVersion">Application version</param>
        /// <param name="Data">Additional data</param>
        public FormLoginProcessCD(string LoginURL, string UserName, string Password, string AppVersion, string Data)
        {
            InitializeComponent();
            TheRawData = "";
            m_UserName = UserName;
            m_Password = Password;
            m_AppVersion = AppVersion;
            m_Data = Data;
            m_Login = new CLogin(LoginURL);
            TurnOffVisibleStatus();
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.ButtonCancel = new System.Windows.Forms.Button();
            this.labelChecking = new System.Windows.Forms.Label();
            this.labelFailed = new System.Windows.Forms.Label();
            this.textBoxShowMessages = new System.Windows.Forms.TextBox();
            this.labelOk = new System.Windows.Forms.Label();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();

            this.ButtonCancel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ButtonCancel.Location = new System.Drawing.Point(144, 180);
            this.ButtonCancel.Name = "ButtonCancel";
            this.ButtonCancel.Size = new System.Drawing.Size(80, 23);
            this.ButtonCancel.TabIndex = 6;
            this.ButtonCancel.Text = "Cancel";
            this.ButtonCancel.UseVisualStyleBackColor = true;
            this.ButtonCancel.Click += new System.EventHandler(this.ButtonCancel_Click);

            this.labelChecking.AutoSize = true;
            this.labelChecking.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelChecking.Location = new System.Drawing.Point(13, 13);
            this.labelChecking.Name = "labelChecking";
            this.labelChecking.Size = new System.Drawing.Size(143, 14);
            this.labelChecking.TabIndex = 7;
            this.labelChecking.Text = "Checking login...";

            this.labelFailed.AutoSize = true;
            this.labelFailed.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelFailed.ForeColor = System.Drawing.Color.Red;
            this.labelFailed.Location = new System.Drawing.Point(15, 59);
            this.labelFailed.Name = "labelFailed";
            this.labelFailed.Size = new System.Drawing.Size(202, 14);
            this.labelFailed.TabIndex = 9;
            this.labelFailed.Text = "Login failed";

            this.textBoxShowMessages.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.textBoxShowMessages.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textBoxShowMessages.Location = new System.Drawing.Point(16, 87);
            this.textBoxShowMessages.Multiline = true;
            this.textBoxShowMessages.Name = "textBoxShowMessages";
            this.textBoxShowMessages.ReadOnly = true;
            this.textBoxShowMessages.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBoxShowMessages.Size = new System.Drawing.Size(336, 87);
            this.textBoxShowMessages.TabIndex = 10;

            this.labelOk.AutoSize = true;
            this.labelOk.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelOk.Location = new System.Drawing.Point(13, 36);
            this.labelOk.Name = "labelOk";
            this.labelOk.Size = new System.Drawing.Size(231, 14);
            this.labelOk.TabIndex = 8;
            this.labelOk.Text = "Request sent, please wait...";

            this.timer1.Interval = 3000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(368, 212);
            this.ControlBox = false;
            this.Controls.Add(this.textBoxShowMessages);
            this.Controls.Add(this.labelFailed);
            this.Controls.Add(this.labelOk);
            this.Controls.Add(this.labelChecking);
            this.Controls.Add(this.ButtonCancel);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormLoginProcessCD";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Login";
            this.Load += new System.EventHandler(this.FormLoginProcessCD_Load);
            this.Shown += new System.EventHandler(this.FormLogin_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// LoginEventHandler
        /// </summary>
        /// <param name="Status">Login Status</param>
        /// <param name="FailReason">Failed Reason</param>
        /// <param name="Message">Message</param>
        /// <param name="LatestVersion">Latest software version</param>
        public delegate void LoginEventHandler(CLogin.T_STATUS Status, string FailReason, string Message, string LatestVersion);
        /// <summary>
        /// Called when login sequence is completed.
        /// </summary>
        public event LoginEventHandler LoginEvent;

        /// <summary>
        /// Update URL
        /// </summary>
        public string UpdatesURL
        {
            get { return Url; }
            set { Url = value; }
        }
        /// <summary>
        /// Returns Options
        /// </summary>
        public int Option
        {
            get { return m_Option; }
        }

        /// <summary>
        /// The Login Status code
        /// </summary>
        public CLogin.T_STATUS LoginStatus
        {
            get { return m_LoginStatus; }
        }

        /// <summary>
        /// Gets the value of days left.
        /// </summary>
        public int DaysLeft
        {
            get
            {
                return CounterLicense.DayLeft(m_Login);
            }
        }

        /// <summary>
        /// The latest version of the software from us
        /// </summary>
        public string TheLatestVersion
        {
            get
            {
                return m_LatestVersion;
            }
            set
            {
                m_LatestVersion = value;
            }
        }

        /// <summary>
        /// Returns message of the failed login, 
        /// </summary>
        public string Message
        {
            get
            {
                return m_Message;
            }
        }

        /// <summary>
        /// Returns format message if exist
        /// </summary>
        public string Format
        {
            get
            {
                return m_Format;
            }
        }


        //Shows only the checking status
        private void TurnOffVisibleStatus()
        {
            labelChecking.Visible = true;
            labelFailed.Visible = false;
            labelOk.Visible = false;
            textBoxShowMessages.Visible = false;
            ButtonCancel.Visible = false;
        }

        private void MakeFailedAvailabeExternallySizeOfForm()
        {
            ButtonCancel.Visible = true;
        }

        private void MakeMessageVisible()
        {
            labelFailed.Visible = true;
            textBoxShowMessages.Visible = true;
            textBoxShowMessages.Text = CLogin.GetLogFileName();
            MakeFailedAvailabeExternallySizeOfForm();
        }

        private void MakeFailedVisible()
        {
            labelFailed.Visible = true;
            textBoxShowMessages.Visible = true;
            MakeFailedAvailabeExternallySizeOfForm();
        }

        private void MakeFailedAddMessageVisible()
        {
            labelFailed.Visible = false;
            textBoxShowMessages.Visible = true;
            textBoxShowMessages.Text = m_Message;
        }

        private void Login()
        {
            m_Login.LoginEvent += new CLogin.LoginEventHandler(LoginCompletedEvent);
            if (m_Data == "")
            {
                if (m_Login.Login(m_UserName, m_Password, m_AppVersion, false) == false)
                {
                    m_Login.LoginEvent -= new CLogin.LoginEventHandler(LoginCompletedEvent);
                    MakeMessageVisible();
                    return;
                }
                labelOk.Visible = true;
            }
            else
            {
                if (m_Login.Login120SecTimeout(m_UserName, m_Password, m_AppVersion, m_Data, false) == false)
                {
                    m_Login.LoginEvent -= new CLogin.LoginEventHandler(LoginCompletedEvent);
                    MakeMessageVisible();
                    return;
                }
                labelOk.Visible = true;
            }
        }

        private void CenterAtTheScreen()
        {
            int nScreenWidth, nScreenHeight, x, y;

            Rectangle Rect = Screen.PrimaryScreen.Bounds;
            nScreenWidth = Rect.Width;
            nScreenHeight = Screen.PrimaryScreen.Bounds.Height;
            x = nScreenWidth - this.Width;
            y = nScreenHeight - this.Height;
            Location = new Point((x / 2), (y/2));
        }

        //Local variables
        private int m_Option = 0;
        private string m_UserName = "";
        private string m_Password = "";
        private string m_Message = "";
        private string m_Format = "";
        private string m_AppVersion = "";
        private string m_LatestVersion;
        private string Url;
        private string m_Data = "";
        private CLogin.T_STATUS m_LoginStatus = CLogin.T_STATUS.FAIL;
        /// <summary>
        /// The raw data received with the login result
        /// </summary>
        public string TheRawData
        {
            get { return m_RawData; }
            set { m_RawData = value; }
        }

        private string m_RawData = "";

        private CLogin m_Login;

        /// <summary>
        /// Login Feedback
        /// </summary>
        /// <param name="e">Login result</param>
        private void LoginCompletedEvent(object sender, CLogin.LoginEventArgs e)
        {
            TheRawData = e.RawData;
            if (LoginEvent != null)
            {
                LoginEvent(e.Status, e.FailReason, Message, e.LatestVersion);
            }
            m_Option = CLogin.HasOption(m_Login);
            m_Login.LoginEvent -= new CLogin.LoginEventHandler(LoginCompletedEvent);
            m_LoginStatus = e.Status;
            m_Message = e.Message;
            m_Format = e.Format;
            m_LatestVersion = e.LatestVersion;
            if (e.Status == CLogin.T_STATUS.OK)
            {
                timer1.Enabled = false;
                this.DialogResult = DialogResult.OK;
                return;
            }
            if (m_UserName == "")
            {
                this.DialogResult = DialogResult.Cancel;
                return;
            }
            //failed case
            timer1.Enabled = false;
            CenterAtTheScreen();
            if (e.Status == CLogin.T_STATUS.FAIL_INVALID_USER || e.Status == CLogin.T_STATUS.FAIL_INVALID_PASSWORD)
            {
                MakeFailedVisible();
                textBoxShowMessages.Text = e.FailReason;
                return;
            }
            MakeFailedVisible();
            textBoxShowMessages.Text = e.FailReason;
        }

        private void CheckingEvent(CCheckForUpdates.T_STATUS Result, System.DateTime TimeOut)
        {
            timer1.Enabled = false;
            if (Result == CCheckForUpdates.T_STATUS.OK )
            {
                DialogResult = DialogResult.OK;
            }
            else
            {
                DialogResult = DialogResult.Cancel;
            }
        }

        // Handles the showing of form
        private void FormLogin_Shown(object sender, EventArgs e)
        {
            Login();
            timer1.Enabled = true;
        }

        //Handler for Cancel button
        private void ButtonCancel_Click(object sender, EventArgs e)
        {
            timer1.Enabled = false;
            DialogResult = DialogResult.Cancel;
        }

        //Handler for form loading. Moves the form to the right edge of the screen.
        private void FormLoginProcessCD_Load(object sender, EventArgs e)
        {
            int nScreenWidth, nScreenHeight;
            Rectangle Rect = Screen.PrimaryScreen.Bounds;
            nScreenWidth = Rect.Width;
            nScreenHeight = Screen.PrimaryScreen.Bounds.Height;
            Location = new Point(nScreenWidth, 0);
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            CenterAtTheScreen(); 
        }
    }
}
