/*
 * Shows a check in a window. The check file is parsed into a Check and the item file is given to
 * ItemInfo. A LocalListBox is then filled from top to bottom with the check header, each item
 * followed by its modifiers, separator lines, the totals and guest count, and last the item or a
 * note that the file held none. The form runs until it is closed.
 */
using Alrizo.Objects;
using BoneHorseTest;
using Local;
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace BoneHorseExample
{
    /// <summary>
    /// Loads a check file and an item file and shows their BoneHorseTest rows in a LocalListBox.
    /// Usage: BoneHorseExample.exe [check.json] [item.json]
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            string samples = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BoneHorseSamples");
            // With one argument only the check file is replaced; both defaults come from
            // BoneHorseSamples beside the executable.
            string checkFile = args.Length > 0 ? args[0] : Path.Combine(samples, "check.json");
            string itemFile = args.Length > 1 ? args[1] : Path.Combine(samples, "Lemonade.json");

            Check check = JsonObject.FromJson<Check>(File.ReadAllText(checkFile));
            ItemInfo item = new ItemInfo(itemFile);

            LocalListBox list = new LocalListBox { Dock = DockStyle.Fill, Font = new Font(FontFamily.GenericMonospace, 10) };
            list.Items.Add(new CheckInfo(check));
            list.Items.Add(new CheckLineInfo());
            foreach (CheckItem checkItem in check.Items)
            {
                list.Items.Add(new CheckItemInfo(checkItem));
                // Modifiers are added right after their item so they list beneath it.
                foreach (string modifier in checkItem.GetModifiers())
                {
                    list.Items.Add(new CheckModifierInfo(modifier));
                }
            }
            list.Items.Add(new CheckLineInfo());
            list.Items.Add(new CheckNameValueInfo("Subtotal", check.Subtotal, true));
            list.Items.Add(new CheckNameValueInfo("Taxes", check.Taxes, true));
            list.Items.Add(new CheckNameValueInfo("Total", check.Total, true));
            list.Items.Add(new CheckNameValueInfo("Guests", check.GuestCount));
            list.Items.Add(new CheckNameValueInfo("Opened", check.OpenedAt, true, true));
            list.Items.Add(new CheckLineInfo());
            // The cast to object lets the conditional hold either an ItemInfo or a string.
            list.Items.Add(item.IsPopulated ? (object)item : "(no item in " + itemFile + ")");

            // rows that only decorate the list are not kept selected
            list.SelectedIndexChanged += (s, e) =>
            {
                // Only CheckItemInfo rows are tested; other row kinds stay selectable.
                if (list.SelectedItem is CheckItemInfo row && !row.AllowSelection)
                {
                    list.ClearSelected();
                }
            };

            Form form = new Form { Text = "BoneHorseTest: check " + check.Order, ClientSize = new Size(420, 360) };
            form.Controls.Add(list);
            Application.Run(form);
        }
    }
}
