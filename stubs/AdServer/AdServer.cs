// Stand-in for the ad settings, ad request and tracking servers the game's ad library talks to
// (not their code): a tiny HTTP/1.1 server on 127.0.0.1, reached as the http_proxy, so it takes
// requests for any host. It serves served/AdSettings.xml from its folder for /AdvertiseXml/xml.action,
// an ad naming its own image and click URLs for /AdvertiseInterface/Request, the files of its
// served/ folder for /AdvertiseInterface/Image/NAME, and {"ERROR":null} for the tracking Install and
// Active posts. Each request is printed and kept in Requests.
//   dotnet run --project stubs/AdServer -- PORT
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

public sealed class AdServer
{
    readonly string folder;
    readonly List<string> requests = new List<string>();
    TcpListener listener;

    // The folder holding AdSettings.xml and the images; by default the one copied beside the program.
    public AdServer(string folder = null)
    {
        this.folder = folder ?? Path.Combine(AppContext.BaseDirectory, "served");
    }

    public int Port { get; private set; }

    // Every request so far, one a line: method, absolute URL and the posted form if any.
    public string[] Requests { get { lock (requests) return requests.ToArray(); } }

    // Port 0 takes a free one; Port tells which.
    public void Start(int port)
    {
        listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Port = ((IPEndPoint)listener.LocalEndpoint).Port;
        Task.Run(Accept);
    }

    public void Stop() { listener.Stop(); }

    async Task Accept()
    {
        while (true)
        {
            TcpClient client;
            try { client = await listener.AcceptTcpClientAsync(); }
            catch (Exception) { return; }
            _ = Task.Run(() => Serve(client));
        }
    }

    void Serve(TcpClient client)
    {
        using (client)
        using (NetworkStream stream = client.GetStream())
        {
            try
            {
                string[] line = ReadLine(stream).Split(' ');
                var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                for (string h = ReadLine(stream); h.Length > 0; h = ReadLine(stream))
                {
                    int colon = h.IndexOf(':');
                    if (colon > 0) headers[h.Substring(0, colon).Trim()] = h.Substring(colon + 1).Trim();
                }
                string length;
                byte[] body = new byte[headers.TryGetValue("Content-Length", out length) ? int.Parse(length) : 0];
                for (int read = 0; read < body.Length;) read += stream.Read(body, read, body.Length - read);
                // A proxy gets the absolute URL; a plain request gets the path and a Host header.
                Uri url = line[1].StartsWith("/") ? new Uri("http://" + headers["Host"] + line[1]) : new Uri(line[1]);
                string entry = (line[0] + " " + url + " " + Encoding.UTF8.GetString(body)).TrimEnd();
                lock (requests) requests.Add(entry);
                Console.WriteLine(entry);
                Respond(stream, url);
            }
            catch (Exception e)
            {
                Console.WriteLine("Bad request: " + e.Message);
            }
        }
    }

    void Respond(Stream stream, Uri url)
    {
        string path = url.AbsolutePath.ToLowerInvariant();
        string origin = url.GetLeftPart(UriPartial.Authority);
        if (path == "/advertisexml/xml.action")
            Send(stream, 200, "text/xml", File.ReadAllBytes(Path.Combine(folder, "AdSettings.xml")));
        else if (path == "/advertiseinterface/request")
            Send(stream, 200, "text/xml", Encoding.UTF8.GetBytes(string.Format(
                "<request><clickurl>{0}/AdvertiseInterface/Click?wh={1}</clickurl><imageurl>{0}/AdvertiseInterface/Image/ad.png</imageurl></request>",
                origin, Uri.EscapeDataString(Query(url, "wh")))));
        else if (path.StartsWith("/advertiseinterface/image/") && File.Exists(Path.Combine(folder, Path.GetFileName(url.AbsolutePath))))
            Send(stream, 200, "image/png", File.ReadAllBytes(Path.Combine(folder, Path.GetFileName(url.AbsolutePath))));
        else if (path == "/advertiseinterface/install" || path == "/advertiseinterface/active")
            Send(stream, 200, "application/json", Encoding.UTF8.GetBytes("{\"ERROR\":null}"));
        else
            Send(stream, 404, "text/plain", Encoding.UTF8.GetBytes("Not found"));
    }

    static string Query(Uri url, string name)
    {
        foreach (string pair in url.Query.TrimStart('?').Split('&'))
            if (pair.StartsWith(name + "=")) return Uri.UnescapeDataString(pair.Substring(name.Length + 1));
        return "";
    }

    static void Send(Stream stream, int status, string type, byte[] body)
    {
        string head = string.Format("HTTP/1.1 {0} {1}\r\nContent-Type: {2}\r\nContent-Length: {3}\r\nConnection: close\r\n\r\n",
            status, status == 200 ? "OK" : "Not Found", type, body.Length);
        byte[] bytes = Encoding.ASCII.GetBytes(head);
        stream.Write(bytes, 0, bytes.Length);
        stream.Write(body, 0, body.Length);
    }

    static string ReadLine(Stream stream)
    {
        var line = new StringBuilder();
        for (int b = stream.ReadByte(); b >= 0 && b != '\n'; b = stream.ReadByte())
            if (b != '\r') line.Append((char)b);
        return line.ToString();
    }

    public static void Main(string[] args)
    {
        var server = new AdServer();
        server.Start(args.Length > 0 ? int.Parse(args[0]) : 8085);
        Console.WriteLine("Ad server stand-in on 127.0.0.1:" + server.Port + "; start the game with http_proxy=http://127.0.0.1:" + server.Port);
        Thread.Sleep(Timeout.Infinite);
    }
}
