/*
 * Builds an RTF document that describes a data model, using iTextSharp's RTF writer. ExportModel
 * opens the output stream and an A4 document, then fills four parts in order: cover, index, a
 * chapter of groups and classes, and, when a symbols folder is set, a symbology chapter. The
 * progress bar moves one step after each part. All methods share the model, the folder paths and
 * the language code; the language code picks the label set and is the key into each localized
 * Hashtable. SetProgressBar must run before ExportModel, and FillPortrait must run first because
 * it is the step that opens the document.
 */
namespace ValraRia.Logica {
    using System;
    using System.IO;
    using System.Collections;
    using System.Windows.Forms;
    using System.Globalization;
    using ValraRia.Negocio;
    using iTextSharp.text;
    using iTextSharp.text.rtf;
    using iTextSharp.text.rtf.field;
    using Attribute = ValraRia.Negocio.Attribute;

    /// <summary>
    /// Clase que contiene el documento del modelo que se va a generar.
    /// </summary>
    /// <remarks>
    /// Documentación para la clase Model2Doc.
    /// </remarks>
    public class Model2Doc {
        /// <summary>
        /// Source of groups, classes and version; its group, class, attribute and domain value
        /// lists are sorted in place during export, so the caller's model comes back reordered.
        /// </summary>
        private ModelInventary model;
        /// <summary>
        /// Only read by ExportModel, which writes to this path with every ".doc" replaced by
        /// ".rtf", e.g. "out/model.doc" becomes "out/model.rtf".
        /// </summary>
        private string docFile;
        /// <summary>
        /// Folder searched for one image per class, named "&lt;class id&gt;_esquema.bmp".
        /// </summary>
        private string esquemasFolder;
        /// <summary>
        /// An empty string skips the whole symbology chapter; otherwise it must hold simbolos.txt
        /// and one "&lt;id&gt;.bmp" image per symbol.
        /// </summary>
        private string simbolosFolder;
        /// <summary>
        /// An empty string skips the cover page and sets no page header or footer; otherwise it
        /// must contain resources/logo.jpg.
        /// </summary>
        private string frontPagesFolder;
        /// <summary>
        /// Maps a symbol id to "type|color", rebuilt from simbolos.txt by ReadSymbolsProperties
        /// before each group's table is filled.
        /// </summary>
        private Hashtable symbolsProperties;
        /// <summary>
        /// Stays null unless assigned through Log; most writes check for null first.
        /// </summary>
        private Logger log;
        /// <summary>
        /// Given the range 0 to 4 by SetProgressBar; ExportModel reads it without a null check.
        /// </summary>
        private ProgressBar progress;        
        /// <summary>
        /// "es" selects the first label set and any other value selects the second; it is also the
        /// key used on every Name and Description Hashtable, so it must match the keys stored in
        /// the model.
        /// </summary>
        private string language = "es";

        /// <summary>
        /// Constructor de la clase Model2Doc
        /// </summary>
        /// <param name="model">Modelo a documentar</param>
        /// <param name="docFile">Ruta del fichero donde esta la plantilla que define la estructura del documento</param>
        /// <param name="esquemasFolder">Carpeta donde se encuentran los esquemas de las clases del modelo</param>
        /// <param name="simbolosFolder">Carpeta donde se encuentran los simbolos de las clases del modelo</param>
        /// <param name="frontPagesFolder">Carpeta donde se encuentran los recursos de portada e indice</param>
        /// <param name="language">Idioma seleccionado para obtener la documentación</param>
        public Model2Doc(ModelInventary model, string docFile, string esquemasFolder, string simbolosFolder, string frontPagesFolder, string language) {
            try {
                this.model = model;
                this.docFile = docFile;
                this.esquemasFolder = esquemasFolder;
                this.simbolosFolder = simbolosFolder;
                this.frontPagesFolder = frontPagesFolder;
                // Nothing is validated here; the paths are first used during ExportModel.
                this.language = language;
            } catch (Exception e) {
                if (this.log != null) this.log.WriteLog(e);
                throw new InvalidCastException(e.Message, e);
            }
        }
        
        /// <summary>
        /// Propiedad que permite obtener el Log de errores
        /// </summary>
        public Logger Log {
            get { return log; }
            // A null value is ignored, so once a logger is assigned it cannot be cleared through
            // this property.
            set { if (value != null) log = value; }
        }

        /// <summary>
        /// Método que permite establecer el progreso del proceso de la clase Model2Doc
        /// </summary>
        /// <param name="progress">Barra de progeso</param>
        public void SetProgressBar(ProgressBar progress) {
            try {
                this.progress = progress;
                // The maximum of 4 matches the four increments in ExportModel: cover, index,
                // groups and symbols.
                this.progress.Minimum = 0;
                this.progress.Maximum = 4;
            } catch (Exception e) {
                this.log.WriteLog(e);
                throw new InvalidCastException(e.Message, e);
            }
        }

