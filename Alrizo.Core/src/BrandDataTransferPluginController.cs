/*
 * Holds the single IBrandDataTransferPlugin found in the directory; the base constructor fills
 * Plugin, which stays unassigned when Loaded is false.
 */
using System.ComponentModel.Composition;
using Alrizo.Brand.Interfaces;

namespace Alrizo.Core
{
    public class BrandDataTransferPluginController : BasePluginController
    {
        #region Objects
        [Import(typeof(IBrandDataTransferPlugin))]
        public IBrandDataTransferPlugin Plugin;
        #endregion Objects

        #region Methods
        public BrandDataTransferPluginController(string directory, string pattern) : base(directory, pattern)
        {
        }
        #endregion Methods
    }
}
