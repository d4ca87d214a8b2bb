using System.Data;
using System;

namespace IxdeRex
{
    /// <summary>
    /// Links warehouse keepers (IdAlmacenista) to the warehouses they may use, one row per pair.
    /// </summary>
    public static class AlmacenistasAlmacenes
    {
        /// <summary>
        /// Guarda en la base de datos los almacenes del almacenista
        /// </summary>
        /// <param name="idLicencia">ID Licencia del cliente</param>
        /// <param name="idUsuario">ID Usuario del cliente</param>
        /// <param name="idAlmacenista">ID Almacenista del almacén</param>
        /// <param name="idAlmacen">ID del almacén</param>
        /// <returns></returns>
        public static bool AgregarAlmacenistaAlmacen(int idLicencia, int idUsuario, int idAlmacenista, int idAlmacen)
        {
            // The IF NOT EXISTS guard makes a repeated call for the same pair a no-op that still
            // returns true. The check and the insert are separate statements, so two concurrent
            // calls could both insert unless the table has a unique key.
            try
            {
                // Guardar el almacenista almacen en la base de datos
                IxdeRex.Sql.EjecutarQuery(idLicencia, @"IF NOT EXISTS (SELECT * FROM AlmacenistasAlmacenes WHERE IdAlmacenista = @IdAlmacenista and IdAlmacen = @IdAlmacen)
		                                        INSERT INTO AlmacenistasAlmacenes (IdAlmacenista, IdAlmacen, IdUsuarioAlta, FechaHoraAlta)
		                                        VALUES (@IdAlmacenista, @IdAlmacen, @IdUsuario, GETDATE())",
                    new[] { new Sql.Parametro("@IdAlmacenista", SqlDbType.Int, idAlmacenista),
                        new Sql.Parametro("@IdAlmacen", SqlDbType.Int, idAlmacen), new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario) });

                // Regresar verdadero si guardo todo bien
                return true;
            }
            catch (Exception ex)
            {
                // Registrar el error
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "AlmacenistasAlmacenes.cs");

                // Si algo falló. regresar falso
                return false;
            }
        }

        /// <summary>
        /// Regresar una tabla de AlmacenistasAlmacenes del almacenista
        /// </summary>
        /// <param name="idLicencia">ID Licencia del cliente</param>
        /// <param name="idUsuario">ID Usuario del cliente</param>
        /// <param name="idAlmacenista">ID Almacenista del cliente.</param>
        /// <returns>tabla de almacenistasAlmacenes</returns>
        public static DataTable ObtenerAlmacenistasAlmacenes(int idLicencia, int idUsuario, int idAlmacenista)
        {
            // Inicializar variable
            System.Data.DataTable preciopedido = new DataTable();

            // On error the empty table created above is returned, so callers cannot tell a failure
            // from a keeper with no warehouses.
            try
            {
                // Obtener los almacenistaAlmacenes
                preciopedido = Sql.ObtenerDTDesdeQuery(idLicencia, 
                    @"SELECT * FROM AlmacenistasAlmacenes WHERE IdAlmacenista = @IdAlmacenista", 
                    new[] { new Sql.Parametro("@IdAlmacenista", SqlDbType.Int, idAlmacenista) });

            }
            catch (Exception ex)
            {
                // Registrar el error
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "AlmacenistasAlmacenes.cs");
            }
            // Regresar tabla de almacenistaAlmacenes
            return preciopedido;
        }


        /// <summary>
        /// Eliminar todos los registros de almacenistaAlmacenes
        /// </summary>
        /// <param name="idLicencia">ID Licencia del cliente</param>
        /// <param name="idUsuario">ID Usuario del cliente</param>
        /// <param name="idAlmacenista">ID Almacenista del almacén</param>
        /// <returns></returns>
        public static bool EliminarTodosAlmacenistasAlmacenes(int idLicencia, int idUsuario, int idAlmacenista)
        {
            // Removes every warehouse of the keeper in one statement; a keeper with no rows still
            // returns true.
            try
            {
                // enviar query
                IxdeRex.Sql.EjecutarQuery(idLicencia, 
                    @"DELETE AlmacenistasAlmacenes WHERE IdAlmacenista = @IdAlmacenista",
                    new[] { new Sql.Parametro("@IdAlmacenista", SqlDbType.Int, idAlmacenista) });

                // Regresar verdadero si elimino todo bien
                return true;
            }
            catch (Exception ex)
            {
                // Registrar el error
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "AlmacenistasAlmacenes.cs");
                // Si algo falló. regresar falso
                return false;
            }
        }
    }
}
