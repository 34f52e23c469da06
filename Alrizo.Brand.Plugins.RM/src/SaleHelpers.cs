/*
 * Builds sale records and cash-movement records from point-of-sale tables read through Apollo
 * table objects, and keeps them in two static lists. BuildTransactionalData resets that shared
 * state, hooks OnNewDataSet to an RMDataGuide and navigates a session range. For each data set,
 * the handler first processes the payout and drawer tables, once per distinct login table name. It
 * then walks the sales table and, for every bill that is neither void nor system-void, builds a
 * Sale with GetSale and adds that bill's cash movements with ProcessPmt. The helpers move shared
 * table cursors and rerun queries on them, so most of them depend on tblSLS being positioned on
 * the current bill. GetDateRangeSlotsFromParams separately splits a date-range string into slots
 * of at most seven days.
 */
using System;

namespace Alrizo.Brand.Plugins
{
    
    
    /// <summary>
    /// All state here is static, so a new BuildTransactionalData call replaces the lists that
    /// earlier callers of GetSales and GetCashTransactions received.
    /// </summary>
    static public class SaleHelpers
    {

        /// <summary>
        /// Stays null until BuildTransactionalData runs. It then receives one Sale per non-void
        /// bill across every data set the navigator raises.
        /// </summary>
        private static System.Collections.Generic.List<Alrizo.Objects.Sale> sales;
        /// <summary>
        /// Holds payout, drawer and per-bill payment movements, appended by ProcessPOUT,
        /// ProcessDRAW and ProcessPmt.
        /// </summary>
        private static System.Collections.Generic.List<Alrizo.Objects.CashTransaction> cashTransactions;
        /// <summary>
        /// Name of the login table whose payout and drawer records were last added. While
        /// consecutive data sets share that name, those tables are not added again.
        /// </summary>
        private static string lastProcessedLoginTable;

        /// <summary>
        /// Queries the tax table for the bill and turns each row into a SaleTax. The tax id is
        /// built from TAX_TABLE on the current sales record, so tblSLS must already sit on this
        /// bill. A bill with no tax rows gives an empty list.
        /// </summary>
        private static System.Collections.Generic.List<Alrizo.Objects.SaleTax> GetTaxesForBill(RMData data, int BillNo)
        {
            System.Collections.Generic.List<Alrizo.Objects.SaleTax> _taxes = new  System.Collections.Generic.List<Alrizo.Objects.SaleTax>();
            int _taxNo;
           
            data.tblTaxes.Query(string.Format("{0}=={1}", TAXFields.BILL_NO, BillNo));
            data.tblTaxes.GoTop();
            while((data.tblTaxes.EOF() == false) )
            {
                Alrizo.Objects.SaleTax _tax = new Alrizo.Objects.SaleTax();

                _taxNo = (int)data.tblTaxes.GetInteger(TAXFields.TAX_NO);

                // tax numbers above 5 map back onto the same tax table slots 1-15
                string _tableTail;
                // Worked example: tax number 7 gives tail "2", so with TAX_TABLE "X" the id is
                // "X_2". Tax number 3 gives "X_3".
                if (_taxNo > 5)
                    _tableTail = (_taxNo - 5).ToString();
                else
                    _tableTail = _taxNo.ToString(); 

                _tax.TaxId = (data.tblSLS.GetTrimString(SLSFields.TAX_TABLE) + "_" + _tableTail);
                _tax.Amount = RMHelpers.AlrizoPrice(data.tblTaxes.GetDouble(TAXFields.TAX_AMT));
                
                _taxes.Add(_tax);
                data.tblTaxes.Skip(1);
            }

            return _taxes;
        }

        private static System.Collections.Generic.List<Alrizo.Objects.SaleTip> GetTipsForBillNo(RMData data, int nBillNo)
        {
            System.Collections.Generic.List<Alrizo.Objects.SaleTip> _tips = new System.Collections.Generic.List<Alrizo.Objects.SaleTip>();

            data.tblPayments.Query(string.Format("{0}=={1}", PMTFields.BILL_NO, nBillNo));
            data.tblPayments.GoTop();
            // Starts at -1 so the first pass always runs. The loop also stops if Skip leaves the
            // record number unchanged, which guards against looping on the last row when EOF is
            // not reached.
            int _recNoLastPass = -1;
            while ((!data.tblPayments.EOF() && data.tblPayments.RecNo != _recNoLastPass))
            {
                // Deleted payment rows and rows whose converted tip is zero contribute no tip.
                if (data.tblPayments.Deleted() == false)
                {
                    if (RMHelpers.AlrizoPrice(data.tblPayments.GetDouble(PMTFields.TIP_AMT)) != 0)
                    {
                        Alrizo.Objects.SaleTip _tip = new Alrizo.Objects.SaleTip();
                        _tip.Amount = RMHelpers.AlrizoPrice(data.tblPayments.GetDouble(PMTFields.TIP_AMT));

                        // Pay type 1 (treated as cash in ProcessPmt) marks the tip as the
                        // salesperson's; every other pay type is classed as Other.
                        if (data.tblPayments.GetInteger(PMTFields.PAY_TYPE) == 1)
                            _tip.TipType = Alrizo.Objects.SaleTipType.SalesPerson;
                        else 
                            _tip.TipType = Alrizo.Objects.SaleTipType.Other;
                        
                        _tips.Add(_tip);
                    }
                }
                _recNoLastPass = data.tblPayments.RecNo;
                data.tblPayments.Skip(1);
            }

            return _tips;
        }  


