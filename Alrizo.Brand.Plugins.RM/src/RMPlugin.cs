/*
 * Connects a point-of-sale database folder (the RMPath setting) to the brand side by turning rows
 * of the LHSYNC request table into resync work and by sending item reorders through PosLink. A
 * change to LHSYNC raises watcher_LHSyncChanged, which runs MonitorRequestTable under lhSyncLock;
 * each pending row then goes to ProcessRequestRecord, which stamps it as started, dispatches on
 * SYNC_TYPE to one of the Process* methods, and writes the outcome back into the same row. Most
 * settings getters read AppSettings on every call, so values reloaded by watcher_Changed take
 * effect on the next request without a restart. The dbName path prefix is shared by every file and
 * table location built here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Configuration;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using Apollo;
using Alrizo.Objects;
using Alrizo.Brand.Interfaces;

namespace Alrizo.Brand.Plugins
{
   public partial class RMPlugin : IBrandPlugin
   {
      private Dictionary<string, Order> _orders = null;

      private string[] arAliasRefs = null;

      public event SendCashTransactionHandler SendCashTransaction;
      public event SendCashTransactionsHandler SendCashTransactions;
      public event SendDepartmentHandler SendDepartment;
      public event SendDepartmentsHandler SendDepartments;
      public event SendDiscountHandler SendDiscount;
      public event SendDiscountsHandler SendDiscounts;
      public event SendEmployeeHandler SendEmployee;
      public event SendEmployeesHandler SendEmployees;
      public event SendItemHandler SendItem;
      public event SendItemsHandler SendItems;
      public event SendMediaTypeHandler SendMediaType;
      public event SendMediaTypesHandler SendMediaTypes;
      public event SendOrderStatusChangeHandler SendOrderStatusChange;
      public event SendPOSObjectHandler SendPOSObject;
      public event SendPOSObjectsHandler SendPOSObjects;
      public event SendRevenueCenterHandler SendRevenueCenter;
      public event SendRevenueCentersHandler SendRevenueCenters;
      public event SendRevenueClassHandler SendRevenueClass;
      public event SendRevenueClassesHandler SendRevenueClasses;
      public event SendSaleHandler SendSale;
      public event SendSalesHandler SendSales;
      public event SendScheduleHandler SendSchedule;
      public event SendSchedulesHandler SendSchedules;
      public event SendTableHandler SendTable;
      public event SendTablesHandler SendTables;
      public event SendTaxHandler SendTax;
      public event SendTaxesHandler SendTaxes;
      public event SendTimecardHandler SendTimecard;
      public event SendTimecardsHandler SendTimecards;
      public event SendTransactionHandler SendTransaction;
      public event SendDeleteResourceHandler SendDeleteResource;

      /// <summary>
      /// Price level from the PriceLevel setting; a missing or non-numeric value gives 1, so "abc"
      /// and "" both yield 1 while "3" yields 3.
      /// </summary>
      private int OOPriceLevel()
      {
         int iPriceLevel = 1;

         string sPriceLevel = ConfigurationManager.AppSettings["PriceLevel"];
         if (!string.IsNullOrEmpty(sPriceLevel))
         {
            try
            {
               iPriceLevel = Convert.ToInt32(sPriceLevel);
            }
            catch { }
         }
         return iPriceLevel;
      }

      /// <summary>
      /// Watches the application's own .config file; set up by ConfigMonitor and kept in a field so
      /// the watcher stays referenced while it raises events.
      /// </summary>
      System.IO.FileSystemWatcher watcher = null;
      /// <summary>
      /// Watches the LHSYNC table file; set up by ConfigLHSyncMonitor.
      /// </summary>
      System.IO.FileSystemWatcher lhSyncWatcher = null;
      // The watcher raises its events on several threads at once: one check of LHSYNC at a time,
      // so a pending request is taken up once.
      readonly object lhSyncLock = new object();
      /// <summary>
      /// Time of the last successful settings reload in watcher_Changed; DateTime.MinValue until
      /// one has happened.
      /// </summary>
      DateTime lastChange;

      /// <summary>
      /// The config path is the entry assembly's location plus ".config". If that file does not
      /// exist, no watcher is created and settings are never refreshed automatically.
      /// </summary>
      public void ConfigMonitor()
      {
         lastChange = DateTime.MinValue;
         var configFile = Assembly.GetEntryAssembly().Location + ".config";
         if (File.Exists(configFile))
         {
            watcher = new System.IO.FileSystemWatcher(
               System.IO.Path.GetDirectoryName(configFile),
               System.IO.Path.GetFileName(configFile));
            watcher.EnableRaisingEvents = true;
            watcher.Changed += new System.IO.FileSystemEventHandler(watcher_Changed);
         }
      }

      /// <summary>
      /// Any exception thrown while pending requests are processed is swallowed here, so one
      /// failing request does not stop the watcher. The record that failed has already been stamped
      /// by ProcessRequestRecord.
      /// </summary>
      private void watcher_LHSyncChanged(object sender, System.IO.FileSystemEventArgs e)
      {
         RMLog("LHSync modified. Checking for new requests...");
         try
         {
            lock (lhSyncLock) MonitorRequestTable();
         }
         catch { }
      }

      /// <summary>
      /// Builds the watched path from dbName plus the LHSYNC table name. When the file is missing,
      /// only a log line is written and no watcher exists.
      /// </summary>
      public void ConfigLHSyncMonitor()
      {
         string LHSyncfile = dbName + RMTables.LHSYNC;
         RMLog(string.Format("Configuring LHSyncMonitor for {0}", LHSyncfile));
         if (File.Exists(LHSyncfile))
         {
            lhSyncWatcher = new FileSystemWatcher(
               Path.GetDirectoryName(LHSyncfile),
               Path.GetFileName(LHSyncfile));

            // The watcher is created with event raising off, so watcher_LHSyncChanged runs only
            // after EnableRaisingEvents is set to true on lhSyncWatcher.
            lhSyncWatcher.EnableRaisingEvents = false;
            lhSyncWatcher.Changed += new System.IO.FileSystemEventHandler(watcher_LHSyncChanged);
            RMLog("Watcher configured!");
         }
         else
         {
            RMLog(string.Format("{0} does not exists!", LHSyncfile));
         }


      }

      /// <summary>
      /// Refreshing the appSettings section makes later ConfigurationManager.AppSettings reads
      /// return the edited values. Reload errors are ignored and leave lastChange unchanged.
      /// </summary>
      private void watcher_Changed(object sender, System.IO.FileSystemEventArgs e)
      {
         RMLog("Settings file modified!");
         try
         {
            RMLog("Reloading settings...");
            ConfigurationManager.RefreshSection("appSettings");
            RMLog("Settings reloaded!");
            lastChange = DateTime.Now;
         }
         catch
         {
         }
      }

      /// <summary>
      /// Reports a file as locked when opening it for reading throws an IOException.
      /// FileNotFoundException derives from IOException, so a missing file also returns true. Other
      /// exceptions, such as UnauthorizedAccessException, are not caught and reach the caller.
      /// </summary>
      private bool IsFileLocked(string filePath)
      {
         FileStream stream = null;
         try
         {
            stream = File.OpenRead(filePath);
         }
         catch (IOException)
         {
            return true;
         }
         finally
         {
            // The stream is closed in finally, so the check never keeps the file open.
            if (stream != null)
               stream.Close();
         }
         return false;
      }

      /// <summary>
      /// With bRefresh true, the appSettings section is re-read from disk before the lookup;
      /// otherwise the cached value is returned. A missing key gives null.
      /// </summary>
      private string GetConfigSetting(string sConfigSetting, bool bRefresh)
      {
         if (bRefresh)
            ConfigurationManager.RefreshSection("appSettings");

         return ConfigurationManager.AppSettings[sConfigSetting];
      }

      /// <summary>
      /// Finds the newest record that already has a SYNC_TIME and processes only the records after
      /// it. Records with an empty SYNC_TIME that sit before that point are not revisited.
      /// </summary>
      private void MonitorRequestTable()
      {
         ApolloTable tblLHSync = CreateTableNoLog(RMTables.LHSYNC);
         try
         {
            if (tblLHSync != null)
            {
               //go back to the last processed request
               tblLHSync.GoBottom();
               // Walks backwards past records that are deleted or not yet stamped. For example, if
               // records 8 and 9 have no SYNC_TIME and record 7 has one, the cursor stops on 7.
               while (!tblLHSync.BOF() &&
                  (string.IsNullOrEmpty(tblLHSync.GetTrimString(LHSYNCFields.SYNC_TIME)) || tblLHSync.Deleted()))
               {
                  tblLHSync.Skip(-1);
               }

               //process the pending requests from there on
               while (!tblLHSync.EOF())
               {
                  // The record the backward walk stopped on already has a SYNC_TIME, so this test
                  // skips it and picks up 8 and 9. ProcessRequestRecord stamps SYNC_TIME before it
                  // works on a record, so a later scan will not take that record again.
                  if (string.IsNullOrEmpty(tblLHSync.GetTrimString(LHSYNCFields.SYNC_TIME)) && !tblLHSync.Deleted())
                  {
                     RMLog("Processing record #" + tblLHSync.RecNo);
                     ProcessRequestRecord(tblLHSync);
                  }
                  tblLHSync.Skip(1);
               }
            }
         }
         finally
         {
            // The table is released even when processing a record throws.
            RMHelpers.FreeAndNullNoLog(ref tblLHSync);
         }
      }

      /// <summary>
      /// Reads SYS_SERIAL from syscnfg.scr, but only when the file's last-write time differs from
      /// the time cached in dtLastSyscnfg. Otherwise it returns the serial cached in sLastKnownID,
      /// so repeated reads do not reparse the file.
      /// </summary>
      public string Id
      {
         get
         {
            string syscnfgName = dbName + "syscnfg.scr";
            string sID = "";
            DateTime dtCurrentSync = System.IO.File.GetLastWriteTime(syscnfgName);
            if (dtLastSyscnfg != dtCurrentSync)
            {
               MemoryVariables vars = new MemoryVariables();
               try
               {
                  if (File.Exists(syscnfgName))
                  {
                     vars.RestoreFromFile(syscnfgName, true);
                     MemoryVariable v = vars.GetVar(SYSVARS.SYS_SERIAL);
                     if (v != null)
                        sID = Convert.ToString(v.Data).Trim();
                  }
                  else
                  {
                     // A missing file caches an empty id against the time GetLastWriteTime
                     // reported, so the id stays empty until that time changes.
                     RMLog(string.Format("Warning: {0} does not exist!", syscnfgName));
                     sID = "";
                  }
               }
               catch (Exception ex)
               {
                  RMLog(string.Format("Exception: Could not restore sysconfig variables from {0}! Error message: {1}", syscnfgName, ex.Message));
                  sID = "";
                  // Resetting the cached time after a failed read makes the next call's comparison
                  // differ, so the file is read again on that call.
                  dtCurrentSync = DateTime.MinValue;
               }
               sLastKnownID = sID;
               dtLastSyscnfg = dtCurrentSync;
            }
            else
            {
               sID = sLastKnownID;
            }
            RMLog("Id: " + sID);
            return sID;
         }
      }

      public string Name
      {
         get
         {
            RMLog("Name: " + ConfigurationManager.AppSettings["Name"]);
            return ConfigurationManager.AppSettings["Name"];
         }
      }

      /// <summary>
      /// The secret is masked in the log, while the real value is still returned to the caller.
      /// </summary>
      public string Secret
      {
         get
         {
            RMLog("Secret: ***");
            return ConfigurationManager.AppSettings["Secret"];
         }
      }

      public string Version
      {
         get
         {
            // Version of this plugin assembly, not of the POS; POSVersion reports that one.
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
         }
      }

      public string AutoConfirmUserID
      {
         get { return ""; }
      }

      public string AutoConfirmUserName
      {
         get { return ""; }
      }

      public HSL CustomDisplayColor
      {
         get
         {
            // Fixed dark grey (RGB 50, 50, 50) converted to the HSL display type.
            return new HSL(System.Windows.Media.Color.FromRgb(50, 50, 50));
         }
      }


      public void Log(LogType type, string message)
      {
      }

      /// <summary>
      /// Used for any SYNC_TYPE value that the switch in ProcessRequestRecord does not handle; it
      /// marks the request as failed with a note.
      /// </summary>
      private SYNC_PROCESS_RESULTS ProcessUnknownRequest()
      {
         SYNC_PROCESS_RESULTS spResults = new SYNC_PROCESS_RESULTS();
         spResults.Note = "Unkown request type";
         spResults.syncSuccess = SyncSuccess.Failed;

         return spResults;
      }

      /// <summary>
      /// Turns a comma list of values and ranges into single strings. For example, "1,3-5,7" gives
      /// 1, 3, 4, 5, 7. Callers pass only non-empty strings, because Params.Length is read outside
      /// the try.
      /// </summary>
      private List<string> ParseParams(string Params)
      {
         List<string> paramsList = new List<string>();
         if (Params.Length > 0)
         {
            try
            {
               // Empty entries are removed, so "1,,2" gives 1 and 2.
               var vals = Params.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
               for (int i = 0; i < vals.Count(); i++)
               {
                  // A value with a leading dash, such as "-5", splits to the single entry "5"
                  // because empty pieces are dropped.
                  var ranges = vals[i].Split(new[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
                  if (ranges.Count() == 1)
                  {
                     //single value
                     paramsList.Add(ranges[0]);
                  }
                  else
                  {
                     try
                     {
                        // Only the first two parts of a range are used, so "3-5-9" gives 3 to 5. A
                        // non-numeric range such as "a-c" throws here and is dropped without a log
                        // entry.
                        int iStart = Convert.ToInt32(ranges[0]);
                        int iEnd = Convert.ToInt32(ranges[1]);

                        // Ranges are taken in either direction, so "5-3" gives 3, 4, 5.
                        for (int j = Math.Min(iStart, iEnd); j <= Math.Max(iStart, iEnd); j++)
                        {
                           paramsList.Add(j.ToString());
                        }
                     }
                     catch
                     {
                        //do nothing

                     }
                  }
               }
            }
            catch
            {
               //do nothing
            }
         }

         return paramsList;
      }

      /// <summary>
      /// Parses Params into a list (left null when Params is empty) and hands it, together with the
      /// action, to POSResyncParams for the full resync scope. The message that POSResyncParams
      /// returns becomes the note written back to LHSYNC.
      /// </summary>
      private SYNC_PROCESS_RESULTS ProcessEverything(string Params, SyncAct action, ApolloTable tblSyncDet, Int32 SyncId)
      {
         SYNC_PROCESS_RESULTS spResults = new SYNC_PROCESS_RESULTS();
         List<string> paramsList = null;
         if (!string.IsNullOrEmpty(Params))
         {
            paramsList = ParseParams(Params);
         }

         string sResMsg = "";
         spResults.syncSuccess = POSResyncParams(paramsList, action, tblSyncDet, SyncId, SYNC_TYPE.stEverything, ref sResMsg);
         spResults.Note = sResMsg;

         return spResults;
      }

      /// <summary>
      /// Same flow as ProcessEverything, but the scope passed to POSResyncParams is
      /// SYNC_TYPE.stMenu.
      /// </summary>
      private SYNC_PROCESS_RESULTS ProcessNonTransactional(string Params, SyncAct action, ApolloTable tblSyncDet, Int32 SyncId)
      {
         SYNC_PROCESS_RESULTS spResults = new SYNC_PROCESS_RESULTS();

         string sResMsg = "";
         List<string> paramsList = null;
         if (!string.IsNullOrEmpty(Params))
         {
            paramsList = ParseParams(Params);
         }

         spResults.syncSuccess = POSResyncParams(paramsList, action, tblSyncDet, SyncId, SYNC_TYPE.stMenu, ref sResMsg);
         spResults.Note = sResMsg;

         return spResults;
      }

      /// <summary>
      /// Resyncs specific items by reference number, together with the departments those items fall
      /// in. Items and departments are always upserted, whatever action the request carries.
      /// </summary>
      private SYNC_PROCESS_RESULTS ProcessSingleItemSync(string Params, SyncAct action, ApolloTable tblSyncDet, Int32 SyncId)
      {
         SYNC_PROCESS_RESULTS spResults = new SYNC_PROCESS_RESULTS();
         try
         {
            string sResMsg = "";
            List<string> paramsList = null;
            int iSentToBrand = 0, iSentToBrandErrors = 0;
            if (!string.IsNullOrEmpty(Params))
            {
               paramsList = ParseParams(Params);
            }

            if (paramsList != null && paramsList.Count > 0)
            {
               List<string> lstItems = new List<string>();
               List<string> lstDepts = new List<string>();

               //validate and identify the items to resync
               foreach (var item in paramsList)
               {
                  Int32 itemRefNo = 0;
                  try
                  {
                     // A value that is not a number is logged and left at 0, so the check below
                     // drops it.
                     itemRefNo = Convert.ToInt32(item);
                  }
                  catch
                  {
                     RMLog(string.Format("Could not convert {0} to int.", item));
                  }

                  if (itemRefNo > 0)
                  {
                     lstItems.Add(item);
                     // Each department holds 30 consecutive item numbers: ref 30 gives (29/30)+1 =
                     // 1, and ref 31 gives (30/30)+1 = 2. Duplicate departments are added once.
                     var deptStr = Convert.ToString(((itemRefNo - 1) / 30) + 1);
                     if (!lstDepts.Contains(deptStr))
                        lstDepts.Add(deptStr);
                  }
               }

               //resync any affected departments and the items
               AddStartOperation(tblSyncDet, SyncId, ObjectSyncType.Department);
               // Departments are sent before items, and each send is preceded by a start entry in
               // SYNCDET for that object type. Both sends add to the same counters.
               HandleBrandResult(BuildAndSendDepartmentParams(lstDepts, SyncAct.Upsert), tblSyncDet, ref iSentToBrand, ref iSentToBrandErrors);
               AddStartOperation(tblSyncDet, SyncId, ObjectSyncType.Item);
               HandleBrandResult(BuildAndSendRMItemParams(lstItems, SyncAct.Upsert), tblSyncDet, ref iSentToBrand, ref iSentToBrandErrors);
            }

            SyncSuccess syncResult;
            // Nothing sent (including an empty or all-invalid parameter list) counts as Failed.
            // Any error alongside at least one send counts as PartiallySuccessful.
            if (iSentToBrand == 0)
               syncResult = SyncSuccess.Failed;
            else if (iSentToBrandErrors == 0)
               syncResult = SyncSuccess.Success;
            else
               syncResult = SyncSuccess.PartiallySuccessful;

            spResults.syncSuccess = syncResult;
            spResults.Note = sResMsg;
         }
         catch (Exception ex)
         {
            spResults.syncSuccess = SyncSuccess.Failed;
            spResults.Note = ex.Message;
         }

         return spResults;
      }

      /// <summary>
      /// Raises SendDeleteResource for the given type and date range. With no subscriber, a default
      /// BrandResult is returned.
      /// </summary>
      protected BrandResult OnDeleteResource(Type resource, DateRange dateRange)
      {
         if (SendDeleteResource != null)
            return SendDeleteResource(resource, dateRange);
         else
            return new BrandResult();
      }

      /// <summary>
      /// A RangeDelete request is handled here as date ranges to remove from the brand side. Any
      /// other action is passed to POSResyncParams with the transactional scope.
      /// </summary>
      private SYNC_PROCESS_RESULTS ProcessTransactional(string Params, SyncAct action, ApolloTable tblSyncDet, Int32 SyncId)
      {
         SYNC_PROCESS_RESULTS spResults = new SYNC_PROCESS_RESULTS();

         if (action == SyncAct.RangeDelete)
         {
            //Handle as a date range of sales and timecards to remove from Brand
            List<DateRange> ranges = SaleHelpers.GetDateRangeSlotsFromParams(Params);
            BrandResult br = new BrandResult();
            Int32 iOK = 0, iErrors = 0;

            // NotCompletedYet is replaced below in both branches before returning.
            spResults.syncSuccess = SyncSuccess.NotCompletedYet;
            spResults.Note = "";
            
            if( ranges.Count > 0 )
            {
                 // For each range, sales are deleted before timecards. Each deletion gets its own
                 // start entry in SYNCDET, and its result feeds the counters.
                 foreach( DateRange range in ranges   )
                 {
                     //delete the sales of the range from brand
                     AddStartOperation(tblSyncDet, SyncId, ObjectSyncType.Sale);
                     br = OnDeleteResource(typeof(Sale), range);

                     if (!br.IsError)
                        iOK++;
                     else
                        iErrors++;

                     HandleBrandResult(br, tblSyncDet, ref iOK, ref iErrors);

                     //delete the employee timecards of the range from brand
                     AddStartOperation(tblSyncDet, SyncId, ObjectSyncType.Timecard);
                     br = OnDeleteResource(typeof(Timecard), range);

                     if (!br.IsError)
                        iOK++;
                     else
                        iErrors++;

                     HandleBrandResult(br, tblSyncDet, ref iOK, ref iErrors);
                 }

                 // Success needs every deletion in every range to have reported no error; any
                 // error makes the whole request PartiallySuccessful.
                 if (iErrors == 0)
                    spResults.syncSuccess = SyncSuccess.Success;
                 else
                    spResults.syncSuccess = SyncSuccess.PartiallySuccessful;
            }
            else
            {
                // When no date range could be read from Params, the raw text goes into the note
                // and the request fails.
                spResults.Note = "Invalid date range provided: " + Params;
                spResults.syncSuccess = SyncSuccess.Failed;
            }
            
            return spResults;
         }
         
         List<string> paramsList = null;
         if(!string.IsNullOrEmpty(Params))
            paramsList = ParseParams(Params);

         string sResMsg = "";
         spResults.syncSuccess = POSResyncParams(paramsList, action, tblSyncDet, SyncId, SYNC_TYPE.stTransactional, ref sResMsg);
         spResults.Note = sResMsg;

         return spResults;
      }

      /// <summary>
      /// Runs one LHSYNC request from start to end: it opens SYNCDET for progress entries, marks
      /// the record as started, dispatches on SYNC_TYPE, and always writes the end stamp and
      /// result.
      /// </summary>
      private void ProcessRequestRecord(ApolloTable tblLHSync)
      {
         ApolloTable tblSyncDet = CreateTable(RMTables.SYNCDET);

         try
         {
            if (tblLHSync != null)
            {
               // SYNCDET is used with an index on SYNC_ID. The index file is built the first time
               // it is missing and opened on later runs.
               if (!File.Exists(dbName + NTXIndexes.SYNCDET))
                     tblSyncDet.Index(dbName + NTXIndexes.SYNCDET, "SYNC_ID", ApolloIndexOptions.Normal, false, "");
               else
               {
                  tblSyncDet.IndexOpen(dbName + NTXIndexes.SYNCDET);
               }
            }


            SYNC_PROCESS_RESULTS spResults = new SYNC_PROCESS_RESULTS();
            spResults.syncSuccess = SyncSuccess.NotCompletedYet;
            SyncAct action = RMHelpers.IntToSyncAction(
               (int)tblLHSync.GetInteger(LHSYNCFields.SYNC_ACT));
            spResults.Note = "";

            //starts the process
            tblLHSync.PutDate(LHSYNCFields.SYNC_DATE, DateTime.Now);
            tblLHSync.PutString(LHSYNCFields.SYNC_TIME, DateTime.Now.ToString(RMConsts.DBF_TIME_FORMAT));
            tblLHSync.PutInteger(LHSYNCFields.SYNC_RES, (int)SyncRes.InProgress);
            tblLHSync.Commit();


            SYNC_TYPE syncType = RMHelpers.IntToSyncType((int)tblLHSync.GetInteger(LHSYNCFields.SYNC_TYPE));
            string sParams = tblLHSync.GetTrimString(LHSYNCFields.PARAMS);

            try
            {
               switch (syncType)
               {
                  case SYNC_TYPE.stEverything:
                     spResults = ProcessEverything(sParams, action, tblSyncDet,
                        (Int32)tblLHSync.GetInteger(LHSYNCFields.SYNC_ID));
                     break;
                  case SYNC_TYPE.stTransactional:
                     spResults = ProcessTransactional(sParams, action, tblSyncDet,
                        (Int32)tblLHSync.GetInteger(LHSYNCFields.SYNC_ID));
                     break;
                  case SYNC_TYPE.stMenu:
                     spResults = ProcessNonTransactional(sParams, action, tblSyncDet,
                        (Int32)tblLHSync.GetInteger(LHSYNCFields.SYNC_ID));
                     break;
                  case SYNC_TYPE.stSpecificItem:
                     spResults = ProcessSingleItemSync(sParams, action, tblSyncDet,
                        (Int32)tblLHSync.GetInteger(LHSYNCFields.SYNC_ID));
                     break;
                  default:
                     spResults = ProcessUnknownRequest();
                     break;
               }
            }
            finally
            {
               // These end fields are written even when a handler throws. In that case spResults
               // still holds NotCompletedYet and an empty note, and the exception then continues
               // to the caller.
               tblLHSync.PutDate(LHSYNCFields.END_DATE, DateTime.Now);
               tblLHSync.PutString(LHSYNCFields.END_TIME, DateTime.Now.ToString(RMConsts.DBF_TIME_FORMAT));
               tblLHSync.PutString(LHSYNCFields.SYNC_NOTE, spResults.Note);
               tblLHSync.PutInteger(LHSYNCFields.SYNC_SUCC, (int)spResults.syncSuccess);
               tblLHSync.PutInteger(LHSYNCFields.SYNC_RES, (int)SyncRes.Complete);
               tblLHSync.Commit();
            }
         }
         finally
         {
            // SYNCDET is released after the LHSYNC record has been committed, or when setup fails.
            RMHelpers.FreeAndNull(ref tblSyncDet);
         }
      }

      #region Config var getters
      /// <summary>
      /// Prefix for every database file path built in this class, read from RMPath on each access.
      /// A trailing backslash is added so names can be appended directly: "C:\RM" becomes "C:\RM\".
      /// </summary>
      private string dbName
      {
         get
         {
            string path = ConfigurationManager.AppSettings["RMPath"] ?? "";
            if (path.Length > 0)
               if (path[path.Length - 1] != '\\')
                  path = path + "\\";

            // An undefined RMPath returns "", so every path becomes a bare file name. Because
            // Directory.Exists("") is false, the second warning is logged as well.
            if (path.Length == 0)
               RMHelpers.RMLog("WARNING: RMPath not defined in AlrizoAgent.exe.config");

            if (!Directory.Exists(path))
               RMHelpers.RMLog(string.Format("WARNING: The defined RMPath ({0}) does not exist!", path));

            return path;
         }
      }

      /// <summary>
      /// Station number from RMStation, passed to PosLink operations; a missing or non-numeric
      /// value gives 0.
      /// </summary>
      private int RMStation
      {
         get
         {
            int station = 0;
            string sStation = ConfigurationManager.AppSettings["RMStation"];
            if (!string.IsNullOrEmpty(sStation))
            {
               try
               {
                  station = Convert.ToInt32(sStation);
               }
               catch (Exception)
               {
                  station = 0;
               }
            }
            return station;
         }
      }

      /// <summary>
      /// Convert.ToBoolean accepts only "true" or "false" in any letter case, so "1" or "yes"
      /// throws and yields false.
      /// </summary>
      private bool SyncAllItems
      {
         get
         {
            bool sync = false;
            string sSyncAllItems = ConfigurationManager.AppSettings["SyncAllItems"];
            if (!string.IsNullOrEmpty(sSyncAllItems))
            {
               try
               {
                  sync = Convert.ToBoolean(sSyncAllItems);
               }
               catch (Exception)
               {
                  sync = false;
               }
            }
            return sync;
         }
      }

      /// <summary>
      /// Parsed the same way as SyncAllItems, so a missing or unparsable UseOOAlias value gives
      /// false.
      /// </summary>
      private bool UseOOAlias
      {
         get
         {
            bool useAlias = false;
            string useOOAlias = ConfigurationManager.AppSettings["UseOOAlias"];
            if (!string.IsNullOrEmpty(useOOAlias))
            {
               try
               {
                  useAlias = Convert.ToBoolean(useOOAlias);
               }
               catch (Exception)
               {
                  useAlias = false;
               }
            }
            return useAlias;
         }
      }

      //TABLES CONTROL
      private void FillPageTypes()
      {
         ApolloTable tbl = CreateTable(RMTables.PAGETYPE);
         try
         {
            pageTypes.Clear();

            tbl.GoTop();
            while (!tbl.EOF())
            {
               string groupName = tbl.GetTrimString(PAGETYPEFields.PAGE_DESC);
               int groupId = (int)tbl.GetInteger(PAGETYPEFields.PAGE_TYPE);
               if (string.IsNullOrEmpty(groupName))
                  groupName = string.Format("Group Type {0}", groupId);

               PageType pt = new PageType();
               pageTypes.Add(groupId, pt);
               pt.id = groupId;
               pt.Name = groupName;
               pt.Taxes = new List<string>();

               for (int i = 1; i <= 1; i++)
               {
                  string taxcode;
                  if (i == 1)
                     taxcode = tbl.GetTrimString(PAGETYPEFields.TAXCODE);
                  else
                     taxcode = tbl.GetTrimString(PAGETYPEFields.TAXCODE2);

                  // The first five characters of the tax code are flags, where '1' marks an active
                  // tax named "<i>_<position>". A code of "10100" gives "1_1" and "1_3". A shorter
                  // or null code throws inside the try, so the missing positions count as
                  // inactive.
                  for (int j = 0; j < 5; j++)
                  {
                     bool isTaxActive = false;
                     try
                     {
                        isTaxActive = (taxcode.Substring(j, 1) == "1");
                     }
                     catch (Exception) { }

                     if (isTaxActive)
                        pt.Taxes.Add(string.Format("{0}_{1}", i, j + 1));
                  }
               }

               // Advancing in finally-free code means an exception stops the loop, but the finally
               // below still releases the table.
               tbl.Skip(1);
            }
         }
         finally
         {
            RMHelpers.FreeAndNull(ref tbl);
         }
      }

      /// <summary>
      /// Global TaxTable setting, overridden by a provider key built as provider + "TaxTable" +
      /// suffix when that key is set and not "0". For example, provider "X" with suffix "Pickup"
      /// reads "XTaxTablePickup". A non-numeric result keeps the default of 1.
      /// </summary>
      private Int32 TaxTable(string sProvider, string sFulfilmentSufx)
      {
         Int32 tax = 1;

         string sTax = ConfigurationManager.AppSettings["TaxTable"];

         if (!string.IsNullOrEmpty(sProvider))
         {
            string sProviderTax = "0";
            RMHelpers.GetConfigurationSetting(sProvider + "TaxTable" + sFulfilmentSufx, ref sProviderTax);
            if (!string.IsNullOrEmpty(sProviderTax) && sProviderTax != "0")
               sTax = sProviderTax;
         }

         if (!string.IsNullOrEmpty(sTax))
         {
            try
            {
               tax = Convert.ToInt32(sTax);
            }
            catch { }
         }


         return tax;
      }

      /// <summary>
      /// Same override rule as TaxTable, using the key part "TaxType"; the default is again 1.
      /// </summary>
      private Int32 TaxType(string sProvider, string sFulfilmentSufx)
      {
         Int32 tax = 1;

         string sTax = ConfigurationManager.AppSettings["TaxType"];

         if (!string.IsNullOrEmpty(sProvider))
         {
            string sProviderTax = "0";
            RMHelpers.GetConfigurationSetting(sProvider + "TaxType" + sFulfilmentSufx, ref sProviderTax);
            if (!string.IsNullOrEmpty(sProviderTax) && sProviderTax != "0")
               sTax = sProviderTax;
         }

         if (!string.IsNullOrEmpty(sTax))
         {
            try
            {
               tax = Convert.ToInt32(sTax);
            }
            catch { }
         }

         return tax;
      }

      /// <summary>
      /// Employee number from EmployeeID; a missing or non-numeric value gives 0.
      /// </summary>
      private int OOEmployee
      {
         get
         {
            int employee = 0;
            string sEmployee = ConfigurationManager.AppSettings["EmployeeID"];
            if (!string.IsNullOrEmpty(sEmployee))
            {
               try
               {
                  employee = Convert.ToInt32(sEmployee);
               }
               catch (Exception)
               {
                  employee = 0;
               }
            }
            return employee;
         }
      }

      /// <summary>
      /// Item reference number from RMCatchAllItemRefNo; a missing or non-numeric value gives 0.
      /// </summary>
      private int RMCatchAllItemRefNo
      {
         get
         {
            int refNo = 0;
            string setting = ConfigurationManager.AppSettings["RMCatchAllItemRefNo"];
            if (!string.IsNullOrEmpty(setting))
            {
               try
               {
                  refNo = Convert.ToInt32(setting);
               }
               catch (Exception)
               {
                  refNo = 0;
               }
            }
            return refNo;
         }
      }

      /// <summary>
      /// Name used for the total-discounts line, with a fixed fallback when the setting is empty.
      /// </summary>
      private string TotalDiscountsText
      {
         get
         {
            string discountName = ConfigurationManager.AppSettings["TotalDiscountsText"];
            if (string.IsNullOrEmpty((discountName)))
               discountName = "(Total Discounts)";
            return discountName;
         }
      }

      /// <summary>
      /// Name used for the surcharges line, with a fixed fallback when the setting is empty.
      /// </summary>
      private string SurchargesText
      {
         get
         {
            string name = ConfigurationManager.AppSettings["SurchargesText"];
            if (string.IsNullOrEmpty((name)))
               name = "(Convenience Fee)";
            return name;
         }
      }

      /// <summary>
      /// Maximum item description length. A missing or non-numeric value gives 500, and anything
      /// below 50 is raised to 50, so "20" gives 50 and "abc" gives 500.
      /// </summary>
      private int MaxItemDescriptionLength
      {
         get
         {
            string maxLen = ConfigurationManager.AppSettings["MaxItemLen"];
            if (string.IsNullOrEmpty(maxLen))
               maxLen = "500";

            int iMaxLen = 500;
            try
            {
               iMaxLen = Convert.ToInt32(maxLen);
            }
            catch (Exception)
            {
               iMaxLen = 500;
            }

            if (iMaxLen < 50)
               iMaxLen = 50;

            return iMaxLen;
         }
      }

      /// <summary>
      /// Payment id from OOPaymentID, overridden by provider + "PaymentID" + suffix when that key
      /// is set and not "0". Any value that fails to parse gives 1.
      /// </summary>
      private Int32 OOPaymentID(string sProvider, string sFulfilmentSufx)
      {
         Int32 id = 1;

         string sPayID = ConfigurationManager.AppSettings["OOPaymentID"];

         if (!string.IsNullOrEmpty(sProvider))
         {
            string sProviderPayID = "0";
            RMHelpers.GetConfigurationSetting(sProvider + "PaymentID" + sFulfilmentSufx, ref sProviderPayID);
            if (!string.IsNullOrEmpty(sProviderPayID) && sProviderPayID != "0")
               sPayID = sProviderPayID;
         }

         if (!string.IsNullOrEmpty(sPayID))
         {
            try
            {
               id = Convert.ToInt32(sPayID);
            }
            catch
            {
               id = 1;
            }
         }

         return id;
      }

      /// <summary>
      /// Revenue center id from RevCentID, overridden by provider + "RevenueCenter" + suffix under
      /// the same rule; the default is 1.
      /// </summary>
      private Int32 RevCentID(string sProvider, string sFulfilmentSufx)
      {
         Int32 id = 1;

         string sRevCen = ConfigurationManager.AppSettings["RevCentID"];

         if (!string.IsNullOrEmpty(sProvider))
         {
            string sProviderRevCen = "0";
            RMHelpers.GetConfigurationSetting(sProvider + "RevenueCenter" + sFulfilmentSufx, ref sProviderRevCen);
            if (!string.IsNullOrEmpty(sProviderRevCen) && sProviderRevCen != "0")
               sRevCen = sProviderRevCen;
         }

         if (!string.IsNullOrEmpty(sRevCen))
         {
            try
            {
               id = Convert.ToInt32(sRevCen);
            }
            catch { }
         }
         return id;
      }

      /// <summary>
      /// Fees item id from RMFeesItemID, overridden by provider + "RMFeesItemID" + suffix. Unlike
      /// the other getters, it defaults to 0.
      /// </summary>
      private Int32 RMFeesItemID(string sProvider, string sFulfilmentSufx)
      {
         Int32 id = 0;

         string sFeesItemID = ConfigurationManager.AppSettings["RMFeesItemID"];

         if (!string.IsNullOrEmpty(sProvider))
         {
            string sProviderFeesItemID = "0";
            RMHelpers.GetConfigurationSetting(sProvider + "RMFeesItemID" + sFulfilmentSufx, ref sProviderFeesItemID);
            if (!string.IsNullOrEmpty(sProviderFeesItemID) && sProviderFeesItemID != "0")
               sFeesItemID = sProviderFeesItemID;
         }

         if (!string.IsNullOrEmpty(sFeesItemID))
         {
            try
            {
               id = Convert.ToInt32(sFeesItemID);
            }
            catch { }
         }
         return id;
      }

      /// <summary>
      /// Discount id from RMDiscountID, overridden by provider + "Discount" + suffix. It is
      /// returned as a string but must parse as an integer.
      /// </summary>
      private string RMDiscountID(string sProvider, string sFulfilmentSufx)
      {
         string rmDiscountID = ConfigurationManager.AppSettings["RMDiscountID"];

         if (!string.IsNullOrEmpty(sProvider))
         {
            string sProviderDiscount = "0";
            RMHelpers.GetConfigurationSetting(sProvider + "Discount" + sFulfilmentSufx, ref sProviderDiscount);
            if (!string.IsNullOrEmpty(sProviderDiscount) && sProviderDiscount != "0")
               rmDiscountID = sProviderDiscount;
         }

         try
         {
            // Only a validity test: a null, empty or non-numeric id throws here and is replaced by
            // "0".
            Int32.Parse(rmDiscountID);
         }
         catch
         {
            rmDiscountID = "0";
         }

         return rmDiscountID;
      }

      /// <summary>
      /// Prefers the file version of rmpos.exe under dbName. If reading it throws, for example
      /// because the file is missing, the version stored in syscnfg.scr is used instead.
      /// </summary>
      public string POSVersion

      {
         get
         {
            try
            {
               string s = FileVersionInfo.GetVersionInfo(dbName + "rmpos.exe").FileVersion;
               return "RMPOS " + s;
            }
            catch
            {
               try
               {
                  return "RMPOS " + GetRMVersionFromSysconfig();
               }
               catch (Exception ex)
               {
                  RMLog("Exception getting RM version: " + ex.Message);
                  return "RMPOS unknwon version";
               }
            }
         }
      }

      /// <summary>
      /// Reads SYS_VERSIO from syscnfg.scr on every call, with no caching. A missing file or a read
      /// failure is logged and gives "".
      /// </summary>
      public string GetRMVersionFromSysconfig()
      {
         string syscnfgName = dbName + "syscnfg.scr";
         string sVersion = "";
         MemoryVariables vars = new MemoryVariables();
         try
         {
            if (File.Exists(syscnfgName))
            {
               vars.RestoreFromFile(syscnfgName, true);
               MemoryVariable v = vars.GetVar(SYSVARS.SYS_VERSIO);
               if (v != null)
                  sVersion = Convert.ToString(v.Data).Trim();
            }
            else
            {
               RMLog(string.Format("Warning: {0} does not exist!", syscnfgName));
               sVersion = "";
            }
         }
         catch (Exception ex)
         {
            RMLog(string.Format("Exception: Could not restore sysconfig variables from {0}! Error message: {1}", syscnfgName, ex.Message));
            sVersion = "";
         }
         
         return sVersion;
      }
      #endregion

      #region Process POSLink Requests
      /// <summary>
      /// Reorders items on an open check. It builds an XML ReorderItem request, sends it through
      /// PosLink with the check's own sale details, and then reads the check back into the
      /// response. Every failure is returned inside the result rather than thrown to the caller.
      /// </summary>
      public BrandPOSResult POSReorderItem(CheckReorderItemParameters itemParams)
      {
         RMLog("POSReorderItem REQUEST: " + itemParams);
         BrandPOSResult result = new BrandPOSResult();
         CheckReorderItemResponse reorderResponse = new CheckReorderItemResponse();
         // The response object is attached before the try, so the error path below fills in the
         // same object the caller receives.
         result.SetPOSResult(reorderResponse);
         try
         {
            //Parameters
            string sCheckNumber = itemParams.CheckId;
            // A non-numeric check id throws here and ends up as an error result.
            int iBillNo = Convert.ToInt32(sCheckNumber);

            string sEmployee = itemParams.EmployeeId;
            int iEmployee;
            try
            {
               iEmployee = Convert.ToInt32(sEmployee);
            }
            catch (Exception)
            {
               // An employee id that cannot be parsed falls back to 9999 rather than failing the
               // reorder.
               iEmployee = 9999;
               RMLog(string.Format("Could not convert employee '{0}' to int. Using 9999 instead...", sEmployee));
            }

            if (itemParams.Items.Count == 0)
               throw new Exception("No items to reorder!");

            //Build xml params
            string sParams = "<RMRequest action = \"ReorderItem\">";
            sParams += "<RMParams>";
            sParams += string.Format("<BillNo>{0}</BillNo>", sCheckNumber);

            sParams += "<Items>";
            foreach (var item in itemParams.Items)
            {
               // A check item id has the form "<record no>-<ref no>", split at the first dash:
               // "12-345" gives record "12" and reference "345". An id without a dash fails the
               // whole request.
               int iDashIndex = item.CheckItemId.IndexOf('-');
               if (iDashIndex < 0)
                  throw new Exception("Unknown item identifier: " + item.CheckItemId);

               string sItemRefNo = item.CheckItemId.Substring(iDashIndex + 1);
               string sItemRecNo = item.CheckItemId.Substring(0, iDashIndex);

               sParams += "<Item>";
               // Both values are XML-escaped because they come from the caller and are placed
               // inside element text.
               sParams += string.Format("<ItemRefNo>{0}</ItemRefNo>", System.Security.SecurityElement.Escape(sItemRefNo));
               sParams += string.Format("<ItemRecNo>{0}</ItemRecNo>", System.Security.SecurityElement.Escape(sItemRecNo));
               sParams += string.Format("<Quantity>{0}</Quantity>", item.ReorderQuantity);
               sParams += "</Item>";
            }
            sParams += "</Items>";


            sParams += "</RMParams>";
            sParams += "</RMRequest>";

            PosLink pl = new PosLink(dbName);

            Int32 saleArea;
            Int32 tableNo;
            Int32 saleType;
            Int32 seatNo;
            Int32 transNo;
            Int32 slsRecNo;
            this.GetCheckDetails(iBillNo, out saleArea, out saleType, out tableNo, out seatNo, out transNo, out slsRecNo);
            // The operation is sent with the check's own sale type, sale area, table, transaction
            // and seat numbers as read from the check, but with the requesting employee; the SLS
            // record number is kept only to fetch the check back afterwards.
            if (!pl.AlrizoOperation(iEmployee, saleType, saleArea, (Int16)tableNo, transNo,
               seatNo, this.RMStation, sParams))
            {
               // A rejected operation surfaces the PosLink message as the error text.
               throw new Exception(pl.PosLinkMessageResult);
            }

            //Get the modified check from Brand
            List<Int32> billNumbers = new List<int>() { iBillNo };
            // The check is read back after the change, so the response carries its updated state.
            // If no check is found, reorderResponse.Check stays unset, but the call still counts
            // as successful.
            List<Check> checkResult = this.GetChecksForBillNumbers(billNumbers, slsRecNo.ToString(), 9999);

            if (checkResult.Count > 0)
               reorderResponse.Check = checkResult[0];
            RMLog("POSReorderItem RESULT: " + result.POSResult.Params.ToString());
         }
         catch (Exception ex)
         {
            // The error is recorded in both the response (with the user-facing message) and the
            // overall result.
            reorderResponse.SetError(ex.Message, "");
            reorderResponse.UserErrorMessage = ex.Message;
            result.SetError(string.Format("Exception: [{0}]", ex.Message));
            RMLog("Exception in POSReorderItem: " + ex.Message);
            if (result != null)
            {
               if (result.POSResult != null)
               {
                  if (result.POSResult.Params != null)
                     RMLog("POSReorderItem RESULT: " + result.POSResult.Params.ToString());
                  else
                     RMLog("POSReorderItem RESULT.PARAMS: null");
               }
            }
         }
         return result;
      }

      public BrandPOSResult POSPassthrough(string action, object parameters)
      {
         // Pass-through actions always throw NotSupportedException.
         throw new NotSupportedException("POSPassthrough is not supported by this plugin.");
      }
      #endregion
   }
}
