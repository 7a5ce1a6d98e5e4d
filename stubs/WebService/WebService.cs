/*
 * Stand-in for the game's web backend, which can't be had here: a small HTTP server on 127.0.0.1
 * that the game reaches as its http_proxy. It answers the two requests the game makes:
 * messageFetch.php?channel=C gives {"message": "..."} with the message given for C, and
 * imageFetch.php?userName=U&channel=C gives the image file named for U from a folder, else a blank
 * placeholder PNG. Start: WebService.exe --port 8080 [--message channel=text ...] [--images DIR]
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public class WebService
{
    // A 1x1 transparent PNG: the placeholder for users without an image.
    static readonly byte[] BlankPng = Convert.FromBase64String(
        "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

    readonly TcpListener listener;
    readonly Dictionary<string, string> messages;
    readonly string imageFolder;

    public WebService(int port, Dictionary<string, string> messages, string imageFolder)
    {
        listener = new TcpListener(IPAddress.Loopback, port);
        this.messages = messages;
        this.imageFolder = imageFolder;
    }

    public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

    public void Start()
    {
        listener.Start();
        new Thread(() =>
        {
            try
            {
                while (true)
                {
                    var tcp = listener.AcceptTcpClient();
                    new Thread(() => Serve(tcp)) { IsBackground = true }.Start();
                }
            }
            catch (Exception) { }
        }) { IsBackground = true }.Start();
    }

    public void Stop() { listener.Stop(); }

    void Serve(TcpClient tcp)
    {
        using (tcp)
        {
            var stream = tcp.GetStream();
            var reader = new StreamReader(stream, Encoding.ASCII);
            var request = reader.ReadLine() ?? "";
            while (!string.IsNullOrEmpty(reader.ReadLine())) { }
            var parts = request.Split(' ');
            var target = parts.Length > 1 ? parts[1] : "/";
            var path = target.Split('?')[0];
            var query = target.Contains("?") ? target.Substring(target.IndexOf('?') + 1) : "";
            var args = query.Split('&').Where(p => p.Contains("="))
                .ToDictionary(p => WebUtility.UrlDecode(p.Split('=')[0]), p => WebUtility.UrlDecode(p.Substring(p.IndexOf('=') + 1)));
            Console.WriteLine("[web] " + request);
            string value;
            if (path.EndsWith("/messageFetch.php"))
            {
                string message = args.TryGetValue("channel", out value) && messages.ContainsKey(value) ? messages[value] : "";
                Answer(stream, "200 OK", "application/json", Encoding.UTF8.GetBytes("{\"message\": \"" + Escape(message) + "\"}"));
            }
            else if (path.EndsWith("/imageFetch.php"))
            {
                var file = imageFolder == null || !args.TryGetValue("userName", out value) ? null
                    : Directory.GetFiles(imageFolder).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == value);
                Answer(stream, "200 OK", "image/png", file != null ? File.ReadAllBytes(file) : BlankPng);
            }
            else Answer(stream, "404 Not Found", "text/plain", Encoding.UTF8.GetBytes("not found"));
        }
    }

    static string Escape(string s)
    {
        return s.Replace("\\", "\\\\").Replace("\"", "\\\"");
    }

    static void Answer(Stream stream, string status, string type, byte[] body)
    {
        var head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: " + type + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
        stream.Write(head, 0, head.Length);
        stream.Write(body, 0, body.Length);
    }

    public static void Main(string[] args)
    {
        int port = 8080;
        string images = null;
        var messages = new Dictionary<string, string>();
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--port") port = int.Parse(args[++i]);
            else if (args[i] == "--images") images = args[++i];
            else if (args[i] == "--message" && args[i + 1].Contains("="))
            {
                var pair = args[++i];
                messages[pair.Substring(0, pair.IndexOf('='))] = pair.Substring(pair.IndexOf('=') + 1);
            }
        }
        var service = new WebService(port, messages, images);
        service.Start();
        Console.WriteLine("web stand-in listening on 127.0.0.1:" + service.Port + "; run the game with http_proxy=http://127.0.0.1:" + service.Port);
        Thread.Sleep(Timeout.Infinite);
    }
}
