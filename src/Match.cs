using System;
using System.Collections;

namespace SQLSurfer
{
	public class Match
	{
		public enum ObjectType
		{
			Code,
			SP,
			View,
			Table,
			Report,
			DotNetCode,
			Dummy
		}
		private String description;
		private ObjectType objectType;
		private Match parent;
		private String procedureName;
		private Member member;
		private SearchResult searchResultParent;
		public Match(SearchResult searchResult, ObjectType thisobjecttype, string newdescription)
		{
			searchResultParent = searchResult;
			objectType = thisobjecttype;
			description = newdescription;
		}

		/// <summary>
		/// Matches built here belong to no SearchResult, so they scan an empty one and have no
		/// children.
		/// </summary>
		public Match(ObjectType thisObjectType, String newDescription, Match thisParent, String newProcedureName, Member newMember)
		{
			objectType = thisObjectType;
			description = newDescription;
			parent = thisParent;
			procedureName = newProcedureName;
			member = newMember;
			searchResultParent = new SearchResult();
		}

		public String Description
		{
			get{ return description; }
		}

		public ObjectType TypeOfObject
		{
			get{ return objectType; }
		}

		public Match Parent
		{
			get{ return parent; }
		}

		public Member TheMember
		{
			get{ return member; }
		}
		
		public String ProcedureName
		{
			get{ return procedureName;}
		}

		public ArrayList Children
		{
			get{
				ArrayList children = new ArrayList();
				// Children are found by scanning every match in the owning result for a parent
				// equal to this one, so the list is rebuilt on each read. Only matches made with
				// the SearchResult constructor have a result to scan; the others scan an empty one.
				foreach(Match currentMatch in searchResultParent)
				{
					if(currentMatch.parent == this)
					{
						children.Add(currentMatch);
					}
				}
				return children;
			}
		}
	}
}
