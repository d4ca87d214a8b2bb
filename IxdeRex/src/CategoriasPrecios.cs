/*
 * Wraps the stored procedures and queries for price categories, each a name plus a discount
 * percentage. Inserts, updates and deactivation go through stored procedures; reads use the
 * ObtenerCategoriaPrecio procedure or query the CategoriasPrecios table directly. Each method
 * catches any exception, passes it to Sql.RegistrarError tagged with this file name, and returns
 * false, 0 or an empty DataTable. No fields are shared, so calls are independent of each other.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace IxdeRex
{
    public static class CategoriasPrecios
    {

        /// <summary>
        /// Returns true when EjecutarSP does not throw, but gives no id back;
        /// AgregarCategoriaPrecioRetornaId is the variant for callers that need the new key.
        /// </summary>
        public static bool AgregarCategoriaPrecio(int idLicencia, int idUsuario, string categoriaPrecio, decimal porcDescuento)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "AgregarCategoriaPrecio",
                    new Sql.Parametro("@CategoriaPrecio", SqlDbType.NVarChar, categoriaPrecio),
                    new Sql.Parametro("@PorcDescuento", SqlDbType.Decimal, porcDescuento),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                    );
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "CategoriasPrecios.cs");
                return false;
            }
        }

        public static int AgregarCategoriaPrecioRetornaId(int idLicencia, int idUsuario, string categoriaPrecio, decimal porcDescuento)
        {
            int idCategoriaPrecio = 0;
            try
            {
                // The scalar is converted with Convert.ToInt32: a null result gives 0, and DBNull
                // throws and is caught, leaving 0. So 0 means either failure or no id returned.
                idCategoriaPrecio = Convert.ToInt32(Sql.ObtenerEscalar(idLicencia, "AgregarCategoriaPrecioRetornaId",
                    CommandType.StoredProcedure,
                    new Sql.Parametro("@CategoriaPrecio", SqlDbType.NVarChar, categoriaPrecio),
                    new Sql.Parametro("@PorcDescuento", SqlDbType.Decimal, porcDescuento),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                    ));

            }

            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "CategoriasPrecios.cs");
            }
            return idCategoriaPrecio;
        }

        /// <summary>
        /// Replaces both the name and the discount of the category with the given id; true means
        /// only that no exception occurred.
        /// </summary>
        public static bool ModificarCategoriaPrecio(int idLicencia, int idUsuario, int idCategoriaPrecio, string categoriaPrecio, decimal porcDescuento)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarCategoriaPrecio",
                    new Sql.Parametro("@IdCategoriaPrecio", SqlDbType.Int, idCategoriaPrecio),
                    new Sql.Parametro("@CategoriaPrecio", SqlDbType.NVarChar, categoriaPrecio),
                    new Sql.Parametro("@PorcDescuento", SqlDbType.Decimal, porcDescuento),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                    );
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "CategoriasPrecios.cs");
                return false;
            }
        }

        public static bool BajaCategoriaPrecio(int idLicencia, int idUsuario, int idCategoriaPrecio)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "BajaCategoriaPrecio",
                    new Sql.Parametro("@IdCategoriaPrecio", SqlDbType.Int, idCategoriaPrecio),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                    );
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "CategoriasPrecios.cs");
                return false;
            }
        }

        public static DataTable ObtenerCategoriaPrecio(int idLicencia, int idUsuario, int idCategoriaPrecio)
        {
            DataTable dt = new DataTable();
            try
            {
                // Reads a single category through a stored procedure rather than a query. An error
                // leaves the empty table created above.
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerCategoriaPrecio", new Sql.Parametro("@IdCategoriaPrecio", SqlDbType.Int, idCategoriaPrecio));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "CategoriasPrecios.cs");
            }
            return dt;
        }

        public static DataTable ObtenerCategoriasPrecios(int idLicencia, int idUsuario)
        {
            DataTable dt = new DataTable();
            try
            {
                // Filters on Baja = 0, so deactivated categories are hidden here.
                // ObtenerIdCategoriasPrecios and ObtenerCategoriaGeneral apply no such filter.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM CategoriasPrecios WHERE Baja = 0");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "CategoriasPrecios.cs");
            }
            return dt;
        }

        public static  int  ObtenerIdCategoriasPrecios(int idLicencia, int idUsuario,string nombrecat)
        {
            DataTable dt = new DataTable();
            int idcat = 0;
            try
            {
                // Matches names that contain nombrecat anywhere, and wildcard characters inside
                // nombrecat act as wildcards. For example, "Gen" matches "General"; when several
                // rows match, the query has no ORDER BY, so which one comes first is not fixed.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT idCategoriaPrecio FROM CategoriasPrecios WHERE CategoriaPrecio LIKE '%' + @CategoriaPrecio + '%'",
                    new Sql.Parametro("@CategoriaPrecio", SqlDbType.NVarChar, nombrecat));
                if (dt.Rows.Count > 0)
                    idcat = Convert.ToInt32(dt.Rows[0]["idCategoriaPrecio"].ToString());
                else
                    idcat = 0;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "CategoriasPrecios.cs");
            }
            return idcat;
        }

        public static DataTable ObtenerCategoriaGeneral(int idLicencia, int idUsuario)
        {
            DataTable dt = new DataTable();
            try
            {
                // Looks up the category by the exact name 'General', ignoring Baja, and keeps at
                // most one row. If none exists, the table is empty.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT TOP 1 * FROM CategoriasPrecios WHERE CategoriaPrecio = 'General'");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "CategoriasPrecios.cs");
            }
            return dt;
        }

        public static DataTable ObtenerCategoriaPrecioPorPorcDescuento(int idLicencia, int idUsuario, string CategoriaPrecio, decimal PorcDescuento)
        {
            DataTable dt = new DataTable();
            try
            {
                // Both the name and the discount must match exactly. For example, ("General", 0m)
                // finds only a category named General whose PorcDescuento equals 0.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM CategoriasPrecios WHERE CategoriaPrecio = @CategoriaPrecio AND PorcDescuento = @PorcDescuento",
                    new Sql.Parametro("@CategoriaPrecio", SqlDbType.NVarChar, CategoriaPrecio),
                    new Sql.Parametro("@PorcDescuento", SqlDbType.Decimal, PorcDescuento));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "CategoriasPrecios.cs");
            }
            return dt;
        }


    }
}
