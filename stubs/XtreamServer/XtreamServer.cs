// A small working replacement for an Xtream-style IPTV server, for trying ValnoRo where no such
// server can be had. It answers GET /player_api.php?username=U&password=P&action=A on
// http://127.0.0.1:PORT/ with the JSON array that the data file holds for that action, and with
// HTTP 401 when the data file's users do not hold that user name and password. It serves no
// streams. Usage: XtreamServer.exe [port] [data file]; port 8080 and data.json beside the program
// when none are given.
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

namespace XtreamServer
{
    public class ApiServer
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly JObject data;

        public ApiServer(int port, string dataFile)
        {
            data = JObject.Parse(File.ReadAllText(dataFile));
            listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
        }

        public void Start()
        {
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                Answer(context);
            }
        }

        private void Answer(HttpListenerContext context)
        {
            var query = context.Request.QueryString;
            var response = context.Response;
            var list = data["actions"][query["action"] ?? ""] as JArray;
            bool known = data["users"].Any(u => (string)u["username"] == query["username"] && (string)u["password"] == query["password"]);

            if (context.Request.Url.AbsolutePath != "/player_api.php")
                response.StatusCode = 404;
            else if (!known)
                response.StatusCode = 401;
            else if (list == null)
                response.StatusCode = 400;
            else
            {
                byte[] body = Encoding.UTF8.GetBytes(list.ToString());
                response.ContentType = "application/json; charset=utf-8";
                response.OutputStream.Write(body, 0, body.Length);
            }
            Console.WriteLine("{0} {1} -> {2}", context.Request.HttpMethod, context.Request.Url.PathAndQuery, response.StatusCode);
            response.Close();
        }

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
            string dataFile = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.json");
            new ApiServer(port, dataFile).Start();
            Console.WriteLine("Listening on http://127.0.0.1:{0}/ with {1}", port, dataFile);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
