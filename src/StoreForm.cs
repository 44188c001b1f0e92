/*
 * Edits a Store's item name, stock count and colour in a dialog; OK writes the three control
 * values back into the store and closes.
 */
using System;
using System.Windows.Forms;

namespace WithFarseer
{
    public partial class StoreForm : Form
    {
        public StoreForm(Store store)
        {
            this.store = store;
            InitializeComponent(store);
        }

        private void OKButton_Click(object sender, EventArgs e)
        {
            store.storeItem = ItemName.Text;
            store.stock = (int)StockCount.Value;
            store.ItemColor = ColorSelector.Text;
            Close();
        }
    }
}
