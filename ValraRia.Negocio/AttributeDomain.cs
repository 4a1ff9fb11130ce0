using System;
using System.Xml.XPath;
using System.Collections;
using System.Globalization;

namespace ValraRia.Negocio
{
    /// <summary>
    /// This class represents one domain. Its name, its description, the man element, the type.
    /// Acts as a container for the class elements. 
    /// Receives the XPathNavigator pointing to the tree node that describes itself
    /// </summary>
    public class AttributeDomain : IModel, IComparable
    {
        #region Atributos
        /// <summary>
        /// Contains the domain Id, defined as EA clase Element's name
        /// </summary>
        private string id="";

        /// <summary>
        /// Contains the domain list. For each language, a name.
        /// </summary>
        private Hashtable name = new Hashtable();


        /// <summary>
        /// Contains the domain description list. For each language, a description.
        /// </summary>
        private Hashtable description = new Hashtable();

      
        /// <summary>
        /// Contains the type. Value is simple by default
        /// </summary>
        private string typeDomain = "simple";


        /// <summary>
        /// Contains the value
        /// </summary>
        private object value;


        /// <summary>
        /// To make logs
        /// </summary>
        private Logger log;
        #endregion Atributos

        public AttributeDomain()
            : base()
        {

        }

        #region Propiedades
        /// <summary>
        /// Gets or sets Id
        /// </summary>
        public string Id
        {
            get
            {
                return id;
            }

            set
            {
                id = value;
            }
        }

        /// <summary>
        /// Gets the Name
        /// </summary>
        public Hashtable Name
        {
            get
            {
                return name;
            }


        }

        /// <summary>
        /// Gets or sets the Type
        /// </summary>
        public string TypeDomain
        {
            get
            {
                return typeDomain;
            }

            set
            {
                typeDomain = value;
            }
        }

        /// <summary>
        /// Gets the Description
        /// </summary>
        public Hashtable Description
        {
            get
            {
                return description;
            }
            
        }

        /// <summary>
        /// Gets or sets the value
        /// </summary>
        public object Value
        {
            get
            {
                return value;
            }

            set
            {
                this.value = value;
            }
        }

        /// <summary>
        /// Gets or sets the log object
        /// </summary>
        public Logger Log
        {
            get
            {
                return log;
            }

            set
            {
                log = value;
            }
        }
        #endregion Propiedades

        #region Méthods

