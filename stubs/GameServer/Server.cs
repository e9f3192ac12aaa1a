// Stand-in of the game's HTTP API server: the listener, the form parsing, the replies, the blank images and Main.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Server
    {
        readonly HttpListener listener = new HttpListener();
        readonly object gate = new object();
        int port;

        public Server(int port = 0)
        {
            this.port = port;
            Seed();
        }

        public string BaseUrl => "http://127.0.0.1:" + port;

        /// <summary>The phone number the telco network header-enriches onto this phone's requests.</summary>
        public string Msisdn { get; set; } = "60100000000";

        /// <summary>Seconds between two free-gem claims.</summary>
        public int FreeGemSeconds { get; set; } = 60;

        /// <summary>The server's clock; the host sets it to follow the game's frames, so that a player's waits count.</summary>
        public Func<DateTime> Clock { get; set; } = () => DateTime.UtcNow;

        public void Start()
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            listener.Prefixes.Add(BaseUrl + "/");
            listener.Start();
            Task.Run(Loop);
        }

        public void Stop()
        {
            if (listener.IsListening)
            {
                listener.Stop();
            }
            listener.Close();
        }

        async Task Loop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Serve(context));
            }
        }

        void Serve(HttpListenerContext context)
        {
            var response = context.Response;
            try
            {
                string path = context.Request.Url.AbsolutePath;
                byte[] body;
                if (path.StartsWith("/img/"))
                {
                    body = Png;
                    response.ContentType = "image/png";
                }
                else
                {
                    if (path.StartsWith("/api/"))
                    {
                        path = path.Substring(4);
                    }
                    var form = ReadForm(context.Request);
                    JObject reply;
                    lock (gate)
                    {
                        reply = Handle(path, form);
                    }
                    if (reply == null)
                    {
                        response.StatusCode = 404;
                        reply = Reply("404", "Unknown path " + path, null);
                    }
                    body = Encoding.UTF8.GetBytes(reply.ToString(Formatting.None));
                    response.ContentType = "application/json";
                }
                response.ContentLength64 = body.Length;
                response.OutputStream.Write(body, 0, body.Length);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("[GameServer] " + e.Message);
                try
                {
                    response.StatusCode = 500;
                }
                catch (Exception)
                {
                }
            }
            finally
            {
                try
                {
                    response.Close();
                }
                catch (Exception)
                {
                }
            }
        }

        static Dictionary<string, string> ReadForm(HttpListenerRequest request)
        {
            var form = new Dictionary<string, string>();
            void Add(System.Collections.Specialized.NameValueCollection pairs)
            {
                foreach (string key in pairs.AllKeys)
                {
                    if (key != null)
                    {
                        form[key] = pairs[key];
                    }
                }
            }
            Add(request.QueryString);
            if (request.HasEntityBody)
            {
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                {
                    Add(HttpUtility.ParseQueryString(reader.ReadToEnd()));
                }
            }
            return form;
        }

        static JObject Reply(string status, string message, object data)
        {
            return new JObject
            {
                ["status"] = status,
                ["message"] = message,
                ["description"] = message,
                ["data"] = data == null ? JValue.CreateNull() : JToken.FromObject(data)
            };
        }

        static JObject Ok(object data) => Reply("200", "Success", data);

        JObject Error(string status, object data = null) => Reply(status, Messages[status], data);

        static readonly byte[] Png = MakePng(8, 8);

        static byte[] MakePng(int width, int height)
        {
            var raw = new byte[height * (1 + width * 3)];
            for (int i = 0; i < raw.Length; i++)
            {
                raw[i] = (byte)(i % (1 + width * 3) == 0 ? 0 : 255);
            }
            var packed = new MemoryStream();
            using (var z = new ZLibStream(packed, CompressionLevel.Optimal, true))
            {
                z.Write(raw, 0, raw.Length);
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new byte[13];
            BigEndian(header, 0, width);
            BigEndian(header, 4, height);
            header[8] = 8;
            header[9] = 2;
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", packed.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Chunk(Stream png, string type, byte[] data)
        {
            var block = new byte[8 + data.Length + 4];
            BigEndian(block, 0, data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, block, 4);
            data.CopyTo(block, 8);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= block[i];
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
                }
            }
            BigEndian(block, 8 + data.Length, (int)~crc);
            png.Write(block, 0, block.Length);
        }

        static void BigEndian(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24);
            b[at + 1] = (byte)(v >> 16);
            b[at + 2] = (byte)(v >> 8);
            b[at + 3] = (byte)v;
        }

        public static void Main(string[] args)
        {
            int port = 0;
            string msisdn = null;
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--port")
                {
                    port = int.Parse(args[++i]);
                }
                else if (args[i] == "--msisdn")
                {
                    msisdn = args[++i];
                }
            }
            var server = new Server(port);
            if (msisdn != null)
            {
                server.Msisdn = msisdn;
            }
            server.Start();
            Console.WriteLine("Game server stand-in at " + server.BaseUrl + " (API: " + server.BaseUrl + "/api, phone number " + server.Msisdn + "). Enter or EOF stops it.");
            Console.ReadLine();
            server.Stop();
        }
    }
}