        /// <summary>
        /// Queries the bill's discount rows and names each one from either the coupon table or the
        /// discount table, depending on DISC_TYPE. Every discount carries the given saleId. A bill
        /// without rows yields an empty list.
        /// </summary>
        private static System.Collections.Generic.List<Alrizo.Objects.SaleDiscount> GetSaleDiscountsForBillNo(RMData data, int nBillNo, string saleId)
        {
            System.Collections.Generic.List<Alrizo.Objects.SaleDiscount> _discounts = new System.Collections.Generic.List<Alrizo.Objects.SaleDiscount>();

            data.tblDSC.Query(string.Format("{0}=={1}", DSCFields.BILL_NO, nBillNo));
            data.tblDSC.GoTop();
            while ((data.tblDSC.EOF() == false))
            {
                Alrizo.Objects.SaleDiscount _discount = new Alrizo.Objects.SaleDiscount();
                _discount.DiscountId = data.tblDSC.GetTrimString(DSCFields.DISC_NO);
                _discount.Amount = RMHelpers.AlrizoPrice(data.tblDSC.GetDouble(DSCFields.DISC_AMT));

                //get coupon/discount detail for current discountNo
                if (data.tblDSC.GetInteger(DSCFields.DISC_TYPE) == 1)
                {
                    // The lookup uses the raw discount number; the "COUPON_" prefix is added to
                    // the id only afterwards.
                    data.tblCoupon.Query(string.Format("{0}=={1}", COUPONSFields.COU_REF, data.tblDSC.GetTrimString(DSCFields.DISC_NO)));
                    _discount.DiscountId = "COUPON_" + _discount.DiscountId;
                    // The coupon name is taken only when exactly one record matches. No match or
                    // duplicate matches both fall back to an "Unknown coupon" label carrying the
                    // number.
                    if (data.tblCoupon.QueryRecCount() == 1)
                    {
                        _discount.Name = data.tblCoupon.GetTrimString(COUPONSFields.COU_NAME);
                    }
                    else
                    {
                        _discount.Name = "Unknown coupon - " + data.tblDSC.GetTrimString(DSCFields.DISC_NO);
                    }
                }
                else
                {
                    data.tblDiscount.Query(string.Format("{0}=={1}", DISCOUNTFields.DISC_NO, data.tblDSC.GetTrimString(DSCFields.DISC_NO)));
                    // As with coupons, anything other than exactly one matching discount record
                    // gives the "Unknown discount" label.
                    if (data.tblDiscount.QueryRecCount() == 1)
                    {
                        _discount.Name = data.tblDiscount.GetTrimString(DISCOUNTFields.DISC_NAME);
                    }
                    else
                    {
                        _discount.Name = "Unknown discount - " + data.tblDSC.GetTrimString(DSCFields.DISC_NO);
                    }
                }
                _discount.SaleId = saleId;
                _discounts.Add(_discount);
                data.tblDSC.Skip(1);
            }

            return _discounts;
        }

        /// <summary>
        /// Returns an empty string when the customer id is zero or negative, or when the lookup
        /// does not find exactly one record. Otherwise only LAST_NAME is returned.
        /// </summary>
        private static string GetCustomerName(Apollo.ApolloTable tblCustomer, int nCustId)
        {
            string _custName = "";
            if (nCustId > 0)
            {
                tblCustomer.Query(string.Format("{0}=={1}", CUSTOMERFields.CUST_ID, nCustId));
                if (tblCustomer.QueryRecCount() == 1)
                {
                    _custName = tblCustomer.GetTrimString(CUSTOMERFields.LAST_NAME);
                }
            }

            return _custName;
        }

        /// <summary>
        /// Starts from a label such as "Unknown Discount (4)" for id 4. If the query finds any
        /// match, the name comes from the record the query leaves current.
        /// </summary>
        private static string GetDiscountName(int discountId, Apollo.ApolloTable tblDiscount)
        {
            string _discName = string.Format("Unknown Discount ({0})", discountId);
            tblDiscount.GoTop();
            tblDiscount.Query(string.Format("{0}=={1}", DISCOUNTFields.DISC_NO, discountId));
            if (tblDiscount.QueryRecCount() > 0)
            {
                _discName = tblDiscount.GetTrimString(DISCOUNTFields.DISC_NAME);
            }
            return _discName;
        }

