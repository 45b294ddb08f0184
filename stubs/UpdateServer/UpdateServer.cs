// Stand-in for the update service, on 127.0.0.1. It answers the connection check ("/"), the
// latest-version query (api/items/latest_version) with the version of the newest release zip in its
// folder (SequenceMaker_V<version>.zip), and the download (api/items/public/download) with that zip.
// "--release VERSION FOLDER" makes such a zip holding a setup program: this program copied as
// setup.exe, which, run under that name, only reports that the setup started.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

namespace UpdateServer
{
    /// <summary>
    /// Main picks a mode from its own file name and arguments: setup program, release maker, or
    /// server, which reads --port and --folder in pairs and serves until standard input ends. Start
    /// answers requests one at a time on a background thread, and each answer rescans the folder,
    /// so a zip added meanwhile is offered at once. Newest compares the names as versions, so V1.10
    /// outranks V1.9, and latest_version reports the name from the V on, such as V1.10.
    /// </summary>
    public class UpdateServer
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string folder;

        public UpdateServer(string folder, int port)
        {
            this.folder = folder;
            Prefix = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Prefix);
        }

        public string Prefix { get; private set; }

        /// <summary>The newest release zip of the folder, or null.</summary>
        public string Newest()
        {
            return Directory.GetFiles(folder, "SequenceMaker_V*.zip")
                .OrderByDescending(f => new Version(Path.GetFileNameWithoutExtension(f).Substring("SequenceMaker_V".Length))).FirstOrDefault();
        }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); } catch (Exception) { return; }
                    Answer(context);
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop() { listener.Close(); }

        private void Answer(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath;
            string newest = Newest();
            byte[] body;
            if (path.EndsWith("items/latest_version"))
            {
                string version = newest == null ? "" : Path.GetFileNameWithoutExtension(newest).Substring("SequenceMaker_".Length);
                body = Encoding.UTF8.GetBytes("{\"result\":\"" + (newest == null ? "NG" : "OK") + "\",\"version\":\"" + version + "\",\"code\":\"\",\"reason\":\"\"}");
                context.Response.ContentType = "application/json";
            }
            else if (path.EndsWith("items/public/download") && newest != null)
            {
                body = File.ReadAllBytes(newest);
                context.Response.ContentType = "application/zip";
            }
            else if (path == "/")
            {
                body = Encoding.UTF8.GetBytes("update service");
            }
            else
            {
                context.Response.StatusCode = 404;
                body = new byte[0];
            }
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        /// <summary>Makes folder/SequenceMaker_V{version}.zip holding setup.exe.</summary>
        public static string Release(string version, string folder)
        {
            Directory.CreateDirectory(folder);
            string zip = Path.Combine(folder, "SequenceMaker_V" + version + ".zip");
            File.Delete(zip);
            using (ZipArchive archive = ZipFile.Open(zip, ZipArchiveMode.Create))
            {
                archive.CreateEntryFromFile(typeof(UpdateServer).Assembly.Location, "setup.exe");
            }
            return zip;
        }

        /// <summary>UpdateServer [--port N] [--folder DIR] | --release VERSION DIR; run as setup.exe it is the setup program.</summary>
        public static int Main(string[] args)
        {
            string self = Path.GetFileName(typeof(UpdateServer).Assembly.Location);
            if (self.Equals("setup.exe", StringComparison.OrdinalIgnoreCase))
            {
                string message = "setup: started " + typeof(UpdateServer).Assembly.Location;
                Console.WriteLine(message);
                string log = Environment.GetEnvironmentVariable("STUB_BIN_LOG");
                if (!string.IsNullOrEmpty(log)) File.AppendAllText(log, message + Environment.NewLine);
                return 0;
            }
            if (args.Length == 3 && args[0] == "--release")
            {
                Console.WriteLine(Release(args[1], args[2]));
                return 0;
            }
            int port = 8765;
            string folder = ".";
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port") port = int.Parse(args[i + 1]);
                if (args[i] == "--folder") folder = args[i + 1];
            }
            var server = new UpdateServer(folder, port);
            server.Start();
            Console.WriteLine("update service on " + server.Prefix + "api/ from " + Path.GetFullPath(folder));
            Console.In.ReadToEnd();
            return 0;
        }
    }
}
