using System.Data;
using System.Globalization;
using IdeaTransferContPAQi;
using IxdeRex.Entidades;
using IxdeRex.Entidades.Sincronizaciones;
using Xunit;

namespace IxdeRex.LogicaNegocios.Tests
{
    /// <summary>
    /// The jobs that drive CONTPAQi Comercial run here against the connector stand-in, where
    /// Comercial is absent.
    /// </summary>
    public class ComercialTests
    {
        [Fact]
        public void Eliminar_SinComercialNoDaElDocumentoPorEliminado()
        {
            var token = new EToken { IdLicencia = 1, IdUsuario = 1 };
            var sesion = new ESesion { IdEmpresa = 1, IdUsuario = 1 };

            EResultado r = Sincronizaciones.Comercial.Documentos.Eliminar(token, sesion, 5, new LicenciaIdeaTransfer { Licencia = "L", BaseDatos = "Empresa" });

            Assert.False(r.Exito);
        }

        // Inventory count and global transfer lines are sent without tax rows and under their
        // own tracking prefix; the type their movement carries must reach those branches.
        [Fact]
        public void EnviarDetalle_ConteoYTransferenciaTomanSuPropiaRama()
        {
            var token = new EToken { IdLicencia = 1, IdUsuario = 1 };
            var sesion = new ESesion { IdEmpresa = 1, IdUsuario = 1 };
            var licencia = new LicenciaIdeaTransfer { Licencia = "L", BaseDatos = "Empresa" };
            CultureInfo antes = CultureInfo.CurrentCulture;
            var cultura = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            cultura.DateTimeFormat.ShortDatePattern = "dd/MM/yyyy";
            cultura.DateTimeFormat.LongTimePattern = "hh:mm:ss tt";
            CultureInfo.CurrentCulture = cultura;
            try
            {
                var conteo = new EMovimientoComercial(new EDetalleInventarioTotal { IdInventarioTotal = 3, IdDetalleInventarioTotal = 4, NumeroProducto = "P1", CantidadDiferencia = -2 });
                var transferencia = new EMovimientoComercial(new EDetalleTransferenciaGlobal { IdDetalleTransferenciaGlobal = 6, CantidadSurtida = 2 });

                foreach (var (renglon, prefijo) in new[] { (conteo, "IP:InvT:"), (transferencia, "IP:Tran:") })
                {
                    Sincronizaciones.Comercial.Documentos.EnviarDetalle(token, sesion, new EEmpresa(), new EAlmacen(), 9, renglon, 0, 0, false, true, renglon.TipoDocumentoDramelin, licencia);
                    Assert.StartsWith(prefijo, renglon.TextoExtra3);
                }
            }
            finally
            {
                CultureInfo.CurrentCulture = antes;
            }
        }

        // A line whose document has no id in Comercial yet is not sent, so it must not count as
        // sent.
        [Fact]
        public void EnviarDetalle_SinDocumentoEnComercialNoDaElRenglonPorEnviado()
        {
            var token = new EToken { IdLicencia = 1, IdUsuario = 1 };
            var sesion = new ESesion { IdEmpresa = 1, IdUsuario = 1 };
            var licencia = new LicenciaIdeaTransfer { Licencia = "L", BaseDatos = "Empresa" };
            var renglon = new EMovimientoComercial(new EDetalleTransferenciaGlobal { IdDetalleTransferenciaGlobal = 6, CantidadSurtida = 2 });

            Assert.False(Sincronizaciones.Documentos.Comercial.EnviarDetalle(token, sesion, new EEmpresa(), new EAlmacen(), 0, renglon, 0, 0, false, true, renglon.TipoDocumentoDramelin, licencia).Exito);
            Assert.False(Sincronizaciones.Comercial.Documentos.EnviarDetalle(token, sesion, new EEmpresa(), new EAlmacen(), 0, renglon, 0, 0, false, true, renglon.TipoDocumentoDramelin, licencia).Exito);
        }

        // A line that another process is already sending is left to it and not counted as sent.
        [Fact]
        public void EnviarDetalle_RenglonQueYaSeEnviaNoCuentaComoEnviado()
        {
            var token = new EToken { IdLicencia = 1, IdUsuario = 1 };
            var sesion = new ESesion { IdEmpresa = 1, IdUsuario = 1 };
            var renglon = new EMovimientoComercial(new EDetalleTransferenciaGlobal { IdDetalleTransferenciaGlobal = 6, CantidadSurtida = 2 }) { Enviando = true };

            EResultado r = Sincronizaciones.Comercial.Documentos.EnviarDetalle(token, sesion, new EEmpresa(), new EAlmacen(), 9, renglon, 0, 0, false, true, renglon.TipoDocumentoDramelin, new LicenciaIdeaTransfer { Licencia = "L", BaseDatos = "Empresa" });

            Assert.False(r.Exito);
        }

        // The senders log a sale's CFDI under type id 1; cancelling it looks up the CFDI
        // configuration under the layout type the sale's CFDI was generated with (1).
        [Fact]
        public void BitacoraDeVenta_DaElLayoutConQueSeGeneroSuCFDI()
        {
            var tabla = new DataTable();
            tabla.Columns.Add("IdTipoDocumento", typeof(int));
            tabla.Rows.Add(1);

            Assert.Equal(1, LNDocumentos.ObtenerTipoDocumentoIdea(new EBitacoraTimbrado(tabla.Rows[0]).TipoDocumento));
        }

        // A last-folio lookup that fails must not answer 0, the answer for a series with no folio
        // yet, or the next document would take folio 1 again.
        [Fact]
        public void UltimoFolio_UnaBusquedaFallidaNoDaCero()
        {
            var token = new EToken { IdLicencia = 1, IdUsuario = 1 };
            var sesion = new ESesion { IdEmpresa = 1, IdUsuario = 1 };

            Assert.ThrowsAny<System.Exception>(() => LNConfiguracionCFDs.ObtenerUltimoFolioConfiguracionCFDs(token, sesion, null, 1));
        }
    }
}
