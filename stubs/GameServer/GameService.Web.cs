// The login host's web folder: the game's /ff/ files (the news slider and its slides, the bundle manifest, saved
// overlays) served over HTTP on the server's own port, from a plain folder (stubs/GameServer/ff) that a writer may add to.
// A connection whose first bytes are an HTTP request line is answered as HTTP (a packet's first four bytes are its
// size, at most 8192, never letters).
using System;
using System.IO;
using System.Text;

namespace GameServer
{
    public partial class GameService
    {
        /// <summary>The folder served as /ff/: stubs/GameServer/ff of the checkout the server runs from.</summary>
        public string WebFolder = FindWebFolder();

        static string FindWebFolder()
        {
            foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                    if (Directory.Exists(Path.Combine(d.FullName, "stubs", "GameServer", "ff")))
                        return Path.Combine(d.FullName, "stubs", "GameServer", "ff");
            return Path.Combine(AppContext.BaseDirectory, "ff");
        }

        static bool IsHttp(byte[] head)
        {
            string start = Encoding.ASCII.GetString(head);
            return start == "GET " || start == "HEAD";
        }

        /// <summary>Answers one GET of a file under /ff/ with the file, anything else with 404, and closes.</summary>
        void ServeHttp(Stream stream, byte[] head)
        {
            var request = new StringBuilder(Encoding.ASCII.GetString(head));
            int b;
            while (!request.ToString().EndsWith("\r\n\r\n") && (b = stream.ReadByte()) >= 0) request.Append((char)b);
            string[] line = request.ToString().Split("\r\n")[0].Split(' ');
            string path = Uri.UnescapeDataString(line.Length > 1 ? line[1].Split('?')[0] : "");
            string root = Path.GetFullPath(WebFolder);
            string file = path.StartsWith("/ff/") ? Path.GetFullPath(Path.Combine(root, path.Substring(4))) : null;
            bool found = file != null && file.StartsWith(root + Path.DirectorySeparatorChar) && File.Exists(file);
            byte[] body = found ? File.ReadAllBytes(file) : Encoding.ASCII.GetBytes("not found");
            Log("<-  " + line[0] + " " + path + (found ? "" : " (404)"));
            byte[] header = Encoding.ASCII.GetBytes((found ? "HTTP/1.1 200 OK" : "HTTP/1.1 404 Not Found")
                + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
            stream.Write(header, 0, header.Length);
            if (line[0] == "GET") stream.Write(body, 0, body.Length);
        }
    }
}
