/*
 * Base plugin contract; through MEF's InheritedExport, each type implementing it is exported under
 * the IPOSPlugin contract, so catalogs can find it.
 */
using System.ComponentModel.Composition;

namespace Alrizo.Core.Interfaces
{
    [InheritedExport(typeof(IPOSPlugin))]
    public interface IPOSPlugin
    {
        IEventManager EventManager { get; }
        string Name { get; }
        int Type { get; }

        bool Cleanup();
        int HandleEvent(IPOSEvent posEvent);
        bool Initialize(IEventManager eventManager);
    }
}
