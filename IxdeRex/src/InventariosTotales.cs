/*
 * Reads and writes total-inventory headers and drives their progress. Besides add, modify, delete
 * and a name check, it has four stage methods: IniciarCaptura, FinalizarCaptura,
 * ConsolidarInventario and AfectarInventario. Each calls one procedure with only the key and the
 * acting user. Readers list headers by company, warehouse and date, load one by key, find the
 * newest header whose capture has no finish time, and select headers still pending transfer of
 * their entry or exit document. Other methods record the document ids received and an Enviando
 * bit, and an inline batch resets one side's transfer state. Exceptions are logged and mapped to
 * an empty table or false.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace IxdeRex
{
    public static partial class Inventarios
    {
        /// <summary>
        /// Groups the total-inventory header operations. It is nested in Inventarios and holds no
        /// state.
        /// </summary>
        public static class InventariosTotales
        {
            /// <summary>
            /// Returns the table the procedure selects, or an empty table after a logged exception.
            /// The totals are sent as the caller computed them.
            /// </summary>
            public static DataTable AgregarInventarioTotal(int idLicencia, int IdUsuario, int IdEmpresa,
                                                                      int IdAlmacen, string Nombre, string Descripcion, string Observaciones,
                                                                      decimal CantidadFaltante, decimal ImporteFaltante, decimal CantidadSobrante,
                                                                      decimal ImporteSobrante, decimal CantidadDiferencia, decimal ImporteDiferencia)
            {
                DataTable dt = new DataTable();
                try
                {
                    dt = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarInventarioTotal",
                                                new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuario),
                                                new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                                                new Sql.Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen),
                                                new Sql.Parametro("@Nombre", SqlDbType.NVarChar, Nombre),
                                                new Sql.Parametro("@Descripcion", SqlDbType.NVarChar, Descripcion),
                                                new Sql.Parametro("@Observaciones", SqlDbType.NVarChar, Observaciones),
                                                new Sql.Parametro("@CantidadFaltante", SqlDbType.Decimal, CantidadFaltante),
                                                new Sql.Parametro("@ImporteFaltante", SqlDbType.Decimal, ImporteFaltante),
                                                new Sql.Parametro("@CantidadSobrante", SqlDbType.Decimal, CantidadSobrante),
                                                new Sql.Parametro("@ImporteSobrante", SqlDbType.Decimal, ImporteSobrante),
                                                new Sql.Parametro("@CantidadDiferencia", SqlDbType.Decimal, CantidadDiferencia),
                                                new Sql.Parametro("@ImporteDiferencia", SqlDbType.Decimal, ImporteDiferencia));
                }
                catch (Exception ex)
                {
                    Sql.RegistrarError(idLicencia, IdUsuario, ex.Message, ex.ToString(),
                    "InventariosTotales.AgregarInventariosTotal");
                }
                return dt;
            }

            /// <summary>
            /// Resends every field, keyed by IdInventarioTotal. It returns false only when the
            /// procedure call threw.
            /// </summary>
            public static bool ModificarInventarioTotal(int idLicencia, int IdUsuario, int IdEmpresa, int IdInventarioTotal,
                                                                      int IdAlmacen, string Nombre, string Descripcion, string Observaciones,
                                                                      decimal CantidadFaltante, decimal ImporteFaltante, decimal CantidadSobrante,
                                                                      decimal ImporteSobrante, decimal CantidadDiferencia, decimal ImporteDiferencia)
            {
                try
                {
                    Sql.EjecutarSP(idLicencia, "ModificarInventarioTotal",
                                    new Sql.Parametro("@IdInventarioTotal", SqlDbType.Int, IdInventarioTotal),
                                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuario),
                                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                                    new Sql.Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen),
                                    new Sql.Parametro("@Nombre", SqlDbType.NVarChar, Nombre),
                                    new Sql.Parametro("@Descripcion", SqlDbType.NVarChar, Descripcion),
                                    new Sql.Parametro("@Observaciones", SqlDbType.NVarChar, Observaciones),
                                    new Sql.Parametro("@CantidadFaltante", SqlDbType.Decimal, CantidadFaltante),
                                    new Sql.Parametro("@ImporteFaltante", SqlDbType.Decimal, ImporteFaltante),
                                    new Sql.Parametro("@CantidadSobrante", SqlDbType.Decimal, CantidadSobrante),
                                    new Sql.Parametro("@ImporteSobrante", SqlDbType.Decimal, ImporteSobrante),
                                    new Sql.Parametro("@CantidadDiferencia", SqlDbType.Decimal, CantidadDiferencia),
                                    new Sql.Parametro("@ImporteDiferencia", SqlDbType.Decimal, ImporteDiferencia));
                }
                catch (Exception ex)
                {
                    Sql.RegistrarError(idLicencia, IdUsuario, ex.Message, ex.ToString(), "InventariosTotales.ModificarInventarioTotal");
                    return false;
                }
                return true;
            }

            /// <summary>
            /// Calls ModificarInventarioTotalIniciarCaptura with the key and the user. Nothing in
            /// this class checks the inventory's current stage before any of the four stage calls,
            /// so any ordering rule is enforced only by the procedures.
            /// </summary>
            public static bool IniciarCaptura(int IdLicencia, int IdUsuario, int IdInventarioTotal)
            {
                try
                {
                    Sql.EjecutarSP(IdLicencia, "ModificarInventarioTotalIniciarCaptura",
                                    new Sql.Parametro("@IdInventarioTotal", SqlDbType.Int, IdInventarioTotal),
                                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuario));
                }
                catch (Exception ex)
                {
                    Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "InventariosTotales.IniciarCaptura");
                    return false;
                }
                return true;
            }

            /// <summary>
            /// Calls ModificarInventarioTotalFinalizarCaptura. ObtenerUltimoInventarioTotalAbierto
            /// below counts an inventory as open only while its FechaHoraFinalizaCaptura is null.
            /// </summary>
            public static bool FinalizarCaptura(int IdLicencia, int IdUsuario, int IdInventarioTotal)
            {
                try
                {
                    Sql.EjecutarSP(IdLicencia, "ModificarInventarioTotalFinalizarCaptura",
                                    new Sql.Parametro("@IdInventarioTotal", SqlDbType.Int, IdInventarioTotal),
                                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuario));
                }
                catch (Exception ex)
                {
                    Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "InventariosTotales.FinalizarCaptura");
                    return false;
                }
                return true;
            }

            /// <summary>
            /// Calls ModificarInventarioTotalConsolidarInventario. False means only that the call
            /// threw.
            /// </summary>
            public static bool ConsolidarInventario(int IdLicencia, int IdUsuario, int IdInventarioTotal)
            {
                try
                {
                    Sql.EjecutarSP(IdLicencia, "ModificarInventarioTotalConsolidarInventario",
                                    new Sql.Parametro("@IdInventarioTotal", SqlDbType.Int, IdInventarioTotal),
                                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuario));
                }
                catch (Exception ex)
                {
                    Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "InventariosTotales.ConsolidarInventario");
                    return false;
                }
                return true;
            }

            /// <summary>
            /// Calls ModificarInventarioTotalAfectarInventario. The pending-transfer query below
            /// requires a positive IdUsuarioAfectacionInvenatrio on the header.
            /// </summary>
            public static bool AfectarInventario(int IdLicencia, int IdUsuario, int IdInventarioTotal)
            {
                try
                {
                    Sql.EjecutarSP(IdLicencia, "ModificarInventarioTotalAfectarInventario",
                                    new Sql.Parametro("@IdInventarioTotal", SqlDbType.Int, IdInventarioTotal),
                                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuario));
                }
                catch (Exception ex)
                {
                    Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "InventariosTotales.AfectarInventario");
                    return false;
                }
                return true;
            }

            /// <summary>
            /// Deletes through EliminarInventarioTotal using only the key. False means the call
            /// threw and was logged.
            /// </summary>
            public static bool EliminarInventarioTotal(int idLicencia, int IdUsuario, int IdEmpresa, int IdInventarioTotal)
            {
                try
                {
                    Sql.EjecutarSP(idLicencia, "EliminarInventarioTotal",
                                    new Sql.Parametro("@IdInventarioTotal", SqlDbType.Int, IdInventarioTotal));
                    return true;
                }
                catch (Exception ex)
                {
                    Sql.RegistrarError(idLicencia, IdUsuario, ex.Message, ex.ToString(), "InventariosTotales.EliminarInventarioTotal");
                    return false;
                }
            }

            /// <summary>
            /// Applies the same rule as the selective name check: the exact name within the
            /// company, with no warehouse or the given one, and no Baja filter. A failure returns
            /// false, the same as "not found".
            /// </summary>
            public static bool ExisteInventarioTotal(int idLicencia, int IdUsuario, int IdEmpresa, int IdAlmacen, string Nombre)
            {
                try
                {
                    return Convert.ToBoolean(
                        Sql.ObtenerEscalar(idLicencia, @"
                            IF EXISTS(SELECT * FROM InventariosTotales
                                        WHERE IdEmpresa = @IdEmpresa AND Nombre = @Nombre 
                                                AND (IdAlmacen IS NULL OR IdAlmacen = @IdAlmacen)) 
                                SELECT 1 
                            ELSE 
                                SELECT 0
                        ", CommandType.Text, new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                                           new Sql.Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen),
                                           new Sql.Parametro("@Nombre", SqlDbType.NVarChar, Nombre)));
                }
                catch (Exception ex)
                {
                    Sql.RegistrarError(idLicencia, IdUsuario, ex.Message, ex.ToString(), "InventariosTotales.ExisteInventarioTotal");
                    return false;
                }
            }


            /// <summary>
            /// Returns one company's headers in an inclusive FechaHoraAlta range, with IdAlmacen 0
            /// meaning any warehouse. Each row also carries GETDATE() as FechaHoraActual, the
            /// database server's current time.
            /// </summary>
            public static DataTable ObtenerInventariosTotales(int idLicencia, int IdUsuario, int IdEmpresa, int IdAlmacen,
                                                                  DateTime FechaInicial, DateTime FechaFinal)
            {
                DataTable dt = new DataTable();
                try
                {
                    dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"
                            SELECT *, GETDATE() AS FechaHoraActual
                            FROM InventariosTotales
                            WHERE IdEmpresa = @IdEmpresa AND ISNULL(IdAlmacen, 0) = CASE WHEN @IdAlmacen = 0 THEN ISNULL(IdAlmacen, 0) ELSE @IdAlmacen END
                                AND FechaHoraAlta BETWEEN @FechaInicial AND @FechaFinal
                        ", new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                           new Sql.Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen),
                           new Sql.Parametro("@FechaInicial", SqlDbType.DateTime, FechaInicial),
                           new Sql.Parametro("@FechaFinal", SqlDbType.DateTime, FechaFinal));
                }
                catch (Exception ex)
                {
                    Sql.RegistrarError(idLicencia, IdUsuario, ex.Message, ex.ToString(), "InventariosTotales.ObtenerInventariosTotales");
                }
                return dt;
            }

            /// <summary>
            /// Returns the permission-aware listing, built the same way as the selective one, with
            /// ArticulosEnInventario counting each inventory's lines. That count is null when an
            /// inventory has none.
            /// </summary>
            public static DataTable ObtenerInventariosTotales(int idLicencia, int IdUsuario, int IdRol, int IdEmpresa, int IdAlmacen,
                                                                  DateTime FechaInicial, DateTime FechaFinal, bool SoloAlmacenesVendedor)
            {
                DataTable dt = new DataTable();
                // Runs outside the try, so a failing permission check throws to the caller
                // unlogged. When the permission is held, 0 widens the company filter to every
                // company.
                bool consultarTodas = Permisos.ValidaPermisoWeb(idLicencia, IdUsuario, IdRol, "ConsultarInfoTodasEmpresasWeb");
                if (consultarTodas)
                    IdEmpresa = 0;

                try
                {
                    dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"
                            SELECT 
                                I.*, E.Nombre NombreEmpresa, 
                                A.Almacen,
                                ISNULL(U.Usuario, '') UsuarioAlta,
								ArticulosEnInventario
                            FROM InventariosTotales I
                            JOIN Empresas E ON E.IdEmpresa = I.IdEmpresa
                            JOIN Almacenes A ON A.IdAlmacen = I.IdAlmacen
                            LEFT JOIN Usuarios U ON U.IdUsuario = I.IdUsuarioAlta
							LEFT JOIN (
								SELECT 
									IdInventarioTotal, COUNT(IdDetalleInventarioTotal) ArticulosEnInventario
								FROM DetallesInventarioTotal D
								GROUP BY IdInventarioTotal
							) DI ON DI.IdInventarioTotal = I.IdInventarioTotal
                            WHERE ((@soloVendedor = 1 and @IdAlmacen = 0 and I.IdAlmacen IN (SELECT IdAlmacen FROM Vendedores WHERE IdUsuario = @IdUsuario)) 
			                        OR (@IdAlmacen > 0 AND I.IdAlmacen = @IdAlmacen) 
			                        OR (@soloVendedor = 0 and @IdAlmacen = 0 AND I.IdAlmacen = I.IdAlmacen)) 
                                AND ISNULL(I.IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(I.IdEmpresa,0) ELSE @IdEmpresa END 
                                AND ISNULL(I.IdAlmacen, 0) = CASE WHEN @IdAlmacen = 0 THEN ISNULL(I.IdAlmacen, 0) ELSE @IdAlmacen END
                                AND I.FechaHoraAlta BETWEEN @FechaInicial AND @FechaFinal
                        ", new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                             new Sql.Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen),
                             new Sql.Parametro("@FechaInicial", SqlDbType.DateTime, FechaInicial),
                             new Sql.Parametro("@FechaFinal", SqlDbType.DateTime, FechaFinal),
                             new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuario),
                             new Sql.Parametro("@soloVendedor", SqlDbType.Bit, SoloAlmacenesVendedor));
                }
                catch (Exception ex)
                {
                    Sql.RegistrarError(idLicencia, IdUsuario, ex.Message, ex.ToString(), "InventariosTotales.ObtenerInventariosTotales");
                }
                return dt;
            }

            /// <summary>
            /// Returns one header by key together with the server's current time, or an empty table
            /// when the key is unknown or the query fails.
            /// </summary>
            public static DataTable ObtenerInventarioTotal(int idLicencia, int IdUsuario, int IdEmpresa, int IdInventarioTotal)
            {
                DataTable dt = new DataTable();
                try
                {
                    dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"
                            SELECT TOP 1 *, GETDATE() AS FechaHoraActual
                            FROM InventariosTotales 
                            WHERE IdInventarioTotal = @IdInventarioTotal
                        ", new Sql.Parametro("@IdInventarioTotal", SqlDbType.Int, IdInventarioTotal));
                }
                catch (Exception ex)
                {
                    Sql.RegistrarError(idLicencia, IdUsuario, ex.Message, ex.ToString(), "InventariosTotales.ObtenerInventarioTotal");
                }
                return dt;
            }

            /// <summary>
            /// Returns the newest open inventory for a company and an exact warehouse, where open
            /// means FechaHoraFinalizaCaptura is null. ORDER BY 1 DESC sorts on the first column of
            /// the table, so the row returned is the one with the highest value in that column.
            /// When no inventory is open, the table is empty.
            /// </summary>
            public static DataTable ObtenerUltimoInventarioTotalAbierto(int idLicencia, int IdUsuario, int IdEmpresa, int IdAlmacen)
            {
                DataTable dt = new DataTable();
                try
                {
                    dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"
                            SELECT TOP 1 *, GETDATE() AS FechaHoraActual
                            FROM InventariosTotales 
                            WHERE IdEmpresa = @IdEmpresa 
                                AND IdAlmacen = @IdAlmacen
                                AND FechaHoraFinalizaCaptura IS NULL
                            ORDER BY 1 DESC
                        ", new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                           new Sql.Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen));
                }
                catch (Exception ex)
                {
                    Sql.RegistrarError(idLicencia, IdUsuario, ex.Message, ex.ToString(), "InventariosTotales.ObtenerUltimoInventarioTotalAbierto");
                }
                return dt;
            }

            /// <summary>
            /// Records the entry document id received for a header, with the user, through
            /// ActualizarCONTPAQEntradaInventarioTotal. Once the id is nonzero, the header no
            /// longer meets the pending entry condition below unless IncluirEnviados is set.
            /// </summary>
            public static bool ActualizarCONTPAQEntrada(int idLicencia, int idUsuario, int IdInventarioTotal, int IdDocumentoCONTPAQEntrada)
            {
                try
                {
                    Sql.EjecutarSP(idLicencia, "ActualizarCONTPAQEntradaInventarioTotal", new Sql.Parametro("@IdInventarioTotal", SqlDbType.Int, IdInventarioTotal),
                        new Sql.Parametro("@IdDocumentoCONTPAQEntrada", SqlDbType.Int, IdDocumentoCONTPAQEntrada),
                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));

                    return true;
                }
                catch (Exception ex)
                {
                    Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "InventariosTotales.ActualizarCONTPAQEntrada");
                    return false;
                }
            }

            /// <summary>
            /// Records the exit document id through ActualizarCONTPAQSalidaInventarioTotal. Once
            /// the id is nonzero, the header no longer meets the pending exit condition below
            /// unless IncluirEnviados is set.
            /// </summary>
            public static bool ActualizarCONTPAQSalida(int idLicencia, int idUsuario, int IdInventarioTotal, int IdDocumentoCONTPAQSalida)
            {
                try
                {
                    Sql.EjecutarSP(idLicencia, "ActualizarCONTPAQSalidaInventarioTotal", new Sql.Parametro("@IdInventarioTotal", SqlDbType.Int, IdInventarioTotal),
                        new Sql.Parametro("@IdDocumentoCONTPAQSalida", SqlDbType.Int, IdDocumentoCONTPAQSalida),
                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));

                    return true;
                }
                catch (Exception ex)
                {
                    Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "InventariosTotales.ActualizarCONTPAQSalida");
                    return false;
                }
            }

            /// <summary>
            /// Works at header level, keyed by IdInventarioTotal, and sends the Enviando bit and
            /// the user to MarcarInventarioTotalEnviando. The per-line counterpart is in
            /// DetallesInventarioTotal.
            /// </summary>
            public static bool MarcarInventarioTotalEnviando(int idLicencia, int idUsuario, int IdInventarioTotal, bool Enviando)
            {
                try
                {
                    Sql.EjecutarSP(idLicencia, "MarcarInventarioTotalEnviando",
                                        new Sql.Parametro("@IdInventarioTotal", SqlDbType.Int, IdInventarioTotal),
                                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                                        new Sql.Parametro("@Enviando", SqlDbType.Bit, Enviando));
                    return true;
                }
                catch (Exception ex)
                {
                    Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "InventariosTotales.MarcarInventarioTotalEnviando");
                    return false;
                }
            }

            /// <summary>
            /// Selects headers within a day range whose IdUsuarioAfectacionInvenatrio user has a
            /// configuration (Baja = 0) in the header's company, adding the company name and that
            /// configuration's series. A header qualifies for entry when it has no entry id, a null
            /// entry sent flag and CantidadSobrante &gt; 0. It qualifies for exit when it has no
            /// exit id, a null exit sent flag and CantidadFaltante &lt; 0. With IncluirEnviados,
            /// headers that already hold either id qualify too. IdInventarioTotal 0 and IdEmpresa 0
            /// remove their filters.
            /// </summary>
            public static DataTable ObtenerInventariosTotalesNoEnviados(int idLicencia, int idUsuario, int IdInventarioTotal, DateTime FechaIni, DateTime FechaFin,
                                                                        int IdEmpresa, bool IncluirEnviados, string lstIdDoctosCONTPAQi)
            {
                DataTable dt = new DataTable();
                try
                {
                    // Keeps only the parts of the optional document-id list that int.TryParse
                    // accepts and rewrites them through int.Parse. For example, "12, x,007"
                    // becomes "12,7": " x" is dropped and "007" becomes "7". When no part parses,
                    // the text becomes NULL, giving IN (NULL), which matches no row. A null or
                    // empty list adds no condition.
                    if (!string.IsNullOrEmpty(lstIdDoctosCONTPAQi))
                    {
                        int idDocto = 0;
                        string ids = string.Join(",", lstIdDoctosCONTPAQi.Split(',')
                                                        .Where(s => int.TryParse(s, out idDocto))
                                                        .Select(s => int.Parse(s).ToString()));
                        lstIdDoctosCONTPAQi = ids == "" ? "NULL" : ids;
                    }

                    // C# interpolation writes IdInventarioTotal, IdEmpresa and IncluirEnviados
                    // into the text as numeric literals. FechaIni and FechaFin are bound
                    // parameters that the outer batch converts to style-112 day text and quotes
                    // inside the dynamic string, so a time of day is dropped. The cleaned id list
                    // is spliced in the same way, and sp_executesql runs the whole string.
                    dt = Sql.ObtenerDTDesdeQuery(idLicencia, $@"DECLARE @sql NVARCHAR(MAX)

                        Set @sql='

                           DECLARE @IdInventarioTotal INT = {IdInventarioTotal}
                           DECLARE @IdEmpresa INT = {IdEmpresa}
                           DECLARE @IncluirEnviados BIT = {(IncluirEnviados ? "1" : "0")}

                            SELECT inv.*, em.Nombre NombreEmpresa, ci.SerieSalida, ci.SerieEntrada FROM InventariosTotales inv
	                            LEFT JOIN ConfiguracionesInventarios ci ON inv.IdUsuarioAfectacionInvenatrio = ci.IdUsuario AND CI.IdEmpresa = inv.IdEmpresa AND ci.Baja = 0
                                LEFT JOIN Empresas em ON inv.IdEmpresa = em.IdEmpresa
                                WHERE CAST(CONVERT(nvarchar(10), inv.FechaHoraAlta, 112) as datetime) between ''' + CONVERT(nvarchar(10), @FechaIni, 112) + ''' and ''' + CONVERT(nvarchar(10), @FechaFin, 112) + '''
	                                AND inv.IdInventarioTotal = (CASE @IdInventarioTotal WHEN 0 THEN inv.IdInventarioTotal ELSE @IdInventarioTotal END)
	                                AND inv.IdUsuarioAfectacionInvenatrio > 0
                                    AND ci.IdConfiguracionInventarios IS NOT NULL
	                                AND ((inv.IdDocumentoCONTPAQEntrada = 0 AND inv.EnviadoACONTPAQiEntrada IS NULL AND inv.CantidadSobrante > 0) 
                                        OR (inv.IdDocumentoCONTPAQSalida = 0 AND inv.EnviadoACONTPAQiSalida IS NULL AND inv.CantidadFaltante < 0
                                        OR (@IncluirEnviados = 1 and (inv.IdDocumentoCONTPAQEntrada <> 0 OR inv.IdDocumentoCONTPAQSalida <> 0))))
	                                AND inv.IdEmpresa = CASE WHEN @IdEmpresa = 0 THEN inv.IdEmpresa ELSE @IdEmpresa END
                        " + (!string.IsNullOrEmpty(lstIdDoctosCONTPAQi) ? " AND (inv.IdDocumentoCONTPAQEntrada IN (' + @lstIdDoctosCONTPAQi + ') OR inv.IdDocumentoCONTPAQSalida IN (' + @lstIdDoctosCONTPAQi + ')) " : "") + "' EXEC sp_executesql @sql "
                                                        ,
                                                       new Sql.Parametro("@FechaIni", SqlDbType.DateTime, FechaIni),
                                                       new Sql.Parametro("@FechaFin", SqlDbType.DateTime, FechaFin),
                                                       new Sql.Parametro("@lstIdDoctosCONTPAQi", SqlDbType.NVarChar, lstIdDoctosCONTPAQi));
                }
                catch (Exception ex)
                {
                    Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "InventariosTotales.ObtenerInventariosTotalesNoEnviados");
                }
                return dt;
            }



            /// <summary>
            /// Resets one side's sent state, chosen by EsDoctoEntrada. On the header it zeroes the
            /// document id and sent flag, clears the send time and user, and sets Enviando to 0. On
            /// every line of the inventory it zeroes that side's line id and send time and sets
            /// Enviando to 0. It then resets the transfer fields on MovtosProductosCapas and
            /// MovtosProductosCaracteristicas rows that reference this inventory, carry TipoMovto
            /// 'E' or 'S' to match the side, and belong to the document type described as
            /// 'INVENTARIO TOTAL'.
            /// </summary>
            public static bool DesmarcarInventarioTotalComoEnviadoComercial(int idLicencia, int idUsuario, int IdInventarioTotal, bool EsDoctoEntrada)
            {
                try
                {
                    Sql.EjecutarQuery(idLicencia, @"IF(@EsDoctoEntrada = 1) BEGIN
	                                                    UPDATE InventariosTotales SET 
		                                                    IdDocumentoCONTPAQEntrada = 0, EnviadoACONTPAQiEntrada = 0, FechaHoraEnviadoCONTPAQEntrada = NULL, IdUsuarioEnviaCONTPAQEntrada = NULL,
		                                                    Enviando = 0
	                                                    WHERE IdInventarioTotal = @IdInventarioTotal
	
	                                                    UPDATE DetallesInventarioTotal SET 
		                                                    IdDetalleDocumentoCONTPAQEntrada = 0,	
		                                                    FechaHoraEnviadoACONTPAQEntrada = NULL,
		                                                    Enviando = 0
	                                                    WHERE IdInventarioTotal = @IdInventarioTotal
                                                    END
                                                    ELSE BEGIN
	                                                    UPDATE InventariosTotales SET 
			                                                    IdDocumentoCONTPAQSalida = 0, EnviadoACONTPAQiSalida = 0, FechaHoraEnviadoCONTPAQSalida = NULL, IdUsuarioEnviaCONTPAQSalida = NULL,
			                                                    Enviando = 0
	                                                    WHERE IdInventarioTotal = @IdInventarioTotal
	
	                                                    UPDATE DetallesInventarioTotal SET 
		                                                    IdDetalleDocumentoCONTPAQSalida = 0, FechaHoraEnviadoACONTPAQSalida = NULL, Enviando = 0
	                                                    WHERE IdInventarioTotal = @IdInventarioTotal
                                                    END
                                                    UPDATE MovtosProductosCapas SET 
	                                                    EnviadoACONTPAQ = 0, IdMovtoProductoCapaCONTPAQ = 0, IdUsuarioEnviaCONTPAQ = NULL, FechaHoraEnviadoACONTPAQ = NULL
                                                    WHERE IdReferenciaDocumento = @IdInventarioTotal AND TipoMovto = CASE WHEN @EsDoctoEntrada = 1 THEN 'E' ELSE 'S' END
                                                    AND IdTipoDocumento = (SELECT IdTipoDocumento FROM TiposDocumentos WHERE Descripcion = 'INVENTARIO TOTAL')

                                                    UPDATE MovtosProductosCaracteristicas SET
	                                                    EnviadoACONTPAQ = 0, IdMovtoProductoCaracteristicaCONTPAQ = 0, IdUsuarioEnviaCONTPAQ = NULL, FechaHoraEnviadoACONTPAQ = NULL
                                                    WHERE IdReferenciaDocumento = @IdInventarioTotal AND TipoMovto = CASE WHEN @EsDoctoEntrada = 1 THEN 'E' ELSE 'S' END
                                                    AND IdTipoDocumento = (SELECT IdTipoDocumento FROM TiposDocumentos WHERE Descripcion = 'INVENTARIO TOTAL')",
                        new Sql.Parametro("@EsDoctoEntrada", SqlDbType.Bit, EsDoctoEntrada),
                        new Sql.Parametro("@IdInventarioTotal", SqlDbType.Int, IdInventarioTotal),
                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));

                    // Returns true when the batch ran without throwing, even if no row matched the
                    // key.
                    return true;
                }
                catch (Exception ex)
                {
                    Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TransferenciasGlobales.cs");
                    return false;
                }
            }
        }
    }
}
