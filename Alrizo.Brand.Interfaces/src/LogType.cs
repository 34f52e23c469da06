/*
 * Severity passed to IBrandPlugin.Log; declaration order gives Exception 0 up to Debug 3.
 */
namespace Alrizo.Brand.Interfaces
{
   #region <Using Directives>

   using System;

   #endregion <Using Directives>

   #region LogType Enum

   public enum LogType
   {
      Exception,
      Error,
      Info,
      Debug
   }

   #endregion LogType Enum

}
