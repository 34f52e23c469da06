/*
 * Int event-type codes grouped by range: 1 to 10 for app lifecycle, messaging and brand events,
 * the 100s for orders and the 200s for POS operations, with None as 0.
 */
namespace Alrizo.Core.Interfaces
{
    public class POSEventType
    {
        public const int None = 0;
        public const int StartApp = 1;
        public const int StartAppFinished = 2;
        public const int StopApp = 3;
        public const int MessageRecieved = 4;
        public const int TransactionRecieved = 5;
        public const int ResourcePassthrough = 6;
        public const int TransactionSend = 7;
        public const int MessageSend = 8;
        public const int BrandInfo = 9;
        public const int LoadBrand = 10;

        public const int OrderUpsert = 100;
        public const int OrderPassthrough = 102;
        public const int OrderStatusChange = 103;

        public const int POSResync = 200;
        /// <summary>
        /// Each POS code adds one to the one before, so POSQueryCheck is 201 and POSQuerySale is
        /// 209; inserting or reordering a line here shifts every later value.
        /// </summary>
        public const int POSQueryCheck = POSResync + 1;
        public const int POSAddPayment = POSQueryCheck + 1;
        public const int POSReorderItem = POSAddPayment+ 1;
        public const int POSLogin = POSReorderItem+ 1;
        public const int POSPassthrough = POSLogin + 1;
        public const int POSQueryPayment = POSPassthrough + 1;
        public const int POSAddItem = POSQueryPayment + 1;
        public const int POSStartCheck = POSAddItem + 1;
        public const int POSQuerySale = POSStartCheck + 1;
    }
}
