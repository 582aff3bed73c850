using System;
using SQLSurfer;
namespace SQLSurfer
{
	public class SQLSurfer
	{
		[STAThread]
		static void Main()
		{
			// Any exception from either form ends the program after a message box rather than an
			// unhandled crash.
			try
			{
				frmLogin log = new frmLogin();
				System.Windows.Forms.DialogResult result = log.ShowDialog();
				// The search form opens only when login returns OK; any other result exits.
				switch(result)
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
				String text = "An error occured: " + e.Message;
				System.Windows.Forms.MessageBox.Show(text);
			}
		}
	}
}
