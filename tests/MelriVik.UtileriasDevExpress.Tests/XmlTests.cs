/*
 * Checks that LNXML.XMLToTreeView renders an XML document as tree nodes whose text is
 * HTML-coloured markup. The tree is built inside a separate application domain through the
 * MarshalByRefObject Arbol. Arbol flattens the nodes into an indented outline the test can compare
 * as a string array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using DevExpress.Web.Bootstrap;
using MelriVik.UtileriasDevExpress.LogicaNegocios;
using Xunit;

namespace MelriVik.UtileriasDevExpress.Tests
{
    public class XmlTests
    {
        /// <summary>
        /// Builds the tree in an application domain of its own: on Mono the HTML encoding of
        /// System.Web puts the web configuration in place of this assembly's App.config, which the
        /// report tests read.
        /// </summary>
        public class Arbol : MarshalByRefObject
        {
            public string[] Esquema(string Xml)
            {
                var xml = new XmlDocument();
                xml.LoadXml(Xml);
                var arbol = new BootstrapTreeView();
                LNXML.XMLToTreeView(xml, arbol);
                return Recorrer(arbol.Nodes, "").ToArray();
            }

            /// <summary>
            /// Pre-order walk that adds two spaces per depth level. For the sample, venta gets no
            /// indent, linea gets two spaces, and the closing tag is a root-level sibling.
            /// </summary>
            static IEnumerable<string> Recorrer(BootstrapTreeViewNodeCollection Nodos, string Sangria) =>
                Nodos.Cast<BootstrapTreeViewNode>().SelectMany(N => new[] { Sangria + N.Text }.Concat(Recorrer(N.Nodes, Sangria + "  ")));
        }

        [Fact]
        public void XmlAArbol_CadaElementoConSusAtributosYSuCierre()
        {
            // Reusing the current setup information keeps the same base directory for loading this
            // assembly in the new domain.
            AppDomain dominio = AppDomain.CreateDomain(nameof(XmlTests), null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                // Because Arbol derives from MarshalByRefObject, the call runs in the new domain
                // through a proxy, and only the string array crosses back.
                var arbol = (Arbol)dominio.CreateInstanceAndUnwrap(typeof(Arbol).Assembly.FullName, typeof(Arbol).FullName);

                string[] esquema = arbol.Esquema(@"<venta folio=""41""><linea cantidad=""2"" /></venta>");

                // The self-closing child ends in " /&gt;", while venta's closing tag is a separate
                // node after its children.
                Assert.Equal(new[]
                {
                    @"<span class=""text-info"">&lt;venta</span> folio=<span class=""text-success"">""41""</span><span class=""text-info"">&gt;</span>",
                    @"  <span class=""text-info"">&lt;linea</span> cantidad=<span class=""text-success"">""2""</span><span class=""text-info""> /&gt;</span>",
                    @"<span class=""text-info"">&lt;/venta&gt;</span>",
                }, esquema);
            }
            finally
            {
                // Unloading in finally frees the domain even when the assertion fails.
                AppDomain.Unload(dominio);
            }
        }
    }
}
