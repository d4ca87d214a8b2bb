/*
 * Holds one purchase document, with its warehouse, supplier, status, currency and the users who
 * created, changed and received it, and implements IDocumentoComercial. Both constructors create
 * each nested object first so that later code can set its members directly. The DataRow
 * constructor then copies a flat query row into the scalar properties and into those nested
 * objects. Every column read goes through Utilerias.ValidaColumna first, and when that check fails
 * the property takes a fixed default without touching the row: 0 for numbers, an empty string for
 * text, false for flags and 1 January 1900 for dates.
 */
using System;
using System.Data;
using IxdeRex.Entidades.Sincronizaciones.Interfaces;

namespace IxdeRex.Entidades
{
    public class ECompra: IDocumentoComercial
    {
        public int IdCompra { get; set; }
        public EEstatusCompra EstatusCompra { get; set; }
        public EAlmacen Almacen { get; set; }
        public EProveedor Proveedor { get; set; }
        public DateTime FechaCompra { get; set; }
        public string Referencia { get; set; }
        public string UUIDFactura { get; set; }
        public string FolioFactura { get; set; }
        public string SerieFactura { get; set; }
        public decimal ImporteTotal { get; set; }
        public decimal SubTotal { get; set; }
        public decimal Descuento { get; set; }
        public string Observaciones { get; set; }
        public EUsuario UsuarioAlta { get; set; }
        public DateTime FechaHoraAlta { get; set; }
        public EUsuario UsuarioCambio { get; set; }
        public DateTime FechaHoraCambio { get; set; }
        public EUsuario UsuarioIngresoAlmacen { get; set; }
        public DateTime FechaHoraIngresoAlmacen { get; set; }
        public DateTime FechaEntrega { get; set; }
        public EMoneda Moneda { get; set; }
        public decimal ValorTipoCambio { get; set; }
        public decimal PorcDescuento { get; set; }
        public bool EnUso { get; set; }
        public int IdUsuarioEnUso { get; set; }
        public decimal ImporteImpuestos { get; set; }
        public decimal ImporteImpuestosEspeciales { get; set; }
        /// <summary>
        /// Unlike Descuento, neither constructor fills ImporteDescuento, so it is 0 after being
        /// built from a row until a caller sets it.
        /// </summary>
        public decimal ImporteDescuento { get; set; }
        public decimal PorcDescuentoProveedor { get; set; }
        public decimal CantidadProductos { get; set; }
        public bool InventarioAfectado { get; set; }
        public decimal MargenUtilidad { get; set; }
        /// <summary>
        /// Serie and Folio are separate from SerieFactura and FolioFactura, and the row constructor
        /// reads neither of them, so Serie stays null and Folio stays 0 after construction.
        /// </summary>
        public string Serie { get; set; }
        public int Folio { get; set; }
        //Atributos adicionales
        public bool Enviando { get; set; }
        /// <summary>
        /// Like Enviando, the properties IdDocumentoCONTPAQ, EnviadoACONTPAQ and
        /// NumeroDecimalesEmpresa are read by neither constructor, so they start as false or 0 and
        /// must be set by the caller.
        /// </summary>
        public int IdDocumentoCONTPAQ { get; set; }
        public bool EnviadoACONTPAQ { get; set; }
        public int NumeroDecimalesEmpresa { get; set; }

        /// <summary>
        /// String properties are not initialised here, so Referencia, Observaciones and the invoice
        /// fields are null on a new instance, while the DataRow constructor gives them an empty
        /// string; dates here are DateTime.MinValue rather than 1 January 1900.
        /// </summary>
        public ECompra()
        {
            EstatusCompra = new EEstatusCompra();
            Almacen = new EAlmacen();
            Proveedor = new EProveedor();
            UsuarioAlta = new EUsuario();
            UsuarioCambio = new EUsuario();
            UsuarioIngresoAlmacen = new EUsuario();
            Moneda = new EMoneda();
        }

