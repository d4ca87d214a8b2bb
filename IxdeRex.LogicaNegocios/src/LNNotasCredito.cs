/*
 * Wraps the credit-note data-access calls with token and session checks, error logging and default
 * results. Each method rejects a null token or session, calls the static NotasCredito method with
 * the token's license id, and maps the first returned row to an entity. The two lookups return an
 * empty entity when nothing is found or when an error occurs. Creation returns null on any
 * exception. Deletion reports its outcome through an EResultado flag and message.
 */
using IxdeRex.Entidades;
using System;
using System.Data;

namespace IxdeRex.LogicaNegocios
{
    public static class LNNotasCredito
    {
        public static ENotaCredito ObtenerNotaCredito(EToken Token, ESesion Sesion, int IdDocumento)
        {
            // The empty entity is the default result: it is returned when no row matches, when
            // token or session is null (that ArgumentNullException is swallowed without logging),
            // or after a logged error.
            ENotaCredito NotaCredito = new ENotaCredito();
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                // Only the first row is used; license and user both come from the token, so the
                // session is needed only for logging.
                DataTable dt_NotaCredito = NotasCredito.ObtenerNotaCredito(Token.IdLicencia, Token.IdUsuario, IdDocumento);

                if (dt_NotaCredito != null && dt_NotaCredito.Rows.Count > 0)
                    NotaCredito = new ENotaCredito(dt_NotaCredito.Rows[0]);
            }
            catch (ArgumentNullException) { }
            catch (Exception excepcion)
            {
                LNBitacoras.RegistrarError(Token, Sesion, excepcion, "LNNotasCredito.ObtenerNotaCredito");
            }

            return NotaCredito;
        }

        public static ENotaCreditoImprimir ObtenerNotaCreditoImprimir(EToken Token, ESesion Sesion, int IdDocumento)
        {
            // Runs the same query as ObtenerNotaCredito, but maps the row to the print entity
            // instead.
            ENotaCreditoImprimir NotaCredito = new ENotaCreditoImprimir();
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                DataTable dt_NotaCredito = NotasCredito.ObtenerNotaCredito(Token.IdLicencia, Token.IdUsuario, IdDocumento);

                if (dt_NotaCredito != null && dt_NotaCredito.Rows.Count > 0)
                    NotaCredito = new ENotaCreditoImprimir(dt_NotaCredito.Rows[0]);
            }
            catch (ArgumentNullException) { }
            catch (Exception excepcion)
            {
                LNBitacoras.RegistrarError(Token, Sesion, excepcion, "LNNotasCredito.ObtenerNotaCredito");
            }

            return NotaCredito;
        }
        /// <summary>
        /// Unlike the lookups, the user id comes from the parameter and only the license id from
        /// the token. Any exception, including a null token or session, gives null rather than an
        /// empty entity, so callers must check for null. An empty table gives an empty entity.
        /// </summary>
        public static ENotaCredito AgregarNotaCredito(EToken token, ESesion sesion, int idUsuario, int idEmpresa, int idTipoDocumento, int idDocumento, string observaciones, decimal importeTotal, int tipoDocumentoIdea, string ClaveUSOCFDI, string ClaveRegimenFiscal,int idCliente, int idAlmacen)
        {

            ENotaCredito NotaCredito = new ENotaCredito();
            try
            {
                if (token == null || sesion == null)
                    throw new ArgumentNullException(token == null ? "Token" : "Sesión");

                DataTable dt = NotasCredito.AgregarNotaCreditoRetDt(token.IdLicencia, idUsuario, idEmpresa, idTipoDocumento, idDocumento, observaciones, importeTotal, tipoDocumentoIdea, ClaveUSOCFDI, ClaveRegimenFiscal, idCliente, idAlmacen);
                if (dt.Rows.Count > 0)
                {
                    NotaCredito = new ENotaCredito(dt.Rows[0]);
                }
            }
            catch(Exception e)
            {
                return null;
            }

            return NotaCredito;
        }
        public static EResultado EliminarNotaCredito(EToken token, ESesion sesion, int idUsuario, int idEmpresa, int idTipoDocumento, int idNotaCredito)
        {
            // Exito mirrors the data layer's boolean; Info.Mensaje is set only on the exception
            // path.
            EResultado resultado = new EResultado();
            try
            {
                // This runs before the null check, so its exceptions are also turned into a failure
                // result.
                int idTipoDocumentoIdea = LNDocumentos.ObtenerTipoDocumentoIdea(ETipoDocumentoPOS.NotaCredito);
                if (token == null || sesion == null)
                    throw new ArgumentNullException(token == null ? "Token" : "Sesión");

                // The note type resolved above is passed on with the caller's ids; the license id
                // is the only value taken from the token.
                resultado.Exito = NotasCredito.EliminarNotaCredito(token.IdLicencia, idUsuario, idEmpresa, idTipoDocumento, idNotaCredito, idTipoDocumentoIdea);
            }
            catch (Exception e)
            {
                // Every exception, including the null-token case, ends here with a fixed generic
                // message, and the exception is logged.
                resultado.Exito = false;
                resultado.Info.Mensaje = "Error al eliminar registro";
                LNBitacoras.RegistrarError(token, sesion, e, "LNNotasCredito.EliminarNotaCredito");
            }

            return resultado;
        
        }
    }
}
