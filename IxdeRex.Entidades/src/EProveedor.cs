/*
 * Holds one supplier record: legal data, address, contacts, audit users and dates, currency and a
 * tax-breakdown flag, with nested zone, status, city and user objects. The parameterless
 * constructor gives a blank record whose nested objects and most strings are ready to use. The
 * DataRow constructor fills the same shape from a query result, using a fixed fallback for each
 * column that Utilerias.ValidaColumna rejects. In both constructors the nested objects are created
 * before anything writes into their members.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    [Serializable]
    public class EProveedor
    {
        public int IdProveedor { get; set; }
        public EZona Zona { get; set; }
        public string RazonSocial { get; set; }
        public string RFC { get; set; }
        /// <summary>
        /// Neither constructor sets this property. The row's IdEstatusProveedor column goes into
        /// EstatusProveedor.IdEstatusProveedor instead, so this stays 0 after row mapping.
        /// </summary>
        public int IdEstatusProveedor { get; set; }
        public EEstatusProveedor EstatusProveedor { get; set; }
        public ECiudad Ciudad { get; set; }
        public string Calle { get; set; }
        public string NoExt { get; set; }
        public string NoInt { get; set; }
        public string Colonia { get; set; }
        public string Municipio { get; set; }
        public string CP { get; set; }
        public string Telefono1 { get; set; }
        public string Telefono2 { get; set; }
        public string Telefono3 { get; set; }
        public string NombreContacto { get; set; }
        public string CorreoContacto { get; set; }
        public string NumeroProveedor { get; set; }
        public string AliasProveedor { get; set; }
        public string ReferenciaDomicilio { get; set; }
        public int IdProveedorCONTPAQi { get; set; }
        public EUsuario UsuarioAlta { get; set; }
        public DateTime FechaHoraAlta { get; set; }
        public EUsuario UsuarioCambio { get; set; }
        public DateTime FechaHoraCambio { get; set; }
        public EMoneda Moneda { get; set; }
        public bool DesglosarImpuestos { get; set; }
        public int IdEmpresa { get; set; }
        /// <summary>
        /// Blank supplier: the nested objects are created and the listed strings start empty.
        /// NumeroProveedor is not in the list and stays null. Numeric, date and bool members keep
        /// their type defaults (0, DateTime.MinValue, false).
        /// </summary>
        public EProveedor()
        {
            Zona = new EZona();
            EstatusProveedor = new EEstatusProveedor();
            Ciudad = new ECiudad();
            UsuarioAlta = new EUsuario();
            UsuarioCambio = new EUsuario();
            Moneda = new EMoneda();
            RazonSocial = "";
            RFC = "";
            Calle = "";
            NoExt = "";
            NoInt = "";
            AliasProveedor = "";
            Municipio = "";
            ReferenciaDomicilio = "";
            Telefono3 = "";
            CP = "";
            Telefono1 = "";
            Telefono2 = "";
            NombreContacto = "";
            CorreoContacto = "";
            Colonia = "";
        }
        /// <summary>
        /// Maps a query row one column at a time. When Utilerias.ValidaColumna rejects a column,
        /// the member gets 0, an empty string or 1 January 1900 instead of the cell value. Nested
        /// members use their own column names: NombreZona feeds Zona.Nombre and IdUsuarioAlta feeds
        /// UsuarioAlta.IdUsuario.
        /// </summary>
        public EProveedor(DataRow dr)
        {
            // These instances must exist before the assignments below write into their members,
            // such as Zona.IdZona.
            Zona = new EZona();
            EstatusProveedor = new EEstatusProveedor();
            Ciudad = new ECiudad();
            UsuarioAlta = new EUsuario();
            UsuarioCambio = new EUsuario();
            Moneda = new EMoneda();
            IdProveedor = (!Utilerias.ValidaColumna(dr, "IdProveedor")) ? 0 : Convert.ToInt32(dr["IdProveedor"]);
            RazonSocial = (!Utilerias.ValidaColumna(dr, "RazonSocial")) ? "" : dr["RazonSocial"].ToString();
            RFC = (!Utilerias.ValidaColumna(dr, "RFC")) ? "" : dr["RFC"].ToString();
            Zona.IdZona = (!Utilerias.ValidaColumna(dr, "IdZona")) ? 0 : Convert.ToInt32(dr["IdZona"]);
            Zona.Nombre = (!Utilerias.ValidaColumna(dr, "NombreZona")) ? "" : dr["NombreZona"].ToString();
            EstatusProveedor.IdEstatusProveedor = (!Utilerias.ValidaColumna(dr, "IdEstatusProveedor")) ? 0 : Convert.ToInt32(dr["IdEstatusProveedor"]);
            EstatusProveedor.EstatusProveedor = (!Utilerias.ValidaColumna(dr, "EstatusProveedor")) ? "" : dr["EstatusProveedor"].ToString();
            Ciudad.IdCiudad = (!Utilerias.ValidaColumna(dr, "IdCiudad")) ? 0 : Convert.ToInt32(dr["IdCiudad"]);
            Ciudad.Nombre = (!Utilerias.ValidaColumna(dr, "NombreCiudad")) ? "" : dr["NombreCiudad"].ToString();
            // These two lines write through Ciudad.Estado and Ciudad.Estado.Pais, which are not
            // created here, so they rely on what the ECiudad constructor provides.
            Ciudad.Estado.Nombre = (!Utilerias.ValidaColumna(dr, "NombreEstado")) ? "" : dr["NombreEstado"].ToString();
            Ciudad.Estado.Pais.Nombre = (!Utilerias.ValidaColumna(dr, "NombrePais")) ? "" : dr["NombrePais"].ToString();
            Calle = (!Utilerias.ValidaColumna(dr, "Calle")) ? "" : dr["Calle"].ToString();
            NoExt = (!Utilerias.ValidaColumna(dr, "NoExt")) ? "" : dr["NoExt"].ToString();
            NoInt = (!Utilerias.ValidaColumna(dr, "NoInt")) ? "" : dr["NoInt"].ToString();
            Colonia = (!Utilerias.ValidaColumna(dr, "Colonia")) ? "" : dr["Colonia"].ToString();
            Municipio = (!Utilerias.ValidaColumna(dr, "Municipio")) ? "" : dr["Municipio"].ToString();
            CP = (!Utilerias.ValidaColumna(dr, "CP")) ? "" : dr["CP"].ToString();
            Telefono1 = (!Utilerias.ValidaColumna(dr, "Telefono1")) ? "" : dr["Telefono1"].ToString();
            Telefono2 = (!Utilerias.ValidaColumna(dr, "Telefono2")) ? "" : dr["Telefono2"].ToString();
            Telefono3 = (!Utilerias.ValidaColumna(dr, "Telefono3")) ? "" : dr["Telefono3"].ToString();
            NombreContacto = (!Utilerias.ValidaColumna(dr, "NombreContacto")) ? "" : dr["NombreContacto"].ToString();
            CorreoContacto = (!Utilerias.ValidaColumna(dr, "CorreoContacto")) ? "" : dr["CorreoContacto"].ToString();
            NumeroProveedor = (!Utilerias.ValidaColumna(dr, "NumeroProveedor")) ? "" : dr["NumeroProveedor"].ToString();
            AliasProveedor = (!Utilerias.ValidaColumna(dr, "AliasProveedor")) ? "" : dr["AliasProveedor"].ToString();
            ReferenciaDomicilio = (!Utilerias.ValidaColumna(dr, "ReferenciaDomicilio")) ? "" : dr["ReferenciaDomicilio"].ToString();
            IdProveedorCONTPAQi = (!Utilerias.ValidaColumna(dr, "IdProveedorCONTPAQi")) ? 0 : Convert.ToInt32(dr["IdProveedorCONTPAQi"]);
            // Unlike every other column, IdEmpresa is read without the ValidaColumna check. The
            // row must contain it with a value Convert.ToInt32 accepts, because DBNull throws
            // instead of becoming 0.
            IdEmpresa = Convert.ToInt32(dr["IdEmpresa"]);
            UsuarioAlta.IdUsuario = (!Utilerias.ValidaColumna(dr, "IdUsuarioAlta")) ? 0 : Convert.ToInt32(dr["IdUsuarioAlta"]);
            // A missing date becomes 1 January 1900 here and in FechaHoraCambio, not the
            // DateTime.MinValue the parameterless constructor leaves.
            FechaHoraAlta = (!Utilerias.ValidaColumna(dr, "FechaHoraAlta")) ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraAlta"]);
            UsuarioCambio.IdUsuario = (!Utilerias.ValidaColumna(dr, "IdUsuarioCambio")) ? 0 : Convert.ToInt32(dr["IdUsuarioCambio"]);
            FechaHoraCambio = (!Utilerias.ValidaColumna(dr, "FechaHoraCambio")) ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraCambio"]);
            // Replaces the EMoneda created above with one built by EMoneda's own row constructor
            // from the same row, given "Moneda".
            Moneda = new EMoneda(dr, "Moneda");
            // The && short-circuits, so Convert.ToBoolean runs only when the column passes the
            // check; otherwise the flag is false.
            DesglosarImpuestos = (Utilerias.ValidaColumna(dr, "DesglosarImpuestos") && Convert.ToBoolean(dr["DesglosarImpuestos"]));
        }
    }
}
