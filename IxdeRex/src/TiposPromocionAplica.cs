/*
 * Read-only lookups on the TiposPromocionAplica table: the whole table, or the rows matching one
 * IdTipoPromocionAplica. Errors are logged with RegistrarError, and the empty DataTable created at
 * the start is returned.
 */
using System;
using System.Data;

namespace IxdeRex
{
    public static class TiposPromocionAplica
    {

        /// <summary>
        /// Selects every row with no Baja or company filter.
        /// </summary>
        public static DataTable ObtenerTiposPromocionAplica(int idLicencia, int idUsuario)
        {
            DataTable dtr = new DataTable();
            try
            {
                dtr = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM TiposPromocionAplica");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TiposPromocionAplica.cs");
            }
            return dtr;
        }

        public static DataTable ObtenerTipoPromocionAplica(int idLicencia, int idUsuario, int IdTipoPromocionAplica)
        {
            DataTable dtr = new DataTable();
            try
            {
                dtr = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM TiposPromocionAplica WHERE IdTipoPromocionAplica = @IdTipoPromocionAplica", 
                    new Sql.Parametro("@IdTipoPromocionAplica", SqlDbType.Int, IdTipoPromocionAplica));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TiposPromocionAplica.cs");
            }
            return dtr;
        }

    }
}
