/*
 * Base XtraForm that other screens can derive from. The constructor runs the designer setup, which
 * sizes the client area to 790 by 568, loads the form icon from the class's resources and centres
 * the window on its parent.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace SelreVik.basedClass
{
	public class smartScreenBase : DevExpress.XtraEditors.XtraForm
	{
		private System.ComponentModel.IContainer components;

		public smartScreenBase()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			// Owned components are released only on explicit disposal, and the base call always
			// runs.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(smartScreenBase));
			this.SuspendLayout();
			// 
			// smartScreenBase
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(790, 568);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "smartScreenBase";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Smart .Net Level 0 Screen Base Class";
			this.ResumeLayout(false);
		}

		#endregion
	}
}
