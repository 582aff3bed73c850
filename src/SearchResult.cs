/*
 * Holds Match objects in the order they were added, behind typed accessors.
 */
using System;
using System.Collections;

namespace SQLSurfer
{
	public class SearchResult : CollectionBase
	{
		public SearchResult()
		{
		}
		public Match this[int index]  
		{
			get  
			{
				return((Match)List[index]);
			}
			set  
			{
				List[index] = value;
			}
		}

		public void Add(Match match)
		{
			List.Add(match);
		}

		public int IndexOf(Match match)
		{
			// Yields -1 when the match is absent.
			return(List.IndexOf(match) );
		}
	}
}
