/*
 * Exercises the entity layer's row readers, document-type mapping, error JSON round trip and
 * progress tracking with xUnit. Row tests build one-row DataTables through Fila, so each reader
 * sees only the columns a test lists. Missing and null columns can then be checked for the
 * fallback values the readers use. The two culture tests swap CultureInfo.CurrentCulture and
 * restore it in finally, because the behaviour under test depends on the current culture. Progreso
 * tests add steps in order and check how each new step changes the step list, the overall status
 * and the rendered text.
 */
using System;
using System.Data;
using System.Globalization;
using IxdeRex.Entidades;
using Xunit;

namespace IxdeRex.Entidades.Tests
{
    public class LecturaDataRowTests
    {
        /// <summary>
        /// Builds a one-row table with the given column names and types. A null value is stored as
        /// DBNull.Value, so passing null models a column that exists but holds no data, while
        /// leaving a column out models a missing column.
        /// </summary>
        private static DataRow Fila(params (string Columna, Type Tipo, object Valor)[] columnas)
        {
            DataTable dt = new DataTable();
            // All columns are added before NewRow so the new row's schema includes every one of
            // them.
            foreach (var c in columnas)
                dt.Columns.Add(c.Columna, c.Tipo);
            DataRow dr = dt.NewRow();
            foreach (var c in columnas)
                dr[c.Columna] = c.Valor ?? DBNull.Value;
            dt.Rows.Add(dr);
            return dr;
        }

        [Fact]
        public void ValidaColumna_RechazaColumnaAusenteYDBNullSalvoQueSePermita()
        {
            // "Vacio" exists but holds DBNull, which keeps the null-value case apart from the
            // absent-column case tested with "NoExiste".
            DataRow dr = Fila(("Nombre", typeof(string), "A"), ("Vacio", typeof(string), null));

            // A present value is valid and an absent column is not. DBNull is rejected by default
            // and accepted only when the third argument is true.
            Assert.True(Utilerias.ValidaColumna(dr, "Nombre"));
            Assert.False(Utilerias.ValidaColumna(dr, "NoExiste"));
            Assert.False(Utilerias.ValidaColumna(dr, "Vacio"));
            Assert.True(Utilerias.ValidaColumna(dr, "Vacio", true));
        }

        [Fact]
        public void Producto_ColumnasAusentesONulasTomanSusValoresPorDefecto()
        {
            // PrecioCosto, FechaHoraAlta and IdUsuarioCambio exist as DBNull, while no product
            // code or existence-control column is given at all, so both fallback paths are
            // covered.
            DataRow dr = Fila(
                ("IdProducto", typeof(int), 7),
                ("Producto", typeof(string), "Refresco"),
                ("PrecioUnitario", typeof(decimal), 12.5m),
                ("PrecioCosto", typeof(decimal), null),
                ("FechaHoraAlta", typeof(DateTime), null),
                ("IdUsuarioCambio", typeof(int), null));

            EProducto producto = new EProducto(dr, false);

            Assert.Equal(7, producto.IdProducto);
            Assert.Equal("Refresco", producto.Producto);
            Assert.Equal(12.5m, producto.PrecioUnitario);
            Assert.Equal(0m, producto.PrecioCosto);
            // A null date falls back to this fixed sentinel, not to default(DateTime).
            Assert.Equal(new DateTime(1900, 1, 1), producto.FechaHoraAlta);
            // UsuarioCambio is still an object, with IdUsuario 0, when IdUsuarioCambio is null, so
            // it can be read without a null check.
            Assert.Equal(0, producto.UsuarioCambio.IdUsuario);
            Assert.Equal("", producto.CodigoProducto);
            Assert.Equal(EControlExistencia.Unidades, producto.ControlExistencia);
        }

        /// <summary>
        /// The match is case-sensitive. Only the exact text "CREDITO" maps to CREDITO, other text
        /// such as "credito" maps to CONTADO, and a missing column leaves NINGUNO.
        /// </summary>
        [Theory]
        [InlineData("CREDITO", ModalidadPago.CREDITO)]
        [InlineData("credito", ModalidadPago.CONTADO)]
        [InlineData(null, ModalidadPago.NINGUNO)]
        public void Pedido_ModalidadPagoSoloEsCreditoConElTextoExacto(string valor, ModalidadPago esperada)
        {
            // A null valor leaves the ModalidadPago column out of the table entirely rather than
            // storing DBNull in it.
            DataRow dr = valor == null
                ? Fila(("IdPedido", typeof(int), 1))
                : Fila(("IdPedido", typeof(int), 1), ("ModalidadPago", typeof(string), valor));

            Assert.Equal(esperada, new EPedido(dr).ModalidadPago);
        }

