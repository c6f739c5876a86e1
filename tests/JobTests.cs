/*
 * The tests build each script with Example.Create and call it by name through Example.SendMessage,
 * the same way the console loop does. Each test then checks the text the script left in its
 * TMP_Text. The Firebase theory runs once against a live document server and once against an
 * address with no server. The Telegram theory's third case reuses the second case's hash with only
 * the username changed, so it must be rejected.
 */
using TMPro;
using UnityEngine;
using Xunit;

public class JobTests
{
    /// <summary>
    /// A static constructor runs once before the class is first used, so port 8091 is serving
    /// before the first case. No server in this program is started on 8092, so the second case gets
    /// a connection failure.
    /// </summary>
    static JobTests() => FirestoreServer.Start("http://localhost:8091/");

    [Theory]
    [InlineData("http://localhost:8091/v1/projects/", "(?s)^Documents: .*\"SecondUser\".*\"20\"")]
    [InlineData("http://localhost:8092/v1/projects/", "^Failed to fetch documents: ")]
    public void FirebaseAuthWritesAndReadsBackTheDocument(string baseUrl, string pattern)
    {
        var debugText = new TMP_Text();
        // The stub coroutine runs synchronously, so debugText holds its final value when Assert
        // runs.
        Example.SendMessage(new MonoBehaviour[] { Example.Create<FirebaseAuth>(("_debugText", debugText), ("_baseUrl", baseUrl)) }, "Start");

        Assert.Matches(pattern, debugText.text);
    }

    [Theory]
    [InlineData("{\"id\":42,\"first_name\":\"Alice\",\"last_name\":\"Smith\",\"username\":\"alice\",\"photo_url\":\"https://t.me/i/userpic/320/alice.jpg\",\"auth_date\":1765400000,\"hash\":\"1da1a709949d90baaa1eac7cda033e5aea8f1825d92b8ba222cd83393f5897d5\"}", "Auth success: alice")]
    [InlineData("{\"id\":7,\"first_name\":\"Bob\",\"username\":\"bob\",\"auth_date\":1765400100,\"hash\":\"2D8FA46331D27AA7A44D18C44EECD1B8A6B59618EBE43B5423B823D32EBF4F51\"}", "Auth success: bob")]
    [InlineData("{\"id\":7,\"first_name\":\"Bob\",\"username\":\"mallory\",\"auth_date\":1765400100,\"hash\":\"2D8FA46331D27AA7A44D18C44EECD1B8A6B59618EBE43B5423B823D32EBF4F51\"}", "Invalid Telegram authentication.")]
    public void TelegramAuthChecksTheHash(string json, string expected)
    {
        var debugText = new TMP_Text();
        var handler = Example.Create<TelegramAuthHandler>(("_debugText", debugText), ("_telegramBotToken", "123456:TEST-token"));
        // The JSON is passed as one string argument, so it matches an OnTelegramAuth that takes a
        // single string.
        Example.SendMessage(new MonoBehaviour[] { handler }, "OnTelegramAuth", json);

        Assert.Equal(expected, debugText.text);
    }

    [Fact]
    public void TelegramBridgeShowsTheUserName()
    {
        var nameText = new TMP_Text();
        Example.SendMessage(new MonoBehaviour[] { Example.Create<TelegramBridge>(("_nameText", nameText)) }, "OnUserData",
            "{\"id\":99,\"first_name\":\"Carol\",\"username\":\"carol_tg\"}");

        Assert.Equal("carol_tg", nameText.text);
    }
}
