/*
 * Drives frmSearch against a live server and its Sample database. Every test starts from registry
 * settings written in the constructor: an sa login to Sample on localhost, a temporary code
 * project holding one module, database search on and code search off. Tests reach private controls
 * and handlers through Forms, run searches through Find, and check Result, the list view and the
 * viewer.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace SQLSurfer.Tests
{
	/// <summary>
	/// frmSearch against the SQL Server stand-in and its sample database (stubs/start-server.sh).
	/// </summary>
	public class SearchTests
	{
		/// <summary>
		/// xUnit builds a fresh instance for each test, so every test starts from these settings; a
		/// test that needs a different one changes it before it creates frmSearch.
		/// </summary>
		public SearchTests()
		{
			string project = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			Directory.CreateDirectory(project);
			// The module names GetCustomerOrders inside a string, and the code search test expects
			// this to tie LoadOrders to that procedure.
			System.IO.File.WriteAllText(Path.Combine(project, "modOrders.bas"), "Public Sub LoadOrders(ByVal id As Long)\n\tSet rs = cn.Execute(\"GetCustomerOrders \" & id)\nEnd Sub\n");
			AppRegistry.ServerName = "localhost";
			AppRegistry.DatabaseName = "Sample";
			AppRegistry.SecurityMode = 1;
			AppRegistry.DBPassword = "Surfer-sa1";
			AppRegistry.ProjectPath = project;
			AppRegistry.DatabaseChecked = true;
			AppRegistry.CodeChecked = false;
		}

		/// <summary>
		/// Each Match becomes "type description procedure", so a database object, which has an
		/// empty procedure part, ends with a space.
		/// </summary>
		static string[] Find(frmSearch search, string words)
		{
			Forms.Get<TextBox>(search, "txtSearch").Text = words;
			Forms.Click(search, "cmdFind_Click");
			return search.Result.Cast<Match>().Select(m => m.TypeOfObject + " " + m.Description + " " + m.ProcedureName).ToArray();
		}

		[Fact]
		public void MainOpensTheSearchWindowOnOKAndEndsOnCancelOrAnError()
		{
			string shown = null;
			// WhenShown holds only one action at a time, so the handlers nest: the login's action
			// arms the next one for the search window before OK lets Main go on.
			Forms.WhenShown(login => { Forms.WhenShown(search => { shown = search.Text; Forms.Click(search, "menuExit_Click"); }); Forms.Click(login, "cmdOK_Click"); });
			Forms.Call(typeof(SQLSurfer), "Main");
			Assert.EndsWith(": localhost - Sample", shown);

			shown = null;
			// If Cancel let Main open any further window, shown would be set.
			Forms.WhenShown(login => { Forms.WhenShown(form => shown = form.Text); Forms.Get<Button>(login, "cmdCancel").PerformClick(); });
			Forms.Call(typeof(SQLSurfer), "Main");
			Assert.Null(shown);

			AppRegistry.DBPassword = "wrong";
			// With a wrong password, Main is expected to show a message box whose text starts with
			// the login error; the test reads that text from the box's private msgbox_text field.
			Forms.WhenShown(login => { Forms.WhenShown(box => { shown = Forms.Get<string>(box, "msgbox_text"); box.Close(); }); Forms.Click(login, "cmdOK_Click"); });
			Forms.Call(typeof(SQLSurfer), "Main");
			Assert.StartsWith("An error occured: Login failed for user 'sa'.", shown);
		}

		[Fact]
		public void AboutShowsTheAboutBoxAndExitCloses()
		{
			frmSearch search = new frmSearch();
			search.Show();
			Form about = null;
			Forms.WhenShown(form => { about = form; form.Close(); });

			// The About box is modal, so the WhenShown action closes it and lets this click
			// return.
			Forms.Click(search, "menuAbout_Click");
			Forms.Click(search, "menuExit_Click");

			Assert.IsType<About>(about);
			Assert.True(search.IsDisposed);
		}

		[Fact]
		public void DatabaseSearchListsProceduresViewsAndTablesHoldingEveryWord()
		{
			frmSearch search = new frmSearch();

			// Every listed object holds both words, and adding zebra empties the list.
			Assert.Equal(new[] { "SP AddOrder ", "SP GetCustomerOrders ", "Table Orders ", "View CustomerOrderTotals " }, Find(search, "order total"));
			// The list view shows the same four results.
			Assert.Equal(4, Forms.Get<ListView>(search, "lstSearch").Items.Count);
			Assert.Empty(Find(search, "order zebra"));
		}

		[Fact]
		public void CodeSearchListsMembersAndPutsThoseNamingAFoundProcedureUnderIt()
		{
			AppRegistry.CodeChecked = true;
			frmSearch search = new frmSearch();

			Find(search, "customer");

			Match procedure = search.Result.Cast<Match>().Single(m => m.Description == "GetCustomerOrders");
			// The procedure gets exactly one child, the module member whose code names it, and
			// that child has no children of its own.
			Match child = (Match)Assert.Single(procedure.Children);
			Assert.Equal("modOrders.bas LoadOrders", child.Description + " " + child.ProcedureName);
			Assert.Empty(child.Children);
			Assert.Single(search.Result.Cast<Match>(), m => m.TypeOfObject == Match.ObjectType.Code && m.Parent == null);
			ListView list = Forms.Get<ListView>(search, "lstSearch");
			ListViewItem row = list.Items.Cast<ListViewItem>().Single(i => i.SubItems[1].Text == "GetCustomerOrders");
			// In the list, the child's row comes right after its procedure's row, with the file
			// and member in columns 1 and 2, drawn in blue.
			Assert.Equal(new[] { "modOrders.bas", "LoadOrders" }, new[] { list.Items[row.Index + 1].SubItems[1].Text, list.Items[row.Index + 1].SubItems[2].Text });
			Assert.Equal(Color.Blue, list.Items[row.Index + 1].ForeColor);
			// A word at the start of a member's body counts.
			Assert.Contains("Code modOrders.bas LoadOrders", Find(search, "public"));
		}

		[Fact]
		public void ViewHighlightsTheWordsAndUpAndDownStepThroughThem()
		{
			frmSearch search = new frmSearch();
			Find(search, "customer orders");
			ListView list = Forms.Get<ListView>(search, "lstSearch");
			RichTextBox viewer = Forms.Get<RichTextBox>(search, "txtrViewer");
			Button up = Forms.Get<Button>(search, "cmdUp");
			Button down = Forms.Get<Button>(search, "cmdDown");

			search.Show();
			list.Items.Cast<ListViewItem>().Single(i => i.SubItems[1].Text == "GetCustomerOrders").Selected = true;

			Assert.StartsWith("CREATE PROCEDURE GetCustomerOrders @CustomerID int AS", viewer.Text);
			// The two words hit the procedure's text six times. Down steps five times from the
			// first hit to the last; Up is off at the first hit and Down is off at the last.
			Assert.Equal("Found 6 match(es)", Forms.Get<Label>(search, "lblMatches").Text);
			Assert.False(up.Enabled);
			for (int i = 0; i < 5; i++)
			{
				Assert.True(down.Enabled);
				down.PerformClick();
			}
			Assert.False(down.Enabled);
			Assert.True(up.Enabled);
			up.PerformClick();
			Assert.True(down.Enabled);

			// A table is shown as its columns: each name padded to 30 characters, a tab, then the
			// type, with the length in parentheses for varchar but not for int.
			search.View(new Match(search.Result, Match.ObjectType.Table, "Customers"), "Name City varchar Email");
			Assert.Contains("Name".PadRight(30) + "\tvarchar(50)\n", viewer.Text);
			Assert.Contains("CustomerID".PadRight(30) + "\tint\n", viewer.Text);
			// The fourth word takes the fourth colour.
			viewer.Select(viewer.Text.IndexOf("Email"), 5);
			// The colours are compared by ToArgb, because a named Color and the same colour read
			// back from the box are not equal as Color values.
			Assert.Equal(Color.LightSteelBlue.ToArgb(), viewer.SelectionBackColor.ToArgb());

			// A hit at the start of the text counts, and a doubled space adds no word.
			search.View(search.Result.Cast<Match>().Single(m => m.Description == "GetCustomerOrders"), "create  procedure");
			Assert.Equal("Found 2 match(es)", Forms.Get<Label>(search, "lblMatches").Text);
		}

		[Fact]
		public void TicksAndWindowPlaceAreKept()
		{
			frmSearch search = new frmSearch();
			Forms.Get<CheckBox>(search, "chkDatabase").Checked = false;
			Forms.Get<CheckBox>(search, "chkCode").Checked = true;
			Find(search, "customer");
			search.SetBounds(20, 30, 700, 500);
			// Closing is expected to save the ticks and the bounds, and Load to restore them in
			// the new form over the defaults set in the constructor.
			Forms.Call(search, "frmSearch_Closing", search, new System.ComponentModel.CancelEventArgs());

			search = new frmSearch();
			Forms.Call(search, "frmSearch_Load", search, EventArgs.Empty);

			Assert.False(Forms.Get<CheckBox>(search, "chkDatabase").Checked);
			Assert.True(Forms.Get<CheckBox>(search, "chkCode").Checked);
			Assert.Equal(new Rectangle(20, 30, 700, 500), search.Bounds);
		}

		[Fact]
		public void OptionsReconnectsToAnotherDatabaseAndRetitles()
		{
			frmSearch search = new frmSearch();
			AppRegistry.DatabaseName = "master";
			// The Options dialog reads master from the registry and saves it when OK is clicked.
			Forms.WhenShown(form => Forms.Click(form, "cmdOK_Click"));

			Forms.Click(search, "menuOptions_Click");

			Assert.EndsWith(": localhost - master", search.Text);
			// master holds no customer objects, so an empty result shows the search now runs on
			// the new connection.
			Assert.Empty(Find(search, "customer"));
		}

		[Fact]
		public void WindowsLoginFindsAndShowsAProcedure()
		{
			// 0 selects Windows integrated security, so the server checks the user itself instead
			// of using the sa password.
			AppRegistry.SecurityMode = 0;
			frmSearch search = new frmSearch();

			Assert.Equal(new[] { "SP GetCustomerOrders " }, Find(search, "GetCustomerOrders"));
			search.View(search.Result[0], "GetCustomerOrders");

			Assert.StartsWith("CREATE PROCEDURE GetCustomerOrders", Forms.Get<RichTextBox>(search, "txtrViewer").Text);
		}
	}
}
