using System;
using System.Windows.Forms;

namespace SQLSurfer
{
	public class Member
	{
		private string name;
		private string body;

		public Member(string Body)
		{
			body = Body;

			// The name is the text before the first "(", with the keywords and the space after each
			// removed and whitespace trimmed. For example, "Public Function Foo(x)" gives "Foo".
			int point = body.IndexOf("(");

			if(point > -1)
			{
				name = body.Substring(0,point);
				name = name.Replace("Private ","");
				name = name.Replace("Public ","");
				name = name.Replace("Sub ","");
				name = name.Replace("Function ","");
				name = name.Replace("Property ","");
				name = name.Trim();
			}
			else
			{
				// A body with no "(" gets this placeholder rather than a null name.
				name = "Couldn't find name";
			}

		}

		public string Name
		{
			get
			{
				return name;
			}
			set{name = value;}
		}

		
		public string Body
		{
			get
			{
				return body;
			}
			set{body = value;}
		}
		
	}
}
