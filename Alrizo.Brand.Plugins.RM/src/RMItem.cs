/*
 * Holds an item's Id, Name and AliasRef. The empty constructor leaves Id and Name null and
 * AliasRef zero.
 */
namespace Alrizo.Brand.Plugins
{
    public class RMItem
    {
        public string Id;
        public string Name;
        public int AliasRef;

        public RMItem()
        {
        }
    }
}