        /// <summary>
        /// Reads the current tblSDET record and appends up to four discounts to the item.
        /// Two-for-one, price-adjust and numbered item discounts are all sized from the same
        /// ITEM_ADJ field. The check-level share is sized from DISC_ADJ.
        /// </summary>
        private static void FillDiscounts(RMData data, Alrizo.Objects.SaleItem saleItem)
        {
            Apollo.ApolloTable tblSDET = data.tblSDET;
            // Creating the list only when absent lets discounts already on the item stay in place.
            if(saleItem.Discounts == null)
            {
                saleItem.Discounts = new System.Collections.Generic.List<Alrizo.Objects.SaleItemDiscount>();
            }
            if (tblSDET.GetBoolean(SDETFields.TWO4ONE) == true)
            {
                Alrizo.Objects.SaleItemDiscount _discount = new Alrizo.Objects.SaleItemDiscount();
                // Worked example: quantity 2 and ITEM_ADJ -1.5 give -3.0 before conversion, and
                // Math.Abs stores the converted value as a positive amount.
                _discount.Amount = Math.Abs(((double)saleItem.Quantity * data.tblSDET.GetDouble(SDETFields.ITEM_ADJ)).ToAlrizoPrice());
                _discount.Name = RMConsts.TWO4ONE_NAME;
                _discount.DiscountId = RMConsts.TWO4ONE_ID;
                saleItem.Discounts.Add(_discount);
            }
            if(tblSDET.GetBoolean(SDETFields.PRC_ADJ) == true)
            {
                Alrizo.Objects.SaleItemDiscount _discount = new Alrizo.Objects.SaleItemDiscount();
                _discount.Amount = Math.Abs(((double)saleItem.Quantity * data.tblSDET.GetDouble(SDETFields.ITEM_ADJ)).ToAlrizoPrice());
                _discount.Name = RMConsts.PRICE_ADJUST_NAME;
                _discount.DiscountId = RMConsts.PRICE_ADJUST_ID;
                saleItem.Discounts.Add(_discount);
            }

            // item discount
            int nDiscountNo = (int)tblSDET.GetInteger(SDETFields.DISC_NO);
            // The numbered discount is added only when a discount number is set and the converted
            // amount is non-zero. A zero adjustment therefore adds nothing, even with a discount
            // number.
            int nDisAmt = Math.Abs(((double)saleItem.Quantity * tblSDET.GetDouble(SDETFields.ITEM_ADJ)).ToAlrizoPrice());
            if (nDiscountNo > 0 && nDisAmt > 0)
            {
                Alrizo.Objects.SaleItemDiscount _discount = new Alrizo.Objects.SaleItemDiscount();
                _discount.Amount = nDisAmt;
                _discount.DiscountId = nDiscountNo.ToString();
                _discount.Name = GetDiscountName(nDiscountNo, data.tblDiscount);
                saleItem.Discounts.Add(_discount);
            }

            // discount any item with entire check at a time (reported under sale order).
            int nDisAmt2 = Math.Abs(((double)saleItem.Quantity * tblSDET.GetDouble(SDETFields.DISC_ADJ)).ToAlrizoPrice());
            // The discount id and name come from DISC_TYPE on the sales record rather than the
            // item row, so every item sharing a check-level discount reports the same id.
            if (nDisAmt2 != 0)
            {
                Alrizo.Objects.SaleItemDiscount _discount = new Alrizo.Objects.SaleItemDiscount();
                _discount.Amount = nDisAmt2;

                int discountId = (int)data.tblSLS.GetInteger(SLSFields.DISC_TYPE);
                _discount.DiscountId = discountId.ToString();
                _discount.Name = GetDiscountName(discountId, data.tblDiscount);

                saleItem.Discounts.Add(_discount);
            }
        }

        /// <summary>
        /// Fills one item from the current row of either the live item table or the deleted item
        /// table. It then recurses into the modifier rows that follow the item. Its roll-up of
        /// prices includes those modifiers.
        /// </summary>
        private static void GetSaleItemDetails(RMData data, Alrizo.Objects.SaleItem saleItem, bool useDeletedItemsTable)
        {
            Apollo.ApolloTable thisTable;
            if (useDeletedItemsTable == false)
                thisTable = data.tblSDET;
            else
                thisTable = data.tblIDel;

            // The caller's position is restored in finally, so caller loops that Skip past the
            // parent work correctly, even when reading a modifier throws.
            int iPreviousRecNo = thisTable.RecNo;
            try
            {
                saleItem.AddedAt = RMHelpers.GetDateTimeFromDBF(thisTable, SDETFields.ORD_DATE, SDETFields.ORD_TIME);
                saleItem.ItemId = thisTable.GetTrimString(SDETFields.REF_NO);
                saleItem.Quantity = (decimal)thisTable.GetDouble(SDETFields.QUANTY);
                // Deleted-table quantities are negated, so a voided quantity 1 is reported as -1.
                if (useDeletedItemsTable == true)
                    saleItem.Quantity = -saleItem.Quantity;

                saleItem.SaleItemType = Alrizo.Objects.SaleType.OrderComplete;
                if (useDeletedItemsTable == true)
                {
                    saleItem.SaleItemType = Alrizo.Objects.SaleType.Void;
                    bool inventoryDepleted;
                    string delReason;
                    // The delete code supplies the void reason and whether inventory was depleted.
                    // The flag is stored as Boolean metadata under a fresh GUID key.
                    data.GetDelCodeDetails((int)thisTable.GetInteger(SDETFields.DEL_CODE), out delReason, out inventoryDepleted);
                    saleItem.VoidReason = delReason;
                    saleItem.AddMeta(System.Guid.NewGuid().ToString(), RMConsts.IS_INVENTORY_DEPLETED, Alrizo.Objects.MetadataType.Boolean, inventoryDepleted.ToString());
                }
                else if (saleItem.Quantity < 0)
                {
                    saleItem.SaleItemType = Alrizo.Objects.SaleType.Return;
                }

                saleItem.OtherReceipts = thisTable.GetInteger(SDETFields.HASH_STAT) > 0;

                if (useDeletedItemsTable == false) // can't report discount for voided item because not discount data in deleted table
                    FillDiscounts(data, saleItem);

                // The revenue class is looked up from the page number derived from the item's
                // reference number.
                saleItem.RevenueClassId = data.GetPageType(RMHelpers.GetItemPageNumByRefNo((int)thisTable.GetInteger(SDETFields.REF_NO)));

                Alrizo.Objects.SaleItemPrices sp = new Alrizo.Objects.SaleItemPrices();
                sp.UnitPrice = thisTable.GetDouble(SDETFields.RAW_PRICE).ToAlrizoPrice();
                sp.DiscountAmount = 0; //will be calc'ed below
                foreach (Alrizo.Objects.SaleItemDiscount d in saleItem.Discounts)
                {
                    sp.DiscountAmount = sp.DiscountAmount + d.Amount;
                }
                // This PRICE_PAID value is replaced by the computed price at the end of the
                // method.
                sp.Price = thisTable.GetDouble(SDETFields.PRICE_PAID).ToAlrizoPrice();
                sp.Tax = 0;
                // Worked example: QUANTY 3 and RAW_PRICE 2.5 give 7.5 before conversion. This
                // value uses the stored quantity, so the deleted-table negation above does not
                // apply to it.
                sp.Amount = (thisTable.GetDouble(SDETFields.QUANTY) * thisTable.GetDouble(SDETFields.RAW_PRICE)).ToAlrizoPrice();
                if (useDeletedItemsTable == true)
                    sp.Amount = -sp.Amount; //deleted items amounts are stores as positives, which throws off the loyalty points recalc...
                // Moves past the parent row. The loop that follows accepts only modifier rows
                // whose MODOF equals this item's ItemId.
                thisTable.Skip(1);
                while (thisTable.EOF() == false && RMHelpers.IsRefNoModifier(thisTable.GetInteger(SDETFields.REF_NO)) && (thisTable.GetTrimString(SDETFields.MODOF) == saleItem.ItemId))
                {
                    Alrizo.Objects.SaleItem _saleItemModifier = new Alrizo.Objects.SaleItem();
                    _saleItemModifier.SaleId = saleItem.SaleId;
                    if (saleItem.Modifiers == null)
                    {
                        saleItem.Modifiers = new System.Collections.Generic.List<Alrizo.Objects.SaleItem>();
                    }
                    int iRecNo = thisTable.RecNo;
                    // The recursive call restores the cursor to the modifier's row. Go(iRecNo)
                    // followed by Skip(1) then steps past that modifier.
                    GetSaleItemDetails(data, _saleItemModifier, useDeletedItemsTable);
                    saleItem.Modifiers.Add(_saleItemModifier);
                    thisTable.Go(iRecNo);
                    thisTable.Skip(1);

                    // any or all the modifiers for an item might be voided, skip them...
                    while (thisTable.EOF() == false && RMHelpers.IsRefNoModifier(thisTable.GetInteger(SDETFields.REF_NO)) && (thisTable.GetTrimString(SDETFields.MODOF) != saleItem.ItemId))
                    {
                        thisTable.Skip(1);
                    }
                }

                // Prices is assigned before the roll-up. A modifier's own Prices are already
                // complete when the parent sums them.
                sp.ModifierAmount = 0; //will be recalc'ed below...
                saleItem.Prices = sp;

                //recalc item modifier totals...
                foreach (Alrizo.Objects.SaleItem p in saleItem.Modifiers)
                {
                    // Each modifier adds its amount plus its own nested modifier total, so
                    // modifiers of modifiers flow up to the top item. Discounts flow up the same
                    // way.
                    sp.ModifierAmount = sp.ModifierAmount + p.Prices.Amount + p.Prices.ModifierAmount;
                    sp.DiscountAmount = sp.DiscountAmount + p.Prices.DiscountAmount;
                }
                // Worked example: Amount 7.50, ModifierAmount 1.00 and DiscountAmount 0.50 give a
                // Price of 8.00.
                sp.Price = sp.Amount + sp.ModifierAmount - sp.DiscountAmount;
            }
            finally
            {
                thisTable.Go(iPreviousRecNo);
            }
        }

