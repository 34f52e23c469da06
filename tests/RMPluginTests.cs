using System;
using System.IO;
using System.Linq;
using System.Threading;
using Alrizo.Biz;
using Alrizo.Biz.Events;
using Alrizo.Plugin;
using Apollo;
using log4net.Appender;
using Xunit;

namespace Alrizo.Tests
{
    /// <summary>
    /// The RM brand plug-in (out/Plugins) loaded by BrandManager over the stand-in POS folder. The
    /// agent runs as AlrizoAgent.exe in a domain of its own with its own config file (mono-service
    /// does the same), and the plug-in reads RMPath from that config and watches the entry
    /// executable's config; so the test makes such a domain, enters it by running PosData.exe
    /// (which writes the POS folder) and joins the plug-ins there.
    /// </summary>
    public class RMPluginTests
    {
        [Fact]
        public void LoadBrandInitializeFirstLHSyncCheckAndCleanupOverThePOSFolder()
        {
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            string pos = Path.Combine(Path.GetTempPath(), "alrizo-rm-" + Guid.NewGuid().ToString("N"));
            string config = pos + ".config";
            File.WriteAllText(config, "<configuration><appSettings>"
                + "<add key=\"RMPath\" value=\"" + pos + "\" /><add key=\"Name\" value=\"RM Test Grill\" />"
                + "</appSettings></configuration>");
            AppDomain agent = AppDomain.CreateDomain("agent", null, new AppDomainSetup { ApplicationBase = bin, ConfigurationFile = config });
            try
            {
                Assert.Equal(0, agent.ExecuteAssembly(Path.Combine(bin, "PosData.exe"), new[] { pos }));
                agent.SetData("PluginDirectory", Path.GetFullPath(Path.Combine(bin, "..", "..", "out", "Plugins")));
                agent.DoCallBack(RunAgent);
                string failure = (string)agent.GetData("Failure");
                Assert.True(failure == null, failure);
            }
            finally
            {
                // Not unloaded: see AgentDomain.Dispose.
                File.Delete(config);
                Directory.Delete(pos, true);
            }
        }

        // Runs in the agent domain; xunit's exceptions do not cross domains, so a failure comes
        // back as text.
        static void RunAgent()
        {
            try
            {
                Agent();
            }
            catch (Exception e)
            {
                AppDomain.CurrentDomain.SetData("Failure", e.ToString());
            }
        }

        static void Agent()
        {
            string pos = System.Configuration.ConfigurationManager.AppSettings["RMPath"];
            var log = new MemoryAppender();
            log4net.Config.BasicConfigurator.Configure(log);

            // A request of no known sync type waiting in LHSYNC: the first check must take it up
            // and close it without running any sync.
            var lhsync = new ApolloTable { DatabaseName = pos + "/", TableName = "LHSYNC.DBF" };
            Assert.NotEqual(0, lhsync.Open());
            lhsync.Append();
            lhsync.PutInteger("SYNC_ID", 2);
            lhsync.PutInteger("SYNC_TYPE", 0);
            lhsync.Commit();
            lhsync.Close();

            var cancel = new CancellationTokenSource();
            var events = new EventManager(1, cancel.Token, pos, "", 1, 1, 7, (string)AppDomain.CurrentDomain.GetData("PluginDirectory"), "", true, 5, false, "1.0");
            events.AddPlugin(new LogManager());
            events.AddPlugin(new BrandManager());
            Assert.True(events.Initialize());

            Assert.True(events.SendEvent(new LoadBrandEvent()));
            string logged = string.Join("\n", log.GetEvents().Select(e => e.RenderedMessage));
            Assert.Contains("Brand Plugin loaded [RM Test Grill]", logged);
            // The POS version is rmpos.exe's file version (PosData.exe's).
            Assert.Contains("POS Version RMPOS 7.2.0.0", logged);

            Assert.True(events.SendEvent(new StartAppFinishedEvent()));
            string rmLog = Path.Combine(pos, "RMPlugin.log");
            Assert.Contains("POSLink.exe version = 7.2.0.0", File.ReadAllText(rmLog));

            // The first check runs 5 s after Initialize.
            int res = 0;
            for (int i = 0; i < 150 && res != 2; i++)
            {
                Thread.Sleep(100);
                lhsync.Open();
                lhsync.GoBottom();
                res = lhsync.GetInteger("SYNC_RES");
                lhsync.Close();
            }
            lhsync.Open();
            lhsync.GoBottom();
            Assert.Equal(2, lhsync.RecNo);
            Assert.Equal(2, lhsync.GetInteger("SYNC_RES"));          // SyncRes.Complete
            Assert.Equal(3, lhsync.GetInteger("SYNC_SUCC"));         // SyncSuccess.Failed
            Assert.Equal("Unkown request type", lhsync.GetTrimString("SYNC_NOTE"));
            Assert.NotEqual("", lhsync.GetTrimString("END_TIME"));
            lhsync.Go(1);
            Assert.Equal("Done", lhsync.GetTrimString("SYNC_NOTE"));    // processed before: left alone
            lhsync.Close();

            Assert.True(events.SendEvent(new StopAppEvent()));
            Assert.Contains("Closing Alrizo Agent - cleanup!", File.ReadAllText(rmLog));
            cancel.Cancel();
        }
    }
}
