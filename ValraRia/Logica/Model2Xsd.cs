/*
 * Writes an in-memory inventory model out as an XML Schema text file, building every line by
 * string concatenation. ExportModel empties the target file, opens an appending writer and calls
 * seven Fill steps in a fixed order: XML declaration plus the model's schema head, a fixed
 * language annotation, a group and class annotation, the metadata element, one element per class,
 * one complex type per class, and one enumeration type per domain attribute. It then writes the
 * closing schema tag. Each class type and each domain type is named from the class Id, so
 * FillClasses, FillClassesDefinition, FillAttributes and FillDomains must keep the same naming to
 * stay consistent. A progress bar attached through SetProgressBar is stepped after each section,
 * and ExportModel uses it without a null check.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Security;
using System.Windows.Forms;
using ValraRia.Negocio;
using Attribute = ValraRia.Negocio.Attribute;

namespace ValraRia.Logica
{
    /// <summary>
    /// Keeps the model and output path given at construction; the logger and progress bar are
    /// attached afterwards through Log and SetProgressBar.
    /// </summary>
    public class Model2Xsd
    {
        /// <summary>
        /// Source of all exported content; every Fill step reads its groups, classes, common class
        /// or metadata from here.
        /// </summary>
        private readonly ModelInventary model;
        /// <summary>
        /// Path of the schema file; each export recreates it from empty.
        /// </summary>
        private readonly String xsdFile;
        /// <summary>
        /// Optional logger; ExportModel checks it for null before writing errors to it.
        /// </summary>
        private Logger log;
        /// <summary>
        /// Stepped once per exported section so the caller can show how far the export has got.
        /// </summary>
        ProgressBar progress;

        /// <summary>
        /// Only stores the arguments; nothing is written to disk until ExportModel runs.
        /// </summary>
        public Model2Xsd(ModelInventary model, String xsdFile)
        {
            this.model = model;
            this.xsdFile = xsdFile;
        }

        public Logger Log
        {
            set
            {
                this.log = value;
            }
            get
            {
                return this.log;
            }
        }

        /// <summary>
        /// Fixes the range at 0 to 8. ExportModel steps the bar seven times, so it climbs to 7 and
        /// is then reset to 0. If progress is null, setting Minimum throws, and the exception is
        /// logged and rethrown.
        /// </summary>
        public void SetProgressBar(ProgressBar progress)
        {
            try
            {
                this.progress = progress;
                this.progress.Minimum = 0;
                this.progress.Maximum = 8;
            }
            catch (Exception ex)
            {
                this.log.WriteLog(ex);
                // The rethrown exception keeps the original message and carries the original as
                // its inner exception.
                throw new InvalidCastException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Returns true when every section was written. It returns false when a
        /// NullReferenceException occurs inside the export, for example when no progress bar was
        /// set or a model collection is missing. Any other exception is logged and rethrown as
        /// InvalidCastException.
        /// </summary>
        public Boolean ExportModel()
        {
            try
            {
                StreamWriter fileWriter = null;
                try
                {
                    // This is the first use of progress, so with no bar attached the
                    // NullReferenceException happens here, before the file is created, and the
                    // method returns false.
                    this.progress.Value = 0;
                    // Creating and closing the file first truncates any earlier export, so
                    // AppendText starts on an empty file instead of appending to old content.
                    File.Create(xsdFile).Close();
                    fileWriter = File.AppendText(xsdFile);

                    // Sections appear in the file in call order, and the schema head from
                    // FillSchema must come first for the later declarations to sit inside it.
                    FillSchema(fileWriter);
                    this.progress.Value++;

                    FillLanguage(fileWriter);
                    this.progress.Value++;

                    FillRelationsGroups(fileWriter);
                    this.progress.Value++;

                    FillMetadata(fileWriter);
                    this.progress.Value++;

                    FillClasses(fileWriter);
                    this.progress.Value++;

                    FillClassesDefinition(fileWriter);
                    this.progress.Value++;

                    FillDomains(fileWriter);
                    this.progress.Value++;

                    //Close the schema tag
                    fileWriter.WriteLine("</xs:schema>");
                    // The bar returns to zero only on success; after a failure it stays at the
                    // section where the export stopped.
                    this.progress.Value = 0;
                }
                catch (NullReferenceException e)
                {

                    // The logger is optional here, so a missing logger does not turn a handled
                    // failure into a second exception.
                    if (this.log != null)
                    {
                        this.log.WriteLog("Model2XSD: " + e.Message);
                    }


                    // The finally block still runs, so the file is closed and keeps whatever
                    // sections were written before the failure.
                    return false;
                }
                finally
                {
                    // El fichero se libera también si falla algún paso
                    if (fileWriter != null)
                    {
                        // Closing also flushes the buffered text; without it the tail of the
                        // schema could be lost.
                        fileWriter.Close();
                    }
                }
                // Reached only when no exception left the inner block.
                return true;
            }
            catch (Exception ex)
            {
                if (this.log != null)
                {
                    this.log.WriteLog(ex);
                }
                // Catches everything the inner catch does not, such as I/O errors from File.Create
                // or AppendText, after the finally block has closed the writer.
                throw new InvalidCastException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Emits the XML declaration and then the model's HeadXsd text exactly as stored, with no
        /// escaping.
        /// </summary>
        private void FillSchema(StreamWriter fileWriter)
        {
            //Add schema file header
            String XMLHeader = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>";
            fileWriter.WriteLine(XMLHeader);
            fileWriter.WriteLine(this.model.HeadXsd);
        }

        /// <summary>
        /// Declares two fixed languages, with es as the default. These are the same two keys the
        /// other sections fill with placeholders when a translation is missing.
        /// </summary>
        private static void FillLanguage(StreamWriter fileWriter)
        {
            // Construct languages zone.
            fileWriter.WriteLine("");
            // Empezamos anotación general para los idiomas
            String text = "<xs:annotation id =\"idiomas\">";
            fileWriter.WriteLine(text);

            text = "\t<xs:appinfo>";
            fileWriter.WriteLine(text);

            // Definimos los idiomas soportados
            text = "\t\t<idioma codigo=\"es\" default=\"true\" nombre=\"Castellano\"/>";
            fileWriter.WriteLine(text);
            text = "\t\t<idioma codigo=\"eu\" nombre=\"Euskera\"/>";
            fileWriter.WriteLine(text);

            // Cerramos anotación
            text = "\t</xs:appinfo>";
            fileWriter.WriteLine(text);

            text = "</xs:annotation>";
            fileWriter.WriteLine(text);
            // Fin construcción sección idiomas
        }

        /// <summary>
        /// For each group, writes an element named by the group Id that holds its localized name,
        /// its description and the list of its classes. Groups and classes are written in
        /// collection order.
        /// </summary>
        private void FillRelationsGroups(StreamWriter fileWriter)
        {
            fileWriter.WriteLine("");
            // Relación GRUPOS y CLASES

            String text = "<!-- RELEACIÓN DE GRUPOS Y CLASES (CON/SIN SUBTIPO) -->";
            fileWriter.WriteLine(text);

            fileWriter.WriteLine("<xs:annotation id=\"grupos\">");

            fileWriter.WriteLine("\t<xs:appinfo>");
            for (int i = 0; i < this.model.Groups.Count; i++)
            {
                Group group = (Group)this.model.Groups[i];
                // The Id is written raw as an element name, so it must already be a valid XML
                // name.
                fileWriter.WriteLine("\t\t<" + group.Id + ">"); // El ID del grupo será el id del bloque XML

                fileWriter.WriteLine("\t\t\t<name>");
                // Each language key becomes an element name, and the text goes inside CDATA so
                // characters such as < or & need no escaping.
                foreach (String keyText in group.Name.Keys)
                {
                    fileWriter.WriteLine("\t\t\t\t<" + keyText + "><![CDATA[" + group.Name[keyText] + "]]></" + keyText + ">");
                }

                // Keeps both languages present for every entry. For example, a Name holding only
                // "es" produces its es line followed by <eu>unspecified</eu>.
                if (!group.Name.Contains("es"))
                {
                    fileWriter.WriteLine("\t\t\t\t<es>unspecified</es>");
                }

                if (!group.Name.Contains("eu"))
                {
                    fileWriter.WriteLine("\t\t\t\t<eu>unspecified</eu>");
                }

                fileWriter.WriteLine("\t\t\t</name>");

                fileWriter.WriteLine("\t\t\t<descripcion>");
                foreach (String keyText in group.Description.Keys)
                {
                    fileWriter.WriteLine("\t\t\t\t<" + keyText + "><![CDATA[" + group.Description[keyText] + "]]></" + keyText + ">");
                }

                if (!group.Description.Contains("es"))
                {
                    fileWriter.WriteLine("\t\t\t\t<es>unspecified</es>");
                }

                if (!group.Description.Contains("eu"))
                {
                    fileWriter.WriteLine("\t\t\t\t<eu>unspecified</eu>");
                }

                fileWriter.WriteLine("\t\t\t</descripcion>");

                fileWriter.WriteLine("\t\t\t<clases>");
                for (int j = 0; j < group.Classes.Count; j++)
                {
                    ClassModel classModel = (ClassModel)group.Classes[j];
                    // Subtype must be non-null because Length is read. For example, Id "pipe" with
                    // Subtype "2" writes <pipe subtipo="2" />, and an empty Subtype writes just
                    // <pipe/>.
                    if (classModel.Subtype.Length == 0)
                    {
                        fileWriter.WriteLine("\t\t\t\t<" + classModel.Id + "/>");
                    }
                    else
                    {
                        fileWriter.WriteLine("\t\t\t\t<" + classModel.Id + " subtipo=\"" + classModel.Subtype + "\" />");
                    }
                }
                fileWriter.WriteLine("\t\t\t</clases>");
                fileWriter.WriteLine("\t\t</" + group.Id + ">");
            }
            fileWriter.WriteLine("\t</xs:appinfo>");
            fileWriter.WriteLine("</xs:annotation>");
            //Fin construccion informacion de grupos y clases
        }

        /// <summary>
        /// Writes the metadata element: version and key values in its annotation, then a sequence
        /// of child elements taken from the model's metadata attributes or, when there are none,
        /// five built-in ones.
        /// </summary>
        private void FillMetadata(StreamWriter fileWriter)
        {
            // Construimos la definición de los metadatos
            fileWriter.WriteLine("");
            fileWriter.WriteLine("<!-- METADATOS -->");
            fileWriter.WriteLine("<xs:element name=\"metadata\">");
            fileWriter.WriteLine("\t<xs:annotation id=\"conf\">");
            fileWriter.WriteLine("\t\t<xs:appinfo>");
            fileWriter.WriteLine("\t\t\t<version>" + this.model.Version + "</version>");
            fileWriter.WriteLine("\t\t\t<clave>" + this.model.Clave + "</clave>");
            fileWriter.WriteLine("\t\t</xs:appinfo>");
            fileWriter.WriteLine("\t</xs:annotation>");
            fileWriter.WriteLine("\t<xs:complexType>");
            fileWriter.WriteLine("\t\t<xs:sequence>");

            // Control para cuando no haya metadatos.
            if (!Equals(this.model.Metadata, null))
            {
                // Escribimos en el archivo la declaración de los metadatos
                for (int i = 0; i < this.model.Metadata.Attributes.Count; i++)
                {
                    Attribute attribute = (Attribute)this.model.Metadata.Attributes[i];
                    // Every metadata attribute is declared as xs:string whatever its own type, and
                    // Nillable is written through its string form.
                    fileWriter.WriteLine("\t\t\t<xs:element name=\"" + attribute.Id + "\" nillable=\"" + attribute.Nillable + "\" type=\"xs:string\">");
                    // The annotation id embeds the attribute Id, so metadata attribute Ids should
                    // be distinct to keep the ids distinct.
                    fileWriter.WriteLine("\t\t\t\t<xs:annotation id=\"anot_metadata_" + attribute.Id + "_Type\">");
                    fileWriter.WriteLine("\t\t\t\t\t<xs:appinfo>");
                    fileWriter.WriteLine("\t\t\t\t\t\t<name>");
                    foreach (String keyText in attribute.Name.Keys)
                    {
                        fileWriter.WriteLine("\t\t\t\t\t\t\t<" + keyText + "><![CDATA[" + attribute.Name[keyText] + "]]></" + keyText + ">");
                    }

                    if (!attribute.Name.Contains("es"))
                    {
                        fileWriter.WriteLine("\t\t\t\t\t\t\t<es>unspecified</es>");
                    }

                    if (!attribute.Name.Contains("eu"))
                    {
                        fileWriter.WriteLine("\t\t\t\t\t\t\t<eu>unspecified</eu>");
                    }
                    fileWriter.WriteLine("\t\t\t\t\t\t</name>");

                    fileWriter.WriteLine("\t\t\t\t\t\t<descripcion>");
                    foreach (String keyText in attribute.Description.Keys)
                    {
                        fileWriter.WriteLine("\t\t\t\t\t\t\t<" + keyText + "><![CDATA[" + attribute.Description[keyText] + "]]></" + keyText + ">");
                    }
                    if (!attribute.Description.Contains("es"))
                    {
                        fileWriter.WriteLine("\t\t\t\t\t\t\t<es>unspecified</es>");
                    }

                    if (!attribute.Description.Contains("eu"))
                    {
                        fileWriter.WriteLine("\t\t\t\t\t\t\t<eu>unspecified</eu>");
                    }
                    fileWriter.WriteLine("\t\t\t\t\t\t</descripcion>");
                    fileWriter.WriteLine("\t\t\t\t\t</xs:appinfo>");
                    fileWriter.WriteLine("\t\t\t\t</xs:annotation>");
                    fileWriter.WriteLine("\t\t\t</xs:element>");
                }
            }
            else
            {   // En caso de no haber metadatos, añadimos los de serie
                fileWriter.WriteLine("\t\t\t<xs:element name=\"expediente\" type=\"xs:string\"/>");
                fileWriter.WriteLine("\t\t\t<xs:element name=\"fecha\" type=\"xs:string\"/>");
                fileWriter.WriteLine("\t\t\t<xs:element name=\"proveedor\" type=\"xs:string\"/>");
                fileWriter.WriteLine("\t\t\t<xs:element name=\"titulo\" type=\"xs:string\"/>");
                fileWriter.WriteLine("\t\t\t<xs:element name=\"descripcion\" type=\"xs:string\"/>");
            }

            fileWriter.WriteLine("\t\t</xs:sequence>");
            fileWriter.WriteLine("\t</xs:complexType>");
            fileWriter.WriteLine("</xs:element>");
            // Fin construccion metadatos
        }

        /// <summary>
        /// Declares one global element per class, typed app:{Id}_Type and placed in the
        /// gml:_Feature substitution group. The referenced type names are the ones
        /// FillClassesDefinition writes.
        /// </summary>
        private void FillClasses(StreamWriter fileWriter)
        {
            fileWriter.WriteLine("");
            fileWriter.WriteLine("<!-- CLASES -->");
            for (int i = 0; i < this.model.Groups.Count; i++)
            {
                Group group = (Group)this.model.Groups[i];
                for (int j = 0; j < group.Classes.Count; j++)
                {
                    ClassModel classModel = (ClassModel)group.Classes[j];
                    fileWriter.WriteLine("<xs:element name=\"" + classModel.Id + "\" type=\"app:" + classModel.Id + "_Type\" substitutionGroup=\"gml:_Feature\"/>");
                }
            }
        }

        /// <summary>
        /// For each class, writes a complex type named {Id}_Type that extends
        /// gml:AbstractFeatureType. It carries the localized annotation, an optional geometry
        /// element and then the attribute elements.
        /// </summary>
        private void FillClassesDefinition(StreamWriter fileWriter)
        {
            for (int i = 0; i < this.model.Groups.Count; i++)
            {
                Group group = (Group)this.model.Groups[i];
                for (int j = 0; j < group.Classes.Count; j++)
                {
                    ClassModel classModel = (ClassModel)group.Classes[j];
                    fileWriter.WriteLine("");
                    // The uppercased Id appears only in the XML comment; the type name below keeps
                    // the original casing.
                    fileWriter.WriteLine("<!-- CLASE: " + classModel.Id.ToUpper(CultureInfo.CurrentCulture) + " -->");
                    fileWriter.WriteLine("<xs:complexType xmlns:xs=\"http://www.w3.org/2001/XMLSchema\" name=\"" + classModel.Id + "_Type\">");
                    fileWriter.WriteLine("\t<xs:annotation>");
                    fileWriter.WriteLine("\t\t<xs:appinfo>");

                    fileWriter.WriteLine("\t\t\t<name>");
                    foreach (String keyText in classModel.Name.Keys)
                    {
                        fileWriter.WriteLine("\t\t\t\t<" + keyText + "><![CDATA[" + classModel.Name[keyText] + "]]></" + keyText + ">");
                    }

                    if (!classModel.Name.Contains("es"))
                    {
                        fileWriter.WriteLine("\t\t\t\t<es>unspecified</es>");
                    }
                    if (!classModel.Name.Contains("eu"))
                    {
                        fileWriter.WriteLine("\t\t\t\t<eu>unspecified</eu>");
                    }
                    fileWriter.WriteLine("\t\t\t</name>");

                    fileWriter.WriteLine("\t\t\t<descripcion>");
                    foreach (String keyText in classModel.Description.Keys)
                    {
                        fileWriter.WriteLine("\t\t\t\t<" + keyText + "><![CDATA[" + classModel.Description[keyText] + "]]></" + keyText + ">");
                    }

                    if (!classModel.Description.Contains("es"))
                    {
                        fileWriter.WriteLine("\t\t\t\t<es>unspecified</es>");
                    }

                    if (!classModel.Description.Contains("eu"))
                    {
                        fileWriter.WriteLine("\t\t\t\t<eu>unspecified</eu>");
                    }
                    fileWriter.WriteLine("\t\t\t</descripcion>");
                    fileWriter.WriteLine("\t\t</xs:appinfo>");
                    fileWriter.WriteLine("\t</xs:annotation>");

                    fileWriter.WriteLine("\t<xs:complexContent>");
                    fileWriter.WriteLine("\t\t<xs:extension base=\"gml:AbstractFeatureType\">");
                    fileWriter.WriteLine("\t\t\t<xs:sequence>");

                    // Añadimos geometría
                    fileWriter.WriteLine("\t\t\t\t<xs:element name=\"the_geom\" minOccurs=\"0\" nillable=\"true\" type=\"gml:" + ParserGeometryType(classModel.GeometryType) + "\"/>");

                    // The class's own attributes come first and the common class attributes
                    // follow. Both use this class's Id, so a common domain attribute gets a
                    // separate type name for each class.
                    FillAttributes(classModel, classModel.Id, fileWriter);
                    FillAttributes(this.model.CommonClass, classModel.Id, fileWriter);

                    fileWriter.WriteLine("\t\t\t</xs:sequence>");
                    fileWriter.WriteLine("\t\t</xs:extension>");
                    fileWriter.WriteLine("\t</xs:complexContent>");
                    fileWriter.WriteLine("</xs:complexType>");
                }
            }
        }

        /// <summary>
        /// Writes one element per attribute of classGroup. idClass names the owning class, so
        /// domain types resolve to that class's names even when classGroup is the common class.
        /// </summary>
        private static void FillAttributes(ClassModel classGroup, String idClass, StreamWriter fileWriter)
        {
            // Añadimos los atributos

            for (int i = 0; i < classGroup.Attributes.Count; i++)
            {
                Attribute attribute = (Attribute)classGroup.Attributes[i];
                // A domain attribute points to the simple type that FillDomains writes. For
                // example, class "road" with attribute "surface" gives app:road_Type_surface.
                if (attribute.TypeAttribute == "domain")
                {
                    fileWriter.WriteLine("\t\t\t\t<xs:element name=\"" + attribute.Id + "\" nillable=\"" + attribute.Nillable + "\" type=\"app:" + idClass + "_Type_" + attribute.Id + "\">");
                }
                else
                {
                    // Other attributes go through ParserType with the xs: prefix. A non-empty Uom
                    // turns the type into gml:MeasureType instead.
                    fileWriter.WriteLine("\t\t\t\t<xs:element name=\"" + attribute.Id + "\" nillable=\"" + attribute.Nillable + "\" type=\"" + ParserType("xs:", attribute.TypeAttribute, attribute.Uom) + "\">");
                }
                fileWriter.WriteLine("\t\t\t\t\t<xs:annotation>");
                fileWriter.WriteLine("\t\t\t\t\t\t<xs:appinfo>");

                fileWriter.WriteLine("\t\t\t\t\t\t\t<name>");
                foreach (String keyText in attribute.Name.Keys)
                {
                    fileWriter.WriteLine("\t\t\t\t\t\t\t\t<" + keyText + "><![CDATA[" + attribute.Name[keyText] + "]]></" + keyText + ">");
                }

                if (!attribute.Name.Contains("es"))
                {
                    fileWriter.WriteLine("\t\t\t\t\t\t\t\t<es>unspecified</es>");
                }

                if (!attribute.Name.Contains("eu"))
                {
                    fileWriter.WriteLine("\t\t\t\t\t\t\t\t<eu>unspecified</eu>");
                }
                fileWriter.WriteLine("\t\t\t\t\t\t\t</name>");

                fileWriter.WriteLine("\t\t\t\t\t\t\t<descripcion>");
                foreach (String keyText in attribute.Description.Keys)
                {
                    fileWriter.WriteLine("\t\t\t\t\t\t\t\t<" + keyText + "><![CDATA[" + attribute.Description[keyText] + "]]></" + keyText + ">");
                }
                if (!attribute.Description.Contains("es"))
                {
                    fileWriter.WriteLine("\t\t\t\t\t\t\t\t<es>unspecified</es>");
                }
                if (!attribute.Description.Contains("eu"))
                {
                    fileWriter.WriteLine("\t\t\t\t\t\t\t\t<eu>unspecified</eu>");
                }
                fileWriter.WriteLine("\t\t\t\t\t\t\t</descripcion>");

                // Action and Uom must be non-null, since their Length is read; each is written
                // only when non-empty.
                if (attribute.Action.Length > 0)
                {
                    fileWriter.WriteLine("\t\t\t\t\t\t\t<action>" + attribute.Action + "</action>");
                }

                if (attribute.Uom.Length > 0)
                {
                    fileWriter.WriteLine("\t\t\t\t\t\t\t<uom><![CDATA[" + attribute.Uom + "]]></uom>");
                }

                fileWriter.WriteLine("\t\t\t\t\t\t</xs:appinfo>");
                fileWriter.WriteLine("\t\t\t\t\t</xs:annotation>");
                fileWriter.WriteLine("\t\t\t\t</xs:element>");
            }
        }

        /// <summary>
        /// For each class, walks its own attributes and then the common ones, the same order
        /// FillAttributes uses. It writes an enumeration simple type for every domain attribute
        /// that has a Domain value.
        /// </summary>
        private void FillDomains(StreamWriter fileWriter)
        {
            for (int i = 0; i < this.model.Groups.Count; i++)
            {
                Group group = (Group)this.model.Groups[i];
                for (int j = 0; j < group.Classes.Count; j++)
                {
                    ClassModel classModel = (ClassModel)group.Classes[j];
                    // Los atributos de la clase y los comunes que se le añaden
                    ArrayList attributes = new ArrayList(classModel.Attributes);
                    attributes.AddRange(this.model.CommonClass.Attributes);
                    for (int k = 0; k < attributes.Count; k++)
                    {
                        Attribute attributeAux = (Attribute)attributes[k];
                        // Domain attributes whose Value is null produce no simple type here.
                        if ((attributeAux.TypeAttribute == "domain") && (attributeAux.Value != null))
                        {
                            Domain domain = (Domain)attributeAux.Value;
                            String type = "string";
                            // The base type comes from the first domain value only. For example, a
                            // TypeDomain of esriFieldTypeInteger gives ParserType("", ..., "") =
                            // "integer", so the base is xs:integer; an empty domain stays
                            // xs:string.
                            if (domain.Values.Count > 0)
                            {
                                type = ((AttributeDomain)(domain.Values[0])).TypeDomain;
                            }

                            fileWriter.WriteLine("");
                            fileWriter.WriteLine("<!-- TIPO:  " + classModel.Id + "_Type_" + attributeAux.Id + "-->");
                            fileWriter.WriteLine("<xs:simpleType name=\"" + classModel.Id + "_Type_" + attributeAux.Id + "\">");
                            fileWriter.WriteLine("\t<xs:restriction base=\"xs:" + ParserType("", type, "") + "\">");
                            for (int n = 0; n < domain.Values.Count; n++)
                            {
                                AttributeDomain item = (AttributeDomain)domain.Values[n];
                                // A null value is written as "unspecified". Escape replaces XML
                                // special characters so the value fits in the attribute; for
                                // example, "A&B" becomes "A&amp;B".
                                String value = item.Value != null ? item.Value.ToString() : "unspecified";

                                fileWriter.WriteLine("\t\t<xs:enumeration value=\"" + SecurityElement.Escape(value) + "\">");
                                fileWriter.WriteLine("\t\t\t<xs:annotation>");
                                fileWriter.WriteLine("\t\t\t\t<xs:appinfo>");

                                fileWriter.WriteLine("\t\t\t\t\t<name>");
                                foreach (String keyText in item.Name.Keys)
                                {
                                    fileWriter.WriteLine("\t\t\t\t\t\t<" + keyText + "><![CDATA[" + item.Name[keyText] + "]]></" + keyText + ">");
                                }

                                if (!item.Name.Contains("es"))
                                {
                                    fileWriter.WriteLine("\t\t\t\t\t\t<es>unspecified</es>");
                                }
                                if (!item.Name.Contains("eu"))
                                {
                                    fileWriter.WriteLine("\t\t\t\t\t\t<eu>unspecified</eu>");
                                }
                                fileWriter.WriteLine("\t\t\t\t\t</name>");

                                fileWriter.WriteLine("\t\t\t\t\t<descripcion>");
                                foreach (String keyText in item.Description.Keys)
                                {
                                    fileWriter.WriteLine("\t\t\t\t\t\t<" + keyText + "><![CDATA[" + item.Description[keyText] + "]]></" + keyText + ">");
                                }

                                if (!item.Description.Contains("es"))
                                {
                                    fileWriter.WriteLine("\t\t\t\t\t\t<es>unspecified</es>");
                                }
                                if (!item.Description.Contains("eu"))
                                {
                                    fileWriter.WriteLine("\t\t\t\t\t\t<eu>unspecified</eu>");
                                }
                                fileWriter.WriteLine("\t\t\t\t\t</descripcion>");

                                fileWriter.WriteLine("\t\t\t\t</xs:appinfo>");
                                fileWriter.WriteLine("\t\t\t</xs:annotation>");
                                fileWriter.WriteLine("\t\t</xs:enumeration>");
                            }
                            fileWriter.WriteLine("\t</xs:restriction>");
                            fileWriter.WriteLine("</xs:simpleType>");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps a field type name to a schema type with the given prefix. A non-empty uom wins over
        /// the field type and ignores the prefix. Unknown or null types fall back to string; for
        /// example, ("xs:", "esriFieldTypeDouble", "") returns "xs:double".
        /// </summary>
        private static String ParserType(String prefix, String esriType, String uom)
        {
            if (!String.IsNullOrEmpty(uom))
            {
                return "gml:MeasureType";
            }

            String type = "string";
            switch (esriType)
            {
                case "esriFieldTypeString":
                    type = "string";
                    break;
                case "esriFieldTypeDouble":
                    type = "double";
                    break;
                case "esriFieldTypeInteger":
                    type = "integer";
                    break;
                default:
                    type = "string";
                    break;
            }

            return prefix + type;
        }

        /// <summary>
        /// Maps a geometry type name to a GML property type; polylines, and any unrecognized or
        /// null value, map to LineStringPropertyType.
        /// </summary>
        private static String ParserGeometryType(String geometryType)
        {
            String geometry = "LineStringPropertyType";
            switch (geometryType)
            {
                case "esriGeometryPolygon":
                    geometry = "PolygonPropertyType";
                    break;
                case "esriGeometryPolyline":
                    geometry = "LineStringPropertyType";
                    break;
                case "esriGeometryPoint":
                    geometry = "PointPropertyType";
                    break;
                default:
                    geometry = "LineStringPropertyType";
                    break;
            }
            return geometry;
        }
    }
}
