/*
 * Base for send events that carry a product version and a plugin version alongside the POSEvent
 * error and result state. The constructor rejects null, empty or whitespace-only values for either
 * with an ArgumentException, checking the product version first.
 */
using System;

using Alrizo.Core.Interfaces;

namespace Alrizo.Plugin
{
    public abstract class POSSendEvent : POSEvent, IPOSSendEvent
    {
        public string ProductVersion { get; private set; }
        public string PluginVersion { get; private set; }

        protected POSSendEvent(string productVersion, string pluginVersion)
        {
            if( String.IsNullOrWhiteSpace(productVersion) )
            {
                throw new ArgumentException("ProductVersion must have a value");
            }

            if (String.IsNullOrWhiteSpace(pluginVersion))
            {
                throw new ArgumentException("PluginVersion must have a value.");
            }

            ProductVersion = productVersion;
            PluginVersion = pluginVersion;
        }
    }
}
