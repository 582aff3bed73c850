using System.Collections;
using System.IO;
namespace SQLSurfer
{
	public class Files : System.Collections.CollectionBase
	{
		private ArrayList nativefiles = new ArrayList();
		public Files (string folder ) 
		{
			DirectoryInfo d=new DirectoryInfo (folder);
			// Searches the top folder only, not subfolders; every .frm file is added before any
			// .bas file.
			nativefiles.AddRange(d.GetFiles("*.frm"));
			nativefiles.AddRange(d.GetFiles("*.bas"));

			foreach (FileInfo fc in nativefiles)
				
			{
				this.Add(new File(fc));
			}
		}
		public void Add(File f)
		{
			List.Add(f);
		}
		public File this[int index]  
		{
			get  
			{
				return((File)List[index]);
			}
			set  
			{
				List[index] = value;
			}
		}

	}
}
