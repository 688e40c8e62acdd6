// Stand-in for the Parse SDK's ParseQuery<T>: filters, orders and pages the objects of one class in the ParseStore.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Parse
{
	/// <summary>
	/// Each Where/Order/Skip/Include call returns a new query and leaves this one as it was.
	/// </summary>
	public class ParseQuery<T> where T : ParseObject
	{
		readonly string className;
		readonly List<Func<ParseStore.Record, bool>> filters = new List<Func<ParseStore.Record, bool>>();
		readonly List<string> includes = new List<string>();
		string descendingKey;
		int skip;
		// Set for a relation's query: the objects are those linked from this parent under this key.
		ParseObject relationParent;
		string relationKey;

		internal ParseQuery(string className)
		{
			this.className = className;
		}

		ParseQuery(ParseQuery<T> source)
		{
			className = source.className;
			filters.AddRange(source.filters);
			includes.AddRange(source.includes);
			descendingKey = source.descendingKey;
			skip = source.skip;
			relationParent = source.relationParent;
			relationKey = source.relationKey;
		}

		internal static ParseQuery<T> ForRelation(ParseObject parent, string key)
		{
			ParseQuery<T> query = new ParseQuery<T>((string)null);
			query.relationParent = parent;
			query.relationKey = key;
			return query;
		}

		ParseQuery<T> Where(Func<ParseStore.Record, bool> filter)
		{
			ParseQuery<T> query = new ParseQuery<T>(this);
			query.filters.Add(filter);
			return query;
		}

		public ParseQuery<T> WhereEqualTo(string key, object value)
		{
			return Where(r => ParseStore.HasField(r, key) && Equals(ParseStore.Field(r, key), value));
		}

		public ParseQuery<T> WhereNotEqualTo(string key, object value)
		{
			return Where(r => !Equals(ParseStore.Field(r, key), value));
		}

		public ParseQuery<T> WhereContainedIn<TIn>(string key, IEnumerable<TIn> values)
		{
			List<object> wanted = new List<object>(values.Cast<object>());
			return Where(r => ParseStore.HasField(r, key) && wanted.Contains(ParseStore.Field(r, key)));
		}

		public ParseQuery<T> WhereNotContainedIn<TIn>(string key, IEnumerable<TIn> values)
		{
			List<object> unwanted = new List<object>(values.Cast<object>());
			return Where(r => !ParseStore.HasField(r, key) || !unwanted.Contains(ParseStore.Field(r, key)));
		}

		public ParseQuery<T> WhereGreaterThan(string key, object value)
		{
			return Where(r => ParseStore.HasField(r, key) && ParseStore.Compare(ParseStore.Field(r, key), value) > 0);
		}

		/// <summary>
		/// Keeps the objects whose key holds a value that keyInQuery holds in some result of the other query.
		/// </summary>
		public ParseQuery<T> WhereMatchesKeyInQuery<TOther>(string key, string keyInQuery, ParseQuery<TOther> query) where TOther : ParseObject
		{
			return Where(r =>
			{
				List<object> values = new List<object>();
				foreach(ParseStore.Record other in query.Run())
				{
					if(ParseStore.HasField(other, keyInQuery))
					{
						values.Add(ParseStore.Field(other, keyInQuery));
					}
				}
				return ParseStore.HasField(r, key) && values.Contains(ParseStore.Field(r, key));
			});
		}

		public ParseQuery<T> OrderByDescending(string key)
		{
			ParseQuery<T> query = new ParseQuery<T>(this);
			query.descendingKey = key;
			return query;
		}

		public ParseQuery<T> Skip(int count)
		{
			ParseQuery<T> query = new ParseQuery<T>(this);
			query.skip += count;
			return query;
		}

		public ParseQuery<T> Include(string key)
		{
			ParseQuery<T> query = new ParseQuery<T>(this);
			query.includes.Add(key);
			return query;
		}

		/// <summary>
		/// Here the task is already complete when it is returned, since the in-memory store is read
		/// at once; the Parse SDK's FindAsync, FirstAsync and CountAsync ask the server and finish
		/// later.
		/// </summary>
		public Task<IEnumerable<T>> FindAsync()
		{
			lock(ParseStore.Gate)
			{
				List<T> results = new List<T>();
				foreach(ParseStore.Record record in Run())
				{
					results.Add(ToObject(record));
				}
				return Task.FromResult<IEnumerable<T>>(results);
			}
		}

		public Task<T> FirstAsync()
		{
			lock(ParseStore.Gate)
			{
				List<ParseStore.Record> records = Run();
				if(records.Count == 0)
				{
					return Task.FromException<T>(new ParseException("No results matched the query."));
				}
				return Task.FromResult(ToObject(records[0]));
			}
		}

		public Task<int> CountAsync()
		{
			lock(ParseStore.Gate)
			{
				return Task.FromResult(Run().Count);
			}
		}

		public Task<T> GetAsync(string objectId)
		{
			return WhereEqualTo("objectId", objectId).FirstAsync();
		}

		/// <summary>
		/// The matching records in order (oldest first unless ordered), after the skip.
		/// </summary>
		List<ParseStore.Record> Run()
		{
			List<ParseStore.Record> candidates;
			if(relationParent != null)
			{
				candidates = new List<ParseStore.Record>();
				ParseStore.Record parent = ParseStore.Find(relationParent.ClassName, relationParent.ObjectId);
				object saved;
				ParseStore.RelationValue relation = parent != null && parent.Data.TryGetValue(relationKey, out saved) ? saved as ParseStore.RelationValue : null;
				if(relation != null)
				{
					foreach(string id in relation.ObjectIds)
					{
						ParseStore.Record target = ParseStore.Find(relation.TargetClass, id);
						if(target != null)
						{
							candidates.Add(target);
						}
					}
				}
			}
			else
			{
				candidates = ParseStore.All(className);
			}
			IEnumerable<ParseStore.Record> results = candidates.Where(r => filters.TrueForAll(f => f(r))).OrderBy(r => r.CreatedAt);
			if(descendingKey != null)
			{
				// OrderByDescending is stable, so ties keep their creation order.
				results = results.OrderByDescending(r => ParseStore.Field(r, descendingKey), Comparer<object>.Create(ParseStore.Compare));
			}
			// Without a Limit call, this stub returns every match after the skip; the Parse server
			// returns at most 100 objects by default.
			return results.Skip(skip).ToList();
		}

		T ToObject(ParseStore.Record record)
		{
			ParseObject parseObject = ParseObject.CreateWithoutData(record.ClassName, record.ObjectId);
			parseObject.Load(record, includes);
			return (T)parseObject;
		}
	}
}
