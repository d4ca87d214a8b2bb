/*
 * Renders an XmlDocument into a Bootstrap tree view so that it reads like indented XML markup.
 * XMLToTreeView builds the root node. AddTreeNodes then walks the XML recursively and appends
 * attributes and tag ends to each node's text. For every element with children, it adds a separate
 * closing-tag node right after that element. Markup is colored with Bootstrap text classes.
 */
using DevExpress.Web.Bootstrap;
using System.Web;

namespace MelriVik.UtileriasDevExpress.LogicaNegocios
{
    public class LNXML
    {
        /// <summary>
        /// The tree is cleared first, so each call replaces its content. EncodeHtml is turned off
        /// so the span markup renders, while XML names and values are HTML-encoded before they are
        /// inserted.
        /// </summary>
        public static void XMLToTreeView(
            System.Xml.XmlDocument xmlDoc, BootstrapTreeView TreeView)
        {
            ((DevExpress.Web.ASPxWebControl)(TreeView)).EncodeHtml = false;
            ((DevExpress.Web.StateManagedCollectionBase)(TreeView.Nodes)).Clear();
            System.Xml.XmlNode rootXmlNode = xmlDoc.DocumentElement;
            string Texto = rootXmlNode.Name == null ? "" : $"<span class=\"{"text-info"}\">{HttpUtility.HtmlEncode("<" + rootXmlNode.Name)}</span>";
            string Valor = rootXmlNode.Value == null ? Texto : rootXmlNode.Value;
            BootstrapTreeViewNode RootTreeNode = TreeView.Nodes.Add( Texto, Valor);
            AddTreeNodes(rootXmlNode, RootTreeNode);
            TreeView.ExpandAll();
        }
        private static void AddTreeNodes(
            System.Xml.XmlNode currentParentNode, 
            BootstrapTreeViewNode currentTreeNode)
        {
            currentTreeNode.TextCssClass = "SpanNodo";
            if (currentParentNode.Attributes != null &&
                currentParentNode.Attributes.Count > 0)
                foreach (System.Xml.XmlAttribute XmlAtributte in
                    currentParentNode.Attributes)
                    currentTreeNode.Text +=
                        " " + HttpUtility.HtmlEncode(XmlAtributte.Name) + "=" + $"<span class=\"{"text-success"}\">\"" +
                        HttpUtility.HtmlEncode(XmlAtributte.Value) + "\"</span>";
            if (currentParentNode.HasChildNodes)
            {
                // The closing tag is added to the parent's node list. Because this runs right
                // after the caller added the current node, it lands directly after that node and
                // before the next sibling.
                var CerrarNodo = currentTreeNode.Parent.Nodes.Add( $"<span class=\"{"text-info"}\">{HttpUtility.HtmlEncode("</" + currentParentNode.Name + ">")}</span>",currentTreeNode.Name + "Cierre");
                CerrarNodo.TextCssClass = "SpanNodo SpanNodoCierre";
                CerrarNodo.IconCssClass = "d-none";
            }
            if (currentParentNode.HasChildNodes)
            {
                // Elements with children end their opening line with ">", and others end it with "
                // />". For example, <a x="1"><b/></a> gives the nodes <a x="1">, then the child <b
                // />, then </a>.
                currentTreeNode.Text += $"<span class=\"{"text-info"}\">{HttpUtility.HtmlEncode(">")}</span>";
                foreach (System.Xml.XmlNode childXmlNode in
                    currentParentNode.ChildNodes)
                {
                    string Texto = childXmlNode.Name == null ? "" : $"<span class=\"{"text-info"}\">{HttpUtility.HtmlEncode("<" + childXmlNode.Name)}</span>";
                    // Nodes with a value, such as text nodes, use that value as the tree node's
                    // name, and others reuse the display text.
                    string Valor = childXmlNode.Value == null ? Texto : childXmlNode.Value;
                    BootstrapTreeViewNode childTreeNode = currentTreeNode.Nodes.Add(Texto, Valor);
                    AddTreeNodes(childXmlNode, childTreeNode);
                }
            }
            else currentTreeNode.Text += $"<span class=\"{"text-info"}\">{HttpUtility.HtmlEncode(" />")}</span>";
        }
    }
}
