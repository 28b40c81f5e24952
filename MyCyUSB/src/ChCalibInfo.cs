/*
 * User control showing a calibration grid above an extended-settings group that starts hidden; it
 * only builds this layout.
 */
using System.Windows.Forms;
using Excel = Microsoft.Office.Interop.Excel;

/*--------------------------------------------
 *    calibration static form.
 --------------------------------------------*/
namespace MyCyUSB
{
    public partial class ChCalibInfo : UserControl
    {
        public ChCalibInfo()
        {
            // Nothing here makes the extended-settings group visible.
            InitializeComponent();
        }

    }
}
