using System;
using System.Text.RegularExpressions;
using ValraRia.Logica;
using Xunit;

namespace ValraRia.Tests
{
    public class Model2DocTests
    {
        [Theory]
        [InlineData("es", "MODELO DE DATOS", "Versión 1.0", "ÍNDICE", "Actualizar índice", "ATRIBUTO", "DESCRIPCIÓN", "VALOR", "DEFINICIÓN DE SIMBOLOGÍA", "Tipo Dato")]
        [InlineData("eu", "DATU EREDUA", "1.0bertsioa ", "AURKIBIDEA", "Aurkibidea eguneratu", "ATRIBUTUA", "DESKRIBAPENA", "BALIOA", "SINBOLOGIAREN DEFINIZIOA", "Datu mota")]
        public void DocumentaElModelo(string idioma, string titulo, string version, string indice, string campoIndice,
            string atributo, string descripcion, string valor, string simbologia, string tipoDato)
        {
            string rtf = new Datos().GenerarDoc(idioma);

            Assert.StartsWith("{\\rtf1", rtf);
            Assert.Contains(" " + titulo + "}", rtf);
            Assert.Contains(" " + version + "}", rtf);
            // The header must hold the title on the same line, because [^\n]* cannot cross a
            // newline.
            Assert.Matches(@"\{\\header[^\n]*" + titulo, rtf);
            // The footer must open with a right-aligned paragraph whose first content is a PAGE
            // field, the page number.
            Assert.Matches(@"\{\\footer\\pard\\plain\\qr \{\\field\{\\\*\\fldinst PAGE", rtf);
            Assert.Contains(" " + indice + "}", rtf);
            // The TOC field shows its placeholder in font 0 at 12 points (\fs24 is in half-points)
            // until fields are updated; font 0 is the default family that SalidaRtf registers
            // first.
            Assert.Contains("{\\field{\\*\\fldinst TOC \\\\f }{\\fldrslt {\\f0\\fs24 " + campoIndice + "}}}", rtf);
            // Level-one entries are numbered chapters: the model title is chapter 1 and the
            // symbology chapter 2.
            Assert.Contains("{\\tc\\tcl1\\v 1. " + titulo + "}", rtf);
            Assert.Contains("{\\tc\\tcl1\\v 2. " + simbologia + "}", rtf);
            // Tablas de atributos y de dominios
            Assert.Contains(" " + atributo + "}", rtf);
            Assert.Contains(" " + descripcion + "}", rtf);
            Assert.Contains(" CAUDAL}", rtf);
            Assert.Contains(" d_tipo_rio}", rtf);
            Assert.Contains(" " + valor + "}", rtf);
            Assert.Contains(" PERMANENTE}", rtf);
            // Símbolos, con el subtipo
            Assert.Contains(" " + tipoDato + "}", rtf);
            Assert.Contains(" rio.tipo_rio.permanente}", rtf);
            Assert.Contains(" Azul oscuro}", rtf);
            Assert.Contains(" rio.tipo_rio.estacional}", rtf);
            // Logo, dos esquemas de clase y tres símbolos
            Assert.Equal(6, Regex.Matches(rtf, @"\\pngblip").Count);
        }

        /// <summary>
        /// Titles must appear in the listed order: groups by their order value, then classes by
        /// their name in the chosen language, so Basque reorders the same three classes (Aintzira,
        /// Ibaia, Urtegia).
        /// </summary>
        [Theory]
        [InlineData("es", "1.1. TRANSPORTE", "1.2. HIDROGRAFÍA", "1.2.1. Embalse: embalse", "1.2.2. Lago: lago", "1.2.3. Río: rio")]
        [InlineData("eu", "1.1. GARRAIOA", "1.2. HIDROGRAFIA", "1.2.1. Aintzira: lago", "1.2.2. Ibaia: rio", "1.2.3. Urtegia: embalse")]
        public void OrdenaLosGruposPorOrdenYLasClasesPorNombreEnElIdioma(string idioma, params string[] titulos)
        {
            string rtf = new Datos().GenerarDoc(idioma);

            int anterior = -1;
            foreach (string titulo in titulos)
            {
                // Searching for "\v title}" hits only the hidden TOC entry. A missing title gives
                // -1, which fails because each position must be strictly greater than the last and
                // anterior starts at -1.
                int posicion = rtf.IndexOf("\\v " + titulo + "}", StringComparison.Ordinal);
                Assert.True(posicion > anterior, titulo);
                anterior = posicion;
            }
        }

        [Fact]
        public void OrdenaLosAtributosYLosValoresDeDominioPorIdentificador()
        {
            string rtf = new Datos().GenerarDoc("es");

            // InRange(x, 0, y) checks both that CAUDAL occurs (not -1) and that it comes before
            // TIPO_RIO; the domain values follow their identifiers, so ESTACIONAL precedes
            // PERMANENTE.
            Assert.InRange(rtf.IndexOf(" CAUDAL}", StringComparison.Ordinal), 0, rtf.IndexOf(" TIPO_RIO}", StringComparison.Ordinal));
            Assert.InRange(rtf.IndexOf(" ESTACIONAL}", StringComparison.Ordinal), 0, rtf.IndexOf(" PERMANENTE}", StringComparison.Ordinal));
        }

        [Fact]
        public void LaClaseSinImagenDeEsquemaConservaTodasSusFilas()
        {
            string rtf = new Datos().GenerarDoc("es");
            int lago = rtf.IndexOf("\\v 1.2.2. Lago: lago}", StringComparison.Ordinal);
            // Cuts the RTF from the lake's TOC entry up to the next \tc entry, leaving just the
            // lake's section.
            string tabla = rtf.Substring(lago, rtf.IndexOf("\\tc", lago + 1, StringComparison.Ordinal) - lago);

            // Cabecera y dos atributos, sin la fila vacía del esquema
            Assert.Equal(3, Regex.Matches(tabla, @"\\row").Count);
            Assert.Contains(" SUPERFICIE}", tabla);
            Assert.Contains(" PROFUNDIDAD}", tabla);
            Assert.DoesNotContain("\\pngblip", tabla);
        }

        [Fact]
        public void SinCarpetaDePortadaDocumentaElModeloSinPortada()
        {
            Datos datos = new Datos();
            // Empty symbols and cover paths: with no cover there is no header, yet the title is
            // still the first TOC entry.
            Model2Doc model2Doc = new Model2Doc(datos.LeerModelo("modelo.xmi"), datos.Ruta("modelo.doc"), datos.Ruta("esquemas"), "", "", "es");
            model2Doc.Log = datos.Log;
            model2Doc.SetProgressBar(new System.Windows.Forms.ProgressBar());

            Assert.True(model2Doc.ExportModel());
            string rtf = System.IO.File.ReadAllText(datos.Ruta("modelo.rtf"));
            Assert.Contains("{\\tc\\tcl1\\v 1. MODELO DE DATOS}", rtf);
            Assert.DoesNotContain("\\header", rtf);
        }

        [Fact]
        public void FallaSiLaCarpetaDeSimbolosNoTieneSimbolosTxt()
        {
            Datos datos = new Datos();
            // Passes the schemas folder as the symbols folder; it has no simbolos.txt, and the
            // export throws InvalidCastException instead of returning false.
            Model2Doc model2Doc = datos.CrearDoc("es", datos.Ruta("esquemas"));
            model2Doc.SetProgressBar(new System.Windows.Forms.ProgressBar());

            Assert.Throws<InvalidCastException>(() => model2Doc.ExportModel());
        }
    }
}
