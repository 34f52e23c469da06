using System;
using System.Collections.Generic;
using Apollo;
using Alrizo.Brand.Interfaces;
using Alrizo.Objects;

namespace Alrizo.Brand.Plugins
{
    public partial class RMPlugin : IBrandPlugin
    {
        #region Tables

        private ApolloTable CreateTable(string TableName)
        {
            return Helpers.CreateTable(dbName, TableName);
        }

        private ApolloTable CreateTable(string TableName, string IndexToOpen)
        {
            return Helpers.CreateTable(dbName, TableName, IndexToOpen);
        }

        private ApolloTable CreateTableNoLog(string TableName)
        {
            return Helpers.CreateTableNoLog(dbName, TableName);
        }

        /// <summary>
        /// A year table of the given year suffix: ("LOGIN", "05") opens LOGIN05.DBF.
        /// </summary>
        private ApolloTable CreateYYTable(string BaseTableName, string YearSufx)
        {
            return CreateTable(BaseTableName + YearSufx + ".DBF");
        }

        private bool IsTableOpen(ApolloTable aTable)
        {
            return Helpers.IsTableOpen(aTable);
        }

        private string GetConfigString(string field)
        {
            ApolloTable tblConfig = CreateTable(RMTables.CONFIG);
            try
            {
                return tblConfig.GetTrimString(field);
            }
            finally
            {
                RMHelpers.FreeAndNull(ref tblConfig);
            }
        }

        /// <summary>
        /// The current sales table, SLS with CONFIG's SALES_SUFX (year suffix and month, see RepRecord).
        /// </summary>
        private ApolloTable CreateSLSTable()
        {
            return CreateTable("SLS" + GetConfigString(CONFIGFields.SALES_SUFX) + ".DBF");
        }

        /// <summary>
        /// The session the POS is in (CONFIG SESSION_NO).
        /// </summary>
        private int GetCurrentSession()
        {
            return Convert.ToInt32(GetConfigString(CONFIGFields.SESSION_NO));
        }

        // The bill number's last six digits name the files of an open check.
        private static string OpenCheckFileNo(int billNo)
        {
            string chkNo = billNo.ToString();
            if (chkNo.Length > 6)
                chkNo = chkNo.Substring(chkNo.Length - 6);
            return chkNo;
        }

        // A bill is closed once it has a BILL_TIME.
        private static bool IsClosed(ApolloTable tblSLS)
        {
            return !string.IsNullOrEmpty(tblSLS.GetTrimString(SLSFields.BILL_TIME));
        }

        /// <summary>
        /// The payments of an open check: PX followed by the last six digits of the bill number.
        /// </summary>
        private ApolloTable CreatePXTable(int billNo)
        {
            return CreateTable(string.Format("PX{0}.DBF", OpenCheckFileNo(billNo)));
        }

        /// <summary>
        /// The lines of the check on the current SLS row: of an open check, a table's are in T11_
        /// followed by the table number, any other's in TX followed by the last six digits of the bill
        /// number; of a closed check, in the SDET table of the same suffix as the SLS table.
        /// </summary>
        private ApolloTable CreateTXTable(ApolloTable tblSLS)
        {
            if (IsClosed(tblSLS))
                return CreateTable("SDET" + tblSLS.TableName.Substring(3));
            if (tblSLS.GetInteger(SLSFields.SALE_TYPE) == (int)ESaleType.DINE_IN)
                return CreateTable(string.Format("T11_{0}.DBF", tblSLS.GetInteger(SLSFields.TABLE)));
            return CreateTable(string.Format("TX{0}.DBF", OpenCheckFileNo((int)tblSLS.GetInteger(SLSFields.BILL_NO))));
        }

        /// <summary>
        /// Payments of the bill on the current SLS row: the PX table of an open check, or the PMT
        /// table of the same suffix as the SLS table narrowed to the bill once the check is closed.
        /// </summary>
        private ApolloTable CreatePaymentsTable(ApolloTable tblSLS)
        {
            int billNo = (int)tblSLS.GetInteger(SLSFields.BILL_NO);
            if (!IsClosed(tblSLS))
                return CreatePXTable(billNo);

            ApolloTable tblPayments = CreateTable("PMT" + tblSLS.TableName.Substring(3));
            if (tblPayments != null)
                tblPayments.Query(string.Format("{0}=={1}", PMTFields.BILL_NO, billNo));
            return tblPayments;
        }

        /// <summary>
        /// Payments of a bill of the current sales table; null when the bill is not in it.
        /// </summary>
        private ApolloTable CreatePaymentsTable(int billNo)
        {
            ApolloTable tblSLS = CreateSLSTable();
            try
            {
                tblSLS.Locate(string.Format("{0}=={1}", SLSFields.BILL_NO, billNo), 0, false);
                if (tblSLS.GetInteger(SLSFields.BILL_NO) != billNo)
                    return null;
                return CreatePaymentsTable(tblSLS);
            }
            finally
            {
                RMHelpers.FreeAndNull(ref tblSLS);
            }
        }

