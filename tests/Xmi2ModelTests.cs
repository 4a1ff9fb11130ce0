/*
 * Checks how Xmi2Model turns the sample XMI into a ModelInventary: groups and their classes, names
 * and descriptions in es and eu, attribute types, units and nillability, domains with their
 * values, the common class and the metadata. Other tests feed it edited XMI text, such as a model
 * without a Clases package or one with a second empty Clases package, and a missing file. The last
 * test covers the comparison operators that order groups, classes, attributes and domains,
 * including comparisons with null.
 */
using System.IO;
using ValraRia.Negocio;
using Xunit;
using Attribute = ValraRia.Negocio.Attribute;

namespace ValraRia.Tests
{
    public class Xmi2ModelTests
    {
        [Fact]
        public void LeeElModeloDelXmi()
        {
            Datos datos = new Datos();
            ModelInventary model = datos.LeerModelo("modelo.xmi");

            Assert.Equal("1.0", model.Version);
            Assert.Equal("VR", model.Clave);
            // The list is not sorted by Order: hidrografia, with Order "2", comes first even
            // though transporte sorts before it.
            Assert.Equal(new[] { "hidrografia", "transporte" }, new[] { ((Group)model.Groups[0]).Id, ((Group)model.Groups[1]).Id });
            Group hidrografia = (Group)model.Groups[0];
            Assert.Equal("Hidrografía", hidrografia.Name["es"]);
            Assert.Equal("Barnealdeko urak", hidrografia.Description["eu"]);
            Assert.Equal("2", hidrografia.Order);
            Assert.Equal(3, hidrografia.Classes.Count);

            // Classes also keep their file order here; rio is first although lago sorts before it
            // by Spanish name.
            ClassModel rio = (ClassModel)hidrografia.Classes[0];
            Assert.Equal("rio", rio.Id);
            Assert.Equal("Ibaia", rio.Name["eu"]);
            Assert.Equal("Curso de agua", rio.Description["es"]);
            // Rio's subtype is the id of one of its own attributes, tipo_rio.
            Assert.Equal("tipo_rio", rio.Subtype);
            Assert.Equal("esriGeometryPolyline", rio.GeometryType);

            Attribute tipoRio = rio.GetAttributeById("tipo_rio");
            // A domain-typed attribute reports TypeAttribute "domain" and carries its Domain
            // object as Value.
            Assert.Equal("domain", tipoRio.TypeAttribute);
            Assert.Equal("Ibai mota", tipoRio.Name["eu"]);
            Assert.Equal("Régimen del río", tipoRio.Description["es"]);
            Domain dominio = (Domain)tipoRio.Value;
            Assert.Equal("d_tipo_rio", dominio.Id);
            Assert.Equal("Tipos de río", dominio.Description["es"]);
            Assert.Equal(2, dominio.Values.Count);
            // Each AttributeDomain keeps its code ("1"), localized name and description, and the
            // field type of the domain values.
            AttributeDomain permanente = (AttributeDomain)dominio.Values[0];
            Assert.Equal("permanente", permanente.Id);
            Assert.Equal("1", permanente.Value);
            Assert.Equal("iraunkorra", permanente.Name["eu"]);
            Assert.Equal("Río permanente", permanente.Description["es"]);
            Assert.Equal("esriFieldTypeInteger", permanente.TypeDomain);

            Attribute caudal = rio.GetAttributeById("caudal");
            Assert.Equal("esriFieldTypeDouble", caudal.TypeAttribute);
            Assert.Equal("m3/s", caudal.Uom);
            // Nillable is kept as the text "true" or "false", not as a bool.
            Assert.Equal("true", caudal.Nillable);

            ClassModel carretera = (ClassModel)((Group)model.Groups[1]).Classes[0];
            Attribute nombre = carretera.GetAttributeById("nombre");
            Assert.Equal("esriFieldTypeString", nombre.TypeAttribute);
            Assert.Equal("obligatorio", nombre.Action);
            Assert.Equal("false", nombre.Nillable);

            // La clase común con los atributos de Feature salvo Shape, y los metadatos
            Assert.Equal(new[] { "identificador", "fecha_alta" }, Ids(model.CommonClass));
            // In the common class, identificador is not nillable.
            Assert.Equal("false", model.CommonClass.GetAttributeById("identificador").Nillable);
            Assert.Equal(new[] { "expediente" }, Ids(model.Metadata));

            // El uml.dtd que hace falta para leer se borra después
            Assert.False(File.Exists(datos.Ruta("uml.dtd")));
        }

