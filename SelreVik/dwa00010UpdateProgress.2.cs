/*
 * Fixed tool window with a progress bar and status label, exposed as public fields for callers to
 * update. On load, its caption gets the product, version and build text.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraLayout;
using DevExpress.XtraEditors;
using System.Data.SqlClient;
using SelreVik.Utils;

namespace SelreVik
{
    public partial class dwa00010UpdateProgress : Form
    {
        public dwa00010UpdateProgress()
        {
            InitializeComponent();
        }

        private void dwa00010UpdateProgress_Load(object sender, EventArgs e)
        {
            this.Text = string.Format("SmartAcc {0} v{1} Build {2}", "GalsaRo Web API", "2024.3", "0000");
        }
    }
}