        /// <summary>
        /// Método que permite exportar el documento del modelo seleccionado.
        /// </summary>
        /// <returns>True si se ha exportado correctamente, false en caso contrario</returns>
        public bool ExportModel() {
            // Declared outside the try so the finally block can close it on every path.
            FileStream stream = null;
            try {
                // A4 page with 50-point margins on all four sides.
                Document document = new Document(PageSize.A4, 50, 50, 50, 50);
                // FileMode.Create overwrites an existing file of the same name.
                stream = new FileStream(this.docFile.Replace(".doc", ".rtf"), FileMode.Create);
                RtfWriter2 writer = RtfWriter2.GetInstance(document, stream);
                // Chapter and section titles become table-of-contents entries, which feed the
                // field inserted by FillIndex.
                writer.SetAutogenerateTOCEntries(true);

                // If SetProgressBar was never called, this access raises NullReferenceException,
                // which the first catch turns into a false result.
                this.progress.Value = 0;
                this.FillPortrait(document);
                this.progress.Value += 1;
                this.FillIndex(document);
                this.progress.Value += 1;
                this.FillGroups(document);
                this.progress.Value += 1;

                // The symbols step is skipped for an empty folder path, but the bar still advances
                // so it always reaches 4.
                if (this.simbolosFolder.Length != 0) this.FillSymbols(document);
                this.progress.Value += 1;

                // After all four steps the bar returns to 0.
                this.progress.Value = 0;

                // Close must run here, before the finally block closes the stream, so the RTF
                // content is written out while the stream is still open.
                document.Close();

                return true;
            } catch (NullReferenceException e) {
                if (this.log != null) {
                    this.log.WriteLog("Model2DOC:" + e.Message);
                    this.log.WriteLog("Model2DOC:" + e.StackTrace);
                    this.log.WriteLog("Model2DOC:" + e.InnerException);
                    this.log.WriteLog("Model2DOC:" + e.Data);
                }
                return false;
            } catch (Exception e) {
                if (this.log != null) this.log.WriteLog(e);
                throw new InvalidCastException(e.Message, e);
            } finally {
                /* El fichero se libera también si falla algún paso */
                if (stream != null) stream.Close();
            }
        }

        /// <summary>
        /// Método que permite rellenar el documento de la visión global del modelo.
        /// </summary>
        /// <param name="document">Documento</param>
        private void FillPortrait(Document document) {
            // Both branches call Document.Open, so content can only be added after this method.
            // Header and footer state must be set before opening to affect the first page.
            if (this.frontPagesFolder.Length != 0) {
                Font portadaFont = new Font();
                portadaFont.Size = 18;
                portadaFont.SetStyle(iTextSharp.text.Font.BOLD);

                Paragraph cabeceraVacia = new Paragraph();
                cabeceraVacia.Add("hola");
                // The header is assigned and then cleared by ResetHeader just before Open, so the
                // cover page is opened without a header.
                HeaderFooter cabecera = new HeaderFooter(cabeceraVacia, false);
                document.Header = cabecera;
                document.ResetHeader();
                document.Open();

                /* Insert Logo */
                string image_url = frontPagesFolder + "/resources/logo.jpg";
                Paragraph logotipo = new Paragraph("");
                Image logo = Image.GetInstance(image_url);
                logotipo.Alignment = Element.ALIGN_CENTER;

                // Eleven blank lines push the logo down the cover page.
                for(int e = 0; e < 11; e++) logotipo.Add("\n");
                if (logo != null) {
                    logo.ScaleAbsolute(140f, 100f);
                    logotipo.Add(new Chunk(logo, 0, 0));
                }
                /*Portada*/                
                Paragraph texto_portada = new Paragraph("", portadaFont);
                texto_portada.Alignment = Element.ALIGN_CENTER;
                document.Add(logotipo);
                // Three blank lines separate the logo from the title block.
                for(int e = 0; e < 3; e++) texto_portada.Add("\n");
                // The Spanish label puts the version after "Versión"; the other label set puts it
                // before its suffix.
                if (language == "es") {
                    texto_portada.Add("MODELO DE DATOS");
                    texto_portada.Add("\n");
                    texto_portada.Add("Versión " + this.model.Version);
                } else {
                    texto_portada.Add("DATU EREDUA");
                    texto_portada.Add("\n");
                    texto_portada.Add(this.model.Version + "bertsioa ");
                }

                document.Add(texto_portada);
                // NewPage ends the cover; the header and footer set below apply from the following
                // page on.
                document.NewPage();

                /*Configuración de la cabecera*/
                if (language == "es") {
                    Paragraph header1 = new Paragraph();
                    header1.Add("MODELO DE DATOS");
                    header1.Add("\n");
                    header1.Add("Versión " + this.model.Version);
                    HeaderFooter header = new HeaderFooter(header1, false);
                    document.Header = header;
                } else {
                    Paragraph header1 = new Paragraph();
                    header1.Add("DATU EREDUA");
                    header1.Add("\n");
                    header1.Add(this.model.Version + "bertsioa ");
                    HeaderFooter header = new HeaderFooter(header1, false);
                    document.Header = header;
                }

                Paragraph pieNumerado = new Paragraph();
                // The true argument makes this a numbered footer, so each page after the cover
                // shows its page number on the right.
                HeaderFooter foot = new HeaderFooter(pieNumerado, true);
                foot.Alignment = Element.ALIGN_RIGHT;
                document.Footer = foot;
            } else {
                // Without a front-pages folder the document is only opened: no cover, header or
                // page numbers.
                document.Open();
            }
        }

