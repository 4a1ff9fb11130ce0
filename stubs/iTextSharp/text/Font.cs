// Stand-in de iTextSharp 4 para su salida RTF, escrito a partir de las llamadas de Model2Doc
// (ValraRia.Logica). No es iTextSharp: sólo tiene los tipos y miembros que Model2Doc usa.
using System;
using iTextSharp.text.rtf;

namespace iTextSharp.text
{
    /// <summary>
    /// Fuente de un texto: familia, tamaño en puntos, estilo y color.
    /// </summary>
    public class Font
    {
        public const int NORMAL = 0;
        public const int BOLD = 1;
        public const int ITALIC = 2;
        public const int UNDERLINE = 4;
        public const int BOLDITALIC = BOLD | ITALIC;

        internal const string FamiliaPorDefecto = "Times New Roman";

        private readonly string familia;
        private float size = 12;
        private int style = NORMAL;
        private Color color;

        public Font()
        {
            this.familia = FamiliaPorDefecto;
        }

        internal Font(string familia, float size, int style, Color color)
        {
            this.familia = familia;
            this.size = size;
            this.style = style;
            this.color = color;
        }

        /// <summary>
        /// Tamaño en puntos
        /// </summary>
        public float Size
        {
            get { return this.size; }
            set { this.size = value; }
        }

        /// <summary>
        /// Añade un estilo (BOLD, ITALIC, UNDERLINE o su combinación)
        /// </summary>
        public void SetStyle(int style)
        {
            this.style |= style;
        }

        public void SetColor(int red, int green, int blue)
        {
            this.color = new Color(red, green, blue);
        }

        /// <summary>
        /// Palabras de control RTF de la fuente
        /// </summary>
        internal string Formato(SalidaRtf salida)
        {
            string formato = "\\f" + salida.Fuente(this.familia) + "\\fs" + (int)Math.Round(this.size * 2);
            if ((this.style & BOLD) != 0) formato += "\\b";
            if ((this.style & ITALIC) != 0) formato += "\\i";
            if ((this.style & UNDERLINE) != 0) formato += "\\ul";
            if (this.color != null) formato += "\\cf" + salida.Color(this.color);
            return formato;
        }
    }

    /// <summary>
    /// Fábrica de fuentes por nombre de familia.
    /// </summary>
    public static class FontFactory
    {
        public static Font GetFont(string fontname, float size, int style, Color color)
        {
            return new Font(fontname, size, style, color);
        }
    }

    /// <summary>
    /// Color RGB.
    /// </summary>
    public class Color
    {
        public static readonly Color BLACK = new Color(0, 0, 0);

        private readonly int red;
        private readonly int green;
        private readonly int blue;

        public Color(int red, int green, int blue)
        {
            this.red = red;
            this.green = green;
            this.blue = blue;
        }

        /// <summary>
        /// Entrada de la tabla de colores RTF
        /// </summary>
        internal string Rtf
        {
            get { return "\\red" + this.red + "\\green" + this.green + "\\blue" + this.blue + ";"; }
        }
    }
}
