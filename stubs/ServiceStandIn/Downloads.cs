// Stand-in for the vendor's download and image servers: serves the installer stand-in for every
// /files/*.exe (HEAD, whole GET, or a byte range answered 206 with Content-Range) and the blank
// placeholder.png for /icons/{productId}.png and /icons/avatar.png.

using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;

namespace ServiceStandIn
{
    public static class Downloads
    {
        public static int ServeInstaller(HttpListenerContext context)
        {
            string file = Catalog.Load(Program.DataFile).InstallerPath;
            if (!File.Exists(file))
            {
                return Program.SendText(context.Response, 404, "Not found");
            }

            long length = new FileInfo(file).Length;
            long from = 0;
            long to = length - 1;
            string range = context.Request.Headers["Range"];
            if (range != null && context.Request.HttpMethod == "GET")
            {
                // "bytes=from-to", "bytes=from-" or "bytes=-suffix"; an end past the file is clamped.
                Match match = Regex.Match(range, @"^\s*bytes\s*=\s*(\d*)\s*-\s*(\d*)");
                if (match.Success && match.Groups[1].Length > 0)
                {
                    from = long.Parse(match.Groups[1].Value);
                    to = match.Groups[2].Length > 0 ? Math.Min(long.Parse(match.Groups[2].Value), length - 1) : length - 1;
                }
                else if (match.Success && match.Groups[2].Length > 0)
                {
                    from = Math.Max(0, length - long.Parse(match.Groups[2].Value));
                }
                if (!match.Success || from >= length || from > to)
                {
                    context.Response.AddHeader("Content-Range", "bytes */" + length);
                    return Program.SendText(context.Response, 416, "Range not satisfiable");
                }
                context.Response.StatusCode = 206;
                context.Response.AddHeader("Content-Range", "bytes " + from + "-" + to + "/" + length);
            }

            context.Response.ContentType = "application/octet-stream";
            context.Response.AddHeader("Accept-Ranges", "bytes");
            context.Response.ContentLength64 = to - from + 1;
            if (context.Request.HttpMethod == "GET")
            {
                using (FileStream stream = File.OpenRead(file))
                {
                    stream.Seek(from, SeekOrigin.Begin);
                    var buffer = new byte[65536];
                    long left = to - from + 1;
                    int read;
                    while (left > 0 && (read = stream.Read(buffer, 0, (int)Math.Min(buffer.Length, left))) > 0)
                    {
                        context.Response.OutputStream.Write(buffer, 0, read);
                        left -= read;
                    }
                }
            }
            return context.Response.StatusCode;
        }

        public static int ServeIcon(HttpListenerContext context)
        {
            string name = Path.GetFileNameWithoutExtension(context.Request.Url.AbsolutePath);
            int id;
            bool isProduct = int.TryParse(name, out id) && Catalog.Load(Program.DataFile).Products.Any(p => p.Id == id);
            if (!isProduct && name != "avatar")
            {
                return Program.SendText(context.Response, 404, "Not found");
            }

            byte[] png = File.ReadAllBytes(Path.Combine(Program.Folder, "placeholder.png"));
            context.Response.ContentType = "image/png";
            context.Response.ContentLength64 = png.Length;
            if (context.Request.HttpMethod == "GET")
            {
                context.Response.OutputStream.Write(png, 0, png.Length);
            }
            return 200;
        }
    }
}
