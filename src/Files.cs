/*
 * Lists a folder's .frm and then .bas files, wraps each in a File, and keeps them in a typed
 * collection that the indexer reads back.
 */
using System.Collections;
using System.IO;
namespace SQLSurfer
{
	public class Files : System.Collections.CollectionBase
	{
		private ArrayList fileInfos = new ArrayList();
		public Files (string folder ) 
		{
			DirectoryInfo directory=new DirectoryInfo (folder);
			fileInfos.AddRange(directory.GetFiles("*.frm"));
			// Because of this order, every form precedes every module.
			fileInfos.AddRange(directory.GetFiles("*.bas"));

			foreach (FileInfo fileInfo in fileInfos)
				
			{
				this.Add(new File(fileInfo));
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
