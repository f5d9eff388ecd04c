// Replacement for the Easy Save 2 plug-in (ES2, ES2GlobalSettings), written here: the identifier
// "<file>?encrypt=true&password=<p>&tag=<t>" names a tag in a file that holds many tags, each
// with its type and value. The whole file is AES-encrypted with a key derived from the password.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

public static class ES2GlobalSettings
{
	public static string defaultEncryptionPassword = "es2-stand-in-password";
}

public static class ES2
{
	const string Header = "ES2 stand-in file";
	static readonly byte[] Salt = Encoding.UTF8.GetBytes("ES2 stand-in salt");
	// Derived once for each password: the game reads some tags every frame.
	static readonly Dictionary<string, byte[]> keys = new Dictionary<string, byte[]>();

	public static void Save<T>(T param, string identifier)
	{
		string path = Parse(identifier, out string password, out string tag);
		Dictionary<string, (string type, string value)> tags = Read(path, password);
		tags[tag] = (typeof(T).FullName, Convert.ToString(param, CultureInfo.InvariantCulture));
		Write(path, password, tags);
	}

	/// <summary>Throws where the password can't open the file.</summary>
	public static bool Exists(string identifier)
	{
		string path = Parse(identifier, out string password, out string tag);
		return Read(path, password).ContainsKey(tag);
	}

	/// <summary>Throws for a missing tag, a tag saved as another type, or a file the password can't open.</summary>
	public static T Load<T>(string identifier)
	{
		string path = Parse(identifier, out string password, out string tag);
		(string type, string value) = Read(path, password)[tag];
		if (type != typeof(T).FullName)
		{
			throw new InvalidCastException("The tag " + tag + " holds a " + type + ", not a " + typeof(T).FullName);
		}
		return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
	}

	static string Parse(string identifier, out string password, out string tag)
	{
		string[] parts = identifier.Split('?');
		Dictionary<string, string> settings = parts[1].Split('&').Select(pair => pair.Split('=')).ToDictionary(pair => pair[0], pair => pair[1]);
		password = settings["password"];
		tag = settings["tag"];
		return parts[0];
	}

	static byte[] Key(string password)
	{
		if (!keys.TryGetValue(password, out byte[] key))
		{
			keys[password] = key = Rfc2898DeriveBytes.Pbkdf2(password, Salt, 20000, HashAlgorithmName.SHA256, 32);
		}
		return key;
	}

	static Dictionary<string, (string type, string value)> Read(string path, string password)
	{
		Dictionary<string, (string type, string value)> tags = new Dictionary<string, (string type, string value)>();
		if (!File.Exists(path))
		{
			return tags;
		}
		byte[] file = File.ReadAllBytes(path);
		using (Aes aes = Aes.Create())
		{
			aes.Key = Key(password);
			byte[] plain = aes.DecryptCbc(file.AsSpan(16), file.AsSpan(0, 16));
			using (BinaryReader reader = new BinaryReader(new MemoryStream(plain)))
			{
				if (reader.ReadString() != Header)
				{
					throw new CryptographicException("The password can't open " + path);
				}
				for (int count = reader.ReadInt32(); count > 0; count--)
				{
					tags[reader.ReadString()] = (reader.ReadString(), reader.ReadString());
				}
			}
		}
		return tags;
	}

	static void Write(string path, string password, Dictionary<string, (string type, string value)> tags)
	{
		MemoryStream plain = new MemoryStream();
		using (BinaryWriter writer = new BinaryWriter(plain))
		{
			writer.Write(Header);
			writer.Write(tags.Count);
			foreach (KeyValuePair<string, (string type, string value)> tag in tags)
			{
				writer.Write(tag.Key);
				writer.Write(tag.Value.type);
				writer.Write(tag.Value.value);
			}
		}
		using (Aes aes = Aes.Create())
		{
			aes.Key = Key(password);
			byte[] iv = RandomNumberGenerator.GetBytes(16);
			File.WriteAllBytes(path, iv.Concat(aes.EncryptCbc(plain.ToArray(), iv)).ToArray());
		}
	}
}
