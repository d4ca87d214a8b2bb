/*
 * Holds the totals of one cash-register cut and builds them from a database DataRow. ECorteCaja
 * carries document and cancellation totals, cash handed over and left, deposits, withdrawals and
 * pending credit. It also holds nested store, register and user objects, plus lists of payment
 * forms, skims and terminal payments. Its DataRow constructor, and the one in
 * ECorteCajaDevolucion, read a column only when Utilerias.ValidaColumna accepts it, and otherwise
 * fall back to 0, an empty string or 1 January 1900. Each of those two constructors then stamps
 * TipoCorteCaja as Venta or Devolucion. ECorteCajaReporte adds a time range, a report date and a
 * list of cut ids on top of the same fields.
 */
using System;
using System.Collections.Generic;
using System.Data;
using IxdeRex.Entidades;

namespace IxdeRex.Entidades
{
    /// <summary>
    /// One cut's figures; the derived classes reuse every field, so renaming or removing one here
    /// changes the returns cut and the report too.
    /// </summary>
    [Serializable()]
    public class ECorteCaja
    {
        public int IdCorteCaja { get; set; }
        public EAlmacen Almacen { get; set; }
        public ECaja Caja { get; set; }
        /// <summary>
        /// These totals use the generic word Documentos because the sales constructor fills them
        /// from the Ventas columns and the returns constructor from the Devoluciones columns.
        /// </summary>
        public decimal ImporteTotalDocumentos { get; set; }
        public int CantidadDocumentos { get; set; }
        public decimal ImporteTotalCancelado { get; set; }
        public int CantidadDocumentosCancelados { get; set; }
        public DateTime FechaCorte { get; set; }
        public DateTime FechaHoraAlta { get; set; }
        public DateTime FechaHoraCambio { get; set; }
        public decimal EfectivoEntregado { get; set; }
        public decimal EfectivoFinal { get; set; }
        public EUsuario UsuarioRealizaCorte { get; set; }
        public EUsuario UsuarioAlta { get; set; }
        public EUsuario UsuarioCambio { get; set; }
        public int IdEmpresa { get; set; }
        public decimal Cambio { get; set; }
        public decimal ImporteSaldoPendienteCredito { get; set; }
        /// <summary>
        /// Neither DataRow constructor reads importeTotalPagosDocumentosCredito, TotalEntregar or
        /// Faltante; they stay 0 until a caller sets them.
        /// </summary>
        public decimal importeTotalPagosDocumentosCredito { get; set; }
        public decimal Depositos { get; set; }
        public decimal Retiros { get; set; }
        public decimal TotalEntregar { get; set; }
        public decimal Faltante { get; set; }
        /// <summary>
        /// Only the DataRow constructors assign this; an object made with a parameterless
        /// constructor keeps the enum's default value.
        /// </summary>
        public ETipoCorteCaja TipoCorteCaja { get; set; }
        public bool Reimpresion { get; set; }
        public bool IncluirDetalles { get; set; }
        public bool IncluirDetallePagos { get; set; }

        public List<EFormaPagoCorteCaja> FormasPago { get; set; }
        public List<EFormaPagoCorteCaja> VentasEfectivoVendedor { get; set; }
        /// <summary>
        /// No constructor in this file creates VentasEfectivo, so it is null until a caller assigns
        /// a list; check for null before adding to it.
        /// </summary>
        public List<EFormaPagoCorteCaja> VentasEfectivo { get; set; }
        public List<ESkim> Skims { get; set; }
        public List<EPagoTerminalBancaria> PagosTerminales { get; set; }