        /// <summary>
        /// Each property falls back to its default on its own, so a column rejected by
        /// ValidaColumna affects only that property and the rest are still read. A value that
        /// passes the check but cannot be converted, such as text in ImporteTotal, makes the
        /// Convert call throw.
        /// </summary>
        public ECompra(DataRow dr)
        {
            EstatusCompra = new EEstatusCompra();
            Almacen = new EAlmacen();
            Proveedor = new EProveedor();
            UsuarioAlta = new EUsuario();
            UsuarioCambio = new EUsuario();
            UsuarioIngresoAlmacen = new EUsuario();
            Moneda = new EMoneda();

            IdCompra = !Utilerias.ValidaColumna(dr, "IdCompra", false) ? 0 : Convert.ToInt32(dr["IdCompra"]);
            // 1 January 1900 marks a date that was not read, so code testing for an unset date
            // must compare with this value and not with DateTime.MinValue.
            FechaCompra = !Utilerias.ValidaColumna(dr, "FechaCompra", false) ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaCompra"]);
            Referencia = !Utilerias.ValidaColumna(dr, "Referencia", false) ? "" : dr["Referencia"].ToString();
            UUIDFactura = !Utilerias.ValidaColumna(dr, "UUIDFactura", false) ? "" : dr["UUIDFactura"].ToString();
            FolioFactura = !Utilerias.ValidaColumna(dr, "FolioFactura", false) ? "" : dr["FolioFactura"].ToString();
            SerieFactura = !Utilerias.ValidaColumna(dr, "SerieFactura", false) ? "" : dr["SerieFactura"].ToString();
            ImporteTotal = !Utilerias.ValidaColumna(dr, "ImporteTotal", false) ? 0.0m : Convert.ToDecimal(dr["ImporteTotal"]);
            SubTotal = !Utilerias.ValidaColumna(dr, "SubTotal", false) ? 0.0m : Convert.ToDecimal(dr["SubTotal"]);
            Descuento = !Utilerias.ValidaColumna(dr, "Descuento", false) ? 0.0m : Convert.ToDecimal(dr["Descuento"]);
            Observaciones = !Utilerias.ValidaColumna(dr, "Observaciones", false) ? "" : dr["Observaciones"].ToString();
            FechaHoraIngresoAlmacen = !Utilerias.ValidaColumna(dr, "FechaHoraIngresoAlmacen", false) ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraIngresoAlmacen"]);            
            FechaEntrega = !Utilerias.ValidaColumna(dr, "FechaEntrega", false) ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaEntrega"]);
            ValorTipoCambio = !Utilerias.ValidaColumna(dr, "ValorTipoCambio", false) ? 0.0m : Convert.ToDecimal(dr["ValorTipoCambio"]);
            PorcDescuento = !Utilerias.ValidaColumna(dr, "PorcDescuento", false) ? 0.0m : Convert.ToDecimal(dr["PorcDescuento"]);
            FechaHoraAlta = !Utilerias.ValidaColumna(dr, "FechaHoraAlta", false) ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraAlta"]);
            FechaHoraCambio = !Utilerias.ValidaColumna(dr, "FechaHoraCambio", false) ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraCambio"]);
            // The && short-circuits, so Convert.ToBoolean runs only after ValidaColumna passes;
            // otherwise EnUso is false.
            EnUso = (Utilerias.ValidaColumna(dr, "EnUso", false) && Convert.ToBoolean(dr["EnUso"]));
            IdUsuarioEnUso = !Utilerias.ValidaColumna(dr, "IdUsuarioEnUso", false) ? 0 : Convert.ToInt32(dr["IdUsuarioEnUso"]);
            ImporteImpuestos = !Utilerias.ValidaColumna(dr, "ImporteImpuestos", false) ? 0.0m : Convert.ToDecimal(dr["ImporteImpuestos"]);
            ImporteImpuestosEspeciales = !Utilerias.ValidaColumna(dr, "ImporteImpuestosEspeciales", false) ? 0.0m : Convert.ToDecimal(dr["ImporteImpuestosEspeciales"]);
            PorcDescuentoProveedor = !Utilerias.ValidaColumna(dr, "PorcDescuentoProveedor", false) ? 0.0m : Convert.ToDecimal(dr["PorcDescuentoProveedor"]);
            CantidadProductos = !Utilerias.ValidaColumna(dr, "CantidadProductos", false) ? 0.0m : Convert.ToDecimal(dr["CantidadProductos"]);
            InventarioAfectado = (Utilerias.ValidaColumna(dr, "InventarioAfectado", false) && Convert.ToBoolean(dr["InventarioAfectado"]));
            MargenUtilidad = !Utilerias.ValidaColumna(dr, "MargenUtilidad", false) ? 0.0m : Convert.ToDecimal(dr["MargenUtilidad"]);

            //Almacén
            Almacen.IdAlmacen = !Utilerias.ValidaColumna(dr, "IdAlmacen", false) ? 0 : Convert.ToInt32(dr["IdAlmacen"]);
            Almacen.Almacen = !Utilerias.ValidaColumna(dr, "Almacen", false) ? "" : dr["Almacen"].ToString();
            // Writes through Almacen.Empresa, which this class does not create, so this line
            // depends on EAlmacen providing that object; if it is null, the line throws
            // NullReferenceException.
            Almacen.Empresa.IdEmpresa = !Utilerias.ValidaColumna(dr, "IdEmpresa", false) ? 0 : Convert.ToInt32(dr["IdEmpresa"]);
            //EstatusCompra
            EstatusCompra.IdEstatusCompra = !Utilerias.ValidaColumna(dr, "IdEstatusCompra", false) ? 0 : Convert.ToInt32(dr["IdEstatusCompra"]);
            EstatusCompra.EstatusCompra = !Utilerias.ValidaColumna(dr, "EstatusCompra", false) ? "" : dr["EstatusCompra"].ToString();
            //Proveedor
            Proveedor.IdProveedor = !Utilerias.ValidaColumna(dr, "IdProveedor", false) ? 0 : Convert.ToInt32(dr["IdProveedor"]);
            Proveedor.AliasProveedor = !Utilerias.ValidaColumna(dr, "AliasProveedor", false) ? "" : dr["AliasProveedor"].ToString();
            // Supplier columns carry a Proveedor suffix in the row, RazonSocialProveedor and
            // RFCProveedor, while the properties do not, so renaming a query column means changing
            // the string here as well.
            Proveedor.RazonSocial = !Utilerias.ValidaColumna(dr, "RazonSocialProveedor", false) ? "" : dr["RazonSocialProveedor"].ToString();
            Proveedor.RFC = !Utilerias.ValidaColumna(dr, "RFCProveedor", false) ? "" : dr["RFCProveedor"].ToString();
            Proveedor.DesglosarImpuestos = (Utilerias.ValidaColumna(dr, "DesglosarImpuestos", false) && Convert.ToBoolean(dr["DesglosarImpuestos"]));
            //UsuarioIngresoAlmacen
            UsuarioIngresoAlmacen.IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuarioIngresoAlmacen", false) ? 0 : Convert.ToInt32(dr["IdUsuarioIngresoAlmacen"]);
            UsuarioIngresoAlmacen.Usuario = !Utilerias.ValidaColumna(dr, "UsuarioIngresoAlmacen", false) ? "" : dr["UsuarioIngresoAlmacen"].ToString();
            //Moneda
            Moneda.IdMoneda = !Utilerias.ValidaColumna(dr, "IdMoneda", false) ? 0 : Convert.ToInt32(dr["IdMoneda"]);
            // Moneda.Clave is read from ClaveMonedaExtranjera. Only IdMoneda and this key come
            // from the row, and every other Moneda member keeps what EMoneda's constructor gave
            // it.
            Moneda.Clave = !Utilerias.ValidaColumna(dr, "ClaveMonedaExtranjera", false) ? "" : dr["ClaveMonedaExtranjera"].ToString();
            //UsuarioAlta
            UsuarioAlta.IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuarioAlta", false) ? 0 : Convert.ToInt32(dr["IdUsuarioAlta"]);
            UsuarioAlta.Usuario = !Utilerias.ValidaColumna(dr, "UsuarioAlta", false) ? "" : dr["UsuarioAlta"].ToString();
            //UsuarioCambio
            UsuarioCambio.IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuarioCambio", false) ? 0 : Convert.ToInt32(dr["IdUsuarioCambio"]);
            UsuarioCambio.Usuario = !Utilerias.ValidaColumna(dr, "UsuarioCambio", false) ? "" : dr["UsuarioCambio"].ToString();
        }
    }
}
