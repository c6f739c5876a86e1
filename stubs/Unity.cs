// Stand-in for the Unity engine and TextMeshPro, which can't be had here: only the members that src/Scripts uses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.Json;

namespace UnityEngine
{
    public class SerializeField : Attribute
    {
    }

    public class MonoBehaviour
    {
        public void StartCoroutine(IEnumerator routine)
        {
            // In this stub the whole routine runs before returning, and what it yields is ignored.
            // Unity instead runs it to its first yield and resumes it on later frames.
            while (routine.MoveNext())
            {
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogError(object message) => Log(message);
    }

    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions _options = new() { IncludeFields = true };

        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, _options);
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        public enum Result { Success, ConnectionError, ProtocolError }

        private static readonly HttpClient _client = new();
        private readonly HttpRequestMessage _message;
        private readonly Dictionary<string, string> _headers = new();

        public UploadHandlerRaw uploadHandler;
        public DownloadHandlerBuffer downloadHandler;
        public Result result;
        public string error;

        public UnityWebRequest(string url, string method) => _message = new(new HttpMethod(method), url);

        public static UnityWebRequest Get(string url) => new(url, "GET") { downloadHandler = new() };

        public void SetRequestHeader(string name, string value) => _headers[name] = value;

        // Sends the request and waits for its answer.
        public UnityWebRequest SendWebRequest()
        {
            if (uploadHandler != null)
            {
                _message.Content = new ByteArrayContent(uploadHandler.data);
            }
            foreach (var (name, value) in _headers)
            {
                if (!_message.Headers.TryAddWithoutValidation(name, value))
                {
                    _message.Content?.Headers.TryAddWithoutValidation(name, value);
                }
            }
            try
            {
                // This stub blocks here until the response arrives, so the request is finished
                // when the method returns. Unity's SendWebRequest returns an operation that
                // completes later.
                using var response = _client.Send(_message);
                downloadHandler.text = response.Content.ReadAsStringAsync().Result;
                result = response.IsSuccessStatusCode ? Result.Success : Result.ProtocolError;
                error = result == Result.Success ? null : $"HTTP/1.1 {(int)response.StatusCode} {response.ReasonPhrase}";
            }
            catch (HttpRequestException e)
            {
                result = Result.ConnectionError;
                error = e.Message;
            }
            return this;
        }
    }

    public class UploadHandlerRaw
    {
        public readonly byte[] data;

        public UploadHandlerRaw(byte[] data) => this.data = data;
    }

    public class DownloadHandlerBuffer
    {
        public string text;
    }
}

namespace TMPro
{
    public class TMP_Text
    {
        public string text;
    }
}
