// Stand-in for the pirate game's web score service (scores.php): keeps the submitted scores in memory and
// answers action=get, rank, set and quote as the game's menus parse them. Listens on 127.0.0.1 only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web;

namespace ScoreServer
{
    public class Score
    {
        public string Name, Quote, Date;
        public int Level, Coins;
    }

    public class ScoreService : IDisposable
    {
        public const int DefaultPort = 8402;
        readonly TcpListener listener;
        readonly string key;
        readonly List<Score> scores = new List<Score>();

        // key: the text of the game's Resources/_EXTERNAL/ENCODE/encode_e, which the digest of a submitted score includes.
        public ScoreService(int port, string key)
        {
            this.key = key;
            listener = new TcpListener(IPAddress.Loopback, port);
        }

        public void Start()
        {
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            listener.Stop();
        }

        // A plain HTTP/1.1 server: one GET a connection, answered and closed (any Host header, as a shared web host would).
        void Serve()
        {
            while (true)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); }
                catch (Exception) { return; }
                using (client)
                using (NetworkStream stream = client.GetStream())
                {
                    var reader = new StreamReader(stream, Encoding.ASCII);
                    string[] request = (reader.ReadLine() ?? "").Split(' ');
                    while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                    string target = request.Length > 1 ? request[1] : "/";
                    int mark = target.IndexOf('?');
                    var query = HttpUtility.ParseQueryString(mark < 0 ? "" : target.Substring(mark + 1));
                    int status;
                    string answer;
                    lock (scores) status = Answer(query["action"], k => query[k], out answer);
                    byte[] body = Encoding.UTF8.GetBytes(answer);
                    byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + (status == 200 ? " OK" : " Error") +
                        "\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
                    stream.Write(head, 0, head.Length);
                    stream.Write(body, 0, body.Length);
                }
            }
        }

        // One request: the HTTP status and the text answered.
        public int Answer(string action, Func<string, string> arg, out string answer)
        {
            int.TryParse(arg("lev"), out int level);
            var ofLevel = scores.Where(s => s.Level == level).OrderByDescending(s => s.Coins);
            switch (action)
            {
                case "get":
                    // Name and quote pairs, best first, which the menu shows as "name:  quote" lines.
                    answer = string.Join(";", ofLevel.Take(10).SelectMany(s => new[] { s.Name, s.Quote }));
                    return 200;
                case "rank":
                    if (!int.TryParse(arg("score"), out int coins)) break;
                    answer = (1 + ofLevel.Count(s => s.Coins > coins)).ToString();
                    return 200;
                case "quote":
                    // Each quote ends with ';', so the last part is empty (the menu never picks the last part).
                    answer = string.Concat(scores.Select(s => s.Quote + ";"));
                    return 200;
                case "set":
                    string name = arg("n"), quote = arg("q") ?? "", s = arg("s");
                    if (string.IsNullOrEmpty(name) || !int.TryParse(s, out int score) || level < 1) break;
                    if (arg("f") != Digest(s + name + quote + key))
                    {
                        answer = "invalid";
                        return 403;
                    }
                    scores.Add(new Score { Name = name, Quote = quote, Level = level, Coins = score, Date = arg("d") });
                    answer = "ok";
                    return 200;
            }
            answer = "bad request";
            return 400;
        }

        // The digest the game sends: each ASCII byte XOR 99, then lower-case hex MD5 of the result.
        public static string Digest(string text)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            for (int i = 0; i < bytes.Length; i++) bytes[i] ^= 99;
            byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(Encoding.ASCII.GetString(bytes)));
            return string.Concat(hash.Select(b => b.ToString("x2")));
        }

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : DefaultPort;
            string keyFile = args.Length > 1 ? args[1]
                : Path.Combine(AppContext.BaseDirectory, "../../../../../Start/Data/Resources/_EXTERNAL/ENCODE/encode_e.txt");
            using (var service = new ScoreService(port, File.ReadAllText(keyFile)))
            {
                service.Start();
                Console.WriteLine("Score server listening on 127.0.0.1:" + port);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
