// Stand-in de iTextSharp 4 para su salida RTF, escrito a partir de las llamadas de Model2Doc
// (ValraRia.Logica). No es iTextSharp: sólo tiene los tipos y miembros que Model2Doc usa.
using System;
using System.Collections;
using iTextSharp.text.rtf;

namespace iTextSharp.text
{
    /// <summary>
    /// Tabla de celdas con bordes. Empieza con las filas vacías indicadas y crece al llenarse.
    /// </summary>
    public class Table : Element
    {
        private const string Bordes = "\\clbrdrt\\brdrs\\brdrw10\\clbrdrl\\brdrs\\brdrw10\\clbrdrb\\brdrs\\brdrw10\\clbrdrr\\brdrs\\brdrw10";

        private readonly int columns;
        private readonly ArrayList rows = new ArrayList();
        private float[] widths;

        public Table(int columns, int rows)
        {
            this.columns = columns;
            this.Width = 80;
            for (int n = 0; n < rows; n++) this.rows.Add(new Cell[columns]);
        }

        /// <summary>
        /// Ancho en porcentaje del ancho del texto
        /// </summary>
        public float Width { get; set; }

        /// <summary>
        /// Anchos relativos de las columnas
        /// </summary>
        public float[] Widths
        {
            set { this.widths = value; }
        }

        /// <summary>
        /// Pone la celda en el primer hueco libre, de izquierda a derecha y de arriba abajo;
        /// si la tabla está llena añade una fila. La celda ocupa sus columnas hasta el fin de la fila.
        /// </summary>
        public void AddCell(Cell cell)
        {
            int fila = 0;
            int columna = -1;
            while (columna < 0 && fila < this.rows.Count)
            {
                columna = Array.IndexOf((Cell[])this.rows[fila], null);
                if (columna < 0) fila++;
            }
            if (columna < 0)
            {
                this.rows.Add(new Cell[this.columns]);
                columna = 0;
            }
            Cell[] celdas = (Cell[])this.rows[fila];
            for (int n = columna; n < Math.Min(columna + Math.Max(cell.Colspan, 1), this.columns); n++) celdas[n] = cell;
        }

        /// <summary>
        /// Quita la última fila, esté llena o vacía
        /// </summary>
        public void DeleteLastRow()
        {
            if (this.rows.Count > 0) this.rows.RemoveAt(this.rows.Count - 1);
        }

        internal override void EscribirRtf(SalidaRtf salida, float sangria)
        {
            // Bordes derechos de las columnas, en puntos desde el margen
            float[] pesos = new float[this.columns];
            float total = 0;
            for (int n = 0; n < this.columns; n++)
            {
                pesos[n] = this.widths != null && n < this.widths.Length ? this.widths[n] : 1;
                total += pesos[n];
            }
            float ancho = (salida.AnchoTexto - sangria) * this.Width / 100;
            float[] bordes = new float[this.columns];
            float acumulado = 0;
            for (int n = 0; n < this.columns; n++)
            {
                acumulado += pesos[n];
                bordes[n] = sangria + ancho * acumulado / total;
            }

            foreach (Cell[] celdas in this.rows)
            {
                // Última columna de cada celda de la fila; un hueco libre es una celda vacía
                ArrayList ultimas = new ArrayList();
                for (int n = 0; n < this.columns; n++)
                {
                    if (n + 1 == this.columns || celdas[n] == null || celdas[n + 1] != celdas[n]) ultimas.Add(n);
                }
                string fila = "\\trowd\\trgaph70\\trleft" + SalidaRtf.Twips(sangria) + (this.Width < 100 ? "\\trqc" : "");
                foreach (int n in ultimas)
                {
                    Color fondo = celdas[n] != null ? celdas[n].BackgroundColor : null;
                    fila += (fondo != null ? "\\clcbpat" + salida.Color(fondo) : "") + Bordes + "\\cellx" + SalidaRtf.Twips(bordes[n]);
                }
                salida.Escribir(fila + "\n");
                foreach (int n in ultimas) (celdas[n] ?? new Cell()).EscribirRtf(salida);
                salida.Escribir("\\row\n");
            }
        }
    }

    /// <summary>
    /// Celda de una tabla: sus párrafos, su color de fondo y las columnas que ocupa.
    /// </summary>
    public class Cell
    {
        private readonly ArrayList paragraphs = new ArrayList();

        public Cell()
        {
            this.Colspan = 1;
        }

        public Cell(Paragraph element) : this()
        {
            this.Add(element);
        }

        public Color BackgroundColor { get; set; }

        public int Colspan { get; set; }

        public void Add(Paragraph element)
        {
            this.paragraphs.Add(element);
        }

        internal void EscribirRtf(SalidaRtf salida)
        {
            if (this.paragraphs.Count == 0) salida.Escribir("\\pard\\plain\\intbl\\cell\n");
            for (int n = 0; n < this.paragraphs.Count; n++)
            {
                Paragraph parrafo = (Paragraph)this.paragraphs[n];
                parrafo.EscribirParrafo(salida, "\\pard\\plain\\intbl" + parrafo.Formato(0), "", n == this.paragraphs.Count - 1 ? "\\cell" : "\\par");
            }
        }
    }
}
