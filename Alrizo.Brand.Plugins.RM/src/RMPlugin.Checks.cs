/*
 * Drives check work on the RM side of the plugin. It starts checks, adds items, and queries checks
 * and payments by building an RMRequest XML string and sending it through PosLink.AlrizoOperation.
 * It then reads the affected bill back from the BARTAB and SLS tables so GetChecksForBillNumbers
 * can return the current Check. Each public POS method turns exceptions into errors on both its
 * response and the BrandPOSResult instead of throwing, then logs the final result. The OnSend
 * methods forward data to attached handler delegates, and the department routines read the PAGES
 * table into shared lists and push upserts or deletes through those senders, releasing every
 * opened Apollo table with RMHelpers.FreeAndNull in a finally block.
 */
using Apollo;
using Alrizo.Brand.Interfaces;
using Alrizo.Objects;
using System;
using System.Collections.Generic;
using System.Windows;

namespace Alrizo.Brand.Plugins
{
    public partial class RMPlugin : IBrandPlugin
    {

        #region POSStartCheck

        /// <summary>
        /// Starts a check with one CheckStart operation and returns the first Check found for it.
        /// Two lookups can follow the operation: with no TableId a tab is created and its number is
        /// read back, otherwise the open bills on the parsed table number are used. A null start
        /// gives a "Parameters are empty" error rather than an exception, and every exception is
        /// reported on both the response and the returned result.
        /// </summary>
        public BrandPOSResult POSStartCheck(CheckStart start)
        {

            // Default result
            CheckStartResponse response = new CheckStartResponse();
            BrandPOSResult bpr = new BrandPOSResult();

            try
            {
                // The request goes to SendToListener before the null check, so the listener also
                // sees null requests.
                SendToListener(start, "POSStartCheck");
                if (start != null)
                {
                    PosLink posLink = new PosLink(dbName);
                    int intEmpId = 0;
                    string bar_no = "";
                    int TableNumber = 0;
                    // A missing or non-numeric TableId leaves TableNumber at 0; the result of this
                    // parse is not checked, while the employee parse below falls back to a
                    // default.
                    Int32.TryParse(start.TableId, out TableNumber);
                    if (!Int32.TryParse(start.EmployeeId, out intEmpId))
                    {
                        // Assume 9999 for employee ID
                        intEmpId = 9999;
                    }

                    // Build an XML request
                    string RMRequest = "<RMRequest action = \"CheckStart\">";
                    RMRequest += "<RMParams>";
                    RMRequest += "<CheckInfo>";
                    // Only the string fields pass through RMHelpers.XmlString; the parsed employee
                    // number and GuestCount are written as they are.
                    RMRequest += string.Format("<Reference>{0}</Reference>", RMHelpers.XmlString( start.CustomName, false ));
                    RMRequest += string.Format("<EmployeeId>{0}</EmployeeId>", intEmpId);
                    RMRequest += string.Format("<GuestCount>{0}</GuestCount>", start.GuestCount);
                    RMRequest += string.Format("<SectionId>{0}</SectionId>", RMHelpers.XmlString( start.SectionId, false ));
                    RMRequest += string.Format("<TableId>{0}</TableId>", RMHelpers.XmlString( start.TableId, false ));
                    RMRequest += "</CheckInfo>";
                    RMRequest += "</RMParams>";
                    RMRequest += "</RMRequest>";


                    // The operation receives the parsed employee and table numbers, not the raw
                    // strings; a false return throws with PosLinkMessageResult as the message,
                    // which the catch block then reports.
                    if (!posLink.AlrizoOperation( intEmpId,
                                                    1,
                                                    1,
                                                    TableNumber,
                                                    0,
                                                    0,
                                                    RMStation,
                                                    RMRequest
                                                    )
                        )
                    {
                        throw new Exception( posLink.PosLinkMessageResult );
                    }

                    if (string.IsNullOrEmpty(start.TableId))
                    {
                        // POSLinkOpResponse is preferred, and the message text is parsed only when
                        // it is empty.
                        bar_no = posLink.POSLinkOpResponse;
                        if (bar_no == ""){ //try to get it from PLMR
                            string PLMR = posLink.PosLinkMessageResult; //"Command: CheckStart, Check created TAB # 2"
                            string mark= "Command: CheckStart, Check created TAB # ";
                            if (PLMR.Contains(mark))
                            {
                                // The tab number is everything after the fixed prefix, so for the
                                // message quoted above bar_no becomes "2"; if the prefix is absent
                                // bar_no stays empty and the table branch below is taken.
                                bar_no = PLMR.Substring(mark.Length);
                            }
                        }
                    }

                    List<int> billNumbers;
                    string recno;

                    // A non-empty bar_no only arises when TableId was empty, so this branch
                    // handles a newly created tab and the else branch handles a check started on a
                    // table.
                    if (bar_no!= "")
                    {
                        int tabId = 0;
                        // If bar_no is not numeric, tabId stays 0 and the cursor is moved to
                        // record 0.
                        Int32.TryParse(bar_no, out tabId);
                        billNumbers = new List<int>();

                        //get the BARTAB
                        Apollo.ApolloTable aBARTAB = CreateTable( RMTables.BARTAB );
                        Apollo.ApolloTable aSLS = CreateSLSTable();
                        try
                        {
                            // The tab number is used as a record position in BARTAB; BTAB_SREC in
                            // that record is read once as text for recno and once as an integer to
                            // position SLS, whose BILL_NO gives the bill.
                            aBARTAB.Go( tabId );
                            recno = aBARTAB.GetTrimString( BARTABFields.BTAB_SREC );

                            // retrieve the address of the order record
                            aSLS.Go( (int)aBARTAB.GetInteger( BARTABFields.BTAB_SREC ) );
                            billNumbers.Add( (int)aSLS.GetInteger( SLSFields.BILL_NO ) );
                        }
                        finally
                        {
                            // Both tables are released even if positioning or reading fails, and
                            // the exception still reaches the outer catch.
                            RMHelpers.FreeAndNull( ref aBARTAB );
                            RMHelpers.FreeAndNull( ref aSLS );
                        }
                    }
                    else
                    {
                        // This will work for dive-in employees as well
                        billNumbers = GetBillNumbersForTable( TableNumber, CheckStatusType.Open, out recno );
                        // A table start that leaves no open bill on TableNumber is treated as a
                        // failure and reported through the catch.
                        if ( billNumbers.Count == 0 )
                        {
                            throw new Exception( string.Format( "No open checks found for table {0}", TableNumber ) );
                        }
                    }

                    List<Check> checks = GetChecksForBillNumbers( billNumbers, recno, intEmpId );
                    if ( checks.Count == 0 )
                    {
                        throw new Exception( "No checks found!" );
                    }

                    // Only the first check is returned, even when several bills were found for the
                    // table.
                    response.Check = checks[0];
                }
                else
                {
                    response.SetError("Parameters are empty", "Parameters are empty");
                }
            }
            catch (Exception ex)
            {
                response.SetError(string.Format("Exception: [{0}]", ex.Message), "Error encountered while trying to start check");
                bpr.SetError(string.Format("Exception: [{0}]", ex.Message));
                RMLog("POSStartCheck Caught Exception: " + ex.Message);
            }
            // The response is attached after the catch, so the caller receives it on both success
            // and failure, with its error set in the failure case.
            bpr.SetPOSResult(response);
            RMLog("POSStartCheck RESULT: " + bpr.POSResult.Params.ToString());

            return bpr;
        }

