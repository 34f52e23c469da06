using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Security;
using System.Threading;
using Alrizo.Biz;
using Alrizo.Biz.Events;
using Alrizo.Core.Interfaces;
using Alrizo.Plugin;
using log4net.Appender;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Alrizo.Tests
{
    /// <summary>
    /// A domain of its own, set up as mono-service sets up the agent: the test folder as its base
    /// (it holds AlrizoAgent.exe and every plug-in), entered by running a copy of PosData.exe (which
    /// writes a fresh stand-in POS folder) whose config file holds the agent's settings and RMPath,
    /// as the entry executable's config holds them for the agent and its RM plug-in. Code runs in
    /// it through Run; xunit's exceptions do not cross domains, so a failure comes back as text.
    /// </summary>
    public sealed class AgentDomain : IDisposable
    {
        public static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
        public static readonly string Plugins = Path.GetFullPath(Path.Combine(Bin, "..", "..", "out", "Plugins"));

        public readonly string Pos = Path.Combine(Path.GetTempPath(), "alrizo-pos-" + Guid.NewGuid().ToString("N"));
        const string System = "System, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089";
        readonly string _entry, _config;
        readonly AppDomain _domain;

        /// <param name="settings">appSettings as key, value pairs, added to RMPath, Name and Secret.</param>
        public AgentDomain(params string[] settings)
        {
            var all = new List<string> { "RMPath", Pos + "/", "Name", "RM Test Grill", "Secret", "s3cret" };
            all.AddRange(settings);
            var adds = string.Concat(Enumerable.Range(0, all.Count / 2).Select(i =>
                "<add key=\"" + all[2 * i] + "\" value=\"" + SecurityElement.Escape(all[2 * i + 1]) + "\" />"));
            // The agent's own settings, with its folders and database in the POS folder.
            var agent = string.Concat(new[] { "PluginDirectory", Plugins, "DataSource", Pos + "/agent.db", "CSSDirectory", Pos + "/css" }
                .Select((v, i) => i % 2 == 0 ? "<setting name=\"" + v + "\" serializeAs=\"String\"><value>" : v + "</value></setting>"));
            _entry = Pos + ".exe";
            _config = _entry + ".config";
            File.Copy(Path.Combine(Bin, "PosData.exe"), _entry);
            File.WriteAllText(_config, "<configuration><configSections><sectionGroup name=\"applicationSettings\" "
                + "type=\"System.Configuration.ApplicationSettingsGroup, " + System + "\"><section name=\"AlrizoAgent.Properties.Settings\" "
                + "type=\"System.Configuration.ClientSettingsSection, " + System + "\" /></sectionGroup></configSections>"
                + "<applicationSettings><AlrizoAgent.Properties.Settings>" + agent + "</AlrizoAgent.Properties.Settings></applicationSettings>"
                + "<appSettings>" + adds + "</appSettings></configuration>");
            _domain = AppDomain.CreateDomain("agent", null, new AppDomainSetup { ApplicationBase = Bin, ConfigurationFile = _config });
            Assert.Equal(0, _domain.ExecuteAssembly(_entry, new[] { Pos }));
        }

        public void Run(CrossAppDomainDelegate body)
        {
            _domain.SetData("Body", body);
            _domain.SetData("Failure", null);
            _domain.DoCallBack(RunBody);
            var failure = (string)_domain.GetData("Failure");
            Assert.True(failure == null, failure);
        }

        static void RunBody()
        {
            try
            {
                ((CrossAppDomainDelegate)AppDomain.CurrentDomain.GetData("Body"))();
            }
            catch (Exception e)
            {
                AppDomain.CurrentDomain.SetData("Failure", e.ToString());
            }
        }

        public void Dispose()
        {
            Run(() => Stop());
            // Not unloaded: under Mono an agent domain whose DBManager starts EF Core after another
            // such domain was unloaded crashes the test process (in DBManager's StartApp migration).
            File.Delete(_config);
            File.Delete(_entry);
            Directory.Delete(Pos, true);
        }

        // ---- inside the domain ----

        public static string PosFolder => ConfigurationManager.AppSettings["RMPath"];

        static MemoryAppender _log;
        static CancellationTokenSource _cancel;

        /// <summary>The agent's log so far.</summary>
        public static string Log => string.Join("\n", _log.GetEvents().Select(e => e.RenderedMessage));

        /// <summary>
        /// The agent's chain without the queue: log, brand (RM from out/Plugins), database and
        /// message plug-ins, joined and started as AgentService does.
        /// </summary>
        public static EventManager Agent(params IPOSPlugin[] extra)
        {
            _log = new MemoryAppender();
            log4net.Config.BasicConfigurator.Configure(_log);
            _cancel = new CancellationTokenSource();
            var events = new EventManager(5, _cancel.Token, PosFolder + "css", PosFolder + "agent.db", 3600, 3600, 30, Plugins, "", false, 5, false, "1.0");
            foreach (var plugin in new IPOSPlugin[] { new LogManager(), new BrandManager(), new DBManager(), new MessageManager() }.Concat(extra))
            {
                Assert.True(events.AddPlugin(plugin));
            }
            Assert.True(events.Initialize());
            Assert.True(events.SendEvent(new LoadBrandEvent()));
            Assert.True(events.SendEvent(new StartAppEvent()));
            Assert.True(events.SendEvent(new StartAppFinishedEvent()));
            AppDomain.CurrentDomain.SetData("Events", events);
            return events;
        }

        public static EventManager Events => (EventManager)AppDomain.CurrentDomain.GetData("Events");

        /// <summary>A downstream message through the agent's chain; its reply.</summary>
        public static JObject Ask(string message)
        {
            var received = new MessageRecievedEvent(message);
            Events.SendEvent(received);
            return JObject.Parse(received.Response);
        }

        /// <summary>
        /// Stands where the queue plug-in stands (type Queue): keeps each upstream message and
        /// answers it as the platform does, "ok" item by item.
        /// </summary>
        public class Upstream : POSPlugin
        {
            public static readonly List<JObject> Sent = new List<JObject>();

            public override string Name => "Upstream";
            public override int Type => POSPluginType.Queue;
            protected override bool CleanupPlugin() => true;
            protected override bool InitializePlugin() => EventManager.RegisterEvent(POSEventType.MessageSend, this);

            protected override int HandleEventPlugin(IPOSEvent posEvent)
            {
                var message = JObject.Parse(((MessageSendEvent)posEvent).Message);
                lock (Sent) Sent.Add(message);
                var items = message["request"].Select(item => new JObject { ["action"] = item["action"], ["resource"] = item["resource"], ["params"] = item["params"], ["status"] = "ok" });
                ((MessageSendEvent)posEvent).Response = new JObject { ["id"] = message["id"], ["status"] = "ok", ["response"] = new JArray(items) }.ToString();
                return POSEventResult.Ok;
            }
        }

        static void Stop()
        {
            if (Events != null)
            {
                Events.SendEvent(new StopAppEvent());
                _cancel.Cancel();
                Events.Cleanup();
                AppDomain.CurrentDomain.SetData("Events", null);
            }
        }
    }
}
