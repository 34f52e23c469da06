/*
 * Connects the plugin host to a RabbitMQ broker whose address, credentials and queue names come
 * from an HTTP registration call. StartApp registers, retrying with growing waits, and opens one
 * connection. StartAppFinished then consumes the downstream queue and arms a periodic status
 * check, and StopApp tears down the channels, the connection and the timer. Each downstream
 * delivery becomes a MessageRecievedEvent whose Response is published back to the sender's ReplyTo
 * queue. Each MessageSend event is published to the upstream queue and waits for a correlated
 * reply on a second channel. A failed status check stops consuming, registers again and reconnects
 * through the same shared fields.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Alrizo.Biz.Events;
using Alrizo.Core.Interfaces;
using Alrizo.Objects;
using Newtonsoft.Json;
using RabbitMQ.Client;
using RabbitMQ.Client.Events;

namespace Alrizo.Plugin
{
    /// <summary>
    /// Holds one connection with two channels: _channel consumes the downstream queue and sends its
    /// replies, while _rpcChannel publishes upstream requests and receives their replies through
    /// _rpcConsumer.
    /// </summary>
    public class QueueManager : POSPlugin
    {
        /// <summary>
        /// This is RabbitMQ's direct reply-to pseudo-queue. Replies to upstream requests arrive
        /// here without declaring a queue.
        /// </summary>
        private const string ReplyToQueue = "amq.rabbitmq.reply-to";
        /// <summary>
        /// Set in InitializePlugin, read by Register and by the status check, and cleared by
        /// CleanupPlugin.
        /// </summary>
        private BrandManager _brand;
        private IModel _channel;
        private IConnection _connection;
        private EventingBasicConsumer _consumer;
        private ConnectionFactory _factory;
        /// <summary>
        /// Filled by Register from the registration service's JSON. CreateQueueConnection and Start
        /// read the broker URI, credentials and both queue names from it, so Register must succeed
        /// before either of them runs.
        /// </summary>
        private RegistrationObjectResponse _registration;
        private IModel _rpcChannel;
        private EventingBasicConsumer _rpcConsumer;
        /// <summary>
        /// Created by StartStatusCheckThread and disposed by StopStatusCheckThread; null means no
        /// periodic check is armed.
        /// </summary>
        private Timer _statusCheckTimer;
        /// <summary>
        /// A Mutex is owned by the thread that took it. That holds here, because each timer
        /// callback takes and releases it on its own thread.
        /// </summary>
        private Mutex _statusCheckMutex = new Mutex();
        private int StatusCheckMinutes
        {
            get
            {
                // A missing setting falls back to 10. An unparsable value yields 0, and zero or
                // less disables the status check timer.
                int.TryParse(ConfigurationManager.AppSettings["StatusCheckMinutes"] ?? "10", out int value);
                return value;
            }
        }

        public override string Name
        {
            get
            {
                return "QueueManager";
            }
        }

        public override int Type
        {
            get
            {
                return POSPluginType.Queue;
            }
        }

        public QueueManager()
        {
        }

        protected override bool CleanupPlugin()
        {
            // Only the brand reference is dropped here; the connection, channels and timer are
            // released on the StopApp path instead.
            _brand = null;
            return true;
        }

        /// <summary>
        /// Returns 1 when the event is handled or null, and 0 for unknown event types or a failed
        /// handler.
        /// </summary>
        protected override int HandleEventPlugin(IPOSEvent posEvent)
        {
            var ok = 1;

            if (posEvent != null)
            {
                // Each handler gets the event cast with as, so an event whose Type does not match
                // its class reaches the handler as null.
                switch (posEvent.Type)
                {
                    // Com events
                    case POSEventType.StartApp:
                        ok = HandleStartAppEvent(posEvent as StartAppEvent);
                        break;

                    case POSEventType.StartAppFinished:
                        ok = HandleStartAppFinishedEvent(posEvent as StartAppFinishedEvent);
                        break;

                    case POSEventType.StopApp:
                        ok = HandleStopAppEvent(posEvent as StopAppEvent);
                        break;
                    // Message Send Event
                    case POSEventType.MessageSend:
                        ok = HandleMessageSendEvent(posEvent as MessageSendEvent);
                        break;

                    default:
                        // Unknown types are logged with both their name and their type number.
                        LogError("QueueManager is missing handler: [{0}:{1}].", posEvent.Name, posEvent.Type);
                        ok = 0;
                        break;
                }
            }

            return ok;
        }

        protected override bool InitializePlugin()
        {
            var ok = true;

            // Without the brand manager nothing is registered, because Register and
            // the status check read their product and secret from it.
            _brand = EventManager.GetPlugin<BrandManager>(POSPluginType.Brand);
            if (_brand != null)
            {
                // These four registrations match the four cases routed by HandleEventPlugin; any
                // other type that reaches this plugin falls into the default case.
                EventManager.RegisterEvent(POSEventType.MessageSend, this);

                // COM Events
                EventManager.RegisterEvent(POSEventType.StartApp, this);
                EventManager.RegisterEvent(POSEventType.StartAppFinished, this);
                EventManager.RegisterEvent(POSEventType.StopApp, this);
            }
            else
            {
                ok = false;
                LogError("Unable to load brand manager.");
            }

            return ok;
        }

        private void ConsumerReceived(object sender, BasicDeliverEventArgs args)
        {
            IBasicProperties props = null;
            string response = "";

            try
            {
                var body = args.Body;
                var properties = args.BasicProperties;

                // A reply is published only when the sender supplied a ReplyTo queue. The delivery
                // is acked either way.
                if (string.IsNullOrEmpty(properties.ReplyTo) == false)
                {
                    // The reply carries the request's CorrelationId so the sender can match it to
                    // its request. props stays null when there is no ReplyTo, and that skips the
                    // publish below.
                    props = _channel.CreateBasicProperties();
                    props.CorrelationId = properties.CorrelationId;
                }

                try
                {
                    // The event is dispatched in line, and whatever its handlers leave in
                    // evt.Response becomes the reply body.
                    var message = Encoding.UTF8.GetString(body.ToArray());
                    // Messages containing a "pin" field are kept out of the debug log. The same
                    // check is applied to the reply.
                    if(message.Contains("\"pin\""))
                    {
                        LogDebug("Received\n{0}", "***SecureMessage***");
                    }
                    else
                    {
                        LogDebug("Received\n{0}", message);
                    }
                    var evt = new MessageRecievedEvent(message);
                    EventManager.SendEvent(evt);
                    response = evt.Response;
                }
                catch (Exception ex)
                {
                    // A failed decode or a throwing handler is only logged. The finally block
                    // below still acks, and still publishes the reply, which is then an empty
                    // string because response was never set.
                    LogException(ex);
                }
                finally
                {
                    try
                    {
                        if (props != null)
                        {
                            if(response.Contains("\"pin\""))
                            {
                                LogDebug("Reply [{0}]\n{1}", properties.ReplyTo, "***SecureMessage***");
                            }
                            else
                            {
                                LogDebug("Reply [{0}]\n{1}", properties.ReplyTo, response);
                            }
                            var body2 = Encoding.UTF8.GetBytes(response);
                            // An empty exchange name means the default exchange, which routes by
                            // queue name, so the reply goes straight to the queue named in
                            // ReplyTo.
                            _channel.BasicPublish("", properties.ReplyTo, props, body2);
                        }

                        // Manual ack; together with the prefetch of 1 set in Start, this keeps one
                        // downstream message in flight at a time.
                        _channel.BasicAck(args.DeliveryTag, false);
                    }
                    catch (Exception processingException)
                    {
                        LogException(processingException);
                        // If the reply or ack fails, the message is rejected without requeue, so
                        // it is dropped rather than redelivered.
                        _channel.BasicNack(args.DeliveryTag, false, false);
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches failures outside the inner blocks, such as reading ReplyTo from missing
                // properties or a nack that itself throws. Nothing further is sent for that
                // delivery.
                LogException(ex);
            }
        }

        private bool CreateQueueConnection()
        {
            var ok = false;

            // Any earlier connection is disposed first, so a reconnect never leaves two
            // connections open.
            DestroyQueueConnection();

            try
            {
                _factory = new ConnectionFactory();
                // Setting Uri in the RabbitMQ client fills host, port, virtual host and any user
                // info from the URI. Assigning UserName and Password afterwards makes the
                // registration's separate credentials take precedence.
                _factory.Uri = _registration.URI;
                _factory.UserName = _registration.UserName;
                _factory.Password = _registration.Password;

                // CreateConnection throws when the broker cannot be reached, so failures normally
                // land in the catch below rather than in the null branch.
                _connection = _factory.CreateConnection();

                if(_connection != null)
                {
                    ok = true;
                }
                else
                {
                    LogError("Unable to create connection.");
                    LogDebug("\n{0}", _registration.MaskedCredentials());
                    // Closes any channels still open from an earlier start when no connection
                    // could be made.
                    Stop();
                }
            }
            catch (Exception ex)
            {
                ok = false;
                LogException(ex);
                LogDebug("\n{0}", _registration.MaskedCredentials());
                // Clears the factory and any half-made connection, leaving _connection null so
                // that a later Start skips its loop and fails.
                DestroyQueueConnection();
            }

            return ok;
        }

        private bool DestroyQueueConnection()
        {
            // _factory is cleared even when no connection existed. Afterwards both fields are
            // null, unless Dispose threw.
            var ok = true;

            try
            {
                if (_connection != null)
                {
                    _connection.Dispose();
                    _connection = null;
                }
                _factory = null;
            }
            catch (Exception ex)
            {
                ok = false;
                LogException(ex);
            }

            return ok;
        }

        /// <summary>
        /// Maps the attempt count to a wait in milliseconds. Attempts 0 to 4 wait 1 s, 5 to 9 wait
        /// 10 s, 10 to 19 wait 1 minute, 20 to 29 wait 30 minutes, and 30 or more wait one day. The
        /// sequence never ends, so callers take only First().
        /// </summary>
        static IEnumerable<int> GetNextExponentiallyBackedOffIncrement(int repetitions)
        {
            // Each value depends only on the argument, so every element of one sequence is the
            // same; the loop only makes the sequence endless. Example: repetitions 7 yields 10000
            // ms.
            while (true)
            {
                if (repetitions >= 30)
                {
                    yield return 86400000; // 1 day        
                } 
                else if (repetitions >= 20)
                {
                    yield return 1800000; // 30 minutes        
                }
                else if (repetitions >= 10)
                {
                    yield return 60000; // 1 minute               
                }
                else if (repetitions >= 5)
                {
                    yield return 10000; // 10 seconds                    
                }                
                else
                {
                    yield return 1000; // 1 second
                }
            }
        }

        private int HandleMessageSendEvent(MessageSendEvent posEvent)
        {
            // Returns 1 on success and 0 on any failure. Errors are also recorded on the event,
            // except when the event itself is null.
            var response = 1;

            try
            {
                LogDebug("Handle Message Send Event.");

                if (posEvent != null)
                {
                    if (string.IsNullOrEmpty(posEvent.Message) == false)
                    {
                        // TestMode takes the whole send path off the broker, so neither
                        // _rpcChannel nor _registration is used there.
                        if (EventManager.TestMode == false)
                        {
                            // Each send gets its own correlation id and handler on the shared RPC
                            // consumer, so concurrent sends each pick out only their own reply.
                            var responseQueue = new BlockingCollection<string>();
                            // A fresh GUID per send. The collection below only ever receives
                            // replies carrying this exact id, and TryTake takes the first of them.
                            var correlationId = Guid.NewGuid().ToString();

                            EventHandler<BasicDeliverEventArgs> rpcreceived = null;

                            // The handler runs on the RPC consumer's delivery thread, not on the
                            // sending thread; the blocking collection hands the reply across
                            // between them.
                            rpcreceived = (model, ea) => {
                                if (ea.BasicProperties.CorrelationId == correlationId)
                                {
                                    responseQueue.Add(Encoding.UTF8.GetString(ea.Body.ToArray()));
                                }
                            };

                            _rpcConsumer.Received += rpcreceived;

                            try
                            {
                                var props = _rpcChannel.CreateBasicProperties();
                                // Persistent asks the broker to keep the request on disk, which
                                // takes effect because Start declares the upstream queue durable.
                                props.Persistent = true;
                                props.CorrelationId = correlationId;
                                props.ReplyTo = ReplyToQueue;
                                // Product, versions and location id come from the event, while
                                // clientVersion is this host's EventManager version.
                                props.Headers = new Dictionary<string, object>
                                {
                                    {"product", posEvent.Product},
                                    {"productVersion", posEvent.ProductVersion},
                                    {"clientVersion", EventManager.Version},
                                    {"locationId", posEvent.Id},
                                    {"pluginVersion", posEvent.PluginVersion},
                                };

                                var body = Encoding.UTF8.GetBytes(posEvent.Message);

                                LogDebug("Sending {0}", posEvent.Message);
                                // Published through the default exchange with the upstream queue's
                                // name as routing key, so the message lands directly in that
                                // queue.
                                _rpcChannel.BasicPublish("", _registration.UpstreamQueue, props, body);
                                LogDebug("Sent.  Waiting for reply.");

                                // Blocks the calling thread for up to UpstreamReplyToWaitSeconds.
                                // A reply that arrives after the timeout is ignored once the
                                // handler is removed below.
                                if (responseQueue.TryTake(out var replyMessage, EventManager.UpstreamReplyToWaitSeconds * 1000))
                                {
                                    LogDebug("Received reply {0}.", replyMessage);
                                    // The reply text is handed back on the event for the sender of
                                    // MessageSend to read.
                                    posEvent.Response = replyMessage;
                                }
                                else
                                {
                                    // Example: with UpstreamReplyToWaitSeconds at 30 the wait
                                    // lasts 30000 ms, after which the event carries this error and
                                    // the method returns 0.
                                    response = 0;
                                    LogError("Failed to get response from host in [{0}] seconds.", EventManager.UpstreamReplyToWaitSeconds);
                                    posEvent.SetError("Failed to get response from host in [{0}] seconds.", EventManager.UpstreamReplyToWaitSeconds);
                                }
                            }
                            finally
                            {
                                // The handler is detached even on timeout or a failed publish, or
                                // every send would leave a closure on the consumer.
                                _rpcConsumer.Received -= rpcreceived;
                            }
                        }
                        else
                        {
                            // Test mode echoes each item back without the broker. For status
                            // change requests it also feeds a successful response into the app on
                            // a pool thread.
                            response = HandleMessageSendEventTestMode(posEvent);
                        }
                    }
                    else
                    {
                        response = 0;
                        LogError("Message Send Event is empty.");
                        posEvent.SetError("Message Send Event is empty.");
                    }
                }
                else
                {
                    response = 0;
                    LogError("Message Send Event is null.");
                }
            }
            catch (Exception ex)
            {
                response = 0;
                LogException(ex);
                // Any exception, including a failed publish, is logged and copied onto the event
                // as its error.
                posEvent?.SetError(ex.Message);
            }

            return response;
        }

        private int HandleMessageSendEventTestMode(MessageSendEvent posEvent)
        {
            var response = 1;

            QueueTransactionResponse responseTransaction = null;
            QueueTransaction transaction = null;

            LogDebug("TESTMODE: Sending {0}", posEvent.Message);
            LogDebug("TESTMODE: Sent.  Waiting for reply.");

            // The message must parse as a QueueTransaction; a null result ends in the error branch
            // at the bottom.
            transaction = JsonObject.FromJson<QueueTransaction>(posEvent.Message);

            if (transaction != null)
            {
                if (transaction.Items != null && transaction.Items.Count > 0)
                {
                    // The simulated reply has status ok and one item per request item, each built
                    // from that request item.
                    responseTransaction = new QueueTransactionResponse();
                    responseTransaction.Status = "ok";

                    foreach (var tempItem in transaction.Items)
                    {
                        // Only orderStatusChangeRequest items trigger a simulated upstream
                        // response; items with other resources are just echoed.
                        if (tempItem.Resource.Equals("orderStatusChangeRequest"))
                        {
                            // Params is turned back into text and parsed as an
                            // OrderStatusChangeRequest. Its AppKey, AppRef and Id are copied into
                            // a response marked successful.
                            var statusChangeRequest = JsonObject.FromJson<OrderStatusChangeRequest>(tempItem.Params.ToString());
                            if (statusChangeRequest != null)
                            {
                                var statusChangeResponse = new OrderStatusChangeResponse
                                {
                                    AppKey = statusChangeRequest.AppKey,
                                    AppRef = statusChangeRequest.AppRef,
                                    RequestId = statusChangeRequest.Id,
                                    Success = true,
                                };

                                // Wrapped as an upsert transaction so that it arrives through the
                                // same event type as a real downstream message.
                                var responseTransaction2 = new QueueTransaction("upsert", statusChangeResponse);

                                // Sent asynchronously so the reply to this send is set before the
                                // simulated upstream message is handled.
                                ThreadPool.QueueUserWorkItem(SendTestModeResponse, responseTransaction2);
                            }
                        }

                        responseTransaction.AddItem(new QueueTransactionResponseItem(tempItem));
                    }

                    LogDebug("TESTMODE: Received reply {0}.", responseTransaction.ToJson(false, false));
                    // ToJson is called with the same arguments as for the log line above, so the
                    // logged text matches the stored Response.
                    posEvent.Response = responseTransaction.ToJson(false, false);
                }
                else
                {
                    response = 0;
                    posEvent.SetError("TESTMODE:  no items to process");
                    LogError("TESTMODE:  no items to process");
                }
            }
            else
            {
                response = 0;
                posEvent.SetError("TESTMODE:  transaction is null");
                LogError("TESTMODE:  transaction is null");
            }

            return response;
        }

        private int HandleStartAppEvent(StartAppEvent posEvent)
        {
            var ok = 1;

            LogDebug("Handle Start App Event.");
            // Blocks until registration succeeds, so _registration is filled before
            // CreateQueueConnection reads it.
            RegistrationWithBackoff();

            // If this fails, _connection stays null, so a following Start skips its loop and fails
            // as well.
            if(CreateQueueConnection() == false)
            {
                ok = 0;
                posEvent?.SetError("Unable to create queue connection.");
            }

            return ok;
        }

        /// <summary>
        /// Retries until registration succeeds, with no upper limit. Start and restart can
        /// therefore block for as long as the bootstrap service keeps failing.
        /// </summary>
        void RegistrationWithBackoff()
        {
            var ok = false;

            // i counts failures from 0. The first five retries wait 1 s each, the sixth waits 10
            // s, and from the 31st failure on every wait is one day.
            for (int i = 0; !ok; i++)
            {
                ok = Register();
                if (!ok)
                {
                    // First() takes a single value from the endless sequence; for example, i = 12
                    // gives 60000 ms.
                    var increment = GetNextExponentiallyBackedOffIncrement(i).First();
                    Sleep(increment);
                }
            }
        }

        private int HandleStartAppFinishedEvent(StartAppFinishedEvent posEvent)
        {
            LogDebug("Handle Start App Finished Event.");

            // Start uses the connection made during StartApp. It keeps retrying while another
            // consumer holds the downstream queue, so this call can wait until the queue is free
            // or the agent is cancelled.
            if (Start() == false)
            {
                posEvent?.SetError("Unable to start consuming queues.");
                return 0;
            }

            // A failed status check setup is reported on the event but still returns 1, since
            // consuming has already started.
            if (StartStatusCheckThread() == false)
            {
                posEvent.SetError("Unable to start status check thread.");
            }

            return 1;

        }

        private int HandleStopAppEvent(StopAppEvent posEvent)
        {
            var ok = 1;

            LogDebug("Handle Stop App Event.");

            // Consuming stops before the connection is disposed, so channels close ahead of their
            // connection. When Stop fails, the connection and the timer are left as they are.
            if (Stop())
            {
                if (DestroyQueueConnection() == false)
                {
                    ok = 0;
                    posEvent?.SetError("Unable to destroy queue connection.");
                }

                if (StopStatusCheckThread() == false)
                {
                    ok = 0;
                    posEvent?.SetError("Unable to stop status check thread.");
                }
            }
            else
            {
                ok = 0;
                posEvent?.SetError("Unable to stop consuming queues.");
            }

            return ok;
        }

        /// <summary>
        /// Timeouts are in seconds. Returns the response body, or an empty string when there is
        /// nothing to send, on a timeout or on any error, because every failure here is only
        /// logged.
        /// </summary>
        private string PostToWeb(string postData, string address, int sendTimeout, int readTimeout)
        {
            HttpClient client = null;
            Task<string> readTask = null;
            HttpRequestMessage message = null;
            Task<HttpResponseMessage> sendTask = null;
            HttpResponseMessage response = null;
            var responseMessage = "";

            try
            {
                if (string.IsNullOrEmpty(postData) == false)
                {
                    message = new HttpRequestMessage(HttpMethod.Post, new System.Uri(address));
                    message.Content = new StringContent(postData, Encoding.UTF8, "application/json");

                    client = new HttpClient();
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    sendTask = client.SendAsync(message);
                    // The timeouts are in seconds. The wait only stops waiting; it does not cancel
                    // the send or read tasks.
                    if(sendTask.Wait(sendTimeout * 1000))
                    {
                        // The HTTP status code is not checked, so an error response's body is
                        // returned just like a success body.
                        response = sendTask.Result;

                        if (response != null)
                        {
                            readTask = response.Content.ReadAsStringAsync();
                            // This wait starts only after the send wait has succeeded, so the
                            // total time can reach the sum of both timeouts.
                            if (readTask.Wait(readTimeout * 1000))
                            {
                                responseMessage = readTask.Result;
                            }
                            else
                            {
                                LogError("TIMEOUT.");
                            }
                        }
                        else
                        {
                            LogError("Response Message is null.");
                        }
                    }
                    else
                    {
                        LogError("TIMEOUT.");
                    }
                }
                else
                {
                    LogError("No data to send to host.");
                }
            }
            catch (TaskCanceledException taskx)
            {
                if (taskx.CancellationToken.IsCancellationRequested == false)
                {
                    LogError("Timed out when communicating with the host.");
                }
                else
                {
                    LogError("Cancelled when communicating with the host.");
                }
            }
            catch (Exception ex)
            {
                LogException(ex);
                // Wait and Result wrap task failures in AggregateException, so a cancelled send
                // normally arrives here with the TaskCanceledException as its InnerException.
                if(ex.InnerException != null)
                {
                    if (ex.InnerException is TaskCanceledException taskx)
                    {
                        if (taskx.CancellationToken.IsCancellationRequested == false)
                        {
                            LogError("Timed out when communicating with the host.");
                        }
                        else
                        {
                            LogError("Cancelled when communicating with the host.");
                        }
                    }
                    else
                    {
                        LogError("Failed to communicate with Host.  Please see local logs.");
                    }
                }
                else
                {
                    LogError("Failed to communicate with Host.  Please see local logs.");
                }
            }
            finally
            {
                // The client is created for each call and disposed here whatever the outcome.
                client?.Dispose();
            }

            return responseMessage;
        }

        private bool Register()
        {
            string url = "";
            var response = "";
            var ok = true;

            try
            {
                // Product, secret, store id and versions all come from the brand manager, so
                // Register depends on InitializePlugin having found it.
                var registrationObject = new RegistrationObject
                {
                    Product = _brand.Product,
                    Secret = _brand.Secret,
                    StoreId = _brand.StoreId,
                    ClientVersion = EventManager.Version,
                    ProductVersion = _brand.ProductVersion,
                    PluginVersion = _brand.PluginVersion,
                };

                LogInfo("Register:");
                LogInfo("\n{0}", registrationObject.ToSecureString());

                // UseStaging picks between two built-in registration addresses before the
                // configuration override is applied.
                if (EventManager.UseStaging)
                {
                    url = "https://bootstrap.staging.registration.example/api/v1/registration";
                }
                else
                {
                    url = "https://bootstrap.registration.example/api/v1/registration";
                }
                // An address set in the config's appSettings replaces the fixed one above.
                url = ConfigurationManager.AppSettings["RegistrationUrl"] ?? url;

                // 5 s to send and 5 s to read. On timeout or error the result is empty, which
                // counts as a failed registration.
                response = PostToWeb(JsonConvert.SerializeObject(registrationObject), url, 5, 5);

                if (string.IsNullOrEmpty(response) == false)
                {
                    // _registration is replaced even on an error result, and the queue names and
                    // credentials used later come from it.
                    _registration = JsonConvert.DeserializeObject<RegistrationObjectResponse>(response);
                    // A body that deserializes to null counts as an invalid registration, and
                    // Register returns false.
                    if (_registration != null)
                    {
                        if (_registration.IsError == false)
                        {
                            LogInfo("Register Result:");
                            LogInfo("\n{0}", _registration.ToSecureString());
                            LogDebug("\n{0}", _registration.MaskedCredentials());
                        }
                        else
                        {
                            ok = false;
                            // After an error result Register returns false, so
                            // RegistrationWithBackoff tries again after its wait.
                            LogError("Result from host is an error [{0}]:[{1}]:[{2}].", _registration.Error.Code, _registration.Error.Name, _registration.Error.Details);
                        }
                    }
                    else
                    {
                        ok = false;
                        LogError("Result from host does not contain a valid registration.");
                    }
                }
                else
                {
                    ok = false;
                    LogError("Result from post to web is empty.");
                }
            }
            catch (Exception ex)
            {
                ok = false;
                LogException(ex);
            }

            return ok;
        }

        private void SendTestModeResponse(object state)
        {
            // The work item state is expected to be a QueueTransaction; anything else is ignored.
            if (state is QueueTransaction tx)
            {
                LogDebug("TESTMODE: Received\n{0}", tx.ToJson(true, true));
                // Raised as a MessageRecievedEvent, the same event ConsumerReceived raises for
                // real deliveries, so test mode runs the same handlers.
                EventManager.SendEvent(new MessageRecievedEvent(tx.ToJson(false, false)));
            }
        }

        private bool Start()
        {
            var ok = false;
            ConsumerInfo consumerInfo = null;
            QueueDeclareOk queueSize = null;
            var errorMessage = "";

            // Clears any consumer and channels from an earlier start first, so repeated starts do
            // not stack consumers.
            Stop();

            try
            {
                // The file name is relative, so it resolves against the process's current
                // directory. The constructor already reads any tag left by an earlier run.
                consumerInfo = new ConsumerInfo("consumerInfo.dat");

                // Loops until the downstream queue has no consumer. Without a connection, or once
                // the agent is cancelled, the loop ends and Start fails.
                while ((_connection != null) && !EventManager.Cancel.IsCancellationRequested)
                {
                    try
                    {
                        // Each pass opens a fresh channel, and the failure paths call Stop, which
                        // disposes it before the next pass.
                        _channel = _connection.CreateModel();

                        if(_channel != null)
                        {
                            // Declares the downstream queue as durable, not exclusive and not
                            // auto-deleted, creating it if missing. The reply reports how many
                            // consumers it already has. If the queue exists with other settings,
                            // the broker closes the channel with an error that lands in the catch
                            // below.
                            queueSize = _channel.QueueDeclare(_registration.DownstreamQueue, true, false, false);

                            if(queueSize.ConsumerCount <= 0)
                            {
                                // Leaving the loop here keeps _channel open for the consumer set
                                // up below.
                                break;
                            }
                            else
                            {
                                LogError("A consumer is already listening to this queue [{0}].", _registration.DownstreamQueue);

                                // Cancels only the tag this plugin stored. A consumer on another
                                // channel or connection may keep the queue busy, and cancel errors
                                // are ignored.
                                if (consumerInfo.HasConsumerTag)
                                {
                                    LogError("Cancel the consumer [{0}].", consumerInfo.ConsumerTag);
                                    try
                                    {
                                        _channel.BasicCancel(consumerInfo.ConsumerTag);
                                    }
                                    catch (Exception)
                                    { }
                                }

                                Stop();

                                // Waits 5 seconds before declaring again, so that a cancelled or
                                // departing consumer has time to go.
                                Sleep(5000);
                            }
                        }
                        else
                        {
                            LogError("Unable to create channel.");
                            Stop();
                            Sleep(5000);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Exceptions such as a failed declare are logged and retried after the
                        // same 5 second wait.
                        LogException(ex);
                        Stop();
                        Sleep(5000);
                    }
                }

                // True only after the break above. A cancelled agent or a lost connection leaves
                // queueSize null or still showing consumers, and Start returns false.
                if ((queueSize != null) && (queueSize.ConsumerCount <= 0))
                {
                    // Prefetch of 1 limits the broker to one unacked downstream delivery at a
                    // time.
                    _channel.BasicQos(0, 1, false);

                    _consumer = new EventingBasicConsumer(_channel);
                    _consumer.Received += ConsumerReceived;

                    // autoAck is false, so each delivery waits for the explicit ack in
                    // ConsumerReceived. The returned tag is stored so the next start can cancel
                    // this consumer if it is left behind.
                    consumerInfo.ConsumerTag = _channel.BasicConsume(_registration.DownstreamQueue, false, _consumer);

                    if(consumerInfo.Write(out errorMessage) == false)
                    {
                        // A failed write only loses the leftover-consumer cleanup for the next
                        // run; consuming still goes ahead.
                        LogError("Unable to write consumerInfo [{0}].", errorMessage);
                    }

                    // A separate channel keeps upstream sends and their replies apart from the
                    // downstream consumer's deliveries and acks.
                    _rpcChannel = _connection.CreateModel();

                    _rpcConsumer = new EventingBasicConsumer(_rpcChannel);
                    // Direct reply-to requires auto-ack and must be consumed before publishing
                    // with ReplyTo set. This is why it happens here, before any send.
                    _rpcChannel.BasicConsume(_rpcConsumer, ReplyToQueue, true);
                    // Declared with the same durable, non-exclusive settings, so the queue exists
                    // before HandleMessageSendEvent publishes to it.
                    _rpcChannel.QueueDeclare(_registration.UpstreamQueue, true, false, false);

                    ok = true;

                    LogInfo("Start Consuming [{0}].", _registration.DownstreamQueue);
                }
            }
            catch (Exception ex)
            {
                ok = false;
                LogException(ex);
                Stop();
            }

            return ok;
        }

        private bool Stop()
        {
            try
            {
                if (_consumer != null)
                {
                    // The handler is detached before the channel closes, so a delivery arriving
                    // during shutdown is no longer processed.
                    _consumer.Received -= ConsumerReceived;
                    _consumer = null;
                }

                if (_channel != null)
                {
                    // Disposing the channel closes it. The broker then drops this channel's
                    // consumer and requeues any delivery that was not acked.
                    _channel.Dispose();
                    _channel = null;
                }

                // _rpcChannel is disposed but not cleared, so a later send before Start runs again
                // would use a closed channel.
                _rpcChannel?.Dispose();

                LogInfo("Stop Consuming.");
            }
            catch (Exception ex)
            {
                LogException(ex);
                return false;
            }

            return true;
        }

        private bool StartStatusCheckThread()
        {
            try
            {
                // Any existing timer is disposed first, so a restart never leaves two timers
                // firing.
                StopStatusCheckThread();

                LogInfo("Start status check thread.");

                // StatusCheckMinutes re-reads the configuration on each access. With the default
                // of 10, the first check runs 10 minutes after start.
                if (StatusCheckMinutes > 0)
                {
                    // The first check runs one full interval after start, then repeats at the same
                    // interval.
                    _statusCheckTimer = new Timer(StatusCheckThread, null, new TimeSpan(0, StatusCheckMinutes, 0), new TimeSpan(0, StatusCheckMinutes, 0));
                }
            }
            catch (Exception ex)
            {
                LogException(ex);
                return false;
            }

            return true;
        }

        private bool StopStatusCheckThread()
        {
            // With no timer armed this counts as success, so stopping twice returns true.
            if (_statusCheckTimer == null)
            {
                return true;
            }

            LogInfo("Stop database maintenance thread.");

            try
            {
                // Timer.Dispose without a wait handle returns at once, and a callback that is
                // already running still finishes.
                _statusCheckTimer.Dispose();
            }
            catch (Exception ex)
            {
                LogException(ex);
                return false;
            }
            finally
            {
                // Cleared even if Dispose threw, so a later start creates a new timer.
                _statusCheckTimer = null;
            }

            return true;
        }

        private void StatusCheckThread(object state)
        {
            // The 1 ms wait skips this tick when a check is still running, so slow checks never
            // overlap or pile up.
            if (_statusCheckMutex.WaitOne(1))
            {
                LogDebug("Running Status Check");

                // Each tick builds a new transaction with fresh ids, holding one status-check item
                // on the system resource.
                var transaction = new QueueTransaction
                {
                    Id = Guid.NewGuid().ToString(),
                    Items = new List<QueueTransactionItem>
                    {
                        new QueueTransactionItem
                        {
                            Id = Guid.NewGuid().ToString(),
                            Action = "status-check",
                            Resource = "system"
                        }
                    }
                };
                // The check goes out as a TransactionSendEvent through EventManager rather than
                // directly on a channel, and its Response is read as soon as SendEvent returns.
                var evt = new TransactionSendEvent(transaction.Id, _brand.Product, _brand.ProductVersion, transaction, _brand.PluginVersion);

                try
                {
                    // A send failure, a missing response or any status other than "ok" triggers a
                    // full re-register and reconnect.
                    if (EventManager.SendEvent(evt) == false || evt.Response == null || evt.Response.Status != "ok")
                    {
                        LogError("Status Check FAILED.  Restarting...");
                        RestartConnection();
                    }
                    else
                    {
                        LogDebug("Status Check OK.");
                    }
                }
                catch (Exception ex)
                {
                    LogException(ex);
                    RestartConnection();
                }
                finally
                {
                    // Released in finally on the thread that took it, even after a restart or an
                    // exception.
                    _statusCheckMutex.ReleaseMutex();
                }
            }
            else
            {
                LogDebug("Status check thread already running.");
            }
        }

        /// <summary>
        /// Runs under the status check mutex, so registration backoff here also delays later
        /// checks.
        /// </summary>
        private void RestartConnection()
        {
            try
            {
                LogDebug("Restarting connections...");

                // Stop closes the channels but keeps the connection, and CreateQueueConnection
                // below disposes that connection before opening a new one.
                Stop();

                LogDebug("Re-registering...");

                // Registers again so that any new credentials or queue names from the service take
                // effect for the new connection.
                RegistrationWithBackoff();

                LogDebug("Creating queue connection...");

                if (CreateQueueConnection() == false)
                {
                    LogError("Unable to create queue connection.");
                    return;
                }

                // Start's result is not checked here. The timer stays armed, so the next tick
                // checks the link again.
                Start();
            }
            catch(Exception ex)
            {
                LogException(ex);
            }
        }
    }
}
