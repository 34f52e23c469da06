// STAND-IN (not part of the product): the outside servers the queue plug-in (014, QueueManager)
// talks to, which can't be had here.
//  (a) The bootstrap registration web server: takes the POSTed registration (product, guid,
//      storeId, versions) and answers with the broker's address and credentials and the store's
//      queue names, computed from the settings below ({QueuePrefix}.{storeId}.downstream and
//      .upstream); a request whose guid or storeId is empty gets an "error" answer.
//  (b) The ordering platform at the far end of the queues: consumes each registered store's
//      upstream queue, logs what it received (headers and body) and answers on the message's
//      ReplyTo with {"status":"ok","response":[...]}, one response item per request item (with
//      the item's params, as stored); and
//      sends a downstream request read from a JSON file with a ReplyTo and prints the reply.
// Run:  mono Platform.exe                      serve until Enter / Ctrl-C
//       mono Platform.exe send <file.json> <storeId> [seconds]   one downstream request
// Settings: Platform.exe.config appSettings Listen, BrokerHost, BrokerPort, BrokerUser,
// BrokerPassword, QueuePrefix.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
using RabbitMQ.Client;
using RabbitMQ.Client.Events;

namespace Alrizo.Stubs
{
    public class Platform
    {
        private readonly string _listen, _host, _user, _password, _prefix;
        private readonly int _port;
        private readonly TextWriter _log;
        private readonly HashSet<string> _stores = new HashSet<string>();
        private HttpListener _listener;
        private IConnection _connection;

        public Platform(string listen, string host, int port, string user, string password, string prefix, TextWriter log)
        {
            _listen = listen; _host = host; _port = port; _user = user; _password = password; _prefix = prefix;
            _log = TextWriter.Synchronized(log);
        }

        public string DownstreamQueue(string storeId) { return _prefix + "." + storeId + ".downstream"; }

        public string UpstreamQueue(string storeId) { return _prefix + "." + storeId + ".upstream"; }

        private void Connect()
        {
            _connection = new ConnectionFactory { HostName = _host, Port = _port, UserName = _user, Password = _password }.CreateConnection();
        }

        public void Start()
        {
            Connect();
            _listener = new HttpListener();
            _listener.Prefixes.Add(_listen);
            _listener.Start();
            _listener.BeginGetContext(OnRequest, null);
            Log("registration server listening on {0}", _listen);
        }

        public void Stop()
        {
            try { _listener?.Close(); } catch (Exception) { }
            try { _connection?.Dispose(); } catch (Exception) { }
            Log("stopped");
        }

        private void Log(string format, params object[] args)
        {
            _log.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff ") + string.Format(format, args));
        }

        private void OnRequest(IAsyncResult ar)
        {
            HttpListenerContext ctx;
            try
            {
                ctx = _listener.EndGetContext(ar);
                _listener.BeginGetContext(OnRequest, null);
            }
            catch (Exception) { return; }   // listener closed

            var answer = new JObject();
            try
            {
                string body;
                using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
                var request = JObject.Parse(body);
                string storeId = (string)request["storeId"], guid = (string)request["guid"];
                Log("registration {0} {1}: product={2} storeId={3} guid={4} clientVersion={5} productVersion={6} pluginVersion={7}",
                    ctx.Request.HttpMethod, ctx.Request.Url.AbsolutePath, request["product"], storeId,
                    string.IsNullOrEmpty(guid) ? "(empty)" : "(set)", request["clientVersion"], request["productVersion"], request["pluginVersion"]);
                if (string.IsNullOrEmpty(guid) || string.IsNullOrEmpty(storeId))
                {
                    answer["error"] = new JObject { ["code"] = 400, ["name"] = "InvalidRegistration", ["details"] = "guid and storeId are required" };
                }
                else
                {
                    answer["protocol"] = "amqp";
                    answer["domain"] = _host;
                    answer["port"] = _port.ToString();
                    answer["username"] = _user;
                    answer["password"] = _password;
                    answer["downstreamQueue"] = DownstreamQueue(storeId);
                    answer["upstreamQueue"] = UpstreamQueue(storeId);
                    ConsumeUpstream(storeId);
                }
            }
            catch (Exception ex)
            {
                answer["error"] = new JObject { ["code"] = 400, ["name"] = "BadRequest", ["details"] = ex.Message };
            }
            Log("registration answer: {0}", answer["error"] != null ? answer["error"].ToString(Newtonsoft.Json.Formatting.None) : "ok " + answer["upstreamQueue"]);
            var bytes = Encoding.UTF8.GetBytes(answer.ToString());
            ctx.Response.ContentType = "application/json";
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }

