/*
 * Creates return documents and reads or changes their balance through the Sql helper, scoped by
 * the license id. Writes go through stored procedures, and the balance read uses a text query.
 * Every method catches any exception, records it with Sql.RegistrarError under the user id and
 * this file's name, and returns a default (false or 0) instead of throwing. Callers therefore
 * learn of a failure only from the return value.
 */
using System;
using System.Data;

namespace IxdeRex
{
    public static class DocumentoDevoluciones
    {
        /// <summary>
        /// Returns true only when the procedure call completes without throwing. Nothing the
        /// procedure returns is read, so true says nothing about how many rows it affected.
        /// </summary>
        public static bool AgregarDocumentoDevolucion(int idLicencia, int idUsuario, int idDevolucion, int idCliente, string tipoDocumentoDevolucion, decimal importe, decimal saldo)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "AgregarDocumentoDevolucion",
                        new Sql.Parametro("@IdDevolucion", SqlDbType.Int, idDevolucion),
                        new Sql.Parametro("@IdCliente", SqlDbType.Int, idCliente),
                        new Sql.Parametro("@TipoDocumentoDevolucion", SqlDbType.NVarChar, tipoDocumentoDevolucion),
                        new Sql.Parametro("@Importe", SqlDbType.Decimal, importe),
                        new Sql.Parametro("@Saldo", SqlDbType.Decimal, saldo),
                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DocumentoDevoluciones.cs");
                return false;
            }
        }
        /// <summary>
        /// Sends the same six parameters as AgregarDocumentoDevolucion, but converts the
        /// procedure's scalar to an int and returns it as the new id. A result of 0 means either a
        /// logged failure or a null scalar, since Convert.ToInt32(null) yields 0.
        /// </summary>
        public static int AgregarDocumentoDevolucionRetornaId(int idLicencia, int idUsuario, int idDevolucion, int idCliente, string tipoDocumentoDevolucion, decimal importe, decimal saldo)
        {
            int resultado = 0;
            try
            {
                resultado = Convert.ToInt32(Sql.ObtenerEscalar(idLicencia, "AgregarDocumentoDevolucionRetornaId", CommandType.StoredProcedure,
                        new Sql.Parametro("@IdDevolucion", SqlDbType.Int, idDevolucion),
                        new Sql.Parametro("@IdCliente", SqlDbType.Int, idCliente),
                        new Sql.Parametro("@TipoDocumentoDevolucion", SqlDbType.NVarChar, tipoDocumentoDevolucion),
                        new Sql.Parametro("@Importe", SqlDbType.Decimal, importe),
                        new Sql.Parametro("@Saldo", SqlDbType.Decimal, saldo),
                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DocumentoDevoluciones.cs");
            }
            return resultado;
        }

        public static int ActualizarSaldoDocumentoDevolucion(int idLicencia, int idUsuario, int idDocumentoDevolucion, decimal ImportePago)
        {
            int resultado = 0;
            try
            {
                // The procedure's scalar result is passed back as an int and its meaning is set by
                // the procedure. A caller gets the same 0 after a logged failure.
                resultado = Convert.ToInt32(Sql.ObtenerEscalar(idLicencia, "ActualizarSaldoDocumentoDevolucion", CommandType.StoredProcedure,
                    new Sql.Parametro("@IdDocumentoDevolucion", SqlDbType.Int, idDocumentoDevolucion),
                    new Sql.Parametro("@ImportePago", SqlDbType.Decimal, ImportePago),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DocumentoDevoluciones.cs");
            }
            return resultado;
        }

        public static decimal ObtenerSaldo(int idLicencia, int idUsuario, int idDocumentoDevolucion)
        {
            decimal resultado = 0;
            try
            {
                // Reads Saldo directly with a parameterised text query. A logged failure returns
                // 0, which a caller cannot tell apart from a real zero balance.
                resultado = Convert.ToDecimal(Sql.ObtenerEscalar(idLicencia, "SELECT Saldo FROM DocumentoDevoluciones WHERE IdDocumentoDevolucion = @IdDocumentoDevolucion", CommandType.Text,
                    new Sql.Parametro("@IdDocumentoDevolucion", SqlDbType.Int, idDocumentoDevolucion)));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DocumentoDevoluciones.cs");
            }
            return resultado;
        }
    }
}
