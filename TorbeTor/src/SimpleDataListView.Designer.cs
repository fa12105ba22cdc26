using System.Windows.Forms;

namespace TorbeTor
{
    public sealed partial class SimpleDataListView
    {
        #region " Windows Form Designer generated code "
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (!(components == null))
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        //Required by the Windows Form Designer
        private System.ComponentModel.IContainer components;

        private SliQListView.SLList mListControl;

        //NOTE: The following procedure is required by the Windows Form Designer
        //It can be modified using the Windows Form Designer.  
        //Do not modify it using the code editor.
        private void InitializeComponent()
        {
            mListControl = new SliQListView.SLList();

            this.SuspendLayout();
            // 
            // mListControl
            // 
            mListControl.AllowColumnReorder = true;
            mListControl.MultiSelect = false;
            mListControl.AlternateBackground = System.Drawing.Color.DarkGreen;
            mListControl.AlternatingColors = false;
            mListControl.AutoHeight = true;
            mListControl.BackColor = System.Drawing.SystemColors.ControlLightLight;
            mListControl.BackgroundStretchToFit = true;
            mListControl.ControlStyle = SliQListView.GLControlStyles.SUPERFLAT;
            mListControl.Dock = System.Windows.Forms.DockStyle.Fill;
            mListControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            mListControl.FullRowSelect = true;
            mListControl.GridLineColor = System.Drawing.Color.FromArgb((byte)136, (byte)170, (byte)215);
            mListControl.GridLines = SliQListView.GLGridLines.IF_NEEDED;
            mListControl.GridLineStyle = SliQListView.GLGridLineStyles.LSSOLID;
            mListControl.GridStyle = SliQListView.GLGridTypes.COLORED;
            mListControl.HeaderHeight = 22;
            mListControl.HorizontalScrollbar = true;
            mListControl.HeaderWordWrap = false;
            mListControl.HotColumnTracking = true;
            mListControl.HotItemTracking = true;
            mListControl.HotTrackingColor = System.Drawing.Color.LightGray;
            mListControl.HoverEvents = false;
            mListControl.HoverTime = 1;
            mListControl.ImageList = null;
            mListControl.ItemHeight = 18;
            mListControl.ItemWordWrap = false;
            mListControl.Location = new System.Drawing.Point(0, 0);
            mListControl.Name = "mListControl";
            mListControl.PartialCellSelections = true;
            mListControl.SelectedTextColor = System.Drawing.Color.White;
            mListControl.SelectedItemBorderColor = System.Drawing.Color.SteelBlue;
            mListControl.ShowItemToolTips = true;
            mListControl.ShowSelectedItemBorder = false;
            mListControl.Size = new System.Drawing.Size(397, 493);
            mListControl.SortType = SliQListView.SortTypes.MESSAGE;
            mListControl.SelectedItemBackColor = System.Drawing.Color.FromArgb((byte)203, (byte)218, (byte)238);
            mListControl.TabIndex = 0;
            mListControl.Text = "SimpleDataListView1";
            mListControl.DoubleClick += DoubleClicked;
            mListControl.ItemChanged += new SliQListView.ChangedEventHandler(OnItemChangedEvent);

            // 
            // SimpleDataListView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(mListControl);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.Name = "SimpleDataListView";
            this.Size = new System.Drawing.Size(397, 493);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