        /// <summary>
        /// Puts all of the bill's items into one group. Live items come first, then deleted items
        /// as voids. The outer loops visit only top-level rows, because GetSaleItemDetails reads
        /// the modifiers and restores the cursor to the parent.
        /// </summary>
        private static System.Collections.Generic.List<Alrizo.Objects.SaleItemGroup> GetSaleItemGroups(RMData data, string saleId)
        {
            System.Collections.Generic.List<Alrizo.Objects.SaleItemGroup> _saleItemGroups = new System.Collections.Generic.List<Alrizo.Objects.SaleItemGroup>();
            Alrizo.Objects.SaleItemGroup _group = new Alrizo.Objects.SaleItemGroup();
            _group.SaleId = saleId;

            // The bill number comes from the current sales record, so tblSLS must be on the bill
            // being built.
            data.tblSDET.Query(string.Format("{0}=={1}", SDETFields.BILL_NO, data.tblSLS.GetInteger(SLSFields.BILL_NO)));
            if (data.tblSDET.QueryRecCount() > 0)
            {
                while (data.tblSDET.EOF() == false)
                {
                    Alrizo.Objects.SaleItem _saleItem = new Alrizo.Objects.SaleItem();
                    _saleItem.SaleId = saleId;
                    GetSaleItemDetails(data, _saleItem, false);
                    _group.Items.Add(_saleItem);

                    data.tblSDET.Skip(1);

                    // Modifier rows were already attached to their parent by GetSaleItemDetails,
                    // so here they are skipped to avoid listing them as separate items.
                    while (data.tblSDET.EOF() == false && RMHelpers.IsRefNoModifier(data.tblSDET.GetInteger(SDETFields.REF_NO)))
                    {
                        data.tblSDET.Skip(1);
                    }
                }
            }

            data.tblIDel.Query(string.Format("{0}=={1}", SDETFields.BILL_NO, data.tblSLS.GetInteger(SLSFields.BILL_NO)));
            if (data.tblIDel.QueryRecCount() > 0)
            {
                while (data.tblIDel.EOF() == false)
                {
                    Alrizo.Objects.SaleItem _saleItem = new Alrizo.Objects.SaleItem();
                    _saleItem.SaleId = saleId;
                    GetSaleItemDetails(data, _saleItem, true);
                    _group.Items.Add(_saleItem);

                    data.tblIDel.Skip(1);

                    while (data.tblIDel.EOF() == false && RMHelpers.IsRefNoModifier(data.tblIDel.GetInteger(SDETFields.REF_NO)))
                    {
                        data.tblIDel.Skip(1);
                    }
                }
            }

            _saleItemGroups.Add(_group);
            return _saleItemGroups;
        }

