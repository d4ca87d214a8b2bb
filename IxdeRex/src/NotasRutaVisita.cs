/*
 * Wraps the stored procedures and views for notes attached to route visits in one license
 * database. Three insert variants call the same AgregarNotaRutaVisita procedure with identical
 * parameters. They differ only in what they return: a success flag, the new IdNotaRutaVisita, or
 * the whole returned table. Update and removal go through EjecutarSP, and reads query
 * vwNotasRutaVisita. Every method logs exceptions through RegistrarError and signals failure with
 * false, 0 or an empty table instead of throwing.
 */
using System;
using System.Data;

namespace IxdeRex
{
    public static class NotasRutaVisita
    {
        #region "agregar"
        /// <summary>
        /// Success means the procedure returned at least one row. A call that completes but returns
        /// no rows is reported as false, the same as an exception.
        /// </summary>
        public static bool AgregarNotaRutaVisita(int idLicencia, int idUsuario,
                                                int IdRutaVisita, int IdTipoNotaRutaVisita, string Nota, string urlFoto)
        {
            DataTable NotaRutaVisita = new DataTable();

            try
            {
                NotaRutaVisita = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarNotaRutaVisita",
                    new Sql.Parametro("@IdRutaVisita", SqlDbType.Int, IdRutaVisita),
                    new Sql.Parametro("@IdTipoNotaRutaVisita", SqlDbType.Int, IdTipoNotaRutaVisita),
                    new Sql.Parametro("@Nota", SqlDbType.NVarChar, Nota),
                    new Sql.Parametro("@UrlFoto", SqlDbType.NVarChar, urlFoto),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));

