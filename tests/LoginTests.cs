/*
 * Checks frmLogin's round trip with AppRegistry. Cancel leaves the saved server name as it was,
 * and OK saves every field, storing the sa option as SecurityMode 1.
 */
using System.Windows.Forms;
using Xunit;

namespace SQLSurfer.Tests
{
	public class LoginTests
	{
		[Fact]
		public void OKSavesTheSettingsAndCancelSavesNothing()
		{
			AppRegistry.ServerName = "before";
			frmLogin login = new frmLogin();
			Forms.Get<TextBox>(login, "txtServer").Text = "cancelled";
			// Cancel has no handler that writes, so the edited text must not reach the registry.
			Forms.Get<Button>(login, "cmdCancel").PerformClick();
			Assert.Equal("before", AppRegistry.ServerName);

			login = new frmLogin();
			// The second form reads its server name from the registry, which shows the cancelled
			// edit was not saved.
			Assert.Equal("before", Forms.Get<TextBox>(login, "txtServer").Text);
			Forms.Get<TextBox>(login, "txtServer").Text = "localhost";
			Forms.Get<TextBox>(login, "txtDatabase").Text = "Sample";
			Forms.Get<RadioButton>(login, "optSQLServer").Checked = true;
			Forms.Get<TextBox>(login, "txtPassword").Text = "secret";
			Forms.Get<TextBox>(login, "txtProjectPath").Text = "/tmp/project";
			// The form is never shown, so its private OK handler is called directly.
			Forms.Click(login, "cmdOK_Click");

			Assert.Equal(DialogResult.OK, login.DialogResult);
			Assert.Equal(new object[] { "localhost", "Sample", 1, "secret", "/tmp/project" },
				new object[] { AppRegistry.ServerName, AppRegistry.DatabaseName, AppRegistry.SecurityMode, AppRegistry.DBPassword, AppRegistry.ProjectPath });
		}
	}
}
