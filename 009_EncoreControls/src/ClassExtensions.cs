using System.Windows.Forms;

namespace EncoreControls
{
    /// <summary>
    /// Extension helpers for standard WinForms controls.
    /// </summary>
    public static class ClassExtensions
    {
        /// <summary>
        /// Clamps into [Minimum, Maximum] before assigning, because setting Value outside that
        /// range throws ArgumentOutOfRangeException. Example: with range 0..10, SetValue(15) stores
        /// 10.
        /// </summary>
        public static void SetValue(this NumericUpDown that, decimal value)
        {
            if (value > that.Maximum)
            {
                that.Value = that.Maximum;
            }
            else if (value < that.Minimum)
            {
                that.Value = that.Minimum;
            }
            else
            {
                that.Value = value;
            }
        }
    }
}