        #endregion

        #region POSAddItem

        /// <summary>
        /// Appends one modifier as a flat Item element and then, depth-first, the items of its
        /// nested modifier sets. The seat comes from the main item, and ModOf and ModScreen come
        /// from the enclosing set, so a modifier is tied to its set by these two values rather than
        /// by XML nesting. Recursion ends when a modifier has no nested sets; AddItemXML is passed
        /// by ref so every level appends to the same string.
        /// </summary>
        private void AddModifierToXML(CheckAddItemModifier modifier
                                        , CheckAddItem mainItem
                                        , string ModOf
                                        , int ModScreen
                                        , ref string AddItemXML
                                        )
        {

            AddItemXML += "<Item>";
            AddItemXML += string.Format("<SeatNo>{0}</SeatNo>", mainItem.Guest);
            AddItemXML += string.Format("<RefNo>{0}</RefNo>", RMHelpers.XmlString( modifier.ModifierId, false ));
            AddItemXML += string.Format("<Quantity>{0}</Quantity>", modifier.Quantity);
            // Modifiers always get an empty SpecialRequest and carry no OverridePrice element.
            AddItemXML += "<SpecialRequest></SpecialRequest>";
            AddItemXML += string.Format("<ModOf>{0}</ModOf>", ModOf); //parent children.
            AddItemXML += string.Format("<ModScreen>{0}</ModScreen>", ModScreen); //parent children.
            AddItemXML += "</Item>";

            if (modifier.NestedModifierSets != null)
            {
                foreach (CheckAddItemModifierSet modSet in modifier.NestedModifierSets)
                {
                    this.AddModSetToXML(modSet, mainItem, ref AddItemXML);
                }
            }
        }

