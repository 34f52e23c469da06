/*
 * Int result codes, Fail 0 and Ok 1, fitting the int Result and HandleEvent's return.
 */
namespace Alrizo.Core.Interfaces
{
    public class POSEventResult
    {
        public const int Fail = 0;
        public const int Ok = 1;
    }
}
