/*
 * Holds a page type's id, name and tax list. The empty constructor leaves Taxes null until it is
 * assigned.
 */
using System.Collections.Generic;

namespace Alrizo.Brand.Plugins
{
    public class PageType
    {
        public int id;
        public string Name;
        public List<string> Taxes;

        public PageType()
        {

        }
    }
}
