/*
 * Maps order rows into instances of this class through two queries: one by IdPedido alone, and one
 * by IdPedido, IdAlmacen and FechaHoraAlta. Both methods fetch a DataTable from Pedidos outside
 * the try and convert each row column by column with status 0 and "Exito!". The first conversion
 * exception goes to Sql.RegistrarError, and the rows mapped before it are returned. Nullable
 * columns become 0 or 1900-01-01, the same values the two-argument constructor uses, so a missing
 * value and an unset one look alike. The filtered query does not read Enviando, so its items
 * report false there.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace IxdeRex
{
    public class clPedido
    {
        /// <summary>
        /// Every mapped item gets 0 and "Exito!"; other values only come from the two-argument
        /// constructor.
        /// </summary>
        public int IdRespuesta { get; set; }
        public string MensajeRespuesta { get; set; }

        //Tabla
        public int IdPedido { get; set; }
        public int IdAlmacen { get; set; }
        public string Almacen { get; set; }
        public int IdCliente { get; set; }
        public string NumeroCliente { get; set; }
        public string RazonSocialCliente { get; set; }
        public int IdVendedor { get; set; }
        public string UsuarioVendedor { get; set; }
        /// <summary>
        /// FechaHoraAlta and FechaHoraCambio are read with Convert.ToDateTime and no DBNull check,
        /// so the queries must always return them.
        /// </summary>
        public DateTime FechaHoraAlta { get; set; }
        public DateTime FechaHoraCambio { get; set; }
        /// <summary>
        /// SubTotal, ImporteTotal, ImporteImpuestos, ImporteImpuestoEspeciales and
        /// CantidadProductos fall back to 0 on DBNull, so a null amount and a real 0 cannot be told
        /// apart afterwards.
        /// </summary>
        public decimal SubTotal { get; set; }
        public decimal ImporteTotal { get; set; }
        public decimal ImporteImpuestos { get; set; }
        public decimal ImporteImpuestoEspeciales { get; set; }
        public decimal CantidadProductos { get; set; }
        public string EstatusPedido { get; set; }
        public int IdEstatusPedido { get; set; }
        public string Referencia { get; set; }
        /// <summary>
        /// Pagado, EnviadoACONTPAQ and CorteCaja come from Convert.ToBoolean, which throws on
        /// DBNull, so these columns must hold a value.
        /// </summary>
        public bool Pagado { get; set; }
        public string ModalidadPago { get; set; }
        public string FolioFactura { get; set; }
        public int IdEmpresa { get; set; }
        /// <summary>
        /// FechaHoraFactura, FechaHoraNC and FechaHoraEnviadoCONTPAQ become 1900-01-01 when the
        /// column is DBNull. To test for no date, compare against that date, not DateTime.MinValue.
        /// </summary>
        public DateTime FechaHoraFactura { get; set; }
        public string NombreEmpresa { get; set; }
        /// <summary>
        /// PorcDescuentoCliente and PorcentajeImpuestos fall back to 0 on DBNull.
        /// </summary>
        public decimal PorcDescuentoCliente { get; set; }
        public DateTime FechaHoraNC { get; set; }
        public string FolioNC { get; set; }
        public string RFCCliente { get; set; }
        public decimal PorcentajeImpuestos { get; set; }
        public int IdUsuarioCambio { get; set; }
        public int IdUsuarioEnUso { get; set; }
        public int IdDocumentoCONTPAQ { get; set; }
        public bool EnviadoACONTPAQ { get; set; }
        /// <summary>
        /// PorcDescuento, IEPS and ValorTipoCambio have no DBNull fallback, unlike the other
        /// amounts, so a null in any of them ends the mapping loop.
        /// </summary>
        public decimal PorcDescuento { get; set; }
        public string NombreCaja { get; set; }
        public decimal IEPS { get; set; }
        public string Observaciones { get; set; }
        public string AliasCliente { get; set; }
        /// <summary>
        /// IdCiudad falls back to 0 on DBNull, while CiudadCliente, EstadoCliente and PaisCliente
        /// become empty strings through ToString.
        /// </summary>
        public int IdCiudad { get; set; }
        public string CiudadCliente { get; set; }
        public string EstadoCliente { get; set; }
        public string PaisCliente { get; set; }
        public int IdClienteCONTPAQi { get; set; }
        public int IdAgenteCONTPAQi { get; set; }
        public DateTime FechaHoraEnviadoCONTPAQ { get; set; }
        public int IdUsuarioEnviaCONTPAQ { get; set; }
        public string ClaveMonedaExtranjera { get; set; }
        public decimal ValorTipoCambio { get; set; }
        public decimal SubTotalBase { get; set; }
        public decimal ImporteDescuento { get; set; }
        public string UUIDFactura { get; set; }
        public string Serie { get; set; }
        /// <summary>
        /// Folio is read through ToString and then Convert.ToInt32 on the string. A DBNull
        /// therefore becomes an empty string and throws FormatException instead of falling back to
        /// 0.
        /// </summary>
        public int Folio { get; set; }
        public int IdCaja { get; set; }
        public bool CorteCaja { get; set; }
        /// <summary>
        /// Only ObtenerPedido fills this; the filtered query leaves it false.
        /// </summary>
        public bool Enviando { get; set; }

        /// <summary>
        /// Leaves strings null and dates at DateTime.MinValue. Both query methods start from here
        /// and overwrite most properties, so any property a query skips keeps these CLR defaults.
        /// </summary>
        public clPedido() {
        }

        /// <summary>
        /// Builds an item that carries only a response code and message, with every data field set
        /// to an empty string, 0, false or 1900-01-01.
        /// </summary>
        public clPedido(int pIdRespuesta, string pMensajeRespuesta)
        {
            IdRespuesta = pIdRespuesta;
            MensajeRespuesta = pMensajeRespuesta;

            IdPedido = 0;
            IdAlmacen = 0;
            Almacen = "";
            IdCliente = 0;
            NumeroCliente = "";
            RazonSocialCliente = "";
            IdVendedor = 0;
            UsuarioVendedor = "";
            // Day and month are both 1, so day-first and month-first cultures parse this to the
            // same date.
            FechaHoraAlta = DateTime.Parse("01/01/1900");
            FechaHoraCambio = DateTime.Parse("01/01/1900");
            SubTotal = 0;
            ImporteTotal = 0;
            ImporteImpuestos = 0;
            ImporteImpuestoEspeciales = 0;
            CantidadProductos = 0;
            EstatusPedido = "";
            IdEstatusPedido = 0;
            Referencia = "";
            Pagado = false;
            ModalidadPago = "";
            FolioFactura = "";
            IdEmpresa = 0;
            FechaHoraFactura = DateTime.Parse("01/01/1900");
            NombreEmpresa = "";
            PorcDescuentoCliente = 0;
            FechaHoraNC = DateTime.Parse("01/01/1900");
            FolioNC = "";
            RFCCliente = "";
            PorcentajeImpuestos = 0;
            IdUsuarioCambio = 0;
            IdUsuarioEnUso = 0;
            IdDocumentoCONTPAQ = 0;
            EnviadoACONTPAQ = false;
            PorcDescuento = 0;
            NombreCaja = "";
            IEPS = 0;
            Observaciones = "";
            AliasCliente = "";
            IdCiudad = 0;
            CiudadCliente = "";
            EstadoCliente = "";
            PaisCliente = "";
            IdClienteCONTPAQi = 0;
            IdAgenteCONTPAQi = 0;
            FechaHoraEnviadoCONTPAQ = DateTime.Parse("01/01/1900");
            IdUsuarioEnviaCONTPAQ = 0;
            ClaveMonedaExtranjera = "";
            ValorTipoCambio = 0;
            SubTotalBase = 0;
            ImporteDescuento = 0;
            UUIDFactura = "";
            Serie = "";
            Folio = 0;
            IdCaja = 0;
            CorteCaja = false;
            Enviando = false;
        }

        /// <summary>
        /// The parameters IdPedido, IdAlmacen and FechaHoraAlta hide this instance's properties of
        /// the same names, so inside the method those names mean the arguments. How FechaHoraAlta
        /// is matched is decided by Pedidos, not here.
        /// </summary>
        public List<clPedido> ObtenerPedidoPorPedidoPorAlmacenPorFechaHora(int idLicencia, int idUsuario, int IdPedido, int IdAlmacen, DateTime FechaHoraAlta)
        {
            List<clPedido> ListPedidos = new List<clPedido>();
            // Fetched before the try, so an exception from the query reaches the caller instead of
            // Sql.RegistrarError.
            DataTable dtLista = Pedidos.ObtenerPedidoPorPedidoPorAlmacenPorFechaHora(idLicencia, idUsuario,IdPedido, IdAlmacen,FechaHoraAlta);

            try
            {
                // Conversions run in initializer order. The first column that throws abandons this
                // row and every later row, and the catch below receives the exception.
                foreach (DataRow dr in dtLista.Rows)
                {

                    // Every conversion must succeed for the row to be added. Nullable columns use
                    // the DBNull ternaries, while IdEstatusPedido, IdEmpresa, IdUsuarioCambio,
                    // IdUsuarioEnUso, IdDocumentoCONTPAQ, IdClienteCONTPAQi, IdAgenteCONTPAQi and
                    // IdCaja go straight through Convert.ToInt32. Enviando is not read here.
                    ListPedidos.Add(new clPedido
                    {
                        IdRespuesta = 0,
                        MensajeRespuesta = "Exito!",

                        IdPedido = Convert.ToInt32(dr["IdPedido"]),
                        IdAlmacen = Convert.ToInt32(dr["IdAlmacen"]),
                        Almacen = dr["Almacen"].ToString(),
                        IdCliente = Convert.ToInt32(dr["IdCliente"]),
                        NumeroCliente = dr["NumeroCliente"].ToString(),
                        RazonSocialCliente = dr["RazonSocialCliente"].ToString(),
                        IdVendedor = Convert.ToInt32(dr["IdVendedor"]),
                        UsuarioVendedor = dr["UsuarioVendedor"].ToString(),
                        FechaHoraAlta = Convert.ToDateTime(dr["FechaHoraAlta"]),
                        FechaHoraCambio = Convert.ToDateTime(dr["FechaHoraCambio"]),
                        SubTotal = (dr["SubTotal"] == DBNull.Value) ? 0 : Convert.ToDecimal(dr["SubTotal"]),
                        ImporteTotal = (dr["ImporteTotal"] == DBNull.Value) ? 0 : Convert.ToDecimal(dr["ImporteTotal"]),
                        ImporteImpuestos = (dr["ImporteImpuestos"] == DBNull.Value) ? 0 : Convert.ToDecimal(dr["ImporteImpuestos"]),
                        ImporteImpuestoEspeciales = (dr["ImporteImpuestoEspeciales"] == DBNull.Value) ? 0 : Convert.ToDecimal(dr["ImporteImpuestoEspeciales"]),
                        CantidadProductos = (dr["CantidadProductos"] == DBNull.Value) ? 0 : Convert.ToDecimal(dr["CantidadProductos"]),
                        EstatusPedido = dr["EstatusPedido"].ToString(),
                        IdEstatusPedido = Convert.ToInt32(dr["IdEstatusPedido"]),
                        Referencia = dr["Referencia"].ToString(),
                        Pagado = Convert.ToBoolean(dr["Pagado"]),
                        ModalidadPago = dr["ModalidadPago"].ToString(),
                        FolioFactura = dr["FolioFactura"].ToString(),
                        IdEmpresa = Convert.ToInt32(dr["IdEmpresa"]),
                        FechaHoraFactura = (dr["FechaHoraFactura"] == DBNull.Value) ? DateTime.Parse("01/01/1900") : DateTime.Parse(dr["FechaHoraFactura"].ToString()),
                        NombreEmpresa = dr["NombreEmpresa"].ToString(),
                        PorcDescuentoCliente = (dr["PorcDescuentoCliente"] == DBNull.Value) ? 0 : Convert.ToDecimal(dr["PorcDescuentoCliente"]),
                        FechaHoraNC = (dr["FechaHoraNC"] == DBNull.Value) ? DateTime.Parse("01/01/1900") : DateTime.Parse(dr["FechaHoraNC"].ToString()),
                        FolioNC = dr["FolioNC"].ToString(),
                        RFCCliente = dr["RFCCliente"].ToString(),
                        PorcentajeImpuestos = (dr["PorcentajeImpuestos"] == DBNull.Value) ? 0 : Convert.ToDecimal(dr["PorcentajeImpuestos"]),
                        IdUsuarioCambio = Convert.ToInt32(dr["IdUsuarioCambio"]),
                        IdUsuarioEnUso = Convert.ToInt32(dr["IdUsuarioEnUso"]),
                        IdDocumentoCONTPAQ = Convert.ToInt32(dr["IdDocumentoCONTPAQ"]),
                        EnviadoACONTPAQ = Convert.ToBoolean(dr["EnviadoACONTPAQ"]),
                        PorcDescuento = Convert.ToDecimal(dr["PorcDescuento"]),
                        NombreCaja = dr["NombreCaja"].ToString(),
                        IEPS = Convert.ToDecimal(dr["IEPS"]),
                        Observaciones = dr["Observaciones"].ToString(),
                        AliasCliente = dr["AliasCliente"].ToString(),
                        IdCiudad = (dr["IdCiudad"] == DBNull.Value) ? 0 : Convert.ToInt32(dr["IdCiudad"]),
                        CiudadCliente = dr["CiudadCliente"].ToString(),
                        EstadoCliente = dr["EstadoCliente"].ToString(),
                        PaisCliente = dr["PaisCliente"].ToString(),
                        IdClienteCONTPAQi = Convert.ToInt32(dr["IdClienteCONTPAQi"]),
                        IdAgenteCONTPAQi = Convert.ToInt32(dr["IdAgenteCONTPAQi"]),
                        FechaHoraEnviadoCONTPAQ = (dr["FechaHoraEnviadoCONTPAQ"] == DBNull.Value) ? DateTime.Parse("01/01/1900") : DateTime.Parse(dr["FechaHoraEnviadoCONTPAQ"].ToString()),
                        IdUsuarioEnviaCONTPAQ = (dr["IdUsuarioEnviaCONTPAQ"] == DBNull.Value) ? 0 : Convert.ToInt32(dr["IdUsuarioEnviaCONTPAQ"]),
                        ClaveMonedaExtranjera = dr["ClaveMonedaExtranjera"].ToString(),
                        ValorTipoCambio = Convert.ToDecimal(dr["ValorTipoCambio"]),
                        SubTotalBase = (dr["SubTotalBase"] == DBNull.Value) ? 0 : Convert.ToDecimal(dr["SubTotalBase"]),
                        ImporteDescuento = (dr["ImporteDescuento"] == DBNull.Value) ? 0 : Convert.ToDecimal(dr["ImporteDescuento"]),
                        UUIDFactura = dr["UUIDFactura"].ToString(),
                        Serie = dr["Serie"].ToString(),
                        Folio = Convert.ToInt32(dr["Folio"].ToString()),
                        IdCaja = Convert.ToInt32(dr["IdCaja"]),
                        CorteCaja = Convert.ToBoolean(dr["CorteCaja"]),
                    });
                }
            }
            catch (Exception ex)
            {
                // Reports the licence, user, message, full exception text and this file's name.
                // The rows added before the failure are still returned, with nothing on the list
                // to show that rows were skipped.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "clPedido.cs");
            }

            return ListPedidos;
        }

        /// <summary>
        /// Same mapping as the filtered query plus Enviando, so this query's result also needs an
        /// Enviando column; the IdPedido parameter hides the property of that name.
        /// </summary>
        public List<clPedido> ObtenerPedido(int idLicencia, int idUsuario, int IdPedido)
        {
            List<clPedido> ListPedidos = new List<clPedido>();
            // Outside the try like the other fetch, so query exceptions propagate to the caller.
            DataTable dtLista = Pedidos.ObtenerPedido(idLicencia, idUsuario,IdPedido);

            try
            {
                // For an IdPedido that matches nothing, the loop does not run and an empty list
                // comes back, which looks the same as a first row that failed to convert.
                foreach (DataRow dr in dtLista.Rows)
                {

                    // Differs from the other mapper only in the final Enviando line, which uses
                    // Convert.ToBoolean and so throws on DBNull. Keep both initializers in step
                    // when a column is added or its null handling changes.
                    ListPedidos.Add(new clPedido
                    {
                        IdRespuesta = 0,
                        MensajeRespuesta = "Exito!",

                        IdPedido = Convert.ToInt32(dr["IdPedido"]),
                        IdAlmacen = Convert.ToInt32(dr["IdAlmacen"]),
                        Almacen = dr["Almacen"].ToString(),
                        IdCliente = Convert.ToInt32(dr["IdCliente"]),
                        NumeroCliente = dr["NumeroCliente"].ToString(),
                        RazonSocialCliente = dr["RazonSocialCliente"].ToString(),
                        IdVendedor = Convert.ToInt32(dr["IdVendedor"]),
                        UsuarioVendedor = dr["UsuarioVendedor"].ToString(),
                        FechaHoraAlta = Convert.ToDateTime(dr["FechaHoraAlta"]),
                        FechaHoraCambio = Convert.ToDateTime(dr["FechaHoraCambio"]),
                        SubTotal = (dr["SubTotal"] == DBNull.Value) ? 0 : Convert.ToDecimal(dr["SubTotal"]),
                        ImporteTotal = (dr["ImporteTotal"] == DBNull.Value) ? 0 : Convert.ToDecimal(dr["ImporteTotal"]),
                        ImporteImpuestos = (dr["ImporteImpuestos"] == DBNull.Value) ? 0 : Convert.ToDecimal(dr["ImporteImpuestos"]),
                        ImporteImpuestoEspeciales = (dr["ImporteImpuestoEspeciales"] == DBNull.Value) ? 0 : Convert.ToDecimal(dr["ImporteImpuestoEspeciales"]),
                        CantidadProductos = (dr["CantidadProductos"] == DBNull.Value) ? 0 : Convert.ToDecimal(dr["CantidadProductos"]),
                        EstatusPedido = dr["EstatusPedido"].ToString(),
                        IdEstatusPedido = Convert.ToInt32(dr["IdEstatusPedido"]),
                        Referencia = dr["Referencia"].ToString(),
                        Pagado = Convert.ToBoolean(dr["Pagado"]),
                        ModalidadPago = dr["ModalidadPago"].ToString(),
                        FolioFactura = dr["FolioFactura"].ToString(),
                        IdEmpresa = Convert.ToInt32(dr["IdEmpresa"]),
                        FechaHoraFactura = (dr["FechaHoraFactura"] == DBNull.Value) ? DateTime.Parse("01/01/1900") : DateTime.Parse(dr["FechaHoraFactura"].ToString()),
                        NombreEmpresa = dr["NombreEmpresa"].ToString(),
                        PorcDescuentoCliente = (dr["PorcDescuentoCliente"] == DBNull.Value) ? 0 : Convert.ToDecimal(dr["PorcDescuentoCliente"]),
                        FechaHoraNC = (dr["FechaHoraNC"] == DBNull.Value) ? DateTime.Parse("01/01/1900") : DateTime.Parse(dr["FechaHoraNC"].ToString()),
                        FolioNC = dr["FolioNC"].ToString(),
                        RFCCliente = dr["RFCCliente"].ToString(),
                        PorcentajeImpuestos = (dr["PorcentajeImpuestos"] == DBNull.Value) ? 0 : Convert.ToDecimal(dr["PorcentajeImpuestos"]),
                        IdUsuarioCambio = Convert.ToInt32(dr["IdUsuarioCambio"]),
                        IdUsuarioEnUso = Convert.ToInt32(dr["IdUsuarioEnUso"]),
                        IdDocumentoCONTPAQ = Convert.ToInt32(dr["IdDocumentoCONTPAQ"]),
                        EnviadoACONTPAQ = Convert.ToBoolean(dr["EnviadoACONTPAQ"]),
                        PorcDescuento = Convert.ToDecimal(dr["PorcDescuento"]),
                        NombreCaja = dr["NombreCaja"].ToString(),
                        IEPS = Convert.ToDecimal(dr["IEPS"]),
                        Observaciones = dr["Observaciones"].ToString(),
                        AliasCliente = dr["AliasCliente"].ToString(),
                        IdCiudad = (dr["IdCiudad"] == DBNull.Value) ? 0 : Convert.ToInt32(dr["IdCiudad"]),
                        CiudadCliente = dr["CiudadCliente"].ToString(),
                        EstadoCliente = dr["EstadoCliente"].ToString(),
                        PaisCliente = dr["PaisCliente"].ToString(),
                        IdClienteCONTPAQi = Convert.ToInt32(dr["IdClienteCONTPAQi"]),
                        IdAgenteCONTPAQi = Convert.ToInt32(dr["IdAgenteCONTPAQi"]),
                        FechaHoraEnviadoCONTPAQ = (dr["FechaHoraEnviadoCONTPAQ"] == DBNull.Value) ? DateTime.Parse("01/01/1900") : DateTime.Parse(dr["FechaHoraEnviadoCONTPAQ"].ToString()),
                        IdUsuarioEnviaCONTPAQ = (dr["IdUsuarioEnviaCONTPAQ"] == DBNull.Value) ? 0 : Convert.ToInt32(dr["IdUsuarioEnviaCONTPAQ"]),
                        ClaveMonedaExtranjera = dr["ClaveMonedaExtranjera"].ToString(),
                        ValorTipoCambio = Convert.ToDecimal(dr["ValorTipoCambio"]),
                        SubTotalBase = (dr["SubTotalBase"] == DBNull.Value) ? 0 : Convert.ToDecimal(dr["SubTotalBase"]),
                        ImporteDescuento = (dr["ImporteDescuento"] == DBNull.Value) ? 0 : Convert.ToDecimal(dr["ImporteDescuento"]),
                        UUIDFactura = dr["UUIDFactura"].ToString(),
                        Serie = dr["Serie"].ToString(),
                        Folio = Convert.ToInt32(dr["Folio"].ToString()),
                        IdCaja = Convert.ToInt32(dr["IdCaja"]),
                        CorteCaja = Convert.ToBoolean(dr["CorteCaja"]),
                        Enviando = Convert.ToBoolean(dr["Enviando"]),
                    });
                }
            }
            catch (Exception ex)
            {
                // The file name passed here does not say which of the two methods failed, but
                // ex.ToString() includes the stack trace.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "clPedido.cs");
            }

            // May hold zero, one or several orders, so callers expecting a single order must check
            // the count.
            return ListPedidos;
        }

    }
}