        /// <summary>
        /// Turns a modifier set id into the ModOf and ModScreen values shared by all modifiers of
        /// that set. For an id "12-3", the text before the first dash gives ModOf 12 and the last
        /// character gives ModScreen 3.
        /// </summary>
        private void AddModSetToXML(CheckAddItemModifierSet modSet
                                        , CheckAddItem mainItem
                                        , ref string AddItemXML
                                        )
        {
            string strModId = modSet.ModifierSetId;
            int modid = 0; //<ModOf>
            int indexOfDash = strModId.IndexOf('-');
            // A dash at index 0 or no dash leaves ModOf at 0, and non-numeric text before the dash
            // is swallowed by the empty catch, also giving 0.
            if (indexOfDash > 0)
            {
                string tmpModId = strModId.Substring(0, indexOfDash);
                try { modid = Convert.ToInt32(tmpModId); } catch (Exception) { }
            }

            string tmpScreen = "0";
            if (modSet.ModifierSetId.Length > 0)
            {
                // Only the final character is used, so "12-13" yields screen 3; an empty id or a
                // non-digit final character leaves screen at 0.
                tmpScreen = modSet.ModifierSetId.Substring(modSet.ModifierSetId.Length - 1, 1);
            }
            int screen = 0; //<ModScreen>
            try { screen = Convert.ToInt32(tmpScreen); } catch (Exception) { }

            if (modSet.Modifiers != null)
            {
                foreach (CheckAddItemModifier modifier in modSet.Modifiers)
                {
                    this.AddModifierToXML(modifier, mainItem, modid.ToString(), screen, ref AddItemXML);
                }
            }
        }

        /// <summary>
        /// Writes the main item with ModOf and ModScreen of 0 and its own SpecialRequest and
        /// OverridePrice, then appends the items of each of its modifier sets directly after it.
        /// </summary>
        private void AddItemToXML(CheckAddItem item, ref string AddItemXML)
        {

            AddItemXML += "<Item>";
            AddItemXML += string.Format("<SeatNo>{0}</SeatNo>", item.Guest);
            AddItemXML += string.Format("<RefNo>{0}</RefNo>", RMHelpers.XmlString( item.ItemId, false ));
            AddItemXML += string.Format("<Quantity>{0}</Quantity>", item.Quantity);
            AddItemXML += string.Format("<SpecialRequest>{0}</SpecialRequest>", RMHelpers.XmlString( item.SpecialRequest, false ));
            AddItemXML += string.Format("<OverridePrice>{0}</OverridePrice>", item.OverridePrice);
            AddItemXML += "<ModOf>0</ModOf>"; //parent record
            AddItemXML += "<ModScreen>0</ModScreen>"; //parent record
            AddItemXML += "</Item>";

            if (item.ModifierSets != null)
            {
                foreach (CheckAddItemModifierSet modSet in item.ModifierSets)
                {
                    this.AddModSetToXML(modSet, item, ref AddItemXML);
                }
            }
        }

        /// <summary>
        /// Get Table Details From a BillNo
        /// </summary>
        /// <param name="CheckId">bill number</param>
        /// <param name="SectionId">Table Group</param>
        /// <param name="TableId">Table Number</param>
        private void GetTableDetailsFromBillNo(string CheckId, out string SectionId, out string TableId)
        {
            SectionId = "";
            TableId = "";
            int billNo;
            // A non-numeric CheckId returns with both outputs empty and no table opened.
            if (!int.TryParse(CheckId, out billNo))
                return;
            Apollo.ApolloTable aSLS = CreateSLSTable();
            try
            {
                // The query matches on the numeric bill number, but the record is used only when
                // its trimmed BILL_NO text equals CheckId exactly; for CheckId "007" the query
                // looks for 7, the record text is "7", and both outputs stay empty.
                aSLS.Query(string.Format("{0}=={1}", SLSFields.BILL_NO, billNo));
                if (aSLS.GetTrimString(SLSFields.BILL_NO) == CheckId)
                {
                    //get table details from SLS
                    int tableId = (int)aSLS.GetInteger(SLSFields.TABLE);
                    //Get from STAT
                    Apollo.ApolloTable aSTAT = CreateTable("STAT11.DBF");
                    // The TABLE value from SLS is used as a record position in STAT11.DBF, whose
                    // TABLE_GRP and TABLE_NO fields supply the section and table ids.
                    if (aSTAT != null)
                    {
                        try
                        {
                            aSTAT.Go(tableId);
                            SectionId = aSTAT.GetTrimString(STATFields.TABLE_GRP);
                            TableId = aSTAT.GetTrimString(STATFields.TABLE_NO);
                        }
                        finally
                        {
                            RMHelpers.FreeAndNull(ref aSTAT);
                        }
                    }
                }
            }
            finally
            {
                RMHelpers.FreeAndNull(ref aSLS);
            }
        }

