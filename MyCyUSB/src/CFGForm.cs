/*
 * Edits an instrument's configuration in a dialog and builds its serial number from the fields.
 * The caller's product names fill the combo box, and the position of each name picks the ID at the
 * same position in s_ProductIDs. ProductID keeps the last ID it was given, so it may be set before
 * Product: the Product setter applies the kept ID again once the names are in place.
 */
using System;
using System.Windows.Forms;

namespace MyCyUSB
{
    /// <summary>
    /// An instrument's configuration: product, revision, production date and number, which make
    /// its serial number, and the product version.
    /// </summary>
    public class CFGForm : DialogForm
    {
        // Product IDs in the order of the product names that the caller gives.
        private static readonly ushort[] s_ProductIDs =
        {
            Constants.ProductID_SP2, Constants.ProductID_ZSharp, Constants.ProductID_ZCon, Constants.ProductID_ED2,
            Constants.ProductID_SP5, Constants.ProductID_MP2, Constants.ProductID_MP5, Constants.ProductID_SP1,
            Constants.ProductID_MP1, Constants.ProductID_FOX, Constants.ProductID_BP2, Constants.ProductID_PP1,
            Constants.ProductID_WC
        };

        private ComboBox comboBoxProduct = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Name = "comboBoxProduct" };
        /// <summary>
        /// Revision 0 to 25 becomes the letter A to Z in SerialNo.
        /// </summary>
        private NumericUpDown numericRevision = new NumericUpDown { Maximum = 25, Name = "numericRevision" };
        /// <summary>
        /// Limited to 2000 through 2099, so the two year digits in SerialNo name the year without
        /// doubt.
        /// </summary>
        private NumericUpDown numericYear = new NumericUpDown { Minimum = 2000, Maximum = 2099, Value = DateTime.Now.Year, Name = "numericYear" };
        private NumericUpDown numericMonth = new NumericUpDown { Minimum = 1, Maximum = 12, Value = DateTime.Now.Month, Name = "numericMonth" };
        /// <summary>
        /// Up to 9999, so the number fits the four digits of SerialNo.
        /// </summary>
        private NumericUpDown numericNo = new NumericUpDown { Maximum = 9999, Name = "numericNo" };
        private TextBox textBoxVersion = new TextBox { Text = "1.0.0.0", Name = "textBoxVersion" };
        private ushort m_usProductID;

        public CFGForm()
            : base("Configuration")
        {
            AddField("Product", comboBoxProduct);
            AddField("Revision", numericRevision);
            AddField("Year", numericYear);
            AddField("Month", numericMonth);
            AddField("Number", numericNo);
            AddField("Version", textBoxVersion);
            AddButtons();
        }

        public string[] Product
        {
            set
            {
                comboBoxProduct.Items.Clear();
                comboBoxProduct.Items.AddRange(value);
                ProductID = m_usProductID;
            }
        }

        public int ProductIndex
        {
            get { return comboBoxProduct.SelectedIndex; }
        }

        public ushort ProductID
        {
            // With no name selected, the last ID given is returned instead.
            get { return ProductIndex < 0 ? m_usProductID : s_ProductIDs[ProductIndex]; }
            set
            {
                m_usProductID = value;
                int index = Array.IndexOf(s_ProductIDs, value);
                // IndexOf gives -1 for an ID not in the table, which clears the selection; an
                // index past the names the caller gave leaves the selection as it was.
                if (index < comboBoxProduct.Items.Count)
                    comboBoxProduct.SelectedIndex = index;
            }
        }

        public int Revision
        {
            get { return (int)numericRevision.Value; }
            set { numericRevision.Value = value; }
        }

        public int ProducedYear
        {
            get { return (int)numericYear.Value; }
            set { numericYear.Value = value; }
        }

        public int ProducedMonth
        {
            get { return (int)numericMonth.Value; }
            set { numericMonth.Value = value; }
        }

        public int ProductNo
        {
            get { return (int)numericNo.Value; }
            set { numericNo.Value = value; }
        }

        public string ProductVer
        {
            get { return textBoxVersion.Text; }
            set { textBoxVersion.Text = value; }
        }

        /// <summary>
        /// Twelve characters: three of the product's name, the revision letter, year, month and
        /// number; for example ED2A14060012.
        /// </summary>
        public string SerialNo
        {
            get
            {
                // A '#' becomes 'S' before upper-casing: a name "Z#" gives "ZS", padded to "ZS0";
                // with no selection the prefix is "000".
                string name = ProductIndex < 0 ? "" : comboBoxProduct.Text.Replace("#", "S").ToUpper();
                // For example, revision 2 gives 'C', month 3 gives "03" and number 7 gives "0007".
                return name.PadRight(3, '0').Substring(0, 3) + (char)('A' + Revision)
                    + (ProducedYear % 100).ToString("00") + ProducedMonth.ToString("00") + ProductNo.ToString("0000");
            }
        }
    }
}
