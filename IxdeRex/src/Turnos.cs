/*
 * Wraps the database calls for cash-register turns, units of measure and the XML unit mappings
 * tied to them, as three static classes that share no state. Each method passes a stored-procedure
 * name or SQL text, plus typed parameters, to the Sql helper, scoped by the license id. Any
 * exception is logged through Sql.RegistrarError with the user id and a source label instead of
 * being rethrown. Callers see a failure only as false, zero or an empty DataTable, the same as a
 * genuine "no" or "no rows". Several queries treat a zero id as "no filter", and two of them drop
 * the company filter when the user's role holds the ConsultarInfoTodasEmpresasWeb permission.
 */
using System;
using System.Data;
using System.Linq;


namespace IxdeRex
{
    /// <summary>
    /// Turn operations: opening and ending a turn go through stored procedures, and every read
    /// selects from the vwTurnos view. On that view, FechaHoraCierreCaja being NULL is what makes a
    /// turn count as open and non-NULL as ended.
    /// </summary>
    public static class Turnos
    {
        /// <summary>
        /// Opens a turn on the given cash box for the given user by calling the AbrirTurno
        /// procedure. It returns true whenever the call does not throw; whatever the procedure
        /// decides internally (for example, about an already open turn on the box) is not seen
        /// here.
        /// </summary>
        public static bool AbrirTurno(int idLicencia, int idUsuario, int IdCaja)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "AbrirTurno",
                   new Sql.Parametro("@IdCaja", SqlDbType.Int, IdCaja),
                   new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));

                // Reaching this line only means no exception was raised, so true is not proof that
                // a row changed.
                return true;
            }
            catch (Exception ex)
            {
                // The exception is swallowed after logging, so a database error and a rejected
                // call both surface to the caller as false.
                Sql.RegistrarError(idLicencia,idUsuario, ex.Message, ex.ToString(), "Turnos.cs");
                return false;
            }
        }

        /// <summary>
        /// Ends a turn and ties it to a box cut by passing both ids and the acting user to the
        /// TerminarTurno procedure. The open and ended queries below rely on FechaHoraCierreCaja to
        /// tell the states apart.
        /// </summary>
        public static bool TerminarTurno(int idLicencia, int idUsuario, int IdTurno, int IdCorteCaja)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "TerminarTurno",
                   new Sql.Parametro("@IdTurno", SqlDbType.Int, IdTurno),
                   new Sql.Parametro("@IdCorteCaja", SqlDbType.Int, IdCorteCaja),
                   new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));

                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Turnos.cs");
                return false;
            }
        }


        /// <summary>
        /// Reads one turn by id from vwTurnos. An unknown id and a failed query both give a table
        /// with no rows.
        /// </summary>
        public static DataTable ObtenerTurno(int idLicencia, int idUsuario, int IdTurno)
        {
            // Pre-created so that the catch path still returns an empty, non-null table.
            DataTable dt = new DataTable();

            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia,
                    @"SELECT * FROM vwTurnos WHERE IdTurno = @IdTurno",
                    new Sql.Parametro("@IdTurno", SqlDbType.Int, IdTurno));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Turnos.cs");
            }
            return dt;
        }

        /// <summary>
        /// Returns every row of vwTurnos with no filter at all, not even by company or box, so the
        /// result grows with the whole turn history.
        /// </summary>
        public static DataTable ObtenerTurnos(int idLicencia, int idUsuario)
        {
            DataTable dt = new DataTable();

            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia,
                    @"SELECT * FROM vwTurnos");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Turnos.cs");
            }
            return dt;
        }

        /// <summary>
        /// Lists the turns recorded against one box cut, which is the link TerminarTurno
        /// establishes.
        /// </summary>
        public static DataTable ObtenerTurnosPorIdCorteCaja(int idLicencia, int idUsuario, int IdCorteCaja)
        {
            DataTable dt = new DataTable();

            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia,
                    @"SELECT * FROM vwTurnos
                      WHERE IdCorteCaja = @IdCorteCaja",
                    new Sql.Parametro("@IdCorteCaja", SqlDbType.Int, IdCorteCaja));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Turnos.cs");
            }
            return dt;
        }

        /// <summary>
        /// Open turns of one seller: rows with no closing time and a matching IdVendedor. An empty
        /// table can mean the seller has none open or that the query failed.
        /// </summary>
        public static DataTable ObtenerTurnosAbiertosPorIdVendedor(int idLicencia, int idUsuario, int IdVendedor)
        {
            DataTable dt = new DataTable();

            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia,
                    @"SELECT * FROM vwTurnos
                      WHERE FechaHoraCierreCaja IS NULL
                        AND IdVendedor = @IdVendedor",
                    new Sql.Parametro("@IdVendedor", SqlDbType.Int, IdVendedor));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Turnos.cs");
            }
            return dt;
        }

        /// <summary>
        /// Counterpart of the open-turns query: it keeps only turns that already have a closing
        /// time.
        /// </summary>
        public static DataTable ObtenerTurnosTerminadosPorIdVendedor(int idLicencia, int idUsuario, int IdVendedor)
        {
            DataTable dt = new DataTable();

            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia,                   
                    @"SELECT * FROM vwTurnos
                       WHERE FechaHoraCierreCaja IS NOT NULL
                        AND IdVendedor = @IdVendedor",
                  new Sql.Parametro("@IdVendedor", SqlDbType.Int, IdVendedor));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Turnos.cs");
            }
            return dt;
        }

        /// <summary>
        /// Open turns on one cash box. Zero rows (when no error was logged) means no turn is
        /// currently open on that box.
        /// </summary>
        public static DataTable ObtenerTurnosAbiertosPorIdCaja(int idLicencia, int idUsuario, int IdCaja)
        {
            DataTable dt = new DataTable();

            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia,
                    @"SELECT * FROM vwTurnos
                      WHERE FechaHoraCierreCaja IS NULL
                        AND IdCaja = @IdCaja",
                   new Sql.Parametro("@IdCaja", SqlDbType.Int, IdCaja));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Turnos.cs");
            }
            return dt;
        }

        /// <summary>
        /// Ended turns on one cash box, those with FechaHoraCierreCaja set.
        /// </summary>
        public static DataTable ObtenerTurnosTerminadosPorIdCaja(int idLicencia, int idUsuario, int IdCaja)
        {
            DataTable dt = new DataTable();

            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia,
                    @"SELECT * FROM vwTurnos
                      WHERE FechaHoraCierreCaja IS NOT NULL
                        AND IdCaja = @IdCaja",
                  new Sql.Parametro("@IdCaja", SqlDbType.Int, IdCaja));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Turnos.cs");
            }
            return dt;
        }


        /// <summary>
        /// Builds the turn report with optional filters, where 0 means "any" for IdCaja,
        /// IdVendedor, IdEstatus and IdEmpresa. IdEstatus 1 keeps open turns and 2 ended ones; any
        /// other non-zero value matches none of the three branches and returns no rows. Each turn
        /// is joined to its box, warehouse and company so the report can show NombreEmpresa.
        /// Opening time must fall in the closed range FechaInicial..FechaFinal, so a FechaFinal at
        /// midnight leaves out turns opened later that same day.
        /// </summary>
        public static DataTable ObtenerRptTurnos(int idLicencia, int idUsuario, DateTime FechaInicial, DateTime FechaFinal, int IdCaja, int IdVendedor, int IdEstatus, int IdRol, int IdEmpresa, bool soloAlmacenesVendedor)
        {
            DataTable dt = new DataTable();

            try
            {
                // The permission is checked before the query because it decides the company
                // filter.
                bool permiso = Permisos.ValidaPermisoWeb(idLicencia, idUsuario, IdRol, "ConsultarInfoTodasEmpresasWeb");

                // A role allowed to see every company gets IdEmpresa forced to 0, which the SQL
                // reads as no company filter, whatever the caller passed.
                if (permiso) IdEmpresa = 0;

                // The "col = CASE WHEN @p = 0 THEN col" form still drops rows where col is NULL,
                // because NULL = NULL is not true; the company test wraps both sides in ISNULL, so
                // turns whose box has no warehouse or company still match when @IdEmpresa is 0.
                // With @soloVendedor = 1, only boxes whose warehouse appears in a Vendedores row
                // for the calling user are kept. For example, IdCaja 0, IdVendedor 7, IdEstatus 1
                // gives the open turns of seller 7 across all boxes.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia,
                    @"SELECT 
                            DT.IdTurno, DT.NombreCaja, DT.UsuarioVendedor, DT.FechaHoraAperturaCaja, DT.CantidadVentas, DT.CantidadVentasCanceladas, 
                            DT.UsuarioCierreCaja, DT.FechaHoraCierreCaja, DT.FechaCorte, E.Nombre NombreEmpresa, E.IdEmpresa 
	                    FROM vwTurnos DT
		                    LEFT JOIN Cajas DC ON dt.IdCaja = dc.IdCaja
		                    LEFT JOIN Almacenes AS AL ON DC.IdAlmacen = AL.IdAlmacen 
		                    LEFT JOIN Empresas E WITH (NOLOCK) ON AL.IdEmpresa = E.IdEmpresa 
	                    WHERE dt.IdCaja = CASE WHEN @IdCaja = 0 THEN dt.IdCaja ELSE @IdCaja END
		                    AND dt.IdVendedor = case when @IdVendedor = 0 then dt.IdVendedor else @IdVendedor end
		                    AND ((@IdEstatus = 0) OR (@IdEstatus = 1 AND FechaHoraCierreCaja IS NULL) OR (@IdEstatus = 2 AND FechaHoraCierreCaja IS NOT NULL))
		                    AND ISNULL(E.IdEmpresa, 0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(E.IdEmpresa,0) ELSE @IdEmpresa END
		                    AND (@soloVendedor = 0 OR (@soloVendedor = 1 AND (dc.IdAlmacen IN (select dv.IdAlmacen from Vendedores dv where dv.IdUsuario = @IdUsuario))))
		                    AND FechaHoraAperturaCaja BETWEEN @FechaInicial AND @FechaFinal",
                           new Sql.Parametro("@FechaInicial", SqlDbType.DateTime, FechaInicial),
                            new Sql.Parametro("@FechaFinal", SqlDbType.DateTime, FechaFinal),
                            new Sql.Parametro("@IdCaja", SqlDbType.Int, IdCaja),
                            new Sql.Parametro("@IdVendedor", SqlDbType.Int, IdVendedor),
                            new Sql.Parametro("@IdEstatus", SqlDbType.Int, IdEstatus),
                            new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                            new Sql.Parametro("@soloVendedor", SqlDbType.Bit, soloAlmacenesVendedor),
                            new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                          );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Turnos.cs");
            }

            return dt;
        }

        /// <summary>
        /// Inserts a turn with explicit opening and closing times and a box cut, through the
        /// AgregarTurno procedure, and returns the new IdTurno read from the first row of the
        /// procedure's result set. It returns 0 when the procedure yields no rows or when the call
        /// throws, so callers should treat 0 as "not created".
        /// </summary>
        public static int AgregarTurnoRetornaId(int idLicencia, int idUsuario, DateTime FechaHoraAperturaCaja, DateTime FechaHoraCierreCaja, int IdCorteCaja, int IdCaja)
        {
            DataTable dt = new DataTable();
            int Id = 0;
            try
            {
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarTurno",
                   new Sql.Parametro("@IdCaja", SqlDbType.Int, IdCaja),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@FEchaHoraAperturaCaja", SqlDbType.DateTime, FechaHoraAperturaCaja),
                    new Sql.Parametro("@FEchaHoraCierreCaja", SqlDbType.DateTime, FechaHoraCierreCaja),
                    new Sql.Parametro("@IdCorteCaja", SqlDbType.Int, IdCorteCaja)
                    );

                // Only the first row is read; the conversion throws if that row's IdTurno is
                // DBNull, and the catch then leaves Id at 0.
                if (dt != null && dt.Rows.Count > 0)
                    Id = Convert.ToInt32(dt.Rows[0]["IdTurno"]);
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pagos.cs");
            }
            return Id;
        }

    }

    /// <summary>
    /// Unit-of-measure operations scoped per company. Listings read vwUnidadesMedida and, except
    /// for the single-id lookup, keep only rows with Baja = 0. Writes and the existence check go
    /// through stored procedures.
    /// </summary>
    public static class UnidadesMedida
    {
        /// <summary>
        /// Creates a unit for a company through the AgregarUnidadMedida procedure and returns
        /// whatever result set it produces. An error yields an empty table, not an exception.
        /// </summary>
        public static DataTable AgregarUnidadMedida(int IdLicencia, int IdUsuario, int IdEmpresa, string ClaveUnidad, string ClaveSAT, string Descripcion, bool UsaBascula, decimal FactorConversion, int IdUnidadCONTPAQ, int NumeroDecimales)
        {
            DataTable dt = new DataTable();

            try
            {
                dt = Sql.ObtenerDTDesdeSP(IdLicencia, "AgregarUnidadMedida",
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                    new Sql.Parametro("@ClaveUnidad", SqlDbType.NVarChar, ClaveUnidad),
                    new Sql.Parametro("@ClaveSAT", SqlDbType.NVarChar, ClaveSAT),
                    new Sql.Parametro("@Descripcion", SqlDbType.NVarChar, Descripcion),
                    new Sql.Parametro("@UsaBascula", SqlDbType.Bit, UsaBascula),
                    new Sql.Parametro("@FactorConversion", SqlDbType.Decimal, FactorConversion),
                    new Sql.Parametro("@IdUnidadCONTPAQ", SqlDbType.Int, IdUnidadCONTPAQ),
                    new Sql.Parametro("@NumeroDecimales", SqlDbType.Int, NumeroDecimales),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuario)
                    );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "UnidadesMedida.cs");
            }

            return dt;
        }

        /// <summary>
        /// Updates every editable field of an existing unit, identified by IdUnidadMedida, in a
        /// single procedure call; all values are sent, so the caller must pass the current value of
        /// any field it does not mean to change. The company is not a parameter here, so it is not
        /// changed.
        /// </summary>
        public static bool ModificarUnidadMedida(int IdLicencia, int IdUsuario, int IdUnidadMedida, string ClaveSAT, string Descripcion, bool UsaBascula, decimal FactorConversion, int IdUnidadCONTPAQ, int NumeroDecimales, string ClaveUnidad)
        {
            try
            {
                Sql.EjecutarSP(IdLicencia, "ModificarUnidadMedida",
                   new Sql.Parametro("@IdUnidadMedida", SqlDbType.Int, IdUnidadMedida),
                   new Sql.Parametro("@ClaveUnidad", SqlDbType.NVarChar, ClaveUnidad),
                   new Sql.Parametro("@ClaveSAT", SqlDbType.NVarChar, ClaveSAT),
                   new Sql.Parametro("@Descripcion", SqlDbType.NVarChar, Descripcion),
                   new Sql.Parametro("@UsaBascula", SqlDbType.Bit, UsaBascula),
                   new Sql.Parametro("@FactorConversion", SqlDbType.Decimal, FactorConversion),
                   new Sql.Parametro("@IdUnidadCONTPAQ", SqlDbType.Int, IdUnidadCONTPAQ),
                   new Sql.Parametro("@NumeroDecimales", SqlDbType.Int, NumeroDecimales),
                   new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuario));

                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "UnidadesMedida.cs");

                return false;
            }
        }

        /// <summary>
        /// Marks a unit as removed through BajaUnidadMedida. The listing queries filter on Baja =
        /// 0, so after this the unit drops out of them, while ObtenerUnidadMedida still finds it by
        /// id.
        /// </summary>
        public static bool BajaUnidadMedida(int IdLicencia, int IdUsuario, int IdUnidadMedida)
        {
            try
            {
                Sql.EjecutarSP(IdLicencia, "BajaUnidadMedida",
                   new Sql.Parametro("@IdUnidadMedida", SqlDbType.Int, IdUnidadMedida),
                   new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuario));

                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "UnidadesMedida.cs");
                return false;
            }
        }

        /// <summary>
        /// Asks the ExisteUnidadMedida procedure whether the clave is already used in the company
        /// and converts its scalar result to bool. A null result converts to false, and a value
        /// that cannot convert throws and is caught, so any failure reads as "does not exist".
        /// </summary>
        public static bool ExisteUnidadMedida(int IdLicencia, int IdUsuario, int IdEmpresa, string ClaveUnidad)
        {
            try
            {
                return Convert.ToBoolean(Sql.ObtenerEscalar(IdLicencia, "ExisteUnidadMedida", CommandType.StoredProcedure,
                                        new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuario),
                                        new Sql.Parametro("@ClaveUnidad", SqlDbType.NVarChar, ClaveUnidad)
                                        ));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "UnidadesMedida.cs");
                return false;
            }
        }

        /// <summary>
        /// Reads one unit by id without a Baja filter, so removed units are still returned.
        /// </summary>
        public static DataTable ObtenerUnidadMedida(int IdLicencia, int IdUsuario, int IdUnidadMedida)
        {
            DataTable dt;
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(IdLicencia,
                        @"SELECT * FROM vwUnidadesMedida WHERE IdUnidadMedida = @IdUnidadMedida",
                        new Sql.Parametro("@IdUnidadMedida", SqlDbType.Int, IdUnidadMedida)
                        );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "UnidadesMedida.cs");
                // The table is created here instead of up front, so the error path still returns
                // an empty, non-null table.
                dt = new DataTable();
            }

            return dt;
        }

        /// <summary>
        /// Active units of one company only.
        /// </summary>
        public static DataTable ObtenerUnidadesMedida(int IdLicencia, int IdUsuario, int IdEmpresa)
        {
            DataTable dt = new DataTable();

            try
            {
                dt = Sql.ObtenerDTDesdeQuery(IdLicencia,
                        @"SELECT * FROM vwUnidadesMedida WHERE Baja = 0 AND IdEmpresa = @IdEmpresa",
                        new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa)
                        );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "UnidadesMedida.cs");
            }

            return dt;
        }

        /// <summary>
        /// Active units with the same permission rule as the turn report: a role holding
        /// ConsultarInfoTodasEmpresasWeb gets IdEmpresa set to 0 and sees every company. Units with
        /// a NULL company are compared as 0 through ISNULL, so they only appear when the filter is
        /// off or the caller passes 0.
        /// </summary>
        public static DataTable ObtenerUnidadesMedida(int IdLicencia, int IdUsuario, int IdRol, int IdEmpresa)
        {
            DataTable dt = new DataTable();

            try
            {
                bool permiso = Permisos.ValidaPermisoWeb(IdLicencia, IdUsuario, IdRol, "ConsultarInfoTodasEmpresasWeb");

                if (permiso) IdEmpresa = 0;

                dt = Sql.ObtenerDTDesdeQuery(IdLicencia,
                        @"SELECT * FROM vwUnidadesMedida 
			                WHERE Baja = 0
				                AND ISNULL(IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(IdEmpresa,0) ELSE @IdEmpresa END",
                        new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa)
                        );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "UnidadesMedida.cs");
            }

            return dt;
        }

        /// <summary>
        /// Active units of a company mapped to one CONTPAQ unit id. ORDER BY 1 DESC sorts by the
        /// view's first column, so the row order follows the view's column layout.
        /// </summary>
        public static DataTable ObtenerConIdCONTPAQ(int IdLicencia, int IdUsuario, int IdEmpresa, int IdUnidadCONTPAQ)
        {
            DataTable dt = new DataTable();

            string sQuery = @"SELECT * FROM vwUnidadesMedida
                                                        WHERE IdEmpresa = @IdEmpresa AND IdUnidadCONTPAQ = @IdUnidadCONTPAQ AND Baja = 0
                                                        ORDER BY 1 DESC";

            try
            {
                dt = Sql.ObtenerDTDesdeQuery(IdLicencia, sQuery,
                        new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                        new Sql.Parametro("@IdUnidadCONTPAQ", SqlDbType.Int, IdUnidadCONTPAQ)
                    );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "UnidadesMedida.Obtener");
            }

            return dt;
        }

        /// <summary>
        /// Same query without the CONTPAQ filter, returning every active unit of the company in the
        /// same descending first-column order.
        /// </summary>
        public static DataTable ObtenerConIdCONTPAQ(int IdLicencia, int IdUsuario, int IdEmpresa)
        {
            DataTable dt = new DataTable();

            string sQuery = @"SELECT * FROM vwUnidadesMedida
                                                        WHERE IdEmpresa = @IdEmpresa AND Baja = 0
                                                        ORDER BY 1 DESC";

            try
            {
                dt = Sql.ObtenerDTDesdeQuery(IdLicencia, sQuery,
                        new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa)
                        );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "UnidadesMedida.Obtener");
            }

            return dt;
        }

        /// <summary>
        /// Looks up an active unit by its clave inside one company. The query is the same one
        /// ObtenerIDConClave uses, but this returns the whole row set.
        /// </summary>
        public static DataTable ObtenerConClave(int IdLicencia, int IdUsuario, int IdEmpresa, string ClaveUnidad)
        {
            DataTable dt;
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(IdLicencia,
                        @"SELECT * FROM vwUnidadesMedida WHERE IdEmpresa = @IdEmpresa AND ClaveUnidad = @ClaveUnidad AND Baja = 0",
                        new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                        new Sql.Parametro("@ClaveUnidad", SqlDbType.NVarChar, ClaveUnidad)
                        );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "UnidadesMedida.cs");
                dt = new DataTable();
            }

            return dt;
        }

        /// <summary>
        /// Returns the IdUnidadMedida of the first active unit with this clave in the company, or 0
        /// when there is none or the query fails. With duplicate claves, which row comes first is
        /// not fixed, because the query has no ORDER BY.
        /// </summary>
        public static int ObtenerIDConClave(int IdLicencia, int IdUsuario, int IdEmpresa, string ClaveUnidad)
        {
            DataTable dt;
            int id = 0;
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(IdLicencia,
                        @"SELECT * FROM vwUnidadesMedida WHERE IdEmpresa = @IdEmpresa AND ClaveUnidad = @ClaveUnidad AND Baja = 0",
                        new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                        new Sql.Parametro("@ClaveUnidad", SqlDbType.NVarChar, ClaveUnidad));

                // The value goes through ToString before conversion, so a DBNull becomes an empty
                // string and throws; the catch then keeps id at 0.
                id = dt.Rows.Count > 0 ? Convert.ToInt32(dt.Rows[0]["IdUnidadMedida"].ToString()) : 0;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "UnidadesMedida.cs");
                dt = new DataTable();
            }

            return id;
        }


        /// <summary>
        /// Treats a unit as in use when at least one product of the company has its Unidad column
        /// equal to this clave. The check is on the clave text, not the unit id. On error it
        /// returns false, the same answer as "no product uses it".
        /// </summary>
        public static bool EsUnidadBase(int IdLicencia, int IdUsuario, int IdEmpresa, string ClaveUnidad)
        {
            bool esBase = false;

            try
            {
                esBase = Sql.ObtenerDTDesdeQuery(IdLicencia,
                   @"SELECT IdProducto FROM Productos WHERE Unidad = @ClaveUnidad AND IdEmpresa = @IdEmpresa", 
                   new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                   new Sql.Parametro("@ClaveUnidad", SqlDbType.NVarChar, ClaveUnidad)
                   ).Rows.Count > 0;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(),
                            "UnidadesMedida.EsUnidadBase.cs");
            }

            return esBase;
        }

    }

    /// <summary>
    /// Mappings between unit codes found in XML documents (ClaveUnidadXML plus UnidadXML) and the
    /// application's units. The Asociado flag marks whether a mapping is linked; company comes only
    /// from the joined unit.
    /// </summary>
    public static class UnidadesMedidaXML
    {
        /// <summary>
        /// Saves a new mapping through AgregarUnidadMedidaXML and returns the procedure's result
        /// set, or an empty table on error.
        /// </summary>
        public static DataTable AgregarUnidadMedidaXMLRetDT(int idLicencia, int idUsuario, int IdUnidadMedida, string ClaveUnidadXML, string UnidadXML, bool Asociado)
        {
            DataTable dt = new DataTable();

            try
            {
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarUnidadMedidaXML",
                                 new Sql.Parametro("@IdUnidadMedida", SqlDbType.Int, IdUnidadMedida),
                                 new Sql.Parametro("@ClaveUnidadXML", SqlDbType.NVarChar, ClaveUnidadXML),
                                 new Sql.Parametro("@UnidadXML", SqlDbType.NVarChar, UnidadXML),
                                 new Sql.Parametro("@Asociado", SqlDbType.Bit, Asociado),
                                 new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "UnidadesMedidaXML.cs");
            }

            return dt;
        }

        /// <summary>
        /// Rewrites every field of an existing mapping, including which unit it points to and its
        /// Asociado flag, in one procedure call.
        /// </summary>
        public static bool ModificarUnidadMedidaXML(int idLicencia, int idUsuario, int IdUnidadMedidaXML, int IdUnidadMedida, string ClaveUnidadXML, string UnidadXML, bool Asociado)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarUnidadMedidaXML",
                                new Sql.Parametro("@IdUnidadMedidaXML", SqlDbType.Int, IdUnidadMedidaXML),
                                new Sql.Parametro("@IdUnidadMedida", SqlDbType.Int, IdUnidadMedida),
                                new Sql.Parametro("@ClaveUnidadXML", SqlDbType.NVarChar, ClaveUnidadXML),
                                new Sql.Parametro("@UnidadXML", SqlDbType.NVarChar, UnidadXML),
                                new Sql.Parametro("@Asociado", SqlDbType.Bit, Asociado),
                                new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));

                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "UnidadesMedidaXML.cs");
                return false;
            }
        }

        /// <summary>
        /// Reads one mapping by id. The LEFT JOIN keeps the mapping even when its unit is not found
        /// in vwUnidadesMedida; IdEmpresa and NombreEmpresa are then NULL.
        /// </summary>
        public static DataTable ObtenerUnidadMedidadXML(int idLicencia, int idUsuario, int IdUnidadMedidaXML)
        {
            DataTable dt = new DataTable();

            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia,
                                @"SELECT UMX.*, UM.IdEmpresa, UM.NombreEmpresa FROM UnidadesMedidaXML UMX
	                                                        LEFT JOIN vwUnidadesMedida UM ON UMX.IdUnidadMedida = UM.IdUnidadMedida
                                                        WHERE UMX.IdUnidadMedidaXML = @IdUnidadMedidaXML",
                                new Sql.Parametro("@IdUnidadMedidaXML", SqlDbType.Int, IdUnidadMedidaXML));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "UnidadesMedidaXML.cs");
            }

            return dt;
        }

        /// <summary>
        /// Finds mappings for an exact XML code and name within one company. The inner JOIN drops
        /// mappings whose unit is missing from vwUnidadesMedida. Both strings must match exactly as
        /// the database compares them.
        /// </summary>
        public static DataTable ObtenerUnidadMedidadXML(int idLicencia, int idUsuario, string ClaveUnidadXML, string UnidadXML, int IdEmpresa)
        {
            DataTable dt = new DataTable();

            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia,
                                    @"SELECT UMX.*, UM.IdEmpresa, UM.NombreEmpresa FROM UnidadesMedidaXML UMX
	                                                        JOIN vwUnidadesMedida UM ON UMX.IdUnidadMedida = UM.IdUnidadMedida
                                                           WHERE UMX.ClaveUnidadXML = @ClaveUnidadXML 
                                                                AND UMX.UnidadXML = @UnidadXML AND UM.IdEmpresa = @IdEmpresa
                                                           ORDER BY UM.IdEmpresa DESC",

                                 new Sql.Parametro("@ClaveUnidadXML", SqlDbType.NVarChar, ClaveUnidadXML),
                                 new Sql.Parametro("@UnidadXML", SqlDbType.NVarChar, UnidadXML),
                                 new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa)

                                 );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "UnidadesMedidaXML.cs");
            }

            return dt;
        }

        /// <summary>
        /// Finds mappings with Asociado = 0 for an XML code and name pair. There is no company
        /// condition, so unlinked mappings from every company are returned together.
        /// </summary>
        public static DataTable ObtenerUnidadMedidadXMLNoAsociada(int idLicencia, int idUsuario, string ClaveUnidadXML, string UnidadXML)
        {
            DataTable dt = new DataTable();

            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia,
                                @"SELECT UMX.* FROM UnidadesMedidaXML UMX
                                                            WHERE UMX.ClaveUnidadXML = @ClaveUnidadXML AND UMX.UnidadXML = @UnidadXML AND UMX.Asociado = 0",
                                 new Sql.Parametro("@ClaveUnidadXML", SqlDbType.NVarChar, ClaveUnidadXML),
                                 new Sql.Parametro("@UnidadXML", SqlDbType.NVarChar, UnidadXML));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "UnidadesMedidaXML.cs");
            }

            return dt;
        }
    }
}