        /// <summary>
        /// Adds items to a check with one AddItem operation, then reloads the check: by the open
        /// bills on TableId when CheckId is empty, or by CheckId itself. The XML lists every item
        /// and its modifiers in one flat Items list. Any failure, including a non-numeric TableId
        /// or CheckId, becomes an error on both the response and the result.
        /// </summary>
        public BrandPOSResult POSAddItem(CheckAdd add)
        {
            // Default result
            CheckActionResponse addItemResponse = new CheckAddItemResponse();
            BrandPOSResult bpr = new BrandPOSResult();

            try
            {
                // When either value is missing, both are overwritten by the lookup, including one
                // that was supplied; a non-numeric or unmatched CheckId leaves both empty.
                string SectionId = add.SectionId;
                string TableId = add.TableId;

                //if either section or table is missing, find location from billno
                if (string.IsNullOrEmpty(TableId) || string.IsNullOrEmpty(SectionId))
                    GetTableDetailsFromBillNo(add.CheckId, out SectionId, out TableId);

                string RMRequest = "<RMRequest action=\"AddItem\">";
                RMRequest += "<RMParams>";
                
                // Build the items xml
                string CheckAddItems = "<CheckAddItems>";
                CheckAddItems += string.Format("<BillNo>{0}</BillNo>", RMHelpers.XmlString( add.CheckId, false ));
                // The raw EmployeeId string goes into the XML, while the operation call below uses
                // the parsed number with the same 9999 default as POSStartCheck.
                CheckAddItems += string.Format("<EmployeeId>{0}</EmployeeId>", RMHelpers.XmlString( add.EmployeeId, false ));
                CheckAddItems += string.Format("<SectionId>{0}</SectionId>", RMHelpers.XmlString( SectionId, false ));
                CheckAddItems += string.Format("<TableId>{0}</TableId>", RMHelpers.XmlString( TableId, false ));
                CheckAddItems += "<Items>";
                // Items are written in request order, each followed by its modifiers; a null Items
                // list throws here and is reported by the catch.
                foreach (CheckAddItem item in add.Items)
                {
                    this.AddItemToXML(item, ref CheckAddItems);
                }
                CheckAddItems += "</Items>";
                CheckAddItems += "</CheckAddItems>";
                RMRequest += CheckAddItems;

                RMRequest += "</RMParams>";
                RMRequest += "</RMRequest>";


                PosLink posLink = new PosLink(dbName);

                int intEmpId = 0;
                if (!int.TryParse(add.EmployeeId, out intEmpId))
                {
                    // Default employee ID
                    intEmpId = 9999;
                }
                //Execute the PosLinkControlS AlrizoOperation
                if (!posLink.AlrizoOperation(   intEmpId,
                                                1,
                                                1,
                                                0,
                                                0,
                                                0,
                                                RMStation,
                                                RMRequest
                                                )
                    )
                {
                    throw new Exception(posLink.PosLinkMessageResult);
                }

                List<int> billNumbers = new List<int>();


                // Check for empty CheckId => we've just started check, so get the bill number for the employee sitting there
                string recno;
                // Convert.ToInt32 throws on an empty or non-numeric TableId, which ends the method
                // in the catch block.
                if ( string.IsNullOrEmpty( add.CheckId ) )
                {
                    // This will work for dive-in employees as well
                    billNumbers = GetBillNumbersForTable(
                         Convert.ToInt32( TableId )
                        , CheckStatusType.Open
                        , out recno
                    );
                }
                // OR we have a present check ID, so look up the record number
                else
                {
                    Apollo.ApolloTable aSLS = CreateSLSTable();
                    try
                    {
                        // Positions SLS on the bill so RecNo can supply recno for
                        // GetChecksForBillNumbers; the bill number itself is added from CheckId,
                        // not read from the record.
                        aSLS.Query( string.Format( "{0}=={1}", SLSFields.BILL_NO, Convert.ToInt32( add.CheckId ) ) );
                        recno = aSLS.RecNo.ToString();
                        billNumbers.Add( Convert.ToInt32( add.CheckId ) );
                    }
                    finally
                    {
                        RMHelpers.FreeAndNull( ref aSLS );
                    }
                }

                List<Check> checks = GetChecksForBillNumbers( billNumbers, recno, intEmpId );
                // Zero checks after a successful operation is reported as an error instead of an
                // empty response.
                if ( checks.Count == 0 )
                {
                    throw new Exception( "Unable to get checks" );
                }

                addItemResponse.Check = checks[0];


            }
            catch (Exception ex)
            {
                string sEx = ex.Message;

                if (string.IsNullOrEmpty(sEx))
                {
                    sEx = "Error encountered adding items";
                }

                // Strips the command prefix so the user sees only the reason; for example,
                // "Command AddItem, Item not found" becomes " Item not found", while the log line
                // below still records the full message.
                if (sEx.StartsWith("Command AddItem,"))
                {
                    sEx = sEx.Substring("Command AddItem,".Length);
                }

                addItemResponse.SetError(string.Format("Exception: [{0}]", sEx), sEx);
                bpr.SetError(string.Format("Exception: [{0}]", sEx));
                RMLog("POSAddItem Caught Exception: " + ex.Message);
            }
            bpr.SetPOSResult(addItemResponse);
            RMLog("POSAddItem RESULT: " + bpr.POSResult.Params.ToString());

            return bpr;
        }

        #endregion

        #region POSQueryCheck

