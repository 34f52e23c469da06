/*
 * Pairs a CheckPayment with a bill number and surcharge. The constructor creates a new
 * CheckPayment, so the field starts non-null, and sets both ints to zero.
 */
using Alrizo.Objects;

namespace Alrizo.Brand.Plugins
{
    public class RMPayment
    {
        public CheckPayment checkPayment;
        public int BillNo;
        public int Surcharge;

        public RMPayment()
        {
            checkPayment = new CheckPayment();
            BillNo = 0;
            Surcharge = 0;
        }
    }
}