        /// <summary>
        /// Método que permite rellenar el documento con el índice de contenidos.
        /// </summary>
        /// <param name="document">Documento que se esta montando</param>
        private void FillIndex(Document document) {
            // Writes a one-cell grey title table followed by an RTF table-of-contents field.
            Font titleFont = new Font();
            titleFont.Size = 12;
            titleFont.SetStyle(Font.BOLD);
            // Red, bold, 12-point title.
            titleFont.SetColor(255, 0, 0);

            /* Creación de la tabla */
            Table table = new Table(1, 1);
            table.Width = 100;

            /* Cabecera de la tabla */
            Cell cell2 = null;
            Paragraph cell_header = new Paragraph("", titleFont);
            cell_header.SpacingBefore = 5;

            if (language == "es") {
                cell_header.Add("ÍNDICE");
                cell2 = new Cell(cell_header);
            } else {
                cell_header.Add("AURKIBIDEA");
                cell2 = new Cell(cell_header);
            }

            // Light grey background, the same shade used for the symbology table headers.
            cell2.BackgroundColor = new Color(220, 220, 220);
            table.AddCell(cell2);
            document.Add(table);

            // Blank line in 11-point Times between the title table and the field.
            document.Add(new Paragraph(new Chunk("\n", FontFactory.GetFont("Times", 11, Font.NORMAL, Color.BLACK))));
            Paragraph paragraphField = new Paragraph();

            RtfTableOfContents fieldTOC = null;
            if (language == "es") {
                fieldTOC = new RtfTableOfContents("Actualizar índice");
            } else {
                fieldTOC = new RtfTableOfContents("Aurkibidea eguneratu");
            }

            paragraphField.Add(fieldTOC);
            document.Add(paragraphField);
        }

        /// <summary>
        /// Método que permite rellenar el documento con los grupos.
        /// </summary>
        /// <param name="document">Documento que se esta montando</param>
        private void FillGroups(Document document) {
            // Builds chapter 1: one section per group and one subsection per class, each filled by
            // FillClasses.
            Font titleFont = new Font();
            titleFont.Size = 16;
            titleFont.SetStyle(Font.BOLD);
            Font groupFont = new Font();
            groupFont.Size = 14;
            groupFont.SetStyle(Font.BOLD);

            Chapter chapter = null;
            Paragraph paragraph = null;

            if (language == "es") paragraph = new Paragraph("MODELO DE DATOS", titleFont);
            else paragraph = new Paragraph("DATU EREDUA", titleFont);

            // Chapter number 1; with NumberDepth 3, group sections are numbered like 1.2 and
            // classes like 1.2.3 (the third class of the second group).
            chapter = new Chapter(paragraph, 1);

            chapter.NumberDepth = 3;

            // Sorting uses the groups' own comparison and reorders model.Groups in place;
            // FillSymbols sorts again, so both chapters list groups in the same order.
            this.model.Groups.Sort();

            for (int size_group = 0; size_group < this.model.Groups.Count; size_group++) {
                Group group = (Group)this.model.Groups[size_group];

                // The group name is looked up by language and upper-cased with the current
                // culture; a missing entry gives null, and ToUpper then raises
                // NullReferenceException.
                Paragraph paragraphGroup = new Paragraph(((string)group.Name[this.language]).ToUpper(CultureInfo.CurrentCulture), groupFont);
                Section sectionGroup = chapter.AddSection(paragraphGroup);
                /* Ordenación por nombre de clase,  teniendo en cuenta el idioma seleccionado*/
                ArrayList list = this.OrderByLanguage(group.Classes);

                for (int size_classes = 0; size_classes < list.Count; size_classes++) {
                    ClassModel clase = (ClassModel)list[size_classes];

                    // Heading shows the localized name followed by the class id, e.g. "Name: C1".
                    Paragraph paragraphClass = new Paragraph(clase.Name[this.language] + ": " + clase.Id, groupFont);
                    Section sectionClass = sectionGroup.AddSection(paragraphClass);
                    // Indents class content 20 points relative to its group section.
                    sectionClass.IndentationLeft = 20;
                    this.FillClasses(clase, sectionClass);
                }
            }
            document.Add(chapter);
        }

