// Stand-in for the Muneris SDK's tiny id service: short player ids that friends type in.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace Muneris.TinyId
{
	public class TinyIdException : MunerisException
	{
		public TinyIdException(string message) : base(message)
		{
		}
	}

	public class TinyId
	{
		const string Alphabet = "0123456789ABCDEFGHJKLMNPQRSTUVWXYZ";
		static readonly HashSet<string> created = new HashSet<string>();

		/// <summary>
		/// Makes a new id from this device's name and the number of ids made so far; the answer goes to
		/// ITinyIdCallback.OnTinyIdCreate.
		/// </summary>
		public static void Create()
		{
			string id;
			int sequence = created.Count;
			do
			{
				id = FromInput(Environment.MachineName + "/" + sequence);
				sequence++;
			}
			while(created.Contains(id));
			created.Add(id);
			Muneris.Post<ITinyIdCallback>(callback => callback.OnTinyIdCreate(id, null));
		}

		/// <summary>
		/// Answers ITinyIdCallback.OnTinyIdFind with the id when it was created, else with an exception.
		/// </summary>
		public static void Find(string tinyId)
		{
			if(tinyId != null && created.Contains(tinyId))
			{
				Muneris.Post<ITinyIdCallback>(callback => callback.OnTinyIdFind(tinyId, null));
			}
			else
			{
				Muneris.Post<ITinyIdCallback>(callback => callback.OnTinyIdFind(tinyId, new TinyIdException("Tiny id not found: " + tinyId)));
			}
		}

		internal static void Clear()
		{
			created.Clear();
		}

		static string FromInput(string input)
		{
			byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(input));
			StringBuilder id = new StringBuilder();
			for(int i = 0; i < 6; i++)
			{
				id.Append(Alphabet[hash[i] % Alphabet.Length]);
			}
			return id.ToString();
		}
	}
}
