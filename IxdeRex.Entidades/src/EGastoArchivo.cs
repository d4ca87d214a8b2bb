/*
 * Carries one file attached to a gasto. It is read from a row whose file name, extension and
 * binary content become a combined name and a Base64 string. The audit users are kept as nested
 * EUsuario objects. EGastoArchivoAgregar is a flat input shape that keeps the name and extension
 * apart.
 */
using System;
using System.Data;


namespace IxdeRex.Entidades
{
    public class EGastoArchivo
    {
        public int IdGastoArchivo { get; set; }
        public int IdGasto { get; set; }
        public string RutaArchivo { get; set; }
        public string UrlArchivo { get; set; }
        public EUsuario UsuarioAlta { get; set; }
        public DateTime FechaHoraAlta { get; set; }
        public EUsuario UsuarioCambio { get; set; }
        public DateTime FechaHoraCambio { get; set; }
        public bool Baja { get; set; }

        public EGastoArchivo()
        {
            UsuarioAlta = new EUsuario();
            UsuarioCambio = new EUsuario();
            RutaArchivo = "";
            UrlArchivo = "";
        }

        public EGastoArchivo(DataRow dr)
        {
            // The nested users are created before the row is read because later lines assign their
            // IdUsuario and Usuario. Without them those assignments would throw
            // NullReferenceException.
            UsuarioAlta = new EUsuario();
            UsuarioCambio = new EUsuario();
            IdGastoArchivo = Utilerias.ValidaColumna(dr, "IdGastoArchivo") == false ? 0 : Convert.ToInt32(dr["IdGastoArchivo"]);
            IdGasto = Utilerias.ValidaColumna(dr, "IdGasto") == false ? 0 : Convert.ToInt32(dr["IdGasto"]);
            // Falls back to "" only when both columns fail the check. Otherwise both are read and
            // joined with a dot, e.g. "recibo" and "pdf" give "recibo.pdf".
            RutaArchivo = Utilerias.ValidaColumna(dr, "NombreArchivo") == false && Utilerias.ValidaColumna(dr, "Extension") == false ? "" : dr["NombreArchivo"].ToString()+"."+dr["Extension"].ToString();
            // The Blob value is cast to byte[] and encoded, e.g. bytes 1, 2, 3 give "AQID". A NULL
            // Blob is DBNull, so the cast throws.
            UrlArchivo = Utilerias.ValidaColumna(dr, "Blob") == false ? "" : Convert.ToBase64String((byte[])dr["Blob"]);
            UsuarioAlta.IdUsuario = Utilerias.ValidaColumna(dr, "IdUsuarioAlta") == false ? 0 : Convert.ToInt32(dr["IdUsuarioAlta"]);
            FechaHoraAlta = Utilerias.ValidaColumna(dr, "FechaHoraAlta") == false ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraAlta"]);
            UsuarioCambio.IdUsuario = Utilerias.ValidaColumna(dr, "IdUsuarioCambio") == false ? 0 : Convert.ToInt32(dr["IdUsuarioCambio"]);
            FechaHoraCambio = Utilerias.ValidaColumna(dr, "FechaHoraCambio") == false ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraCambio"]);
            Baja = Utilerias.ValidaColumna(dr, "Baja") == false ? false : Convert.ToBoolean(dr["Baja"]);
            UsuarioAlta.Usuario = Utilerias.ValidaColumna(dr, "UsuarioAlta") == false ? "" : dr["UsuarioAlta"].ToString();
            UsuarioCambio.Usuario = Utilerias.ValidaColumna(dr, "UsuarioCambio") == false ? "" : dr["UsuarioCambio"].ToString();
        }
    }

    public class EGastoArchivoAgregar
    {
        public int IdGasto { get; set; }
        public string Archivo { get; set; }
        public string NombreArchivo { get; set; }
        public string ExtensionArchivo { get; set; }
    }
}