        // The columns are named as their sibling readers of the same queries name them
        // (clDetalleDevolucion in 003, clProductoCaracteristica).
        [Fact]
        public void DetalleDevolucionYVariante_LeenCadaColumnaPorSuNombre()
        {
            DataRow devolucion = Fila(
                ("IdRazonDevolucion", typeof(int), 3),
                ("ClaveRazonDevolucion", typeof(string), "DEF"),
                ("DescripcionRazonDevolucion", typeof(string), "Defectuoso"));
            DataRow variante = Fila(
                ("FechaHoraAlta", typeof(DateTime), new DateTime(2024, 1, 5)),
                ("FechaHoraCambio", typeof(DateTime), new DateTime(2024, 3, 9)),
                ("FechaHoraEnviadoACONTPAQ", typeof(DateTime), new DateTime(2024, 2, 7)));

            // The reason is built from the detail row's three columns, with no separate reason
            // row.
            ERazonDevolucion razon = new EDetalleDevolucion(devolucion).RazonDevolucion;
            Assert.Equal((3, "DEF", "Defectuoso"), (razon.IdRazonDevolucion, razon.Clave, razon.Descripcion));
            EProductoCaracteristica v = new EProductoCaracteristica(variante);
            // Both variant classes read the same row and are held to the same expectations.
            EProductoCaracteristicaE e = new EProductoCaracteristicaE(variante);
            // The expected tuple order (alta, enviado, cambio) differs from the row's column
            // order, so a reader that swapped the cambio and enviado columns would fail here.
            Assert.Equal((new DateTime(2024, 1, 5), new DateTime(2024, 2, 7), new DateTime(2024, 3, 9)), (v.FechaHoraAlta, v.FechaHoraEnviadoACONTPAQ.Value, v.FechaHoraCambio));
            Assert.Equal((new DateTime(2024, 1, 5), new DateTime(2024, 2, 7), new DateTime(2024, 3, 9)), (e.FechaHoraAlta, e.FechaHoraEnviadoACONTPAQ.Value, e.FechaHoraCambio));
        }
    }

    public class TipoDocumentoTests
    {
        // A sale that is not an order is sent to CONTPAQi as a header and its lines; the sender
        // switches on the header's type and sends the lines under it, so both must carry one type.
        [Fact]
        public void VentaSinPedido_EncabezadoYRenglonesLlevanElMismoTipo()
        {
            // The previous culture is kept so finally can restore it and other tests in the same
            // process keep their culture.
            CultureInfo antes = CultureInfo.CurrentCulture;
            // InvariantCulture is read-only, so it is cloned before its patterns are changed;
            // setting them on it directly would throw.
            var cultura = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            // The constructors parse dates back with this pattern in the current culture.
            cultura.DateTimeFormat.ShortDatePattern = "dd/MM/yyyy";
            // "hh" with "tt" is a 12-hour clock with an AM/PM designator, unlike the invariant
            // 24-hour default.
            cultura.DateTimeFormat.LongTimePattern = "hh:mm:ss tt";
            CultureInfo.CurrentCulture = cultura;
            try
            {
                var encabezado = new Sincronizaciones.EDocumentoComercial(new EPedido { IdPedido = 4, EsPedido = false });
                var renglon = new Sincronizaciones.EMovimientoComercial(new EDetallePedido { IdPedido = 4, EsPedido = false, Observaciones = "" });

                // Only equality between the two types is checked, not any particular type value.
                Assert.Equal(renglon.TipoDocumentoDramelin, encabezado.TipoDocumentoDramelin);
            }
            finally
            {
                CultureInfo.CurrentCulture = antes;
            }
        }

