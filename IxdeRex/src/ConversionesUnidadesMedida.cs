/*
 * Manages unit-of-measure conversions in a licence's database. It adds them through
 * AgregarConversionUnidadMedida, updates or retires them through ModificarConversionUnidadMedida
 * and BajaConversionUnidadMedida, checks existence via ExisteConversionUnidadMedida, and reads
 * them from the view vwConversionesUnidadesMedida. Each method catches its own exceptions, logs
 * them with Sql.RegistrarError and returns false, 0 or an empty table. Every listing query except
 * the lookup by id skips rows with Baja set. A conversion links two unit ids, a decimal
 * FactorConversion and an IdConversionCONTPAQ, and the last also serves as a search key.
 */
using System.Data;
using System;
using static IxdeRex.Sql;

namespace IxdeRex
{
    public static class ConversionesUnidadesMedida
    {

        /// <summary>
        /// Returns the table the procedure produced, or an empty table if the call threw.
        /// </summary>
        public static DataTable AgregarConversionUnidadMedida(int IdLicencia, int IdUsuario, int IdUnidadMedida1, int IdUnidadMedida2, decimal FactorConversion, int IdConversionCONTPAQ)
        {
            DataTable dtConversion = new DataTable();
            try
            {
                dtConversion = Sql.ObtenerDTDesdeSP(IdLicencia, "AgregarConversionUnidadMedida", new Sql.Parametro[] { new Sql.Parametro("@IdUnidadMedida1",System.Data.SqlDbType.Int, IdUnidadMedida1),
                                                                                                                        new Sql.Parametro("@IdUnidadMedida2",System.Data.SqlDbType.Int, IdUnidadMedida2),
                                                                                                                        new Sql.Parametro("@FactorConversion",System.Data.SqlDbType.Decimal, FactorConversion),
                                                                                                                        new Sql.Parametro("@IdConversionCONTPAQ",System.Data.SqlDbType.Int, IdConversionCONTPAQ),
                                                                                                                        new Sql.Parametro("@IdUsuario",System.Data.SqlDbType.Int, IdUsuario) });

            }
            catch (Exception ex)
            {

                Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "ConversionesUnidadesMedida.cs");
            }
            return dtConversion;

        }

