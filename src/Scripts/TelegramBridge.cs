/*
 * Parses a user record from JSON, logs its username and id, and shows the username in a label,
 * with no hash check.
 */
using System;
using TMPro;
using UnityEngine;

public class TelegramBridge : MonoBehaviour
{
    [SerializeField] private TMP_Text _nameText;
    
    public void OnUserData(string json)
    {
        var user = JsonUtility.FromJson<NewTelegramUser>(json);
        Debug.Log($"Authorized: {user.username} ({user.id})");
        _nameText.text = user.username;
    }
}

[Serializable]
public class NewTelegramUser {
    public long id;
    public string first_name;
    public string last_name;
    public string username;
}
