/*
 * Holds one company-level setting together with its company and the users who created and last
 * changed it. A second constructor builds it from a DataRow whose flat columns are spread onto the
 * nested EConfiguracion, EEmpresa and EUsuario objects. Both constructors create the nested
 * objects first, so the row mapping can assign their members directly.
 */
using System;

namespace IxdeRex.Entidades
{
    /// <summary>
    /// Binary serialization of an instance also needs EConfiguracion, EEmpresa and EUsuario to be
    /// serializable, because they are held as members.
    /// </summary>
    [Serializable]
    public class EConfiguracionEmpresa
    {
        public int IdConfiguracionEmpresa { get; set; }
        public EConfiguracion Configuracion { get; set; }
        public EEmpresa Empresa { get; set; }
        public EUsuario UsuarioAlta { get; set; }
        public DateTime FechaHoraAlta { get; set; }
        public EUsuario UsuarioCambio { get; set; }
        public DateTime FechaHoraCambio { get; set; }

        /// <summary>
        /// A new instance starts with non-null nested objects, so callers can set their members
        /// right away.
        /// </summary>
        public EConfiguracionEmpresa()
        {
            Configuracion = new EConfiguracion();
            Empresa = new EEmpresa();
            UsuarioAlta = new EUsuario();
            UsuarioCambio = new EUsuario();
        }

        public EConfiguracionEmpresa(System.Data.DataRow dr)
        {
            Configuracion = new EConfiguracion();
            Empresa = new EEmpresa();
            UsuarioAlta = new EUsuario();
            UsuarioCambio = new EUsuario();

            // Convert.ToInt32 throws on a value that passes ValidaColumna but cannot convert; a
            // failed check gives 0.
            IdConfiguracionEmpresa = !Utilerias.ValidaColumna(dr, "IdConfiguracionEmpresa") ? 0 : Convert.ToInt32(dr["IdConfiguracionEmpresa"]);
            // A failed check gives new DateTime(1900, 1, 1). Otherwise the value is turned into
            // text and parsed back with Convert.ToDateTime, which uses the current culture.
            FechaHoraAlta = !Utilerias.ValidaColumna(dr, "FechaHoraAlta") ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraAlta"].ToString());
            FechaHoraCambio = !Utilerias.ValidaColumna(dr, "FechaHoraCambio") ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraCambio"].ToString());
            Configuracion.Configuracion = !Utilerias.ValidaColumna(dr, "Configuracion") ? "" : dr["Configuracion"].ToString();
            Configuracion.Descripcion = !Utilerias.ValidaColumna(dr, "Descripcion") ? "" : dr["Descripcion"].ToString();
            Configuracion.TipoDato = !Utilerias.ValidaColumna(dr, "TipoDato") ? "" : dr["TipoDato"].ToString();
            Configuracion.Valor = !Utilerias.ValidaColumna(dr, "Valor") ? "" : dr["Valor"].ToString();
            // False when the check fails; otherwise any nonzero number counts as true.
            Configuracion.Visible = Utilerias.ValidaColumna(dr, "Visible") && Convert.ToBoolean(dr["Visible"]);
            Configuracion.IdConfiguracion = !Utilerias.ValidaColumna(dr, "IdConfiguracion") ? 0 : Convert.ToInt32(dr["IdConfiguracion"]);
            Configuracion.Pagina = !Utilerias.ValidaColumna(dr, "Pagina") ? "" : dr["Pagina"].ToString();
            Empresa.IdEmpresa = !Utilerias.ValidaColumna(dr, "IdEmpresa") ? 0 : Convert.ToInt32(dr["IdEmpresa"]);
            // The column names differ from the member names here: NombreEmpresa, RfcEmpresa and
            // RazonSocialEmpresa fill Nombre, Rfc and RazonSocial, and only these members and
            // IdEmpresa of Empresa are set.
            Empresa.Nombre = !Utilerias.ValidaColumna(dr, "NombreEmpresa") ? "" : dr["NombreEmpresa"].ToString();
            Empresa.Rfc = !Utilerias.ValidaColumna(dr, "RfcEmpresa") ? "" : dr["RfcEmpresa"].ToString();
            Empresa.RazonSocial = !Utilerias.ValidaColumna(dr, "RazonSocialEmpresa") ? "" : dr["RazonSocialEmpresa"].ToString();
            // The same row carries both users, told apart by the Alta and Cambio suffixes on the
            // IdUsuario and Usuario columns.
            UsuarioAlta.IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuarioAlta") ? 0 : Convert.ToInt32(dr["IdUsuarioAlta"]);
            UsuarioAlta.Usuario = !Utilerias.ValidaColumna(dr, "UsuarioAlta") ? "" : dr["UsuarioAlta"].ToString();
            UsuarioCambio.IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuarioCambio") ? 0 : Convert.ToInt32(dr["IdUsuarioCambio"]);
            UsuarioCambio.Usuario = !Utilerias.ValidaColumna(dr, "UsuarioCambio") ? "" : dr["UsuarioCambio"].ToString();
        }
    }
}