        [Fact]
        public void DescartaElSubtipoQueNoEsUnAtributo()
        {
            ModelInventary model = new Datos().LeerModelo("modelo.xmi");
            // Embalse is the third class in hidrografia; its declared subtype names none of its
            // attributes, so Subtype is left as an empty string.
            ClassModel embalse = (ClassModel)((Group)model.Groups[0]).Classes[2];

            Assert.Equal("embalse", embalse.Id);
            Assert.Equal("", embalse.Subtype);
        }

        [Fact]
        public void FallaSiNoExisteElXmi()
        {
            // A missing XMI surfaces from LeerModelo as an exception derived from IOException,
            // such as a file-not-found error, which ThrowsAny accepts.
            Assert.ThrowsAny<IOException>(() => new Datos().LeerModelo("no_existe.xmi"));
        }

        [Fact]
        public void SinElPaqueteClasesElModeloQuedaVacio()
        {
            Datos datos = new Datos();
            // A minimal XMI holding only an empty model: the result has no groups, an empty
            // version and a common class with no attributes.
            File.WriteAllText(datos.Ruta("vacio.xmi"), "<XMI><XMI.content><Model_Management.Model/></XMI.content></XMI>");
            ModelInventary model = datos.LeerModelo("vacio.xmi");

            Assert.Empty(model.Groups);
            Assert.Equal("", model.Version);
            Assert.Empty(model.CommonClass.Attributes);
        }

        [Fact]
        public void BuscaLaClaseComunYLosMetadatosEnTodosLosPaquetesClases()
        {
            Datos datos = new Datos();
            // Inserts a second, empty package also named Clases before package P5. The group count
            // stays 2 and the common class and metadata are still found, so every Clases package
            // is searched, not just the first.
            string segundo = "<Model_Management.Package xmi.id=\"P9\"><Foundation.Core.ModelElement.name>Clases</Foundation.Core.ModelElement.name></Model_Management.Package>";
            File.WriteAllText(datos.Ruta("dos.xmi"), File.ReadAllText(datos.Ruta("modelo.xmi")).Replace("<Model_Management.Package xmi.id=\"P5\">", segundo + "<Model_Management.Package xmi.id=\"P5\">"));
            ModelInventary model = datos.LeerModelo("dos.xmi");

            Assert.Equal(2, model.Groups.Count);
            Assert.Equal(new[] { "identificador", "fecha_alta" }, Ids(model.CommonClass));
            Assert.Equal(new[] { "expediente" }, Ids(model.Metadata));
        }

        [Fact]
        public void ComparaLosElementosDelModelo()
        {
            ModelInventary model = new Datos().LeerModelo("modelo.xmi");
            // The null-typed locals make == and != go through the overloaded operators with a null
            // operand.
            Group hidrografia = (Group)model.Groups[0], transporte = (Group)model.Groups[1], ningunGrupo = null;
            ClassModel rio = (ClassModel)hidrografia.Classes[0], lago = (ClassModel)hidrografia.Classes[1], ningunaClase = null;
            Attribute tipoRio = rio.GetAttributeById("tipo_rio"), caudal = rio.GetAttributeById("caudal"), ningunAtributo = null;
            Domain dominio = (Domain)tipoRio.Value, otro = new Domain(), ningunDominio = null;
            otro.Id = "d_zona";
            AttributeDomain permanente = (AttributeDomain)dominio.Values[0], ningunValor = null;

            // Con null, sin excepciones
            Assert.True(hidrografia != ningunGrupo && rio != ningunaClase && tipoRio != ningunAtributo && dominio != ningunDominio && permanente != ningunValor);
            Assert.False(hidrografia == ningunGrupo || rio == ningunaClase || tipoRio == ningunAtributo || dominio == ningunDominio || permanente == ningunValor);
            // Grupos por orden, clases por nombre en castellano, atributos y dominios por identificador
            Assert.True(transporte < hidrografia && transporte <= hidrografia && hidrografia >= transporte && hidrografia > transporte);
            Assert.True(lago < rio && lago <= rio && rio >= lago && rio > lago);
            Assert.True(caudal < tipoRio && caudal <= tipoRio && tipoRio >= caudal && tipoRio > caudal);
            Assert.True(dominio < otro && dominio <= otro && otro >= dominio && otro > dominio);
            // The reversed comparisons must all be false, so the operators agree in both
            // directions.
            Assert.False(hidrografia < transporte || rio <= lago || tipoRio < caudal || otro <= dominio);
        }

        private static string[] Ids(ClassModel clase)
        {
            // Collects attribute ids in list order, so Equal checks order as well as content.
            string[] ids = new string[clase.Attributes.Count];
            for (int n = 0; n < ids.Length; n++) ids[n] = ((Attribute)clase.Attributes[n]).Id;
            return ids;
        }
    }
}
