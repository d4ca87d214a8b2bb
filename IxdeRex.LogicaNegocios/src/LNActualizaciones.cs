/*
 * Tracks per-entity update records for a license, user and company, and uses them to run a
 * one-time background import of CONTPAQi Comercial products. The public wrappers validate Token
 * and Sesion, then delegate to the Actualizaciones data layer. On any exception they log through
 * LNBitacoras.RegistrarError and return false or an empty DataTable.
 * ValidarActualizacionesPendientes adds a pending "ProductosComercial" record, schedules
 * ActualizarProductosComercial on a background task and clears the pending flag in a continuation.
 */
using System;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using IxdeRex.Entidades;
using IxdeRex.LogicaNegocios.Sincronizaciones;
using IxdeRex.LogicaNegocios.Sincronizaciones.Comercial;

namespace IxdeRex.LogicaNegocios
{
    public static class LNActualizaciones
    {
        /// <summary>
        /// Same pattern in every wrapper: a null Token is reported by its name, a null Sesion as
        /// "Sesión", and the thrown exception is logged instead of propagated.
        /// </summary>
        public static bool Agregar(EToken Token, ESesion Sesion, string Entidad, bool Pendiente)
        {
            var Resultado = false;
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");


                Resultado = Actualizaciones.AgregarActualizacion(Token.IdLicencia, Token.IdUsuario, Entidad, Sesion.IdEmpresa, Pendiente);
            }
            catch (Exception ex) { LNBitacoras.RegistrarError(Token, Sesion, ex, "LNActualizaciones.cs"); }
            return Resultado;
        }

