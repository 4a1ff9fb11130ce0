using System.Xml.XPath;

namespace ValraRia.Negocio
{
    /// <summary>
    /// Necessary to implement by all Negocio classes
    /// </summary>
    interface IModel
    {
        /// <summary>
        /// The contract sets no rule for a null node; each implementer decides.
        /// </summary>
        void FillContent(XPathNavigator node);
    }
}
