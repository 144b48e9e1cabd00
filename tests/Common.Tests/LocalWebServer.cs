using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Common.Tests
{
    /// <summary>
    /// A small HTTP server on 127.0.0.1 that answers by path (any host), so no run leaves this
    /// machine. It is reached through a setting (a web service address) or as the proxy
    /// (HttpClient.DefaultProxy) for an address fixed in the code.
    /// </summary>
    internal sealed class LocalWebServer : IDisposable
    {
        private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly ConcurrentDictionary<string, Tuple<int, string>> _answers = new ConcurrentDictionary<string, Tuple<int, string>>();

        /// <summary>Each request as "METHOD path body".</summary>
        public readonly ConcurrentQueue<string> Requests = new ConcurrentQueue<string>();

        public LocalWebServer()
        {
            _listener.Start();
            Task.Run(AcceptAsync);
        }

        public string BaseAddress
        {
            get { return "http://127.0.0.1:" + ((IPEndPoint)_listener.LocalEndpoint).Port; }
        }

        /// <summary>Answers the path with the status and body; other paths get 404.</summary>
        public void Answer(string path, string body, int status = 200)
        {
            _answers[path] = Tuple.Create(status, body);
        }

        /// <summary>Sends every request of HttpClient (made after this call) to another machine through this server.</summary>
        public void UseAsProxy()
        {
            System.Net.Http.HttpClient.DefaultProxy = new WebProxy(BaseAddress, true);
        }

        public void Dispose()
        {
            _listener.Stop();
        }

        private async Task AcceptAsync()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await _listener.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Serve(client));
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                string[] requestLine = (reader.ReadLine() ?? string.Empty).Split(' ');
                int contentLength = 0;
                string header;
                while (!string.IsNullOrEmpty(header = reader.ReadLine()))
                {
                    if (header.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
                    {
                        contentLength = int.Parse(header.Substring(15).Trim());
                    }
                }
                char[] body = new char[contentLength];
                reader.ReadBlock(body, 0, contentLength);

                string path = requestLine.Length > 1 ? new Uri(new Uri("http://localhost"), requestLine[1]).AbsolutePath : "/";
                Requests.Enqueue(requestLine[0] + " " + path + " " + new string(body));

                Tuple<int, string> answer;
                if (!_answers.TryGetValue(path, out answer))
                {
                    answer = Tuple.Create(404, string.Empty);
                }
                byte[] content = Encoding.UTF8.GetBytes(answer.Item2);
                byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + answer.Item1 + " X\r\nContent-Type: text/xml; charset=utf-8\r\nContent-Length: "
                    + content.Length + "\r\nConnection: close\r\n\r\n");
                stream.Write(head, 0, head.Length);
                stream.Write(content, 0, content.Length);
            }
        }
    }
}
