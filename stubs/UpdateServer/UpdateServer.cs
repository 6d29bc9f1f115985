// Stand-in for the app's update server: serves the files of a folder by the request's path, on the
// port it is given, to any host name, until it is stopped. With http_proxy pointing at it, the app's
// fixed update addresses are answered from the folder.
// Usage: dotnet run --project stubs/UpdateServer -- PORT FOLDER
using System;
using System.IO;
using System.Net;
using System.Threading;

public static class UpdateServer
{
    public static void Main(string[] args)
    {
        Start(int.Parse(args[0]), args[1]);
        Console.WriteLine("Serving " + Path.GetFullPath(args[1]) + " on port " + args[0]);
        Thread.Sleep(Timeout.Infinite);
    }

    /// <summary>Starts serving the folder on a background thread.</summary>
    public static HttpListener Start(int port, string folder)
    {
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://*:" + port + "/");
        listener.Start();
        new Thread(() =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext context = listener.GetContext();
                string path = Path.Combine(folder, Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/'));
                if (File.Exists(path))
                {
                    byte[] body = File.ReadAllBytes(path);
                    context.Response.ContentLength64 = body.Length;
                    context.Response.OutputStream.Write(body, 0, body.Length);
                }
                else
                {
                    context.Response.StatusCode = 404;
                }
                context.Response.Close();
            }
        }) { IsBackground = true }.Start();
        return listener;
    }
}
