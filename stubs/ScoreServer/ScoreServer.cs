// A plain stand-in for the game's leaderboard server (addscore.php, getscores.php), written for this project.
// It keeps the scores in memory while it runs and listens on 127.0.0.1 at the port given on its command line.
// The game reaches it as an HTTP proxy (http_proxy=http://127.0.0.1:PORT), so the request line carries the
// game's own URL.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;

public static class ScoreServer
{
    public static void Main(string[] args)
    {
        List<(string username, float time, string level)> scores = new List<(string, float, string)>();
        TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
        listener.Start();
        Console.WriteLine("Score server listening on 127.0.0.1:" + args[0]);
        while (true)
        {
            using TcpClient client = listener.AcceptTcpClient();
            using NetworkStream stream = client.GetStream();
            StreamReader reader = new StreamReader(stream);
            string requestLine = reader.ReadLine() ?? "";
            while (!string.IsNullOrEmpty(reader.ReadLine())) { }
            (int status, string body) = Answer(scores, requestLine.Split(' ').Length > 1 ? requestLine.Split(' ')[1] : "");
            byte[] content = Encoding.UTF8.GetBytes(body);
            string head = $"HTTP/1.1 {status} {(status == 200 ? "OK" : "Not Found")}\r\nContent-Type: text/plain\r\nContent-Length: {content.Length}\r\nConnection: close\r\n\r\n";
            stream.Write(Encoding.ASCII.GetBytes(head));
            stream.Write(content);
        }
    }

    private static (int, string) Answer(List<(string username, float time, string level)> scores, string target)
    {
        Uri uri = new Uri(new Uri("http://localhost/"), target);
        Dictionary<string, string> query = uri.Query.TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries)
            .Select(pair => pair.Split('=', 2))
            .ToDictionary(pair => pair[0], pair => pair.Length > 1 ? WebUtility.UrlDecode(pair[1]) : "");
        if (uri.AbsolutePath.EndsWith("/addscore.php") && float.TryParse(query.GetValueOrDefault("time"), NumberStyles.Float, CultureInfo.InvariantCulture, out float time))
        {
            scores.Add((query.GetValueOrDefault("username", ""), time, query.GetValueOrDefault("level", "")));
            return (200, "");
        }
        if (uri.AbsolutePath.EndsWith("/getscores.php"))
        {
            string level = query.GetValueOrDefault("levelName", "all");
            return (200, string.Concat(scores.Where(s => level == "all" || s.level == level).OrderBy(s => s.time)
                .Select(s => s.username + "|" + s.time.ToString(CultureInfo.InvariantCulture) + "|" + s.level + "\n")));
        }
        return (404, "");
    }
}