        /// <summary>
        /// Returns the checks that match a query, choosing one source of bill numbers in a fixed
        /// order: all three ids null, then a positive employee id, then a table number, then a
        /// check id. When no branch applies or no bills match, Checks is an empty list rather than
        /// an error.
        /// </summary>
        public BrandPOSResult POSQueryCheck(CheckQueryParameters query)
        {
            BrandPOSResult bpr = new BrandPOSResult();
            CheckQueryResponse response = new CheckQueryResponse();
            bpr.SetPOSResult(response);

            // query.ToString() runs before the try, so a null query throws out of the method
            // instead of being reported in the result.
            RMLog("POSQueryCheck REQUEST: " + query.ToString());

            try
            {
                List<int> billNumbers = new List<int>();
                string recno = "";

                int employeeId = 0;
                if ( !string.IsNullOrEmpty( query.EmployeeId ) )
                {
                    // A non-numeric EmployeeId throws here and is reported through the catch.
                    employeeId = Convert.ToInt32( query.EmployeeId );
                }

                // This branch needs all three to be null; empty strings skip it, so a query with
                // EmployeeId "" and nothing else reaches no branch and returns an empty list.
                if ( query.EmployeeId == null && query.TableNumber == null && query.CheckId == null )
                {
                    billNumbers = GetBillNumbersForEmployee( 0, query.CheckStatus, out recno );
                }
                else if ( employeeId > 0 )
                {
                    // A positive employee id takes priority over TableNumber and CheckId when
                    // several are given.
                    billNumbers = GetBillNumbersForEmployee(
                          employeeId
                        , query.CheckStatus
                        , out recno
                    );
                }
                else if ( !string.IsNullOrEmpty( query.TableNumber))
                {
                    billNumbers = GetBillNumbersForTable(
                         Convert.ToInt32( query.TableNumber )
                        , query.CheckStatus
                        , out recno
                    );
                }
                else if (!string.IsNullOrEmpty(query.CheckId))
                {
                    int queryBillNo = Convert.ToInt32( query.CheckId );
                    billNumbers.Add( queryBillNo );

                    Apollo.ApolloTable aSLS = CreateSLSTable();
                    try
                    {
                        aSLS.Query("BILL_NO==" + queryBillNo.ToString());
                        // recno is set only when the bill exists; otherwise it stays empty while
                        // the bill number is still passed on.
                        if (aSLS.QueryRecCount() > 0)
                        {
                            recno = aSLS.RecNo.ToString();
                        }
                    }
                    finally
                    {
                        RMHelpers.FreeAndNull( ref aSLS );
                    }
                }

                // Employee ID is used for open up barchecks if barchecks enabled.
                if ( employeeId == 0 )
                {
                    // The 9999 default is applied after branch selection, so it never routes the
                    // query to the employee branch.
                    employeeId = 9999;
                }

                List<Check> checks;
                // Skipping the call for an empty list means that when no bills are found, Checks
                // is an empty list with no error.
                if ( billNumbers.Count > 0 )
                {
                    checks = GetChecksForBillNumbers( billNumbers, recno, employeeId );
                }
                else
                {
                    checks = new List<Check>();
                }


                response.Checks = checks;
            }
            catch (Exception ex)
            {
                bpr.SetError(string.Format("Exception: [{0}]", ex.Message));
                response.SetError(ex.Message, "");
                response.UserErrorMessage = ex.Message;
                RMLog("POSQueryCheck Caught Exception: " + ex.Message);
            }

            // Each level of the result is checked for null before logging, so the log call itself
            // cannot throw here.
            if(bpr.POSResult != null)
            {
                if (bpr.POSResult.Params != null)
                    RMLog("POSQueryCheck RESULT: " + bpr.POSResult.Params.ToString());
                else
                    RMLog("POSQueryCheck RESULT.PARAMS: null");
            }
            else
            {
                RMLog("POSQueryCheck RESULT: null");
            }



            return bpr;
        }

        #endregion

        #region POSQueryPayment

        /// <summary>
        /// Returns one payment of a bill, with tips on credit payments folded into the amount.
        /// CheckId is parsed as the bill number, so a non-numeric id ends in the catch block.
        /// </summary>
        public BrandPOSResult POSQueryPayment(CheckQueryPaymentParameters query)
        {
            BrandPOSResult bpr = new BrandPOSResult();
            CheckQueryPaymentResponse response = new CheckQueryPaymentResponse();
            bpr.SetPOSResult(response);

            RMLog("POSQueryPayment REQUEST: " + query.ToString());

            try
            {
                int billNum = Convert.ToInt32( query.CheckId );
                List<RMPayment> RMpayments = GetPaymentsForBill( billNum );

                bool found = false;
                foreach (RMPayment payment_tip in RMpayments)
                { 
                    // For a credit payment with Amount 20 and Tip 3, the reported payment has
                    // Amount 23 and Tip 0; this changes the payment objects returned by
                    // GetPaymentsForBill.
                    if( payment_tip.checkPayment.PaymentType == CheckPaymentType.Credit )
                    {
                        payment_tip.checkPayment.Amount += payment_tip.checkPayment.Tip;
                        payment_tip.checkPayment.Tip = 0;
                    }
                    // Each pass overwrites Payment, so with several payments the last one in the
                    // list is the one returned.
                    response.Payment = payment_tip.checkPayment;
                    found = true;
                }

                // No payments for the bill is reported as an error on the response only; bpr
                // carries no error in that case.
                if(found == false)
                    response.SetError("PaymentID not found!", "");

            }
            catch (Exception ex)
            {
                bpr.SetError(string.Format("Exception: [{0}]", ex.Message));
                response.SetError(ex.Message, ex.Message);
                RMLog("POSQueryPayment Caught Exception: " + ex.Message);
            }
            RMLog("POSQueryPayment RESULT: " + bpr.POSResult.Params.ToString());

            return bpr;
        }

