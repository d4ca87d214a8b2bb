/*
 * Records web-service calls in two steps. AgregarBitacoraSW inserts an entry and returns its id,
 * and ActualizarEstatusBitacoraSW later sends that id with a new status and response text. Both
 * catch and log errors, and idUsuario may be null for calls made without a known user.
 */
using System;
using System.Data;

namespace IxdeRex
{
    public static class BitacoraSW
    {
        public static int AgregarBitacoraSW(int idLicencia, int? idUsuario, string servicioWeb, string metodo, string registro, string ip, int estatus)
        {
            int idBitacoraSW = 0;

            try
            {
                // The scalar result becomes the id, while @IdBitacoraSW is sent with its starting
                // value of 0. Any exception, including one from converting the scalar, leaves the
                // return value at 0, which callers can test before updating.
                idBitacoraSW = Convert.ToInt32(Sql.ObtenerEscalar(idLicencia, "AgregarBitacoraSW", CommandType.StoredProcedure,
                    new Sql.Parametro("@ServicioWeb", SqlDbType.NVarChar, servicioWeb),
                    new Sql.Parametro("@Metodo", SqlDbType.NVarChar, metodo),
                    new Sql.Parametro("@Registro", SqlDbType.NVarChar, registro),
                    new Sql.Parametro("@IP", SqlDbType.NVarChar, ip),
                    new Sql.Parametro("@Estatus", SqlDbType.Int, estatus),
                    new Sql.Parametro("@IdBitacoraSW", SqlDbType.Int, idBitacoraSW)));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "BitacoraSW.cs");
            }

            return idBitacoraSW;
        }

        /// <summary>
        /// The result of EjecutarSP is not inspected, so true means only that no exception
        /// occurred, not that a row with idBitacoraSW was found.
        /// </summary>
        public static bool ActualizarEstatusBitacoraSW(int idLicencia, int? idUsuario, int idBitacoraSW, int estatus, string respuesta)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ActualizarEstatusBitacoraSW",
                    new Sql.Parametro("@IdBitacoraSW", SqlDbType.Int, idBitacoraSW),
                    new Sql.Parametro("@Estatus", SqlDbType.Int, estatus),
                    new Sql.Parametro("@Respuesta", SqlDbType.NVarChar, respuesta));

                return true;

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "BitacoraSW.cs");
                return false;
            }
        }
    }
}
