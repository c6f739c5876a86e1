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

    public void OnTelegramAuth(string jsonData)
    {
        TelegramUser user = JsonUtility.FromJson<TelegramUser>(jsonData);
        if (VerifyTelegramAuth(user, _telegramBotToken))
        {
            Debug.Log($"Auth success: {user.Username}");
            _debugText.text = $"Auth success: {user.Username}";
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
            $"auth_date={user.Auth_date}",
            $"first_name={user.First_name}",
            $"id={user.Id}",
            $"last_name={user.Last_name}",
            $"photo_url={user.Photo_url}",
            $"username={user.Username}"
        };
        
        var filtered = fields.Where(s => !string.IsNullOrEmpty(s.Split('=')[1])).OrderBy(s => s.Split('=')[0]).ToArray();
        string dataCheckString = string.Join("\n", filtered);
        
        using var sha = SHA256.Create();
        using var hmac = new HMACSHA256(sha.ComputeHash(Encoding.UTF8.GetBytes(token)));
        var hash = BitConverter.ToString(
            hmac.ComputeHash(Encoding.UTF8.GetBytes(dataCheckString))
        ).Replace("-", "").ToLower();

        return hash == user.Hash.ToLower();
    }
}

[System.Serializable]
public class TelegramUser
{
    public long Id;
    public string First_name;
    public string Last_name;
    public string Username;
    public string Photo_url;
    public long Auth_date;
    public string Hash;
}
