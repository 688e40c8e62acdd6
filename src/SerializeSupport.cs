/*
 * Converts objects to and from XML text, optionally DES-encrypted and Base64-encoded, and stores
 * that text in ".d" files under the app's persistent data folder. The serialize methods produce
 * strings that WriteToFile saves, and ReadFromFile returns text that the deserialize methods turn
 * back into objects of the requested type. The static key and iv are used by both encryption and
 * decryption, so encrypted text only round-trips with the same pair. The deserializers log any
 * failure and return null, while the serializers let exceptions propagate.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

public static class SerializeSupport
{
	/// <summary>
	/// DES requires an 8-byte key and an 8-byte IV, and the same values must be used in
	/// SerializeToEncryptedXml and DeserializeFromEncryptedXml.
	/// </summary>
	static Byte[] key = { 1, 2, 3, 4, 5, 6, 7, 8 };
	static Byte[] iv = { 1, 2, 3, 4, 5, 6, 7, 8 };
	
	#region XML
	// Reader that does not resolve external entities
	static XmlReader CreateSafeReader (Stream stream)
	{
		XmlReaderSettings settings = new XmlReaderSettings ();
		// Both deserializers read through this reader, so neither loads DTDs or resources that the
		// input names.
		settings.XmlResolver = null;
		return XmlReader.Create (stream, settings);
	}
	
	// String -> Object
	public static T DeserializeFromXml<T> (this string xml) where T : class
	{
		try {
			XmlSerializer serializer = new XmlSerializer (typeof(T));
			// Uses Encoding.Default, which is the same encoding SerializeToXml decodes with, so
			// plain round trips agree.
			using (MemoryStream memStream = new MemoryStream(Encoding.Default.GetBytes(xml))) {
				return serializer.Deserialize (CreateSafeReader (memStream)) as T;
			}
		} catch (Exception e) {
			Debug.LogError (e.Message);
			return null;
		}		
	}
	
	public static T DeserializeFromEncryptedXml<T> (this string xml) where T : class
	{
		try {
			XmlSerializer serializer = new XmlSerializer (typeof(T));
			
			DESCryptoServiceProvider cryptic = new DESCryptoServiceProvider();
			// The input must be Base64 text from SerializeToEncryptedXml; invalid Base64 throws,
			// is logged below, and yields null.
			using (MemoryStream memStream = new MemoryStream(Convert.FromBase64String(xml))) {
				// Decryption happens as the reader pulls bytes, so a wrong key or bad padding
				// surfaces inside Deserialize and lands in the catch.
				CryptoStream crypStream = new CryptoStream (memStream, cryptic.CreateDecryptor (key, iv), CryptoStreamMode.Read);
				return (T) serializer.Deserialize (CreateSafeReader (crypStream)) as T;
			}
		} catch (Exception e) {
			Debug.LogError (e.Message);
			return null;
		}		
	}
		
	// Object -> String
	public static string SerializeToXml (this object item) 
	{
		XmlSerializer serializer = new XmlSerializer (item.GetType ());
		using (MemoryStream memStream = new MemoryStream ()) {
			serializer.Serialize (memStream, item);
			memStream.Flush ();
			return Encoding.Default.GetString (memStream.ToArray ());
		}
	}
	
	
	public static string SerializeToEncryptedXml (this object item) 
	{
		DESCryptoServiceProvider cryptic = new DESCryptoServiceProvider();
		
		XmlSerializer serializer = new XmlSerializer (item.GetType ());
		using (MemoryStream memStream = new MemoryStream ()) {
			CryptoStream crypStream = new CryptoStream (memStream, cryptic.CreateEncryptor (key, iv), CryptoStreamMode.Write);
			serializer.Serialize (crypStream, item);
		
			// Writes the padded last block; without it the ciphertext would be cut short and
			// decryption would fail.
			crypStream.FlushFinalBlock ();
			crypStream.Close ();
			memStream.Close ();

			// A MemoryStream still returns its bytes from ToArray after Close.
			return Convert.ToBase64String (memStream.ToArray ());
		}
	}
	
	// Xml <- File
	public static string ReadFromFile (string fileName)
	{
		try {
			// The ".d" suffix is added here, as in WriteToFile and RemoveFile, so callers pass the
			// bare name.
			string fullname = GetFullPath (fileName + ".d");
			if (File.Exists (fullname)) 
			{
				StreamReader reader = File.OpenText (fullname);
				string content = reader.ReadToEnd();
				reader.Close ();
			
				Debug.Log ("File Read.");
				return content;
			} 
			else 
			{
				Debug.Log ("file not exists in " + fullname);
				// A missing file gives an empty string rather than null, so callers should check
				// before deserializing.
				return string.Empty;
			}
		
		} catch (FileNotFoundException) {
			return string.Empty;
		}
	}
	
	// Xml -> File
	public static void WriteToFile (string fileName, string content)
	{
		string fullname = SerializeSupport.GetFullPath (fileName + ".d");
		StreamWriter sw;
		FileInfo fi = new FileInfo (fullname);
		// An existing file is deleted and recreated, so the new content fully replaces the old.
		if (!fi.Exists) {
			sw = fi.CreateText ();
		} else {
			fi.Delete ();
			sw = fi.CreateText ();
		}
	
		sw.Write (content);
		sw.Close ();		
		
		Debug.Log ("File written.");
	}
	
	// Delete File in Directory for extension
	public static void RemoveFileInDirectory (string dataPath, string extension)
	{
		DirectoryInfo dir = new DirectoryInfo (dataPath);
		// Matches "*" plus the extension, so ".d" selects every save file, and only the top folder
		// is searched.
		FileInfo[] fileInfo = dir.GetFiles ("*" + extension);
		foreach (var fi in fileInfo) {
			File.Delete (fi.FullName);
		}
	}
	
	// Delete File
	public static void RemoveFile (string fileName)
	{
		string fullname = SerializeSupport.GetFullPath (fileName + ".d");
		if (File.Exists (fullname)) {
			File.Delete (fullname);
		}
	}
	#endregion
	
	#region file or directory path helper
	public static string GetDataPath()
	{
		string projectpath = Application.persistentDataPath;
		return projectpath;
	}
	
	public static string GetFullPath(string filename)
	{
		string projectpath = GetDataPath();
		// For example, "save" passed from ReadFromFile becomes persistentDataPath + "/save.d".
		projectpath = projectpath + "/" + filename;
		return projectpath;
	}
	#endregion
}
