// Stand-in for the Parse SDK's ParseQuery<T>: filters, orders and pages the objects of one class in the ParseStore.
using System;
using System.Collections;
using System.Collections.Generic;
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
		readonly List<KeyValuePair<string, bool>> orderings = new List<KeyValuePair<string, bool>>();
		readonly List<string> includes = new List<string>();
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
			orderings.AddRange(source.orderings);
			includes.AddRange(source.includes);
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
			object wanted = ParseStore.Encode(value);
			return Where(r => ParseStore.HasField(r, key) && ParseStore.Matches(ParseStore.Field(r, key), wanted));
		}

		public ParseQuery<T> WhereNotEqualTo(string key, object value)
		{
			object unwanted = ParseStore.Encode(value);
			return Where(r => !ParseStore.Matches(ParseStore.Field(r, key), unwanted));
		}

		public ParseQuery<T> WhereContainedIn<TIn>(string key, IEnumerable<TIn> values)
		{
			List<object> wanted = (List<object>)ParseStore.Encode(values);
			return Where(r => ParseStore.HasField(r, key) && AnyMatches(ParseStore.Field(r, key), wanted));
		}

		public ParseQuery<T> WhereNotContainedIn<TIn>(string key, IEnumerable<TIn> values)
		{
			List<object> unwanted = (List<object>)ParseStore.Encode(values);
			return Where(r => !ParseStore.HasField(r, key) || !AnyMatches(ParseStore.Field(r, key), unwanted));
		}

		public ParseQuery<T> WhereGreaterThan(string key, object value)
		{
			object bound = ParseStore.Encode(value);
			return Where(r =>
			{
				int? order = ParseStore.HasField(r, key) ? ParseStore.Compare(ParseStore.Field(r, key), bound) : null;
				return order.HasValue && order.Value > 0;
			});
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
				return ParseStore.HasField(r, key) && AnyMatches(ParseStore.Field(r, key), values);
			});
		}

		public ParseQuery<T> OrderByDescending(string key)
		{
			ParseQuery<T> query = new ParseQuery<T>(this);
			query.orderings.Clear();
			query.orderings.Add(new KeyValuePair<string, bool>(key, true));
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
		/// The matching records in order, after the skip.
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
				candidates.Sort((a, b) => a.CreatedAt.CompareTo(b.CreatedAt));
			}
			else
			{
				candidates = ParseStore.All(className);
				candidates.Sort((a, b) => a.CreatedAt.CompareTo(b.CreatedAt));
			}
			List<ParseStore.Record> results = candidates.FindAll(r => filters.TrueForAll(f => f(r)));
			if(orderings.Count > 0)
			{
				// List.Sort is not stable, so ties keep their creation order through the index.
				List<KeyValuePair<ParseStore.Record, int>> indexed = new List<KeyValuePair<ParseStore.Record, int>>();
				for(int i = 0; i < results.Count; i++)
				{
					indexed.Add(new KeyValuePair<ParseStore.Record, int>(results[i], i));
				}
				indexed.Sort((a, b) =>
				{
					foreach(KeyValuePair<string, bool> ordering in orderings)
					{
						int order = ParseStore.Compare(ParseStore.Field(a.Key, ordering.Key), ParseStore.Field(b.Key, ordering.Key)) ?? 0;
						if(order != 0)
						{
							return ordering.Value ? -order : order;
						}
					}
					return a.Value.CompareTo(b.Value);
				});
				results = indexed.ConvertAll(pair => pair.Key);
			}
			return skip >= results.Count ? new List<ParseStore.Record>() : results.GetRange(skip, results.Count - skip);
		}

		T ToObject(ParseStore.Record record)
		{
			ParseObject parseObject = ParseObject.CreateWithoutData(record.ClassName, record.ObjectId);
			parseObject.Load(record, includes);
			return (T)parseObject;
		}

		static bool AnyMatches(object field, List<object> values)
		{
			foreach(object value in values)
			{
				if(ParseStore.Matches(field, value))
				{
					return true;
				}
			}
			return false;
		}
	}
}
