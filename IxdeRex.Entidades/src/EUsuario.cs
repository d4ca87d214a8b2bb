/*
 * Holds a user account: login, role, status, contact, profile image URL, role flags and audit
 * dates. The DataRow constructor reads each column only when Utilerias.ValidaColumna accepts it,
 * and otherwise uses 0, "", false or DateTime.MinValue. It builds Rol by handing the same row to
 * ERol.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    /// <summary>
    /// Runtime serialization of this type also needs ERol and EStatusUsuario to be serializable,
    /// because both are held as properties.
    /// </summary>
    [Serializable]
    public class EUsuario
    {
        public int IdUsuario { get; set;}
        public int IdEmpresaEnUso { get; set; }
		/// <summary>
		/// Neither constructor sets IdRol; the DataRow path fills Rol instead, so IdRol stays 0
		/// there.
		/// </summary>
		public int IdRol { get; set;}
        public virtual ERol Rol {get;set;}
		public string Usuario {get;set;}
		public string Contrasena {get;set;}
		public string Nombre {get;set;}
		/// <summary>
		/// A string id that neither constructor sets; the DataRow path writes
		/// StatusUsuario.IdStatusUsuario instead.
		/// </summary>
		public string IdStatusUsuario { get; set; }
        public virtual EStatusUsuario StatusUsuario { get; set; }
		public string Email {get;set;}
		public string URLImagenPerfil {get;set;}
		public bool EsGerente {get;set;}
        public bool EsVendedor { get; set; }
        public bool EsAlmacenista { get; set; }
        public bool EsPropietario { get; set; }
        public DateTime FechaHoraAlta { get; set; }
		public DateTime FechaHoraCambio { get; set;}

        public EUsuario()
        {
            Rol = new ERol();
            StatusUsuario = new EStatusUsuario();
            Usuario = "";
            Contrasena = "";
            Nombre = "";
            Email = "";
            Nombre = "";
            URLImagenPerfil = "";
        }

        /// <summary>
        /// StatusUsuario is allocated first because the status lines below write into it, whereas
        /// Rol is created from the whole row further down.
        /// </summary>
        public EUsuario(DataRow dr)
        {
            StatusUsuario = new EStatusUsuario();
            IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuario") ? 0 : Convert.ToInt32(dr["IdUsuario"]);
            IdEmpresaEnUso = !Utilerias.ValidaColumna(dr, "IdEmpresaEnUso") ? 0 : Convert.ToInt32(dr["IdEmpresaEnUso"]);
            Nombre = !Utilerias.ValidaColumna(dr, "Nombre") ? "" : dr["Nombre"].ToString();
            Usuario = !Utilerias.ValidaColumna(dr, "Usuario") ? "" : dr["Usuario"].ToString();
            Contrasena = !Utilerias.ValidaColumna(dr, "Contrasena") ? "" : dr["Contrasena"].ToString();
            Email = !Utilerias.ValidaColumna(dr, "Email") ? "" : dr["Email"].ToString();
            StatusUsuario.IdStatusUsuario = !Utilerias.ValidaColumna(dr, "IdStatusUsuario") ? "" : dr["IdStatusUsuario"].ToString();
            StatusUsuario.StatusUsuario = !Utilerias.ValidaColumna(dr, "StatusUsuario") ? "" : dr["StatusUsuario"].ToString();
            URLImagenPerfil = !Utilerias.ValidaColumna(dr, "URLImagenPerfil") ? "" : dr["URLImagenPerfil"].ToString();
            EsGerente = !Utilerias.ValidaColumna(dr, "EsGerente") ? false : Convert.ToBoolean(dr["EsGerente"]);
            EsVendedor = !Utilerias.ValidaColumna(dr, "EsVendedor") ? false : Convert.ToBoolean(dr["EsVendedor"]);
            EsAlmacenista = !Utilerias.ValidaColumna(dr, "EsAlmacenista") ? false : Convert.ToBoolean(dr["EsAlmacenista"]);
            EsPropietario = !Utilerias.ValidaColumna(dr, "EsPropietario") ? false : Convert.ToBoolean(dr["EsPropietario"]);
            // ERol receives the full row and reads its own columns from it, so role columns must
            // come in the same result set as the user columns.
            Rol = new ERol(dr);
            // A missing date becomes DateTime.MinValue, unlike the fixed fallback date used by
            // ETransferenciaGlobal and EUnidadMedida.
            FechaHoraAlta = !Utilerias.ValidaColumna(dr, "FechaHoraAlta") ? DateTime.MinValue : Convert.ToDateTime(dr["FechaHoraAlta"]);
            FechaHoraCambio = !Utilerias.ValidaColumna(dr, "FechaHoraCambio") ? DateTime.MinValue : Convert.ToDateTime(dr["FechaHoraCambio"]);
        }
    }
}
