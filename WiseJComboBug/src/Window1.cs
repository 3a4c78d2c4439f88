/*
 * Shows nine items in a combo box in whichever language the radio buttons select. The constructor
 * builds the item list once. Each radio change stores the language globally and then rebinds the
 * combo.
 */
using System.Windows.Forms;
using System;
using System.Collections.Generic;

namespace WiseJComboBug
{
    public partial class Window1 : Wisej.Web.Form
    {
        private List<comboItem> _comboItems = new List<comboItem>();

        public Window1()
        {
            InitializeComponent();
            // Runs i from 1 to 9, giving the pairs Item1/XItem1 through Item9/XItem9.
            for (int i = 1; i < 10; i++)
            {
                var comboItem = new comboItem("Item" + i.ToString(),
                    "XItem" + i.ToString());
                _comboItems.Add(comboItem);
            }
            // Must follow InitializeComponent, because it reads rbLang1 and binds comboBox1.
            setCurrentLanguage();
        }

        private void setCurrentLanguage()
        {
            if (rbLang1.Checked == true)
                globals.CurrentLanguage = LanguageEnum.Language1;
            else
                globals.CurrentLanguage = LanguageEnum.Language2;

            // Recreate "fresh" _comboItems to avoid Wisej displaying DataSource from
            // the ViewState as a current value.
            // https://support.wisej.com/item/20466381/combobox-bug
            comboBox1.DataSource = null;
            // Both members use CurrentText, so the displayed text and the value each follow the
            // global language at bind time.
            comboBox1.ValueMember = "CurrentText";
            comboBox1.DisplayMember = "CurrentText";
            comboBox1.DataSource = _comboItems;
        }

        private void rbLang1_CheckedChanged(object sender, EventArgs e)
        {
            setCurrentLanguage();
        }

        private void rbLang2_CheckedChanged(object sender, EventArgs e)
        {
            setCurrentLanguage();
        }

    }
}