        #endregion

        #region OnSend Methods

        /// <summary>
        /// Each OnSend method calls its handler when one is attached and otherwise returns a new
        /// BrandResult, so a send with no handler yields a default result; a handler's own return
        /// value is passed back unchanged.
        /// </summary>
        protected BrandResult OnSendDepartment(string action, Department department)
        {
            BrandResult bpr = new BrandResult();
            if (SendDepartment != null) { bpr = SendDepartment( action, department ); }
            return bpr;

        }

        protected BrandResult OnSendDepartments(string action, List<Department> departments)
        {
            BrandResult bpr = new BrandResult();
            if (SendDepartments != null) { bpr = SendDepartments(action, departments); }
            return bpr;
        }

        protected BrandResult OnSendEmployee(string action, Employee employee)
        {
            BrandResult bpr = new BrandResult();
            if (SendEmployee != null) { bpr = SendEmployee(action, employee); }
            return bpr;
        }

        protected BrandResult OnSendEmployees(string action, List<Employee> employees)
        {
            BrandResult bpr = new BrandResult();
            if (SendEmployees != null) { bpr = SendEmployees(action, employees ); }
            return bpr;
        }

        protected BrandResult OnSendItem(string action, Item item)
        {
            BrandResult bpr = new BrandResult();
            if (SendItem != null) { bpr = SendItem( action, item ); }
            return bpr;
        }

        protected BrandResult OnSendItems(string action, List<Item> items)
        {
            BrandResult bpr = new BrandResult();
            if (SendItems != null) { bpr = SendItems( action, items ); }
            return bpr;
        }

        /// <summary>
        /// Order status changes, and the queue transactions further down, are sent without an
        /// action string.
        /// </summary>
        protected BrandResult OnSendOrderStatusChange(OrderStatusChangeRequest change)
        {
            BrandResult bpr = new BrandResult();
            if (SendOrderStatusChange != null) { bpr = SendOrderStatusChange( change ); }
            return bpr;
        }

        protected BrandResult OnSendRevenueCenter(string action, RevenueCenter revenueCenter)
        {
            BrandResult bpr = new BrandResult();
            if (SendRevenueCenter != null) { bpr = SendRevenueCenter( action, revenueCenter ); }
            return bpr;
        }

        protected BrandResult OnSendRevenueCenters(string action, List<RevenueCenter> revenueCenters)
        {
            BrandResult bpr = new BrandResult();
            if (SendRevenueCenters != null) { bpr = SendRevenueCenters( action, revenueCenters ); }
            return bpr;
        }

        protected BrandResult OnSendSale(string action, Sale sale)
        {
            BrandResult bpr = new BrandResult();
            if (SendSale != null) { bpr = SendSale( action, sale ); }
            return bpr;
        }

        protected BrandResult OnSendSales(string action, List<Sale> sales)
        {
            BrandResult bpr = new BrandResult();
            if (SendSales != null) { bpr = SendSales( action, sales ); }
            return bpr;
        }

        protected BrandResult OnSendSchedule(string action, Schedule schedule)
        {
            BrandResult bpr = new BrandResult();
            if (SendSchedule != null) { bpr = SendSchedule( action, schedule ); }
            return bpr;
        }

        protected BrandResult OnSendSchedules(string action, List<Schedule> schedules)
        {
            BrandResult bpr = new BrandResult();
            if (SendSchedules != null) { bpr = SendSchedules( action, schedules ); }
            return bpr;
        }

        protected BrandResult OnSendTable(string action, Table table)
        {
            BrandResult bpr = new BrandResult();
            if (SendTable != null) { bpr = SendTable( action, table ); }
            return bpr;
        }

        protected BrandResult OnSendTables(string action, List<Table> tables)
        {
            BrandResult bpr = new BrandResult();
            if (SendTables != null) { bpr = SendTables( action, tables ); }
            return bpr;
        }

        protected BrandResult OnSendTax(string action, Tax tax)
        {
            BrandResult bpr = new BrandResult();
            if (SendTax != null) { bpr = SendTax( action, tax ); }
            return bpr;
        }

        protected BrandResult OnSendTaxes(string action, List<Tax> taxes)
        {
            BrandResult bpr = new BrandResult();
            if (SendTaxes != null) { bpr = SendTaxes( action, taxes ); }
            return bpr;
        }

