/*
 * Exports the sample model to a GML application schema with Model2Xsd, as the main window does,
 * then queries the loaded XSD through XPath, binding the xs prefix to the XML Schema namespace.
 * Exportar reads the model, takes its header from HeadXsd.txt beside the binaries, attaches the
 * log and a progress bar, and requires a successful export before loading the file. One test edits
 * the XMI text to add a domain attribute to the common class. Another shows that reading and both
 * exports fail without a progress bar.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using ValraRia.Logica;
using ValraRia.Negocio;
using Xunit;

namespace ValraRia.Tests
{
    public class Model2XsdTests
    {
        [Fact]
        public void EscribeElEsquemaGml()
        {
            XmlDocument xsd = Exportar(new Datos(), "modelo");
            XmlNamespaceManager ns = new XmlNamespaceManager(xsd.NameTable);
            ns.AddNamespace("xs", "http://www.w3.org/2001/XMLSchema");
            // Returns the Value of the first match; if nothing matches, SelectSingleNode gives
            // null and the lambda throws, failing the test.
            Func<string, string> valor = xpath => xsd.SelectSingleNode(xpath, ns).Value;

            Assert.Equal("urn:ValraRia:app", xsd.DocumentElement.GetAttribute("targetNamespace"));
            Assert.NotNull(xsd.SelectSingleNode("/xs:schema/xs:import[@namespace='http://www.opengis.net/gml']", ns));
            Assert.Equal("1.0", valor("//xs:element[@name='metadata']//version/text()"));
            Assert.Equal("expediente", valor("//xs:element[@name='metadata']//xs:element/@name"));
            Assert.Equal("tipo_rio", valor("//hidrografia/clases/rio/@subtipo"));
            // Four global elements that substitute for gml:_Feature, matching the four classes
            // queried below.
            Assert.Equal(4, xsd.SelectNodes("/xs:schema/xs:element[@substitutionGroup='gml:_Feature']", ns).Count);

            // Template filled with a class id and a property name; it selects the property's type
            // inside the complexType named {class}_Type. Rio, read as a polyline, maps to
            // gml:LineStringPropertyType.
            string clase = "/xs:schema/xs:complexType[@name='{0}_Type']//xs:element[@name='{1}']/@type";
            Assert.Equal("gml:LineStringPropertyType", valor(string.Format(clase, "rio", "the_geom")));
            Assert.Equal("gml:PolygonPropertyType", valor(string.Format(clase, "lago", "the_geom")));
            Assert.Equal("gml:PointPropertyType", valor(string.Format(clase, "embalse", "the_geom")));
            Assert.Equal("xs:string", valor(string.Format(clase, "carretera", "nombre")));
            Assert.Equal("xs:double", valor(string.Format(clase, "lago", "superficie")));
            Assert.Equal("xs:integer", valor(string.Format(clase, "carretera", "carriles")));
            // An attribute with a unit becomes gml:MeasureType, and its unit m3/s appears as uom
            // under the element.
            Assert.Equal("gml:MeasureType", valor(string.Format(clase, "rio", "caudal")));
            Assert.Equal("m3/s", valor("//xs:element[@name='caudal']//uom/text()"));
            Assert.Equal("obligatorio", valor("//xs:element[@name='nombre']//action/text()"));
            // Reuses the template with @type swapped for @nillable: carretera.nombre, read with
            // Nillable "false", must be written as not nillable.
            Assert.Equal("false", valor(string.Format(clase, "carretera", "nombre").Replace("@type", "@nillable")));
            // Los atributos comunes en cada clase
            Assert.Equal("xs:string", valor(string.Format(clase, "lago", "fecha_alta")));
            // A domain attribute gets its own simple type named app:{class}_Type_{attribute}.
            Assert.Equal("app:rio_Type_tipo_rio", valor(string.Format(clase, "rio", "tipo_rio")));

            // The domain type restricts xs:integer, matching the values' esriFieldTypeInteger,
            // with one enumeration per value in model order; each enumeration holds the localized
            // name and description.
            XmlNode dominio = xsd.SelectSingleNode("/xs:schema/xs:simpleType[@name='rio_Type_tipo_rio']/xs:restriction", ns);
            Assert.Equal("xs:integer", dominio.Attributes["base"].Value);
            XmlNodeList valores = dominio.SelectNodes("xs:enumeration", ns);
            Assert.Equal(2, valores.Count);
            Assert.Equal("1", valores[0].Attributes["value"].Value);
            Assert.Equal("iraunkorra", valores[0].SelectSingleNode(".//name/eu").InnerText);
            Assert.Equal("Río estacional", valores[1].SelectSingleNode(".//descripcion/es").InnerText);
        }

        [Fact]
        public void EscribeLosTiposDeDominioDeLaClaseComunEnCadaClase()
        {
            Datos datos = new Datos();
            // The replacement puts a new attribute estado, typed by the element with xmi.id D1,
            // just before identificador in the common class; the test expects D1 to be a two-value
            // domain.
            string estado = "<Foundation.Core.ModelElement.name>estado</Foundation.Core.ModelElement.name><Foundation.Core.StructuralFeature.type><Foundation.Core.Class xmi.idref=\"D1\" /></Foundation.Core.StructuralFeature.type></Foundation.Core.Attribute><Foundation.Core.Attribute>";
            string identificador = "<Foundation.Core.ModelElement.name>identificador</Foundation.Core.ModelElement.name>";
            File.WriteAllText(datos.Ruta("comun.xmi"), File.ReadAllText(datos.Ruta("modelo.xmi")).Replace(identificador, estado + identificador));
            XmlDocument xsd = Exportar(datos, "comun");
            XmlNamespaceManager ns = new XmlNamespaceManager(xsd.NameTable);
            ns.AddNamespace("xs", "http://www.w3.org/2001/XMLSchema");
            // The common attribute is repeated in each class, so lago gets its own
            // lago_Type_estado type.
            Assert.Equal("app:lago_Type_estado", xsd.SelectSingleNode("//xs:complexType[@name='lago_Type']//xs:element[@name='estado']/@type", ns).Value);
            Assert.Equal(2, xsd.SelectNodes("/xs:schema/xs:simpleType[@name='lago_Type_estado']/xs:restriction/xs:enumeration", ns).Count);
        }

        [Fact]
        public void SinBarraDeProgresoNoHayModeloNiExportacion()
        {
            Datos datos = new Datos();
            Xmi2Model xmi2Model = new Xmi2Model("");
            xmi2Model.SetXmiPath(datos.Ruta("modelo.xmi"));
            xmi2Model.Log = datos.Log;
            // An Xmi2Model given no progress bar yields a null Model.
            Assert.Null(xmi2Model.Model);

            // LeerModelo sets a progress bar, so this model is read. Model2Xsd and the Model2Doc
            // from CrearDoc get none, both ExportModel calls return false, and the shared log's
            // Error flag ends up set.
            Model2Xsd model2Xsd = new Model2Xsd(datos.LeerModelo("modelo.xmi"), datos.Ruta("modelo.xsd"));
            model2Xsd.Log = datos.Log;
            Assert.False(model2Xsd.ExportModel());

            Assert.False(datos.CrearDoc("es", "").ExportModel());
            Assert.True(datos.Log.Error);
        }

        /// <summary>
        /// Exporta el esquema del modelo como la ventana principal y lo devuelve leído
        /// </summary>
        private static XmlDocument Exportar(Datos datos, string nombre)
        {
            // Reads the named XMI from this test's copy of the data.
            ModelInventary model = datos.LeerModelo(nombre + ".xmi");
            // La cabecera, como en la ventana principal, del fichero de configuración del programa
            model.HeadXsd = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "HeadXsd.txt"));
            Model2Xsd model2Xsd = new Model2Xsd(model, datos.Ruta(nombre + ".xsd"));
            model2Xsd.Log = datos.Log;
            model2Xsd.SetProgressBar(new ProgressBar());

            // The export must report success before the file is loaded.
            Assert.True(model2Xsd.ExportModel());
            XmlDocument xsd = new XmlDocument();
            xsd.Load(datos.Ruta(nombre + ".xsd"));
            return xsd;
        }
    }
}
