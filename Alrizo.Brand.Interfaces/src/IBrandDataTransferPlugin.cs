/*
 * Contract for a data-transfer plugin found through MEF. InheritedExport exports every
 * implementing class under this interface. It exposes name and version strings and Initialize and
 * Cleanup calls, each returning a BrandResult.
 */
namespace Alrizo.Brand.Interfaces
{
   #region <Using Directives>

   using System;
   using System.ComponentModel.Composition;

   using Alrizo.Objects;

   #endregion <Using Directives>

   #region IBrandDataTransferPlugin Class

   [InheritedExport(typeof(IBrandDataTransferPlugin))]
   public interface IBrandDataTransferPlugin
   {
      #region Properties

      string Name { get; }

      string Version { get; }

      string POSVersion { get; }

      #endregion Properties

      #region Methods

      BrandResult Cleanup();

      BrandResult Initialize();

      #endregion Methods
   }

   #endregion IBrandDataTransferPlugin Class
}
