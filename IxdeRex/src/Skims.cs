/*
 * Adds, modifies and deactivates skim records tied to a turno and a caja, and queries them for
 * display and reporting. The three AgregarSkim variants call the same AgregarSkim procedure with
 * the same nine parameters. They differ only in what they return: a success flag, the whole result
 * table, or the IdSkim from its first row. ModificarSkim and BajaSkim use their own procedures,
 * reads query the vwSkims view, and ObtenerRptSkims builds a filtered report whose company filter
 * depends on a permission check. Every method logs exceptions with RegistrarError and returns
 * false, 0 or an empty DataTable instead of throwing.
 */
using System;
using System.Data;

namespace IxdeRex
{
    public static class Skims
    {
        public static bool AgregarSkim(int idLicencia, int idUsuario,
            int IdTurno, int IdTipoSkim, int IdConceptoSkim, int IdCaja,
            DateTime Fecha, decimal Importe, string ClaveMoneda, decimal ValorTipoCambio)
        {
            DataTable dtResultado = new DataTable();
            try
            {
                // Importe and ValorTipoCambio are sent as Money, a four-decimal SQL Server type.
                // The acting idUsuario also goes to the procedure as @IdUsuario.
                dtResultado = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarSkim",
                                        new Sql.Parametro("@IdTurno", SqlDbType.Int, IdTurno),
                                        new Sql.Parametro("@IdTipoSkim", SqlDbType.Int, IdTipoSkim),
                                        new Sql.Parametro("@IdConceptoSkim", SqlDbType.Int, IdConceptoSkim),
                                        new Sql.Parametro("@IdCaja", SqlDbType.Int, IdCaja),
                                        new Sql.Parametro("@Fecha", SqlDbType.DateTime, Fecha),
                                        new Sql.Parametro("@Importe", SqlDbType.Money, Importe),
                                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                                        new Sql.Parametro("@ClaveMoneda", SqlDbType.NVarChar, ClaveMoneda),
                                        new Sql.Parametro("@ValorTipoCambio", SqlDbType.Money, ValorTipoCambio)
                                        );
                // Success means the procedure returned at least one row; zero rows gives false,
                // just as an exception does.
                if (dtResultado.Rows.Count > 0)
                    return true;
                else
                    return false;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Skims.cs");
                return false;
            }
        }