        /// <summary>
        /// Método que permite rellenar el documento con las clases.
        /// </summary>
        /// <param name="clase">Clase a imprimir</param>
        /// <param name="section">Sección de la clase</param>
        private void FillClasses(ClassModel clase, Section section) {
            // Writes the class description, then a four-column table of its attributes with a
            // final row for the schema image, then one titled table per domain used by its
            // attributes.
            Font tituloFont = new Font();
            tituloFont.Size = 12;
            tituloFont.SetStyle(iTextSharp.text.Font.BOLD | iTextSharp.text.Font.ITALIC | iTextSharp.text.Font.UNDERLINE);

            Font cabeceraFont = new Font();
            cabeceraFont.Size = 10;
            cabeceraFont.SetStyle(iTextSharp.text.Font.BOLD);

            Font descFont = new Font();
            descFont.Size = 10;

            Font descripcionFont = new Font();
            descripcionFont.Size = 12;

            Phrase descripcion = new Phrase((string)clase.Description[this.language], descripcionFont);
            section.Add(new Phrase("\n"));
            section.Add(descripcion);

            /* Creación de la tabla */
            Table table = new Table(4, clase.Attributes.Count + 2);
            table.Width = 100;

            /* Tamaño de columnas */
            float[] widths = { 25, 20, 35, 20 };
            table.Widths = widths;


            Paragraph atributo1 = new Paragraph("", cabeceraFont);
            Paragraph nombre1 = new Paragraph("", cabeceraFont);
            Paragraph descripcion1 = new Paragraph("", cabeceraFont);
            Paragraph dominio1 = new Paragraph("", cabeceraFont);

            atributo1.IndentationLeft = 5;
            atributo1.SpacingBefore = 5;

            nombre1.IndentationLeft = 5;
            nombre1.SpacingBefore = 5;

            descripcion1.IndentationLeft = 5;
            descripcion1.SpacingBefore = 5;

            dominio1.IndentationLeft = 5;
            dominio1.SpacingBefore = 5;
            if (language == "es") {
                atributo1.Clear();
                atributo1.Add("ATRIBUTO");
                table.AddCell(new Cell(atributo1));

                nombre1.Clear();
                nombre1.Add("NOMBRE");
                table.AddCell(new Cell(nombre1));

                descripcion1.Clear();
                descripcion1.Add("DESCRIPCIÓN");
                table.AddCell(new Cell(descripcion1));

                dominio1.Clear();
                dominio1.Add("DOMINIO");
                table.AddCell(new Cell(dominio1));
            } else {
                atributo1.Clear();
                atributo1.Add("ATRIBUTUA");
                table.AddCell(new Cell(atributo1));

                nombre1.Clear();
                nombre1.Add("IZENA");
                table.AddCell(new Cell(nombre1));

                descripcion1.Clear();
                descripcion1.Add("DESKRIBAPENA");
                table.AddCell(new Cell(descripcion1));

                dominio1.Clear();
                dominio1.Add("DOMEINUA");
                table.AddCell(new Cell(dominio1));
            }

            // Attributes are sorted in place by their own comparison before rows are written.
            clase.Attributes.Sort();
            // Collects each domain once, in the order attributes first use it; Contains uses
            // Equals, so a domain shared by two attributes is listed a single time.
            ArrayList domains = new ArrayList();
            /* Atributos */
            for (int size = 0; size < clase.Attributes.Count; size++) {
                Attribute attribute = (Attribute)clase.Attributes[size];

                Paragraph atributo = new Paragraph("", descFont);
                Paragraph nombre = new Paragraph("", descFont);
                Paragraph descripcionAtributo = new Paragraph("", descFont);
                Paragraph dominio = new Paragraph("", descFont);

                atributo.IndentationLeft = 5;
                atributo.SpacingBefore = 5;

                nombre.IndentationLeft = 5;
                nombre.SpacingBefore = 5;

                descripcionAtributo.IndentationLeft = 5;
                descripcionAtributo.SpacingBefore = 5;

                dominio.IndentationLeft = 5;
                dominio.SpacingBefore = 5;

                atributo.Clear();
                atributo.Add(attribute.Id.ToUpper(CultureInfo.CurrentCulture));
                table.AddCell(new Cell(atributo));

                nombre.Clear();
                nombre.Add((string)attribute.Name[this.language]);
                table.AddCell(new Cell(nombre));

                descripcionAtributo.Clear();
                descripcionAtributo.Add((string)attribute.Description[this.language]);
                table.AddCell(new Cell(descripcionAtributo));

                /* Rellenar dependiendo del tipo de atributo */
                dominio.Clear();
                // Only attributes whose type is exactly "domain" show a domain id; others get an
                // empty cell so every row still has four cells.
                if (attribute.TypeAttribute == "domain") {
                    /* Recojo el dominio del atributo */
                    Domain domain = (Domain)attribute.Value;
                    if (!domains.Contains(domain)) domains.Add(domain);

                    dominio.Add(domain.Id);
                    table.AddCell(new Cell(dominio));
                } else {
                    table.AddCell(new Cell(dominio));
                }
            }

            /* Esquema de la clase */
            Cell cellEsquema = new Cell();
            cellEsquema.Colspan = 4;
            try {
                Paragraph esquema = new Paragraph("");
                esquema.IndentationLeft = 5;
                esquema.SpacingBefore = 10;
                esquema.SpacingAfter = 10;
                Image esquemaImage = Image.GetInstance(esquemasFolder + "/" + clase.Id + "_esquema.bmp");
                // Images taller than 20 are scaled to a height of 150 with the width kept in
                // proportion: 400x200 becomes 300x150. Images 20 or less high keep their size.
                if (esquemaImage.Height > 20) esquemaImage.ScaleAbsolute((esquemaImage.Width * 150f) / esquemaImage.Height, 150f);
                esquemaImage.Alignment = Element.ALIGN_CENTER;
                esquema.Alignment = Element.ALIGN_CENTER;
                if (esquemaImage != null) {
                    esquema.Add(new Chunk(esquemaImage, 0, 0));
                }
                cellEsquema.Add(esquema);
                table.AddCell(cellEsquema);
            } catch (System.IO.IOException) {
                // When the image cannot be loaded, DeleteLastRow drops the row sized for the
                // schema cell, so the table ends after the attribute rows.
                table.DeleteLastRow();
            } catch (System.NullReferenceException) {
                table.DeleteLastRow();
            } catch (System.Net.WebException) {
                table.DeleteLastRow();
            }

            section.Add(table);

            /* Pintamos los dominios que hayan, cuando haya finalizado la tabla */
            if (domains.Count > 0) {
                for (int size = 0; size < domains.Count; size++) {
                    Domain dom = (Domain)domains[size];
                    Paragraph dominioTitulo = new Paragraph(dom.Id, tituloFont);
                    section.Add(new Paragraph("\n"));
                    section.Add(dominioTitulo);
                    this.FillAttributesDomain(section, dom);
                }
            }
        }

