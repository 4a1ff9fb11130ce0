// Stand-in de iTextSharp 4 para su salida RTF, escrito a partir de las llamadas de Model2Doc
// (ValraRia.Logica). No es iTextSharp: sólo tiene los tipos y miembros que Model2Doc usa.
using System;
using System.Collections;
using iTextSharp.text.rtf;

namespace iTextSharp.text
{
    /// <summary>
    /// Documento: tamaño de página, márgenes, cabecera, pie y elementos en orden.
    /// Lo escribe al cerrarse el RtfWriter2 que se le asocia.
    /// </summary>
    public class Document
    {
        private readonly PageSize pageSize;
        private readonly float marginLeft;
        private readonly float marginRight;
        private readonly float marginTop;
        private readonly float marginBottom;
        private readonly ArrayList elements = new ArrayList();
        private bool abierto;

        public Document(PageSize pageSize, float marginLeft, float marginRight, float marginTop, float marginBottom)
        {
            this.pageSize = pageSize;
            this.marginLeft = marginLeft;
            this.marginRight = marginRight;
            this.marginTop = marginTop;
            this.marginBottom = marginBottom;
        }

        /// <summary>
        /// Cabecera de todas las páginas: vale la última que se ponga antes de cerrar
        /// </summary>
        public HeaderFooter Header { get; set; }

        /// <summary>
        /// Pie de todas las páginas: vale el último que se ponga antes de cerrar
        /// </summary>
        public HeaderFooter Footer { get; set; }

        internal RtfWriter2 Writer { get; set; }

        internal ArrayList Elementos
        {
            get { return this.elements; }
        }

        /// <summary>
        /// Ancho del texto entre márgenes, en puntos
        /// </summary>
        internal float AnchoTexto
        {
            get { return this.pageSize.Width - this.marginLeft - this.marginRight; }
        }

        public void ResetHeader()
        {
            this.Header = null;
        }

        /// <summary>
        /// Abre el documento para añadirle elementos. El RTF se escribe entero al cerrarlo.
        /// </summary>
        public void Open()
        {
            this.abierto = true;
        }

        /// <summary>
        /// Añade un elemento; el documento tiene que estar abierto
        /// </summary>
        public void Add(Element element)
        {
            // Adding before Open throws InvalidOperationException in this stub, where iTextSharp
            // throws DocumentException.
            if (!this.abierto) throw new InvalidOperationException("El documento no está abierto");
            this.elements.Add(element);
        }

        public void NewPage()
        {
            this.elements.Add(new SaltoPagina());
        }

        /// <summary>
        /// Escribe el documento con su escritor, que cierra el flujo
        /// </summary>
        public void Close()
        {
            if (this.Writer != null) this.Writer.Write();
        }

        /// <summary>
        /// Palabras de control RTF del tamaño de página y los márgenes
        /// </summary>
        internal string FormatoPagina()
        {
            return "\\paperw" + SalidaRtf.Twips(this.pageSize.Width) + "\\paperh" + SalidaRtf.Twips(this.pageSize.Height)
                + "\\margl" + SalidaRtf.Twips(this.marginLeft) + "\\margr" + SalidaRtf.Twips(this.marginRight)
                + "\\margt" + SalidaRtf.Twips(this.marginTop) + "\\margb" + SalidaRtf.Twips(this.marginBottom);
        }

        /// <summary>
        /// Salto de página
        /// </summary>
        private class SaltoPagina : Element
        {
            internal override void EscribirRtf(SalidaRtf salida, float sangria)
            {
                salida.Escribir("\\pard\\plain\\page\\par\n");
            }
        }
    }

    /// <summary>
    /// Tamaños de página, en puntos.
    /// </summary>
    public class PageSize
    {
        public static readonly PageSize A4 = new PageSize(595, 842);

        private readonly float width;
        private readonly float height;

        private PageSize(float width, float height)
        {
            this.width = width;
            this.height = height;
        }

        internal float Width
        {
            get { return this.width; }
        }

        internal float Height
        {
            get { return this.height; }
        }
    }

    /// <summary>
    /// Cabecera o pie de página: un párrafo y, si es numerado, el número de página tras él.
    /// </summary>
    public class HeaderFooter
    {
        private readonly Paragraph before;
        private readonly bool numbered;

        public HeaderFooter(Paragraph before, bool numbered)
        {
            this.before = before;
            this.numbered = numbered;
            this.Alignment = before.Alignment;
        }

        public int Alignment { get; set; }

        /// <summary>
        /// Escribe el grupo RTF "header" o "footer"
        /// </summary>
        internal void EscribirRtf(SalidaRtf salida, string destino)
        {
            string numero = this.numbered ? "{\\field{\\*\\fldinst PAGE }{\\fldrslt 1}}" : "";
            this.before.EscribirParrafo(salida, "{\\" + destino + "\\pard\\plain" + Element.Alineacion(this.Alignment), "", numero + "\\par}");
        }
    }
}
