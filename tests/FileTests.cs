/*
 * Checks that Files takes only files from the top folder, lists .frm files before .bas files, and
 * splits each file into members whose names and bodies come from its Sub, Function and Property
 * blocks.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace SQLSurfer.Tests
{
	public class FileTests
	{
		[Fact]
		public void FilesTakesFrmBeforeBasFromTheTopFolderAndSplitsThemIntoMembers()
		{
			string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			Directory.CreateDirectory(Path.Combine(folder, "sub"));
			// The Attribute header and the Declare line must not become members, and the Property
			// Get block is named with its accessor.
			System.IO.File.WriteAllText(Path.Combine(folder, "a.bas"), "Attribute VB_Name = \"a\"\nPrivate Declare Function GetTickCount Lib \"kernel32\" () As Long\nPublic Function Total(x As Long) As Long\n\tTotal = x\nEnd Function\nProperty Get Count() As Long\nEnd Property\n");
			System.IO.File.WriteAllText(Path.Combine(folder, "z.frm"), "VERSION 5.00\nBegin VB.Form z\nEnd\nPrivate Sub cmdOK_Click()\n\tExit Sub\nEnd Sub\n");
			// This file sits in a subfolder, so it must not appear in the list.
			System.IO.File.WriteAllText(Path.Combine(folder, "sub", "b.bas"), "Sub Hidden()\nEnd Sub\n");

			Files files = new Files(folder);

			// z.frm is listed first even though it sorts after a.bas by name.
			Assert.Equal(new[] { "z.frm", "a.bas" }, files.Cast<File>().Select(f => f.Name));
			Assert.Equal(new[] { "cmdOK_Click" }, files[0].Cast<Member>().Select(m => m.Name));
			Assert.Equal(new[] { "Total", "Get Count" }, files[1].Cast<Member>().Select(m => m.Name));
			Assert.Equal("Public Function Total(x As Long) As Long\n\tTotal = x\nEnd Function\n", files[1].Cast<Member>().First().Body);
		}
	}
}
