// Stand-in for DevExpress XtraEditors (not available here), written from its callers.
namespace DevExpress.XtraEditors
{
    // A small button that takes no focus, as on a calculator or tool strip.
    public class CalculatorButton : SimpleButton
    {
        public CalculatorButton() { SetStyle(System.Windows.Forms.ControlStyles.Selectable, false); TabStop = false; }
    }
}