        private static bool IsCheckStatus(ApolloTable tblSLS, CheckStatusType status)
        {
            return status == CheckStatusType.All || (status == CheckStatusType.Closed) == IsClosed(tblSLS);
        }

        /// <summary>
        /// Bill numbers of the current sales table's rows that pass the filter and status, in table
        /// order; recno gets their SLS record numbers in the same order, joined by commas.
        /// </summary>
        private List<int> GetBillNumbers(string filter, CheckStatusType status, out string recno)
        {
            List<int> billNumbers = new List<int>();
            List<string> recNumbers = new List<string>();
            ApolloTable tblSLS = CreateSLSTable();
            try
            {
                if (filter != "")
                    tblSLS.Query(filter);
                tblSLS.GoTop();
                while (!tblSLS.EOF())
                {
                    if (!tblSLS.Deleted() && IsCheckStatus(tblSLS, status))
                    {
                        billNumbers.Add((int)tblSLS.GetInteger(SLSFields.BILL_NO));
                        recNumbers.Add(tblSLS.RecNo.ToString());
                    }
                    tblSLS.Skip(1);
                }
            }
            finally
            {
                RMHelpers.FreeAndNull(ref tblSLS);
            }
            recno = string.Join(",", recNumbers);
            return billNumbers;
        }

        private List<int> GetBillNumbersForTable(int tableNo, CheckStatusType status, out string recno)
        {
            return GetBillNumbers(string.Format("{0}=={1}", SLSFields.TABLE, tableNo), status, out recno);
        }

        /// <summary>
        /// Employee 0 gives the bills of every employee.
        /// </summary>
        private List<int> GetBillNumbersForEmployee(int employeeId, CheckStatusType status, out string recno)
        {
            string filter = "";
            if (employeeId != 0)
                filter = string.Format("{0}=={1}", SLSFields.WAITER, employeeId);
            return GetBillNumbers(filter, status, out recno);
        }

        #endregion

        private int AlrizoPrice(double value)
        {
            return RMHelpers.AlrizoPrice(value);
        }

        /// <summary>
        /// The form EMPLOYEE EMP_PSWD keeps a PIN in: each character raised by 17 plus its position
        /// (from 0), so "1234" is "BDFH". An empty PIN gives "".
        /// </summary>
        private string EncryptString(string pin)
        {
            if (string.IsNullOrEmpty(pin))
                return "";
            char[] encrypted = new char[pin.Length];
            for (int i = 0; i < pin.Length; i++)
            {
                encrypted[i] = (char)(pin[i] + 17 + i);
            }
            return new string(encrypted);
        }

        #region Items

        /// <summary>
        /// Modifier groups by item: each SIDESEL row gives its item (REF_NO) the group of modifier
        /// screen MODSCREEN, id "REF_NO-SCREENn" as the check lines name it, holding the MODSET set
        /// SIDE_REF (MSET_NAME) with the MODDET rows of that set in SEQ_NO order.
        /// </summary>
        private Dictionary<int, List<ItemModifierGroup>> LoadModifierGroups(ApolloTable tblSideSel, ApolloTable tblModSet, ApolloTable tblModDet)
        {
            Dictionary<int, List<ItemModifierGroup>> groups = new Dictionary<int, List<ItemModifierGroup>>();
            if (tblSideSel == null || tblModSet == null || tblModDet == null)
                return groups;

            Dictionary<int, string> setNames = new Dictionary<int, string>();
            tblModSet.GoTop();
            while (!tblModSet.EOF())
            {
                setNames[(int)tblModSet.GetInteger(MODSETFields.MSET_ID)] = tblModSet.GetTrimString(MODSETFields.MSET_NAME);
                tblModSet.Skip(1);
            }

            Dictionary<int, SortedList<int, int>> setItems = new Dictionary<int, SortedList<int, int>>();
            tblModDet.GoTop();
            while (!tblModDet.EOF())
            {
                int setId = (int)tblModDet.GetInteger(MODDETFields.MSET_ID);
                SortedList<int, int> items;
                if (!setItems.TryGetValue(setId, out items))
                {
                    items = new SortedList<int, int>();
                    setItems.Add(setId, items);
                }
                items[(int)tblModDet.GetInteger(MODDETFields.SEQ_NO)] = (int)tblModDet.GetInteger(MODDETFields.REF_NO);
                tblModDet.Skip(1);
            }

            tblSideSel.GoTop();
            while (!tblSideSel.EOF())
            {
                int refNo = (int)tblSideSel.GetInteger(SIDESELFields.REF_NO);
                int setId = (int)tblSideSel.GetInteger(SIDESELFields.SIDE_REF);
                SortedList<int, int> items;
                if (setItems.TryGetValue(setId, out items))
                {
                    string groupId = string.Format("{0}-SCREEN{1}", refNo, tblSideSel.GetInteger(SIDESELFields.MODSCREEN));
                    string name;
                    if (!setNames.TryGetValue(setId, out name) || name == "")
                        name = "Modifiers";
                    ItemModifierGroup group = new ItemModifierGroup(groupId, refNo.ToString(), name);
                    foreach (KeyValuePair<int, int> item in items)
                    {
                        group.AddModifier(groupId + "-" + item.Value, item.Value.ToString()).SortIndex = item.Key;
                    }
                    List<ItemModifierGroup> itemGroups;
                    if (!groups.TryGetValue(refNo, out itemGroups))
                    {
                        itemGroups = new List<ItemModifierGroup>();
                        groups.Add(refNo, itemGroups);
                    }
                    itemGroups.Add(group);
                }
                tblSideSel.Skip(1);
            }
            return groups;
        }

