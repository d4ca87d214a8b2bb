/*
 * Sends exception and error reports to Sql.RegistrarError with a licence, an optional user and a
 * class label, and returns the int that call gives back.
 */
using System;

namespace IxdeRex
{
    public static class Error
    {
        public static int RegistraExcepcionASP(int idLicencia, Nullable<int> idUsuario, Exception ex)
        {
            // The inner exception's message is used as the short text when there is one, and
            // ex.ToString() supplies the full detail.
            return Sql.RegistrarError(idLicencia, idUsuario, ex.InnerException?.Message ?? ex.Message, ex.ToString(), "Error.cs");
        }

        public static int RegistraExcepcion(int idLicencia, Nullable<int> idUsuario, Exception ex, string clase)
        {
            return Sql.RegistrarError(idLicencia, idUsuario, ex.InnerException?.Message ?? ex.Message, ex.ToString(), clase);
        }

        public static int RegistraError(int idLicencia, Nullable<int> idUsuario, string error, string clase)
        {
            return Sql.RegistrarError(idLicencia, idUsuario, error, error, clase);
        }
    }
}