        /// <summary>
        /// Same procedure call as AgregarSkim, but the caller gets the procedure's full result
        /// table.
        /// </summary>
        public static DataTable AgregarSkimRetDt(int idLicencia, int idUsuario,
            int IdTurno, int IdTipoSkim, int IdConceptoSkim, int IdCaja,
            DateTime Fecha, decimal Importe, string ClaveMoneda, decimal ValorTipoCambio)
        {
            // Starts empty so that a failure returns a table with no rows or columns rather than
            // null.
            DataTable dtResultado = new DataTable();
            try
            {
                dtResultado = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarSkim",
                                        new Sql.Parametro("@IdTurno", SqlDbType.Int, IdTurno),
                                        new Sql.Parametro("@IdTipoSkim", SqlDbType.Int, IdTipoSkim),
                                        new Sql.Parametro("@IdConceptoSkim", SqlDbType.Int, IdConceptoSkim),
                                        new Sql.Parametro("@IdCaja", SqlDbType.Int, IdCaja),
                                        new Sql.Parametro("@Fecha", SqlDbType.DateTime, Fecha),
                                        new Sql.Parametro("@Importe", SqlDbType.Money, Importe),
                                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                                        new Sql.Parametro("@ClaveMoneda", SqlDbType.NVarChar, ClaveMoneda),
                                        new Sql.Parametro("@ValorTipoCambio", SqlDbType.Money, ValorTipoCambio)
                                        );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Skims.cs");
            }
            return dtResultado;
        }

        /// <summary>
        /// Same procedure call again, reduced to the new id.
        /// </summary>
        public static int AgregarSkimRetId(int idLicencia, int idUsuario,
            int IdTurno, int IdTipoSkim, int IdConceptoSkim, int IdCaja,
            DateTime Fecha, decimal Importe, string ClaveMoneda, decimal ValorTipoCambio)
        {
            DataTable dtResultado = new DataTable();
            // Stays 0 when no rows come back or when an exception is caught.
            int IdSkim = 0;
            try
            {
                dtResultado = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarSkim",
                                        new Sql.Parametro("@IdTurno", SqlDbType.Int, IdTurno),
                                        new Sql.Parametro("@IdTipoSkim", SqlDbType.Int, IdTipoSkim),
                                        new Sql.Parametro("@IdConceptoSkim", SqlDbType.Int, IdConceptoSkim),
                                        new Sql.Parametro("@IdCaja", SqlDbType.Int, IdCaja),
                                        new Sql.Parametro("@Fecha", SqlDbType.DateTime, Fecha),
                                        new Sql.Parametro("@Importe", SqlDbType.Money, Importe),
                                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                                        new Sql.Parametro("@ClaveMoneda", SqlDbType.NVarChar, ClaveMoneda),
                                        new Sql.Parametro("@ValorTipoCambio", SqlDbType.Money, ValorTipoCambio)
                                        );
                // If the first row's IdSkim is DBNull, Convert.ToInt32 throws
                // InvalidCastException; a missing IdSkim column throws ArgumentException. Both are
                // logged and the method returns 0.
                if (dtResultado.Rows.Count > 0)
                    IdSkim = Convert.ToInt32(dtResultado.Rows[0]["IdSkim"]);
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Skims.cs");
            }
            return IdSkim;
        }

        public static bool ModificarSkim(int idLicencia, int idUsuario,
            int IdSkim, int IdTurno, int IdTipoSkim, int IdConceptoSkim, int IdCaja,
            DateTime Fecha, decimal Importe)
        {
            try
            {
                // The result reflects only whether EjecutarSP threw. The acting user is sent as
                // @IdUsuario alongside the new field values.
                Sql.EjecutarSP(idLicencia, "ModificarSkim",
                                        new Sql.Parametro("@IdSkim", SqlDbType.Int, IdSkim),
                                        new Sql.Parametro("@IdTurno", SqlDbType.Int, IdTurno),
                                        new Sql.Parametro("@IdTipoSkim", SqlDbType.Int, IdTipoSkim),
                                        new Sql.Parametro("@IdConceptoSkim", SqlDbType.Int, IdConceptoSkim),
                                        new Sql.Parametro("@IdCaja", SqlDbType.Int, IdCaja),
                                        new Sql.Parametro("@Fecha", SqlDbType.DateTime, Fecha),
                                        new Sql.Parametro("@Importe", SqlDbType.Money, Importe),
                                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                                        );
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Skims.cs");
                return false;
            }
        }

        public static bool BajaSkim(int idLicencia, int idUsuario, int IdSkim)
        {
            try
            {
                // Sends the skim id and the acting user; as with ModificarSkim, the bool only
                // reflects whether the call threw.
                Sql.EjecutarSP(idLicencia, "BajaSkim",
                                        new Sql.Parametro("@IdSkim", SqlDbType.Int, IdSkim),
                                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                                        );
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Skims.cs");
                return false;
            }
        }

        public static DataTable ObtenerSkim(int idLicencia, int idUsuario, int IdSkim)
        {
            DataTable dtResultado = new DataTable();
            try
            {
                // Has no Baja filter, unlike ObtenerSkimsPorIdTurno, so the row is returned
                // whatever its Baja value. The LEFT JOIN keeps skims with no matching vendedor,
                // leaving NombreUsuario and Alias null.
                dtResultado = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT sk.*, V.NombreUsuario, V.Alias FROM vwSkims sk
                                                                LEFT JOIN vwVendedores V ON sk.IdVendedor = V.IdVendedor 
                                                            WHERE IdSkim = @IdSkim",
                                        new Sql.Parametro("@IdSkim", SqlDbType.Int, IdSkim)
                                        );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Skims.cs");
            }
            return dtResultado;
        }

        public static DataTable ObtenerSkimsPorIdTurno(int idLicencia, int idUsuario, int IdTurno)
        {
            DataTable dtResultado = new DataTable();
            try
            {
                // Only rows with Baja = 0 are returned, each with the vendedor's NombreUsuario and
                // Alias when one matches.
                dtResultado = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT sk.*, V.NombreUsuario, V.Alias FROM vwSkims sk
                                                                LEFT JOIN vwVendedores V ON sk.IdVendedor = V.IdVendedor
                                                            WHERE sk.IdTurno = @IdTurno AND sk.Baja = 0",
                                        new Sql.Parametro("@IdTurno", SqlDbType.Int, IdTurno)
                                        );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Skims.cs");
            }
            return dtResultado;
        }

        public static DataTable ObtenerSkims(int idLicencia, int idUsuario)
        {
            DataTable dtResultado = new DataTable();
            try
            {
                // Every vwSkims row, with no filter and no vendedor join, so all Baja values are
                // included.
                dtResultado = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT * FROM vwSkims");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Skims.cs");
            }
            return dtResultado;
        }

        public static DataTable ObtenerTiposSkims(int idLicencia, int idUsuario)
        {
            DataTable dtResultado = new DataTable();
            try
            {
                // All TiposSkim rows, unfiltered.
                dtResultado = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT * FROM TiposSkim");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Skims.cs");
            }
            return dtResultado;
        }

        /// <summary>
        /// Reports skims between FechaInicial and FechaFinal, both inclusive under BETWEEN, so a
        /// FechaFinal at midnight stops at that instant. IdCaja, IdVendedor, IdTipoSkim and
        /// IdEmpresa each filter only when non-zero. soloAlmacenesVendedor keeps only cajas whose
        /// almacen appears in a Vendedores row of the calling idUsuario. IdRol is used only for the
        /// permission check.
        /// </summary>
        public static DataTable ObtenerRptSkims(int idLicencia, int idUsuario, DateTime FechaInicial, DateTime FechaFinal, int IdCaja, int IdVendedor, int IdTipoSkim, int IdRol, int IdEmpresa, bool soloAlmacenesVendedor)
        {
            DataTable dtResultado = new DataTable();
            try
            {
                // When ValidaPermisoWeb returns true for ConsultarInfoTodasEmpresasWeb, IdEmpresa
                // is forced to 0, which the query treats as every company, overriding the caller's
                // value. If this check throws, the report is not run and an empty table is
                // returned.
                bool permiso = Permisos.ValidaPermisoWeb(idLicencia, idUsuario, IdRol, "ConsultarInfoTodasEmpresasWeb", 2);
                if (permiso)
                {
                    IdEmpresa = 0;
                }
                // When a filter is 0, each CASE compares the column to itself, which is true for
                // any non-null value. For example, @IdCaja = 0 keeps every caja, while 5 keeps
                // only caja 5. A null column still drops out, except the company, which ISNULL
                // maps to 0 so skims without a company stay when @IdEmpresa is 0. Importe is
                // multiplied by ValorTipoCambio and negated for TipoSkim 'Retiro': 100 at 17.5
                // becomes -1750.
                dtResultado = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT 
                                                            DS.IdSkim, DS.IdTurno, DS.NombreCaja, DS.UsuarioVendedor, DS.Fecha, DS.TipoSkim, DS.ConceptoSkim, DS.FechaHoraAperturaCaja, DS.FechaHoraCierreCaja, 
														CASE WHEN DS.TipoSkim = 'Retiro' THEN DS.Importe * -1 * DS.ValorTipoCambio ELSE DS.Importe * DS.ValorTipoCambio END Importe, DS.ClaveMoneda, E.Nombre NombreEmpresa, E.IdEmpresa
	                                                    FROM vwSkims DS
		                                                    LEFT JOIN Cajas DC ON DS.IdCaja = DC.IdCaja
		                                                    LEFT JOIN Almacenes AS AL ON DC.IdAlmacen = AL.IdAlmacen 
		                                                    LEFT JOIN Empresas E WITH (NOLOCK) ON AL.IdEmpresa = E.IdEmpresa 
                                                        WHERE ds.IdCaja = CASE WHEN @IdCaja = 0 THEN ds.IdCaja ELSE @IdCaja END
                                                            AND ds.IdVendedor = case when @IdVendedor = 0 then ds.IdVendedor else @IdVendedor end
                                                            AND ds.IdTipoSkim = case when @IdTipoSkim = 0 then ds.IdTipoSkim else @IdTipoSkim end
                                                            AND ISNULL(E.IdEmpresa, 0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(E.IdEmpresa,0) ELSE @IdEmpresa END
                                                            AND (@soloVendedor = 0 OR (@soloVendedor = 1 AND (dc.IdAlmacen IN (select dv.IdAlmacen from Vendedores dv where dv.IdUsuario = @IdUsuario))))
                                                            AND ds.Fecha BETWEEN @FechaInicial AND @FechaFinal",
                                        new Sql.Parametro("@FechaInicial", SqlDbType.DateTime, FechaInicial),
                                        new Sql.Parametro("@FechaFinal", SqlDbType.DateTime, FechaFinal),
                                        new Sql.Parametro("@IdCaja", SqlDbType.Int, IdCaja),
                                        new Sql.Parametro("@IdVendedor", SqlDbType.Int, IdVendedor),
                                        new Sql.Parametro("@IdTipoSkim", SqlDbType.Int, IdTipoSkim),
                                        new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                                        new Sql.Parametro("@soloVendedor", SqlDbType.Bit, soloAlmacenesVendedor),
                                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                                        );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Skims.cs");
            }
            // On any exception this is still the initial empty table.
            return dtResultado;
        }
    }
}