        protected BrandResult OnSendTimecard(string action, Timecard timecard)
        {
            BrandResult bpr = new BrandResult();
            if (SendTimecard != null) { bpr = SendTimecard( action, timecard ); }
            return bpr;
        }

        protected BrandResult OnSendTimecards(string action, List<Timecard> timecards)
        {
            BrandResult bpr = new BrandResult();
            if (SendTimecards != null) { bpr = SendTimecards( action, timecards ); }
            return bpr;
        }

        /// <summary>
        /// These methods behave like the ones above, but are written with early returns instead of
        /// a preset result.
        /// </summary>
        protected BrandResult OnSendCashTransactions(string action, List<CashTransaction> cashTransactions)
        {
            if (SendCashTransactions != null)
            {
                return SendCashTransactions( action, cashTransactions );
            }
            return new BrandResult();
        }

        protected BrandResult OnSendDiscount(string action, Discount discount)
        {
            if (SendDiscount != null)
            {
                return SendDiscount( action, discount );
            }
            return new BrandResult();
        }

        protected BrandResult OnSendDiscounts(string action, List<Discount> discounts)
        {
            if (SendDiscounts != null)
            {
                return SendDiscounts( action, discounts );
            }
            return new BrandResult();
        }

        protected BrandResult OnSendMediaType(string action, MediaType mediaType)
        {
            if (SendMediaType != null)
            {
                return SendMediaType( action, mediaType );
            }
            return new BrandResult();
        }

        protected BrandResult OnSendMediaTypes(string action, List<MediaType> mediaTypes)
        {
            if (SendMediaTypes != null)
            {
                return SendMediaTypes( action, mediaTypes );
            }
            return new BrandResult();
        }

        protected BrandResult OnSendRevenueClass(string action, RevenueClass revenueClass)
        {
            if (SendRevenueClass != null)
            {
                return SendRevenueClass( action, revenueClass );
            }
            return new BrandResult();
        }

        protected BrandResult OnSendRevenueClasses(string action, List<RevenueClass> revenueClasses)
        {
            if (SendRevenueClasses != null)
            {
                return SendRevenueClasses( action, revenueClasses );
            }
            return new BrandResult();
        }

        protected BrandResult OnSendTransaction(QueueTransaction transaction)
        {
            BrandResult bpr = new BrandResult();
            if (SendTransaction != null) { bpr = SendTransaction( transaction ); }
            return bpr;
        }

        #endregion

        #region BuildAndSend Methods