        /// <summary>Answers every transaction on the store's upstream queue, item by item.</summary>
        private void ConsumeUpstream(string storeId)
        {
            lock (_stores)
            {
                if (!_stores.Add(storeId)) return;
                var channel = _connection.CreateModel();
                channel.QueueDeclare(DownstreamQueue(storeId), true, false, false);
                channel.QueueDeclare(UpstreamQueue(storeId), true, false, false);
                var consumer = new EventingBasicConsumer(channel);
                consumer.Received += (sender, ea) =>
                {
                    var body = Encoding.UTF8.GetString(ea.Body.ToArray());
                    var headers = (ea.BasicProperties.Headers ?? new Dictionary<string, object>())
                        .Select(h => h.Key + "=" + (h.Value is byte[] b ? Encoding.UTF8.GetString(b) : Convert.ToString(h.Value)));
                    Log("upstream {0} headers [{1}] correlationId={2} replyTo={3}\n{4}", UpstreamQueue(storeId),
                        string.Join(", ", headers), ea.BasicProperties.CorrelationId, ea.BasicProperties.ReplyTo, body);

                    var response = new JArray();
                    var transaction = JObject.Parse(body);
                    foreach (var item in (transaction["request"] as JArray) ?? new JArray())
                    {
                        response.Add(new JObject { ["id"] = item["id"], ["action"] = item["action"], ["resource"] = item["resource"], ["status"] = "ok", ["params"] = item["params"] });
                    }
                    var reply = new JObject { ["id"] = transaction["id"], ["status"] = "ok", ["response"] = response };
                    if (!string.IsNullOrEmpty(ea.BasicProperties.ReplyTo))
                    {
                        var props = channel.CreateBasicProperties();
                        props.CorrelationId = ea.BasicProperties.CorrelationId;
                        channel.BasicPublish("", ea.BasicProperties.ReplyTo, props, Encoding.UTF8.GetBytes(reply.ToString(Newtonsoft.Json.Formatting.None)));
                    }
                    channel.BasicAck(ea.DeliveryTag, false);
                };
                channel.BasicConsume(UpstreamQueue(storeId), false, consumer);
                Log("consuming {0}", UpstreamQueue(storeId));
            }
        }

        /// <summary>
        /// Publishes a request to the store's downstream queue with a ReplyTo (direct reply-to) and
        /// returns the reply, or null when none comes in time.
        /// </summary>
        public string SendDownstream(string storeId, string json, int seconds)
        {
            using (var channel = _connection.CreateModel())
            {
                var replies = new BlockingCollection<string>();
                var correlationId = Guid.NewGuid().ToString();
                var consumer = new EventingBasicConsumer(channel);
                consumer.Received += (sender, ea) =>
                {
                    if (ea.BasicProperties.CorrelationId == correlationId) replies.Add(Encoding.UTF8.GetString(ea.Body.ToArray()));
                };
                channel.BasicConsume("amq.rabbitmq.reply-to", true, consumer);
                var props = channel.CreateBasicProperties();
                props.CorrelationId = correlationId;
                props.ReplyTo = "amq.rabbitmq.reply-to";
                Log("downstream {0} correlationId={1}\n{2}", DownstreamQueue(storeId), correlationId, json);
                channel.BasicPublish("", DownstreamQueue(storeId), props, Encoding.UTF8.GetBytes(json));
                string reply;
                if (replies.TryTake(out reply, seconds * 1000)) Log("downstream reply\n{0}", reply);
                else Log("downstream: no reply in {0} s", seconds);
                return reply;
            }
        }

        public static int Main(string[] args)
        {
            var s = ConfigurationManager.AppSettings;
            var platform = new Platform(s["Listen"] ?? "http://127.0.0.1:18080/", s["BrokerHost"] ?? "127.0.0.1",
                int.Parse(s["BrokerPort"] ?? "5672"), s["BrokerUser"] ?? "guest", s["BrokerPassword"] ?? "guest",
                s["QueuePrefix"] ?? "alrizo", Console.Out);
            if (args.Length >= 3 && args[0] == "send")
            {
                // Only the broker is needed to send; the registration server is not started.
                platform.Connect();
                var reply = platform.SendDownstream(args[2], File.ReadAllText(args[1]), args.Length > 3 ? int.Parse(args[3]) : 30);
                platform._connection.Dispose();
                return reply == null ? 1 : 0;
            }
            platform.Start();
            var done = new ManualResetEvent(false);
            Console.CancelKeyPress += (o, e) => { e.Cancel = true; done.Set(); };
            new Thread(() => { if (Console.ReadLine() != null) done.Set(); }) { IsBackground = true }.Start();
            done.WaitOne();
            platform.Stop();
            return 0;
        }
    }
}