        /// <summary>
        /// Método que permite rellenar el documento con los atributos cuyo tipo es un dominio.
        /// </summary>
        /// <param name="section">Sección que indica el dominio</param>
        /// <param name="domain">Clase con la definición del domino</param>
        private void FillAttributesDomain(Section section, Domain domain) {
            // Writes the domain description and a two-column table of its values with their
            // localized descriptions.
            Font cabeceraFont = new Font();
            cabeceraFont.Size = 10;
            cabeceraFont.SetStyle(iTextSharp.text.Font.BOLD);

            Font descFont = new Font();
            descFont.Size = 10;

            Font desccapFont = new Font();
            desccapFont.Size = 12;

            Phrase descripcion = new Phrase((string)domain.Description[this.language], desccapFont);
            section.Add(new Phrase("\n"));
            section.Add(descripcion);


            /* Creación de la tabla */
            Table table = new Table(2, domain.Values.Count + 1);
            // The table takes 80 percent of the width; widths 30 and 60 are relative, giving one
            // third to the value and two thirds to the description.
            table.Width = 80;

            /* Tamaño de columnas */
            float[] widths = { 30, 60 };
            table.Widths = widths;


            Paragraph valor = new Paragraph("", cabeceraFont);
            Paragraph descripcion1 = new Paragraph("", cabeceraFont);

            valor.IndentationLeft = 5;
            valor.SpacingBefore = 5;

            descripcion1.IndentationLeft = 5;
            descripcion1.SpacingBefore = 5;


            if (language == "es") {
                valor.Clear();
                valor.Add("VALOR");
                table.AddCell(new Cell(valor));

                descripcion1.Clear();
                descripcion1.Add("DESCRIPCIÓN");
                table.AddCell(new Cell(descripcion1));
            } else {
                valor.Clear();
                valor.Add("BALIOA");
                table.AddCell(new Cell(valor));

                descripcion1.Clear();
                descripcion1.Add("DESKRIBAPENA");
                table.AddCell(new Cell(descripcion1));
            }

            // Values are sorted in place, so a domain shared by several classes is sorted again
            // each time it is printed.
            domain.Values.Sort();
            /* Atributos */
            for (int size = 0; size < domain.Values.Count; size++) {
                AttributeDomain atributo = (AttributeDomain)domain.Values[size];
                Paragraph valor1 = new Paragraph("", descFont);
                Paragraph descripcionValor = new Paragraph("", descFont);

                valor1.IndentationLeft = 5;
                valor1.SpacingBefore = 5;

                descripcionValor.IndentationLeft = 5;
                descripcionValor.SpacingBefore = 5;

                valor1.Clear();
                // Value ids are upper-cased with the current culture, like attribute ids.
                valor1.Add(atributo.Id.ToUpper(CultureInfo.CurrentCulture));
                table.AddCell(new Cell(valor1));

                descripcionValor.Clear();
                descripcionValor.Add((string)atributo.Description[this.language]);
                table.AddCell(new Cell(descripcionValor));
            }
            section.Add(table);
        }

