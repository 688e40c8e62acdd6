// Stand-in for the Parse SDK's ParseRelation<T>: the many-to-many link from one object to objects of another class.
using System;

namespace Parse
{
	/// <summary>
	/// Add and Remove take effect on the server when the parent object is saved; Query finds what
	/// the server holds.
	/// </summary>
	public class ParseRelation<T> where T : ParseObject
	{
		readonly ParseObject parent;
		readonly string key;

		internal ParseRelation(ParseObject parent, string key)
		{
			this.parent = parent;
			this.key = key;
		}

		public void Add(T obj)
		{
			parent.ChangeRelation(key, obj, true);
		}

		public void Remove(T obj)
		{
			parent.ChangeRelation(key, obj, false);
		}

		public ParseQuery<T> Query
		{
			get { return ParseQuery<T>.ForRelation(parent, key); }
		}
	}
}
