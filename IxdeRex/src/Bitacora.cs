/*
 * Writes entries to the operation log and reads the operation, error and web-service logs, passing
 * idLicencia to the Sql helpers on every call. Writes go through stored procedures. Reports either
 * pick a procedure by which filters are present, or run inline SQL that joins log rows to user,
 * status, role and session data. Each method catches exceptions, records them with
 * Sql.RegistrarError, and returns a neutral value (false, 0 or an empty DataTable) instead of
 * rethrowing. AgregarRetId returns the new entry's id, which is the key ActualizarFechaHoraFin
 * sends to its procedure. The company-scoped reports first call Permisos.ValidaPermisoWeb, and a
 * granted permission widens their company filter to every company.
 */
using System;
using System.Data;

namespace IxdeRex
{
    public static class Bitacora
    {
        /// <summary>
        /// Runs AgregarEntradaBitacora and reports success only when the procedure hands back at
        /// least one row. A null table, zero rows or any exception all give false, and the
        /// exception is logged first.
        /// </summary>
        public static bool Agregar(int idLicencia, int idUsuario, long? IdSesion, int tipoBitacora, string componente, string valor)
        {
            // Starts as an empty table so that a failed call leaves a non-null value behind. The
            // same pattern is used by every DataTable-returning method in this class.
            DataTable dtTemp = new DataTable();
            try
            {
                dtTemp = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarEntradaBitacora",
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@IdSesion", SqlDbType.BigInt, IdSesion),
                    new Sql.Parametro("@IdTipoBitacoraOperacion", SqlDbType.Int, tipoBitacora),
                    new Sql.Parametro("@Componente", SqlDbType.NVarChar, componente),
                    new Sql.Parametro("@Valor", SqlDbType.NVarChar, valor));

                if (dtTemp != null && dtTemp.Rows.Count > 0)
                    return true;

                return false;
            }
            catch (Exception ex)
            {
                // The failure is recorded against this licence and user under the file-name label,
                // and false is returned instead of rethrowing, so a caller that ignores the result
                // keeps running.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Bitacora.cs");
                return false;
            }
        }

