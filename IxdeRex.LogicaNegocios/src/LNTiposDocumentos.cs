/*
 * Looks up a document type by its description and returns it with a response code. The data-layer
 * table's first row fills an EWTipoDocumento. Code 0 means an id was read; -6 means no id or an
 * error, which is logged.
 */
using IxdeRex.Entidades;
using System;
using System.Data;

namespace IxdeRex.LogicaNegocios
{
    public static class LNTiposDocumentos
    {
        public static EWTipoDocumento ObtenerTipoDocumentoPorDescripcion(EToken Token, ESesion Sesion, string Descripcion)
        {
            EWTipoDocumento Respuesta = new EWTipoDocumento();
            try
            {
                // A null Token or Sesion throws here and reaches the general catch below, so it is
                // logged and returned as -6 with the exception message.
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesion");
                DataTable Resultado = TiposDocumentos.ObtenerTipoDocumentoPorDescripcion(Token.IdLicencia, Token.IdUsuario, Descripcion);
                // Only the first row is used when several match.
                if (Resultado != null && Resultado.Rows.Count > 0)
                    Respuesta = new EWTipoDocumento(Resultado.Rows[0]);

                // Success depends on whether an id was read, not on the row count, so a row with
                // an empty id also gives -6.
                if (!string.IsNullOrEmpty(Respuesta.IdTipoDocumento))
                {
                    Respuesta.IdRespuesta = 0;
                    Respuesta.MensajeRespuesta = "¡Éxito!";
                }
                else
                {
                    Respuesta.IdRespuesta = -6;
                    Respuesta.MensajeRespuesta = "No se encontraron resultados";
                }
            }
            catch (Exception Ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNFormaPago.ObtenerIdFormaPagoPorClaveSAT");
                Respuesta = new EWTipoDocumento(-6, Ex.Message);
            }
            return Respuesta;
        }

    }

}
