/*
 * Holds user data with a response code and message, and builds the list of manager users from
 * Usuarios.ObtenerUsuariosGerentes. For each row, ClaveGerente is decrypted with the ClaveCifrado
 * app setting joined to the lowercased NickName. The result is then encrypted again with
 * Seguridad.Cifrar, so the returned value is not in its stored form.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Web;
using System.Data;



namespace IxdeRex
{
    public class clUsuario
    {
        #region PROPIEDADES
        public int IdRespuesta { get; set; }
        public string MensajeRespuesta { get; set; }
        public int IdUsuario { get; set; }
        public string Usuario { get; set; }
        public string Nombre { get; set; }
        public string Rol { get; set; }
        public string StatusUsuario { get; set; }
        public int IdStatusUsuario { get; set; }
        public int IdRol { get; set; }
        public string Email { get; set; }
        public string Contrasena { get; set; }
        public string ClaveGerente { get; set; }
        #endregion
        #region CONSTRUCTORES
        public clUsuario()
        {
        }
        /// <summary>
        /// Sets the status and the basic text fields. IdStatusUsuario and IdRol stay 0, and
        /// Contrasena and ClaveGerente stay null.
        /// </summary>
        public clUsuario(int pIdRespuesta, string pMensajeRespuesta)
        {
            IdRespuesta = pIdRespuesta;
            MensajeRespuesta = pMensajeRespuesta;

            IdUsuario = 0;
            Usuario = "";
            Nombre = "";
            Rol = "";
            StatusUsuario = "";
            Email = "";
        }
        #endregion
        #region METODOS PARA OBTENER USUARIOS
        /// <summary>
        /// NickName is lowercased once for each row. A null NickName throws inside the loop, which
        /// is logged and returns the users mapped so far. With no rows, a null NickName is never
        /// touched.
        /// </summary>
        public List<clUsuario> ObtenerUsuariosGerentes(int idLicencia, int idUsuario, string NickName)
        {
            List<clUsuario> resp = new List<clUsuario>();
            DataTable dtUsuarios = Usuarios.ObtenerUsuariosGerentes(idLicencia, idUsuario);
            try
            {
                foreach (DataRow filaUsuario in dtUsuarios.Rows)
                {
                    // The key is read from configuration again for every row. A missing
                    // ClaveCifrado setting makes GetValue throw, which ends the loop through the
                    // catch.
                    string key = new System.Configuration.AppSettingsReader().GetValue("ClaveCifrado", typeof(System.String)).ToString() ;
                    string clave = filaUsuario["ClaveGerente"] != null ? Seguridad.Descifrar(filaUsuario["ClaveGerente"].ToString(), key + NickName.ToLower()) : "";
                    // ClaveGerente is re-encrypted only when decryption produced a non-empty
                    // string; otherwise it stays empty. Contrasena is copied exactly as the row
                    // holds it.
                    resp.Add( 
                            new clUsuario()
                            {
                                IdRespuesta = 0,
                                MensajeRespuesta = "Exito!",
                                IdUsuario = Convert.ToInt32(filaUsuario["IdUsuario"]),
                                Usuario = filaUsuario["Usuario"].ToString(),
                                Nombre = filaUsuario["Nombre"].ToString(),
                                Rol = filaUsuario["Rol"].ToString(),
                                StatusUsuario = filaUsuario["StatusUsuario"].ToString(),
                                IdStatusUsuario = Convert.ToInt32(filaUsuario["IdStatusUsuario"]),
                                IdRol = Convert.ToInt32(filaUsuario["IdRol"]),
                                Email = filaUsuario["Email"].ToString(),
                                Contrasena = filaUsuario["Contrasena"].ToString(),
                                ClaveGerente = clave != "" ? Seguridad.Cifrar(clave) : clave
                            }
                            );
                }
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "clUsuario.cs");
            }
            return resp;
        }
        #endregion
    }
}
