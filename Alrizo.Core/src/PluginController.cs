/*
 * Collects every IPOSPlugin export in the directory into Plugins during base construction; zero
 * matches give an empty list rather than a failure.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Alrizo.Core.Interfaces;

namespace Alrizo.Core
{
    public class PluginController : BasePluginController
    {
        #region Objects
        [ImportMany(typeof(IPOSPlugin))]
        public List<IPOSPlugin> Plugins;
        #endregion Objects

        #region Methods
        public PluginController(string directory, string pattern) : base(directory, pattern)
        {
        }
        #endregion Methods
    }
}