        public static bool Modificar(EToken Token, ESesion Sesion, int IdActualizacion, string Entidad, bool Pendiente)
        {
            var Resultado = false;
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                Resultado = Actualizaciones.ModificarActualizacion(Token.IdLicencia, Token.IdUsuario, IdActualizacion, Entidad, Sesion.IdEmpresa, Pendiente);
            }
            catch (Exception ex) { LNBitacoras.RegistrarError(Token, Sesion, ex, "LNActualizaciones.cs"); }
            return Resultado;
        }

        public static DataTable Obtener(EToken Token, ESesion Sesion, string Entidad)
        {
            // Starts empty so a failed lookup still returns a table with zero rows, which the
            // continuation in ValidarActualizacionesPendientes checks before reading row 0.
            var dtActualizacion = new DataTable();
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                dtActualizacion = Actualizaciones.ObtenerActualizacion(Token.IdLicencia, Token.IdUsuario, Entidad, Sesion.IdEmpresa);
            }
            catch (Exception ex) { LNBitacoras.RegistrarError(Token, Sesion, ex, "LNActualizaciones.cs"); }
            return dtActualizacion;

        }

        public static bool Existe(EToken Token, ESesion Sesion, string Entidad)
        {
            var Resultado = false;
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                Resultado = Actualizaciones.ExisteActualizacion(Token.IdLicencia, Token.IdUsuario, Entidad, Sesion.IdEmpresa);
            }
            catch (Exception ex) { LNBitacoras.RegistrarError(Token, Sesion, ex, "LNActualizaciones.cs"); }
            return Resultado;
        }

        public static bool ExistePendiente(EToken Token, ESesion Sesion, string Entidad)
        {
            var Resultado = false;
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                Resultado = Actualizaciones.ExisteActualizacionPendiente(Token.IdLicencia, Token.IdUsuario, Entidad, Sesion.IdEmpresa);
            }
            catch (Exception ex) { LNBitacoras.RegistrarError(Token, Sesion, ex, "LNActualizaciones.cs"); }
            return Resultado;
        }

        public static void ValidarActualizacionesPendientes(EToken Token, ESesion Sesion)
        {
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                // The import is scheduled only when no record exists for the entity, so after
                // Agregar succeeds later calls do nothing for it, whether or not that record is
                // still pending.
                if (!Existe(Token, Sesion, "ProductosComercial"))
                {
                    var Empresa = LNEmpresa.Obtener(Token, Sesion, Sesion.IdEmpresa, true);
                    /*valida si la licencia sigue siendo comercial*/
                    if (Empresa.TipoLicencia == ETipoLicencia.Sync && Agregar(Token, Sesion, "ProductosComercial", true))
                    {
                        // The task is not awaited, so this method returns right away. The
                        // continuation runs however the task ends and clears the pending flag
                        // using the first row's IdActualizacion; since
                        // ActualizarProductosComercial only schedules its import on another task,
                        // the flag can be cleared before that import finishes.
                        var dt1 = Task.Run(() => ActualizarProductosComercial(Token, Sesion, Empresa));
                        dt1.ContinueWith((c) =>
                        {
                            var dt = Obtener(Token, Sesion, "ProductosComercial");
                            if (dt.Rows.Count>0)
                            {
                                Modificar(Token, Sesion, Convert.ToInt32(dt.Rows[0]["IdActualizacion"]), "ProductosComercial", false);
                            }
                        });
                    }
                }
            }
            catch (Exception ex) { LNBitacoras.RegistrarError(Token, Sesion, ex, "LNActualizaciones.cs"); }
        }

        /// <summary>
        /// Imports into the POS only those CONTPAQi products already linked to active POS products
        /// or packages.
        /// </summary>
        internal static void ActualizarProductosComercial(EToken Token, ESesion Sesion, EEmpresa Empresa)
        {
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                /*Estas configuraciones tienen que compararse individualmente porque cada empresa en ConPAQi obtiene sus respectivos valores, la del POS es una solo*/
                dynamic ConfiguracionIVA = LNConfiguracionesEmpresas.ObtenerValorConfiguracion(Token, Sesion, Sesion.IdEmpresa, "TodosLosProductosEnCONTPAQiTienenIVA");
                // Both values are read as dynamic and passed unchanged to
                // ObtenerProductosYServiciosTodos; AsumirIVA also goes to Importar.
                dynamic AsumirIVA = LNConfiguracionesEmpresas.ObtenerValorConfiguracion(Token, Sesion, Sesion.IdEmpresa, "Asumir16PorcIVAAlIportarProductos");

                /*productos que existen en el POS y en CONTPAQi comercial*/
                var dtProdDramelin = Productos.ObtenerProductosPaquetesActivos(Token.IdLicencia, Token.IdUsuario, Sesion.IdEmpresa);
                DataTable dtMaster = Sincronizaciones.Comercial.Productos.ObtenerProductosYServiciosTodos(Token, Sesion, null, ConfiguracionIVA, AsumirIVA);
                if (dtProdDramelin.Rows.Count > 0)
                {
                    // Keeps master rows whose idproducto equals some IdProductoCONTPAQi in the POS
                    // table; for example, POS values 4 and 9 against master ids 4, 7 and 9 select
                    // rows 4 and 9. A DBNull in either column makes Convert.ToInt32 throw into the
                    // outer catch.
                    var ProductosSeleccionados = dtMaster.AsEnumerable().Where(dr => dtProdDramelin.AsEnumerable().Any(pr => Convert.ToInt32(pr["IdProductoCONTPAQi"]) == Convert.ToInt32(dr["idproducto"])));
                    // CopyToDataTable throws on an empty sequence, so this check lets a run with
                    // no matches end quietly.
                    if (ProductosSeleccionados.Any())
                    {
                        var ProductosInsertar = ProductosSeleccionados.CopyToDataTable();
                        /*Programa la llamada del progreso*/
                        var ConectorSincronizacion = new Conector("Comercial");
                        var ProgresoProductos = new Progreso("Productos");
                        // Finalizar is called for "Productos" before Asignar registers the new
                        // progress object and the connector's cancellation token.
                        Sincronizacion.Finalizar(Token, Sesion, "Productos");
                        Sincronizacion.Asignar(Token, Sesion, ProgresoProductos, ConectorSincronizacion.Productos.TokenCancelacion);
                        // Passing the token to Task.Run keeps the task from running if
                        // cancellation is requested before it starts; inside, cancellation is
                        // checked before and after Importar and the OperationCanceledException is
                        // swallowed. Other exceptions stay in this unawaited task and do not reach
                        // the outer catch.
                        Task.Run(() =>
                        {
                            try
                            {
                                if (ConectorSincronizacion.Productos.TokenCancelacion.Token.IsCancellationRequested)
                                    ConectorSincronizacion.Productos.TokenCancelacion.Token.ThrowIfCancellationRequested();

                                ConectorSincronizacion.Productos.Importar(Token, Sesion, ProductosInsertar, ProgresoProductos, AsumirIVA);

                                if (ConectorSincronizacion.Productos.TokenCancelacion.Token.IsCancellationRequested)
                                    ConectorSincronizacion.Productos.TokenCancelacion.Token.ThrowIfCancellationRequested();
                            }
                            catch (OperationCanceledException) { }
                        }, ConectorSincronizacion.Productos.TokenCancelacion.Token);
                    }
                }
            }
            catch (Exception ex) { LNBitacoras.RegistrarError(Token, Sesion, ex, "LNActualizaciones.cs"); }
        }
    }
}
