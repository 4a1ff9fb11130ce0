using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ValraRia.Logica;
using ValraRia.Negocio;
using Xunit;

// Las barras de progreso de Windows Forms se crean en un solo hilo
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ValraRia.Tests
{
    /// <summary>
    /// Datos de prueba en una carpeta propia de cada prueba (bajo la de salida), y los pasos que une la ventana principal.
    /// </summary>
    internal sealed class Datos
    {
        /// <summary>
        /// Each instance copies the data into a new GUID-named folder, so outputs such as
        /// modelo.rtf never collide between tests.
        /// </summary>
        private readonly string carpeta;
        private readonly Logger log;

        internal Datos()
        {
            // The "N" format gives 32 hex digits with no dashes, which keeps the folder name short
            // and path-safe.
            this.carpeta = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "pruebas", Guid.NewGuid().ToString("N"));
            Copiar(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data"), this.carpeta);
            this.log = new Logger(this.Ruta("ValraRia.log"));
        }

        internal Logger Log
        {
            get { return this.log; }
        }

        internal string Ruta(string nombre)
        {
            return Path.Combine(this.carpeta, nombre);
        }

        /// <summary>
        /// Lee el modelo como la ventana principal: ruta, log y barra de progreso
        /// </summary>
        internal ModelInventary LeerModelo(string xmi)
        {
            Xmi2Model xmi2Model = new Xmi2Model("");
            xmi2Model.SetXmiPath(this.Ruta(xmi));
            xmi2Model.Log = this.log;
            xmi2Model.SetProgressBar(new ProgressBar());
            return xmi2Model.Model;
        }

        /// <summary>
        /// Documenta el modelo de ejemplo con la portada que acompaña al programa y devuelve el RTF
        /// </summary>
        internal string GenerarDoc(string idioma)
        {
            Model2Doc model2Doc = this.CrearDoc(idioma, this.Ruta("simbolos"));
            model2Doc.SetProgressBar(new ProgressBar());
            Assert.True(model2Doc.ExportModel());
            // Los caracteres no ASCII van en RTF como \uN?
            return Regex.Replace(File.ReadAllText(this.Ruta("modelo.rtf")), @"\\u(-?\d+)\?", m => ((char)short.Parse(m.Groups[1].Value)).ToString());
        }

        internal Model2Doc CrearDoc(string idioma, string simbolos)
        {
            // The cover folder is read from the output folder itself and is not copied per test.
            string portada = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Portada");
            Model2Doc model2Doc = new Model2Doc(this.LeerModelo("modelo.xmi"), this.Ruta("modelo.doc"), this.Ruta("esquemas"), simbolos, portada, idioma);
            model2Doc.Log = this.log;
            return model2Doc;
        }

        /// <summary>
        /// Recursive copy. File.Copy does not overwrite, which works here only because the
        /// destination is always a fresh folder.
        /// </summary>
        private static void Copiar(string origen, string destino)
        {
            Directory.CreateDirectory(destino);
            foreach (string fichero in Directory.GetFiles(origen)) File.Copy(fichero, Path.Combine(destino, Path.GetFileName(fichero)));
            foreach (string carpeta in Directory.GetDirectories(origen)) Copiar(carpeta, Path.Combine(destino, Path.GetFileName(carpeta)));
        }
    }
}
