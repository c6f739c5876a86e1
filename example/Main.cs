// The start: does Unity's and the web page's part, no more.
using System;
using System.Reflection;
using TMPro;
using UnityEngine;

public static class Example
{
    /// <summary>
    /// NonPublic lets Create set private fields and lets SendMessage call non-public methods such
    /// as Start. Static members are left out.
    /// </summary>
    private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    public static void Main()
    {
        // The server must be listening before Start is sent, because FirebaseAuth's _baseUrl
        // points at this same host and port.
        FirestoreServer.Start("http://localhost:8080/");
        MonoBehaviour[] scripts =
        {
            Create<FirebaseAuth>(("_debugText", new TMP_Text()), ("_baseUrl", "http://localhost:8080/v1/projects/")),
            Create<TelegramAuthHandler>(("_debugText", new TMP_Text()),
                ("_telegramBotToken", Environment.GetEnvironmentVariable("TELEGRAM_BOT_TOKEN"))),
            Create<TelegramBridge>(("_nameText", new TMP_Text()))
        };
        SendMessage(scripts, "Start");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] parts = line.Split(' ', 2);
            // A line such as "OnUserData {...}" calls OnUserData with the rest as one string. A
            // line without a space leaves parts[1..] empty, so only methods taking no arguments
            // match.
            SendMessage(scripts, parts[0], parts[1..]);
        }
    }

    // Sets the script's [SerializeField] fields as the inspector does.
    public static T Create<T>(params (string Name, object Value)[] fields) where T : MonoBehaviour, new()
    {
        var script = new T();
        foreach (var (name, value) in fields)
        {
            // An unknown field name makes GetField return null, and SetValue then throws.
            typeof(T).GetField(name, Members).SetValue(script, value);
        }
        return script;
    }

    // Calls the method on each script that has it.
    public static void SendMessage(MonoBehaviour[] scripts, string method, params object[] args)
    {
        foreach (var script in scripts)
        {
            // Methods are matched by their exact argument types, and scripts without a match are
            // skipped.
            script.GetType().GetMethod(method, Members, Array.ConvertAll(args, arg => arg.GetType()))?.Invoke(script, args);
        }
    }
}