        /// <summary>
        /// Rebuilds listDepartments and listDeleteDepartments from the PAGES table under a lock on
        /// listDepartments, which here also guards the delete list. Pages with a name become
        /// departments with schedules, and pages whose name ends up empty go to the delete list.
        /// Returns false after logging if any step throws, and the lists may then be partly filled.
        /// </summary>
        private bool BuildDepartments()
        {
            bool bSuccess = true;
            try
            {
                this.RMLog( "Building departments list..." );

                lock ( this.listDepartments )
                {
                    this.listDepartments.Clear();
                    this.listDeleteDepartments.Clear();

                    FillPageTypes();

                    Department department;
                    string pge_name = "";
                    string pge_num = "";
                    string alias = "";
                    bool useOOAlias = this.UseOOAlias;

                    Apollo.ApolloTable aPAGES = CreateTable( RMTables.PAGES );
                    Apollo.ApolloTable aPAGES_Schedule = CreateTable( RMTables.PAGESCHD );

                    try
                    {
                        SchedulesHelpers schedHelp = new SchedulesHelpers();
                        // Schedules are loaded once from PAGESCHD and then looked up for each page
                        // below.
                        schedHelp.LoadSchedules( aPAGES_Schedule );

                        while ( !aPAGES.EOF() )
                        {
                            pge_name = aPAGES.GetTrimString( PAGESFields.PAGE_NAME );
                            // When UseOOAlias is on, a non-empty alias replaces the page name, so
                            // a page with an alias but no name still becomes a department.
                            if ( useOOAlias )
                            {
                                alias = aPAGES.GetTrimString( PAGESFields.OOALIAS );
                                if ( !string.IsNullOrEmpty( alias ) )
                                    pge_name = alias;
                            }
                            pge_num = aPAGES.GetTrimString( PAGESFields.PAGE_NUM ).Trim();

                            if (pge_name != "")
                            {
                                department = new Department( pge_num, pge_name, "" );
                                department.Description = pge_name;
                                department.RevenueClassId = aPAGES.GetTrimString( PAGESFields.PAGE_TYPE );

                                // The schedule key is read from the current PAGES record using the
                                // GRP_SCHED field constant.
                                department.Schedules = schedHelp.GetSchedulesForId(
                                    aPAGES.GetTrimString( PAGESCHDFields.GRP_SCHED )
                                );

                                this.listDepartments.Add( department );
                            }
                            else
                            {
                                // Departments to delete carry the page type as the third
                                // constructor argument, whereas kept departments pass an empty
                                // string there and set RevenueClassId instead.
                                department = new Department( pge_num, pge_name, aPAGES.GetTrimString( PAGESFields.PAGE_TYPE ) );
                                this.listDeleteDepartments.Add( department );
                            }

                            // Skip(1) advances the cursor, and the loop ends when EOF reports the
                            // end of PAGES.
                            aPAGES.Skip( 1 );
                        }
                    }
                    finally
                    {
                        RMHelpers.FreeAndNull( ref aPAGES );
                        RMHelpers.FreeAndNull( ref aPAGES_Schedule );
                    }

                        this.RMLog("Done building departments list!");
                }

            }
            catch (Exception ex)
            {
                RMLog("Exception in building departments list: " + ex.Message);
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary>
        /// Wraps the single key of parameters in a list and upserts it; null parameters, or a Key
        /// that throws, leave the list empty, which BuildAndSendDepartmentParams treats as every
        /// department.
        /// </summary>
        private BrandResult BuildAndSendDepartment(Sync parameters)
        {
            List<string> departmentIndicesToSync = new List<string>();
            if (parameters != null) { try { departmentIndicesToSync.Add(parameters.Key); } catch { } }
            return BuildAndSendDepartmentParams(departmentIndicesToSync, SyncAct.Upsert);
        }

        /// <summary>
        /// Sends departments for one sync action after BuildMenu runs. Upsert sends the selected
        /// departments; None sends them and then a delete for listDeleteDepartments; Delete ignores
        /// the selection and sends a delete for every PAGES record. The returned result comes from
        /// the upsert or the full delete, not from the extra delete that None sends.
        /// </summary>
        private BrandResult BuildAndSendDepartmentParams(List<string> departmentsToSync, SyncAct action)
        {
            List<Department> selectedDepartments = new List<Department>();

            BrandResult bpr = new BrandResult();

            try
            {
                BuildMenu();

                // A null or empty filter selects a copy of all departments; otherwise a department
                // is kept when its Id is in the filter, and ids with no matching department are
                // ignored.
                if (departmentsToSync == null || departmentsToSync.Count == 0)
                {
                    selectedDepartments = new List<Department>( listDepartments);
                }
                else
                {
                    foreach (Department department in this.listDepartments)
                    {
                        if (departmentsToSync.Contains(department.Id) == true)
                        {
                            selectedDepartments.Add(department);
                        }
                    }
                }

                if (action == SyncAct.None || action == SyncAct.Upsert)
                {
                    this.RMLog("Sending departments...");

                    foreach (Department department in selectedDepartments)
                    {
                        this.RMLog(department.ToString());
                    }

                    bpr = this.OnSendDepartments("upsert", selectedDepartments);

                    if (action == SyncAct.None)
                    {
                        this.RMLog(string.Format("Sending delete action on {0} departments...", this.listDeleteDepartments.Count));
                        this.OnSendDepartments("delete", this.listDeleteDepartments);
                    }
                }
                if (action == SyncAct.Delete)
                {
                    // The delete path reads PAGES from the top so every record is included, named
                    // or not, each with an empty name and its page type.
                    Apollo.ApolloTable aPAGES = CreateTable( RMTables.PAGES );
                    selectedDepartments.Clear();

                    try
                    {
                        aPAGES.GoTop();
                        while ( !aPAGES.EOF() )
                        {
                            selectedDepartments.Add(new Department(aPAGES.GetTrimString( PAGESFields.PAGE_NUM ), "", aPAGES.GetTrimString( PAGESFields.PAGE_TYPE )));
                            aPAGES.Skip( 1 );
                        }
                    }
                    finally
                    {
                        RMHelpers.FreeAndNull( ref aPAGES );
                    }

                    this.RMLog(string.Format("Deleting all ({0}) departments", selectedDepartments.Count));
                    bpr = this.OnSendDepartments("delete", selectedDepartments);
                }

                this.RMLog("Done sending departments!");
            }
            catch (Exception ex)
            {
                // A failure at any stage, including BuildMenu, is returned as an error on the
                // result.
                bpr.SetError(string.Format("Exception: [{0}]", ex.Message));
                this.RMLog("Exception in BuildAndSendDepartments: " + ex.Message);
            }

            return bpr;
        }

        /// <summary>
        /// Uses the same single-key wrapping as BuildAndSendDepartment, with null parameters or a
        /// failing Key leaving the list empty, and forwards the list to BuildAndSendEmployeeParams
        /// as an upsert.
        /// </summary>
        private BrandResult BuildAndSendEmployee(Sync parameters)
        {
            List<string> employeesToSync = new List<string>();
            if (parameters != null) { try { employeesToSync.Add(parameters.Key); } catch { } }
            return BuildAndSendEmployeeParams(employeesToSync, SyncAct.Upsert);
        }

        #endregion
    }
}
