/*
 * Edits the saved connection settings. The constructor fills the controls from AppRegistry, and OK
 * writes every field back and then sets DialogResult.OK. Cancel closes through its designer-set
 * DialogResult and has no handler, so the registry changes only on OK.
 */
using System;
using System.Windows.Forms;

namespace SQLSurfer
{
	/// <summary>
	/// Connection settings: server, database, login and code project folder
	/// </summary>
	public class frmLogin : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblServer;
		private System.Windows.Forms.TextBox txtServer;
		private System.Windows.Forms.Label lblDatabase;
		private System.Windows.Forms.TextBox txtDatabase;
		private System.Windows.Forms.GroupBox grpLogin;
		private System.Windows.Forms.RadioButton optWindows;
		private System.Windows.Forms.RadioButton optSQLServer;
		private System.Windows.Forms.Label lblPassword;
		private System.Windows.Forms.TextBox txtPassword;
		private System.Windows.Forms.Label lblProjectPath;
		private System.Windows.Forms.TextBox txtProjectPath;
		private System.Windows.Forms.Button cmdOK;
		private System.Windows.Forms.Button cmdCancel;

		/// <summary>
		/// Opens filled from the saved settings
		/// </summary>
		public frmLogin()
		{
			InitializeComponent();

			txtServer.Text = AppRegistry.ServerName;
			txtDatabase.Text = AppRegistry.DatabaseName;
			// Any SecurityMode other than 0 selects the sa option, and setting both buttons keeps
			// exactly one of them checked.
			optWindows.Checked = (AppRegistry.SecurityMode == 0);
			optSQLServer.Checked = !optWindows.Checked;
			txtPassword.Text = AppRegistry.DBPassword;
			txtProjectPath.Text = AppRegistry.ProjectPath;
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.lblServer = new System.Windows.Forms.Label();
			this.txtServer = new System.Windows.Forms.TextBox();
			this.lblDatabase = new System.Windows.Forms.Label();
			this.txtDatabase = new System.Windows.Forms.TextBox();
			this.grpLogin = new System.Windows.Forms.GroupBox();
			this.optWindows = new System.Windows.Forms.RadioButton();
			this.optSQLServer = new System.Windows.Forms.RadioButton();
			this.lblPassword = new System.Windows.Forms.Label();
			this.txtPassword = new System.Windows.Forms.TextBox();
			this.lblProjectPath = new System.Windows.Forms.Label();
			this.txtProjectPath = new System.Windows.Forms.TextBox();
			this.cmdOK = new System.Windows.Forms.Button();
			this.cmdCancel = new System.Windows.Forms.Button();
			this.grpLogin.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblServer
			// 
			this.lblServer.Location = new System.Drawing.Point(16, 19);
			this.lblServer.Name = "lblServer";
			this.lblServer.Size = new System.Drawing.Size(88, 16);
			this.lblServer.TabIndex = 0;
			this.lblServer.Text = "Server:";
			// 
			// txtServer
			// 
			this.txtServer.Location = new System.Drawing.Point(112, 16);
			this.txtServer.Name = "txtServer";
			this.txtServer.Size = new System.Drawing.Size(224, 20);
			this.txtServer.TabIndex = 1;
			// 
			// lblDatabase
			// 
			this.lblDatabase.Location = new System.Drawing.Point(16, 51);
			this.lblDatabase.Name = "lblDatabase";
			this.lblDatabase.Size = new System.Drawing.Size(88, 16);
			this.lblDatabase.TabIndex = 2;
			this.lblDatabase.Text = "Database:";
			// 
			// txtDatabase
			// 
			this.txtDatabase.Location = new System.Drawing.Point(112, 48);
			this.txtDatabase.Name = "txtDatabase";
			this.txtDatabase.Size = new System.Drawing.Size(224, 20);
			this.txtDatabase.TabIndex = 3;
			// 
			// grpLogin
			// 
			this.grpLogin.Controls.Add(this.optWindows);
			this.grpLogin.Controls.Add(this.optSQLServer);
			this.grpLogin.Controls.Add(this.lblPassword);
			this.grpLogin.Controls.Add(this.txtPassword);
			this.grpLogin.Location = new System.Drawing.Point(16, 80);
			this.grpLogin.Name = "grpLogin";
			this.grpLogin.Size = new System.Drawing.Size(320, 104);
			this.grpLogin.TabIndex = 4;
			this.grpLogin.TabStop = false;
			this.grpLogin.Text = "Login";
			// 
			// optWindows
			// 
			this.optWindows.Location = new System.Drawing.Point(16, 20);
			this.optWindows.Name = "optWindows";
			this.optWindows.Size = new System.Drawing.Size(288, 20);
			this.optWindows.TabIndex = 0;
			this.optWindows.Text = "Windows authentication";
			// 
			// optSQLServer
			// 
			this.optSQLServer.Location = new System.Drawing.Point(16, 44);
			this.optSQLServer.Name = "optSQLServer";
			this.optSQLServer.Size = new System.Drawing.Size(288, 20);
			this.optSQLServer.TabIndex = 1;
			this.optSQLServer.Text = "SQL Server authentication (sa)";
			// 
			// lblPassword
			// 
			this.lblPassword.Location = new System.Drawing.Point(32, 75);
			this.lblPassword.Name = "lblPassword";
			this.lblPassword.Size = new System.Drawing.Size(72, 16);
			this.lblPassword.TabIndex = 2;
			this.lblPassword.Text = "Password:";
			// 
			// txtPassword
			// 
			this.txtPassword.Location = new System.Drawing.Point(112, 72);
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.PasswordChar = '*';
			this.txtPassword.Size = new System.Drawing.Size(192, 20);
			this.txtPassword.TabIndex = 3;
			// 
			// lblProjectPath
			// 
			this.lblProjectPath.Location = new System.Drawing.Point(16, 199);
			this.lblProjectPath.Name = "lblProjectPath";
			this.lblProjectPath.Size = new System.Drawing.Size(88, 16);
			this.lblProjectPath.TabIndex = 5;
			this.lblProjectPath.Text = "Code project:";
			// 
			// txtProjectPath
			// 
			this.txtProjectPath.Location = new System.Drawing.Point(112, 196);
			this.txtProjectPath.Name = "txtProjectPath";
			this.txtProjectPath.Size = new System.Drawing.Size(224, 20);
			this.txtProjectPath.TabIndex = 6;
			// 
			// cmdOK
			// 
			this.cmdOK.Location = new System.Drawing.Point(176, 232);
			this.cmdOK.Name = "cmdOK";
			this.cmdOK.TabIndex = 7;
			this.cmdOK.Text = "OK";
			this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
			// 
			// cmdCancel
			// 
			this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cmdCancel.Location = new System.Drawing.Point(261, 232);
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.TabIndex = 8;
			this.cmdCancel.Text = "Cancel";
			// 
			// frmLogin
			// 
			this.AcceptButton = this.cmdOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cmdCancel;
			this.ClientSize = new System.Drawing.Size(352, 268);
			this.Controls.Add(this.lblServer);
			this.Controls.Add(this.txtServer);
			this.Controls.Add(this.lblDatabase);
			this.Controls.Add(this.txtDatabase);
			this.Controls.Add(this.grpLogin);
			this.Controls.Add(this.lblProjectPath);
			this.Controls.Add(this.txtProjectPath);
			this.Controls.Add(this.cmdOK);
			this.Controls.Add(this.cmdCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmLogin";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Connect";
			this.grpLogin.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private void cmdOK_Click(object sender, System.EventArgs e)
		{
			AppRegistry.ServerName = txtServer.Text;
			AppRegistry.DatabaseName = txtDatabase.Text;
			// This writes 0 for Windows and 1 for sa, which is the form the constructor reads
			// back.
			AppRegistry.SecurityMode = (optWindows.Checked ? 0 : 1);
			AppRegistry.DBPassword = txtPassword.Text;
			AppRegistry.ProjectPath = txtProjectPath.Text;
			// Setting DialogResult ends a modal dialog, so it comes after every setting is saved.
			this.DialogResult = DialogResult.OK;
		}
	}
}
