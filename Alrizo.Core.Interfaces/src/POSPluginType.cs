/*
 * Int plugin-type codes: None is 0, and 1 to 6 stand for log, queue, message, brand, DB and
 * data-transfer plugins.
 */
namespace Alrizo.Core.Interfaces
{
    public static class POSPluginType
    {
        public const int None = 0;
        public const int Log = 1;
        public const int Queue = 2;
        public const int Message = 3;
        public const int Brand = 4;
        public const int DB = 5;
        public const int DataTransfer = 6;
    }
}
