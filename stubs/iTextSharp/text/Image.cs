// Stand-in de iTextSharp 4 para su salida RTF, escrito a partir de las llamadas de Model2Doc
// (ValraRia.Logica). No es iTextSharp: sólo tiene los tipos y miembros que Model2Doc usa.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using iTextSharp.text.rtf;

namespace iTextSharp.text
{
    /// <summary>
    /// Imagen leída de un fichero (.bmp, .jpg…), que se incrusta en el RTF como PNG.
    /// </summary>
    public class Image
    {
        private readonly byte[] png;
        private readonly int width;
        private readonly int height;
        private float scaledWidth;
        private float scaledHeight;

        private Image(byte[] png, int width, int height)
        {
            this.png = png;
            this.width = width;
            this.height = height;
            this.scaledWidth = width;
            this.scaledHeight = height;
        }

        /// <summary>
        /// Lee la imagen; lanza IOException si el fichero no existe o no es una imagen
        /// </summary>
        public static Image GetInstance(string filename)
        {
            byte[] datos = File.ReadAllBytes(filename);
            try
            {
                using (MemoryStream entrada = new MemoryStream(datos))
                using (Bitmap mapa = new Bitmap(entrada))
                using (MemoryStream salida = new MemoryStream())
                {
                    mapa.Save(salida, ImageFormat.Png);
                    return new Image(salida.ToArray(), mapa.Width, mapa.Height);
                }
            }
            catch (ArgumentException exc)
            {
                throw new IOException(filename + " no es una imagen reconocida", exc);
            }
        }

        /// <summary>
        /// Ancho en puntos (un píxel, un punto)
        /// </summary>
        public float Width
        {
            get { return this.width; }
        }

        /// <summary>
        /// Alto en puntos (un píxel, un punto)
        /// </summary>
        public float Height
        {
            get { return this.height; }
        }

        /// <summary>
        /// Alineación; en RTF la imagen va en línea y la alinea el párrafo que la contiene
        /// </summary>
        public int Alignment { get; set; }

        /// <summary>
        /// Tamaño con el que se muestra, en puntos
        /// </summary>
        public void ScaleAbsolute(float newWidth, float newHeight)
        {
            this.scaledWidth = newWidth;
            this.scaledHeight = newHeight;
        }

        internal void EscribirRtf(SalidaRtf salida)
        {
            StringBuilder rtf = new StringBuilder("{\\pict\\pngblip\\picw" + this.width + "\\pich" + this.height
                + "\\picwgoal" + SalidaRtf.Twips(this.scaledWidth) + "\\pichgoal" + SalidaRtf.Twips(this.scaledHeight));
            for (int n = 0; n < this.png.Length; n++)
            {
                if (n % 64 == 0) rtf.Append('\n');
                rtf.Append(this.png[n].ToString("x2"));
            }
            salida.Escribir(rtf.Append("}").ToString());
        }
    }
}
