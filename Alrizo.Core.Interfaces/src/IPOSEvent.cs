/*
 * An event carries an int type, a settable int result, and error text set through SetError.
 */
namespace Alrizo.Core.Interfaces
{
    public interface IPOSEvent
    {
        string ErrorMessage { get; }
        bool HasError { get; }
        string Name { get; }
        int Type { get; }
        int Result { get; set; }

        void SetError(string format, params object[] args);
    }
}
