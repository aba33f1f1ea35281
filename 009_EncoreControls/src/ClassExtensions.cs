using System;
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

        /// <summary>
        /// Under Mono, Invoke on a control that has no handle yet (a page not shown so far) runs the delegate on
        /// the calling thread; as on Windows, this runs it on the thread of the nearest parent that has a handle.
        /// </summary>
        public static object InvokeOnHandle(this Control that, Delegate method)
        {
            Control target = that;
            while (!target.IsHandleCreated && target.Parent != null)
            {
                target = target.Parent;
            }
            return target.Invoke(method);
        }
    }
}