        /// <summary>
        /// Creates every nested object and every list except VentasEfectivo, so callers can set
        /// Almacen.IdAlmacen or add to FormasPago without null checks.
        /// </summary>
        public ECorteCaja()
        {
            this.Almacen = new EAlmacen();
            this.Caja = new ECaja();
            this.UsuarioRealizaCorte = new EUsuario();
            this.UsuarioAlta = new EUsuario();
            this.UsuarioCambio = new EUsuario();
            this.FormasPago = new List<EFormaPagoCorteCaja>();
            this.VentasEfectivoVendedor = new List<EFormaPagoCorteCaja>();
            this.Skims = new List<ESkim>();
            this.PagosTerminales = new List<EPagoTerminalBancaria>();
        }
        /// <summary>
        /// Builds a sales cut from one result row; the nested objects and lists are created first
        /// because the assignments below write into Almacen, Caja and the three users. Missing
        /// columns are not errors: each field falls back to its default.
        /// </summary>
        public ECorteCaja(DataRow dr)
        {
            this.Almacen = new EAlmacen();
            this.Caja = new ECaja();
            this.UsuarioRealizaCorte = new EUsuario();
            this.UsuarioAlta = new EUsuario();
            this.UsuarioCambio = new EUsuario();
            this.FormasPago = new List<EFormaPagoCorteCaja>();
            this.VentasEfectivoVendedor = new List<EFormaPagoCorteCaja>();
            this.Skims = new List<ESkim>();
            this.PagosTerminales = new List<EPagoTerminalBancaria>();
            // Every line follows the same pattern: if ValidaColumna rejects the column, the
            // fallback is used; otherwise the value goes through Convert, which throws if the
            // stored value cannot be converted.
            this.IdCorteCaja = !Utilerias.ValidaColumna(dr, "IdCorteCaja") ? 0 : Convert.ToInt32(dr["IdCorteCaja"]);
            // The row's column names differ from the property names here: ImporteTotalVentas feeds
            // ImporteTotalDocumentos and CantidadVentas feeds CantidadDocumentos.
            this.ImporteTotalDocumentos = !Utilerias.ValidaColumna(dr, "ImporteTotalVentas") ? 0 : Convert.ToDecimal(dr["ImporteTotalVentas"]);
            this.CantidadDocumentos = !Utilerias.ValidaColumna(dr, "CantidadVentas") ? 0 : Convert.ToInt32(dr["CantidadVentas"]);
            this.ImporteTotalCancelado = !Utilerias.ValidaColumna(dr, "ImporteTotalCancelado") ? 0 : Convert.ToDecimal(dr["ImporteTotalCancelado"]);
            this.CantidadDocumentosCancelados = !Utilerias.ValidaColumna(dr, "CantidadVentasCanceladas") ? 0 : Convert.ToInt32(dr["CantidadVentasCanceladas"]);
            // Dates are turned into text and parsed back with Convert.ToDateTime(string), which
            // uses the current culture, so the row text must match that culture's date format;
            // 1900-01-01 marks a missing date.
            this.FechaCorte = !Utilerias.ValidaColumna(dr, "FechaCorte") ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaCorte"].ToString());
            this.FechaHoraAlta = !Utilerias.ValidaColumna(dr, "FechaHoraAlta") ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraAlta"].ToString());
            this.EfectivoEntregado = !Utilerias.ValidaColumna(dr, "EfectivoEntregado") ? 0 : Convert.ToDecimal(dr["EfectivoEntregado"]);
            this.EfectivoFinal = !Utilerias.ValidaColumna(dr, "EfectivoFinal") ? 0 : Convert.ToDecimal(dr["EfectivoFinal"]);
            this.Cambio = !Utilerias.ValidaColumna(dr, "Cambio") ? 0 : Convert.ToDecimal(dr["Cambio"]);
            this.Depositos = !Utilerias.ValidaColumna(dr, "Depositos") ? 0 : Convert.ToDecimal(dr["Depositos"]);
            this.Retiros = !Utilerias.ValidaColumna(dr, "Retiros") ? 0 : Convert.ToDecimal(dr["Retiros"]);
            this.ImporteSaldoPendienteCredito = !Utilerias.ValidaColumna(dr, "ImporteSaldoPendienteCredito") ? 0 : Convert.ToDecimal(dr["ImporteSaldoPendienteCredito"]);
            this.FechaHoraCambio = !Utilerias.ValidaColumna(dr, "FechaHoraCambio") ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraCambio"].ToString());
            this.IdEmpresa = !Utilerias.ValidaColumna(dr, "IdEmpresa") ? 0 : Convert.ToInt32(dr["IdEmpresa"]);
            // Only the id and name of each nested store, register and user are filled; their other
            // members keep whatever their own constructors give them.
            this.Almacen.IdAlmacen = !Utilerias.ValidaColumna(dr, "IdAlmacen") ? 0 : Convert.ToInt32(dr["IdAlmacen"]);
            this.Almacen.Almacen = !Utilerias.ValidaColumna(dr, "Almacen") ? "" : dr["Almacen"].ToString();
            this.Caja.IdCaja = !Utilerias.ValidaColumna(dr, "IdCaja") ? 0 : Convert.ToInt32(dr["IdCaja"]);
            this.Caja.Nombre = !Utilerias.ValidaColumna(dr, "NombreCaja") ? "" : dr["NombreCaja"].ToString();
            this.UsuarioRealizaCorte.IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuarioRealizaCorte") ? 0 : Convert.ToInt32(dr["IdUsuarioRealizaCorte"]);
            this.UsuarioRealizaCorte.Usuario = !Utilerias.ValidaColumna(dr, "UsuarioRealizaCorte") ? "" : dr["UsuarioRealizaCorte"].ToString();
            this.UsuarioAlta.IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuarioAlta") ? 0 : Convert.ToInt32(dr["IdUsuarioAlta"]);
            this.UsuarioAlta.Usuario = !Utilerias.ValidaColumna(dr, "UsuarioAlta") ? "" : dr["UsuarioAlta"].ToString();
            this.UsuarioCambio.IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuarioCambio") ? 0 : Convert.ToInt32(dr["IdUsuarioCambio"]);
            this.UsuarioCambio.Usuario = !Utilerias.ValidaColumna(dr, "UsuarioCambio") ? "" : dr["UsuarioCambio"].ToString();

            // Marks this as a sales cut, unlike the returns constructor below.
            this.TipoCorteCaja = ETipoCorteCaja.Venta;
        }
    }