        /// <summary>
        /// Builds a display label for the bill from its sale type. Dine-in table 12 gives "Tbl 12",
        /// or "Tbl 12:3" for seat 3. A bar tab gives "Tab " plus TRANS_ID, and delivery gives "Dlv
        /// " plus TRANS_ID and ". ". Any other type returns the raw TABLE value.
        /// </summary>
        public static string GetTableId(Apollo.ApolloTable tblSLS)
        {
            string _tableId = tblSLS.GetTrimString(SLSFields.TABLE);
            if (tblSLS.GetInteger(SLSFields.SALE_TYPE) == (int)ESaleType.DINE_IN)
            {
                if (tblSLS.GetInteger(SLSFields.SEAT_NO) == 0)
                {
                    _tableId = string.Format("Tbl {0}", _tableId);
                }
                else
                {
                    _tableId = string.Format("Tbl {0}:{1}", _tableId, tblSLS.GetTrimString(SLSFields.SEAT_NO));
                }
            }
            else if (tblSLS.GetInteger(SLSFields.SALE_TYPE) == (int)ESaleType.BAR_TAB)
            {
                _tableId = string.Format("Tab {0}", tblSLS.GetTrimString(SLSFields.TRANS_ID));
            }
            else if (tblSLS.GetInteger(SLSFields.SALE_TYPE) == (int)ESaleType.DELIVERY)
            {
                _tableId = string.Format("Dlv {0}. ", tblSLS.GetTrimString(SLSFields.TRANS_ID));
            }
            return _tableId;
        }

        //Calculate/re-calc all the totals ["Amount", "Tax", "Tip", "Discounts", "Surcharges", and "Total"]
        public static void FillSaleTotal(RMData data, Alrizo.Objects.Sale sale)
        {
            // Totals is reused when present, but every sum is reset first, so calling this again
            // recalculates rather than doubling.
            if (sale.Totals == null)
                sale.Totals = new Alrizo.Objects.SaleTotal();

            sale.Totals.SaleId = sale.Id;
            sale.Totals.DiscountTotal = 0;
            sale.Totals.ItemTotal = 0;
            sale.Totals.SurchargeTotal = 0;
            sale.Totals.TipTotal = 0;
            // Tax comes from the sales record's TAXES field, not from the sale's Taxes list.
            sale.Totals.TaxTotal = data.tblSLS.GetDouble(SLSFields.TAXES).ToAlrizoPrice();
            
            foreach (Alrizo.Objects.SaleDiscount sd in sale.Discounts)
            {
                sale.Totals.DiscountTotal += sd.Amount;
            }

            foreach (Alrizo.Objects.SaleSurcharge sd in sale.Surcharges)
            {
                sale.Totals.SurchargeTotal += sd.Amount;
            }

            foreach (Alrizo.Objects.SaleItemGroup sig in sale.ItemGroups)
            {
                foreach (Alrizo.Objects.SaleItem si in sig.Items)
                {
                    // Voided items add neither amount nor discount. Their item-level discounts are
                    // also folded into the sale's discount total.
                    if(si.SaleItemType != Alrizo.Objects.SaleType.Void )
                    {
                        sale.Totals.ItemTotal += si.Prices.Amount + si.Prices.ModifierAmount;
                        sale.Totals.DiscountTotal += si.Prices.DiscountAmount;
                    }
                }
            }

            foreach (Alrizo.Objects.SaleTip st in sale.Tips)
            {
                sale.Totals.TipTotal += st.Amount;
            }
                    
            // Worked example: items 10.00, tax 0.80, tips 2.00, no surcharge and discounts 1.00
            // give a total of 11.80.
            sale.Totals.Total = sale.Totals.ItemTotal + sale.Totals.TaxTotal + sale.Totals.TipTotal + sale.Totals.SurchargeTotal - sale.Totals.DiscountTotal;
        }

        /// <summary>
        /// Queries the bill's payment rows and turns each non-deleted row into a SalePayment. The
        /// amount is RECEIVED minus CASH_BACK, so 20.00 received with 5.00 cash back gives 15.00.
        /// </summary>
        private static System.Collections.Generic.List<Alrizo.Objects.SalePayment> GetSalePayments(RMData data, string saleId)
        {
            System.Collections.Generic.List<Alrizo.Objects.SalePayment> _salePayments = new System.Collections.Generic.List<Alrizo.Objects.SalePayment>();
            Apollo.ApolloTable tblPmt = data.tblPayments;
            tblPmt.Query(string.Format("{0}=={1}", PMTFields.BILL_NO, data.tblSLS.GetInteger(SLSFields.BILL_NO)));
            if (tblPmt.QueryRecCount() > 0)
            {
                while (tblPmt.EOF() == false)
                {
                    if (tblPmt.Deleted() == false)
                    {
                        Alrizo.Objects.CheckPayment _cp = RMHelpers.GetAlrizoPaymentDetails(tblPmt);
                        Alrizo.Objects.SalePayment _payment = new Alrizo.Objects.SalePayment();
                        int payType = (int)tblPmt.GetInteger(PMTFields.PAY_TYPE);
                        _payment.Amount = (tblPmt.GetDouble(PMTFields.RECEIVED) - tblPmt.GetDouble(PMTFields.CASH_BACK)).ToAlrizoPrice();
                        _payment.CardType = _cp.CardType;
                        _payment.MediaTypeId = payType.ToString();
                        _payment.TenderType = data.GetTenderType(payType);
                        _payment.UniversalToken = _cp.Token;
                        _payment.SaleId = saleId;
                        _payment.TipAmount = tblPmt.GetDouble(PMTFields.TIP_AMT).ToAlrizoPrice();
                        _salePayments.Add(_payment);
                    }
                    tblPmt.Skip(1);
                }
            }

            // The customer id is attached only when the bill has exactly one payment and a
            // positive customer id; split payments get none.
            if (_salePayments.Count == 1 && data.tblSLS.GetInteger(SLSFields.CUST_ID) > 0)
            {
                _salePayments[0].CustomerId = data.tblSLS.GetTrimString(SLSFields.CUST_ID);
            }

            return _salePayments;
        }

        public static Alrizo.Objects.Sale GetSale(int billNo, string dbName)
        {
            RMData data = new RMData();
            RepData repData = new RepData(dbName);

            repData.RefreshData();

            return null;
        }