        [Fact]
        public void DocumentoYMovimiento_TomanLaFechaDelPedidoEnCualquierCultura()
        {
            CultureInfo antes = CultureInfo.CurrentCulture;
            // The invariant culture writes month before day. A constructor that formatted in one
            // order and parsed in the other would swap day 5 and month 3, so such a mismatch shows
            // here.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                // An afternoon hour with nonzero minutes and seconds checks that the time survives
                // too, including the 14 versus 2 PM handling.
                DateTime alta = new DateTime(2024, 3, 5, 14, 7, 9);
                var encabezado = new Sincronizaciones.EDocumentoComercial(new EPedido { IdPedido = 4, FechaHoraAlta = alta });
                var renglon = new Sincronizaciones.EMovimientoComercial(new EDetallePedido { IdPedido = 4, FechaHoraAlta = alta, Observaciones = "" });

                Assert.Equal((alta, alta), (encabezado.Fecha, renglon.Fecha));
            }
            finally
            {
                CultureInfo.CurrentCulture = antes;
            }
        }
    }

    public class ErroresTests
    {
        // The timbrado log stores its errors as this JSON and reads them back to add the next one.
        [Fact]
        public void ErroresServicio_SeLeeDeVueltaDelJsonQueGuarda()
        {
            // A single error with whole-second time is serialized and read back with Json.NET
            // default settings.
            var errores = new ErroresServicio();
            errores.ErroresUsuario.Add(new ErroresUsuario { TipoError = TiposErrores.ErrorWebService, Mensaje = "m", FechaHora = new DateTime(2024, 1, 5, 10, 20, 30) });

            var leidos = Newtonsoft.Json.JsonConvert.DeserializeObject<ErroresServicio>(Newtonsoft.Json.JsonConvert.SerializeObject(errores));

            // DateTime equality compares ticks, so this checks that the clock value survives the
            // round trip, not its Kind.
            Assert.Equal(new DateTime(2024, 1, 5, 10, 20, 30), leidos.ErroresUsuario[0].FechaHora);
        }
    }

    public class ProgresoTests
    {
        [Fact]
        public void Add_UnPasoEnProgresoReemplazaElMensajeDelAnterior()
        {
            Progreso progreso = new Progreso("Exportar Productos");
            // Consecutive Progreso steps collapse: the second progress step replaces the first's
            // message instead of appending. Two steps remain, Inicio and the latest progress.
            progreso.Add(new PasoProgreso("Inicio", EEstatusProgreso.Inicio, ""));
            progreso.Add(new PasoProgreso("1 de 3", EEstatusProgreso.Progreso));
            progreso.Add(new PasoProgreso("2 de 3", EEstatusProgreso.Progreso));

            Assert.Equal(2, progreso.Pasos.Count);
            Assert.Equal("2 de 3", progreso.Pasos[1].Mensaje);
            Assert.Equal("Progreso", progreso.Estatus);
            // Mensaje joins the status, the step's time as HH:mm:ss and the step message with " -
            // ".
            Assert.Contains("Progreso - " + progreso.Pasos[1].FechaHora.ToString("HH:mm:ss") + " - 2 de 3", progreso.Mensaje);
        }

        [Fact]
        public void Estatus_UnErrorPrevaleceSobreTerminado()
        {
            Progreso progreso = new Progreso("Sincronizar");
            progreso.Add(new PasoProgreso("Listo", EEstatusProgreso.Terminado));
            Assert.Equal("Terminado", progreso.Estatus);

            // An Error added after Terminado takes over the overall status.
            progreso.Add(new PasoProgreso("Falló", EEstatusProgreso.Error));
            Assert.Equal("Error", progreso.Estatus);
        }

        [Fact]
        public void ToHtml_AlTerminarMuestraLosConteosYElEnlaceDeBitacora()
        {
            // The success and error counts are set through the initializer before the finishing
            // step is added.
            Progreso progreso = new Progreso("Sincronizar Clientes") { RegistrosExito = 4, RegistrosError = 1 };
            progreso.Add(new PasoProgreso("Listo", EEstatusProgreso.Terminado));

            string html = progreso.ToHtml();

            // Once finished, the HTML shows both counts and a MostrarBitacora call that receives
            // the process title.
            Assert.Contains("Éxito = 4 Error = 1", html);
            Assert.Contains("MostrarBitacora('Sincronizar Clientes')", html);
        }
    }
}
