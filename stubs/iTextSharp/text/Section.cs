// Stand-in de iTextSharp 4 para su salida RTF, escrito a partir de las llamadas de Model2Doc
// (ValraRia.Logica). No es iTextSharp: sólo tiene los tipos y miembros que Model2Doc usa.
using System;
using System.Collections;
using iTextSharp.text.rtf;

namespace iTextSharp.text
{
    /// <summary>
    /// Sección numerada: un título, su contenido y sus subsecciones, en el orden en que se añaden.
    /// </summary>
    public class Section : Element
    {
        private readonly Paragraph title;
        private readonly ArrayList numbers;
        private readonly ArrayList elements = new ArrayList();
        private int subsections;

        internal Section(Paragraph title, ArrayList numbers, int numberDepth)
        {
            this.title = title;
            this.numbers = numbers;
            this.NumberDepth = numberDepth;
        }

        /// <summary>
        /// Cuántos niveles de numeración muestra el título, los más internos
        /// </summary>
        public int NumberDepth { get; set; }

        /// <summary>
        /// Sangría izquierda del contenido, en puntos
        /// </summary>
        public float IndentationLeft { get; set; }

        /// <summary>
        /// Añade una subsección, numerada tras las que ya tiene, que muestra un nivel más de numeración
        /// </summary>
        public Section AddSection(Paragraph title)
        {
            this.subsections++;
            ArrayList numeros = new ArrayList(this.numbers);
            numeros.Add(this.subsections);
            Section section = new Section(title, numeros, this.NumberDepth + 1);
            this.elements.Add(section);
            return section;
        }

        public void Add(Element element)
        {
            this.elements.Add(element);
        }

        internal override void EscribirRtf(SalidaRtf salida, float sangria)
        {
            string numero = "";
            for (int n = this.numbers.Count - Math.Min(this.NumberDepth, this.numbers.Count); n < this.numbers.Count; n++)
            {
                numero += this.numbers[n] + ".";
            }
            if (numero.Length > 0) numero += " ";

            string inicio = "{" + this.title.Fuente.Formato(salida) + " " + SalidaRtf.Escapar(numero) + "}";
            if (salida.EntradasIndice)
            {
                inicio = "{\\tc\\tcl" + this.numbers.Count + "\\v " + SalidaRtf.Escapar(numero + this.title.TextoPlano) + "}" + inicio;
            }
            this.title.EscribirParrafo(salida, "\\pard\\plain" + this.FormatoTitulo(sangria), inicio, "\\par");

            foreach (Element element in this.elements) element.EscribirRtf(salida, sangria + this.IndentationLeft);
        }

        /// <summary>
        /// Propiedades RTF del párrafo del título
        /// </summary>
        internal virtual string FormatoTitulo(float sangria)
        {
            return this.title.Formato(sangria) + "\\keepn";
        }
    }

    /// <summary>
    /// Capítulo: sección de primer nivel que empieza en una página nueva.
    /// </summary>
    public class Chapter : Section
    {
        public Chapter(Paragraph title, int number) : base(title, new ArrayList(new int[] { number }), 1)
        {
        }

        internal override string FormatoTitulo(float sangria)
        {
            return base.FormatoTitulo(sangria) + "\\pagebb";
        }
    }
}
