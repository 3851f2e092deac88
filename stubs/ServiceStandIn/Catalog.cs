// Stand-in for the vendor's product database: reads products.xml (the products on offer, the
// manager's latest version and the installer file to serve) and describes the installer file
// the way the install service does (size and chunked MD5).

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Xml.Linq;

namespace ServiceStandIn
{
    public sealed class CatalogProduct
    {
        public int Id;
        public string Name, Description, Version, VersionType, PageUrl, ForumUrl, PurchaseUrl;
        public string[] Categories;
        public bool SilentInstall, HasTrial;

        /// <summary>The exe the installer stand-in records: the name without characters invalid in file names, lower-case as the manager sends it.</summary>
        public string ExeName
        {
            get { return (string.Concat(Name.Split(Path.GetInvalidFileNameChars())) + ".exe").ToLowerInvariant(); }
        }

        public bool HasCategory(string category)
        {
            return Categories.Contains(category, StringComparer.OrdinalIgnoreCase);
        }
    }

    public sealed class Catalog
    {
        public string ManagerVersion;
        public string InstallerPath;
        public List<CatalogProduct> Products;

        public static Catalog Load(string file)
        {
            XElement root = XDocument.Load(file).Root;
            string installer = (string)root.Element("Installer")?.Attribute("path") ?? "InstallerStandIn.exe";
            return new Catalog
            {
                ManagerVersion = (string)root.Element("Manager")?.Attribute("version") ?? "1.0.0",
                InstallerPath = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(file)), installer)),
                Products = root.Elements("Product").Select(p => new CatalogProduct
                {
                    Id = (int)p.Attribute("id"),
                    Name = (string)p.Attribute("name"),
                    Description = (string)p.Attribute("description") ?? string.Empty,
                    Version = (string)p.Attribute("version"),
                    VersionType = (string)p.Attribute("versionType") ?? string.Empty,
                    Categories = ((string)p.Attribute("categories") ?? string.Empty)
                        .Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries).Select(c => c.Trim()).ToArray(),
                    SilentInstall = (bool?)p.Attribute("silentInstall") ?? false,
                    HasTrial = (bool?)p.Attribute("trial") ?? false,
                    PageUrl = (string)p.Attribute("page"),
                    ForumUrl = (string)p.Attribute("forum"),
                    PurchaseUrl = (string)p.Attribute("purchase")
                }).ToList()
            };
        }

        /// <summary>Compares dotted versions part by part, numerically where both parts are numbers ("1.10" > "1.9"); missing parts count as 0.</summary>
        public static int CompareVersions(string a, string b)
        {
            string[] left = (a ?? string.Empty).Trim().Split('.');
            string[] right = (b ?? string.Empty).Trim().Split('.');
            for (int i = 0; i < Math.Max(left.Length, right.Length); i++)
            {
                string l = i < left.Length ? left[i] : "0";
                string r = i < right.Length ? right[i] : "0";
                long ln, rn;
                int result = long.TryParse(l, out ln) && long.TryParse(r, out rn) ? ln.CompareTo(rn) : string.Compare(l, r, StringComparison.OrdinalIgnoreCase);
                if (result != 0)
                {
                    return result;
                }
            }
            return 0;
        }
    }

    /// <summary>Size and chunked MD5 of the served installer, recomputed when the file changes.</summary>
    public sealed class InstallerFile
    {
        public const int ChunkSize = 104857600; // 100 MB, the manager's MD5 check size

        private static readonly object Gate = new object();
        private static InstallerFile _Last;

        public string Path;
        public long Length;
        public DateTime Written;
        public string[] ChunkedMD5;

        /// <summary>Describes the file, or returns null when it does not exist.</summary>
        public static InstallerFile Describe(string path)
        {
            var file = new FileInfo(path);
            if (!file.Exists)
            {
                return null;
            }
            lock (Gate)
            {
                if (_Last == null || _Last.Path != path || _Last.Length != file.Length || _Last.Written != file.LastWriteTimeUtc)
                {
                    _Last = new InstallerFile { Path = path, Length = file.Length, Written = file.LastWriteTimeUtc, ChunkedMD5 = ChunkHashes(path) };
                }
                return _Last;
            }
        }

        /// <summary>MD5 of each 100 MB chunk, the last one padded with zero bytes to 100 MB; lower-case hex.</summary>
        private static string[] ChunkHashes(string path)
        {
            var hashes = new List<string>();
            var buffer = new byte[1024 * 1024];
            using (FileStream stream = File.OpenRead(path))
            {
                while (stream.Position < stream.Length)
                {
                    using (MD5 md5 = MD5.Create())
                    {
                        for (int left = ChunkSize; left > 0;)
                        {
                            int read = stream.Read(buffer, 0, Math.Min(buffer.Length, left));
                            if (read == 0)
                            {
                                read = Math.Min(buffer.Length, left); // past the end: zeros
                                Array.Clear(buffer, 0, read);
                            }
                            md5.TransformBlock(buffer, 0, read, null, 0);
                            left -= read;
                        }
                        md5.TransformFinalBlock(buffer, 0, 0);
                        hashes.Add(BitConverter.ToString(md5.Hash).Replace("-", string.Empty).ToLowerInvariant());
                    }
                }
            }
            return hashes.ToArray();
        }
    }
}
