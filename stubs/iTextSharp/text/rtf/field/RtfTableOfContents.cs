// Stand-in de iTextSharp 4 para su salida RTF, escrito a partir de las llamadas de Model2Doc
// (ValraRia.Logica). No es iTextSharp: sólo tiene los tipos y miembros que Model2Doc usa.
namespace iTextSharp.text.rtf.field
{
    /// <summary>
    /// Campo TOC de índice, construido con las entradas de los títulos de capítulos y secciones.
    /// Muestra su texto hasta que el procesador de textos actualiza los campos.
    /// </summary>
    public class RtfTableOfContents : Chunk
    {
        public RtfTableOfContents(string defaultText) : base(defaultText, new Font())
        {
        }

        internal override void EscribirRtf(SalidaRtf salida)
        {
            salida.Escribir("{\\field{\\*\\fldinst TOC \\\\f }{\\fldrslt ");
            base.EscribirRtf(salida);
            salida.Escribir("}}");
        }
    }
}
