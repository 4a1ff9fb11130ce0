// Stand-in de iTextSharp 4 para su salida RTF, escrito a partir de las llamadas de Model2Doc
// (ValraRia.Logica). No es iTextSharp: sólo tiene los tipos y miembros que Model2Doc usa.
using System.Collections;
using System.Text;
using iTextSharp.text.rtf;

namespace iTextSharp.text
{
    /// <summary>
    /// Elemento que se añade a un documento, capítulo o sección; constantes de alineación.
    /// </summary>
    public abstract class Element
    {
        public const int ALIGN_CENTER = 1;
        public const int ALIGN_RIGHT = 2;
        public const int ALIGN_MIDDLE = 5;

        /// <summary>
        /// Escribe el elemento en RTF con la sangría izquierda (en puntos) de quien lo contiene
        /// </summary>
        internal abstract void EscribirRtf(SalidaRtf salida, float sangria);

        /// <summary>
        /// Palabra de control RTF de la alineación horizontal de un párrafo
        /// </summary>
        internal static string Alineacion(int alignment)
        {
            if (alignment == ALIGN_CENTER) return "\\qc";
            if (alignment == ALIGN_RIGHT) return "\\qr";
            return "\\ql";
        }
    }

    /// <summary>
    /// Sucesión de trozos de texto con una fuente; fuera de un párrafo se escribe como párrafo propio.
    /// </summary>
    public class Phrase : Element
    {
        private readonly ArrayList chunks = new ArrayList();
        private readonly Font font;

        public Phrase(string text) : this(text, new Font())
        {
        }

        public Phrase(string text, Font font)
        {
            this.font = font;
            this.Add(text);
        }

        internal Font Fuente
        {
            get { return this.font; }
        }

        /// <summary>
        /// Texto sin formato
        /// </summary>
        internal string TextoPlano
        {
            get
            {
                StringBuilder texto = new StringBuilder();
                foreach (Chunk chunk in this.chunks) texto.Append(chunk.Content);
                return texto.ToString();
            }
        }

        /// <summary>
        /// Añade un texto con la fuente de la frase; un texto nulo o vacío no añade nada
        /// </summary>
        public void Add(string text)
        {
            if (!string.IsNullOrEmpty(text)) this.chunks.Add(new Chunk(text, this.font));
        }

        public void Add(Chunk chunk)
        {
            this.chunks.Add(chunk);
        }

        public void Clear()
        {
            this.chunks.Clear();
        }

        internal override void EscribirRtf(SalidaRtf salida, float sangria)
        {
            this.EscribirParrafo(salida, "\\pard\\plain" + this.Formato(sangria), "", "\\par");
        }

        /// <summary>
        /// Propiedades RTF del párrafo
        /// </summary>
        internal virtual string Formato(float sangria)
        {
            return sangria > 0 ? "\\li" + SalidaRtf.Twips(sangria) : "";
        }

        /// <summary>
        /// Escribe un párrafo: sus propiedades, un inicio y los trozos de la frase, y el fin que se indique
        /// </summary>
        internal void EscribirParrafo(SalidaRtf salida, string formato, string inicio, string fin)
        {
            salida.Escribir(formato + " " + inicio);
            foreach (Chunk chunk in this.chunks) chunk.EscribirRtf(salida);
            salida.Escribir(fin + "\n");
        }
    }

    /// <summary>
    /// Párrafo con alineación, sangría izquierda y espacio antes y después (en puntos).
    /// </summary>
    public class Paragraph : Phrase
    {
        public Paragraph() : this("")
        {
        }

        public Paragraph(string text) : base(text)
        {
        }

        public Paragraph(string text, Font font) : base(text, font)
        {
        }

        public Paragraph(Chunk chunk) : this("")
        {
            this.Add(chunk);
        }

        public int Alignment { get; set; }

        public float IndentationLeft { get; set; }

        public float SpacingBefore { get; set; }

        public float SpacingAfter { get; set; }

        internal override string Formato(float sangria)
        {
            return Alineacion(this.Alignment) + "\\li" + SalidaRtf.Twips(sangria + this.IndentationLeft)
                + "\\sb" + SalidaRtf.Twips(this.SpacingBefore) + "\\sa" + SalidaRtf.Twips(this.SpacingAfter);
        }
    }

    /// <summary>
    /// Trozo de texto con su fuente, o imagen desplazada.
    /// </summary>
    public class Chunk
    {
        private readonly string content = "";
        private readonly Font font;
        private readonly Image image;
        private readonly float offsetY;

        public Chunk(string content, Font font)
        {
            this.content = content;
            this.font = font;
        }

        /// <summary>
        /// Imagen en línea; el desplazamiento vertical sube (positivo) o baja la imagen.
        /// El horizontal no tiene equivalente en una línea RTF y no se aplica.
        /// </summary>
        public Chunk(Image image, float offsetX, float offsetY)
        {
            this.image = image;
            this.offsetY = offsetY;
        }

        internal string Content
        {
            get { return this.content; }
        }

        internal virtual void EscribirRtf(SalidaRtf salida)
        {
            if (this.image != null)
            {
                int medioPuntos = (int)System.Math.Round(this.offsetY * 2);
                salida.Escribir(medioPuntos > 0 ? "{\\up" + medioPuntos : medioPuntos < 0 ? "{\\dn" + (-medioPuntos) : "{");
                this.image.EscribirRtf(salida);
                salida.Escribir("}");
            }
            else
            {
                salida.Escribir("{" + this.font.Formato(salida) + " ");
                salida.Texto(this.content);
                salida.Escribir("}");
            }
        }
    }
}
