/*
 * Exercises the report templates in two modes: without a database, where a layout saved from a
 * template is reloaded with a JSON payload, and with a token and session, where the template binds
 * a query for the document. Templates are created by reflection through the (token, session,
 * request) constructor, with nulls for the offline case, and saved with ToByteArray as the
 * designer stores them. Llenar stands in for the reporting engine by invoking the bound method,
 * while Controles, Bandas and Propiedad walk the control tree and the data source's property types
 * to check that every binding resolves. Later tests cover the reprint watermark, the type check on
 * incoming JSON and the amount-in-words function.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DevExpress.DataAccess.ObjectBinding;
using DevExpress.XtraReports.UI;
using IxdeRex.Entidades;
using MelriVik.UtileriasDevExpress;
using MelriVik.UtileriasDevExpress.Entidades;
using MelriVik.UtileriasDevExpress.LogicaNegocios;
using Newtonsoft.Json;
using Xunit;

namespace MelriVik.UtileriasDevExpress.Tests
{
    public class ReportesTests
    {
        // A sale ticket as the point of sale sends it for printing without a database.
        const string JsonTicket = @"{
  ""Empresa"": { ""Nombre"": ""Abarrotes La Esperanza"", ""Rfc"": ""AES010101AB1"" },
  ""Documento"": { ""$type"": ""IxdeRex.Entidades.EPedido, IxdeRex.Entidades"", ""Serie"": ""T"", ""Folio"": 41, ""ImporteTotal"": 116.0 },
  ""Pagos"": {
    ""$type"": ""System.Collections.Generic.List`1[[IxdeRex.Entidades.EPagoImprimir, IxdeRex.Entidades]], mscorlib"",
    ""$values"": [ { ""FormaPago"": ""Efectivo"", ""Importe"": 200.0, ""Cambio"": 84.0 } ]
  }
}";

        /// <summary>
        /// Every request carries license 7, company 3, warehouse 2 and document 41, and the tests
        /// below compare those same numbers with what the report binds or encrypts, so changing
        /// them here means changing those assertions too.
        /// </summary>
        static ESolicitarReporte Solicitud(int Tipo, bool Reimpresion = false) =>
            new ESolicitarReporte { IdLicencia = 7, IdEmpresa = 3, IdAlmacen = 2, IdDocumento = 41, TipoDocumento = new TipoDramelinReport(Tipo), Reimpresion = Reimpresion };

        /// <summary>The layout of a template, saved as the report designer stores it.</summary>
        static byte[] Layout(Type Plantilla, ESolicitarReporte Solicitud) =>
            ((DramelinXtraReport)Activator.CreateInstance(Plantilla, null, null, Solicitud)).ToByteArray();

        /// <summary>What the reporting engine does when it fills the report: calls the bound method with the bound parameters.</summary>
        static object Llenar(ObjectDataSource Origen)
        {
            // The data sources checked in this file keep the helper's Type, not an instance, as
            // their DataSource.
            var Tipo = (Type)Origen.DataSource;
            // Overloads are told apart by matching parameter names, in order, against the data
            // source's parameters; Single throws when none or several methods fit, which fails the
            // test rather than calling the wrong overload.
            var Metodo = Tipo.GetMethods().Single(M => M.Name == Origen.DataMember
                && M.GetParameters().Select(P => P.Name).SequenceEqual(Origen.Parameters.Select(P => P.Name)));
            // The method runs on a fresh instance of the helper type, with the parameter values in
            // the same order as the names matched above.
            return Metodo.Invoke(Activator.CreateInstance(Tipo), Origen.Parameters.Select(P => P.Value).ToArray());
        }

        [Fact]
        public void TicketSinConexion_EnlazaElJsonYCifraLaReferenciaEnElCodigoDeBarras()
        {
            // The layout is saved from a template built without token or session and then reloaded
            // with the JSON, which is how a ticket prints with no database.
            byte[] layout = Layout(typeof(DramelinReportTemplateTicket80mm), Solicitud(1));

            var reporte = new DramelinXtraReport(layout, JsonTicket);

            var datos = (DramelinReportDataSourceTicket)Llenar((ObjectDataSource)reporte.DataSource);
            Assert.Equal("Abarrotes La Esperanza", datos.Empresa.Nombre);
            // Documento comes back as the EPedido named by its $type, so Folio is reachable only
            // after the cast.
            Assert.Equal(41, ((EPedido)datos.Documento).Folio);
            // The change of 84 is taken from the JSON's single payment: 200 paid against the 116
            // total.
            Assert.Equal(84m, datos.Pagos.Single().Cambio);
            // The reference read back must carry license 7, document 41 and company 3 from
            // Solicitud and the ticket type for request type 1, so what is encrypted survives the
            // round trip through the saved layout.
            var referencia = reporte.DescifrarReferencia();
            Assert.Equal(new[] { 7, 41, 3 }, new[] { referencia.IdLicencia, referencia.IdDocumento, referencia.IdEmpresa });
            Assert.Equal(TipoDramelinReport.TicketVenta, referencia.TipoDocumento);
            // Neither the reprint flag nor a print number is given, so no watermark is drawn.
            Assert.False(reporte.DrawWatermark);
        }

        // The 80 mm ticket takes this path in the test above.
        [Theory]
        [InlineData(typeof(DramelinReportTemplateTicket58mm), 1, "DramelinReportDataSourceTicket")]
        [InlineData(typeof(DramelinReportTemplateTicket58mmSkim), 6, "DramelinReportDataSourceTicketSkim")]
        [InlineData(typeof(DramelinReportTemplateTicket80mmSkim), 6, "DramelinReportDataSourceTicketSkim")]
        [InlineData(typeof(DramelinReportTemplateTicket58mmInvSelectivo), 7, "DramelinReportDataSourceTicketInvSelectivo")]
        [InlineData(typeof(DramelinReportTemplateTicket80mmInvSelectivo), 7, "DramelinReportDataSourceTicketInvSelectivo")]
        [InlineData(typeof(DramelinReportTemplateTicket58mmInvTotal), 8, "DramelinReportDataSourceTicketInvTotal")]
        [InlineData(typeof(DramelinReportTemplateTicket80mmInvTotal), 8, "DramelinReportDataSourceTicketInvTotal")]
        [InlineData(typeof(DramelinReportTemplateCFDI), 9, "DramelinReportDataSourceCFDI")]
        [InlineData(typeof(DramelinReportTemplateDocumento), 10, "DramelinReportDataSourceDocumento")]
        public void CadaPlantilla_SeConstruyeYSuLayoutSeEnlazaConElOrigenDeSuTipo(Type Plantilla, int Tipo, string Origen)
        {
            // The template is built without a session and its layout is reopened with an empty
            // JSON object, so only the binding is checked, not any data.
            var reporte = new DramelinXtraReport(Layout(Plantilla, Solicitud(Tipo)), "{}");

            Assert.Equal(Origen, reporte.DataSourceHelper.GetType().Name);
            var origen = Assert.IsType<ObjectDataSource>(reporte.DataSource);
            // Assert.Same compares the Type objects, so the data source must point at exactly the
            // helper's type and not a base or look-alike.
            Assert.Same(reporte.DataSourceHelper.GetType(), origen.DataSource);
            // The offline source has a single parameter, and its value is the JSON handed to the
            // constructor.
            Assert.Equal("{}", origen.Parameters.Single().Value);
        }

        // The inventory-count templates read the user's inventory settings from the database when built with a session.
        [Theory]
        [InlineData(typeof(DramelinReportTemplateTicket80mm), 1)]
        [InlineData(typeof(DramelinReportTemplateTicket58mm), 1)]
        [InlineData(typeof(DramelinReportTemplateTicket58mmSkim), 6)]
        [InlineData(typeof(DramelinReportTemplateTicket80mmSkim), 6)]
        [InlineData(typeof(DramelinReportTemplateTicket58mmInvTotal), 8)]
        [InlineData(typeof(DramelinReportTemplateTicket80mmInvTotal), 8)]
        [InlineData(typeof(DramelinReportTemplateCFDI), 9)]
        [InlineData(typeof(DramelinReportTemplateDocumento), 10)]
        public void PlantillaConSesion_EnlazaLaConsultaDelDocumentoYLaCompartenSusBandas(Type Plantilla, int Tipo)
        {
            var token = new EToken(7, 5, 3, "cajero1");
            var sesion = new ESesion { IdSesion = 900, IdEmpresa = 3 };

            // Built with token and session, the template binds query parameters instead of the
            // JSON string.
            var reporte = (DramelinXtraReport)Activator.CreateInstance(Plantilla, token, sesion, Solicitud(Tipo));

            var origen = Assert.IsType<ObjectDataSource>(reporte.DataSource);
            var parametros = origen.Parameters.ToDictionary(P => P.Name, P => P.Value);
            Assert.Equal(7, parametros["IdLicencia"]);
            // IdSesionUsuario is the session's IdSesion, 900, and must be boxed as a long; a boxed
            // int 900 would not equal 900L.
            Assert.Equal(900L, parametros["IdSesionUsuario"]);
            Assert.Equal(41, parametros["IdDocumento"]);
            // The type is bound as the string form of TipoDramelinReport, not as its number.
            Assert.Equal(new TipoDramelinReport(Tipo).ToString(), parametros["TipoDocumento"]);
            // Nested reports that name a data member must share the report's own ObjectDataSource
            // instance, so they read members of the same query result.
            Assert.All(Bandas(reporte).Where(B => B.DataMember != null), B => Assert.Same(origen, B.DataSource));
        }

        // The engine follows a binding's data member property by property from its data source, by
        // the properties' names (a list stands for its items).
        [Theory]
        [InlineData(typeof(DramelinReportTemplateTicket80mm), 1)]
        [InlineData(typeof(DramelinReportTemplateTicket58mm), 1)]
        [InlineData(typeof(DramelinReportTemplateTicket58mmSkim), 6)]
        [InlineData(typeof(DramelinReportTemplateTicket80mmSkim), 6)]
        [InlineData(typeof(DramelinReportTemplateTicket58mmInvSelectivo), 7)]
        [InlineData(typeof(DramelinReportTemplateTicket80mmInvSelectivo), 7)]
        public void PlantillaConSesion_CadaEnlaceNombraUnaPropiedadDeSuOrigen(Type Plantilla, int Tipo)
        {
            var reporte = (DramelinXtraReport)Activator.CreateInstance(Plantilla, new EToken(7, 5, 3, "cajero1"), new ESesion { IdSesion = 900, IdEmpresa = 3 }, Solicitud(Tipo));
            var origen = (Type)((ObjectDataSource)reporte.DataSource).DataSource;

            // Bindings are gathered from the whole tree, from the report's bands down through
            // nested controls and nested reports, as their data member paths.
            var enlaces = Controles(reporte).SelectMany(C => C.DataBindings).Select(B => B.DataMember).ToList();

            Assert.NotEmpty(enlaces);
            // Each path is resolved segment by segment from the data source type; once a segment
            // is missing Propiedad returns null and every later step stays null, and the whole
            // path is the failure message.
            Assert.All(enlaces, Ruta => Assert.True(Ruta.Split('.').Aggregate(origen, Propiedad) != null, Ruta));
        }

        /// <summary>The type of the property of that exact name, on the items when Tipo is a list; null when there is none.</summary>
        static Type Propiedad(Type Tipo, string Nombre)
        {
            // String is left out because it is itself an IEnumerable of char and would otherwise
            // be taken for a list; the type itself comes first because an interface such as
            // IEnumerable<T> does not list itself among its interfaces.
            var Lista = Tipo == null || Tipo == typeof(string) ? null
                : new[] { Tipo }.Concat(Tipo.GetInterfaces()).FirstOrDefault(I => I.IsGenericType && I.GetGenericTypeDefinition() == typeof(IEnumerable<>));
            // For a list the lookup moves to its item type, so in a path A.B where A is a List<T>,
            // B is looked up on T.
            Tipo = Lista?.GetGenericArguments()[0] ?? Tipo;
            // Interfaces are searched as well because GetProperty on an interface type does not
            // find members inherited from its base interfaces; the first type that has the name
            // wins.
            return Tipo == null ? null : new[] { Tipo }.Concat(Tipo.GetInterfaces()).Select(T => T.GetProperty(Nombre)).FirstOrDefault(P => P != null)?.PropertyType;
        }

        /// <summary>
        /// Walks depth first, each control before its descendants, taking a report's Bands along
        /// with its Controls.
        /// </summary>
        static IEnumerable<XRControl> Controles(XRControl Control) =>
            (Control is XtraReportBase Reporte ? Reporte.Bands.Cast<XRControl>() : Enumerable.Empty<XRControl>()).Concat(Control.Controls)
                .SelectMany(C => new[] { C }.Concat(Controles(C)));

        /// <summary>
        /// Same walk, but yields only nested reports, never the control it starts from.
        /// </summary>
        static IEnumerable<XtraReportBase> Bandas(XRControl Control) =>
            (Control is XtraReportBase Reporte ? Reporte.Bands.Cast<XRControl>() : Enumerable.Empty<XRControl>()).Concat(Control.Controls)
                .SelectMany(C => (C is XtraReportBase Banda ? new[] { Banda } : new XtraReportBase[0]).Concat(Bandas(C)));

        // A full count's line prints a positive difference as its surplus and a negative one as its
        // shortfall; the label's expression is evaluated here on two such lines.
        [Theory]
        [InlineData(typeof(DramelinReportTemplateTicket58mmInvTotal))]
        [InlineData(typeof(DramelinReportTemplateTicket80mmInvTotal))]
        public void InventarioTotal_CadaLineaMuestraSuSobranteYSuFaltante(Type Plantilla)
        {
            var reporte = (DramelinXtraReport)Activator.CreateInstance(Plantilla, new EToken(7, 5, 3, "cajero1"), new ESesion { IdSesion = 900, IdEmpresa = 3 }, Solicitud(8));
            // The expressions are read from the layout XML as the designer saves it and then
            // evaluated by DataTable computed columns, so they must also be valid DataColumn
            // expressions.
            var layout = XDocument.Load(new MemoryStream(reporte.ToByteArray()));
            var lineas = new DataTable();
            lineas.Columns.Add("CantidadDiferencia", typeof(decimal));
            lineas.Rows.Add(2m);
            lineas.Rows.Add(-3m);

            foreach (string Etiqueta in new[] { "lblCantidadSobrante", "lblCantidadFaltante" })
            {
                // Single fails when the label is missing or appears twice; a missing Text
                // expression binding is caught by the next assertion, which reports the label's
                // name.
                var enlace = layout.Descendants().Single(E => (string)E.Attribute("Name") == Etiqueta).Element("ExpressionBindings")?.Elements().SingleOrDefault(E => (string)E.Attribute("PropertyName") == "Text");
                Assert.True(enlace != null, Etiqueta);
                lineas.Columns.Add(Etiqueta, typeof(decimal), (string)enlace.Attribute("Expression"));
            }

            // A difference of 2 shows 2 as surplus and 0 as shortfall; -3 shows 0 as surplus and
            // keeps its sign as a shortfall of -3.
            Assert.Equal(new[] { 2m, 0m }, lineas.Rows.Cast<DataRow>().Select(R => (decimal)R["lblCantidadSobrante"]));
            Assert.Equal(new[] { 0m, -3m }, lineas.Rows.Cast<DataRow>().Select(R => (decimal)R["lblCantidadFaltante"]));
        }

        [Fact]
        public void Reimpresion_LlevaMarcaDeAgua()
        {
            var porSolicitud = new DramelinXtraReport(Layout(typeof(DramelinReportTemplateTicket80mm), Solicitud(1, Reimpresion: true)), JsonTicket);
            // A reprint is reached two ways: through the request's flag, or by passing print
            // number 2 to the constructor without the flag.
            var segundaImpresion = new DramelinXtraReport(Layout(typeof(DramelinReportTemplateTicket80mm), Solicitud(1)), JsonTicket, NumeroImpresion: 2);

            Assert.All(new[] { porSolicitud, segundaImpresion }, R =>
            {
                Assert.True(R.DrawWatermark);
                Assert.Equal("REIMPRESIÓN", R.Watermark.Text);
            });
        }

        [Fact]
        public void JsonDelTicket_RechazaTiposAjenos()
        {
            var origen = new DramelinReportDataSourceTicket();
            string[] ajenos =
            {
                @"{ ""Documento"": { ""$type"": ""System.IO.FileInfo, mscorlib"", ""fileName"": ""/tmp/x"" } }",
                @"{ ""Pagos"": { ""$type"": ""System.Collections.Generic.List`1[[System.IO.DirectoryInfo, mscorlib]], mscorlib"", ""$values"": [] } }",
                @"{ ""Documento"": { ""$type"": ""IxdeRex.Entidades.NoExiste, IxdeRex.Entidades"" } }",
            };

            // Each payload must fail with the type check's message: a framework type as the
            // document, a list of a framework type as the payments, and a name in the entities
            // assembly that does not exist; Assert.Throws requires that exact exception type, not
            // a subclass.
            Assert.All(ajenos, J => Assert.Contains("Tipo no permitido", Assert.Throws<JsonSerializationException>(() => origen.ObtenerDataSource(J)).Message));
        }

        // A payment receipt as the point of sale sends it for printing without a database.
        [Fact]
        public void JsonDelRecibo_ConservaElComplementoDePago()
        {
            const string Json = @"{
  ""Documento"": { ""$type"": ""IxdeRex.Entidades.ERecepcionPagoImprimir, IxdeRex.Entidades"", ""Folio"": ""7"" },
  ""REP"": { ""Version"": ""2.0"", ""Totales"": { ""MontoTotalPagos"": 116.0 } }
}";

            // The CFDI source keeps the REP payment complement beside the document, so its version
            // and totals survive deserialization.
            var datos = new DramelinReportDataSourceCFDI().ObtenerDataSource(Json);

            Assert.Equal("2.0", datos.REP.Version);
            Assert.Equal(116.0, datos.REP.Totales.MontoTotalPagos);
        }

        [Fact]
        public void ImporteALetra_EscribeElImporteEnPalabras()
        {
            var funcion = new LNFuncionesXtraReports.ImporteALetra();

            // The whole pesos are written in words and the cents as a fraction over 100, followed
            // by MN; for 0.50 the pesos are written as CERO.
            Assert.Equal("MIL DOSCIENTOS TREINTA Y CUATRO PESOS 56/100 MN", funcion.Evaluate(1234.56m));
            Assert.Equal("CERO PESOS 50/100 MN", funcion.Evaluate(0.50m));
            // The null is wrapped in an array so it reaches Evaluate as one null argument rather
            // than as a null argument list, and it yields an empty string.
            Assert.Equal("", funcion.Evaluate(new object[] { null }));
        }
    }
}
