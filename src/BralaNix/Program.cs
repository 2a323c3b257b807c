/*
 * Starts the licence window on an STA thread, as Windows Forms requires.
 */
using System;
using System.Windows.Forms;

namespace BralaNix {
    internal static class Program {
        [STAThread]
        static void Main() { Application.Run(new FormLisensi()); }
    }
}