                if (NotaRutaVisita.Rows.Count > 0)
                    return true;
                else
                    return false;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "NotasRutaVisita.cs");
                return false;
            }
        }
        #endregion

        #region "agregar"
        /// <summary>
        /// Reads IdNotaRutaVisita from the first returned row. The result 0 stands for both "no row
        /// returned" and "exception logged", so callers cannot tell these apart by the value.
        /// </summary>
        public static int AgregarNotaRutaVisitaRetId(int idLicencia, int idUsuario,
                                                int IdRutaVisita, int IdTipoNotaRutaVisita, string Nota, string urlFoto)
        {
            DataTable NotaRutaVisita = new DataTable();
            int regresar = 0;
            try
            {
                NotaRutaVisita = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarNotaRutaVisita",
                    new Sql.Parametro("@IdRutaVisita", SqlDbType.Int, IdRutaVisita),
                    new Sql.Parametro("@IdTipoNotaRutaVisita", SqlDbType.Int, IdTipoNotaRutaVisita),
                    new Sql.Parametro("@Nota", SqlDbType.NVarChar, Nota),
                    new Sql.Parametro("@UrlFoto", SqlDbType.NVarChar, urlFoto),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));

                if (NotaRutaVisita.Rows.Count > 0)
                    regresar = Convert.ToInt32(NotaRutaVisita.Rows[0]["IdNotaRutaVisita"]);
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "NotasRutaVisita.cs");
            }
            return regresar;
        }
        #endregion

        #region "agregar"
        /// <summary>
        /// Returns the procedure's table as it comes back; on exception the initial empty table is
        /// returned instead.
        /// </summary>
        public static DataTable AgregarNotaRutaVisitaRetDT(int idLicencia, int idUsuario,
                                                int IdRutaVisita, int IdTipoNotaRutaVisita, string Nota, string urlFoto)
        {
            DataTable NotaRutaVisita = new DataTable();
            try
            {
                NotaRutaVisita = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarNotaRutaVisita",
                    new Sql.Parametro("@IdRutaVisita", SqlDbType.Int, IdRutaVisita),
                    new Sql.Parametro("@IdTipoNotaRutaVisita", SqlDbType.Int, IdTipoNotaRutaVisita),
                    new Sql.Parametro("@Nota", SqlDbType.NVarChar, Nota),
                    new Sql.Parametro("@UrlFoto", SqlDbType.NVarChar, urlFoto),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "NotasRutaVisita.cs");
            }
            return NotaRutaVisita;
        }
        #endregion


        #region "ModificarImage"
        /// <summary>
        /// IdNotaRutaVisita identifies the note to change, and the other values are passed to
        /// ModificarNotaRutaVisita as given. True means EjecutarSP returned without an exception.
        /// </summary>
        public static bool ModificarNotaRutaVisita(int idLicencia, int idUsuario, int IdNotaRutaVisita, int IdRutaVisita, 
                                                                            int IdTipoNotaRutaVisita, string Nota, string urlFoto)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarNotaRutaVisita",
                     new Sql.Parametro("@IdNotaRutaVisita", SqlDbType.Int, IdNotaRutaVisita),
                     new Sql.Parametro("@IdRutaVisita", SqlDbType.Int, IdRutaVisita),
                     new Sql.Parametro("@IdTipoNotaRutaVisita", SqlDbType.Int, IdTipoNotaRutaVisita),
                     new Sql.Parametro("@Nota", SqlDbType.NVarChar, Nota),
                     new Sql.Parametro("@UrlFoto", SqlDbType.NVarChar, urlFoto),
                     new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "NotasRutaVisita.cs");
                return false;
            }
        }
        #endregion

        #region "BajaImage"
        /// <summary>
        /// Passes only the note id and the acting user to BajaNotaRutaVisita; true means no
        /// exception was raised.
        /// </summary>
        public static bool BajaNotaRutaVisita(int idLicencia, int idUsuario, int IdNotaRutaVisita)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "BajaNotaRutaVisita",
                    new Sql.Parametro("@IdNotaRutaVisita", SqlDbType.Int, IdNotaRutaVisita),
                     new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "NotasRutaVisita.cs");
                return false;
            }
        }
        #endregion
        #region "obtener"
        /// <summary>
        /// An id that matches nothing yields zero rows with the view's columns, while an exception
        /// yields an empty table with no columns.
        /// </summary>
        public static DataTable ObtenerNotaRutaVisita(int idLicencia, int idUsuario, int IdNotaRutaVisita)
        {
            DataTable dtNotaRutaVisita = new DataTable();

            try
            {
                dtNotaRutaVisita = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwNotasRutaVisita " +
                    "WHERE IdNotaRutaVisita = @IdNotaRutaVisita",
                    new Sql.Parametro("@IdNotaRutaVisita", SqlDbType.Int, IdNotaRutaVisita));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "NotasRutaVisita.cs");
            }
            return dtNotaRutaVisita;
        }
        #endregion


        #region "obtener x RutaVisita"
        /// <summary>
        /// Returns the route visit's notes together with their Blob column from
        /// BinariosNotaRutaVisita.
        /// </summary>
        public static DataTable ObtenerNotasRutaVisitaPorRutaVisita(int idLicencia, int idUsuario, int IdRutaVisita)
        {
            DataTable dtNotaRutaVisita = new DataTable();

            try
            {
                // The LEFT JOIN keeps notes that have no binary row, with Blob as null. A note
                // with several binary rows appears once per row. Only rows whose Baja is 0 are
                // returned.
                dtNotaRutaVisita = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT NRV.*, BNRV.Blob FROM vwNotasRutaVisita NRV 
                        LEFT JOIN BinariosNotaRutaVisita BNRV ON NRV.IdNotaRutaVisita = BNRV.IdNotaRutaVisita WHERE IdRutaVisita = @IdRutaVisita AND Baja = 0",
                    new Sql.Parametro("@IdRutaVisita", SqlDbType.Int, IdRutaVisita));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "NotasRutaVisita.cs");
            }
            return dtNotaRutaVisita;
        }
        #endregion
    }

   
}
