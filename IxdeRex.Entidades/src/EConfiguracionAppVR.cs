/*
 * Holds the settings for one sales-app setup: seven remission text lines, observations and a logo,
 * column-visibility and printing flags, a printer name, a cash register, a company, a user with a
 * role, and audit data. The DataRow constructor copies a flat row into these properties and into
 * the nested Caja, Usuario, Empresa and audit-user objects. For each column it falls back to 0, an
 * empty string, false or 1 January 1900 when Utilerias.ValidaColumna rejects it. Binary columns
 * are turned into Base64 text, so the entity carries images as strings rather than byte arrays.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    public class EConfiguracionAppVR
    {
        public int IdConfigAppVR { get; set; }
        /// <summary>
        /// IdRol is a plain id here, while Usuario.Rol.IdRol is filled from the same column, so
        /// both hold the same number after the row constructor.
        /// </summary>
        public int IdRol { get; set; }
        public EUsuario Usuario { get; set; }
        public bool FotosVenta { get; set; }
        /// <summary>
        /// Holds Base64 text, not bytes, because the row constructor encodes the Blob column; for
        /// example, bytes 0x01 0x02 0x03 become "AQID".
        /// </summary>
        public string BinLogoRemision { get; set; }
        public string Linea1Remision { get; set; }
        public string Linea2Remision { get; set; }
        public string Linea3Remision { get; set; }
        public string Linea4Remision { get; set; }
        public string Linea5Remision { get; set; }
        public string Linea6Remision { get; set; }
        public string Linea7Remision { get; set; }
        public string ObservacionesRemision { get; set; }
        public bool ColInicialVenta { get; set; }
        public bool ColActualVenta { get; set; }
        public bool ColCambiosVenta { get; set; }
        public bool ColSurtidoVenta { get; set; }
        public bool ColPrecioProductoVenta { get; set; }
        public bool ColNumeroProductoVenta { get; set; }
        public bool ColProductoVenta { get; set; }
        public bool ColDescripcionProductoVenta { get; set; }
        public bool MostrarTodosProductosEnVenta { get; set; }
        public bool ImpresionRemision { get; set; }
        public bool ImpresionTicket { get; set; }
        public bool EditarPrecioProductoEnVenta { get; set; }
        public EUsuario UsuarioAlta { get; set; }
        public DateTime FechaHoraAlta { get; set; }
        public EUsuario UsuarioCambio { get; set; }
        public DateTime FechaHoraCambio { get; set; }
        public ECaja Caja { get; set; }
        public string Impresora { get; set; }
        public bool Baja { get; set; }
        public EEmpresa Empresa { get; set; }

        /// <summary>
        /// Sets every text property to an empty string so that none is null, and creates Caja,
        /// Empresa and the three users empty; the booleans and ids keep their type defaults.
        /// </summary>
        public EConfiguracionAppVR()
        {
            Usuario = new EUsuario();
            UsuarioAlta = new EUsuario();
            UsuarioCambio = new EUsuario();
            Caja = new ECaja();
            BinLogoRemision = "";
            Linea1Remision = "";
            Linea2Remision = "";
            Linea3Remision = "";
            Linea4Remision = "";
            Linea5Remision = "";
            Linea6Remision = "";
            Linea7Remision = "";
            ObservacionesRemision = "";
            Impresora = "";
            Empresa = new EEmpresa();
        }

        /// <summary>
        /// Creates the nested objects first because later lines assign to their members.
        /// Usuario.Rol is not created here, so those lines depend on EUsuario providing it.
        /// </summary>
        public EConfiguracionAppVR(DataRow dr)
        {
            Usuario = new EUsuario();
            UsuarioAlta = new EUsuario();
            UsuarioCambio = new EUsuario();
            Caja = new ECaja();
            Empresa = new EEmpresa();

            IdConfigAppVR = !Utilerias.ValidaColumna(dr, "IdConfigAppVR", false) ? 0 : Convert.ToInt32(dr["IdConfigAppVR"]);
            IdRol = !Utilerias.ValidaColumna(dr, "IdRol", false) ? 0 : Convert.ToInt32(dr["IdRol"]);
            FotosVenta = Utilerias.ValidaColumna(dr, "FotosVenta", false) && Convert.ToBoolean(dr["FotosVenta"]);
            // The Blob value is cast directly to byte[], so a value of any other type that passes
            // ValidaColumna throws InvalidCastException. A rejected column gives an empty string.
            BinLogoRemision = !Utilerias.ValidaColumna(dr, "Blob", false) ? "" : Convert.ToBase64String((byte[])dr["Blob"]);
            Linea1Remision = !Utilerias.ValidaColumna(dr, "Linea1Remision", false) ? "" : dr["Linea1Remision"].ToString();
            Linea2Remision = !Utilerias.ValidaColumna(dr, "Linea2Remision", false) ? "" : dr["Linea2Remision"].ToString();
            Linea3Remision = !Utilerias.ValidaColumna(dr, "Linea3Remision", false) ? "" : dr["Linea3Remision"].ToString();
            Linea4Remision = !Utilerias.ValidaColumna(dr, "Linea4Remision", false) ? "" : dr["Linea4Remision"].ToString();
            Linea5Remision = !Utilerias.ValidaColumna(dr, "Linea5Remision", false) ? "" : dr["Linea5Remision"].ToString();
            Linea6Remision = !Utilerias.ValidaColumna(dr, "Linea6Remision", false) ? "" : dr["Linea6Remision"].ToString();
            Linea7Remision = !Utilerias.ValidaColumna(dr, "Linea7Remision", false) ? "" : dr["Linea7Remision"].ToString();
            ObservacionesRemision = !Utilerias.ValidaColumna(dr, "ObservacionesRemision", false) ? "" : dr["ObservacionesRemision"].ToString();
            ColInicialVenta = Utilerias.ValidaColumna(dr, "ColInicialVenta", false) && Convert.ToBoolean(dr["ColInicialVenta"]);
            ColActualVenta = Utilerias.ValidaColumna(dr, "ColActualVenta", false) && Convert.ToBoolean(dr["ColActualVenta"]);
            ColCambiosVenta = Utilerias.ValidaColumna(dr, "ColCambiosVenta", false) && Convert.ToBoolean(dr["ColCambiosVenta"]);
            ColSurtidoVenta = Utilerias.ValidaColumna(dr, "ColSurtidoVenta", false) && Convert.ToBoolean(dr["ColSurtidoVenta"]);
            ColPrecioProductoVenta = Utilerias.ValidaColumna(dr, "ColPrecioProductoVenta", false) && Convert.ToBoolean(dr["ColPrecioProductoVenta"]);
            ColNumeroProductoVenta = Utilerias.ValidaColumna(dr, "ColNumeroProductoVenta", false) && Convert.ToBoolean(dr["ColNumeroProductoVenta"]);
            ColProductoVenta = Utilerias.ValidaColumna(dr, "ColProductoVenta", false) && Convert.ToBoolean(dr["ColProductoVenta"]);
            ColDescripcionProductoVenta = Utilerias.ValidaColumna(dr, "ColDescripcionProductoVenta", false) && Convert.ToBoolean(dr["ColDescripcionProductoVenta"]);
            MostrarTodosProductosEnVenta = Utilerias.ValidaColumna(dr, "MostrarTodosProductosEnVenta", false) && Convert.ToBoolean(dr["MostrarTodosProductosEnVenta"]);
            ImpresionRemision = Utilerias.ValidaColumna(dr, "ImpresionRemision", false) && Convert.ToBoolean(dr["ImpresionRemision"]);
            ImpresionTicket = Utilerias.ValidaColumna(dr, "ImpresionTicket", false) && Convert.ToBoolean(dr["ImpresionTicket"]);
            EditarPrecioProductoEnVenta = Utilerias.ValidaColumna(dr, "EditarPrecioProductoEnVenta", false) && Convert.ToBoolean(dr["EditarPrecioProductoEnVenta"]);
            Impresora = !Utilerias.ValidaColumna(dr, "Impresora", false) ? "" : dr["Impresora"].ToString();
            //Caja
            Caja.IdCaja = !Utilerias.ValidaColumna(dr, "IdCaja", false) ? 0 : Convert.ToInt32(dr["IdCaja"]);
            Caja.Nombre = !Utilerias.ValidaColumna(dr, "NombreCaja", false) ? "" : dr["NombreCaja"].ToString();
            //Usuario
            Usuario.IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuario", false) ? 0 : Convert.ToInt32(dr["IdUsuario"]);
            Usuario.Usuario = !Utilerias.ValidaColumna(dr, "Usuario", false) ? "" : dr["Usuario"].ToString();
            // The user's display name comes from NombreUsuario here, whereas
            // EConfiguracionAppCatalogo reads a plain Nombre column for the same property.
            Usuario.Nombre = !Utilerias.ValidaColumna(dr, "NombreUsuario", false) ? "" : dr["NombreUsuario"].ToString();
            // URLImagenPerfil receives Base64 text of the BlobUsuario bytes rather than a link, so
            // code reading it gets encoded image data. A value of another type throws on the cast.
            Usuario.URLImagenPerfil = !Utilerias.ValidaColumna(dr, "BlobUsuario", false) ? "" : Convert.ToBase64String((byte[])dr["BlobUsuario"]);
            Usuario.Rol.IdRol = !Utilerias.ValidaColumna(dr, "IdRol", false) ? 0 : Convert.ToInt32(dr["IdRol"]);
            Usuario.Rol.Rol = !Utilerias.ValidaColumna(dr, "Rol", false) ? "" : dr["Rol"].ToString();
            Usuario.Rol.Descripcion = !Utilerias.ValidaColumna(dr, "DescripcionRol", false) ? "" : dr["DescripcionRol"].ToString();
            //UsuarioAlta
            UsuarioAlta.IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuarioAlta", false) ? 0 : Convert.ToInt32(dr["IdUsuarioAlta"]);
            UsuarioAlta.Usuario = !Utilerias.ValidaColumna(dr, "UsuarioAlta", false) ? "" : dr["UsuarioAlta"].ToString();
            // Audit dates fall back to 1 January 1900 when not read, the same marker used for
            // every date in these entities.
            FechaHoraAlta = !Utilerias.ValidaColumna(dr, "FechaHoraAlta", false) ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraAlta"]);
            //UsuarioCambio
            UsuarioCambio.IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuarioCambio", false) ? 0 : Convert.ToInt32(dr["IdUsuarioCambio"]);
            UsuarioCambio.Usuario = !Utilerias.ValidaColumna(dr, "UsuarioCambio", false) ? "" : dr["UsuarioCambio"].ToString();
            FechaHoraCambio = !Utilerias.ValidaColumna(dr, "FechaHoraCambio", false) ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraCambio"]);
            Baja = Utilerias.ValidaColumna(dr, "Baja", false) && Convert.ToBoolean(dr["Baja"]);
            // Empresa gets only an id and a name from the row, and its other members keep what
            // EEmpresa's constructor gave them.
            Empresa.IdEmpresa = !Utilerias.ValidaColumna(dr, "IdEmpresa", false) ? 0 : Convert.ToInt32(dr["IdEmpresa"]);
            Empresa.Nombre = !Utilerias.ValidaColumna(dr, "NombreEmpresa", false) ? "" : dr["NombreEmpresa"].ToString();
        }
    }
}