    /// <summary>
    /// Cut over returns instead of sales; its constructors call the ECorteCaja parameterless
    /// constructor first, so the lists already exist and only the nested objects are created again.
    /// </summary>
    public class ECorteCajaDevolucion : ECorteCaja
    {
        /// <summary>
        /// Replaces the nested objects made by the base constructor with new empty ones;
        /// TipoCorteCaja is not set here.
        /// </summary>
        public ECorteCajaDevolucion()
        {
            this.Almacen = new EAlmacen();
            this.Caja = new ECaja();
            this.UsuarioRealizaCorte = new EUsuario();
            this.UsuarioAlta = new EUsuario();
            this.UsuarioCambio = new EUsuario();
        }
        /// <summary>
        /// Builds a returns cut from one row with the same fallback rules as the sales constructor,
        /// but reads returns-specific column names and skips every cash column.
        /// </summary>
        public ECorteCajaDevolucion(DataRow dr)
        {
            this.Almacen = new EAlmacen();
            this.Caja = new ECaja();
            this.UsuarioRealizaCorte = new EUsuario();
            this.UsuarioAlta = new EUsuario();
            this.UsuarioCambio = new EUsuario();
            // IdCorteCaja comes from IdCorteCajaDevolucion, ImporteTotalDocumentos from
            // ImporteTotal and the counts from CantidadDevoluciones and
            // CantidadDevolucionesCanceladas.
            this.IdCorteCaja = !Utilerias.ValidaColumna(dr, "IdCorteCajaDevolucion") ? 0 : Convert.ToInt32(dr["IdCorteCajaDevolucion"]);
            this.ImporteTotalDocumentos = !Utilerias.ValidaColumna(dr, "ImporteTotal") ? 0 : Convert.ToDecimal(dr["ImporteTotal"]);
            this.CantidadDocumentos = !Utilerias.ValidaColumna(dr, "CantidadDevoluciones") ? 0 : Convert.ToInt32(dr["CantidadDevoluciones"]);
            this.ImporteTotalCancelado = !Utilerias.ValidaColumna(dr, "ImporteTotalCancelado") ? 0 : Convert.ToDecimal(dr["ImporteTotalCancelado"]);
            this.CantidadDocumentosCancelados = !Utilerias.ValidaColumna(dr, "CantidadDevolucionesCanceladas") ? 0 : Convert.ToInt32(dr["CantidadDevolucionesCanceladas"]);
            // EfectivoEntregado, EfectivoFinal, Cambio, Depositos, Retiros and
            // ImporteSaldoPendienteCredito are not read here, so they stay 0.
            this.FechaCorte = !Utilerias.ValidaColumna(dr, "FechaCorte") ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaCorte"].ToString());
            this.FechaHoraAlta = !Utilerias.ValidaColumna(dr, "FechaHoraAlta") ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraAlta"].ToString());
            this.FechaHoraCambio = !Utilerias.ValidaColumna(dr, "FechaHoraCambio") ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraCambio"].ToString());
            this.IdEmpresa = !Utilerias.ValidaColumna(dr, "IdEmpresa") ? 0 : Convert.ToInt32(dr["IdEmpresa"]);
            this.Almacen.IdAlmacen = !Utilerias.ValidaColumna(dr, "IdAlmacen") ? 0 : Convert.ToInt32(dr["IdAlmacen"]);
            this.Almacen.Almacen = !Utilerias.ValidaColumna(dr, "Almacen") ? "" : dr["Almacen"].ToString();
            this.Caja.IdCaja = !Utilerias.ValidaColumna(dr, "IdCaja") ? 0 : Convert.ToInt32(dr["IdCaja"]);
            this.Caja.Nombre = !Utilerias.ValidaColumna(dr, "NombreCaja") ? "" : dr["NombreCaja"].ToString();
            this.UsuarioRealizaCorte.IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuarioRealizaCorte") ? 0 : Convert.ToInt32(dr["IdUsuarioRealizaCorte"]);
            this.UsuarioRealizaCorte.Usuario = !Utilerias.ValidaColumna(dr, "UsuarioRealizaCorte") ? "" : dr["UsuarioRealizaCorte"].ToString();
            this.UsuarioAlta.IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuarioAlta") ? 0 : Convert.ToInt32(dr["IdUsuarioAlta"]);
            this.UsuarioAlta.Usuario = !Utilerias.ValidaColumna(dr, "UsuarioAlta") ? "" : dr["UsuarioAlta"].ToString();
            this.UsuarioCambio.IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuarioCambio") ? 0 : Convert.ToInt32(dr["IdUsuarioCambio"]);
            this.UsuarioCambio.Usuario = !Utilerias.ValidaColumna(dr, "UsuarioCambio") ? "" : dr["UsuarioCambio"].ToString();

            // Marks this as a returns cut.
            this.TipoCorteCaja = ETipoCorteCaja.Devolucion;
        }
    }

    /// <summary>
    /// Cut data used for a report, extended with a time window, a report date and the ids of the
    /// cuts it covers.
    /// </summary>
    public class ECorteCajaReporte : ECorteCaja
    {
        public DateTime HoraInicio { get; set; }
        public DateTime HoraFin { get; set; }
        public DateTime FechaReporte { get; set; }
        /// <summary>
        /// Cut ids are held as strings, not ints; nothing in this class fills this array.
        /// </summary>
        public string[] LstIdsCortesCaja { get; set; }

        /// <summary>
        /// Runs after the base constructor, which has already created Skims and PagosTerminales;
        /// this one replaces the nested objects and the FormasPago and VentasEfectivoVendedor lists
        /// with new empty ones.
        /// </summary>
        public ECorteCajaReporte()
        {
            this.Almacen = new EAlmacen();
            this.Caja = new ECaja();
            this.UsuarioRealizaCorte = new EUsuario();
            this.UsuarioAlta = new EUsuario();
            this.UsuarioCambio = new EUsuario();
            this.FormasPago = new List<EFormaPagoCorteCaja>();
            this.VentasEfectivoVendedor = new List<EFormaPagoCorteCaja>();
        }
    }

}
