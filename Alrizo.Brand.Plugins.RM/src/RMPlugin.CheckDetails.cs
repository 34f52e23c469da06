/*
 * Builds check objects for a set of bills from the point-of-sale sale, item, payment, menu,
 * employee and table files, and sends menu items, revenue centers and sales through the OnSend
 * methods. GetChecksForBillNumbers first asks PosLink to update totals for the given record
 * numbers and may drop bills that failed to update. It then walks the sale table backwards from
 * its last record, building one Check per wanted bill from GetPaymentsForBill,
 * GetOrderDescription, FillItemDetailsInCheck and GetEmployeeName. Money is carried as the values
 * AlrizoPrice returns, and payment amounts are integer hundredths. Every helper that opens a table
 * frees it in a finally block through RMHelpers.FreeAndNull, and the BuildAndSend methods turn
 * exceptions into an error on the returned BrandResult.
 */
using Apollo;
using Alrizo.Brand.Interfaces;
using Alrizo.Objects;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alrizo.Brand.Plugins
{
    public partial class RMPlugin : IBrandPlugin
    {
        /// <summary>
        /// Sums BASE_AMT over the non-deleted records of the payments table opened for billNo, and
        /// sums TIP_AMT into nTotalTipsPayed. Records flagged as deleted are still in the table, so
        /// they are tested and skipped rather than never visited. If the table cannot be opened,
        /// both the result and the tip total are 0.
        /// </summary>
        private double GetBillPayedAmount(int billNo, out double nTotalTipsPayed)
        {
            double payedAmount = 0;
            nTotalTipsPayed = 0;
            ApolloTable tblPayments = CreatePaymentsTable(billNo);

            // Both totals are already zeroed here, so this early return gives the caller 0 for the
            // amount and 0 for the tips.
            if (!IsTableOpen(tblPayments))
                return 0;

            try
            {
                // This is a full scan from the first record, stepping with Skip(1) until EOF, so
                // every payment record in the opened table is counted once.
                tblPayments.GoTop();
                while (!tblPayments.EOF())
                {
                    if (!tblPayments.Deleted())
                    {
                        payedAmount = payedAmount + tblPayments.GetDouble(PMTFields.BASE_AMT);
                        nTotalTipsPayed += tblPayments.GetDouble(PMTFields.TIP_AMT);
                    }

                    tblPayments.Skip(1);
                }

            }
            finally
            {
                // Runs even when a read throws, so the payments table is released on every path
                // out of the loop.
                RMHelpers.FreeAndNull(ref tblPayments);
            }

            return payedAmount;
        }

        /// <summary>
        /// Finds the employee in two steps. It first tries Locate with an EMP_NO expression. If the
        /// current record still has a different EMP_NO, it tries Go(employeeID), treating the id as
        /// a record number. The result counts only if the record finally reached has the same
        /// EMP_NO. Otherwise it returns "(unknown)". For example, employee 7 whose name is blank
        /// gives "Employee 7". The shared table is left positioned on whatever record the search
        /// reached.
        /// </summary>
        private string GetEmployeeName(int employeeID, ApolloTable tblEmployee)
        {
            string sEmployeeName = "(unknown)";

            tblEmployee.Locate(string.Format("{0}=={1}", EMPLOYEEFields.EMP_NO, employeeID), 0, false);
            // The EMP_NO comparison is the only test of whether Locate succeeded. Its return value
            // is not used.
            if (tblEmployee.GetInteger(EMPLOYEEFields.EMP_NO) != employeeID)
                tblEmployee.Go(employeeID);

            if (tblEmployee.GetInteger(EMPLOYEEFields.EMP_NO) == employeeID)
            {
                sEmployeeName = tblEmployee.GetTrimString(EMPLOYEEFields.EMP_NAME);
                if (sEmployeeName == "")
                    sEmployeeName = String.Format("Employee {0}", employeeID);
            }

            return sEmployeeName;
        }

        /// <summary>
        /// Positions the menu table with Go(nRefNo), so the ref number is used as a record number,
        /// and then checks that REF_NO on that record really matches. A miss or a blank description
        /// gives "Item 1020" for ref 1020. When UseOOAlias is set, a non-empty OOALIAS on the
        /// matching web menu record overrides either result. Both tables are left moved, and
        /// callers that keep reusing them rely only on this method's own Go calls.
        /// </summary>
        private string GetItemName(ApolloTable tblMenu, ApolloTable tblWebMenu, int nRefNo)
        {
            tblMenu.Go(nRefNo);
            string sName = "";

            if (tblMenu.GetInteger(MENUFields.REF_NO) == nRefNo)
            {
                sName = tblMenu.GetTrimString(MENUFields.DESCRIPT);
                if (sName == "")
                    sName = String.Format("Item {0}", nRefNo);

            }
            else
            {
                sName = String.Format("Item {0}", nRefNo);
            }


            // The alias check runs after the fallback name is chosen, so an item missing from the
            // menu table can still be named by its web menu alias.
            if (UseOOAlias)
            {
                tblWebMenu.Go(nRefNo);
                if (tblWebMenu.GetInteger(WEBMENUFields.REF_NO) == nRefNo)
                {
                    string sAlias = tblWebMenu.GetTrimString(WEBMENUFields.OOALIAS);
                    if (!string.IsNullOrEmpty(sAlias))
                        sName = sAlias;
                }
            }
            return sName;
            
        }

        /// <summary>
        /// SpecifyKind relabels the value as UTC without shifting it, so any Kind the input had is
        /// ignored. For example, an unspecified 12:00 is read as 12:00 UTC before it is converted
        /// to the machine's local time.
        /// </summary>
        public static DateTime ToLocalTime(DateTime utc)
        {
            return DateTime.SpecifyKind(utc, DateTimeKind.Utc).ToLocalTime();
        }

        /// <summary>
        /// The mirror of ToLocalTime: the value is relabelled as local time, whatever its Kind was,
        /// and then shifted to UTC.
        /// </summary>
        public static DateTime ToUTC(DateTime local)
        {
            return DateTime.SpecifyKind(local, DateTimeKind.Local).ToUniversalTime();
        }

        /// <summary>
        /// Joins the record's date string and trimmed time string and parses them with a fixed
        /// US-style pattern under the invariant culture. A blank time becomes midnight. The parsed
        /// value has Kind Unspecified, so ToUniversalTime treats it as the machine's local time
        /// when shifting it to UTC.
        /// </summary>
        private DateTime GetDateTime(ApolloTable tblTable, string sDateField, string sTimeField)
        {
            string sDate = tblTable.GetDateString(sDateField);
            string sTime = tblTable.GetTrimString(sTimeField);
            if (string.IsNullOrEmpty(sTime))
                sTime = "00:00:00";

            // ParseExact throws a FormatException unless both parts match the pattern exactly, for
            // example a time without seconds. Inside GetChecksForBillNumbers that exception ends
            // the whole check loop, and that method's finally block still frees its tables.
            DateTime res = DateTime.ParseExact(sDate + " " + sTime, "MM/dd/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            return res.ToUniversalTime();
        }

        /// <summary>
        /// Sends an UpdateTotalByRecNo request through PosLink for the comma-separated record
        /// numbers, which are inserted into the XML as given. The employee number and RMStation
        /// identify the caller, and the other numeric arguments are passed as zero. The long
        /// response is returned whatever the outcome, because GetChecksForBillNumbers parses it for
        /// the record numbers that failed.
        /// </summary>
        private string PosLinkUpdateTotals(string sRecNumbers, int nEmpNo)
        {
            PosLink poslink = new PosLink(dbName);
            string sPosLinkRequest = "<RMRequest action=\"UpdateTotalByRecNo\">";
            sPosLinkRequest += "<Params>";
            sPosLinkRequest += string.Format("<RecNos>{0}</RecNos>", sRecNumbers);
            sPosLinkRequest += "</Params>";
            sPosLinkRequest += "</RMRequest>";

            poslink.AlrizoOperation(nEmpNo, 0, 0, 0, 0, 0, RMStation, sPosLinkRequest);
            return poslink.POSLinkOpLongResponse;// Get the response in any case, to get the list of unhandled RecNos
        }

        /// <summary>
        /// Fills four display fields from the current sale record, depending on SALE_TYPE. Dine-in
        /// gives a table label such as "Tbl 5" or "Tbl 5:2" for seat 2. It prefers the STAT table
        /// name when the STAT record at that table number matches and has a name, and it takes the
        /// section from TABLE_GRP and the custom name from NOTE. A bar tab or delivery gives "Tab
        /// 12. " or "Dlv 12. " from TRANS_ID, with a fixed section and NOTE appended. Any other
        /// sale type leaves everything empty except Table, which gets the note.
        /// </summary>
        private void GetOrderDescription(ApolloTable tblSLS, ApolloTable tblStat, out string TableId, out string CustomName, out string Table, out string SectionId)
        {
            TableId = "";
            CustomName = "";
            Table = "";
            SectionId = "";

            if (tblSLS.GetInteger(SLSFields.SALE_TYPE) == (int)ESaleType.DINE_IN)
            {
                string sTable = tblSLS.GetTrimString(SLSFields.TABLE);
                // TABLE is read twice: once as text for TableId and the label, and once as a
                // number to position the STAT table with Go.
                int nTable = (int)tblSLS.GetInteger(SLSFields.TABLE);
                TableId = sTable;
                tblStat.Go(nTable);

                if (tblSLS.GetTrimString(SLSFields.NOTE) != "")
                {
                    CustomName = tblSLS.GetTrimString(SLSFields.NOTE);
                }

                if ((tblStat.GetInteger(STATFields.TABLE_NO) == nTable) && (tblStat.GetTrimString(STATFields.TABLE_NAME) != ""))
                    sTable = tblStat.GetTrimString(STATFields.TABLE_NAME);

                SectionId = tblStat.GetTrimString(STATFields.TABLE_GRP);

                // Seat 0 means the whole table, so the seat suffix is left off. Both dine-in
                // branches return here, so the note is never appended to a dine-in label.
                if (tblSLS.GetInteger(SLSFields.SEAT_NO) == 0)
                {
                    Table = String.Format("Tbl {0}", sTable); 
                    return;
                }

                Table = String.Format("Tbl {0}:{1}", sTable, tblSLS.GetTrimString(SLSFields.SEAT_NO));
                return;
            }

            if (tblSLS.GetInteger(SLSFields.SALE_TYPE) == (int)ESaleType.BAR_TAB)
            {
                Table = String.Format("Tab {0}. ", tblSLS.GetTrimString(SLSFields.TRANS_ID));
                TableId = tblSLS.GetTrimString(SLSFields.TRANS_ID);
                SectionId = "Tabs";
            }
            else if (tblSLS.GetInteger(SLSFields.SALE_TYPE) == (int)ESaleType.DELIVERY)
            {
                Table = String.Format("Dlv {0}. ", tblSLS.GetTrimString(SLSFields.TRANS_ID));
                TableId = tblSLS.GetTrimString(SLSFields.TRANS_ID);
                SectionId = "Delivery";
            }

            // Only non-dine-in sales reach this point. For example, a bar tab with TRANS_ID 12 and
            // the note "patio" ends up as "Tab 12. patio".
            if (tblSLS.GetTrimString(SLSFields.NOTE) != "")
            {
                Table = Table + tblSLS.GetTrimString(SLSFields.NOTE);
            }
        }

        /// <summary>
        /// Adds the bill's item lines to check and adds their values onto check.Subtotal, which the
        /// caller zeroes first. It queries the TX table for BILL_NO and walks the rows in the order
        /// they come. Each row starts a CheckItem, and any modifier rows that follow it directly,
        /// as judged by RMHelpers.IsRefNoModifier on REF_NO, are attached to that item. Modifiers
        /// therefore depend on following their parent in table order. A modifier row that comes
        /// first in the result becomes an item of its own.
        /// </summary>
        private void FillItemDetailsInCheck(Check check, int nCurrentBillNo, ApolloTable tblSLS, ApolloTable tblMenu, ApolloTable tblWebMenu)
        {
            string ModifierName = "";
            double modifierPrice = 0;
            double modifierQuantity = 0;
            double sumPaid = 0;
            double quantity = 0;

            ApolloTable tblTX = CreateTXTable(tblSLS);


            if (IsTableOpen(tblTX))
            {
                try
                {
                    tblTX.Query(String.Format("{0}=={1}", TXFields.BILL_NO, nCurrentBillNo));
                    if (tblTX.QueryRecCount() > 0)
                    {
                        tblTX.GoTop();

                        while (!tblTX.EOF())
                        {
                            CheckItem item = new CheckItem();
                            // The record number keeps line ids unique even when the same product
                            // appears twice on a bill. For example, record 314 holding ref 1020
                            // gives "314-1020".
                            item.Id = string.Format("{0}-{1}",
                                        tblTX.RecNo,
                                        tblTX.GetInteger(TXFields.REF_NO)
                                    );
                            item.ItemId = tblTX.GetTrimString(TXFields.REF_NO);
                            item.Guest = tblTX.GetTrimString(TXFields.SEAT_NO);
                            // Seat 0 means the line is not tied to a guest, so it is reported as
                            // an empty guest.
                            if (item.Guest == "0")
                                item.Guest = "";
                            try
                            {
                                item.SpecialRequest = tblTX.GetTrimString(TXFields.SPEC_INST);
                            }
                            catch (Exception)
                            { } // in older versions this field might not exist

                            // The DISC_ADJ adjustment is read from the TX record through the
                            // SDETFields name. If that read throws, the full PRICE_PAID is used
                            // instead. For example, PRICE_PAID 10.00 with DISC_ADJ 2.00 gives 8.00
                            // per unit.
                            try
                            {
                                sumPaid = tblTX.GetDouble(TXFields.PRICE_PAID) - tblTX.GetDouble(SDETFields.DISC_ADJ);
                            }
                            catch (Exception)
                            {
                                sumPaid = tblTX.GetDouble(TXFields.PRICE_PAID);
                            }
                            quantity = tblTX.GetDouble(TXFields.QUANTY);
                            item.Quantity = (decimal)quantity;
                            // Price is the line total, not the unit price. With 8.00 per unit and
                            // a quantity of 2, both item.Price and the subtotal grow by
                            // AlrizoPrice(16.00).
                            item.Price = AlrizoPrice((sumPaid * (double)item.Quantity));
                            item.Name = GetItemName(tblMenu, tblWebMenu, (int)tblTX.GetInteger(TXFields.REF_NO));

                            check.Subtotal += AlrizoPrice(sumPaid * quantity);

                            // The outer loop has no step of its own. This Skip, and the one inside
                            // the modifier loop, are what move to the next row, so every pass
                            // moves forward at least once and the loop reaches EOF.
                            tblTX.Skip(1);

                            if (!tblTX.EOF() && RMHelpers.IsRefNoModifier(tblTX.GetInteger(TXFields.REF_NO)))
                            {
                                if (item.ModifierGroups == null)
                                    item.ModifierGroups = new List<CheckItemModifierGroup>();

                                while (!tblTX.EOF() && RMHelpers.IsRefNoModifier(tblTX.GetInteger(TXFields.REF_NO)))
                                {
                                    CheckItemModifierGroup cg = null;

                                    // Modifiers are grouped by the item they modify plus their
                                    // screen, for example "1020-SCREEN3". A new group is created
                                    // only when none in the list has that key, so each key appears
                                    // once on an item.
                                    string modifierGroupId = tblTX.GetTrimString(TXFields.MODOF) + "-SCREEN" + tblTX.GetInteger(TXFields.MODSCREEN).ToString();
                                    foreach (var mod in item.ModifierGroups)
                                    {
                                        if (mod.ItemModifierId == modifierGroupId)
                                            cg = mod;
                                    }
                                    if (cg == null)
                                    {
                                        cg = new CheckItemModifierGroup();
                                        cg.Name = "Modifiers:";
                                        cg.ItemModifierId = modifierGroupId;
                                        item.ModifierGroups.Add(cg);
                                    }

                                    ModifierName = GetItemName(tblMenu, tblWebMenu, (int)tblTX.GetInteger(TXFields.REF_NO));
                                    // The modifier name is recorded on the item itself as well as
                                    // in the group list below.
                                    item.AddModifier(ModifierName);


                                    // Modifier rows use PRICE_PAID without the DISC_ADJ
                                    // adjustment. item.Price grows by the unit price only, while
                                    // the subtotal grows by price times quantity. For example,
                                    // 0.50 at quantity 2 adds AlrizoPrice(0.50) to the item and
                                    // AlrizoPrice(1.00) to the subtotal.
                                    modifierPrice = tblTX.GetDouble(TXFields.PRICE_PAID);
                                    modifierQuantity = tblTX.GetDouble(TXFields.QUANTY);

                                    item.Price = item.Price + AlrizoPrice(modifierPrice); // modifier price
                                    check.Subtotal = check.Subtotal + AlrizoPrice(modifierPrice * modifierQuantity); // modifier sum


                                    CheckItemModifierItem modifierItem = new CheckItemModifierItem();
                                    modifierItem.ItemId = tblTX.GetTrimString(TXFields.REF_NO);
                                    modifierItem.Name = ModifierName;
                                    // The modifier reports the parent item's quantity, not the
                                    // QUANTY of its own row.
                                    modifierItem.Quantity = item.Quantity;
                                    cg.Modifiers.Add(modifierItem);

                                    tblTX.Skip(1);

                                }
                            }
                            check.Items.Add(item);
                        }
                    }
                }
                finally
                {
                    if (tblTX != null)
                        RMHelpers.FreeAndNull(ref tblTX);
                }
            }
        }

        /// <summary>
        /// Builds a Check for each bill in BillNumbers, in descending record order. BillNumbers is
        /// sorted and may be shortened in place, so the caller's list changes. sRecNumbers must
        /// list the sale record numbers in the same order as BillNumbers, because an index in one
        /// is used to remove from the other. All tables are opened up front and freed together in
        /// the finally block, even when the build throws.
        /// </summary>
        private List<Check> GetChecksForBillNumbers(List<int> BillNumbers, string sRecNumbers, int nEmpNo)
        {
            List<Check> allChecks = new List<Check>();

            ApolloTable tblSLS = CreateSLSTable();
            ApolloTable tblEmployee = CreateTable(RMTables.EMPLOYEE);
            ApolloTable tblMenu = CreateTable(RMTables.MENU);
            ApolloTable tblWebMenu = CreateTable(RMTables.WEBMENU);
            ApolloTable tblStat = CreateTable("STAT11.DBF");
            ApolloTable tblBarTab = CreateTable(RMTables.BARTAB);
            ApolloTable tblRevenueCenters = CreateTable(RMTables.REVCENT);
            GetCurrentSession();
            try
            {
                // PosLink is asked to update the totals before any sale record is read here. Its
                // response is kept so that failed records can be left out below.
                string lastJSonPosLinkOpRes = PosLinkUpdateTotals(sRecNumbers, nEmpNo);

                try
                {
                    // When the POS is set to hide orders it has open, bills whose records PosLink
                    // could not update are removed. For example, sRecNumbers "40,41,42" with
                    // BillNumbers [100,101,102] and failure [41] finds index 1 and removes bill
                    // 101.
                    if (RMHelpers.HideOrdersOpenedInPOS())
                    {
                        List<int> unHandleRecNo = RMHelpers.GetListOfFailedToUpdateRecNos(lastJSonPosLinkOpRes);

                        List<int> indexesToRemove = new List<int>();

                        if (unHandleRecNo.Count > 0)
                        {
                            // int.Parse throws on a blank or non-numeric entry. The catch below
                            // then logs the error, and no bill is removed, because removal happens
                            // only after every index has been found.
                            List<int> listRecNos = sRecNumbers.Split(',').Select(int.Parse).ToList();
                            if (listRecNos == null)
                                listRecNos = new List<int>();

                            for (int i = 0; i < unHandleRecNo.Count; i++)
                            {
                                int index = listRecNos.IndexOf(unHandleRecNo[i]);
                                if (index >= 0)
                                    indexesToRemove.Add(index); // Found the unhandled RecNo
                            }
                        }
                        
                        // I must sort this list because we can't remove irregardless the order.
                        indexesToRemove.Sort((x, y) => x.CompareTo(y));

                        // So start from the end and delete to the beginning. This will not mess the order.
                        for (int i = indexesToRemove.Count - 1; i >= 0; i--)
                        {
                            BillNumbers.RemoveAt(indexesToRemove[i]);
                        }
                    }
                    
                }
                catch (Exception e)
                {
                    RMLog("Exception caught when removing tables from the available list: " + e.Message);
                }

                // Sorting ascending makes the first entry the smallest wanted bill. That value is
                // the stop point for the backwards scan.
                BillNumbers.Sort((x, y) => x.CompareTo(y));

                // With no bills left, int.MaxValue makes the loop condition fail on the first
                // test, so no records are read.
                int startIndex = int.MaxValue;
                if (BillNumbers.Count > 0)
                {
                    startIndex = BillNumbers[0];
                }

                // The scan runs from the last sale record backwards. It relies on bill numbers
                // rising with record order, so it can stop once it passes below the smallest
                // wanted bill. The loop test uses the bill number read on the previous pass, so
                // one record below startIndex is read before the loop ends.
                tblSLS.GoBottom();

                int nCurrentBillNo = (int)tblSLS.GetInteger(SLSFields.BILL_NO);


                while (!tblSLS.BOF() && (nCurrentBillNo >= startIndex))
                {
                    nCurrentBillNo = (int)tblSLS.GetInteger(SLSFields.BILL_NO);
                    if (BillNumbers.Contains(nCurrentBillNo))
                    {
                        RMLog("BILL_NO = " + nCurrentBillNo.ToString());
                        Check newCheck = new Check();
                        // These totals hold integer hundredths, the same unit as
                        // CheckPayment.Amount and Tip.
                        int billAmountPaid = 0;
                        int totalTipsPayed = 0;
                        int totalCashTipsPayed = 0;
                        int sumPaymentWithTipsAndSurcharge = 0;
                        double realPaidSumFromAmountPaid = 0;
                        double realPaidSumFromTipAmount = 0;
                        int totalSurcharge = 0;

                        List<RMPayment> allPayments = GetPaymentsForBill(tblSLS);

                        foreach (RMPayment currentPayment in allPayments)
                        {
                            totalTipsPayed += currentPayment.checkPayment.Tip;

                            if (currentPayment.checkPayment.PaymentType == CheckPaymentType.Cash)
                            {
                                totalCashTipsPayed += currentPayment.checkPayment.Tip;
                                // Cash tips are folded into the cash amount and zeroed, so a cash
                                // payment reports one amount; AmountPaid below leaves them out of
                                // the tips it adds. Ordering matters: the tip must be read before
                                // it is cleared.
                                currentPayment.checkPayment.Amount += currentPayment.checkPayment.Tip;
                                sumPaymentWithTipsAndSurcharge += currentPayment.checkPayment.Amount;
                                currentPayment.checkPayment.Tip = 0;
                            }

                            totalSurcharge += currentPayment.Surcharge;

                            billAmountPaid += currentPayment.checkPayment.Amount;
                            newCheck.Payments.Add(currentPayment.checkPayment);
                        }

                        // Payment amounts are integer hundredths. For example, 1250 becomes 12.50
                        // here, then passes back through AlrizoPrice.
                        realPaidSumFromAmountPaid = (double)billAmountPaid / 100;
                        // Cash tips are subtracted because they are already inside the cash
                        // amounts. For example, a card payment of 2000 with a 300 tip plus a cash
                        // payment of 1000 with a 200 tip gives 3200 paid and 300 card tips, so
                        // AmountPaid is AlrizoPrice(35.00).
                        realPaidSumFromTipAmount = (double)(totalTipsPayed - totalCashTipsPayed) / 100;


                        newCheck.OrderType = RMHelpers.GetOrderTypeString((int)tblSLS.GetInteger(SLSFields.SALE_TYPE));
                        newCheck.AmountPaid = AlrizoPrice(realPaidSumFromAmountPaid + realPaidSumFromTipAmount);
                        newCheck.Employee = GetEmployeeName((int)tblSLS.GetInteger(SLSFields.WAITER), tblEmployee);
                        // The waiter number is taken as untrimmed text here, while the name lookup
                        // uses the same field as an integer.
                        newCheck.EmployeeId = tblSLS.GetString(SLSFields.WAITER);
                        newCheck.GuestCount = (int)tblSLS.GetInteger(SLSFields.PEOPLE_NO);
                        newCheck.Id = tblSLS.GetTrimString(SLSFields.BILL_NO);
                        newCheck.OpenedAt = GetDateTime(tblSLS, SLSFields.DATE, SLSFields.OPEN_TIME);
                        newCheck.Order = (int)tblSLS.GetInteger(SLSFields.BILL_NO);

                        // A sale counts as closed when it has a BILL_TIME. An open sale keeps the
                        // default Status of a new Check.
                        bool isTransactionClosed = !string.IsNullOrEmpty(tblSLS.GetTrimString(SLSFields.BILL_TIME));
                        if (isTransactionClosed)
                            newCheck.Status = CheckStatusType.Closed;

                        newCheck.Gratuity = AlrizoPrice(tblSLS.GetDouble(SLSFields.AUTO_GRAT));
                        newCheck.AddMeta("RMSALE_TYPE", "RMSALE_TYPE", MetadataType.String, tblSLS.GetTrimString(SLSFields.SALE_TYPE));

                        string sTableId, sTable, sCustomName, sSectionId;
                        GetOrderDescription(tblSLS, tblStat, out sTableId, out sCustomName, out sTable, out sSectionId);

                        newCheck.TableId = sTableId;
                        newCheck.Table = sTable;
                        newCheck.CustomName = sCustomName;
                        newCheck.SectionId = sSectionId;

                        double nTotal = tblSLS.GetDouble(SLSFields.TOTAL);
                        double nTaxes = tblSLS.GetDouble(SLSFields.TAXES);
                        double nSurcharge = tblSLS.GetDouble(SLSFields.SURCHARGE);
                        double nSurcharge0 = tblSLS.GetDouble(SLSFields.SURCHARGE0);
                        double nAutoTip = tblSLS.GetDouble(SLSFields.AUTO_GRAT);

                        newCheck.Total = AlrizoPrice(nTotal + nTaxes + nAutoTip);
                        if (isTransactionClosed == false)
                        {
                            if (AlrizoPrice(realPaidSumFromAmountPaid) < (AlrizoPrice(nTotal) + AlrizoPrice(nTaxes) + AlrizoPrice(nSurcharge) + totalSurcharge))
                            {
                                newCheck.AmountDue = AlrizoPrice(nTotal + nTaxes - realPaidSumFromAmountPaid + nAutoTip + nSurcharge0 - nSurcharge);
                            }
                            else
                                newCheck.AmountDue = AlrizoPrice(nAutoTip - realPaidSumFromTipAmount);
                        }
                        else
                        {
                            newCheck.AmountDue = 0;
                            newCheck.Total = AlrizoPrice(realPaidSumFromAmountPaid + realPaidSumFromTipAmount);
                        }

                        if (newCheck.AmountDue < 0)
                            newCheck.AmountDue = 0;
                        newCheck.Taxes = AlrizoPrice(tblSLS.GetDouble(SLSFields.TAXES));

                        // FillItemDetailsInCheck adds onto Subtotal, so it must start from zero
                        // for each check.
                        newCheck.Subtotal = 0;

                        FillItemDetailsInCheck(newCheck, nCurrentBillNo, tblSLS, tblMenu, tblWebMenu);

                        int nSurchargeReal = AlrizoPrice(tblSLS.GetDouble(SLSFields.SURCHARGE));
                        int nSurchargeReal0 = AlrizoPrice(tblSLS.GetDouble(SLSFields.SURCHARGE0));

                        newCheck.Total = AlrizoPrice(nTotal + nTaxes + nAutoTip + nSurcharge0 - nSurcharge);
                        newCheck.Gratuity = AlrizoPrice(nAutoTip);

                        // Lock state depends on the sale type and TRANS_ID, checked against the
                        // table and bar tab files.
                        newCheck.IsLocked = RMHelpers.IsLocked((int)tblSLS.GetInteger(SLSFields.SALE_TYPE), (int)tblSLS.GetInteger(SLSFields.TRANS_ID), tblStat, tblBarTab);

                        

                        // A discount is inferred only when the items add up to more than the sale
                        // TOTAL after the surcharge is removed. For example, items of 2000 against
                        // AlrizoPrice(TOTAL) of 1800 with no surcharge give nDiscount -200, so
                        // DiscountTotal becomes 200 and Subtotal becomes 1800. A positive
                        // difference leaves the subtotal as it is. SubtotalNoDiscount keeps the
                        // item sum from before any discount.
                        int nSubTotal = AlrizoPrice(nTotal);
                        newCheck.SubtotalNoDiscount = newCheck.Subtotal;
                        if (nSubTotal != (int)newCheck.Subtotal)
                        {
                            int nDiscount = nSubTotal - (int)newCheck.Subtotal - nSurchargeReal;
                            if (nDiscount < 0)
                            {
                                newCheck.DiscountTotal = Math.Abs(nDiscount);
                                newCheck.Subtotal = newCheck.Subtotal - Math.Abs(nDiscount);
                            }
                        }


                        // The advantage program of the sale's revenue center decides below both
                        // the AdvantageType and whether the supplemental fee is attached.
                        int advantageProgram = RMHelpers.GetRevCenterAdvantageProgram(tblRevenueCenters, (int)tblSLS.GetInteger(SLSFields.REV_CENTER));

                        // A supplemental fee item is built whenever SURCHARGE0 is non-zero, but it
                        // is attached to the check only under the supplemental-fee program, as a
                        // one-entry list.
                        if (nSurchargeReal0 != 0)
                        {
                            SupplementalFeeItem supp = new SupplementalFeeItem();
                            supp.Name = SurchargesText;
                            supp.Amount = nSurchargeReal0;
                            if (advantageProgram == RMConsts.ADV_PRG_SUPP_FEE)
                            {
                                newCheck.SupplementalFee = new List<SupplementalFeeItem>();
                                newCheck.SupplementalFee.Add(supp);
                            }
                        }

                        // Defaults to the empty advantage type, and each matching program constant
                        // then replaces it.
                        newCheck.AdvantageType = RMConsts.ADVANTAGE_TYPE_EMPTY_STRING;
                        if (advantageProgram == RMConsts.ADV_PRG_DUAL_PRICING)
                        {
                            newCheck.AdvantageType = RMConsts.ADVANTAGE_TYPE_DUAL_PRICING;
                        }
                        if (advantageProgram == RMConsts.ADV_PRG_CASH_DISCOUNT)
                        {
                            newCheck.AdvantageType = RMConsts.ADVANTAGE_TYPE_CASH_DISCOUNT;
                        }
                        if (advantageProgram == RMConsts.ADV_PRG_SUPP_FEE)
                        {
                            newCheck.AdvantageType = RMConsts.ADVANTAGE_TYPE_SUPPLEMENTAL_FEE;
                        }

                        // The due amount and total reported for the check come from the non-cash
                        // columns of the sale record. A closed check reports RECEIVED as its total
                        // instead.
                        newCheck.AmountDue = AlrizoPrice(tblSLS.GetDouble(SLSFields.NCASHDUE));
                        newCheck.Total = AlrizoPrice(tblSLS.GetDouble(SLSFields.NCASHTOTAL));
                        if (isTransactionClosed == true)
                        {
                            newCheck.Total = AlrizoPrice(tblSLS.GetDouble(SLSFields.RECEIVED));
                        }
                        newCheck.CashAmountDue = AlrizoPrice(tblSLS.GetDouble(SLSFields.CASHDUE));

                        // The separate cash and non-cash totals are filled only when the revenue
                        // center has an advantage program.
                        if (advantageProgram != 0)
                        {
                            newCheck.NonCashTotal = AlrizoPrice(tblSLS.GetDouble(SLSFields.NCASHTOTAL));
                            newCheck.CashTotal = AlrizoPrice(tblSLS.GetDouble(SLSFields.CASHTOTAL));
                        }

                        allChecks.Add(newCheck);
                    }

                    // Steps one record back. When the scan leaves the first record, BOF ends the
                    // loop.
                    tblSLS.Skip(-1);
                }
            }
            finally
            {
                RMHelpers.FreeAndNull(ref tblSLS);
                RMHelpers.FreeAndNull(ref tblEmployee);
                RMHelpers.FreeAndNull(ref tblMenu);
                RMHelpers.FreeAndNull(ref tblStat);
                RMHelpers.FreeAndNull(ref tblBarTab);
                RMHelpers.FreeAndNull(ref tblWebMenu);
                RMHelpers.FreeAndNull(ref tblRevenueCenters);
            }

            return allChecks;
        }

        /// <summary>
        /// Reads every non-deleted record of the payments table opened from the current sale record
        /// into RMPayment wrappers. Each wrapper holds the CheckPayment built by
        /// RMHelpers.GetAlrizoPaymentDetails, the record's BILL_NO and its surcharge passed through
        /// AlrizoPrice. If the table cannot be opened, it logs when a table object exists, frees it
        /// and returns an empty list, so callers never get null.
        /// </summary>
        private List<RMPayment> GetPaymentsForBill(ApolloTable tblSLS)
        {
            List<RMPayment> payments = new List<RMPayment>();
            int nBillNo = (int)tblSLS.GetInteger(SLSFields.BILL_NO);

            ApolloTable tblPayments = CreatePaymentsTable(tblSLS);

            if (!IsTableOpen(tblPayments))
            {
                if(tblPayments != null)
                    RMLog(string.Format("WARNING: Could not get payments for BILL_NO={0}. Table {1} could not be opened!", nBillNo, tblPayments.TableName));
                
                // The table is released on the early return too, since the try/finally below is
                // not reached.
                RMHelpers.FreeAndNull(ref tblPayments);
                return payments;
            }


            try
            {

                tblPayments.GoTop();
                while (!tblPayments.EOF())
                {
                    if (!tblPayments.Deleted())
                    {
                        CheckPayment newCheckPayment = RMHelpers.GetAlrizoPaymentDetails(tblPayments);
                        RMPayment currentPayment = new RMPayment();
                        currentPayment.checkPayment = newCheckPayment;
                        currentPayment.BillNo = (int)tblPayments.GetInteger(PMTFields.BILL_NO);
                        currentPayment.Surcharge = AlrizoPrice(tblPayments.GetDouble(PMTFields.SURCHARGE));

                        payments.Add(currentPayment);
                    }

                    tblPayments.Skip(1);
                }

            }
            finally
            {
                RMHelpers.FreeAndNull(ref tblPayments);
            }


            return payments;
        }

        /// <summary>
        /// Does the same work as the overload above, but opens the payments table from a bill
        /// number. A null table returns an empty list without logging, and a table that will not
        /// open is logged, freed and gives an empty list.
        /// </summary>
        private List<RMPayment> GetPaymentsForBill(int nBillNo)
        {
            List<RMPayment> payments = new List<RMPayment>();

            ApolloTable tblPayments = CreatePaymentsTable(nBillNo);

            if (tblPayments == null)
            {
                return payments;
            }

            if (!IsTableOpen(tblPayments))
            {
                RMLog(string.Format("WARNING: Could not get payments for BILL_NO={0}. Table {1} could not be opened!", nBillNo, tblPayments.TableName));

                RMHelpers.FreeAndNull(ref tblPayments);
                return payments;
            }

            try
            {

                tblPayments.GoTop();
                while (!tblPayments.EOF())
                {
                    if (!tblPayments.Deleted())
                    {
                        CheckPayment newCheckPayment = RMHelpers.GetAlrizoPaymentDetails(tblPayments);
                        RMPayment currentPayment = new RMPayment();
                        currentPayment.checkPayment = newCheckPayment;
                        currentPayment.BillNo = (int)tblPayments.GetInteger(PMTFields.BILL_NO);
                        currentPayment.Surcharge = AlrizoPrice(tblPayments.GetDouble(PMTFields.SURCHARGE));

                        payments.Add(currentPayment);

                    }

                    tblPayments.Skip(1);
                }

            }
            finally
            {
                RMHelpers.FreeAndNull(ref tblPayments);
            }


            return payments;
        }

        /// <summary>
        /// Rebuilds the menu data with BuildMenu and UpdateMenuItemsPriceLevel first, then chooses
        /// what to send. A non-empty itemsToSync selects matching items from listItems. An empty
        /// list means every item: listItems for Default and Upsert, or every record of the MENU
        /// table for Delete. Default sends an upsert and then deletes listDeleteItems. Upsert sends
        /// only the upsert, and Delete sends only the delete. An exception becomes an error on the
        /// returned result instead of propagating.
        /// </summary>
        private BrandResult BuildAndSendRMItemParams(List<string> itemsToSync, SyncAct action)
        {
            BrandResult sendResult = new BrandResult();
            List<Item> itemsToSend = new List<Item>();
            if (itemsToSync == null)
                itemsToSync = new List<string>();

            try
            {
                BuildMenu();
                UpdateMenuItemsPriceLevel();

                if (itemsToSync.Count == 0)
                {
                    if (action == SyncAct.Delete)
                    {
                        // I must send the ALL items to the delete function. So I need all the itemIds from the database.
                        ApolloTable tblMenu = CreateTable(RMTables.MENU);
                        try
                        {
                            tblMenu.GoTop();

                            itemsToSend.Clear();

                            while (!tblMenu.EOF())
                            {
                                bool IsMod = RMHelpers.IsRefNoModifier(tblMenu.GetInteger(MENUFields.REF_NO));
                                itemsToSend.Add(new Item(tblMenu.GetTrimString(MENUFields.REF_NO), "", tblMenu.GetTrimString(MENUFields.PAGE_NUM), IsMod));
                                tblMenu.Skip(1);
                            }
                        }
                        finally
                        {
                            RMHelpers.FreeAndNull(ref tblMenu);
                        }
                    }
                    else
                    {
                        // This assigns the same list object, not a copy, so logging and sending
                        // work on listItems itself.
                        itemsToSend = listItems;
                    }
                }
                else
                {
                    foreach (string itemId in itemsToSync)
                    {
                        // Ids not found in listItems are skipped without any message, so a stale
                        // key sends an empty upsert.
                        Item item = listItems.Find(i => i.Id == itemId);
                        if (item != null)
                        {
                            itemsToSend.Add(item);
                        }
                    }
                }

                if (action == SyncAct.Default || action == SyncAct.Upsert)
                {
                    RMLog(String.Format("Sending {0} items...", itemsToSend.Count));
                    foreach (Item item in itemsToSend)
                    {
                        RMLog(item.ToString());
                    }

                    sendResult = OnSendItems("upsert", itemsToSend);
                    // Under Default, the result of the delete call replaces the result of the
                    // upsert only when the upsert succeeded, so an upsert error is returned.
                    if (action == SyncAct.Default)
                    {
                        RMLog(String.Format("Sending delete action on {0} items...", listDeleteItems.Count));
                        BrandResult deleteResult = OnSendItems("delete", listDeleteItems);
                        if (!sendResult.IsError)
                            sendResult = deleteResult;
                    }
                }

                if (action == SyncAct.Delete)
                {
                    RMLog(String.Format("Deleteing all ({0}) items...", itemsToSend.Count));
                    sendResult = OnSendItems("delete", itemsToSend);
                }

                RMLog("Done sending items!");
            }
            catch (Exception ex)
            {
                sendResult.SetError(String.Format("Exception: [{0}]", ex.Message));
                RMLog("Exception in BuildAndSendRMItem: " + ex.Message);
            }
            return sendResult;
        }

        /// <summary>
        /// Wraps a single sync key as a one-item upsert. If parameters is null or reading Key
        /// throws, the list stays empty, and the call upserts every item. A null Key is still
        /// added, so the list is not empty and only an item whose Id is null could match.
        /// </summary>
        private BrandResult BuildAndSendRMItem(Sync parameters)
        {
            List<string> itemsToSync = new List<string>();
            if (parameters != null)
            {
                try
                {
                    itemsToSync.Add(parameters.Key);
                }
                catch
                {

                }
            }
            return BuildAndSendRMItemParams(itemsToSync, SyncAct.Upsert);
        }

        /// <summary>
        /// Items are synced the same way as by BuildAndSendRMItem, with no extra step.
        /// </summary>
        private BrandResult BuildAndSendItem(Sync parameters)
        {
            return BuildAndSendRMItem(parameters);
        }

        /// <summary>
        /// Wraps a single revenue center key as an upsert. A null parameters object, or a Key that
        /// throws, leaves the list empty, which means every named center.
        /// </summary>
        private BrandResult BuildAndSendRevenueCenter(Sync parameters)
        {
            List<string> centersToSync = new List<string>();
            if (parameters != null)
            {
                try
                {
                    centersToSync.Add(parameters.Key);
                }
                catch
                {

                }
            }
            return BuildAndSendRevenueCenterParams(centersToSync, SyncAct.Upsert);
        }

        /// <summary>
        /// Reads the revenue center table from its current position until EOF and upserts every
        /// center that has an RC_NAME. When centersToSync is not empty, only centers whose
        /// REV_CENTER text is in it are sent. Exceptions, including a failure to create the table,
        /// become an error on the returned result.
        /// </summary>
        private BrandResult BuildAndSendRevenueCenterParams(List<string> centersToSync, SyncAct action)
        {
            Alrizo.Objects.RevenueCenter newRevCenter = null;
            List<Alrizo.Objects.RevenueCenter> revCenters = new List<Alrizo.Objects.RevenueCenter>();
            List<Alrizo.Objects.RevenueCenter> devicesWithoutDevname = new List<Alrizo.Objects.RevenueCenter>();

            RMLog("Sending revenue centers...");

            if (centersToSync == null)
                centersToSync = new List<string>();

            Alrizo.Brand.Interfaces.BrandResult sendResult = new Alrizo.Brand.Interfaces.BrandResult();
            try
            {
                ApolloTable tblRevenueCenters = CreateTable(RMTables.REVCENT);

                try
                {
                    while (!tblRevenueCenters.EOF())
                    {
                        string sDevName = tblRevenueCenters.GetTrimString(REVCENTFields.RC_NAME);
                        string sRevCenter = tblRevenueCenters.GetTrimString(REVCENTFields.REV_CENTER);
                        if (!string.IsNullOrEmpty(sDevName))
                        {
                            if (centersToSync.Count == 0 || centersToSync.Contains(sRevCenter))
                            {
                                newRevCenter = new Alrizo.Objects.RevenueCenter(true, sRevCenter, sDevName);
                                revCenters.Add(newRevCenter);
                            }
                        }
                        else
                        {
                            devicesWithoutDevname.Add(new Alrizo.Objects.RevenueCenter(true, sRevCenter, ""));
                        }

                        tblRevenueCenters.Skip(1);
                    }

                    foreach (Alrizo.Objects.RevenueCenter rc in revCenters)
                    {
                        RMLog(rc.ToString());
                    }

                    // The upsert is the only call sent to the server, whichever action is passed
                    // in.
                    sendResult = OnSendRevenueCenters("upsert", revCenters);
                }
                finally
                {
                    // Logs completion and frees the table even when the send throws. The outer
                    // catch then records the error.
                    RMLog("Done sending revenue centers!");
                    RMHelpers.FreeAndNull(ref tblRevenueCenters);
                }
            }
            catch (Exception ex)
            {
                sendResult.SetError(String.Format("Exception: [{0}]", ex.Message));
                RMLog("EXCEPTION when sending revenue centers: " + ex.Message);
            }
            return sendResult;
        }

        /// <summary>
        /// Turns the sync parameters into session numbers and upserts the sales for them, always
        /// rebuilding the transactional data first.
        /// </summary>
        private BrandResult BuildAndSendSale(Sync parameters)
        {
            List<string> sessions = GetSessionsListFromSyncParameters(parameters);
            return BuildAndSendSaleParams(sessions, SyncAct.Upsert, true);
        }

        /// <summary>
        /// Upserts the sales for the given sessions. With no sessions it uses the last closed
        /// session read from RepData. When asked, it first rebuilds the transactional data for the
        /// range from the lowest to the highest session. Only Upsert and Default send anything, so
        /// any other action returns an empty result. A non-numeric session makes Convert.ToInt32
        /// throw, and the catch turns that into an error on the result without logging.
        /// </summary>
        private BrandResult BuildAndSendSaleParams(List<string> sessions, SyncAct action, bool rebuildTransactionalData)
        {
            Alrizo.Brand.Interfaces.BrandResult sendResult = new Alrizo.Brand.Interfaces.BrandResult();
            if (sessions == null)
                sessions = new List<string>();
            try
            {
                if (sessions.Count <= 0)
                {
                    RepData repData = new RepData(dbName);
                    repData.RefreshData();

                    int lastClosedSession = repData.LastClosedSession();
                    sessions.Add(lastClosedSession.ToString());
                }

                // Session numbers sort by length, then as strings, so "9" sorts before "10".
                // Sessions[0] and the last entry bound the rebuild range.
                sessions.Sort((x, y) => x.Length != y.Length ? x.Length.CompareTo(y.Length) : x.CompareTo(y));

                if (rebuildTransactionalData)
                {
                    // Only the first and last sessions after sorting are passed, so the rebuild
                    // covers the whole range between them, including sessions not listed.
                    SaleHelpers.BuildTransactionalData(Convert.ToInt32(sessions[0]), Convert.ToInt32(sessions[sessions.Count - 1]));
                }

                List<Alrizo.Objects.Sale> alrizoSales = SaleHelpers.GetSales();

                RMLog("Sending sales...");

                if (action == SyncAct.Upsert || action == SyncAct.Default)
                {
                    sendResult = OnSendSales("upsert", alrizoSales);
                }

                RMLog("Done sending sales!");
            }
            catch (Exception e)
            {
                sendResult.SetError(String.Format("Exception: [{0}]", e.Message));
            }

            return sendResult;
        }

        /// <summary>
        /// Calls the schedule sync with an empty session list and the Upsert action.
        /// </summary>
        private BrandResult BuildAndSendSchedule()
        {
            List<string> sessions = new List<string>();
            return BuildAndSendScheduleParams(sessions, SyncAct.Upsert);
        }
    }
}