        /// <summary>
        /// Método que permite rellenar el documento con la simbología
        /// </summary>
        /// <param name="document">Documento que se esta montando</param>
        private void FillSymbols(Document document) {
            // Builds chapter 2: one section per group, each holding the symbol table from
            // FillSymbolsGroup.
            Font titleFont = new Font();
            titleFont.Size = 16;
            titleFont.SetStyle(Font.BOLD);
            Font groupFont = new Font();
            groupFont.Size = 14;
            groupFont.SetStyle(Font.BOLD);

            /* Contenido */
            Chapter chapter = null;
            string valor = "";
            if (this.language == "es") valor = "DEFINICIÓN DE SIMBOLOGÍA";
            else valor = "SINBOLOGIAREN DEFINIZIOA";
            Paragraph paragraph = new Paragraph(valor, titleFont);
            chapter = new Chapter(paragraph, 2);
            // Same in-place sort as in FillGroups, so group order matches chapter 1.
            this.model.Groups.Sort();
            for (int size_group = 0; size_group < this.model.Groups.Count; size_group++) {
                Group group = (Group)this.model.Groups[size_group];
                Paragraph paragraphGroup = new Paragraph(((string)group.Name[this.language]).ToUpper(CultureInfo.CurrentCulture), groupFont);
                Section sectionGroup = chapter.AddSection(paragraphGroup);
                this.FillSymbolsGroup(sectionGroup, group);
            }
            document.Add(chapter);
        }

