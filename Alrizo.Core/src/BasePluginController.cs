/*
 * Loads plugins through MEF. The constructor stores a directory and a file pattern, then calls
 * LoadPlugins. LoadPlugins builds a catalog of the matching assemblies, wraps it in a container
 * and fills the import fields declared on the runtime type, so derived controllers get their
 * plugins with no further calls. Load failures are caught rather than thrown: Loaded stays false
 * and ErrorMessage holds the messages. Dispose releases the container and then its catalog.
 */
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.IO;
using System.Reflection;
using Alrizo.Brand.Interfaces;
using Alrizo.Core.Interfaces;

namespace Alrizo.Core
{
    public class BasePluginController : IDisposable
    {
        #region Objects
        CompositionContainer _container;
        /// <summary>
        /// Makes a second Dispose call do nothing.
        /// </summary>
        bool _disposed = false;
        #endregion Objects

        #region Properties
        public string Directory { get; set; }
        public string ErrorMessage { get; private set; }
        public bool Loaded { get; private set; }
        public string Pattern { get; set; }
        #endregion Properties

        #region Methods
        public BasePluginController(string directory, string pattern)
        {
            Directory = directory;
            ErrorMessage = "";
            Loaded = false;
            Pattern = pattern;
            // Runs during base construction, so any override runs before a derived constructor
            // body.
            LoadPlugins();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    if (_container != null)
                    {
                        // The container does not own its catalog, so the catalog is disposed
                        // after it.
                        ComposablePartCatalog catalog = _container.Catalog;
                        _container.Dispose();
                        catalog.Dispose();
                        _container = null;
                    }
                }

                _disposed = true;
            }
        }

        ~BasePluginController()
        {
            // Passes false so the finalizer leaves the managed container untouched and only marks
            // the object disposed.
            Dispose(false);
        }

        protected virtual void LoadPlugins()
        {
            DirectoryCatalog directoryCatalog = null;

            try
            {
                directoryCatalog = new DirectoryCatalog(Directory, Pattern);
                _container = new CompositionContainer(directoryCatalog);
                // Fills the [Import] fields of the derived instance; a missing or ambiguous single
                // import throws here and is caught below.
                _container.SatisfyImportsOnce(this);
                Loaded = true;
            }
            catch (Exception ex)
            {
                Loaded = false;
                ErrorMessage = ex.Message;
                // Type-load failures keep the real cause in LoaderExceptions; their messages are
                // appended straight after the top-level message, with no separator.
                if (ex is ReflectionTypeLoadException)
                {
                    Exception[] exceptions = ((ReflectionTypeLoadException)ex).LoaderExceptions;
                    foreach (Exception loaderException in exceptions)
                    {
                        ErrorMessage += loaderException.Message;
                    }
                }
            }
        }
        #endregion Methods
    }
}