        /// <summary>
        /// Builds a Sale from the record tblSLS is currently on. The helper calls re-query the
        /// item, payment, tax, discount and customer tables, but they leave tblSLS in place.
        /// FillSaleTotal runs last because it sums the lists gathered before it.
        /// </summary>
        public static Alrizo.Objects.Sale GetSale(RMData data)
        {
            Alrizo.Objects.Sale thisSale = new Alrizo.Objects.Sale();

            int _billNo = (int)data.tblSLS.GetInteger(SLSFields.BILL_NO);
            // The id joins the sales table name and the bill number: bill 42 in a table named T
            // gives "T_42". The same id is stamped on items, payments, discounts and surcharges.
            thisSale.Id = string.Format("{0}_{1}", data.tblSLS.TableName, _billNo);
            thisSale.EndTerminalNumber = (int)data.tblSLS.GetInteger(SLSFields.SETTLE_STN);
            thisSale.GuestCount = (int)data.tblSLS.GetInteger(SLSFields.PEOPLE_NO);
            thisSale.ItemGroups = GetSaleItemGroups(data, thisSale.Id);
            thisSale.OrderNumber = data.tblSLS.GetTrimString(SLSFields.BILL_NO);
            thisSale.Number = _billNo;
            thisSale.Payments = GetSalePayments(data, thisSale.Id);
            thisSale.RevenueCenterId = data.tblSLS.GetTrimString(SLSFields.REV_CENTER);
            thisSale.SaleType = Alrizo.Objects.SaleType.OrderComplete;
            thisSale.StartDate = RMHelpers.GetDateTimeFromDBF(data.tblSLS, SLSFields.DATE, SLSFields.OPEN_TIME);
            thisSale.StartEmployeeId = data.tblSLS.GetTrimString(SLSFields.WAITER0);
            thisSale.StartTerminalNumber = (int)data.tblSLS.GetInteger(SLSFields.START_STN);

            if(data.tblSLS.GetInteger(SLSFields.SALE_TYPE) == (int)ESaleType.DINE_IN)
                thisSale.TableId = data.tblSLS.GetTrimString(SLSFields.TABLE);
            else
                thisSale.TableId = null;
            
            thisSale.Taxes = GetTaxesForBill(data, _billNo);
            thisSale.Tips = GetTipsForBillNo(data, _billNo);
            thisSale.EndEmployeeId = data.tblSLS.GetTrimString(SLSFields.SETTLE_EMP);

            // When no settling employee is recorded (empty or "0"), the closing employee falls
            // back to the WAITER field.
            if (string.IsNullOrEmpty(thisSale.EndEmployeeId) || thisSale.EndEmployeeId == "0")
                thisSale.EndEmployeeId = data.tblSLS.GetTrimString(SLSFields.WAITER);
            // EndDate is left unset when the bill has no bill time.
            if (string.IsNullOrEmpty(data.tblSLS.GetTrimString(SLSFields.BILL_TIME)) == false)
                thisSale.EndDate = RMHelpers.GetDateTimeFromDBF(data.tblSLS, SLSFields.BILL_DATE, SLSFields.BILL_TIME);

            thisSale.Discounts = GetSaleDiscountsForBillNo(data, _billNo, thisSale.Id);
            thisSale.Description = "";
            thisSale.UniversalToken = "";
            thisSale.VoidReason = "";

            //set customer name if available...
            thisSale.Customer = GetCustomerName(data.tblCustomer, (int)data.tblSLS.GetInteger(SLSFields.CUST_ID));
            if (data.tblSLS.GetInteger(SLSFields.CUST_ID) > 0)
                thisSale.CustomerId = data.tblSLS.GetTrimString(SLSFields.CUST_ID);

            // The surcharge list is created only for a non-zero surcharge. It holds a single entry
            // whose id is a new GUID on each call.
            if (data.tblSLS.GetDouble(SLSFields.SURCHARGE) != 0)
            {
                thisSale.Surcharges = new System.Collections.Generic.List<Alrizo.Objects.SaleSurcharge>
                {
                    new Alrizo.Objects.SaleSurcharge(
                        RMHelpers.AlrizoPrice(data.tblSLS.GetDouble(SLSFields.SURCHARGE)), 
                        "Surcharge", 
                        System.Guid.NewGuid().ToString(), 
                        thisSale.Id
                    )
                };
            }

            FillSaleTotal(data, thisSale);

            thisSale.CheckCode = RMHelpers.DecimalToArbitrarySystem(_billNo, 36); // base 36 = alphanumeric 0-9 + a-z

            // Removing before adding keeps a single SESSION_NO metadata entry if this sale already
            // carried one.
            thisSale.RemoveMeta(SLSFields.SESSION_NO);
            thisSale.AddMeta(SLSFields.SESSION_NO, SLSFields.SESSION_NO
                , Alrizo.Objects.MetadataType.Number
                , data.tblSLS.GetInteger(SLSFields.SESSION_NO).ToString());

            return thisSale;
        }

        /// <summary>
        /// Turns every payout record, from the top of the table, into a cash transaction. Its id is
        /// the table name plus the record number, and its amount is always stored as a positive
        /// value.
        /// </summary>
        private static void ProcessPOUT(Apollo.ApolloTable tblPOUT)
        {
            tblPOUT.GoTop();
            while (tblPOUT.EOF() == false)
            {
                Alrizo.Objects.CashTransaction _ct = new Alrizo.Objects.CashTransaction();
                _ct.Id = tblPOUT.TableName + tblPOUT.RecNo.ToString();
                int _amount = RMHelpers.AlrizoPrice(tblPOUT.GetDouble(POUTFields.PO_AMOUNT));
                _ct.Amount = Math.Abs(_amount);
                _ct.TransactionDate = RMHelpers.GetDateTimeFromDBF(tblPOUT, POUTFields.PO_DATE,POUTFields.PO_TIME);
                // Worked example: -25.00 is stored as 25.00 CashOut. A positive amount is CashIn
                // only for PO_TYPE 0, and a zero amount is recorded as CashOut with amount 0.
                if(_amount > 0)
                {
                    if(tblPOUT.GetInteger(POUTFields.PO_TYPE) == 0) //error, due bill
                        _ct.TransactionType = Alrizo.Objects.CashTransactionType.CashIn;
                    else
                        _ct.TransactionType = Alrizo.Objects.CashTransactionType.CashOut;
                }
                else
                {
                    _ct.TransactionType = Alrizo.Objects.CashTransactionType.CashOut;
                }
                cashTransactions.Add(_ct);
                tblPOUT.Skip(1);
            }
        }

