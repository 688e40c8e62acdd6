// Stand-in for the Parse SDK's ParseObject: a row of a class, saved to and read from the in-memory ParseStore.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Parse
{
	public class ParseException : Exception
	{
		public ParseException(string message) : base(message)
		{
		}
	}

	/// <summary>
	/// Calls finish before they return, so each Task comes back completed (or faulted).
	/// </summary>
	public class ParseObject : IEnumerable<KeyValuePair<string, object>>
	{
		readonly string className;
		string objectId;
		DateTime? createdAt;
		DateTime? updatedAt;
		bool dataAvailable;
		readonly Dictionary<string, object> data = new Dictionary<string, object>();
		readonly HashSet<string> dirtyKeys = new HashSet<string>();
		// Relation changes not yet saved: key -> (object -> true for add, false for remove).
		readonly Dictionary<string, Dictionary<ParseObject, bool>> relationChanges = new Dictionary<string, Dictionary<ParseObject, bool>>();

		public ParseObject(string className)
		{
			this.className = className;
			dataAvailable = true;
		}

		internal static ParseObject CreateWithoutData(string className, string objectId)
		{
			ParseObject parseObject = new ParseObject(className);
			parseObject.objectId = objectId;
			parseObject.dataAvailable = false;
			return parseObject;
		}

		internal string ClassName
		{
			get { return className; }
		}

		public string ObjectId
		{
			get { return objectId; }
		}

		public DateTime? CreatedAt
		{
			get { return createdAt; }
		}

		public DateTime? UpdatedAt
		{
			get { return updatedAt; }
		}

		public object this[string key]
		{
			get
			{
				lock(ParseStore.Gate)
				{
					CheckDataAvailable();
					return data[key];
				}
			}
			set
			{
				lock(ParseStore.Gate)
				{
					data[key] = value;
					dirtyKeys.Add(key);
				}
			}
		}

		public void Add(string key, object value)
		{
			this[key] = value;
		}

		public bool ContainsKey(string key)
		{
			lock(ParseStore.Gate)
			{
				return data.ContainsKey(key);
			}
		}

		/// <summary>
		/// Unboxes with a plain cast, so the stored value must already be of type T. The Parse
		/// SDK's Get&lt;T&gt; converts between compatible types, such as numeric ones.
		/// </summary>
		public T Get<T>(string key)
		{
			return (T)this[key];
		}

		public ParseRelation<T> GetRelation<T>(string key) where T : ParseObject
		{
			lock(ParseStore.Gate)
			{
				if(!data.ContainsKey(key))
				{
					data[key] = new ParseRelation<ParseObject>(this, key);
				}
			}
			return new ParseRelation<T>(this, key);
		}

		internal void ChangeRelation(string key, ParseObject target, bool add)
		{
			lock(ParseStore.Gate)
			{
				if(target.objectId == null)
				{
					throw new InvalidOperationException("Only saved objects can be added to or removed from a relation.");
				}
				Dictionary<ParseObject, bool> changes;
				if(!relationChanges.TryGetValue(key, out changes))
				{
					changes = new Dictionary<ParseObject, bool>();
					relationChanges[key] = changes;
				}
				changes[target] = add;
				if(!data.ContainsKey(key))
				{
					data[key] = new ParseRelation<ParseObject>(this, key);
				}
			}
		}

		public Task SaveAsync()
		{
			try
			{
				lock(ParseStore.Gate)
				{
					Save();
				}
				return Task.CompletedTask;
			}
			catch(ParseException e)
			{
				return Task.FromException(e);
			}
		}

		public static Task SaveAllAsync<T>(IEnumerable<T> objects) where T : ParseObject
		{
			try
			{
				lock(ParseStore.Gate)
				{
					foreach(T parseObject in objects)
					{
						parseObject.Save();
					}
				}
				return Task.CompletedTask;
			}
			catch(ParseException e)
			{
				return Task.FromException(e);
			}
		}

		public Task DeleteAsync()
		{
			lock(ParseStore.Gate)
			{
				if(!ParseStore.Delete(className, objectId))
				{
					return Task.FromException(new ParseException("Object not found: " + className + " " + objectId));
				}
			}
			return Task.CompletedTask;
		}

		public Task<ParseObject> FetchIfNeededAsync()
		{
			lock(ParseStore.Gate)
			{
				if(!dataAvailable)
				{
					ParseStore.Record record = ParseStore.Find(className, objectId);
					if(record == null)
					{
						return Task.FromException<ParseObject>(new ParseException("Object not found: " + className + " " + objectId));
					}
					Load(record);
				}
			}
			return Task.FromResult(this);
		}

		public static ParseQuery<ParseObject> GetQuery(string className)
		{
			return new ParseQuery<ParseObject>(className);
		}

		/// <summary>
		/// Writes the changed keys and relation changes to the store; a new object first gets its id
		/// and dates.
		/// </summary>
		void Save()
		{
			ParseStore.Record record;
			if(objectId == null)
			{
				record = ParseStore.Create(className);
				objectId = record.ObjectId;
				createdAt = record.CreatedAt;
			}
			else
			{
				record = ParseStore.Find(className, objectId);
				if(record == null)
				{
					throw new ParseException("Object not found: " + className + " " + objectId);
				}
				record.UpdatedAt = ParseStore.NextStamp();
			}
			foreach(string key in dirtyKeys)
			{
				record.Data[key] = ParseStore.Encode(data[key]);
			}
			foreach(KeyValuePair<string, Dictionary<ParseObject, bool>> changes in relationChanges)
			{
				object saved;
				ParseStore.RelationValue relation = record.Data.TryGetValue(changes.Key, out saved) ? saved as ParseStore.RelationValue : null;
				if(relation == null)
				{
					relation = new ParseStore.RelationValue();
					record.Data[changes.Key] = relation;
				}
				foreach(KeyValuePair<ParseObject, bool> change in changes.Value)
				{
					relation.TargetClass = change.Key.className;
					if(change.Value)
					{
						relation.ObjectIds.Add(change.Key.objectId);
					}
					else
					{
						relation.ObjectIds.Remove(change.Key.objectId);
					}
				}
			}
			dirtyKeys.Clear();
			relationChanges.Clear();
			updatedAt = record.UpdatedAt;
		}

		/// <summary>
		/// Takes the saved state of this object from the store (after a query or fetch).
		/// </summary>
		internal void Load(ParseStore.Record record)
		{
			Load(record, null);
		}

		/// <summary>
		/// As Load; objects pointed to under the included keys come fetched.
		/// </summary>
		internal void Load(ParseStore.Record record, ICollection<string> includes)
		{
			objectId = record.ObjectId;
			createdAt = record.CreatedAt;
			updatedAt = record.UpdatedAt;
			data.Clear();
			dirtyKeys.Clear();
			relationChanges.Clear();
			foreach(KeyValuePair<string, object> entry in record.Data)
			{
				if(entry.Value is ParseStore.RelationValue)
				{
					data[entry.Key] = new ParseRelation<ParseObject>(this, entry.Key);
				}
				else
				{
					data[entry.Key] = ParseStore.Decode(entry.Value, includes != null && includes.Contains(entry.Key));
				}
			}
			dataAvailable = true;
		}

		void CheckDataAvailable()
		{
			if(!dataAvailable)
			{
				throw new InvalidOperationException("The " + className + " object " + objectId + " has no data yet; fetch it first.");
			}
		}

		public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
		{
			lock(ParseStore.Gate)
			{
				return new List<KeyValuePair<string, object>>(data).GetEnumerator();
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
