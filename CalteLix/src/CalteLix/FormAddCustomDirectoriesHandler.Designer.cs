using Core;

namespace CalteLix
{
    partial class FormAddCustomDirectoriesHandler
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.lblFast = new System.Windows.Forms.Label();
            this.lblFastNum = new System.Windows.Forms.Label();
            this.lblSlowNum = new System.Windows.Forms.Label();
            this.lblSlow = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.lblGoodChanceNum = new System.Windows.Forms.Label();
            this.lblGoodChance = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblFast
            // 
            this.lblFast.AutoSize = true;
            this.lblFast.Font = new System.Drawing.Font(EmbeddedData.sm(1), 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblFast.Location = new System.Drawing.Point(60, 16);
            this.lblFast.Name = EmbeddedData.sm(83);
            this.lblFast.Size = new System.Drawing.Size(166, 13);
            this.lblFast.TabIndex = 3;
            this.lblFast.Text = EmbeddedData.sm(13359);
            // 
            // lblFastNum
            // 
            this.lblFastNum.AutoSize = true;
            this.lblFastNum.Location = new System.Drawing.Point(232, 16);
            this.lblFastNum.Name = EmbeddedData.sm(13416);
            this.lblFastNum.Size = new System.Drawing.Size(13, 13);
            this.lblFastNum.TabIndex = 4;
            this.lblFastNum.Text = EmbeddedData.sm(422);
            // 
            // lblSlowNum
            // 
            this.lblSlowNum.AutoSize = true;
            this.lblSlowNum.Location = new System.Drawing.Point(231, 61);
            this.lblSlowNum.Name = EmbeddedData.sm(13441);
            this.lblSlowNum.Size = new System.Drawing.Size(13, 13);
            this.lblSlowNum.TabIndex = 7;
            this.lblSlowNum.Text = EmbeddedData.sm(422);
            // 
            // lblSlow
            // 
            this.lblSlow.AutoSize = true;
            this.lblSlow.Font = new System.Drawing.Font(EmbeddedData.sm(1), 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSlow.Location = new System.Drawing.Point(41, 61);
            this.lblSlow.Name = EmbeddedData.sm(3568);
            this.lblSlow.Size = new System.Drawing.Size(184, 13);
            this.lblSlow.TabIndex = 6;
            this.lblSlow.Text = EmbeddedData.sm(13474);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(113, 86);
            this.btnOK.Name = EmbeddedData.sm(139);
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 8;
            this.btnOK.Text = EmbeddedData.sm(162);
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // lblGoodChanceNum
            // 
            this.lblGoodChanceNum.AutoSize = true;
            this.lblGoodChanceNum.Location = new System.Drawing.Point(232, 39);
            this.lblGoodChanceNum.Name = EmbeddedData.sm(13537);
            this.lblGoodChanceNum.Size = new System.Drawing.Size(13, 13);
            this.lblGoodChanceNum.TabIndex = 10;
            this.lblGoodChanceNum.Text = EmbeddedData.sm(422);
            // 
            // lblGoodChance
            // 
            this.lblGoodChance.AutoSize = true;
            this.lblGoodChance.Font = new System.Drawing.Font(EmbeddedData.sm(1), 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblGoodChance.Location = new System.Drawing.Point(59, 39);
            this.lblGoodChance.Name = EmbeddedData.sm(3404);
            this.lblGoodChance.Size = new System.Drawing.Size(167, 13);
            this.lblGoodChance.TabIndex = 9;
            this.lblGoodChance.Text = EmbeddedData.sm(13574);
            // 
            // FormAddCustomDirectoriesHandler
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(304, 119);
            this.ControlBox = false;
            this.Controls.Add(this.lblGoodChanceNum);
            this.Controls.Add(this.lblGoodChance);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.lblSlowNum);
            this.Controls.Add(this.lblSlow);
            this.Controls.Add(this.lblFastNum);
            this.Controls.Add(this.lblFast);
            this.Font = new System.Drawing.Font(EmbeddedData.sm(1), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = EmbeddedData.sm(13629);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = EmbeddedData.sm(13692);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label lblFast;
        private System.Windows.Forms.Label lblFastNum;
        private System.Windows.Forms.Label lblSlowNum;
        private System.Windows.Forms.Label lblSlow;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Label lblGoodChanceNum;
        private System.Windows.Forms.Label lblGoodChance;
    }
}