        /// <summary>
        /// Sums one bill's cash movements from tblPayments, which the caller must already have
        /// queried to that bill. It appends at most four transactions, all dated with the bill date
        /// and time. Their ids combine a prefix, the payment table name and the bill number.
        /// </summary>
        private static void ProcessPmt(RMData rmData)
        {
            Apollo.ApolloTable tblSLS = rmData.tblSLS;
            Apollo.ApolloTable tblPmt = rmData.tblPayments;
            tblPmt.GoTop();

            int _cashPaid = 0;
            int _cashChange = 0;
            int _cashTipReduction = 0;
            int _cashTips = 0;

            while (tblPmt.EOF() == false)
            {
                if (tblPmt.Deleted() == false)
                {
                    int payType = (int)tblPmt.GetInteger(PMTFields.PAY_TYPE);
                    
                    // For cash payments, received minus cash back counts as cash paid. For other
                    // tenders, only the cash back counts, plus a tip reduction of TIP_AMT ×
                    // DISC_RATE × 0.01, so a tip of 10.00 at rate 3 gives 0.30.
                    if (payType == 1) //cash
                    {
                        _cashPaid = _cashPaid + RMHelpers.AlrizoPrice(tblPmt.GetDouble(PMTFields.RECEIVED) - tblPmt.GetDouble(PMTFields.CASH_BACK));
                    }
                    else
                    {
                        _cashPaid = _cashPaid + RMHelpers.AlrizoPrice(tblPmt.GetDouble(PMTFields.CASH_BACK));
                        _cashTipReduction = _cashTipReduction + RMHelpers.AlrizoPrice(tblPmt.GetDouble(PMTFields.TIP_AMT) * tblPmt.GetDouble(PMTFields.DISC_RATE) * .01);
                    }

                    //do not subtract _paySUBCASHDUE tips, since non-cash tips have been removed as cash movement above...
                    if (RMHelpers.NullTrans(tblSLS) == false && payType != RMConsts.PAY_GUEST && payType != RMConsts.PAY_VOID
                        && payType != RMConsts.PAY_UNPAID && rmData.paySUBCASHDUE.Get_Sys_RevTip(payType) == true)
                    {
                        _cashTips = _cashTips + RMHelpers.AlrizoPrice(tblPmt.GetDouble(PMTFields.TIP_AMT));
                    }
                }
                tblPmt.Skip(1);
            }

            if (_cashPaid > 0)
                cashTransactions.Add(new Alrizo.Objects.CashTransaction(_cashPaid
                    , "CASH_RECEIVED_" + tblPmt.TableName + tblSLS.GetTrimString(SLSFields.BILL_NO)
                    , RMHelpers.GetDateTimeFromDBF(tblSLS, SLSFields.BILL_DATE, SLSFields.BILL_TIME)
                    , Alrizo.Objects.CashTransactionType.CashReceived));

            if (_cashChange > 0)
                cashTransactions.Add(new Alrizo.Objects.CashTransaction(_cashChange
                    , "CHANGE_" + tblPmt.TableName + tblSLS.GetTrimString(SLSFields.BILL_NO)
                    , RMHelpers.GetDateTimeFromDBF(tblSLS, SLSFields.BILL_DATE, SLSFields.BILL_TIME)
                    , Alrizo.Objects.CashTransactionType.Change));

            if(_cashTipReduction > 0)
                cashTransactions.Add(new Alrizo.Objects.CashTransaction(_cashTipReduction
                    , "TIP_REDUCTION_" + tblPmt.TableName + tblSLS.GetTrimString(SLSFields.BILL_NO)
                    , RMHelpers.GetDateTimeFromDBF(tblSLS, SLSFields.BILL_DATE, SLSFields.BILL_TIME)
                    , Alrizo.Objects.CashTransactionType.TipReduction));

            int _autoGrats;
            // Auto-gratuities are subtracted from cash tips only when they are treated as wages;
            // otherwise nothing is subtracted.
            if (RMHelpers.IsAutoGratuitiesConsideredAsWages())
                _autoGrats = RMHelpers.AlrizoPrice(rmData.tblSLS.GetDouble(SLSFields.AUTO_GRAT));
            else
                _autoGrats = 0;

            int _cashTipDiff = _cashTips - _autoGrats;

            // The difference may be negative, for example when auto-gratuities exceed tips. A
            // transaction is still written for any non-zero result.
            if (_cashTipDiff != 0)
                cashTransactions.Add(new Alrizo.Objects.CashTransaction(_cashTipDiff
                        , "CASH_TIPS_" + tblPmt.TableName + tblSLS.GetTrimString(SLSFields.BILL_NO)
                        , RMHelpers.GetDateTimeFromDBF(tblSLS, SLSFields.BILL_DATE, SLSFields.BILL_TIME)
                        , Alrizo.Objects.CashTransactionType.CashTips));
        }

