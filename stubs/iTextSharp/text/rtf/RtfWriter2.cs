// Stand-in de iTextSharp 4 para su salida RTF, escrito a partir de las llamadas de Model2Doc
// (ValraRia.Logica). No es iTextSharp: sólo tiene los tipos y miembros que Model2Doc usa.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;

namespace iTextSharp.text.rtf
{
    /// <summary>
    /// Escritor que vuelca un documento como RTF 1 en un flujo al cerrarse el documento.
    /// </summary>
    public class RtfWriter2
    {
        private readonly Document document;
        private readonly Stream stream;
        private bool autogenerateTOCEntries;

        private RtfWriter2(Document document, Stream stream)
        {
            this.document = document;
            this.stream = stream;
        }

        /// <summary>
        /// Asocia un escritor RTF al documento; el RTF se escribe en el flujo al cerrar el documento.
        /// </summary>
        public static RtfWriter2 GetInstance(Document document, Stream os)
        {
            RtfWriter2 writer = new RtfWriter2(document, os);
            document.Writer = writer;
            return writer;
        }

        /// <summary>
        /// Indica si los títulos de capítulos y secciones llevan entrada para el índice.
        /// </summary>
        public void SetAutogenerateTOCEntries(bool autogenerate)
        {
            this.autogenerateTOCEntries = autogenerate;
        }

        /// <summary>
        /// Escribe el documento entero y cierra el flujo.
        /// </summary>
        internal void Write()
        {
            SalidaRtf salida = new SalidaRtf(this.autogenerateTOCEntries, this.document.AnchoTexto);
            salida.Escribir(this.document.FormatoPagina() + "\\sectd\n");
            if (this.document.Header != null) this.document.Header.EscribirRtf(salida, "header");
            if (this.document.Footer != null) this.document.Footer.EscribirRtf(salida, "footer");
            foreach (Element element in this.document.Elementos) element.EscribirRtf(salida, 0);

            byte[] datos = Encoding.ASCII.GetBytes("{\\rtf1\\ansi\\ansicpg1252\\uc1\\deff0\n" + salida.Tablas() + salida.Contenido + "}\n");
            try
            {
                this.stream.Write(datos, 0, datos.Length);
            }
            finally
            {
                this.stream.Close();
            }
        }
    }

    /// <summary>
    /// Texto RTF del cuerpo en construcción, con las tablas de fuentes y colores que usa.
    /// </summary>
    internal class SalidaRtf
    {
        private readonly StringBuilder contenido = new StringBuilder();
        private readonly ArrayList fuentes = new ArrayList();
        private readonly ArrayList colores = new ArrayList();
        private readonly bool entradasIndice;
        private readonly float anchoTexto;

        internal SalidaRtf(bool entradasIndice, float anchoTexto)
        {
            this.entradasIndice = entradasIndice;
            this.anchoTexto = anchoTexto;
            this.Fuente(Font.FamiliaPorDefecto);
        }

        /// <summary>Si los títulos llevan entrada de índice</summary>
        internal bool EntradasIndice
        {
            get { return this.entradasIndice; }
        }

        /// <summary>Ancho del texto de la página, en puntos</summary>
        internal float AnchoTexto
        {
            get { return this.anchoTexto; }
        }

        internal string Contenido
        {
            get { return this.contenido.ToString(); }
        }

        /// <summary>Añade RTF ya formado</summary>
        internal void Escribir(string rtf)
        {
            this.contenido.Append(rtf);
        }

        /// <summary>Añade un texto escapado para RTF</summary>
        internal void Texto(string texto)
        {
            this.contenido.Append(Escapar(texto));
        }

        /// <summary>
        /// Escapa los caracteres especiales de RTF, los saltos de línea y los caracteres no ASCII.
        /// </summary>
        internal static string Escapar(string texto)
        {
            StringBuilder resultado = new StringBuilder();
            foreach (char c in texto)
            {
                if (c == '\\' || c == '{' || c == '}') resultado.Append('\\').Append(c);
                else if (c == '\n') resultado.Append("\\line ");
                else if (c == '\t') resultado.Append("\\tab ");
                else if (c > 127) resultado.Append("\\u").Append(((short)c).ToString(CultureInfo.InvariantCulture)).Append('?');
                else if (c != '\r') resultado.Append(c);
            }
            return resultado.ToString();
        }

        /// <summary>Índice de la fuente en la tabla de fuentes</summary>
        internal int Fuente(string familia)
        {
            if (!this.fuentes.Contains(familia)) this.fuentes.Add(familia);
            return this.fuentes.IndexOf(familia);
        }

        /// <summary>Índice del color en la tabla de colores (el 0 es el automático)</summary>
        internal int Color(Color color)
        {
            string rtf = color.Rtf;
            if (!this.colores.Contains(rtf)) this.colores.Add(rtf);
            return this.colores.IndexOf(rtf) + 1;
        }

        /// <summary>Tablas de fuentes y colores del documento</summary>
        internal string Tablas()
        {
            StringBuilder tablas = new StringBuilder("{\\fonttbl");
            for (int n = 0; n < this.fuentes.Count; n++)
            {
                tablas.Append("{\\f" + n + "\\fnil\\fcharset0 " + Escapar((string)this.fuentes[n]) + ";}");
            }
            tablas.Append("}\n{\\colortbl;");
            foreach (string color in this.colores) tablas.Append(color);
            return tablas.Append("}\n").ToString();
        }

        /// <summary>Puntos a twips</summary>
        internal static int Twips(float puntos)
        {
            return (int)Math.Round(puntos * 20);
        }
    }
}
