/*
 * Enables visual styles and runs the Windows Forms message loop with Form1 as the main window.
 */
using System;
using System.Windows.Forms;

namespace SoftAVRLoader
{
    static class Program
    {
        /// <summary>
        /// Главная точка входа для приложения.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1());
        }
    }
}