        /// <summary>
        /// Método que permite rellenar el documento con la definiciones de los simbolos.
        /// </summary>
        /// <param name="groupSection">Sección donde se rellena la simbología</param>
        /// <param name="grupo">Grupo para rellenar la simbología</param>
        private void FillSymbolsGroup(Section groupSection, Group grupo) {
            // Writes a four-column table (name, data type, color, image) with one row per class
            // and, for classes with a subtype, one extra row per subtype value.
            Font cabeceraFont = new Font();
            cabeceraFont.Size = 10;
            cabeceraFont.SetStyle(Font.BOLD);

            Font celdaFont = new Font();
            celdaFont.Size = 10;

            /* Creación de la tabla */
            Table table = new Table(4, 1);
            table.Width = 100;

            /* Tamaño de columnas */
            float[] widths = { 45, 10, 15, 30 };
            table.Widths = widths;

            Paragraph atributo1 = new Paragraph("", cabeceraFont);
            Paragraph type1 = new Paragraph("", cabeceraFont);
            Paragraph color1 = new Paragraph("", cabeceraFont);
            Paragraph dominio1 = new Paragraph("", cabeceraFont);

            atributo1.IndentationLeft = 5;
            atributo1.SpacingBefore = 5;

            type1.IndentationLeft = 5;
            type1.SpacingBefore = 5;

            color1.IndentationLeft = 5;
            color1.SpacingBefore = 5;

            dominio1.IndentationLeft = 5;
            dominio1.SpacingBefore = 5;

            if (language == "es") {
                atributo1.Clear();
                atributo1.Add("Nombre");
                Cell cell2 = new Cell(atributo1);
                cell2.BackgroundColor = new Color(220, 220, 220);
                table.AddCell(cell2);

                type1.Clear();
                type1.Add("Tipo Dato");
                Cell cell3 = new Cell(type1);
                cell3.BackgroundColor = new Color(220, 220, 220);
                table.AddCell(cell3);

                color1.Clear();
                color1.Add("Color");
                Cell cell4 = new Cell(color1);
                cell4.BackgroundColor = new Color(220, 220, 220);
                table.AddCell(cell4);

                dominio1.Clear();
                dominio1.Add("Simbología");
                Cell cell5 = new Cell(dominio1);
                cell5.BackgroundColor = new Color(220, 220, 220);
                table.AddCell(cell5);
            } else {
                atributo1.Clear();
                atributo1.Add("Izena");
                Cell cell2 = new Cell(atributo1);
                cell2.BackgroundColor = new Color(220, 220, 220);
                table.AddCell(cell2);

                type1.Clear();
                type1.Add("Datu mota");
                Cell cell3 = new Cell(type1);
                cell3.BackgroundColor = new Color(220, 220, 220);
           table.AddCell(cell3);

                color1.Clear();
                color1.Add("Kolorea");
                Cell cell4 = new Cell(color1);
                cell4.BackgroundColor = new Color(220, 220, 220);
                table.AddCell(cell4);

                dominio1.Clear();
                dominio1.Add("Sinbologia");
                Cell cell5 = new Cell(dominio1);
                cell5.BackgroundColor = new Color(220, 220, 220);
                table.AddCell(cell5);
            }

            // Rereads simbolos.txt for every group, replacing the whole map; if the file is
            // missing, the StreamReader failure reaches ExportModel's general catch.
            this.ReadSymbolsProperties();
            /* Atributos */
            grupo.Classes.Sort();

            
            for (int size = 0; size < grupo.Classes.Count; size++) {

                Paragraph atributo = new Paragraph("", celdaFont);
                Paragraph type = new Paragraph("", celdaFont);
                Paragraph color = new Paragraph("", celdaFont);

                atributo.IndentationLeft = 5;
                atributo.SpacingBefore = 5;

                type.IndentationLeft = 5;
                type.SpacingBefore = 5;

                color.IndentationLeft = 5;
                color.SpacingBefore = 5;


                // Classes are taken in the order of their own comparison, after the in-place Sort
                // above.
                ClassModel clase = (ClassModel)grupo.Classes[size];
                // Ids absent from the file leave the type and color cells blank.
                string symbolProperties = (string)this.symbolsProperties[clase.Id];
                string type2 = "";
                string color2 = "";
            
                if (symbolProperties != null) {
                    // Splits the stored "type|color" value back apart; e.g. "A|B" gives type "A"
                    // and color "B".
                    string[] datosLeidos = symbolProperties.Split('|');
                    type2 = datosLeidos[0];
                    color2 = datosLeidos[1];
                }

                atributo.Clear();
                atributo.Add(clase.Id);
                table.AddCell(new Cell(atributo));

                type.Clear();
                type.Add(type2);
                table.AddCell(new Cell(type));

                color.Clear();
                color.Add(color2);
                table.AddCell(new Cell(color));

                /* Simbolo */
                Cell cellSimbolo = new Cell();
                try {
                    Paragraph simboloParagraph = new Paragraph("");
                    simboloParagraph.IndentationLeft = 5;
                    simboloParagraph.SpacingBefore = 10;
                    simboloParagraph.SpacingAfter = 10;
                    Image simboloImage = Image.GetInstance(simbolosFolder + "/" + clase.Id + ".bmp");
                    // Symbols taller than 20 are scaled to a height of 20 in proportion: 40x40
                    // becomes 20x20.
                    if (simboloImage.Height > 20) simboloImage.ScaleAbsolute((simboloImage.Width * 20f) / simboloImage.Height, 20f);
                    simboloImage.Alignment = Element.ALIGN_CENTER;
                    simboloParagraph.Alignment = Element.ALIGN_CENTER;
                    if (simboloImage != null) {
                        simboloParagraph.Add(new Chunk(simboloImage, 0, 0));
                    }
                    cellSimbolo.Add(simboloParagraph);
                    table.AddCell(cellSimbolo);
                } catch (System.IO.IOException) {
                    // A missing image gets an empty cell, so the row keeps its four cells and the
                    // class row stays in the table.
                    table.AddCell(new Cell());
                } catch (System.NullReferenceException) {
                    table.AddCell(new Cell());
                } catch (System.Net.WebException) {
                    table.AddCell(new Cell());
                }

                /* Miro si tiene subtipos, en caso de tenerlos los recorro y los inserto parecido al de arriba */
                if (clase.Subtype.Length != 0) {
                    string subtipo = clase.Id + "." + clase.Subtype;
                    Attribute subtypeAttribute = clase.GetAttributeById(clase.Subtype);
                    // The subtype attribute's Value is cast to Domain; any other object raises
                    // InvalidCastException.
                    Domain subtype = (Domain)subtypeAttribute.Value;

                    for (int posicion = 0; posicion < subtype.Values.Count; posicion++) {
                        AttributeDomain value = (AttributeDomain)subtype.Values[posicion];

                        string completeId = subtipo + "." + value.Id;

                        Paragraph sub_atributo = new Paragraph("", celdaFont);
                        Paragraph sub_type = new Paragraph("", celdaFont);
                        Paragraph sub_color = new Paragraph("", celdaFont);

                        sub_atributo.IndentationLeft = 5;
                        sub_atributo.SpacingBefore = 5;

                        sub_type.IndentationLeft = 5;
                        sub_type.SpacingBefore = 5;

                        sub_color.IndentationLeft = 5;
                        sub_color.SpacingBefore = 5;

                        // Composite ids use the same lookup as class ids; missing entries leave
                        // blank cells.
                        string symbolProperties_Sub = (string)this.symbolsProperties[completeId];
                        string type2_Sub = "";
                        string color2_Sub = "";
                        if (symbolProperties_Sub != null) {
                            string[] datosLeidos = symbolProperties_Sub.Split('|');
                            type2_Sub = datosLeidos[0];
                            color2_Sub = datosLeidos[1];
                        }

                        sub_atributo.Clear();
                        sub_atributo.Add(completeId);
                        table.AddCell(new Cell(sub_atributo));

                        sub_type.Clear();
                        sub_type.Add(type2_Sub);
                        table.AddCell(new Cell(sub_type));

                        sub_color.Clear();
                        sub_color.Add(color2_Sub);
                        table.AddCell(new Cell(sub_color));

                        /* Simbolo */
                        Cell cellSimboloSub = new Cell();
                        try {
                            Paragraph simboloSubParagraph = new Paragraph("");
                            simboloSubParagraph.IndentationLeft = 5;
                            simboloSubParagraph.SpacingBefore = 10;
                            simboloSubParagraph.SpacingAfter = 10;
                            Image simboloSubImage = Image.GetInstance(simbolosFolder + "/" + completeId + ".bmp");
                            if (simboloSubImage.Height > 20) simboloSubImage.ScaleAbsolute((simboloSubImage.Width * 20f) / simboloSubImage.Height, 20f);
                            simboloSubImage.Alignment = Element.ALIGN_CENTER;
                            simboloSubParagraph.Alignment = Element.ALIGN_CENTER;
                            if (simboloSubImage != null) {
                                simboloSubParagraph.Add(new Chunk(simboloSubImage, 0, 0));
                            }
                            cellSimboloSub.Add(simboloSubParagraph);
                            table.AddCell(cellSimboloSub);
                        } catch (System.IO.IOException) {
                            // Same empty-cell fallback as for the class symbol.
                            table.AddCell(new Cell());
                        } catch (System.NullReferenceException) {
                            table.AddCell(new Cell());
                        } catch (System.Net.WebException) {
                            table.AddCell(new Cell());
                        }
                    }
                }
            }

            // The group's table is added only after all class and subtype rows are complete.
            groupSection.Add(table);
        }

