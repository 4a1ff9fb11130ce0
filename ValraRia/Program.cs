using System;
using System.Windows.Forms;

namespace ValraRia
{
    /// <summary>
    ///  Arranque de la aplicación
    /// </summary>
    public static class Program
    {
        /// <summary>
        ///  Abre la ventana principal
        /// </summary>
        [STAThread]
        public static void Main()
        {
            // Must run before any control is created, or the window keeps the classic look.
            Application.EnableVisualStyles();
            Application.Run(new FormPrincipal());
        }
    }
}