        /// <summary>
        /// Rebuilds listItems, listDeleteItems and arAliasRefs from MENU. A MENU row is the menu
        /// slot REF_NO (30 to a page); a slot with ALIAS_REF shows that item and is no item itself.
        /// Named, active items go to listItems when they are web items (WEB_ITEM) or SyncAllItems is
        /// set, marked available for SkyTab ordering as WEB_ITEM says; the other items go to
        /// listDeleteItems. Prices are the non-zero PRICE1-PRICE14, with ids "1"-"14"; taxes are
        /// those of the item's page type (pageTypes, see FillPageTypes).
        /// </summary>
        private void BuildItems()
        {
            RMLog("Building items list...");
            bool syncAllItems = SyncAllItems;
            bool useOOAlias = UseOOAlias;
            int maxDescriptionLength = MaxItemDescriptionLength;

            lock (listItems)
            {
                listItems.Clear();
                listDeleteItems.Clear();

                ApolloTable tblMenu = CreateTable(RMTables.MENU);
                ApolloTable tblWebMenu = CreateTable(RMTables.WEBMENU);
                ApolloTable tblPages = CreateTable(RMTables.PAGES);
                ApolloTable tblSideSel = CreateTable(RMTables.SIDESEL);
                ApolloTable tblModSet = CreateTable(RMTables.MODSET);
                ApolloTable tblModDet = CreateTable(RMTables.MODDET);
                try
                {
                    Dictionary<int, List<ItemModifierGroup>> modifierGroups = LoadModifierGroups(tblSideSel, tblModSet, tblModDet);

                    arAliasRefs = new string[tblMenu.RecCount() + 1];
                    tblMenu.GoTop();
                    while (!tblMenu.EOF())
                    {
                        int refNo = (int)tblMenu.GetInteger(MENUFields.REF_NO);
                        int aliasRef = (int)tblMenu.GetInteger(MENUFields.ALIAS_REF);
                        if (refNo > 0 && refNo < arAliasRefs.Length)
                            arAliasRefs[refNo] = (aliasRef > 0 ? aliasRef : refNo).ToString();

                        if (aliasRef <= 0)
                        {
                            string id = refNo.ToString();
                            string name = tblMenu.GetTrimString(MENUFields.DESCRIPT);
                            string pageNum = tblMenu.GetTrimString(MENUFields.PAGE_NUM);
                            bool isModifier = RMHelpers.IsRefNoModifier(refNo);
                            bool webItem = tblMenu.GetBoolean(MENUFields.WEB_ITEM);

                            if (name == "" || tblMenu.GetBoolean(MENUFields.INACTIVE) || !(webItem || syncAllItems))
                            {
                                listDeleteItems.Add(new Item(id, "", pageNum, isModifier));
                            }
                            else
                            {
                                string description = name;
                                if (tblWebMenu != null)
                                {
                                    tblWebMenu.Go(refNo);
                                    if (tblWebMenu.GetInteger(WEBMENUFields.REF_NO) == refNo)
                                    {
                                        string alias = tblWebMenu.GetTrimString(WEBMENUFields.OOALIAS);
                                        if (useOOAlias && alias != "")
                                            name = alias;
                                        string longDesc = tblWebMenu.GetTrimString(WEBMENUFields.LONG_DESC);
                                        description = longDesc != "" ? longDesc : name;
                                    }
                                }
                                if (description.Length > maxDescriptionLength)
                                    description = description.Substring(0, maxDescriptionLength);

                                Item item = new Item(id, name, pageNum, isModifier);
                                item.Description = description;
                                item.IsAvailableOnline = webItem;
                                item.Prices.ItemId = id;
                                for (int level = 1; level <= 14; level++)
                                {
                                    int price = AlrizoPrice(tblMenu.GetDouble("PRICE" + level));
                                    if (level == 1)
                                        item.Prices.DefaultPrice = price;
                                    if (price != 0)
                                        item.Prices.AddPrice(level.ToString(), "Price " + level, price);
                                }

                                int page;
                                PageType pageType;
                                if (tblPages != null && int.TryParse(pageNum, out page) && page > 0)
                                {
                                    tblPages.Go(page);
                                    if (pageTypes.TryGetValue((int)tblPages.GetInteger(PAGESFields.PAGE_TYPE), out pageType) && pageType.Taxes != null)
                                    {
                                        foreach (string tax in pageType.Taxes)
                                            item.AddTax(tax);
                                    }
                                }

                                List<ItemModifierGroup> groups;
                                if (modifierGroups.TryGetValue(refNo, out groups))
                                    item.ModifierGroups = groups;

                                item.AddMeta(RMConsts.AvailableForSkyTabOrdering, RMConsts.AvailableForSkyTabOrdering, MetadataType.Boolean, webItem.ToString());
                                listItems.Add(item);
                            }
                        }
                        tblMenu.Skip(1);
                    }
                }
                finally
                {
                    RMHelpers.FreeAndNull(ref tblMenu);
                    RMHelpers.FreeAndNull(ref tblWebMenu);
                    RMHelpers.FreeAndNull(ref tblPages);
                    RMHelpers.FreeAndNull(ref tblSideSel);
                    RMHelpers.FreeAndNull(ref tblModSet);
                    RMHelpers.FreeAndNull(ref tblModDet);
                }
            }
            RMLog(string.Format("Done building items list: {0} items, {1} to delete.", listItems.Count, listDeleteItems.Count));
        }

