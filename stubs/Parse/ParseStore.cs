// Stand-in for the Parse SDK's server: an in-memory store of saved objects, so queries filter what was really saved.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Parse
{
	/// <summary>
	/// Not SDK API. The game's server as the stand-in keeps it: records per class, held in memory
	/// for the life of the process. Tests call Reset to start from an empty server.
	/// </summary>
	public static class ParseStore
	{
		internal static readonly object Gate = new object();

		const string IdChars = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";
		static readonly Dictionary<string, Dictionary<string, Record>> classes = new Dictionary<string, Dictionary<string, Record>>();
		static Random idRandom = new Random(1);
		static DateTime lastStamp = DateTime.MinValue;

		public static void Reset()
		{
			lock(Gate)
			{
				classes.Clear();
				idRandom = new Random(1);
				lastStamp = DateTime.MinValue;
			}
		}

		internal class Record
		{
			public string ClassName;
			public string ObjectId;
			public DateTime CreatedAt;
			public DateTime UpdatedAt;
			public Dictionary<string, object> Data = new Dictionary<string, object>();
		}

		/// <summary>
		/// A saved reference to another object.
		/// </summary>
		internal class Pointer
		{
			public string ClassName;
			public string ObjectId;
		}

		/// <summary>
		/// The saved side of a ParseRelation: which objects of TargetClass belong to it.
		/// </summary>
		internal class RelationValue
		{
			public string TargetClass;
			public HashSet<string> ObjectIds = new HashSet<string>();
		}

		internal static Record Find(string className, string objectId)
		{
			Dictionary<string, Record> table;
			Record record;
			if(className != null && objectId != null && classes.TryGetValue(className, out table) && table.TryGetValue(objectId, out record))
			{
				return record;
			}
			return null;
		}

		internal static List<Record> All(string className)
		{
			Dictionary<string, Record> table;
			if(className != null && classes.TryGetValue(className, out table))
			{
				return new List<Record>(table.Values);
			}
			return new List<Record>();
		}

		internal static Record Create(string className)
		{
			Dictionary<string, Record> table;
			if(!classes.TryGetValue(className, out table))
			{
				table = new Dictionary<string, Record>();
				classes[className] = table;
			}
			Record record = new Record();
			record.ClassName = className;
			do
			{
				char[] id = new char[10];
				for(int i = 0; i < id.Length; i++)
				{
					id[i] = IdChars[idRandom.Next(IdChars.Length)];
				}
				record.ObjectId = new string(id);
			}
			while(table.ContainsKey(record.ObjectId));
			record.CreatedAt = record.UpdatedAt = NextStamp();
			table[record.ObjectId] = record;
			return record;
		}

		internal static bool Delete(string className, string objectId)
		{
			Dictionary<string, Record> table;
			return className != null && objectId != null && classes.TryGetValue(className, out table) && table.Remove(objectId);
		}

		/// <summary>
		/// The server clock in UTC; every save gets a later time than the one before, so orders by date are strict.
		/// </summary>
		internal static DateTime NextStamp()
		{
			DateTime now = DateTime.UtcNow;
			lastStamp = now > lastStamp ? now : lastStamp.AddTicks(1);
			return lastStamp;
		}

		/// <summary>
		/// The value a query sees for a key, with the built-in columns under their server names.
		/// </summary>
		internal static object Field(Record record, string key)
		{
			switch(key)
			{
			case "objectId": return record.ObjectId;
			case "createdAt": return record.CreatedAt;
			case "updatedAt": return record.UpdatedAt;
			}
			object value;
			return record.Data.TryGetValue(key, out value) ? value : null;
		}

		internal static bool HasField(Record record, string key)
		{
			return key == "objectId" || key == "createdAt" || key == "updatedAt" || record.Data.ContainsKey(key);
		}

		/// <summary>
		/// Turns a value from the game into its saved form (objects become pointers, lists are copied).
		/// </summary>
		internal static object Encode(object value)
		{
			ParseObject parseObject = value as ParseObject;
			if(parseObject != null)
			{
				Pointer pointer = new Pointer();
				pointer.ClassName = parseObject.ClassName;
				pointer.ObjectId = parseObject.ObjectId;
				return pointer;
			}
			if(value is string)
			{
				return value;
			}
			IEnumerable list = value as IEnumerable;
			if(list != null)
			{
				List<object> copy = new List<object>();
				foreach(object item in list)
				{
					copy.Add(Encode(item));
				}
				return copy;
			}
			return value;
		}

		/// <summary>
		/// Turns a saved value back into what the game reads: pointers become objects (fetched when
		/// included), lists are fresh copies.
		/// </summary>
		internal static object Decode(object value, bool fetchPointers)
		{
			Pointer pointer = value as Pointer;
			if(pointer != null)
			{
				ParseObject parseObject = ParseObject.CreateWithoutData(pointer.ClassName, pointer.ObjectId);
				Record record = Find(pointer.ClassName, pointer.ObjectId);
				if(fetchPointers && record != null)
				{
					parseObject.Load(record);
				}
				return parseObject;
			}
			List<object> list = value as List<object>;
			if(list != null)
			{
				List<object> copy = new List<object>();
				foreach(object item in list)
				{
					copy.Add(Decode(item, false));
				}
				return copy;
			}
			return value;
		}

		/// <summary>
		/// Order of two saved values of one type (numbers, dates); missing values come first.
		/// </summary>
		internal static int Compare(object a, object b)
		{
			if(a == null || b == null)
			{
				return a == null ? (b == null ? 0 : -1) : 1;
			}
			return ((IComparable)a).CompareTo(b);
		}
	}
}
