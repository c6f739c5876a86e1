/*
 * Writes one document to a Firestore collection through its REST API, then reads the same document
 * back, and reports each outcome to the Unity log and a label. Start launches a coroutine that
 * sends a PATCH request. When that request finishes, in either branch, it starts a second
 * coroutine that GETs the same path. Both URLs come from the same base, project and collection, so
 * the read targets what was just written.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Networking;

public class FirebaseAuth : MonoBehaviour
{
    [SerializeField]
    private TMP_Text _debugText;

    private const string PROJECT_ID = "your-project-id";
    private const string COLLECTION = "testCollection";
    private const string BASE_URL =
        "https://firestore.googleapis.com/v1/projects/";

    /// <summary>
    /// The Inspector value replaces BASE_URL and must end with a slash, because the project ID is
    /// appended directly after it.
    /// </summary>
    [SerializeField]
    private string _baseUrl = BASE_URL;

    private void Start()
    {
        AddDocument();
    }

    private void AddDocument()
    {
        StartCoroutine(SendToFirestore("SecondUser"));
    }

    System.Collections.IEnumerator SendToFirestore(string username)
    {
        string url =
            $"{_baseUrl}{PROJECT_ID}/databases/(default)/documents/{COLLECTION}/{username}";

        // Firestore wraps each field in a typed value object, and the integer is sent as a JSON
        // string; with "SecondUser", the name field holds "SecondUser".
        string json = @"
        {
            ""fields"": {
                ""name"": { ""stringValue"": """ + username + @""" },
                ""score"": { ""integerValue"": ""20"" }
            }
        }";

        // A PATCH on a document path writes the document under that ID, creating it if it is
        // absent.
        UnityWebRequest request = new UnityWebRequest(url, "PATCH");
        byte[] bodyRaw =
            System.Text.Encoding.UTF8.GetBytes(json);
        request.uploadHandler =
            new UploadHandlerRaw(bodyRaw);
        request.downloadHandler =
            new DownloadHandlerBuffer();
        request.SetRequestHeader("Content-Type",
            "application/json");
        // The coroutine resumes here only after the response or error arrives.
        yield return request.SendWebRequest();

        if (request.result ==
            UnityWebRequest.Result.Success)
        {
            Debug.Log("Document added: " +
                      request.downloadHandler.text);
        }
        else
        {
            string text = "Error sending to Firestore: " + request.error + "\n" + request.downloadHandler.text;
            Debug.LogError(text);
            _debugText.text = text;
        }

        // The read-back starts after the write has completed, whether or not it succeeded.
        GetSpecificDocument(username);
    }

    void GetSpecificDocument(string documentId)
    {
        StartCoroutine(GetDocument(documentId));
    }

    System.Collections.IEnumerator GetDocument(string documentId)
    {
        string url =
            $"{_baseUrl}{PROJECT_ID}/databases/(default)/documents/{COLLECTION}/{documentId}";

        UnityWebRequest request =
            UnityWebRequest.Get(url);
        request.SetRequestHeader("Content-Type",
            "application/json");
        yield return request.SendWebRequest();

        if (request.result ==
            UnityWebRequest.Result.Success)
        {
            string text = "Documents: " + request.downloadHandler.text;
            Debug.Log(text);
            _debugText.text = text;
        }
        else
        {
            string text = "Failed to fetch documents: " + request.error + "\n" + request.downloadHandler.text;
            Debug.LogError(text);
            _debugText.text = text;
        }
    }
}
