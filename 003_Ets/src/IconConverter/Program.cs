/*
 * Starts the Windows Forms message loop with an IconConverter form as the main window.
 */
using System;
using System.Windows.Forms;

namespace IconConverter
{
    static class Program
    {
        [STAThread]
        static void Main() => Application.Run(new IconConverter());
    }
}
