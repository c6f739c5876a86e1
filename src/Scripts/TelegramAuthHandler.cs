/*
 * Checks that user data arriving as JSON carries a hash matching the configured bot token, and
 * shows the result in a label. The check signs a sorted, newline-joined list of key=value pairs
 * with HMAC-SHA256 and compares the hex digest with the supplied hash.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using TMPro;
using UnityEngine;

public class TelegramAuthHandler : MonoBehaviour
{
    [SerializeField] private string _telegramBotToken;
    [SerializeField] private TMP_Text _debugText;

    /// <summary>
    /// Fields missing from the JSON keep their default values.
    /// </summary>
    public void OnTelegramAuth(string jsonData)
    {
        TelegramUser user = JsonUtility.FromJson<TelegramUser>(jsonData);
        if (VerifyTelegramAuth(user, _telegramBotToken))
        {
            Debug.Log($"Auth success: {user.username}");
            _debugText.text = $"Auth success: {user.username}";
        }
        else
        {
            Debug.LogError("Invalid Telegram authentication.");
            _debugText.text = "Invalid Telegram authentication.";
        }
    }
    
    private bool VerifyTelegramAuth(TelegramUser user, string token)
    {
        string[] fields =  {
            $"auth_date={user.auth_date}",
            $"first_name={user.first_name}",
            $"id={user.id}",
            $"last_name={user.last_name}",
            $"photo_url={user.photo_url}",
            $"username={user.username}"
        };
        
        // Pairs with an empty value are dropped, which includes null strings because interpolation
        // renders them empty; numeric pairs such as id=0 always stay.
        var filtered = fields.Where(s => !string.IsNullOrEmpty(s.Split('=')[1])).OrderBy(s => s.Split('=')[0]).ToArray();
        string dataCheckString = string.Join("\n", filtered);
        
        using var sha = SHA256.Create();
        // The HMAC key is the SHA-256 digest of the token, not the token itself.
        using var hmac = new HMACSHA256(sha.ComputeHash(Encoding.UTF8.GetBytes(token)));
        // The digest becomes lowercase hex without dashes, so bytes AB-01 become "ab01".
        var hash = BitConverter.ToString(
            hmac.ComputeHash(Encoding.UTF8.GetBytes(dataCheckString))
        ).Replace("-", "").ToLower();

        // Lowercasing both sides makes the comparison case-insensitive.
        return hash == user.hash.ToLower();
    }
}

[System.Serializable]
public class TelegramUser
{
    public long id;
    public string first_name;
    public string last_name;
    public string username;
    public string photo_url;
    public long auth_date;
    public string hash;
}
