/*
 * Reads an XMI export into a ModelInventary. The Model property parses the file at xmiPath the
 * first time it is read, and keeps the result until SetXmiPath clears it. Parsing finds the
 * package named 'Clases' with a fixed XPath and copies its 'version' and 'clave' tagged values. It
 * turns each package two levels below that package into a Group, and builds the common class and
 * the metadata class from classes named 'g_elemento_comun' and 'g_metadatos'. SetProgressBar must
 * be called before Model is read, because the getter advances the bar at each stage. When no
 * uml.dtd sits beside the file, an empty one is created for the read and removed afterwards.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using ValraRia.DAO;
using ValraRia.Negocio;
using System.Windows.Forms;
using System.Globalization;
using Attribute = ValraRia.Negocio.Attribute;

namespace ValraRia.Logica
{
    /// <summary>
    ///  Leer un archivo XMI de Visio para convertirlo en un 
    ///  dominio del modelo.
    /// </summary>
    public class Xmi2Model
    {
        private String xmiPath;                 // Ruta del archivo XMI
        /// <summary>
        /// Passed on to each Group and ClassModel built in Model, so their reads log to the same
        /// place; it may be null, and the Model getter then skips logging.
        /// </summary>
        private Logger log;
        private XmlDocument xDoc;               // Documento XML XMI
        private XPathNavigator nav;             // Navegador de nodos
        /// <summary>
        /// Built from a reader with DTD parsing enabled and no resolver; nav is created from it and
        /// runs every XPath query in Model.
        /// </summary>
        private XPathDocument docNav;
        private ModelInventary model;            // Inventario del modelo leido
        /// <summary>
        /// Tells the finally block in Model whether uml.dtd was created by this read and so must be
        /// deleted.
        /// </summary>
        private Boolean hasDtd;                // Verificar si existia el archivo uml.dtd
        /// <summary>
        /// Advanced by the Model getter, which dereferences it without a check, so it must be set
        /// through SetProgressBar first.
        /// </summary>
        private ProgressBar progress;

        /// <summary>
        ///  Crear el lector para el archivo XMI indicado
        /// </summary>
        public Xmi2Model(String xmiPath)
        {
            // Only stores the path, since parsing waits for the Model getter; any exception from
            // the Dummy call is rethrown as InvalidCastException with the original as its inner
            // exception.
            try
            {
                this.xmiPath = xmiPath;
                Dummy dummy = new Dummy();
                dummy.Execute("");
            }
            catch (Exception exp)
            {
                if (this.log != null)
                {
                    this.log.WriteLog(exp);
                }
                throw new System.InvalidCastException(exp.Message, exp);
            }
        }

        /// <summary>
        ///  Registro de eventos
        /// </summary>
        public Logger Log
        {
            // Set this before reading Model so that the groups and classes created there get the
            // same logger.
            get { return log; }
            set { log = value; }
        }


        /// <summary>
        ///  Initialize the Progress Bar
        /// </summary>
        public void SetProgressBar(ProgressBar progress)
        {
            try
            {
                this.progress = progress;
                // Only the minimum is fixed here; Model sets Value and Maximum itself on each
                // parse.
                this.progress.Minimum = 0;
            }
            catch (Exception exp)
            {
                this.log.WriteLog(exp);
                throw new System.InvalidCastException(exp.Message, exp);
            }
        }

        /// <summary>
        /// 
        ///		Descripción:
        ///         Seleccionar el Nombre del archivo
        ///  </summary>
        public void SetXmiPath(string xmiPath)
        {
            try
            {
                this.xmiPath = xmiPath;
                // Clearing the cached model makes the next Model read parse the new file instead
                // of returning the earlier result.
                this.model = null;
            }
            catch (Exception exp)
            {
                this.log.WriteLog(exp);
                throw new System.InvalidCastException(exp.Message, exp);
            }
        }


        /// <summary>
        ///  Modelo Concetual - Leido desde XMI
        /// </summary>
        public ModelInventary Model
        {
            get
            {
                // Parses only when nothing is cached; after a parse that ends in
                // NullReferenceException the model is null again, so the next read retries.
                if (this.model == null)
                {
                    // Declared outside the try so the finally block can see it; it stays null if
                    // the failure comes before the directory is known, and then nothing is
                    // deleted.
                    String dirFile = null;
                    try
                    {
                        this.progress.Value = 0;
                        // Starts at 3 and grows by the package count of each container; Value
                        // rises once after the DTD check, once per container after its tagged
                        // values and once per group added.
                        this.progress.Maximum = 3;
                        model = new ModelInventary();
                        FileInfo fileInfo = new System.IO.FileInfo(xmiPath);
                        dirFile = fileInfo.DirectoryName;
                        hasDtd = true;
                        // If uml.dtd is missing from the XMI file's directory, an empty one is
                        // created so the file exists during the read, and hasDtd false marks it
                        // for deletion.
                        if (!File.Exists(dirFile + "/uml.dtd"))
                        {
                            hasDtd = false;
                            FileStream dtdFileStream = File.Create(dirFile + "/uml.dtd");
                            dtdFileStream.Close();
                        }
                        this.progress.Value = this.progress.Value + 1;
                        xDoc = new XmlDocument();
                        xDoc.XmlResolver = null;
                        xDoc.Load(this.xmiPath);
                        XmlReaderSettings readerSettings = new XmlReaderSettings();
                        // Parse accepts the DOCTYPE declaration, and with a null resolver the
                        // external DTD is not opened.
                        readerSettings.DtdProcessing = DtdProcessing.Parse;
                        readerSettings.XmlResolver = null;
                        using (XmlReader reader = XmlReader.Create(this.xmiPath, readerSettings))
                        {
                            // The using block closes the reader once XPathDocument has read the
                            // whole file into memory, and the navigator then works on that copy.
                            docNav = new XPathDocument(reader);
                        }
                        nav = docNav.CreateNavigator();

                        //Buscar los paquetes
                        String xpathContainer =
                            "/XMI/XMI.content/Model_Management.Model/"
                            + "Foundation.Core.Namespace.ownedElement/Model_Management.Package/"
                            + "Foundation.Core.Namespace.ownedElement/Model_Management.Package/"
                            + "Foundation.Core.Namespace.ownedElement/Model_Management.Package"
                            + "[Foundation.Core.ModelElement.name='Clases']";
                        // Matches packages named 'Clases' exactly three Package levels under the
                        // model; every match is processed, so a later match overwrites Version and
                        // Clave when it has those tags.
                        XPathNodeIterator nodeContainer = this.nav.Select(xpathContainer);

                        while (nodeContainer.MoveNext())
                        {
                            //Buscar la version
                            String xpathVersion =
                                "Foundation.Core.ModelElement.taggedValue/"
                                + "Foundation.Extension_Mechanisms.TaggedValue"
                                + "[Foundation.Extension_Mechanisms.TaggedValue.tag='version']";
                            XPathNodeIterator niVersion = nodeContainer.Current.Select(xpathVersion);
                            // Only the first 'version' tagged value and its first value child are
                            // read; if either is missing, Version is left unset.
                            if (niVersion.MoveNext())
                            {
                                XPathNodeIterator nVersion =
                                    niVersion.Current.SelectChildren(
                                    "Foundation.Extension_Mechanisms.TaggedValue.value","");
                                if (nVersion.MoveNext())
                                {
                                    this.model.Version = nVersion.Current.Value;
                                }
                            }

                            String xpathClave =
                                "Foundation.Core.ModelElement.taggedValue/"
                                + "Foundation.Extension_Mechanisms.TaggedValue"
                                + "[Foundation.Extension_Mechanisms.TaggedValue.tag='clave']";
                            // Same lookup as for version, using the 'clave' tag and feeding
                            // model.Clave.
                            XPathNodeIterator niClave = nodeContainer.Current.Select(xpathClave);
                            if (niClave.MoveNext())
                            {
                                //Buscar el identificador
                                XPathNodeIterator niClaveValue =
                                    niClave.Current.SelectChildren(
                                    "Foundation.Extension_Mechanisms.TaggedValue.value", "");
                                if (niClaveValue.MoveNext())
                                {
                                    this.model.Clave = niClaveValue.Current.Value;
                                }
                            }

                            this.progress.Value = this.progress.Value + 1;

                            //Buscar los paquetes
                            String xpathPackage =
                                "Foundation.Core.Namespace.ownedElement/Model_Management.Package/"
                                + "Foundation.Core.Namespace.ownedElement/Model_Management.Package";
                            // Selects packages two Package levels below the container, not its
                            // direct children; Count is taken before iterating to widen the
                            // progress range by one step per package.
                            XPathNodeIterator nodePackage = nodeContainer.Current.Select(xpathPackage);
                            this.progress.Maximum = this.progress.Maximum + nodePackage.Count;
                            while (nodePackage.MoveNext())
                            {
                                Group group = new Group();
                                group.Log = log;
                                try
                                {
                                    // A NullReferenceException from FillContent drops only this
                                    // package: no group is added, progress is not advanced for it,
                                    // and the loop goes on with the next package.
                                    group.FillContent(nodePackage.Current);
                                    this.model.Groups.Add(group);
                                    this.progress.Value = this.progress.Value + 1;
                                    this.progress.Refresh();
                                }
                                catch (NullReferenceException exp)
                                {
                                    if (this.log != null)
                                    {
                                        this.log.WriteLog(exp.Message);
                                    }
                                }
                            }

                            // Reset after each container's packages are done, so the bar restarts
                            // for the next container.
                            this.progress.Value = 0;
                        }


                        //Buscar la clase comun
                        String xpathClaseComun =
                            "Foundation.Core.Namespace.ownedElement/Model_Management.Package/"
                            + "Foundation.Core.Namespace.ownedElement/Foundation.Core.Class"
                            + "[Foundation.Core.ModelElement.name='g_elemento_comun']";
                        // Searched under every 'Clases' container path, but only the first match
                        // becomes the common class.
                        XPathNodeIterator nodeClaseComun = 
                            this.nav.Select(xpathContainer + "/" + xpathClaseComun);
                        if (nodeClaseComun.MoveNext())
                        {
                            ClassModel commonClass = new ClassModel();
                            commonClass.Log = log;
                            commonClass.FillContent(nodeClaseComun.Current);

                            // adicionar los atributos de Feature
                            String xpathFeature =
                                "/XMI/XMI.content/Model_Management.Model/"
                                + "Foundation.Core.Namespace.ownedElement/Model_Management.Package/"
                                + "Foundation.Core.Namespace.ownedElement/Model_Management.Package/"
                                + "Foundation.Core.Namespace.ownedElement/Foundation.Core.Class"
                                + "[Foundation.Core.ModelElement.name='Feature']";
                            // Feature is found by its own absolute path, as a class two Package
                            // levels below the model rather than inside 'Clases'.
                            XPathNodeIterator nodeFeature = nav.Select(xpathFeature);
                            if (nodeFeature.MoveNext())
                            {
                                ClassModel classFeature = new ClassModel();
                                classFeature.Log = log;
                                classFeature.FillContent(nodeFeature.Current);

                                // adicionar todos los atributos de Feature a g_elemento_comun
                                // excepto el atributo Shape. El atributo Shape se obtiene 
                                // en la clase Shape
                                for (int index = 0;
                                    index < classFeature.Attributes.Count; index++)
                                {
                                    Attribute attriFeature =
                                        (Attribute)classFeature.Attributes[index];
                                    // Ids are lower-cased with the current culture, so 'Shape' and
                                    // 'SHAPE' are both skipped; for example, Feature ids Name,
                                    // Shape and Area add only Name and Area.
                                    if (attriFeature.Id.ToLower(CultureInfo.CurrentCulture) != "shape")
                                    {
                                        commonClass.AddAttribute(attriFeature);
                                    }
                                }
                            }

                            // CommonClass is set only when g_elemento_comun exists; if Feature is
                            // missing, the common class just lacks the extra attributes.
                            this.model.CommonClass = commonClass;
                        }


                        //Buscar la clase de metadatos
                        String xpathClaseMetadato =
                            "Foundation.Core.Namespace.ownedElement/Model_Management.Package/"
                            + "Foundation.Core.Namespace.ownedElement/Foundation.Core.Class"
                            + "[Foundation.Core.ModelElement.name='g_metadatos']";
                        XPathNodeIterator nodeClaseMetadato =
                            this.nav.Select(xpathContainer + "/" + xpathClaseMetadato);
                        // Metadata stays unset when no g_metadatos class is found.
                        if (nodeClaseMetadato.MoveNext())
                        {
                            ClassModel commonClassMetadatos = new ClassModel();
                            commonClassMetadatos.Log = log;
                            commonClassMetadatos.FillContent(nodeClaseMetadato.Current);
                            this.model.Metadata = commonClassMetadatos;
                        }
                    }
                    catch (NullReferenceException exp)
                    {
                        // Only NullReferenceException is handled here, for example when no
                        // progress bar was set; other exceptions reach the caller after the
                        // finally block runs.
                        model = null;
                        if (this.log != null)
                        {
                            this.log.WriteLog(exp.Message);
                        }
                    }
                    finally
                    {
                        // El uml.dtd creado para la lectura se borra también si ésta falla
                        if (!hasDtd && dirFile != null)
                        {
                            try
                            {
                                // Delete failures are logged and swallowed so they do not replace
                                // the parse result or the exception already in flight.
                                File.Delete(dirFile + "/uml.dtd");
                            }
                            catch (IOException exp)
                            {
                                if (this.log != null)
                                {
                                    this.log.WriteLog(exp.Message);
                                }
                            }
                            catch (NullReferenceException exp)
                            {
                                if (this.log != null)
                                {
                                    this.log.WriteLog(exp.Message);
                                }
                            }
                        }
                    }
                }
                // Returns the cached model, or null after a handled NullReferenceException.
                return model;
            }
        }
    }
}