        /// <summary>
        /// Método que permite leer las de los simbolos del sistema.
        /// </summary>
        private void ReadSymbolsProperties() {
            // Reads tab-separated lines of id, type and color from simbolos.txt into
            // symbolsProperties.
            string fichero =simbolosFolder + "/simbolos.txt";
            StreamReader input = new StreamReader(fichero);
            try {
                string line = input.ReadLine();

                this.symbolsProperties = new Hashtable();

                // Reading stops at the end of the file or at the first empty line; any lines after
                // an empty one are ignored.
                while ((line != null) && (line.Length != 0)) {
                    string[] datosLeidos = line.Split('\t');
                    // TrimStart and TrimEnd with null remove surrounding white space, so "C1 " and
                    // "C1" map to the same key.
                    string id = datosLeidos[0].TrimEnd(null).TrimStart(null);
                    // The first line for an id wins and later duplicates are skipped. A line with
                    // fewer than three tab-separated fields raises IndexOutOfRangeException, which
                    // leaves this method and ends the export.
                    if (!this.symbolsProperties.Contains(id)) this.symbolsProperties.Add(id, datosLeidos[1] + "|" + datosLeidos[2]);
                    line = input.ReadLine();
                }
            } finally {
                // The reader is closed even when a line fails to parse.
                input.Close();
            }
        }

        /// <summary>
        /// Método que permite ordenar los objetos seleccionados teniendo en cuenta el idioma requerido para la ordenación.
        /// </summary>
        /// <param name="listClassModel">Lista de clases a evaluar</param>
        /// <returns>Lista de clases ordenada</returns>
        /// <remarks>
        /// La función de ordenación es "bubble sort".
        /// </remarks>
        private ArrayList OrderByLanguage(ArrayList listClassModel) {
            // Bubble sort on localized names with current-culture comparison. It sorts the given
            // list in place and returns that same instance. Each outer pass moves the smallest
            // remaining name down to index i-1. For ["b","a","c"], the first pass swaps "a" and
            // "b", and the second pass makes no swap.
            int size = listClassModel.Count;
            for (int i = 1; i < size; i++) {
                for (int j = size - 1; j >= i; j--) {
                    // Only a strictly smaller name causes a swap, so classes with equal names keep
                    // their relative order; a missing name for the language makes ToString raise
                    // NullReferenceException.
                    if (String.Compare(((ClassModel)listClassModel[j]).Name[this.language].ToString(), ((ClassModel)listClassModel[j - 1]).Name[this.language].ToString(), StringComparison.CurrentCulture) < 0) {
                        ClassModel temp = (ClassModel)listClassModel[j];
                        listClassModel[j] = listClassModel[j - 1];
                        listClassModel[j - 1] = temp;
                    }
                }
            }
            return listClassModel;
        }
    }
}
