/*
 * Tests the event manager's routing with RecordingPlugin, a plug-in that records each event type
 * it receives. The three tests check that events reach only registered plug-ins, that a failing
 * handler ends the chain, and that duplicate or unknown registrations are refused. NewManager adds
 * a LogManager ahead of the test plug-ins and then calls Initialize. The tests expect each
 * RecordingPlugin's registrations to be in place after Initialize, and they check the Received
 * lists and SendEvent's results.
 */
using System.Collections.Generic;
using System.Threading;
using Alrizo.Biz;
using Alrizo.Biz.Events;
using Alrizo.Core.Interfaces;
using Alrizo.Plugin;
using Xunit;

namespace Alrizo.Tests
{
    public class EventManagerTests
    {
        /// <summary>
        /// Records the events it gets and answers with a fixed result.
        /// </summary>
        class RecordingPlugin : POSPlugin
        {
            /// <summary>
            /// Two instances with the same type let the duplicate test check that AddPlugin refuses
            /// a second plug-in of one type.
            /// </summary>
            readonly int _type;
            /// <summary>
            /// Empty when the constructor gets only a type, so such a plug-in registers for
            /// nothing.
            /// </summary>
            readonly int[] _events;
            /// <summary>
            /// Arrival order is kept; tests compare this list with exact sequences.
            /// </summary>
            public readonly List<int> Received = new List<int>();
            /// <summary>
            /// Returned for every event; setting it to POSEventResult.Fail makes this plug-in end
            /// the dispatch chain.
            /// </summary>
            public int Answer = POSEventResult.Ok;

            public RecordingPlugin(int type, params int[] events) { _type = type; _events = events; }

            public override string Name => "Recording" + _type;
            public override int Type => _type;

            protected override bool CleanupPlugin() => true;

            protected override int HandleEventPlugin(IPOSEvent posEvent)
            {
                Received.Add(posEvent.Type);
                return Answer;
            }

            protected override bool InitializePlugin()
            {
                foreach (var e in _events)
                {
                    // A refused registration is not checked here; InitializePlugin still reports
                    // success.
                    EventManager.RegisterEvent(e, this);
                }
                return true;
            }
        }

        /// <summary>
        /// The failing-chain test relies on the plug-ins being added in argument order. Each
        /// AddPlugin and Initialize call is asserted, so a setup failure shows up here rather than
        /// as a wrong routing result.
        /// </summary>
        static EventManager NewManager(params IPOSPlugin[] plugins)
        {
            var manager = new EventManager(10, CancellationToken.None, "", "", 1, 1, 1, "", "", false, 1, false, "1.0.0");
            Assert.True(manager.AddPlugin(new LogManager()));
            foreach (var plugin in plugins)
            {
                Assert.True(manager.AddPlugin(plugin));
            }
            Assert.True(manager.Initialize());
            return manager;
        }

        [Fact]
        public void Events_reach_only_the_plugins_registered_for_their_type()
        {
            var queue = new RecordingPlugin(POSPluginType.Queue, POSEventType.StartApp);
            var db = new RecordingPlugin(POSPluginType.DB, POSEventType.StartApp, POSEventType.StopApp);
            var manager = NewManager(queue, db);

            Assert.True(manager.SendEvent(new StartAppEvent()));
            Assert.True(manager.SendEvent(new StopAppEvent()));
            // Nobody listens to LoadBrand: not an error.
            Assert.True(manager.SendEvent(new LoadBrandEvent()));

            Assert.Equal(new[] { POSEventType.StartApp }, queue.Received);
            Assert.Equal(new[] { POSEventType.StartApp, POSEventType.StopApp }, db.Received);
        }

        [Fact]
        public void A_failing_plugin_stops_the_chain_and_its_result_is_kept_in_the_event()
        {
            // Both plug-ins listen to StartApp, and first is added before second.
            var first = new RecordingPlugin(POSPluginType.Queue, POSEventType.StartApp) { Answer = POSEventResult.Fail };
            var second = new RecordingPlugin(POSPluginType.DB, POSEventType.StartApp);
            var manager = NewManager(first, second);
            var posEvent = new StartAppEvent();

            // The failed result reaches both the return value and the event itself, and second
            // never sees the event.
            Assert.False(manager.SendEvent(posEvent));
            Assert.Equal(POSEventResult.Fail, posEvent.Result);
            Assert.Single(first.Received);
            Assert.Empty(second.Received);
        }

        [Fact]
        public void Duplicate_and_unknown_registrations_are_refused()
        {
            var plugin = new RecordingPlugin(POSPluginType.Queue, POSEventType.StartApp);
            var manager = NewManager(plugin);

            // A second plug-in of the Queue type is refused.
            Assert.False(manager.AddPlugin(new RecordingPlugin(POSPluginType.Queue)));
            Assert.False(manager.RegisterEvent(POSEventType.StartApp, plugin));
            // This plug-in was never added to the manager, so its registration is refused.
            Assert.False(manager.RegisterEvent(POSEventType.StopApp, new RecordingPlugin(POSPluginType.DB)));
            Assert.False(manager.RegisterEvent(POSEventType.None, plugin));
            // A plug-in exists for Queue, but it is not a log plug-in, so the typed lookup returns
            // null.
            Assert.Null(manager.GetPlugin<IPOSLogPlugin>(POSPluginType.Queue));
            Assert.NotNull(manager.GetPlugin<IPOSLogPlugin>(POSPluginType.Log));

            // A single delivery shows that the refused duplicate registration did not add a second
            // entry.
            manager.SendEvent(new StartAppEvent());
            Assert.Single(plugin.Received);
        }
    }
}