        /// <summary>
        /// Runs once per data set raised by the navigator. Payout and drawer records are added only
        /// when the login table name differs from the last one handled. Each non-void bill then
        /// gives a Sale and its cash movements.
        /// </summary>
        private static void OnNewDataSet(object sender, NewDataSetEventArgs e)
        {
            if(lastProcessedLoginTable != e.rmData.tblLogin.TableName)
            {
                lastProcessedLoginTable = e.rmData.tblLogin.TableName;
                ProcessPOUT(e.rmData.tblPOUT);
                ProcessDRAW(e.rmData.tblDRAW);
            }


            Apollo.ApolloTable tblSLS = e.rmData.tblSLS;
            tblSLS.GoTop();
            while (tblSLS.EOF() == false)
            {
                // Void and system-void bills produce neither a sale nor cash transactions.
                if (RMHelpers.isVoid(tblSLS) == false && RMHelpers.isSystemVoid(tblSLS) == false)
                {
                    sales.Add(GetSale(e.rmData));
                    // This re-query restricts tblPayments to the current bill, because ProcessPmt
                    // walks the table from the top.
                    e.rmData.tblPayments.Query(string.Format("BILL_NO=={0}", tblSLS.GetInteger(SLSFields.BILL_NO)));
                    ProcessPmt(e.rmData);
                }
                tblSLS.Skip(1);
            }
        }

        /// <summary>
        /// Writes two transactions for each drawer record: starting cash and declared cash. Both
        /// are dated with the drawer's start date and time.
        /// </summary>
        private static void ProcessDRAW(Apollo.ApolloTable tblDRAW)
        {
            tblDRAW.GoTop();
            while (tblDRAW.EOF() == false)
            {
                cashTransactions.Add(new Alrizo.Objects.CashTransaction(
                    RMHelpers.AlrizoPrice(tblDRAW.GetDouble(DRAWFields.START_CASH))
                    , "STARTING_CASH_" + tblDRAW.TableName + tblDRAW.RecNo.ToString()
                    , RMHelpers.GetDateTimeFromDBF(tblDRAW, DRAWFields.START_DATE, DRAWFields.START_TIME)
                    , Alrizo.Objects.CashTransactionType.StartingCash));
                cashTransactions.Add(new Alrizo.Objects.CashTransaction(
                    RMHelpers.AlrizoPrice(tblDRAW.GetDouble(DRAWFields.CASH_DECL))
                    , "CASH_COUNTED_" + tblDRAW.TableName + tblDRAW.RecNo.ToString()
                    , RMHelpers.GetDateTimeFromDBF(tblDRAW, DRAWFields.START_DATE, DRAWFields.START_TIME)
                    , Alrizo.Objects.CashTransactionType.CashCounted));
                tblDRAW.Skip(1);
            }
        }

        /// <summary>
        /// Resets the marker and both lists before navigating, so results from an earlier build are
        /// dropped. The empty marker lets the first data set with a named login table add its
        /// payout and drawer records.
        /// </summary>
        public static void BuildTransactionalData(int startSession, int endSession)
        {
            lastProcessedLoginTable = "";
            sales = new System.Collections.Generic.List<Alrizo.Objects.Sale>();
            cashTransactions = new System.Collections.Generic.List<Alrizo.Objects.CashTransaction>();
            RMDataGuide rmdg = new RMDataGuide();
            rmdg.DataPath = RMHelpers.dbName;
            rmdg.OnNewDataSet += OnNewDataSet;
            rmdg.Navigate(startSession, endSession);
        }
        
        /// <summary>
        /// Returns the list instance filled by the last build, or null if no build has run.
        /// </summary>
        public static System.Collections.Generic.List<Alrizo.Objects.Sale> GetSales()
        {
            return sales;
        }

        public static System.Collections.Generic.List<Alrizo.Objects.CashTransaction> GetCashTransactions()
        {
            return cashTransactions;
        }

        /// <summary>
        /// Splits the parameter on '-' into a start and a stop date. A single date gives one slot
        /// with equal start and end, and an empty string gives no slots. Parse errors are
        /// swallowed, and any slots built before the error are returned.
        /// </summary>
        public static System.Collections.Generic.List<Alrizo.Objects.DateRange> GetDateRangeSlotsFromParams(string sParams)
        {
            System.Collections.Generic.List<Alrizo.Objects.DateRange> _retSlots = new System.Collections.Generic.List<Alrizo.Objects.DateRange>();
            char[] _paramSeparator = new char[] { '-' };
            string[] _parms = sParams.Split(_paramSeparator, StringSplitOptions.RemoveEmptyEntries);
            if (_parms.Length == 0)
                return _retSlots;
            if (_parms.Length == 1)
            {
                Alrizo.Objects.DateRange _drRange = new Alrizo.Objects.DateRange();
                try
                {
                    _drRange.Start = Convert.ToDateTime(_parms[0]);
                    _drRange.End = Convert.ToDateTime(_parms[0]);
                    _retSlots.Add(_drRange);
                }
                catch { }
                return _retSlots;
            }

            try
            {
                DateTime _start = Convert.ToDateTime(_parms[0]);
                DateTime _stop = Convert.ToDateTime(_parms[1]);
                DateTime _end = _stop;
                // Worked example: stop 17 days after start gives slots [S, S+7], [S+7, S+14] and
                // [S+14, S+17]. A start on or after the stop gives no slots.
                while (_start < _stop)
                {
                    // TotalDays is truncated, so a 7.5-day gap counts as 7 and stays one slot.
                    if ((int)(_end - _start).TotalDays > 7)
                    {
                        _end = _start.AddDays(7);
                    }
                    Alrizo.Objects.DateRange _drRange = new Alrizo.Objects.DateRange();
                    _drRange.Start = _start;
                    _drRange.End = _end;
                    _retSlots.Add(_drRange);
                    _start = _end;
                    _end = _end.AddDays(7);
                    if (_end > _stop)
                        _end = _stop;
                }
            }
            catch { }
            return _retSlots;
        }

    }
}
