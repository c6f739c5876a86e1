// Stand-in for Cloud Firestore, which can't be had here: a small server for the part of its REST API that
// FirebaseAuth uses, keeping documents in memory under their path.
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

public static class FirestoreServer
{
    // Listens on the prefix, such as http://localhost:8080/, until the process ends.
    public static void Start(string prefix)
    {
        var listener = new HttpListener();
        listener.Prefixes.Add(prefix);
        listener.Start();
        var documents = new Dictionary<string, string>();
        new Thread(() =>
        {
            while (true)
            {
                var context = listener.GetContext();
                string path = context.Request.Url.AbsolutePath;
                if (context.Request.HttpMethod == "PATCH")
                {
                    // Echoes the PATCH body as sent; Firestore answers with the stored document
                    // and timestamps.
                    documents[path] = new StreamReader(context.Request.InputStream).ReadToEnd();
                }
                if (!documents.TryGetValue(path, out string body))
                {
                    context.Response.StatusCode = 404;
                    body = $"{{\"error\":{{\"code\":404,\"message\":\"{path} not found\"}}}}";
                }
                context.Response.OutputStream.Write(Encoding.UTF8.GetBytes(body));
                context.Response.Close();
            }
        }) { IsBackground = true }.Start();
    }
}
