// Stand-in for the game's app server (the one NetworkManager posts the app's name, platform, language
// and channel to): a loopback HTTP listener on this machine that answers every post with its reply.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

public static class AppServer
{
    static HttpListener listener;

    /// <summary>What the server answers; a host may set another (a failing resultCode, say).</summary>
    public static string reply = "{\"resultCode\":\"0\",\"adState\":\"1\",\"key1\":\"cross\"}";

    /// <summary>Starts the listener once and gives the URL to post to.</summary>
    public static string Start()
    {
        if (listener == null)
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            listener.BeginGetContext(Answer, null);
        }
        foreach (string prefix in listener.Prefixes) return prefix + "appserver/app/cross";
        return null;
    }

    static void Answer(IAsyncResult result)
    {
        HttpListenerContext context = listener.EndGetContext(result);
        listener.BeginGetContext(Answer, null);
        string form = new StreamReader(context.Request.InputStream).ReadToEnd();
        Console.WriteLine("[AppServer] " + context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath + " " + form);
        byte[] body = Encoding.UTF8.GetBytes(reply);
        context.Response.ContentType = "application/json";
        context.Response.OutputStream.Write(body, 0, body.Length);
        context.Response.Close();
    }
}
