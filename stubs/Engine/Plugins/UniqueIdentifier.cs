// Stand-in for the device-id plugin: a stable id for this machine, kept in PlayerPrefs, optionally hashed with a salt.
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class UniqueIdentifier
{
	const string Key = "UniqueIdentifier.DeviceId";

	public static UniqueIdentifier Instance { get; } = new UniqueIdentifier();

	public string GetUniqueDeviceIdentifier(bool hash, string salt)
	{
		string id = PlayerPrefs.GetString(Key, "");
		if (id.Length == 0)
		{
			id = Guid.NewGuid().ToString("N");
			PlayerPrefs.SetString(Key, id);
			PlayerPrefs.Save();
		}
		if (!hash)
			return id;
		byte[] digest = SHA256.HashData(Encoding.UTF8.GetBytes(id + (salt ?? "")));
		return Convert.ToHexString(digest).ToLowerInvariant();
	}
}
