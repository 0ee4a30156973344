/*
 * Stands in for the XProtect client SDK's item picker (VideoOS.Platform.UI), which is not served
 * by NuGet: a dialog listing the given items of KindFilter. OK, or a double click when AutoAccept
 * is set, closes it with the chosen item in SelectedItem.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace VideoOS.Platform.UI
{
    public class ItemPickerForm : Form
    {
        private readonly ListBox _itemList = new ListBox { Dock = DockStyle.Fill, DisplayMember = "Name" };

        public ItemPickerForm()
        {
            Text = "Select item";
            var okButton = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK, Enabled = false };
            okButton.Click += (sender, e) => SelectedItem = (Item)_itemList.SelectedItem;
            _itemList.SelectedIndexChanged += (sender, e) => okButton.Enabled = _itemList.SelectedItem != null;
            _itemList.DoubleClick += (sender, e) =>
            {
                if (AutoAccept && okButton.Enabled)
                    okButton.PerformClick();
            };
            Controls.Add(_itemList);
            Controls.Add(okButton);
            AcceptButton = okButton;
        }

        public Guid KindFilter { get; set; }
        public bool AutoAccept { get; set; }
        public Item SelectedItem { get; private set; }

        public void Init(List<Item> items)
        {
            _itemList.Items.AddRange(items.FindAll(item => item.FQID.Kind == KindFilter).ToArray());
        }
    }
}
