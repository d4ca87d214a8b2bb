/*
 * Reads return policies from the vwPoliticasDevoluciones view and updates one policy's value
 * through the ModificarValorPoliticaDevolucion stored procedure, both scoped to a license. Neither
 * method throws: failures are logged with Sql.RegistrarError under this file's name, after which
 * the read yields an empty DataTable and the update yields false.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using IxdeRex.Entidades;

namespace IxdeRex
{
    public static class PoliticasDevoluciones
    {
        public static DataTable ObtenerPoliticasDevoluciones(int idLicencia, int idUsuario)
        {
            DataTable dtPoliticasDevoluciones = new DataTable();

            try
            {
                dtPoliticasDevoluciones = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwPoliticasDevoluciones");
            }
            catch (Exception Ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, Ex.Message, Ex.ToString(), "PoliticasDevoluciones.cs");
            }

            return dtPoliticasDevoluciones;
        }

        public static bool ModificarValorPoliticaDevolucion(int idLicencia, int idUsuario, int idPoliticaDevolucion, string valor)
        {
            try
            {
                // The value is sent as NVarChar text, together with the policy id and the acting
                // user's id.
                Sql.EjecutarSP(idLicencia, "ModificarValorPoliticaDevolucion",  new Sql.Parametro("@idPoliticaDevolucion", SqlDbType.Int, idPoliticaDevolucion),
                                                                                new Sql.Parametro("@valor", SqlDbType.NVarChar, valor),
                                                                                new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));

                // A true result only means that the procedure call raised no exception; it does
                // not confirm that a row changed.
                return true;
            }
            catch (Exception Ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, Ex.Message, Ex.ToString(), "PoliticasDevoluciones.cs");

                return false;
            }
        }
    }
}
