/*
 * An event that also carries product and plugin version strings.
 */
namespace Alrizo.Core.Interfaces
{
    public interface IPOSSendEvent : IPOSEvent
    {
        string ProductVersion { get; }
        string PluginVersion { get; }
    }
}
