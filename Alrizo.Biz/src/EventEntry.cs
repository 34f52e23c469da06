/*
 * Holds one event type together with the plugins subscribed to it, keyed by plugin Type so each
 * Type appears at most once per event.
 */
using System;
using System.Collections.Generic;
using Alrizo.Core.Interfaces;

namespace Alrizo.Biz
{
    public class EventEntry
    {
        #region Public Properties

        public Dictionary<int, IPOSPlugin> Plugins { get; set; }
        public int Type { get; private set; }

        #endregion

        #region Constructors

        public EventEntry(int eventType)
        {
            Plugins = new Dictionary<int, IPOSPlugin>();
            Type = eventType;
        }

        #endregion
    }
}
