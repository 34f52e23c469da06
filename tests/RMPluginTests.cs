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
    /// The RM brand plug-in (out/Plugins) loaded by BrandManager over the stand-in POS folder, in
    /// the agent's own domain and config (AgentDomain).
    /// </summary>
    public class RMPluginTests
    {
        [Fact]
        public void LoadBrandInitializeFirstLHSyncCheckAndCleanupOverThePOSFolder()
        {
            using (var agent = new AgentDomain())
            {
                agent.Run(Agent);
            }
        }

        static void Agent()
        {
            string pos = AgentDomain.PosFolder;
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
            var events = new EventManager(1, cancel.Token, pos, "", 1, 1, 7, AgentDomain.Plugins, "", true, 5, false, "1.0");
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
