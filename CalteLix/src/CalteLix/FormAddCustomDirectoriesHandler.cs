/*
 * A modal progress dialog that runs the custom-directory import once it appears on screen. The
 * arguments are stored at construction. On Shown, the dialog raises AddCustomDirectories and
 * passes itself, so the handler can update the fast, good-chance and slow counts as it works. The
 * handler runs synchronously on the UI thread, and each count setter repaints at once. OK stays
 * disabled until the handler returns, and the window has no control box, so the user can only
 * leave through OK.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TorbeTor;
using DatabaseDirectoryStatuses;
using Core;

namespace CalteLix
{
    public partial class FormAddCustomDirectoriesHandler : Form
    {
        public delegate void AddCustomDirectoriesHandler(
            FormAddCustomDirectoriesHandler frm,
            List<T_URL_INFO> FastDirectories,
            List<T_URL_INFO> GoodChanceDirectories,
            List<T_URL_INFO> SlowDirectories,
            XmlConfig DirectoryCategories,
            string FastCategory,
            bool AddSlow,
            string SlowCategory,
            bool SlowPRGT0
            );

        /// <summary>
        /// The handler receives the dialog itself, so it can set NumFast, NumGoodChance and
        /// NumSlow.
        /// </summary>
        public event AddCustomDirectoriesHandler AddCustomDirectories;

        private List<T_URL_INFO> FastDirectories;
        private List<T_URL_INFO> GoodChanceDirectories;
        private List<T_URL_INFO> SlowDirectories;
        private XmlConfig DirectoryCategories;
        private string FastCategory;
        private bool AddSlow;
        private string SlowCategory;
        private bool SlowPRGT0;

        public FormAddCustomDirectoriesHandler(
            List<T_URL_INFO> FastDirectories, 
            List<T_URL_INFO> GoodChanceDirectories, 
            List<T_URL_INFO> SlowDirectories, 
            XmlConfig DirectoryCategories,
            string FastCategory,
            bool AddSlow,
            string SlowCategory,
            bool SlowPRGT0)
        {
            this.FastDirectories = FastDirectories;
            this.GoodChanceDirectories = GoodChanceDirectories;
            this.SlowDirectories = SlowDirectories;
            this.DirectoryCategories = DirectoryCategories;
            this.FastCategory = FastCategory;
            this.AddSlow = AddSlow;
            this.SlowCategory = SlowCategory; 
            this.SlowPRGT0 = SlowPRGT0;

            InitializeComponent();

            btnOK.Enabled = false;
            // The work starts from Shown, not from the constructor, so the window is already
            // visible while the handler runs.
            this.Shown += new EventHandler(MyShown);
        }

        private void MyShown(Object sender, EventArgs e)
        {
            // Without a subscriber, no message is shown and OK is enabled at once.
            if (AddCustomDirectories != null)
            {
                AddCustomDirectories(
                    this,
                    FastDirectories, 
                    GoodChanceDirectories, 
                    SlowDirectories, 
                    DirectoryCategories,
                    FastCategory,
                    AddSlow,
                    SlowCategory, 
                    SlowPRGT0);

                // Shown only after the handler has returned.
                MessageBox.Show(EmbeddedData.sm(13695), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            btnOK.Enabled = true;
        }

        public int NumFast
        {
            set
            {
                lblFastNum.Text = value.ToString();
                // The handler blocks the message loop, so without Refresh the new count would not
                // appear until the work finished.
                this.Refresh();
            }
        }

        public int NumGoodChance
        {
            set
            {
                lblGoodChanceNum.Text = value.ToString();
                this.Refresh();
            }
        }

        public int NumSlow
        {
            set
            {
                lblSlowNum.Text = value.ToString();
                this.Refresh();
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Setting DialogResult closes a dialog shown modally.
            this.DialogResult = DialogResult.OK;
        }
    }
}