        /// <summary>
        /// Same contract as the six-argument Agregar, but it calls AgregarEntradaBitacoraConFechas
        /// and adds Inicio and Fin as DateTime2 parameters. Their precision therefore differs from
        /// the DateTime parameters the report methods send.
        /// </summary>
        public static bool Agregar(int idLicencia, int idUsuario, long? IdSesion, int tipoBitacora, string componente, string valor, DateTime Inicio, DateTime Fin)
        {
            DataTable dtTemp = new DataTable();
            try
            {
                dtTemp = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarEntradaBitacoraConFechas",
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@IdSesion", SqlDbType.BigInt, IdSesion),
                    new Sql.Parametro("@IdTipoBitacoraOperacion", SqlDbType.Int, tipoBitacora),
                    new Sql.Parametro("@Componente", SqlDbType.NVarChar, componente),
                    new Sql.Parametro("@Valor", SqlDbType.NVarChar, valor),
                    new Sql.Parametro("@Inicio", SqlDbType.DateTime2, Inicio),
                    new Sql.Parametro("@Fin", SqlDbType.DateTime2, Fin));

                if (dtTemp != null && dtTemp.Rows.Count > 0)
                    return true;

                return false;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Bitacora.cs");
                return false;
            }
        }

        /// <summary>
        /// Same procedure and parameters as the first Agregar, but it returns the
        /// IdBitacoraOperacion column of the first result row. A result of 0 means no row came back
        /// or the call failed, so callers should test for 0 before handing the id to
        /// ActualizarFechaHoraFin.
        /// </summary>
        public static int AgregarRetId(int idLicencia, int idUsuario, long? IdSesion, int tipoBitacora, string componente, string valor)
        {
            DataTable dtTemp = new DataTable();

            // Stays 0 unless a row is read, which makes 0 the single failure value for every error
            // path.
            int Id = 0;

            try
            {
                dtTemp = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarEntradaBitacora",
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@IdSesion", SqlDbType.BigInt, IdSesion),
                    new Sql.Parametro("@IdTipoBitacoraOperacion", SqlDbType.Int, tipoBitacora),
                    new Sql.Parametro("@Componente", SqlDbType.NVarChar, componente),
                    new Sql.Parametro("@Valor", SqlDbType.NVarChar, valor));

                // Only the first row is read. If that column holds DBNull, Convert.ToInt32 throws
                // InvalidCastException; the catch below logs it, and Id is still 0.
                if (dtTemp != null && dtTemp.Rows.Count > 0)
                    Id = Convert.ToInt32(dtTemp.Rows[0]["IdBitacoraOperacion"]);

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Bitacora.cs");
            }
            return Id;
        }

        /// <summary>
        /// Same call as AgregarRetId but hands back the whole result table, so callers can read any
        /// column the procedure returns. On failure they get the empty table created at the start,
        /// not null.
        /// </summary>
        public static DataTable AgregarRetDt(int idLicencia, int idUsuario, long? IdSesion, int tipoBitacora, string componente, string valor)
        {
            DataTable dtTemp = new DataTable();
            try
            {
                dtTemp = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarEntradaBitacora",
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@IdSesion", SqlDbType.BigInt, IdSesion),
                    new Sql.Parametro("@IdTipoBitacoraOperacion", SqlDbType.Int, tipoBitacora),
                    new Sql.Parametro("@Componente", SqlDbType.NVarChar, componente),
                    new Sql.Parametro("@Valor", SqlDbType.NVarChar, valor));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Bitacora.cs");
            }
            return dtTemp;
        }

        /// <summary>
        /// Sends only the entry id to ActualizarFechaHoraFinBitacora; idUsuario is used solely when
        /// logging an error. It takes an id of the kind AgregarRetId returns, so a 0 from a failed
        /// insert would be passed on unchanged.
        /// </summary>
        public static DataTable ActualizarFechaHoraFin(int idLicencia, int idUsuario, int IdBitacoraOperacion)
        {
            DataTable dtTemp = new DataTable();
            try
            {
                dtTemp = Sql.ObtenerDTDesdeSP(idLicencia, "ActualizarFechaHoraFinBitacora",
                    new Sql.Parametro("@IdBitacoraOperacion", SqlDbType.Int, IdBitacoraOperacion));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Bitacora.cs");
            }
            return dtTemp;
        }

        /// <summary>
        /// Picks one of four procedures by which optional filters are non-null, and sends the date
        /// range in every case. An empty componente string counts as present and selects a
        /// component procedure, because only null means no filter.
        /// </summary>
        public static DataTable ObtenerBitacora(int idLicencia, int idUsuario, DateTime fechaInicial, DateTime fechaFinal, int? idTipoBitacora, string componente)
        {
            DataTable dtTemp = new DataTable();
            try
            {
                // The four branches cover every null/non-null combination, so dtTemp is always
                // reassigned unless the call throws. Example: idTipoBitacora = 3 with componente =
                // null takes the second branch, ObtenerBitacoraOperacionesPorTipo.
                if (idTipoBitacora == null && componente == null)
                {
                    dtTemp = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerBitacoraOperaciones",
                       new Sql.Parametro("@FechaInicial", SqlDbType.DateTime, fechaInicial),
                       new Sql.Parametro("@FechaFinal", SqlDbType.DateTime, fechaFinal));
                }
                else if (idTipoBitacora != null && componente == null)
                {
                    dtTemp = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerBitacoraOperacionesPorTipo",
                        new Sql.Parametro("@FechaInicial", SqlDbType.DateTime, fechaInicial),
                        new Sql.Parametro("@FechaFinal", SqlDbType.DateTime, fechaFinal),
                        new Sql.Parametro("@IdTipoBitacoraOperacion", SqlDbType.Int, idTipoBitacora));
                }
                else if (idTipoBitacora == null && componente != null)
                {
                    dtTemp = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerBitacoraOperacionesPorComponente",
                        new Sql.Parametro("@FechaInicial", SqlDbType.DateTime, fechaInicial),
                        new Sql.Parametro("@FechaFinal", SqlDbType.DateTime, fechaFinal),
                        new Sql.Parametro("@Componente", SqlDbType.NVarChar, componente));
                }
                else if (idTipoBitacora != null && componente != null)
                {
                    // Both filters present: type and component are sent together with the date
                    // range.
                    dtTemp = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerBitacoraOperacionesPorTipoyComponente",
                        new Sql.Parametro("@FechaInicial", SqlDbType.DateTime, fechaInicial),
                        new Sql.Parametro("@FechaFinal", SqlDbType.DateTime, fechaFinal),
                        new Sql.Parametro("@IdTipoBitacoraOperacion", SqlDbType.Int, idTipoBitacora),
                        new Sql.Parametro("@Componente", SqlDbType.NVarChar, componente));
                }
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Bitacora.cs");
            }
            return dtTemp;
        }

        /// <summary>
        /// Returns operation entries whose FechaHora lies between fechaInicial and fechaFinal (both
        /// ends included, newest first), with type, user, status, role and session columns. An
        /// idTipoBitacoraOperacion of 0 matches every type.
        /// </summary>
        public static DataTable ObtenerBitacoraOperacion(int idLicencia, int idUsuario, int IdRol, int IdEmpresa ,DateTime fechaInicial, DateTime fechaFinal, int idTipoBitacoraOperacion)
        {
            DataTable dtTemp = new DataTable();
            try
            {
                // A user granted ConsultarInfoTodasEmpresasWeb gets IdEmpresa reset to 0, which
                // the query treats as every company. Otherwise the caller's IdEmpresa filters the
                // rows, and a caller who passes 0 also sees every company.
                bool consultrarInfoTodasLasEmpresas = Permisos.ValidaPermisoWeb(idLicencia, idUsuario, IdRol, "ConsultarInfoTodasEmpresasWeb", 2, null, null);
                if (consultrarInfoTodasLasEmpresas)
                    IdEmpresa = 0;

                // B.FechaHoraFin is aliased FechaHoraTermino so it does not clash with
                // S.FechaHoraFin under the outer SELECT *. Duracion is in seconds with fractions
                // (1500 ms gives 1.5) and is NULL while FechaHoraFin is NULL. Roles starting with
                // '@' display as '@Permisos x Usuario'. EsVendedor and EsAlmacenista are 1 when
                // the user has any row in Vendedores or Almacenistas. Entries with no session have
                // IdEmpresa read as 0, so they appear only when @IdEmpresa is 0.
                dtTemp = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT * 
                                                            FROM(
                                                            SELECT 
		                                                            B.IdBitacoraOperacion, B.FechaHora, B.FechaHoraFin FechaHoraTermino, (DATEDIFF(MILLISECOND, B.FechaHora, B.FechaHoraFin) * 1.0) / 1000 Duracion, B.IdTipoBitacoraOperacion, B.Componente, B.Valor,
		                                                            T.TipoBitacoraOperacion,
		                                                            U.*, 
		                                                            ES.StatusUsuario,
		                                                            S.IdSesion, S.IdEmpresa, S.SessionId, S.Ip, S.Navegador, S.Version, S.Plataforma, S.EsMobil, S.UserAgent, S.FechaHoraInicio, S.FechaHoraFin, S.IPInicioSesion, S.IPTerminoSesion,
		                                                            CASE WHEN R.Rol LIKE '@%' THEN '@Permisos x Usuario' ELSE R.Rol END AS Rol,
		                                                            R.Descripcion, 
		                                                            R.Visible, 
		                                                            CASE WHEN (SELECT COUNT(*) FROM Vendedores WHERE IdUsuario = U.IdUsuario) > 0 THEN 1 ELSE 0 END AS EsVendedor,
		                                                            CASE WHEN (SELECT COUNT(*) FROM Almacenistas WHERE IdUsuario = U.IdUsuario) > 0 THEN 1 ELSE 0 END AS EsAlmacenista
	                                                            FROM BitacoraOperacion B
		                                                            LEFT JOIN TiposBitacoraOperaciones T ON T.IdTipoBitacoraOperacion = B.IdTipoBitacoraOperacion
		                                                            LEFT JOIN Usuarios U ON U.IdUsuario = B.IdUsuario
		                                                            LEFT JOIN StatusUsuarios ES ON ES.IdStatusUsuario = U.IdStatusUsuario
		                                                            LEFT JOIN Roles R ON R.IdRol = U.IdRol
		                                                            LEFT JOIN Sesiones S ON S.IdSesion = B.IdSesion) R
	                                                            WHERE ISNULL(R.IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(R.IdEmpresa,0) ELSE @IdEmpresa END AND R.FechaHora BETWEEN @FechaInicial AND @FechaFinal AND R.IdTipoBitacoraOperacion = (CASE WHEN @IdTipoBitacoraOperacion = 0 THEN R.IdTipoBitacoraOperacion ELSE @IdTipoBitacoraOperacion END)
	                                                            ORDER BY R.FechaHora DESC",
                        new Sql.Parametro("@FechaInicial", SqlDbType.DateTime, fechaInicial),
                        new Sql.Parametro("@FechaFinal", SqlDbType.DateTime, fechaFinal),
                        new Sql.Parametro("@IdTipoBitacoraOperacion", SqlDbType.Int, idTipoBitacoraOperacion),
                        new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa));
            }
            catch (Exception ex)
            {
                // The label names the method, which sets these errors apart from the write
                // methods' plain file-name label.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Bitacora.ObtenerBitacoraOperacion");
            }
            return dtTemp;
        }
        

        /// <summary>
        /// Returns up to ten of this user's most-counted Accesos entries since a start point that
        /// lies Decremento units of Intervalo before now. The user is matched through the session's
        /// IdUsuario, not the log row's.
        /// </summary>
        public static DataTable BitacoraOperacionMasUsados(int idLicencia, int IdUsuario, string Intervalo, int Decremento)
        {
            DataTable dt = new DataTable();    

            try
            {
                // @FechaIni accepts only 'yy', 'ww', 'dd' or 'mm': 'mm' with Decremento 3 means
                // three months before GETDATE(). Any other code leaves it NULL, so BETWEEN matches
                // nothing and the table is empty. The permission is matched by the Componente text
                // before its first '.': for 'Clientes.Editar', CHARINDEX gives 9 and SUBSTRING
                // from 0 for 9 yields 'Clientes'. Grouping also by Valor lets one permission fill
                // several of the ten rows. IndexFondo numbers the rows from 0 in random order on
                // each call. The final order is by Contador, descending.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"DECLARE
                                                            @FechaIni DATETIME = CASE @Intervalo
							                                                            WHEN 'yy' THEN DATEADD(YY, @Decremento * -1, GETDATE())
							                                                            WHEN 'ww' THEN DATEADD(WW, @Decremento * -1, GETDATE())
							                                                            WHEN 'dd' THEN DATEADD(dd, @Decremento * -1, GETDATE())
							                                                            WHEN 'mm' THEN DATEADD(MM, @Decremento * -1, GETDATE())
						                                                            END
							
                                                            SELECT 
											                                        *,
											                                        ROW_NUMBER() OVER (ORDER BY NEWID()) - 1 IndexFondo
											                                        FROM(
											                                        SELECT TOP 10
												                                        P.Nombre,
												                                        PP.Nombre NombrePermisoBase,
												                                        P.Permiso,
												                                        COUNT(Componente) Contador
											                                        FROM BitacoraOperacion B
												                                        JOIN Sesiones S ON S.IdSesion = B.IdSesion
												                                        JOIN Permisos P ON P.Permiso = SUBSTRING(B.Componente, 0, CHARINDEX('.', B.Componente))
												                                        JOIN Permisos PP ON PP.IdPermiso = P.IdPermisoBase
											                                        WHERE IdTipoBitacoraOperacion = (SELECT IdTipoBitacoraOperacion FROM TiposBitacoraOperaciones WHERE TipoBitacoraOperacion = 'Accesos')
												                                        AND P.Nombre <> 'Inicio' AND P.Nombre <> 'Salir' AND FechaHora BETWEEN @FechaIni AND GETDATE() AND s.IdUsuario = @IdUsuario
											                                        GROUP BY S.IdUsuario, P.Permiso, PP.Nombre, P.Nombre, Valor
											                                        ORDER BY COUNT(Componente) DESC)R
											                                        ORDER BY Contador DESC",
                                                            new Sql.Parametro("@Intervalo", SqlDbType.NVarChar, Intervalo),
                                                            new Sql.Parametro("@Decremento", SqlDbType.Int, Decremento),
                                                            new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuario));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, IdUsuario, ex.Message, ex.ToString(), "Bitacora.BitacoraOperacionMasUsados");
            }

            return dt;
        }

        /// <summary>
        /// Error-log counterpart of ObtenerBitacoraOperacion: same date and company rules, no type
        /// filter, and the user is joined on the error row's own IdUsuario.
        /// </summary>
        public static DataTable ObtenerBitacoraError(int idLicencia, int idUsuario, int IdRol, int IdEmpresa, DateTime fechaInicial, DateTime fechaFinal)
        {
            DataTable dtTemp = new DataTable();
            try
            {
                // Same company widening as ObtenerBitacoraOperacion: a granted permission turns
                // IdEmpresa into 0, meaning every company.
                bool consultrarInfoTodasLasEmpresas = Permisos.ValidaPermisoWeb(idLicencia, idUsuario, IdRol, "ConsultarInfoTodasEmpresasWeb", 2, null, null);
                if (consultrarInfoTodasLasEmpresas)
                    IdEmpresa = 0;

                // The outer WHERE treats a missing session as IdEmpresa 0, so errors logged
                // outside a session show only in the all-companies view.
                dtTemp = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT * 
                                                            FROM(
                                                            SELECT 
		                                                            B.IdBitacoraError, B.MensajeError, B.PilaError, B.FechaHora, B.Componente,
		                                                            U.*, 
		                                                            ES.StatusUsuario,
		                                                            S.IdSesion, S.IdEmpresa, S.SessionId, S.Ip, S.Navegador, S.Version, S.Plataforma, S.EsMobil, S.UserAgent, S.FechaHoraInicio, S.FechaHoraFin, S.IPInicioSesion, S.IPTerminoSesion,
		                                                            CASE WHEN R.Rol LIKE '@%' THEN '@Permisos x Usuario' ELSE R.Rol END AS Rol,
		                                                            R.Descripcion, 
		                                                            R.Visible, 
		                                                            CASE WHEN (SELECT COUNT(*) FROM Vendedores WHERE IdUsuario = U.IdUsuario) > 0 THEN 1 ELSE 0 END AS EsVendedor,
		                                                            CASE WHEN (SELECT COUNT(*) FROM Almacenistas WHERE IdUsuario = U.IdUsuario) > 0 THEN 1 ELSE 0 END AS EsAlmacenista
	                                                            FROM BitacoraErrores B
		                                                            LEFT JOIN Usuarios U ON U.IdUsuario = B.IdUsuario
		                                                            LEFT JOIN StatusUsuarios ES ON ES.IdStatusUsuario = U.IdStatusUsuario
		                                                            LEFT JOIN Roles R ON R.IdRol = U.IdRol
		                                                            LEFT JOIN Sesiones S ON S.IdSesion = B.IdSesion) R
	                                                            WHERE ISNULL(R.IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(R.IdEmpresa,0) ELSE @IdEmpresa END AND R.FechaHora BETWEEN @FechaInicial AND @FechaFinal 
	                                                            ORDER BY R.FechaHora DESC",
                        new Sql.Parametro("@FechaInicial", SqlDbType.DateTime, fechaInicial),
                        new Sql.Parametro("@FechaFinal", SqlDbType.DateTime, fechaFinal),
                        new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Bitacora.ObtenerBitacoraError");
            }
            return dtTemp;
        }

        /// <summary>
        /// Web-service log report, filtered and ordered on FechaInicio rather than FechaHora, with
        /// the same company widening as the other reports.
        /// </summary>
        public static DataTable ObtenerBitacoraSW(int idLicencia, int idUsuario, int IdRol, int IdEmpresa, DateTime fechaInicial, DateTime fechaFinal)
        {
            DataTable dtTemp = new DataTable();
            try
            {
                bool consultrarInfoTodasLasEmpresas = Permisos.ValidaPermisoWeb(idLicencia, idUsuario, IdRol, "ConsultarInfoTodasEmpresasWeb", 2, null, null);
                if (consultrarInfoTodasLasEmpresas)
                    IdEmpresa = 0;

                // The user comes through the session (S.IdUsuario), so calls without a session
                // have NULL user columns. They appear only when @IdEmpresa is 0. B.IP is aliased
                // IPConsumio to keep it apart from S.Ip, and a NULL Respuesta becomes an empty
                // string.
                dtTemp = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT * 
                                                            FROM(
                                                            SELECT 
		                                                        B.IdBitacoraSW, B.ServicioWeb, B.Metodo, B.FechaInicio, B.FechaFin, B.Registro, B.IP IPConsumio, B.Estatus, ISNULL(B.Respuesta, '') Respuesta,
		                                                        U.*, 
		                                                        ES.StatusUsuario,
		                                                        S.IdSesion, S.IdEmpresa, S.SessionId, S.Ip, S.Navegador, S.Version, S.Plataforma, S.EsMobil, S.UserAgent, S.FechaHoraInicio, S.FechaHoraFin, S.IPInicioSesion, S.IPTerminoSesion,
		                                                        CASE WHEN R.Rol LIKE '@%' THEN '@Permisos x Usuario' ELSE R.Rol END AS Rol,
		                                                        R.Descripcion, 
		                                                        R.Visible, 
		                                                        CASE WHEN (SELECT COUNT(*) FROM Vendedores WHERE IdUsuario = U.IdUsuario) > 0 THEN 1 ELSE 0 END AS EsVendedor,
		                                                        CASE WHEN (SELECT COUNT(*) FROM Almacenistas WHERE IdUsuario = U.IdUsuario) > 0 THEN 1 ELSE 0 END AS EsAlmacenista
	                                                        FROM BitacoraSW B		
		                                                        LEFT JOIN Sesiones S ON S.IdSesion = B.IdSesion
		                                                        LEFT JOIN Usuarios U ON U.IdUsuario = S.IdUsuario
		                                                        LEFT JOIN StatusUsuarios ES ON ES.IdStatusUsuario = U.IdStatusUsuario
		                                                        LEFT JOIN Roles R ON R.IdRol = U.IdRol) R
	                                                        WHERE ISNULL(R.IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(R.IdEmpresa,0) ELSE @IdEmpresa END AND R.FechaInicio BETWEEN @FechaInicial AND @FechaFinal 
	                                                        ORDER BY R.FechaInicio DESC",
                        new Sql.Parametro("@FechaInicial", SqlDbType.DateTime, fechaInicial),
                        new Sql.Parametro("@FechaFinal", SqlDbType.DateTime, fechaFinal),
                        new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Bitacora.ObtenerBitacoraError");
            }
            return dtTemp;
        }

        /// <summary>
        /// Lists the operation types from ObtenerTiposBitacoraOperacion with no parameters. On
        /// failure it returns an empty table.
        /// </summary>
        public static DataTable ObtenerTiposBitacora(int idLicencia, int idUsuario)
        {
            DataTable dtTemp = new DataTable();
            try
            {
                dtTemp = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerTiposBitacoraOperacion");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Bitacora.ObtenerTiposBitacora");
            }
            return dtTemp;
        }

        public static bool Limpiar(int idLicencia, int idUsuario, ETipoBitacora TipoBitacora, DateTime FechaHora)
        {
            try
            {
                switch (TipoBitacora)
                {
                    case ETipoBitacora.Error:
                        Sql.EjecutarSP(idLicencia, "LimpiarBitacoraError", new Sql.Parametro("@Fecha", SqlDbType.DateTime, FechaHora));
                        break;
                    case ETipoBitacora.Operacion:
                        Sql.EjecutarSP(idLicencia, "LimpiarBitacoraOperacion", new Sql.Parametro("@Fecha", SqlDbType.DateTime, FechaHora));
                        break;
                    case ETipoBitacora.SW:
                        Sql.EjecutarSP(idLicencia, "LimpiarBitacoraSW", new Sql.Parametro("@Fecha", SqlDbType.DateTime, FechaHora));
                        break;
                    case ETipoBitacora.SyncComercial:
                        Sql.EjecutarSP(idLicencia, "LimpiarBitacoraComercial", new Sql.Parametro("@Fecha", SqlDbType.DateTime, FechaHora));
                        break;
                    case ETipoBitacora.SyncPromociones:
                        Sql.EjecutarSP(idLicencia, "LimpiarBitacoraPromociones", new Sql.Parametro("@Fecha", SqlDbType.DateTime, FechaHora));
                        break;
                }
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Bitacora.cs");
                return false;
            }
        }
    }
}