        /// <summary>
        /// Reads the Id, the per-language names and descriptions, and then the type and initial
        /// value. Any exception is logged when Log is set and rethrown as InvalidCastException.
        /// </summary>
        public void FillContent(XPathNavigator node)
        {
            try
            {
                //Looking for its name
                XPathNodeIterator nodes = node.SelectChildren("Foundation.Core.ModelElement.name", "");
                while (nodes.MoveNext())
                {
                    this.id = nodes.Current.Value;
                    // The element name seeds the "es" entry. A later "valor_dominio_es" tag
                    // overwrites it, because the indexer replaces rather than throws. When several
                    // name children exist, the last one wins.
                    this.name["es"] = this.id;
                }



                //Checking the TaggedValues for translations and description
                XPathNodeIterator tags = node.SelectChildren("Foundation.Core.ModelElement.taggedValue", "");
                XPathNodeIterator tagNodes;
                XPathNodeIterator valueNodes;
                XPathNavigator tagValue;

                while (tags.MoveNext())
                {
                    tagValue = tags.Current;

                    //Name and Value of the property
                    tagNodes = tagValue.Select("Foundation.Extension_Mechanisms.TaggedValue/Foundation.Extension_Mechanisms.TaggedValue.tag");
                    valueNodes = tagValue.Select("Foundation.Extension_Mechanisms.TaggedValue/Foundation.Extension_Mechanisms.TaggedValue.value");

                    // Only the first tag and the first value of each tagged value are read.
                    if (tagNodes.Count > 0)
                    {
                        tagNodes.MoveNext();
                        valueNodes.MoveNext();

                        string propertyName = tagNodes.Current.Value;
                        string propertyValue = valueNodes.Current.Value;

                        if (propertyName.StartsWith("valor_dominio_", StringComparison.CurrentCulture))
                        {
                            string lang = propertyName.Replace("valor_dominio_", "");
                            // "valor_dominio_EU" stores its value under the key "eu". An empty
                            // suffix is ignored. For a repeated language the last value wins, with
                            // no exception.
                            if (lang.Length != 0)
                            {
                                this.name[lang.ToLower(CultureInfo.CurrentCulture)] = propertyValue;
                            }
                        }
                        else
                            if (propertyName.StartsWith("descripcion_dominio_", StringComparison.CurrentCulture))
                            {
                                string lang = propertyName.Replace("descripcion_dominio_", "");
                                if (lang.Length != 0)
                                {
                                    // Same key rule as names: the suffix is lowercased and the
                                    // last value for a language wins.
                                    this.description[lang.ToLower(CultureInfo.CurrentCulture)] = propertyValue;
                                }
                            }
                    }
                }

                //Force to add to the hashtable dominion_name
                if (! this.name.ContainsKey("eu"))
                {
                    // This must run after the tagged-value loop so that a translated "eu" name is
                    // not shadowed. Without a translation, "eu" repeats Id, which is "" when the
                    // node has no name child.
                    this.name.Add("eu", id);
                }

                //Look for the attribute type
                //Type in XMI tree are
                //Attrib type action -> Foundation.Core.StructuralFeature.type/Foundation.Core.DataType
                //Enum class action -> Foundation.Core.StructuralFeature.type/Foundation.Core.Enumeration
                //Enum, DataType, int, string class action -> Foundation.Core.StructuralFeature.type/Foundation.Core.Class

                XPathNodeIterator typeIterator = node.Select("Foundation.Core.StructuralFeature.type/Foundation.Core.DataType");
                string domainId = "";
                // There are three outcomes. A DataType with an idref is resolved below. A DataType
                // without one leaves domainId empty and TypeDomain "simple". No DataType at all
                // gives "string" with the initial value.
                if (typeIterator.MoveNext())
                {
                    try
                    {
                         domainId = typeIterator.Current.GetAttribute("xmi.idref", "");
                    }
                    catch (NullReferenceException ex)
                    {
                        this.typeDomain = "unspecified";
                        this.value = null;
                        if (this.log != null)
                        {
                            this.log.WriteLog(ex.Message);
                        }
                    }

                }
                else
                {
                    //if it is not a DataType, means that it is a simple type
                    this.typeDomain = "string";

                    //Load the value
                    try
                    {
                        // Value stays null when no initial value body exists.
                        XPathNodeIterator valGetter = node.Select("Foundation.Core.Attribute.initialValue/Foundation.Data_Types.Expression/Foundation.Data_Types.Expression.body");
                        if (valGetter.MoveNext())
                        {
                            this.value = valGetter.Current.Value;
                        }
                    }
                    catch (NullReferenceException ex)
                    {
                        // On failure this branch sets Value to the text "unspecified" instead of
                        // null, and keeps TypeDomain as "string".
                        this.typeDomain = "string";
                        this.value = "unspecified";

                        if (this.log != null)
                        {
                            this.log.WriteLog(ex.Message);
                        }
                    }

                }


                // An id that matches no DataType in the Subsystem leaves TypeDomain as "simple"
                // and Value null.
                if (domainId.Length != 0)
                {
                    //Look for the simple type pointed by the type reference
                    XPathNavigator domainNode = GetSimpleTypeById(node, domainId);
                    if (domainNode != null)
                    {

                        XPathNodeIterator nameGetter = domainNode.Select("Foundation.Core.ModelElement.name");
                        try
                        {
                            nameGetter.MoveNext();
                            // TypeDomain takes the DataType's name, for example the name of the
                            // type the reference points to.
                            this.typeDomain = nameGetter.Current.Value;

                            //Load the value
                            XPathNodeIterator valGetter = node.Select("Foundation.Core.Attribute.initialValue/Foundation.Data_Types.Expression/Foundation.Data_Types.Expression.body");

                            if (valGetter.MoveNext())
                            {
                                this.value = valGetter.Current.Value;
                            }
                            
                        }
                        catch (NullReferenceException ex)
                        {
                            this.typeDomain ="unspecified";
                            this.value = null;

                            if (this.log != null)
                            {
                                this.log.WriteLog(ex.Message);
                            }
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                if (this.log != null)
                {
                    this.log.WriteLog(ex);
                }
                throw new InvalidCastException(ex.Message, ex);
            }
        }



        /// <summary>
        /// Gets the Domain Node pointed by the id parameter
        /// <param name="node">XMI Tree</param>
        /// <param name="id">Element's identifier</param>
        /// <returns>XPathNode where the element is</returns>
        /// </summary>
        static public XPathNavigator GetDomainTypeById(XPathNavigator node, string id)
        {

            try
            {
                XPathNavigator foundElement = null;
                // Cloning lets this method move to the root without shifting the caller's
                // navigator.
                XPathNavigator root = node.Clone();
                root.MoveToRoot();

                //Selects the Dominios Package Children
                const string idQueryPackageDominio = "/XMI/XMI.content/Model_Management.Model/Foundation.Core.Namespace.ownedElement/Model_Management.Package/Foundation.Core.Namespace.ownedElement/Model_Management.Package/Foundation.Core.Namespace.ownedElement/Model_Management.Package[Foundation.Core.ModelElement.name='Dominios']";


                XPathNodeIterator domainPackages = root.Select(idQueryPackageDominio);
                while (domainPackages.MoveNext())
                {

                    //SELECT ElementsInDominios
                    const string idQueryPackageIdChildren = "Foundation.Core.Namespace.ownedElement/Model_Management.Package/Foundation.Core.Namespace.ownedElement/Foundation.Core.Class[@xmi.id='" + "_id_here_" + "']";

                    // The placeholder is replaced by the id exactly as given, inside single
                    // quotes. For example, id "A1" gives [@xmi.id='A1'].
                    string idQuery = idQueryPackageIdChildren.Replace("_id_here_",id);
                    XPathNodeIterator domainClasses = domainPackages.Current.Select(idQuery);

                    // If several Dominios packages hold a match, the last match wins. The method
                    // returns null when there is none.
                    while (domainClasses.MoveNext())
                    {
                        foundElement =  domainClasses.Current;

                    }

                }

                return foundElement;

            }
            catch (Exception ex)
            {
               new Logger("").WriteLog(ex);
               throw new InvalidCastException(ex.Message,ex);
            }
        }


        /// <summary>
        /// Gets the SimpleType Node pointed by the id parameter
        /// <param name="node">XMI Tree</param>
        /// <param name="id">Element's identifier</param>
        /// <returns>XPathNode where the element is</returns>
        /// </summary>
        static public XPathNavigator GetSimpleTypeById(XPathNavigator node, string id)
        {

            try
            {
                XPathNavigator foundElement = null;
                XPathNavigator root = node.Clone();
                // Cloning keeps the caller's navigator where it was.
                root.MoveToRoot();

                //Selects the DataType packages of the subsystem
                const string idQuerySimpleType = "/XMI/XMI.content/Model_Management.Subsystem/Foundation.Core.Namespace.ownedElement/Model_Management.Package/Foundation.Core.Namespace.ownedElement/Foundation.Core.DataType[@xmi.id='_id_here_']";

                // The id is substituted the same way as in the domain lookup. The last matching
                // DataType is returned, or null if none matches.
                string idQuery = idQuerySimpleType.Replace("_id_here_", id);
                XPathNodeIterator simpleTypes = root.Select(idQuery);
                while (simpleTypes.MoveNext())
                {
                   foundElement = simpleTypes.Current;
                }

                return foundElement;

            }
            catch (Exception ex)
            {
                new Logger("").WriteLog(ex);
                throw new InvalidCastException(ex.Message, ex);
            }
        }

        #endregion

        #region Sobrecargas

        /// <summary>
        /// Override of CompareTo method.
        /// Compares two AttributeDomain objects by Id
        /// </summary>
        /// <param name="obj">compared AttrributeDomain</param>
        /// <returns>Result of comparing the Ids</returns>
        public int CompareTo(Object obj)
        {
            try
            {
                // Ordering is culture-sensitive on Id. A non-AttributeDomain argument throws the
                // cast exception, which is then rewrapped.
                return string.Compare(this.id, ((AttributeDomain)obj).id, StringComparison.CurrentCulture);
            }
            catch (Exception ex)
            {
                this.log.WriteLog(ex);
                throw new InvalidCastException(ex.Message, ex);
            }


        }

        /// <summary>
        /// Operator ==. Compares two AttributeDomain objects by name
        /// </summary>
        /// <param name="xValue"></param>
        /// <param name="yValue"></param>
        /// <returns>true if same, false not</returns>
        static public bool operator ==(AttributeDomain xValue, AttributeDomain yValue)
        {
            // object.Equals returns true for two nulls and false for one null, and otherwise calls
            // the Equals override.
            return Equals(xValue, yValue);
        }

        /// <summary>
        /// Operator !=. Compares two AttributeDomain objects by name
        /// </summary>
        /// <param name="xValue"></param>
        /// <param name="yValue"></param>
        /// <returns>true if not same, false if same</returns>
        static public bool operator !=(AttributeDomain xValue, AttributeDomain yValue)
        {
            return !Equals(xValue, yValue);
        }

        
        /// <summary>
        /// Operator <. Compares two AttributeDomain objects by name
        /// </summary>
        /// <param name="xValue"></param>
        /// <param name="yValue"></param>
        /// <returns>true if lower</returns>
        static public bool operator <(AttributeDomain xValue, AttributeDomain yValue)
        {
            try
            {
                // A null operand throws here and surfaces as InvalidCastException.
                return (string.Compare(xValue.Id, yValue.Id, StringComparison.CurrentCulture) < 0);
            }
            catch (Exception ex)
            {
                new Logger("").WriteLog(ex);
                throw new InvalidCastException(ex.Message, ex);
            }

        }


        /// <summary>
        /// Operator <=. Compares two AttributeDomain objects by name
        /// </summary>
        /// <param name="xValue"></param>
        /// <param name="yValue"></param>
        /// <returns>true if lower or equal</returns>
        static public bool operator <=(AttributeDomain xValue, AttributeDomain yValue)
        {
            try
            {
                return (string.Compare(xValue.Id, yValue.Id, StringComparison.CurrentCulture) <= 0);
            }
            catch (Exception ex)
            {
                new Logger("").WriteLog(ex);
                throw new InvalidCastException(ex.Message, ex);
            }
        }


        /// <summary>
        /// Operator >=. Compares two AttributeDomain objects by name
        /// </summary>
        /// <param name="xValue"></param>
        /// <param name="yValue"></param>
        /// <returns>true if s=greater or equal</returns>
        static public bool operator >=(AttributeDomain xValue, AttributeDomain yValue)
        {
            try
            {
                return (string.Compare(xValue.Id, yValue.Id, StringComparison.CurrentCulture) >= 0);
            }
            catch (Exception ex)
            {
                new Logger("").WriteLog(ex);
                throw new InvalidCastException(ex.Message, ex);
            }

        }


        /// <summary>
        /// Operator >. Compares two AttributeDomain objects by name
        /// </summary>
        /// <param name="xValue"></param>
        /// <param name="yValue"></param>
        /// <returns>true if greater</returns>
        static public bool operator >(AttributeDomain xValue, AttributeDomain yValue)
        {

            try
            {
                return (string.Compare(xValue.Id, yValue.Id, StringComparison.CurrentCulture) > 0);
            }
            catch (Exception ex)
            {
                new Logger("").WriteLog(ex);
                throw new InvalidCastException(ex.Message,ex);
            }
        }


        /// <summary>
        /// Override of Equals method.
        /// A AttributeDomain is equal to other if they have the same name
        /// </summary>
        /// <param name="obj">compared AttrributeDomain</param>
        /// <returns>true if equal, false not</returns>
        public override bool Equals(object obj)
        {
            bool loEs = true;
            try
            {
                AttributeDomain other = (AttributeDomain)obj;
                // Equality looks only at Id. Names, type and value are ignored, and a null or
                // foreign argument yields false.
                loEs = Id == other.Id;
            }
            catch (InvalidCastException)
            {
                loEs = false;
            }
            catch (NullReferenceException)
            {
                loEs = false;
            }
            
            return loEs;
        }

        /// <summary>
        /// Overides to avoid warnings
        /// </summary>
        /// <returns></returns>
        override public int GetHashCode()
        {
            // A constant hash keeps equal Ids in one bucket even after Id changes. Every instance
            // shares that bucket.
            return 0;
        }

        #endregion


    }
}