        /// <summary>
        /// The result is true whenever EjecutarSP returns without throwing; nothing about affected
        /// rows is checked here.
        /// </summary>
        public static bool ModificarConversionUnidadMedida(int IdLicencia, int IdUsuario, int IdConversionUnidadMedida, decimal FactorConversion, int IdConversionCONTPAQ)
        {
            try
            {
                Sql.EjecutarSP(IdLicencia, "ModificarConversionUnidadMedida", new Sql.Parametro[] { new Sql.Parametro("@IdConversionUnidadMedida", System.Data.SqlDbType.Int, IdConversionUnidadMedida),
                                                                                                       new Sql.Parametro("@FactorConversion", System.Data.SqlDbType.Decimal, FactorConversion),
                                                                                                       new Sql.Parametro("@IdConversionCONTPAQ", System.Data.SqlDbType.Int, IdConversionCONTPAQ),
                                                                                                       new Sql.Parametro("@IdUsuario", System.Data.SqlDbType.Int, IdUsuario) });
                
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "ConversionesUnidadesMedida.cs");
                return false;
            }
            return true;
        }


        /// <summary>
        /// Same contract as the update: true unless EjecutarSP throws, in which case the error is
        /// logged and false is returned.
        /// </summary>
        public static bool BajaConversionUnidadMedida(int IdLicencia, int IdUsuario, int IdConversionUnidadMedida)
        {
            try
            {
                Sql.EjecutarSP(IdLicencia, "BajaConversionUnidadMedida", new Sql.Parametro[] { new Sql.Parametro("@IdConversionUnidadMedida", System.Data.SqlDbType.Int, IdConversionUnidadMedida),
                                                                                                  new Sql.Parametro("@IdUsuario", System.Data.SqlDbType.Int, IdUsuario) });
                
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "ConversionesUnidadesMedida.cs");
                return false;
            }
            return true;
        }


        public static bool ExisteConversionUnidadMedida(int IdLicencia, int IdUsuario, int IdUnidadMedida1, int IdUnidadMedida2)
        {
            try
            {
                // Convert.ToBoolean turns a null scalar (no row) into false and a numeric 1 into
                // true. False is also returned after an error, so the result does not distinguish
                // "no conversion" from "lookup failed".
                return Convert.ToBoolean(Sql.ObtenerEscalar(IdLicencia, "ExisteConversionUnidadMedida", System.Data.CommandType.StoredProcedure, new Sql.Parametro[] { new Sql.Parametro("@IdUnidadMedida1", System.Data.SqlDbType.Int, IdUnidadMedida1), new Sql.Parametro("@IdUnidadMedida2", System.Data.SqlDbType.Int, IdUnidadMedida2), new Sql.Parametro("@IdUsuario", System.Data.SqlDbType.Int, IdUsuario) }));

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "ConversionesUnidadesMedida.cs");
                return false;
            }
        }




        public static DataTable ObtenerConversionUnidadMedida(int IdLicencia, int IdUsuario, int IdConversionUnidadMedida)
        {
            DataTable dtConversionUnidadMedida;
            
            try
            {
                // Fetches by id without the Baja = 0 filter, so rows with Baja set are returned
                // too.
                dtConversionUnidadMedida = Sql.ObtenerDTDesdeQuery(IdLicencia, "SELECT * FROM vwConversionesUnidadesMedida WHERE IdConversionUnidadMedida = @IdConversionUnidadMedida", new Sql.Parametro("@IdConversionUnidadMedida", System.Data.SqlDbType.Int,IdConversionUnidadMedida));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "ConversionesUnidadesMedida.cs");
                // A fresh empty table replaces the unassigned local, so callers always get a
                // DataTable.
                dtConversionUnidadMedida = new DataTable();
            }
            return dtConversionUnidadMedida;
        }


        public static DataTable ObtenerPorUnidad1(int IdLicencia, int IdUsuario, int IdUnidad1)
        {
            DataTable dtConversionUnidadMedida;
           
            try
            {
                // Lists active conversions whose first side (IdUnidadMedida1) is the given unit;
                // conversions where that unit is the second side are not included.
                dtConversionUnidadMedida = Sql.ObtenerDTDesdeQuery(IdLicencia, "SELECT * FROM vwConversionesUnidadesMedida WHERE IdUnidadMedida1 = @IdUnidad1 AND Baja = 0", new Sql.Parametro("@IdUnidad1", System.Data.SqlDbType.Int, IdUnidad1));

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "ConversionesUnidadesMedida.cs");
                dtConversionUnidadMedida = new DataTable();
            }
            return dtConversionUnidadMedida;
        }

        public static DataTable ObtenerPorUnidad1Y2(int IdLicencia, int IdUsuario, int IdUnidad1, int idUnidad2)
        {
            DataTable dtConversionUnidadMedida;
            
            try
            {
                // Both sides must match in that order, so unit 1 to 2 and unit 2 to 1 are
                // distinct. An empty result means no active conversion in that direction.
                dtConversionUnidadMedida = Sql.ObtenerDTDesdeQuery(IdLicencia, "SELECT * FROM vwConversionesUnidadesMedida WHERE IdUnidadMedida1 = @IdUnidad1 AND IdUnidadMedida2 = @IdUnidad2 AND Baja = 0", new Sql.Parametro("@IdUnidad1", System.Data.SqlDbType.Int, IdUnidad1), new Sql.Parametro("@IdUnidad2", System.Data.SqlDbType.Int, idUnidad2));

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "ConversionesUnidadesMedida.cs");
                dtConversionUnidadMedida = new DataTable();
            }
            return dtConversionUnidadMedida;
        }


        public static int ObtenerIDPorUnidad1(int IdLicencia, int IdUsuario, int IdUnidad1)
        {
            DataTable dtConversionUnidadMedida;
            int IdUnidad = 0;

            try
            {
                dtConversionUnidadMedida = Sql.ObtenerDTDesdeQuery(IdLicencia, "SELECT * FROM vwConversionesUnidadesMedida WHERE IdUnidadMedida1 = @IdUnidad1 AND Baja = 0", new Sql.Parametro("@IdUnidad1", System.Data.SqlDbType.Int, IdUnidad1));

                // Takes the first matching row's IdConversionUnidadMedida. The query has no ORDER
                // BY, so with several active conversions from the same unit the database decides
                // which one comes first. 0 means none was found or an error occurred.
                IdUnidad = dtConversionUnidadMedida.Rows.Count > 0 ? Convert.ToInt32(dtConversionUnidadMedida.Rows[0]["IdConversionUnidadMedida"].ToString()) : 0;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "ConversionesUnidadesMedida.cs");
                dtConversionUnidadMedida = new DataTable();
            }
            return IdUnidad;
        }

        public static DataTable ObtenerConversionesUnidadesMedida(int IdLicencia, int IdUsuario)
        {
            DataTable dtConversiones = new DataTable();
            
            try
            {
                // Array.Empty supplies the parameter list for the parameterless query without
                // allocating a new array.
                dtConversiones = Sql.ObtenerDTDesdeQuery(IdLicencia, "SELECT * FROM vwConversionesUnidadesMedida WHERE Baja = 0", Array.Empty<Sql.Parametro>());
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "ConversionesUnidadesMedida.cs");
            }
            return dtConversiones;

        }

        public static DataTable ObtenerConIdCONTPAQ(int IdLicencia, int IdUsuario, int IdEmpresa, int IdUnidadCONTPAQ)
        {
            DataTable Lista = new DataTable();
            try
            {
                // Filters by company and by the CONTPAQ conversion id. ORDER BY 1 DESC sorts on
                // the view's first column, so Rows[0] holds the row with its highest value.
                Lista = Sql.ObtenerDTDesdeQuery(IdLicencia, @"SELECT * FROM vwConversionesUnidadesMedida
                                                        WHERE IdEmpresa = @IdEmpresa AND IdConversionCONTPAQ = @IdUnidadCONTPAQ AND Baja = 0
                                                        ORDER BY 1 DESC", new Sql.Parametro("@IdEmpresa", System.Data.SqlDbType.Int, IdEmpresa),
                                                                         new Sql.Parametro("@IdUnidadCONTPAQ", System.Data.SqlDbType.Int, IdUnidadCONTPAQ));
            }
            catch (Exception ex)
            {
                // Errors here are logged under the source label UnidadesMedida.Obtener rather than
                // the file name.
                Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "UnidadesMedida.Obtener");
            }
            return Lista;
        }

        public static DataTable ObtenerPorIdEmpresa(int IdLicencia, int IdUsuario, int IdEmpresa)
        {
            DataTable Lista = new DataTable();
            try
            {
                // Returns active conversions of one company. ObtenerConversionesUnidadesMedida
                // instead returns active conversions of every company in the licence.
                Lista = Sql.ObtenerDTDesdeQuery(IdLicencia, @"SELECT * FROM vwConversionesUnidadesMedida
                                                        WHERE IdEmpresa = @IdEmpresa AND Baja = 0",
                                                                         new Sql.Parametro("@IdEmpresa", System.Data.SqlDbType.Int, IdEmpresa));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "UnidadesMedida.Obtener");
            }
            return Lista;
        }

    }





}