        #endregion

        /// <summary>
        /// Sends the EMPLOYEE rows whose EMP_NO is in the list, or all of them for a null or empty
        /// list: upserted, or deleted for SyncAct.Delete.
        /// </summary>
        private BrandResult BuildAndSendEmployeeParams(List<string> employeesToSync, SyncAct action)
        {
            BrandResult result = new BrandResult();
            List<Employee> employees = new List<Employee>();
            if (employeesToSync == null)
                employeesToSync = new List<string>();

            RMLog("Sending employees...");
            try
            {
                bool usePOSName = RMHelpers.UseEmployeePOSName();
                ApolloTable tblEmp = CreateTable(RMTables.EMPLOYEE);
                try
                {
                    tblEmp.GoTop();
                    while (!tblEmp.EOF())
                    {
                        string empNo = tblEmp.GetTrimString(EMPLOYEEFields.EMP_NO);
                        if (employeesToSync.Count == 0 || employeesToSync.Contains(empNo))
                        {
                            // Named as at login: the POS name when configured, else EMP_NAME.
                            string name = usePOSName ? tblEmp.GetTrimString(EMPLOYEEFields.EMP_NAME2) : "";
                            if (name == "")
                                name = tblEmp.GetTrimString(EMPLOYEEFields.EMP_NAME);
                            if (name == "")
                                name = "Employee #" + empNo;

                            Employee employee = new Employee(empNo, name, "", DateTime.MinValue, tblEmp.GetBoolean(EMPLOYEEFields.EMP_ACTIVE));
                            employee.Email = tblEmp.GetTrimString(EMPLOYEEFields.EMP_EMAIL);
                            string phone = tblEmp.GetTrimString(EMPLOYEEFields.EMP_PHONE);
                            if (phone != "")
                                employee.AddPhone(empNo, PhoneType.Home, phone);
                            // Job classes EMP_JC1 to EMP_JC5; 0 is none.
                            for (int i = 1; i <= 5; i++)
                            {
                                int jobNo = (int)tblEmp.GetInteger("EMP_JC" + i);
                                if (jobNo > 0)
                                    employee.AddJob(string.Format("{0}_{1}", empNo, jobNo), jobNo.ToString());
                            }
                            employees.Add(employee);
                        }
                        tblEmp.Skip(1);
                    }
                }
                finally
                {
                    RMHelpers.FreeAndNull(ref tblEmp);
                }

                foreach (Employee employee in employees)
                {
                    RMLog(employee.ToString());
                }
                result = OnSendEmployees(action == SyncAct.Delete ? "delete" : "upsert", employees);
                RMLog("Done sending employees!");
            }
            catch (Exception ex)
            {
                result.SetError(string.Format("Exception: [{0}]", ex.Message));
                RMLog("Exception when sending employees: " + ex.Message);
            }
            return result;
        }
    }
}
