/*
 * Shows the login dialog and opens the search dialog only when login returns OK; any other result
 * ends the program, and exceptions appear in a message box.
 */
using System;
namespace SQLSurfer
{
	public class SQLSurfer
	{
		[STAThread]
		static void Main()
		{
			try
			{
				frmLogin loginForm = new frmLogin();
				switch(loginForm.ShowDialog())
				{

					case System.Windows.Forms.DialogResult.OK:
						frmSearch search = new frmSearch();
						search.ShowDialog();
						break;
					case System.Windows.Forms.DialogResult.Cancel:
						break;
				}
			}
			catch(Exception e)
			{
				System.Windows.Forms.MessageBox.Show("An error occured: " + e.Message);
			}
		}
	}
}
