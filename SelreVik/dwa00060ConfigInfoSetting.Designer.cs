namespace SelreVik
{
    partial class dwa00060ConfigInfoSetting
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(dwa00060ConfigInfoSetting));
            this.txtCustomerName = new DevExpress.XtraEditors.TextEdit();
            this.txtHostAddressInit = new DevExpress.XtraEditors.TextEdit();
            this.txtHostAddress = new DevExpress.XtraEditors.TextEdit();
            this.txtConnectionString = new DevExpress.XtraEditors.TextEdit();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
            this.btn_save = new DevExpress.XtraEditors.SimpleButton();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.txtEnableRequestLogging = new DevExpress.XtraEditors.CheckEdit();
            ((System.ComponentModel.ISupportInitialize)(this.txtCustomerName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtHostAddressInit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtHostAddress.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtConnectionString.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtEnableRequestLogging.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // txtCustomerName
            // 
            this.txtCustomerName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtCustomerName.Location = new System.Drawing.Point(216, 29);
            this.txtCustomerName.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.txtCustomerName.Name = "txtCustomerName";
            this.txtCustomerName.Properties.UseReadOnlyAppearance = false;
            this.txtCustomerName.Size = new System.Drawing.Size(413, 26);
            this.txtCustomerName.TabIndex = 19;
            // 
            // txtHostAddressInit
            // 
            this.txtHostAddressInit.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtHostAddressInit.Location = new System.Drawing.Point(216, 67);
            this.txtHostAddressInit.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.txtHostAddressInit.Name = "txtHostAddressInit";
            this.txtHostAddressInit.Properties.UseReadOnlyAppearance = false;
            this.txtHostAddressInit.Size = new System.Drawing.Size(413, 26);
            this.txtHostAddressInit.TabIndex = 20;
            // 
            // txtHostAddress
            // 
            this.txtHostAddress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtHostAddress.Location = new System.Drawing.Point(216, 105);
            this.txtHostAddress.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.txtHostAddress.Name = "txtHostAddress";
            this.txtHostAddress.Properties.UseReadOnlyAppearance = false;
            this.txtHostAddress.Size = new System.Drawing.Size(413, 26);
            this.txtHostAddress.TabIndex = 21;
            // 
            // txtConnectionString
            // 
            this.txtConnectionString.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtConnectionString.Location = new System.Drawing.Point(216, 143);
            this.txtConnectionString.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.txtConnectionString.Name = "txtConnectionString";
            this.txtConnectionString.Properties.UseReadOnlyAppearance = false;
            this.txtConnectionString.Size = new System.Drawing.Size(413, 26);
            this.txtConnectionString.TabIndex = 23;
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(62, 34);
            this.labelControl1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(114, 19);
            this.labelControl1.TabIndex = 24;
            this.labelControl1.Text = "Customer Name";
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(62, 72);
            this.labelControl2.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(86, 19);
            this.labelControl2.TabIndex = 25;
            this.labelControl2.Text = "Listening on";
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(62, 110);
            this.labelControl3.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(74, 19);
            this.labelControl3.TabIndex = 26;
            this.labelControl3.Text = "Access Via";
            // 
            // labelControl5
            // 
            this.labelControl5.Location = new System.Drawing.Point(62, 145);
            this.labelControl5.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.labelControl5.Name = "labelControl5";
            this.labelControl5.Size = new System.Drawing.Size(126, 19);
            this.labelControl5.TabIndex = 28;
            this.labelControl5.Text = "Connection String";
            // 
            // btn_save
            // 
            this.btn_save.Font = new System.Drawing.Font("Tahoma", 12F);
            this.btn_save.Location = new System.Drawing.Point(244, 221);
            this.btn_save.Margin = new System.Windows.Forms.Padding(4);
            this.btn_save.Name = "btn_save";
            this.btn_save.Size = new System.Drawing.Size(175, 37);
            this.btn_save.TabIndex = 29;
            this.btn_save.Text = "Save";
            this.btn_save.Click += new System.EventHandler(this.btn_save_Click);
            // 
            // labelControl4
            // 
            this.labelControl4.Location = new System.Drawing.Point(62, 186);
            this.labelControl4.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(139, 19);
            this.labelControl4.TabIndex = 30;
            this.labelControl4.Text = "Enable Request Log";
            // 
            // txtEnableRequestLogging
            // 
            this.txtEnableRequestLogging.Location = new System.Drawing.Point(216, 186);
            this.txtEnableRequestLogging.Name = "txtEnableRequestLogging";
            this.txtEnableRequestLogging.Size = new System.Drawing.Size(22, 21);
            this.txtEnableRequestLogging.TabIndex = 31;
            // 
            // dwa00060ConfigInfoSetting
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 19F);
            this.ClientSize = new System.Drawing.Size(694, 286);
            this.Controls.Add(this.txtEnableRequestLogging);
            this.Controls.Add(this.labelControl4);
            this.Controls.Add(this.btn_save);
            this.Controls.Add(this.labelControl5);
            this.Controls.Add(this.labelControl3);
            this.Controls.Add(this.labelControl2);
            this.Controls.Add(this.labelControl1);
            this.Controls.Add(this.txtConnectionString);
            this.Controls.Add(this.txtHostAddress);
            this.Controls.Add(this.txtHostAddressInit);
            this.Controls.Add(this.txtCustomerName);
            this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("dwa00060ConfigInfoSetting.IconOptions.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4, 6, 4, 6);
            this.Name = "dwa00060ConfigInfoSetting";
            this.Text = "Configuration setup";
            this.Shown += new System.EventHandler(this.dwa00050ConfigInfo_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.txtCustomerName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtHostAddressInit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtHostAddress.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtConnectionString.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtEnableRequestLogging.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevExpress.XtraEditors.TextEdit txtCustomerName;
        private DevExpress.XtraEditors.TextEdit txtHostAddressInit;
        private DevExpress.XtraEditors.TextEdit txtHostAddress;
        private DevExpress.XtraEditors.TextEdit txtConnectionString;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.LabelControl labelControl5;
        private DevExpress.XtraEditors.SimpleButton btn_save;
        private DevExpress.XtraEditors.LabelControl labelControl4;
        private DevExpress.XtraEditors.CheckEdit txtEnableRequestLogging;
    }
}
