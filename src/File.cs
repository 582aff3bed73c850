using System.Collections;
using System.IO;
using System.Text.RegularExpressions;

namespace SQLSurfer
{
	/// <summary>
	/// One .frm or .bas file as a typed collection of its Subs, Functions and Properties
	/// </summary>
	public class File : CollectionBase
	{
		private string name;

		public File(FileInfo fileInfo)
		{
			name = fileInfo.Name;
			string body = null;

			// A member runs from its declaration line to the matching End line. Declare lines
			// have no body, so they are not members.
			foreach (string line in System.IO.File.ReadAllLines(fileInfo.FullName))
			{
				if (body == null && Regex.IsMatch(line, @"^\s*((Public|Private|Friend|Static)\s+)*(Sub|Function|Property)\s", RegexOptions.IgnoreCase))
				{
					body = "";
				}
				if (body != null)
				{
					body = body + line + "\n";
					if (Regex.IsMatch(line, @"^\s*End\s+(Sub|Function|Property)\b", RegexOptions.IgnoreCase))
					{
						List.Add(new Member(body));
						body = null;
					}
				}
			}
		}

		public string Name
		{
			get{ return name; }
		}
	}
}
