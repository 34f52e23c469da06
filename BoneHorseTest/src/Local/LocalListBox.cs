/*
 * Exposes ListBox's protected RefreshItem so outside code can refresh one item's displayed text.
 */
using System.Windows.Forms;

namespace Local
{
    public class LocalListBox : System.Windows.Forms.ListBox
    {
        public void LocalRefresh(int index)
        {
            RefreshItem(index);
        }
    }
}
