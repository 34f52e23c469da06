/*
 * Holds the single IBrandPlugin found in the directory, assigned by the base constructor; check
 * Loaded before using Plugin.
 */
using System.ComponentModel.Composition;
using Alrizo.Brand.Interfaces;

namespace Alrizo.Core
{
    public class BrandPluginController : BasePluginController
    {
        #region Objects
        [Import(typeof(IBrandPlugin))]
        public IBrandPlugin Plugin;
        #endregion Objects

        #region Methods
        public BrandPluginController(string directory, string pattern) : base(directory, pattern)
        {
        }
        #endregion Methods
    }
}
