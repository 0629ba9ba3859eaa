// Stand-in for ZPlayerPrefs, the encrypted prefs: values are kept as invariant text, AES-encrypted, in PlayerPrefs.
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class ZPlayerPrefs
{
	static byte[] key;
	static byte[] iv;

	public static void Initialize(string password, string salt)
	{
		byte[] derived = Rfc2898DeriveBytes.Pbkdf2(password, Encoding.UTF8.GetBytes(salt), 10000, HashAlgorithmName.SHA256, 48);
		key = derived[..32];
		iv = derived[32..];
	}

	public static bool HasKey(string name)
	{
		return PlayerPrefs.HasKey(name);
	}

	public static void SetInt(string name, int value)
	{
		SetString(name, value.ToString(CultureInfo.InvariantCulture));
	}

	public static void SetFloat(string name, float value)
	{
		SetString(name, value.ToString(CultureInfo.InvariantCulture));
	}

	public static void SetString(string name, string value)
	{
		using Aes aes = Aes.Create();
		aes.Key = key;
		PlayerPrefs.SetString(name, Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(value), iv)));
	}

	public static string GetString(string name)
	{
		if (!HasKey(name))
		{
			return "";
		}
		using Aes aes = Aes.Create();
		aes.Key = key;
		return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(PlayerPrefs.GetString(name)), iv));
	}

	public static int GetInt(string name)
	{
		return HasKey(name) ? int.Parse(GetString(name), CultureInfo.InvariantCulture) : 0;
	}

	public static float GetFloat(string name)
	{
		return HasKey(name) ? float.Parse(GetString(name), CultureInfo.InvariantCulture) : 0;
	}

	public static void DeleteKey(string name)
	{
		PlayerPrefs.DeleteKey(name);
	}
}
