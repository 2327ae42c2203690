using UnityEngine;

/// <summary>
/// Keeps string values in PlayerPrefs encrypted. A missing or unreadable value reads as an empty
/// string.
/// </summary>
public class SecurePlayerPrefs
{
    private const string PASSWORD = "SecurePlayerPrefs";

    private static IEncryption encryption = new DESEncryption();

    public static string GetString(string key)
    {
        string plainText;
        encryption.TryDecrypt(PlayerPrefs.GetString(key), PASSWORD, out plainText);
        return plainText;
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, encryption.Encrypt(value, PASSWORD));
    }

    public static void Save()
    {
        PlayerPrefs.Save();
    }
}
