/*
 * Searches a SQL Server database and a folder of project source for the words typed into
 * txtSearch, lists what it finds and shows the chosen item's text with every hit highlighted. The
 * search uses two connections to the same server: the SqlClient connection runs the search query,
 * and the SQL-DMO server fetches object text for display. Both are opened by InitialiseDB from
 * AppRegistry settings, first from the constructor and again after the Options dialog.
 * cmdFind_Click refills the shared searchResult, and ShowMatches copies it into lstSearch, where
 * each row's hidden fourth subitem holds that row's index in searchResult. View uses that index to
 * load the text, records hit positions in stringMatches and drives the Up/Down buttons through
 * matchIndex.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data.SqlClient;

namespace SQLSurfer
{
	/// <summary>	
	/// Search database object text for results
	/// </summary>
	public class frmSearch : System.Windows.Forms.Form
	{
		private System.Data.SqlClient.SqlConnection sqlConnection1;
		private System.Windows.Forms.ListView lstSearch;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ProgressBar progressBar1;
		private System.Windows.Forms.Panel panel1;
		/// <summary>
		/// The parsed project files, built on first code search and kept between searches;
		/// InitialiseDB sets it back to null so the next code search rebuilds it.
		/// </summary>
		private Files files = null;
		private SQLDMO.SQLServer2 server = new SQLDMO.SQLServer2Class();
		private SQLDMO.Database2 thedatabase;
		private SQLDMO.Databases databases;
		/// <summary>
		/// Character positions in txtrViewer of each highlighted hit, in the order HighlightMatches
		/// found them, word by word rather than sorted by position.
		/// </summary>
		private System.Collections.ArrayList stringMatches = new ArrayList();
		private System.Windows.Forms.Label lblMatches;
		private System.Windows.Forms.Button cmdUp;
		private System.Windows.Forms.Button cmdDown;
		private RichTextBoxWithHighlight.RichTextBoxWithHighlight txtrViewer;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private SearchResult searchResult = new SearchResult();
		private System.Windows.Forms.ImageList imgSearch;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Button cmdFind;
		private System.Windows.Forms.CheckBox chkDatabase;
		private System.Windows.Forms.CheckBox chkCode;
		private System.Windows.Forms.CheckBox chkReports;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtSearch;
		private System.Windows.Forms.TreeView tvwSearch;
		/// <summary>
		/// Position in stringMatches that the Up/Down buttons last moved to; View resets it to 0.
		/// </summary>
		private int matchIndex;
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.MenuItem menuAbout;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuOptions;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem menuExit;

		private void RefreshName()
		{
			this.Text = Application.ProductName + ": " + AppRegistry.ServerName + " - " + AppRegistry.DatabaseName;
		}

		/// <summary>
		/// Creates a new search form
		/// </summary>
		public frmSearch()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			//Initialise database on start-up
			InitialiseDB(false);
            RefreshName();

			// These states are written back to AppRegistry at the end of every cmdFind_Click.
			chkDatabase.Checked = AppRegistry.DatabaseChecked;
			chkCode.Checked = AppRegistry.CodeChecked;
			chkReports.Checked = AppRegistry.ReportsChecked;
		}

		/// <summary>
		/// With IsAlreadyOpen false it uses the connection built by InitializeComponent and the
		/// server created with the field; with true it closes both and makes fresh ones, since the
		/// connection string must be set while the connection is closed.
		/// </summary>
		private void InitialiseDB(bool IsAlreadyOpen)
		{
			files = null;
			
			if (IsAlreadyOpen)
			{
				sqlConnection1.Close();
				sqlConnection1 = null;
                sqlConnection1 = new SqlConnection();

                server.Close();
                server = null;
                server = new SQLDMO.SQLServer2Class();

			}
			// SecurityMode 0 means Windows authentication; any other value logs in as sa with the
			// stored password.
			sqlConnection1.ConnectionString = "Data Source=" + AppRegistry.ServerName + ";Initial Catalog=" + AppRegistry.DatabaseName + ";" + (AppRegistry.SecurityMode == 0 ? "Integrated Security=SSPI" : "User Id=sa;Password=" + AppRegistry.DBPassword) + ";";

			sqlConnection1.Open();
			
			if (AppRegistry.SecurityMode == 0)
			{
				server.LoginSecure=true;
				server.Connect(AppRegistry.ServerName,null,null);
			}
			else
			{
				server.Connect(AppRegistry.ServerName, "sa", AppRegistry.DBPassword);
			}

			databases = server.Databases;
			// thedatabase is what View reads stored procedure, view and table definitions from.
			thedatabase = (SQLDMO.Database2)databases.Item(AppRegistry.DatabaseName,"");
		}
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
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
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSearch));
			this.sqlConnection1 = new System.Data.SqlClient.SqlConnection();
			this.lstSearch = new System.Windows.Forms.ListView();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.imgSearch = new System.Windows.Forms.ImageList(this.components);
			this.progressBar1 = new System.Windows.Forms.ProgressBar();
			this.panel1 = new System.Windows.Forms.Panel();
			this.tvwSearch = new System.Windows.Forms.TreeView();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.cmdFind = new System.Windows.Forms.Button();
			this.chkDatabase = new System.Windows.Forms.CheckBox();
			this.chkCode = new System.Windows.Forms.CheckBox();
			this.chkReports = new System.Windows.Forms.CheckBox();
			this.label1 = new System.Windows.Forms.Label();
			this.txtSearch = new System.Windows.Forms.TextBox();
			this.txtrViewer = new RichTextBoxWithHighlight.RichTextBoxWithHighlight();
			this.cmdDown = new System.Windows.Forms.Button();
			this.cmdUp = new System.Windows.Forms.Button();
			this.lblMatches = new System.Windows.Forms.Label();
			this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
			this.mainMenu1 = new System.Windows.Forms.MainMenu(this.components);
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuOptions = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.menuExit = new System.Windows.Forms.MenuItem();
			this.menuItem5 = new System.Windows.Forms.MenuItem();
			this.menuAbout = new System.Windows.Forms.MenuItem();
			this.panel1.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// sqlConnection1
			// 
			this.sqlConnection1.FireInfoMessageEventOnUserErrors = false;
			// 
			// lstSearch
			// 
			this.lstSearch.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left);
			this.lstSearch.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						this.columnHeader2,
																						this.columnHeader1,
																						this.columnHeader3});
			this.lstSearch.FullRowSelect = true;
			this.lstSearch.HideSelection = false;
			this.lstSearch.Location = new System.Drawing.Point(16, 88);
			this.lstSearch.Name = "lstSearch";
			this.lstSearch.Size = new System.Drawing.Size(384, 472);
			this.lstSearch.SmallImageList = this.imgSearch;
			this.lstSearch.TabIndex = 3;
			this.lstSearch.UseCompatibleStateImageBehavior = false;
			this.lstSearch.View = System.Windows.Forms.View.Details;
			this.lstSearch.SelectedIndexChanged += new System.EventHandler(this.lstSearch_SelectedIndexChanged);
			this.lstSearch.DoubleClick += new System.EventHandler(this.lstSearch_DoubleClick);
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "";
			this.columnHeader2.Width = 16;
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "Name";
			this.columnHeader1.Width = 190;
			// 
			// columnHeader3
			// 
			this.columnHeader3.Text = "Details";
			this.columnHeader3.Width = 150;
			// 
			// imgSearch
			// 
			this.imgSearch.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgSearch.ImageStream")));
			this.imgSearch.TransparentColor = System.Drawing.Color.Transparent;
			this.imgSearch.Images.SetKeyName(0, "");
			this.imgSearch.Images.SetKeyName(1, "");
			this.imgSearch.Images.SetKeyName(2, "");
			this.imgSearch.Images.SetKeyName(3, "Table.ico");
			// 
			// progressBar1
			// 
			this.progressBar1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.progressBar1.Location = new System.Drawing.Point(0, 567);
			this.progressBar1.Name = "progressBar1";
			this.progressBar1.Size = new System.Drawing.Size(808, 23);
			this.progressBar1.TabIndex = 8;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.tvwSearch);
			this.panel1.Controls.Add(this.groupBox1);
			this.panel1.Controls.Add(this.txtrViewer);
			this.panel1.Controls.Add(this.cmdDown);
			this.panel1.Controls.Add(this.cmdUp);
			this.panel1.Controls.Add(this.lblMatches);
			this.panel1.Controls.Add(this.lstSearch);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(808, 590);
			this.panel1.TabIndex = 15;
			// 
			// tvwSearch
			// 
			this.tvwSearch.Location = new System.Drawing.Point(400, 80);
			this.tvwSearch.Name = "tvwSearch";
			this.tvwSearch.Size = new System.Drawing.Size(360, 65);
			this.tvwSearch.TabIndex = 24;
			this.tvwSearch.Visible = false;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.cmdFind);
			this.groupBox1.Controls.Add(this.chkDatabase);
			this.groupBox1.Controls.Add(this.chkCode);
			this.groupBox1.Controls.Add(this.chkReports);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Controls.Add(this.txtSearch);
			this.groupBox1.Location = new System.Drawing.Point(16, 8);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(384, 72);
			this.groupBox1.TabIndex = 23;
			this.groupBox1.TabStop = false;
			// 
			// cmdFind
			// 
			this.cmdFind.Image = ((System.Drawing.Image)(resources.GetObject("cmdFind.Image")));
			this.cmdFind.Location = new System.Drawing.Point(338, 12);
			this.cmdFind.Name = "cmdFind";
			this.cmdFind.Size = new System.Drawing.Size(40, 41);
			this.cmdFind.TabIndex = 14;
			this.cmdFind.Click += new System.EventHandler(this.cmdFind_Click);
			// 
			// chkDatabase
			// 
			this.chkDatabase.Checked = true;
			this.chkDatabase.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkDatabase.Location = new System.Drawing.Point(64, 40);
			this.chkDatabase.Name = "chkDatabase";
			this.chkDatabase.Size = new System.Drawing.Size(72, 24);
			this.chkDatabase.TabIndex = 16;
			this.chkDatabase.Text = "Database";
			// 
			// chkCode
			// 
			this.chkCode.Checked = true;
			this.chkCode.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkCode.Location = new System.Drawing.Point(160, 40);
			this.chkCode.Name = "chkCode";
			this.chkCode.Size = new System.Drawing.Size(56, 24);
			this.chkCode.TabIndex = 17;
			this.chkCode.Text = "Code";
			// 
			// chkReports
			// 
			this.chkReports.Location = new System.Drawing.Point(248, 40);
			this.chkReports.Name = "chkReports";
			this.chkReports.Size = new System.Drawing.Size(80, 24);
			this.chkReports.TabIndex = 18;
			this.chkReports.Text = "Reports";
			this.chkReports.Visible = false;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 25);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(46, 16);
			this.label1.TabIndex = 15;
			this.label1.Text = "Search:";
			// 
			// txtSearch
			// 
			this.txtSearch.Location = new System.Drawing.Point(64, 17);
			this.txtSearch.Name = "txtSearch";
			this.txtSearch.Size = new System.Drawing.Size(264, 20);
			this.txtSearch.TabIndex = 0;
			// 
			// txtrViewer
			// 
			this.txtrViewer.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right;
			this.txtrViewer.Location = new System.Drawing.Point(408, 88);
			this.txtrViewer.Name = "txtrViewer";
			this.txtrViewer.Size = new System.Drawing.Size(392, 472);
			this.txtrViewer.TabIndex = 22;
			this.txtrViewer.Text = "";
			this.txtrViewer.WordWrap = false;
			// 
			// cmdDown
			// 
			this.cmdDown.Enabled = false;
			this.cmdDown.Image = ((System.Drawing.Image)(resources.GetObject("cmdDown.Image")));
			this.cmdDown.Location = new System.Drawing.Point(512, 48);
			this.cmdDown.Name = "cmdDown";
			this.cmdDown.Size = new System.Drawing.Size(40, 32);
			this.cmdDown.TabIndex = 21;
			this.cmdDown.Click += new System.EventHandler(this.cmdDown_Click);
			// 
			// cmdUp
			// 
			this.cmdUp.Enabled = false;
			this.cmdUp.Image = ((System.Drawing.Image)(resources.GetObject("cmdUp.Image")));
			this.cmdUp.Location = new System.Drawing.Point(560, 48);
			this.cmdUp.Name = "cmdUp";
			this.cmdUp.Size = new System.Drawing.Size(40, 32);
			this.cmdUp.TabIndex = 20;
			this.cmdUp.Click += new System.EventHandler(this.cmdUp_Click);
			// 
			// lblMatches
			// 
			this.lblMatches.Location = new System.Drawing.Point(488, 24);
			this.lblMatches.Name = "lblMatches";
			this.lblMatches.Size = new System.Drawing.Size(144, 16);
			this.lblMatches.TabIndex = 19;
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuItem1,
																					  this.menuItem5});
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 0;
			this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuOptions,
																					  this.menuItem4,
																					  this.menuExit});
			this.menuItem1.Text = "File";
			// 
			// menuOptions
			// 
			this.menuOptions.Index = 0;
			this.menuOptions.Text = "Options...";
			this.menuOptions.Click += new System.EventHandler(this.menuOptions_Click);
			// 
			// menuItem4
			// 
			this.menuItem4.Index = 1;
			this.menuItem4.Text = "-";
			// 
			// menuExit
			// 
			this.menuExit.Index = 2;
			this.menuExit.Text = "Exit";
			this.menuExit.Click += new System.EventHandler(this.menuExit_Click);
			// 
			// menuItem5
			// 
			this.menuItem5.Index = 1;
			this.menuItem5.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuAbout});
			this.menuItem5.Text = "Help";
			// 
			// menuAbout
			// 
			this.menuAbout.Index = 0;
			this.menuAbout.Text = "About";
			this.menuAbout.Click += new System.EventHandler(this.menuAbout_Click);
			// 
			// frmSearch
			// 
			this.AcceptButton = this.cmdFind;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(808, 590);
			this.Controls.Add(this.progressBar1);
			this.Controls.Add(this.panel1);
			this.Menu = this.mainMenu1;
			this.Name = "frmSearch";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "SQL Surfer";
			this.Load += new System.EventHandler(this.frmSearch_Load);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.frmSearch_Closing);
			this.panel1.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// BeginUpdate and EndUpdate bracket the whole search, so the list is redrawn once, after
		/// both the database and code results are in.
		/// </summary>
		private void cmdFind_Click(object sender, System.EventArgs e)
		{
			lstSearch.BeginUpdate();
			Cursor.Current = Cursors.WaitCursor;
			txtrViewer.Text = "";
			searchResult.Clear();

			if (chkDatabase.Checked)
			{
				string textConditions = string.Empty;
				string nameConditions = string.Empty;
				ArrayList searchParameters = new ArrayList();
				// Splitting on an empty separator array splits on whitespace. For "order total"
				// this gives textConditions " AND c.text LIKE @search0 AND c.text LIKE @search1"
				// and values "%order%" and "%total%", so every word must be present. A doubled
				// space yields an empty word whose "%%" pattern matches any text.
				foreach (string searchString in txtSearch.Text.Split(new char[0]))
				{
					string parameterName = "@search" + searchParameters.Count.ToString();
					textConditions = textConditions + " AND c.text LIKE " + parameterName;
					nameConditions = nameConditions + " AND c.name LIKE " + parameterName;
					searchParameters.Add("%" + searchString + "%");
				}
				{
				
					// All LIKE conditions test the same c.text row, so the words must share one
					// syscomments row. Encrypted objects are skipped.
					string queryString = "	(SELECT	DISTINCT OBJECT_NAME(c.id) AS 'Object name', " +
										"			CASE " +
										"				WHEN OBJECTPROPERTY(c.id, 'IsReplProc') = 1 " +
										"				THEN 'Replication stored procedure' " +
										"				WHEN OBJECTPROPERTY(c.id, 'IsExtendedProc') = 1 " +
										"				THEN 'Extended stored procedure' " +
										"				WHEN OBJECTPROPERTY(c.id, 'IsProcedure') = 1 " +
										"				THEN 'Stored Procedure' " +
										"				WHEN OBJECTPROPERTY(c.id, 'IsTrigger') = 1 " +
										"				THEN 'Trigger' " +
										"				WHEN OBJECTPROPERTY(c.id, 'IsTableFunction') = 1 " +
										"				THEN 'Table-valued function' " +
										"				WHEN OBJECTPROPERTY(c.id, 'IsScalarFunction') = 1 " +
										"				THEN 'Scalar-valued function' " +
										"				WHEN OBJECTPROPERTY(c.id, 'IsInlineFunction') = 1 " +
										"				THEN 'Inline function' " +
										"				WHEN OBJECTPROPERTY(c.id, 'IsView') = 1 " +
										"				THEN 'View' " +
										"			END AS 'Object type' " +
										"FROM	syscomments c INNER JOIN " +
										"		sysobjects o " +
										"ON c.id = o.id " +
										"WHERE		encrypted = 0 " + textConditions +
										"	AND (OBJECTPROPERTY(c.id, 'IsReplProc') = 1 " +
										"		OR OBJECTPROPERTY(c.id, 'IsExtendedProc') = 1 " +
										"		OR OBJECTPROPERTY(c.id, 'IsProcedure') = 1 " +
										"		OR OBJECTPROPERTY(c.id, 'IsTrigger') = 1 " +
										"		OR OBJECTPROPERTY(c.id, 'IsTableFunction') = 1 " +
										"		OR OBJECTPROPERTY(c.id, 'IsScalarFunction') = 1 " +
										"		OR OBJECTPROPERTY(c.id, 'IsInlineFunction') = 1 " +
										"		OR OBJECTPROPERTY(c.id, 'IsView') = 1))";

					// The table half of the UNION matches user tables that have a column whose
					// name contains every word.
					queryString = queryString + " UNION " +
												"(SELECT DISTINCT o.name AS 'Object name', 'Table' AS 'Object type' " +
												"from syscolumns c inner join sysobjects o on c.id = o.id " +
												"where o.Xtype = 'U' " + nameConditions + " )";

                    
					queryString = queryString + " ORDER BY	'Object type', 'Object name'";

					SqlCommand command = new SqlCommand(queryString, sqlConnection1);
					for (int i = 0; i < searchParameters.Count; i++)
					{
						command.Parameters.AddWithValue("@search" + i.ToString(), searchParameters[i]);
					}
					SqlDataReader reader = command.ExecuteReader();
				
					while (reader.Read())
					{
						// Only three of the type labels produce a Match; rows labelled trigger,
						// function, replication or extended procedure are read but dropped.
						switch (reader[1].ToString())
						{
							case "Stored Procedure":
							{
								searchResult.Add(new Match(searchResult, Match.ObjectType.SP, reader[0].ToString()));
								break;
							}
							case "View":
							{
								searchResult.Add(new Match(searchResult, Match.ObjectType.View, reader[0].ToString()));
								break;
							}
							case "Table":
							{
								searchResult.Add(new Match(searchResult, Match.ObjectType.Table, reader[0].ToString()));
								break;
							}
						}
					}
					reader.Close();
					command.Dispose();
					ShowMatches();
				}
			}

			if (chkCode.Checked)
			{
				// Runs after the database search so that it can link code to the procedures and
				// views already in searchResult.
				SearchProjectPath();
				ShowMatches();
			}
			Cursor.Current = Cursors.Default;
			AppRegistry.DatabaseChecked = chkDatabase.Checked;
			AppRegistry.CodeChecked = chkCode.Checked;
			AppRegistry.ReportsChecked = chkReports.Checked;
			lstSearch.EndUpdate();
		}

		/// <summary>
		/// Returns at once when no project path is set.
		/// </summary>
		private void SearchProjectPath()
		{
			if (AppRegistry.ProjectPath == "")
			{
				return;
			}

			if (files == null) 
			{
				files = new Files(AppRegistry.ProjectPath);
			}
			
			bool wordMissing = false;
			foreach (File file in files)
			{
				foreach (Member member in file)
				{
					wordMissing = false;

					// A member is added only when no word is missing. An empty word from doubled
					// spaces gives IndexOf 0, so it excludes nothing.
					foreach (string searchString in txtSearch.Text.Split(" ".ToCharArray()))
					{
						// The test ignores case because both sides are upper-cased.
						if (member.Body.ToUpper().IndexOf(searchString.ToUpper()) < 0)
						{
							wordMissing = true;
						}
					}

					if (!wordMissing)
					{
						searchResult.Add(new Match(Match.ObjectType.Code, file.Name, null, member.Name, member));
					}

					// Every stored procedure or view already found whose name appears in this
					// member's body gets a Code match with that object as parent. New entries go
					// past the starting count and are of type Code, so this loop never revisits
					// them.
					for (int i = searchResult.Count - 1; i >= 0 ; i--)
					{
						Match previousResult = searchResult[i];

						if (previousResult.TypeOfObject == Match.ObjectType.SP || previousResult.TypeOfObject == Match.ObjectType.View)
						{
							if (member.Body.ToUpper().IndexOf(previousResult.Description.ToUpper()) >= 0)
							{
								searchResult.Add(new Match(Match.ObjectType.Code, file.Name, previousResult, member.Name, member));
							}
						}
					}
				}
			}
		}

		private void AddChildren(Match parent)
		{
			foreach (Match match in parent.Children)
			{
			}
		}
		/// <summary>
		/// Non-code matches are listed first, in searchResult order. Each Code match is then
		/// inserted on the row after its parent, so several children of one parent end up newest
		/// first. A match whose parent has no row goes to the top.
		/// </summary>
		private void ShowMatches()
		{
			lstSearch.Items.Clear();
			foreach (Match match in searchResult)
			{
				if (match.TypeOfObject != Match.ObjectType.Code)
				{
					// The fourth string has no column header, so the index it carries stays
					// hidden. The enum value picks the imgSearch icon.
					lstSearch.Items.Add(new ListViewItem(new string[]{"", match.Description, "", searchResult.IndexOf(match).ToString()}, (int)match.TypeOfObject));

				}
			}
			{
				foreach (Match match in searchResult)
				{
					if (match.TypeOfObject == Match.ObjectType.Code)
					{
						int result = 0;
						foreach (ListViewItem item in lstSearch.Items)
						{
							if (Convert.ToInt32(item.SubItems[3].Text) == searchResult.IndexOf(match.Parent))
							{
								result = item.Index + 1;
							}
						}

						lstSearch.Items.Insert(result,
							new ListViewItem(
							new string[] {"", match.Description, match.ProcedureName, searchResult.IndexOf(match).ToString()},
							(int)match.TypeOfObject)).ForeColor = Color.Blue;
					}
				}
			}
		}

		private void lstSearch_DoubleClick(object sender, System.EventArgs e)
		{
			showObject();
		}

		private void showObject()
		{
			if (lstSearch.SelectedItems.Count > 0)
			{
				// Reads the hidden searchResult index back from the selected row.
				int index = Convert.ToInt32(lstSearch.SelectedItems[0].SubItems[3].Text);
				this.View(searchResult[index], txtSearch.Text);	

			}
		}

		private void lstSearch_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			showObject();
			// Focus goes back to the list because View moves it to the viewer.
			lstSearch.Focus();

		}

		/// <summary>
		/// Loads the text for one match, highlights the words and jumps to the first recorded hit,
		/// which is a hit on the parent's name when there is one, otherwise the first hit of the
		/// first search word.
		/// </summary>
		public void View(Match matchToView, string searchString)
		{
			matchIndex = 0;
			stringMatches.Clear();

			switch (matchToView.TypeOfObject)
			{
				case Match.ObjectType.SP:
				{
					txtrViewer.Text = this.thedatabase.StoredProcedures.Item(matchToView.Description,"").Text;
					break;
				}
				case Match.ObjectType.View:
				{
					txtrViewer.Text = this.thedatabase.Views.Item(matchToView.Description,"").Text;
					break;
				}
				case Match.ObjectType.Table:
				{
					string columnText = String.Empty;
					SQLDMO.Columns columns = this.thedatabase.Tables.Item(matchToView.Description,"").Columns;
				
					foreach (SQLDMO.Column c in columns)
					{
						// Only types containing "varchar" show a length, e.g. "Name" padded to 30
						// characters, a tab, then "varchar(50)".
						if (c.Datatype.Contains("varchar"))
						{
							columnText = columnText + c.Name.PadRight(30) + "\t" + c.Datatype + "(" + c.Length.ToString() + ")\n";
						}
						else
						{
							columnText = columnText + c.Name.PadRight(30) + "\t" + c.Datatype + "\n";
						}
					}
					txtrViewer.Text = columnText;
					break;
				}
				case Match.ObjectType.Code:
				{
				txtrViewer.Text = matchToView.TheMember.Body;
				if (matchToView.Parent != null)
				{
					// The parent's name is highlighted before the search words, so its positions
					// come first in stringMatches.
					HighlightMatches(matchToView.Parent.Description);
				}
				break;
				}
			}
			HighlightMatches(searchString);
			lblMatches.Text = "Found " + stringMatches.Count.ToString() + " match(es)";

			Show();
			txtrViewer.Focus();
			if (stringMatches.Count > 0)
			{
				txtrViewer.SelectionStart = (int)stringMatches[0];
				txtrViewer.ScrollToCaret();
			}

			RefreshControls();
		}

		/// <summary>
		/// The colour count starts again at 0 on each call, so the parent name and the search words
		/// both begin at Aqua.
		/// </summary>
		private void HighlightMatches(string itemToHighlight)
		{
			int previous;
			int count = 0;
			Color[] highlightColors = new Color[] {Color.Aqua, Color.Yellow, Color.LightSeaGreen, Color.LightSteelBlue};

			foreach (string searchString in itemToHighlight.Split(" ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
			{
				previous = 0;
				// Find returns -1 when nothing is found. Each stored position is the hit start, and
				// the next Find begins one past it.
				while ((previous = this.txtrViewer.Find(searchString, previous, -1, RichTextBoxFinds.None)) >= 0)
				{
					txtrViewer.Select(previous, searchString.Length);
					// Word 0 is Aqua, word 1 Yellow, word 2 LightSeaGreen, word 3 LightSteelBlue,
					// and word 4 Aqua again.
					txtrViewer.SelectionHighlightColor = highlightColors[count % highlightColors.Length];
					stringMatches.Add(previous);
					// Stepping one past the hit start finds overlapping hits, e.g. "aa" in "aaa"
					// is recorded at 0 and 1.
					previous ++;
				}
				count ++;
			}
		}

		/// <summary>
		/// With 3 hits, index 0 disables Up only and index 2 disables Down only; with no hits both
		/// are disabled, since 0 &lt; -1 is false.
		/// </summary>
		private void RefreshControls()
		{
			cmdUp.Enabled = (matchIndex > 0);
			cmdDown.Enabled = (matchIndex < (stringMatches.Count - 1));
		}

		private void cmdUp_Click(object sender, System.EventArgs e)
		{
			txtrViewer.Focus();
			// The index stays in range only because RefreshControls disables Up at 0. Moves follow
			// recorded order, not text order.
			txtrViewer.SelectionStart = (int)stringMatches[--matchIndex];
			txtrViewer.SelectionLength = 0;
			txtrViewer.ScrollToCaret();
			RefreshControls();
		}

		private void cmdDown_Click(object sender, System.EventArgs e)
		{
			txtrViewer.Focus();
			// RefreshControls disables Down at the last hit, which keeps this increment in range.
			txtrViewer.SelectionStart = (int)stringMatches[++matchIndex];
			txtrViewer.SelectionLength = 0;
			txtrViewer.ScrollToCaret();
			RefreshControls();
		}

		private void frmSearch_Load(object sender, System.EventArgs e)
		{
			if (AppRegistry.WindowsLocation != "")
			{
				// The stored value is "width,height,top,left", as written by frmSearch_Closing.
				string[] windowSize = AppRegistry.WindowsLocation.Split(",".ToCharArray());
				Width = Convert.ToInt32(windowSize[0]);
				Height = Convert.ToInt32(windowSize[1]);
				Top = Convert.ToInt32(windowSize[2]);
				Left = Convert.ToInt32(windowSize[3]);
				StartPosition = FormStartPosition.Manual;

			}
			// Puts the cursor in the search box; cmdFind is the AcceptButton, so Enter starts a
			// search.
			ActiveControl = txtSearch;
		}

		private void frmSearch_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			AppRegistry.WindowsLocation = this.Width + "," + this.Height + "," + this.Top + "," + this.Left;
		}

		private void button1_Click(object sender, System.EventArgs e)
		{
			folderBrowserDialog1.ShowDialog();

		}

		private void menuItem2_Click(object sender, System.EventArgs e)
		{
		
		}

		private void menuOptions_Click(object sender, System.EventArgs e)
		{
			// The reconnect runs however the dialog is closed, using whatever settings are then in
			// AppRegistry.
			frmLogin loginForm = new frmLogin();
			loginForm.ShowDialog();
			lstSearch.Items.Clear();
			txtrViewer.Text = String.Empty;
			RefreshName();
			InitialiseDB(true);
		}

		/// <summary>
		/// Returns the live list that cmdFind_Click clears and refills on every search.
		/// </summary>
		public SearchResult Result
		{
			get { return searchResult; }
		}

		private void menuExit_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void menuAbout_Click(object sender, System.EventArgs e)
		{
			About frmAbout = new About();
			frmAbout.ShowDialog();
		}
	}
}
