using IxdeRex.Entidades;
using IdeaTransferContPAQi;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using static IxdeRex.Entidades.Progreso;

namespace IxdeRex.LogicaNegocios.Sincronizaciones
{
    /// <summary>
    /// Imports products and their taxes from spreadsheet rows, and syncs products from Comercial.
    /// Progress and errors are reported through Progreso.
    /// </summary>
    public static class Productos
    {
        /// <summary>
        /// Adds or updates one product per row, creates missing categories, and optionally sets
        /// warehouse stock to the file quantity through adjustments. A failing row is logged and
        /// the next row continues.
        /// </summary>
        public static void ImportarDesdeExcel(EToken Token, ESesion Sesion, DataTable dtProductos, Progreso ReportarProgreso, bool afectarExistencias = false, string MotivoAjuste = "", string ReferenciaAjuste = "")
        {
            try
            {
                // All three arguments are required. The outer catch turns the exception into a
                // progress message and a log entry instead of rethrowing it.
                if (Token == null || Sesion == null || ReportarProgreso == null)
                    throw new ArgumentNullException(Token == null ? "token" : "Sesión");

                // A null table reports "not processed". An empty table reports "nothing added".
                // Neither case touches the database.
                if (dtProductos != null)
                {
                    if (dtProductos?.Rows.Count > 0)
                    {
                        ReportarProgreso.Add(new PasoProgreso($"Importando {dtProductos.Rows.Count} Productos.", EEstatusProgreso.Progreso));
                        ReportarProgreso.TotalRegistros = dtProductos.Rows.Count;
                        Dictionary<string, int> dicCategorias = new Dictionary<string, int>();
                        string nombreColumnaCategoria = string.Empty;
                        DataTable dtCategorias = Categorias.ObtenerCategorias(Token.IdLicencia, Token.IdUsuario);
                        foreach (DataRow row in dtCategorias.Rows)
                        {
                            // Keys are upper-cased so that spreadsheet categories match whatever
                            // their casing. Duplicate names keep the first id read.
                            if (!dicCategorias.ContainsKey(row["Categoria"].ToString().ToUpperInvariant()))
                                dicCategorias.Add(row["Categoria"].ToString().ToUpperInvariant(), Convert.ToInt32(row["IdCategoria"].ToString()));
                        }

                        List<EUnidadMedida> lstUnidadesMedida = LNUnidadesMedida.Obtener(Token, Sesion, Sesion.IdEmpresa);
                        List<EConversionUnidadMedida> lstConversionesMedida = LNConversionesUnidadesMedida.ObtenerPorIdEmpresa(Token, Sesion, Sesion.IdEmpresa);
                        // Trae todos los almacenes de la nueva estructura <Sincronización>
                        DataTable dtAlmacenes = IxdeRex.Almacenes.ObtenerAlmacenesPorEmpresa(Token.IdLicencia, Token.IdUsuario, Sesion.IdEmpresa);

                        List<EProdServSAT> ProdServSAT = LNUsoCfdi.ObtenerClaveProdServ(Token, Sesion);
                        List<EClaveUnidad> ClaveUnidad = LNUsoCfdi.ObtenerClaveUnidad(Token, Sesion);
                        EAjuste ajuste = new EAjuste();
                        int idProducto = 0, productosActualizados = 0, productosAgregados = 0, sinCambios = 0;
                        // Sorting by warehouse keeps every row of one warehouse together. The
                        // stock block further down opens a new adjustment header only when the
                        // warehouse changes, so this order lets one header gather all of a
                        // warehouse's detail lines instead of opening a new header each time the
                        // warehouse alternates.
                        dtProductos = dtProductos.AsEnumerable().OrderBy(r => r["Almacen"].ToString()).CopyToDataTable();
                        foreach (DataRow prod in dtProductos.Rows)
                        {
                            try
                            {
                                bool existe = false;
                                // Existence is tested first by product number and then by product
                                // code. Either match counts as existing, but the update path below
                                // only looks the product up by number.
                                existe = IxdeRex.Productos.ExisteProducto(Token.IdLicencia, Token.IdUsuario, Sesion.IdEmpresa, prod["Número_Producto"].ToString().Trim(), prod["Número_Producto"].ToString().Trim());
                                if (!existe)
                                {
                                    existe = IxdeRex.Productos.ExisteProducto(Token.IdLicencia, Token.IdUsuario, Sesion.IdEmpresa, prod["Código_Producto"].ToString().Trim(), prod["Código_Producto"].ToString().Trim());
                                }

                                // A value that cannot be parsed leaves 0, so a blank quantity or
                                // discount becomes zero instead of failing the row.
                                decimal.TryParse(prod["Cantidad_Fiscal"].ToString(), out decimal cantidadFiscal);
                                decimal.TryParse(prod["Porc_Descuento"].ToString(), out decimal porcDescuento);
                                string categoria = prod["Categoría"].ToString().ToUpperInvariant().Trim();

                                // When the category is new, it is created, then the dictionary is
                                // rebuilt from the database so that the new id is available under
                                // the upper-cased name used for every lookup below.
                                if (!dicCategorias.ContainsKey(categoria))
                                {
                                    Categorias.AgregarCategorias(Token.IdLicencia, Token.IdUsuario, prod["Categoría"].ToString().Trim(), prod["Categoría"].ToString().Trim(), 1, "", "");
                                    dicCategorias.Clear();
                                    dtCategorias = Categorias.ObtenerCategorias(Token.IdLicencia, Token.IdUsuario);
                                    foreach (DataRow row in dtCategorias.Rows)
                                    {
                                        // Names are compared upper-cased. When two stored
                                        // categories differ only by case, the first one read keeps
                                        // the key.
                                        if (!dicCategorias.ContainsKey(row["Categoria"].ToString().ToUpperInvariant()))
                                            dicCategorias.Add(row["Categoria"].ToString().ToUpperInvariant(), Convert.ToInt32(row["IdCategoria"].ToString()));
                                    }
                                }

                                // Only the exact text "SI" turns units on. "Si", "si" or a blank
                                // all mean no units.
                                bool usaUnidades = prod["Uso_Unidades"].ToString() == "SI";

                                bool guardarBien = true;
                                // SAT keys are matched after trimming both sides. When there is no
                                // match, the key and its description are saved as empty strings.
                                EProdServSAT prodServSAT = ProdServSAT.AsEnumerable().Where(p => p.c_ProdServSAT.Trim() == prod["Clave_Producto_Servicio_SAT"].ToString().Trim()).FirstOrDefault();
                                EClaveUnidad claveUnidad = ClaveUnidad.AsEnumerable().Where(u => u.c_ClaveUnidad.Trim() == prod["Clave_Unidad_SAT"].ToString().Trim()).FirstOrDefault();
                                string claveSAT = prodServSAT?.c_ProdServSAT ?? "";
                                string nombreClaveSAT = prodServSAT?.descripcion ?? "";
                                string claveUnidadSAT = claveUnidad?.c_ClaveUnidad ?? "";
                                string nombreUnidadSAT = claveUnidad?.descripcion ?? "";

                                //Validación control de existencias
                                EControlExistencia ControlExistencia = (EControlExistencia)Convert.ToInt32(prod["Control_Existencias"]);
                                // If the value carries none of the known flags, for example 0, it
                                // is forced to plain stock control. This keeps every product with
                                // some control mode.
                                if (!ControlExistencia.HasFlag(EControlExistencia.Unidades) && !ControlExistencia.HasFlag(EControlExistencia.Lotes) && !ControlExistencia.HasFlag(EControlExistencia.NoSeVende) && !ControlExistencia.HasFlag(EControlExistencia.Caracteristicas) && !ControlExistencia.HasFlag(EControlExistencia.Series))
                                {
                                    ControlExistencia = EControlExistencia.Unidades;
                                }

                                if (guardarBien)
                                {
                                    if (existe)
                                    {
                                        DataTable dtProducto = LNProductos.ObtenerProductoPorNumeroProducto(Token, Sesion, prod["Número_Producto"].ToString().Trim(), Sesion.IdEmpresa);
                                        if (dtProducto.Rows.Count > 0)
                                        {
                                            idProducto = Convert.ToInt32(dtProducto.Rows[0]["IdProducto"].ToString());
                                            var Dependencias = LNProductos.TieneDependencia(Token, Sesion, idProducto, Sesion.IdEmpresa, true);
                                            string mensajeError = "";
                                            // A successful dependency check means the product
                                            // already has movements. Changes to stock control,
                                            // unit usage or unit are then refused, and the whole
                                            // row is rejected rather than partly saved.
                                            if (Dependencias.Exito)
                                            {
                                                if ((Convert.ToInt32(prod["Control_Existencias"]) != Convert.ToInt32(dtProducto.Rows[0]["ControlExistencia"])))
                                                {
                                                    guardarBien = false;
                                                    mensajeError = $"No es posible modificar el control de existencias del producto: {prod["Número_Producto"].ToString().Trim()}, porque ya tiene movimientos.";
                                                    ReportarProgreso.BitacoraError += string.Format("Error| No es posible modificar el control de existencias del producto: {0}, porque ya tiene movimientos. ||", prod["Número_Producto"].ToString().Trim());
                                                }
                                                if (usaUnidades != Convert.ToBoolean(dtProducto.Rows[0]["UsaUnidades"]))
                                                {
                                                    guardarBien = false;
                                                    mensajeError += (!String.IsNullOrWhiteSpace(mensajeError)) ? "</br>" : "";
                                                    mensajeError += $"No es posible modificar el uso de unidades del producto: {prod["Número_Producto"].ToString().Trim()}, porque ya tiene movimientos.";
                                                }
                                                if (prod["Clave_Unidad"].ToString().Trim() != dtProducto.Rows[0]["Unidad"].ToString().Trim())
                                                {
                                                    guardarBien = false;
                                                    mensajeError += (!String.IsNullOrWhiteSpace(mensajeError)) ? "</br>" : "";
                                                    mensajeError += $"No es posible modificar la unidad del producto: {prod["Número_Producto"].ToString().Trim()}, porque ya tiene movimientos.";
                                                }

                                                // All refusal reasons are joined with "</br>" into
                                                // one log entry, so one row adds one error however
                                                // many fields were refused.
                                                if (!guardarBien)
                                                {
                                                    guardarBien = false;
                                                    ReportarProgreso.RegistrosError++;
                                                    ReportarProgreso.BitacoraError += string.Format("Error| {0} ||", mensajeError);
                                                }
                                            }

                                            if (guardarBien)
                                            {
                                                // File values are rounded to 4 decimals before the
                                                // comparison, and blank extra prices count as zero.
                                                // If every field equals the stored product, nothing
                                                // is written and the row counts as unchanged, which
                                                // still counts as a success.
                                                if (!(decimal.Round(Convert.ToDecimal(prod["Precio_Unitario"]), 4) == Convert.ToDecimal(dtProducto.Rows[0]["PrecioUnitario"]) && decimal.Round(Convert.ToDecimal(prod["Costo"]), 4) == Convert.ToDecimal(dtProducto.Rows[0]["PrecioCosto"].ToString()) && decimal.Round(porcDescuento, 4) == Convert.ToDecimal(dtProducto.Rows[0]["PorcentajeDescuento"])
                                                && dicCategorias[prod["Categoría"].ToString().ToUpperInvariant().Trim()].ToString() == dtProducto.Rows[0]["IdCategoria"].ToString().ToUpperInvariant().Trim()
                                                  && prod["Clave_Unidad"].ToString().Trim() == dtProducto.Rows[0]["Unidad"].ToString()
                                                && prod["No_Identificación"].ToString().Trim() == dtProducto.Rows[0]["NoIdentificacion"].ToString()
                                                && prod["Producto"].ToString().Trim() == dtProducto.Rows[0]["Producto"].ToString() && prod["Descripción"].ToString().Trim() == dtProducto.Rows[0]["Descripcion"].ToString()
                                                && prod["Código_Producto"].ToString().Trim() == dtProducto.Rows[0]["CodigoProducto"].ToString()
                                                && claveSAT == dtProducto.Rows[0]["ClaveProdServSAT"].ToString() && nombreClaveSAT == dtProducto.Rows[0]["DescripcionClaveProdServSAT"].ToString()
                                                && claveUnidadSAT == dtProducto.Rows[0]["ClaveUnidadSAT"].ToString() && nombreUnidadSAT == dtProducto.Rows[0]["NombreClaveUnidadSAT"].ToString()
                                                && (String.IsNullOrWhiteSpace(prod["Precio_2"].ToString()) ? decimal.Zero : decimal.Round(Convert.ToDecimal(prod["Precio_2"]), 4)) == Convert.ToDecimal(dtProducto.Rows[0]["Precio2"])
                                                && (String.IsNullOrWhiteSpace(prod["Precio_3"].ToString()) ? decimal.Zero : decimal.Round(Convert.ToDecimal(prod["Precio_3"]), 4)) == Convert.ToDecimal(dtProducto.Rows[0]["Precio3"])
                                                && (String.IsNullOrWhiteSpace(prod["Precio_4"].ToString()) ? decimal.Zero : decimal.Round(Convert.ToDecimal(prod["Precio_4"]), 4)) == Convert.ToDecimal(dtProducto.Rows[0]["Precio4"])
                                                && (String.IsNullOrWhiteSpace(prod["Precio_5"].ToString()) ? decimal.Zero : decimal.Round(Convert.ToDecimal(prod["Precio_5"]), 4)) == Convert.ToDecimal(dtProducto.Rows[0]["Precio5"])
                                                && (String.IsNullOrWhiteSpace(prod["Precio_6"].ToString()) ? decimal.Zero : decimal.Round(Convert.ToDecimal(prod["Precio_6"]), 4)) == Convert.ToDecimal(dtProducto.Rows[0]["Precio6"])
                                                && (String.IsNullOrWhiteSpace(prod["Precio_7"].ToString()) ? decimal.Zero : decimal.Round(Convert.ToDecimal(prod["Precio_7"]), 4)) == Convert.ToDecimal(dtProducto.Rows[0]["Precio7"])
                                                && (String.IsNullOrWhiteSpace(prod["Precio_8"].ToString()) ? decimal.Zero : decimal.Round(Convert.ToDecimal(prod["Precio_8"]), 4)) == Convert.ToDecimal(dtProducto.Rows[0]["Precio8"])
                                                && (String.IsNullOrWhiteSpace(prod["Precio_9"].ToString()) ? decimal.Zero : decimal.Round(Convert.ToDecimal(prod["Precio_9"]), 4)) == Convert.ToDecimal(dtProducto.Rows[0]["Precio9"])
                                                && (String.IsNullOrWhiteSpace(prod["Precio_10"].ToString()) ? decimal.Zero : decimal.Round(Convert.ToDecimal(prod["Precio_10"]), 4)) == Convert.ToDecimal(dtProducto.Rows[0]["Precio10"])
                                                && (prod["Desglosar_Impuestos"].ToString().Trim() == "SI") == Convert.ToBoolean(dtProducto.Rows[0]["DesglosarImpuestos"])
                                                && decimal.Round(cantidadFiscal, 4) == Convert.ToDecimal(dtProducto.Rows[0]["CantidadFiscal"])
                                                && usaUnidades == Convert.ToBoolean(dtProducto.Rows[0]["UsaUnidades"])
                                                && prod["Clave_UnidadVenta"].ToString().Trim() == dtProducto.Rows[0]["ClaveUnidadVenta"].ToString()
                                                && prod["Clave_UnidadCompra"].ToString().Trim() == dtProducto.Rows[0]["ClaveUnidadCompra"].ToString() && ControlExistencia == (EControlExistencia)Convert.ToInt32(dtProducto.Rows[0]["ControlExistencia"])))
                                                {
                                                    // Extra prices left blank in the file are saved as
                                                    // zero. The stock control mode is written by a
                                                    // separate call, and only after this update
                                                    // succeeds.
                                                    bool procesado = IxdeRex.Productos.ModificarProductoExtendidoConPrecios(Token.IdLicencia, Token.IdUsuario, idProducto, dicCategorias[prod["Categoría"].ToString().ToUpperInvariant().Trim()], prod["Producto"].ToString().Trim(), prod["Descripción"].ToString().Trim(), Convert.ToDecimal(prod["Precio_Unitario"].ToString()), Convert.ToDecimal(prod["Costo"].ToString()), porcDescuento, prod["Clave_Unidad"].ToString().Trim(), prod["No_Identificación"].ToString().Trim(), String.IsNullOrWhiteSpace(prod["Precio_2"].ToString()) ? decimal.Zero : Convert.ToDecimal(prod["Precio_2"].ToString()), String.IsNullOrWhiteSpace(prod["Precio_3"].ToString()) ? decimal.Zero : Convert.ToDecimal(prod["Precio_3"].ToString()), String.IsNullOrWhiteSpace(prod["Precio_4"].ToString()) ? decimal.Zero : Convert.ToDecimal(prod["Precio_4"].ToString()), String.IsNullOrWhiteSpace(prod["Precio_5"].ToString()) ? decimal.Zero : Convert.ToDecimal(prod["Precio_5"].ToString()), String.IsNullOrWhiteSpace(prod["Precio_6"].ToString()) ? decimal.Zero : Convert.ToDecimal(prod["Precio_6"].ToString()), String.IsNullOrWhiteSpace(prod["Precio_7"].ToString()) ? decimal.Zero : Convert.ToDecimal(prod["Precio_7"].ToString()), String.IsNullOrWhiteSpace(prod["Precio_8"].ToString()) ? decimal.Zero : Convert.ToDecimal(prod["Precio_8"].ToString()), String.IsNullOrWhiteSpace(prod["Precio_9"].ToString()) ? decimal.Zero : Convert.ToDecimal(prod["Precio_9"].ToString()), String.IsNullOrWhiteSpace(prod["Precio_10"].ToString()) ? decimal.Zero : Convert.ToDecimal(prod["Precio_10"].ToString()), 0, false, prod["Código_Producto"].ToString().Trim(), claveSAT, nombreClaveSAT, claveUnidadSAT, nombreUnidadSAT, 0, 0, 0, prod["Número_Producto"].ToString().Trim(), Sesion.IdEmpresa, prod["Desglosar_Impuestos"].ToString().Trim() == "SI", cantidadFiscal, usaUnidades, prod["Clave_UnidadVenta"].ToString().Trim(), prod["Clave_UnidadCompra"].ToString().Trim(), prod["Objeto_Imp"].ToString().Trim());
                                                    if (procesado)
                                                    {
                                                        IxdeRex.Productos.ModificarControlExistenciaProducto(Token.IdLicencia, Token.IdUsuario, idProducto, (int)ControlExistencia);
                                                        productosActualizados++;
                                                        ReportarProgreso.RegistrosExito++;
                                                        ReportarProgreso.Add(new PasoProgreso($"Avance: {ReportarProgreso.RegistrosProcesados}/{ReportarProgreso.TotalRegistros} Productos.", EEstatusProgreso.Terminado));
                                                    }
                                                    else
                                                    {
                                                        ReportarProgreso.RegistrosError++;
                                                        ReportarProgreso.BitacoraError += String.Format("Error| Error al actualizar el producto: {0} : Revisar la Bitácora de Errores ||", prod["Número_Producto"].ToString().Trim());
                                                        LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, $"Fallo al actualizar el Producto {prod["Descripción"].ToString()}", "Revise un registro anterior para los detalles.", "Sincronizaciones.Productos.ImportarDesdeExcel.cs");
                                                    }
                                                }
                                                else
                                                {
                                                    sinCambios++;
                                                    ReportarProgreso.RegistrosExito++;
                                                    ReportarProgreso.Add(new PasoProgreso($"Avance: {ReportarProgreso.RegistrosProcesados}/{ReportarProgreso.TotalRegistros} Productos.", EEstatusProgreso.Terminado));
                                                }

                                                dtProducto.Dispose();
                                            }
                                            else
                                                idProducto = 0;
                                        }
                                        else
                                        {
                                            // This branch is reached when the product was found by
                                            // its code but not by its number. That means the code
                                            // is already taken by another product, so the row is
                                            // rejected as a duplicate code.
                                            idProducto = 0;
                                            ReportarProgreso.RegistrosError++;
                                            ReportarProgreso.BitacoraError += String.Format("Error| Error al importar el producto: {0}, El Código de Producto: {1} ya existe||", prod["Número_Producto"].ToString().Trim(), prod["Código_Producto"].ToString().Trim());
                                        }
                                    }
                                    else
                                    {
                                        idProducto = IxdeRex.Productos.AgregarProductoExtendidoConPreciosRetId(Token.IdLicencia, Token.IdUsuario, dicCategorias[prod["Categoría"].ToString().ToUpperInvariant().Trim()], prod["Número_Producto"].ToString().Trim(), prod["Producto"].ToString().Trim(), prod["Descripción"].ToString().Trim(), Convert.ToDecimal(prod["Precio_Unitario"].ToString()), Convert.ToDecimal(prod["Costo"].ToString()), porcDescuento, prod["Clave_Unidad"].ToString().Trim(), prod["No_Identificación"].ToString().Trim(), String.IsNullOrWhiteSpace(prod["Precio_2"].ToString()) ? decimal.Zero : Convert.ToDecimal(prod["Precio_2"].ToString()), String.IsNullOrWhiteSpace(prod["Precio_3"].ToString()) ? decimal.Zero : Convert.ToDecimal(prod["Precio_3"].ToString()), String.IsNullOrWhiteSpace(prod["Precio_4"].ToString()) ? decimal.Zero : Convert.ToDecimal(prod["Precio_4"].ToString()), String.IsNullOrWhiteSpace(prod["Precio_5"].ToString()) ? decimal.Zero : Convert.ToDecimal(prod["Precio_5"].ToString()), String.IsNullOrWhiteSpace(prod["Precio_6"].ToString()) ? decimal.Zero : Convert.ToDecimal(prod["Precio_6"].ToString()), String.IsNullOrWhiteSpace(prod["Precio_7"].ToString()) ? decimal.Zero : Convert.ToDecimal(prod["Precio_7"].ToString()), String.IsNullOrWhiteSpace(prod["Precio_8"].ToString()) ? decimal.Zero : Convert.ToDecimal(prod["Precio_8"].ToString()), String.IsNullOrWhiteSpace(prod["Precio_9"].ToString()) ? decimal.Zero : Convert.ToDecimal(prod["Precio_9"].ToString()), String.IsNullOrWhiteSpace(prod["Precio_10"].ToString()) ? decimal.Zero : Convert.ToDecimal(prod["Precio_10"].ToString()), 0, false, prod["Código_Producto"].ToString().Trim(), claveSAT, nombreClaveSAT, claveUnidadSAT, nombreUnidadSAT, 0, 0, 0, Sesion.IdEmpresa, prod["Desglosar_Impuestos"].ToString().Trim() == "SI", cantidadFiscal, usaUnidades, prod["Clave_UnidadVenta"].ToString().Trim(), prod["Clave_UnidadCompra"].ToString().Trim(), prod["Objeto_Imp"].ToString().Trim());
                                        if (idProducto > 0)
                                        {
                                            IxdeRex.Productos.ModificarControlExistenciaProducto(Token.IdLicencia, Token.IdUsuario, idProducto, (int)ControlExistencia);
                                            productosAgregados++;
                                            ReportarProgreso.RegistrosExito++;
                                            ReportarProgreso.Add(new PasoProgreso($"Avance: {ReportarProgreso.RegistrosProcesados}/{ReportarProgreso.TotalRegistros} Productos.", EEstatusProgreso.Terminado));
                                        }
                                        else
                                        {
                                            ReportarProgreso.RegistrosError++;
                                            ReportarProgreso.BitacoraError += String.Format("Error| Error al agregar el producto: {0} : Revisar la Bitácora de Errores ||", prod["Número_Producto"].ToString().Trim());
                                            LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, $"Fallo al agregar el Producto {prod["descripción"].ToString()}", "Revise un registro anterior para los detalles.", "Sincronizaciones.Productos.ImportarDesdeExcel.cs");
                                        }
                                    }

                                    // Las existencias en productos solo se pueden manejar inventariables.
                                    // también se necesita que haya un ID de producto para poder afectar existencias.
                                    if (idProducto != 0 & afectarExistencias)
                                    {
                                        // Only products whose control has none of the lot,
                                        // not-for-sale, characteristics or serial flags get their
                                        // stock adjusted. Products tracked by layers are left
                                        // alone here.
                                        if (!(ControlExistencia.HasFlag(EControlExistencia.Lotes) || (ControlExistencia.HasFlag(EControlExistencia.NoSeVende) || ControlExistencia.HasFlag(EControlExistencia.Caracteristicas) || ControlExistencia.HasFlag(EControlExistencia.Series))))
                                        {
                                            if (!String.IsNullOrWhiteSpace(prod["Almacen"].ToString().Trim()))
                                            {
                                                DataTable dtCate = Categorias.ObtenerCategoria(Token.IdLicencia, Token.IdUsuario, dicCategorias[prod["Categoría"].ToString().ToUpperInvariant().Trim()]);
                                                if (dtCate.Rows.Count > 0)
                                                {
                                                    // Stock is adjusted only for products whose category
                                                    // is of type 1. Categories of any other type skip
                                                    // the adjustment silently.
                                                    if (Convert.ToInt32(dtCate.Rows[0]["IdTipoCategoriaProducto"]) == 1)
                                                    {
                                                        // The warehouse name match ignores case and
                                                        // surrounding spaces. If no warehouse matches, the
                                                        // stock is left as it is and the missing warehouse is logged.
                                                        DataRow dtAlmacen = dtAlmacenes.AsEnumerable().Where(a => a["Almacen"].ToString().Trim().ToUpperInvariant() == prod["Almacen"].ToString().Trim().ToUpperInvariant()).FirstOrDefault();
                                                        if (dtAlmacen != null)
                                                        {
                                                            Decimal ExistenciaActual = IxdeRex.Productos.ExistenciaProducto(Token.IdLicencia, Token.IdUsuario, Convert.ToInt32(dtAlmacen["IdAlmacen"]), idProducto);
                                                            // Difference is current stock minus the quantity in
                                                            // the file. For example, stock 10 and file 4 give 6,
                                                            // recorded as "S" for 6 units. Stock 2 and file 5
                                                            // give -3, recorded as "E" for 3 units. A zero
                                                            // difference writes nothing.
                                                            Decimal DiferenciaExistencia = ExistenciaActual - Convert.ToDecimal(prod["Cantidad"]);

                                                            if (afectarExistencias & DiferenciaExistencia != decimal.Zero)
                                                            {
                                                                string claveUnidadAjuste = "";
                                                                if (usaUnidades)
                                                                {
                                                                    claveUnidadAjuste = prod["Clave_Unidad"].ToString().Trim();
                                                                }
                                                                // The current adjustment header is reused while
                                                                // consecutive rows share a warehouse. A new header
                                                                // is inserted when none exists yet (IdAjuste 0) or
                                                                // when this row's warehouse differs from the
                                                                // header's. With the rows sorted by warehouse, each
                                                                // warehouse normally gets one header per import.
                                                                if (ajuste.IdAjuste == 0 || !(ajuste.Almacen.IdAlmacen == Convert.ToInt32(dtAlmacen["IdAlmacen"])))
                                                                {
                                                                    ajuste.Almacen.IdAlmacen = Convert.ToInt32(dtAlmacen["IdAlmacen"]);
                                                                    ajuste.Motivo = MotivoAjuste;
                                                                    ajuste.Referencia = ReferenciaAjuste;
                                                                    // The header's direction comes from the sign of the
                                                                    // first difference that opens it: "S" when current
                                                                    // stock exceeds the file quantity, "E" otherwise.
                                                                    // Later detail lines under the same header carry
                                                                    // their own direction.
                                                                    ajuste.IdAjuste = Convert.ToInt32(Ajustes.AgregarAjuste(Token.IdLicencia, Token.IdUsuario, ajuste.Almacen?.IdAlmacen ?? 0, DiferenciaExistencia > decimal.Zero ? "S" : "E", ajuste.Motivo, ajuste.Referencia).Rows[0][0].ToString());
                                                                }
                                                                // The quantity is sent as an absolute value and the
                                                                // direction as "S"/"E", so the sign never reaches
                                                                // the detail. The factor is fixed at one, and the
                                                                // unit key is blank unless the product uses units.
                                                                DetalleAjuste.AgregarDetalleAjuste(Token.IdLicencia, Token.IdUsuario, ajuste.IdAjuste, ajuste.Almacen?.IdAlmacen ?? 0, idProducto, Math.Abs(DiferenciaExistencia), DiferenciaExistencia > decimal.Zero ? "S" : "E", decimal.One, claveUnidadAjuste, claveUnidadAjuste, Math.Abs(DiferenciaExistencia));
                                                            }
                                                        }
                                                        else
                                                        {
                                                            LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, $"No se afectaron las existencias del Producto {prod["descripción"].ToString()} porque el Almacén {prod["Almacen"].ToString()} no existe.", "", "Sincronizaciones.Productos.ImportarDesdeExcel.cs");
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                ReportarProgreso.RegistrosError++;
                                ReportarProgreso.BitacoraError += String.Format("Error| Error al importar el producto: {0} : Revisar la Bitácora de Errores ||", prod["Número_Producto"].ToString().Trim());
                                LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, $"Fallo al importar el Producto {prod["Número_Producto"].ToString()}", ex.ToString(), "Sincronizaciones.Productos.ImportarDesdeExcel.cs");
                            }

                            // Every row counts as processed whether it succeeded, was unchanged or
                            // failed. Success and error totals are tracked separately.
                            ReportarProgreso.RegistrosProcesados++;
                            ReportarProgreso.Add(new PasoProgreso($"Avance: {ReportarProgreso.RegistrosProcesados}/{ReportarProgreso.TotalRegistros} Productos.", EEstatusProgreso.Terminado));
                        }
                        ReportarProgreso.BitacoraExito += String.Format("Exito| Se agregaron: {0} Producto(s) ||", productosAgregados);
                        ReportarProgreso.BitacoraExito += String.Format("Exito| Se actualizaron: {0} Producto(s) ||", productosActualizados);
                        ReportarProgreso.BitacoraExito += $"Exito| Sin cambios: {sinCambios} Producto(s) ||";
                        ReportarProgreso.Add(new PasoProgreso("Productos Procesados " + ReportarProgreso.TotalRegistros, EEstatusProgreso.Terminado));
                    }
                    else
                    {
                        ReportarProgreso.Add(new PasoProgreso("No ha agregado ningún producto.", EEstatusProgreso.Terminado));
                    }
                }
                else
                {
                    ReportarProgreso.Add(new PasoProgreso("Productos / Impuestos no procesados." + ReportarProgreso.TotalRegistros, EEstatusProgreso.Terminado));
                }
            }
            catch (Exception ex)
            {
                if (ReportarProgreso != null)
                {
                    ReportarProgreso.Add(new PasoProgreso("Ocurrió un error al importar los productos", EEstatusProgreso.Terminado));
                    ReportarProgreso.BitacoraError += String.Format("Error| {0} ||", ex.Message);
                }
                LNBitacoras.RegistrarError(Token, Sesion, ex, "Sincronizaciones.Productos.ImportarDesdeExcel.cs");
            }
        }

        /// <summary>
        /// Adds or updates one product tax per row, matched by product number and tax type and
        /// name.
        /// </summary>
        public static void AgregarImpuestosExcel(EToken Token, ESesion Sesion, DataTable dtProductosImpuestos, Progreso ReportarProgreso)
        {
            try
            {
                if (Token == null || Sesion == null || ReportarProgreso == null)
                    throw new ArgumentNullException(Token == null ? "token" : "Sesión");

                if (dtProductosImpuestos != null && dtProductosImpuestos.Rows.Count > 0)
                {
                    int productosActualizados = 0, productosAgregados = 0, sinCambios = 0;
                    ReportarProgreso.Add(new PasoProgreso("Importando " + dtProductosImpuestos.Rows.Count + " Impuestos.", EEstatusProgreso.Progreso));
                    ReportarProgreso.TotalRegistros = dtProductosImpuestos.Rows.Count;
                    foreach (DataRow prod in dtProductosImpuestos.Rows)
                    {
                        DataTable dtProducto = LNProductos.ObtenerProductoPorNumeroProducto(Token, Sesion, prod["Número_Producto"].ToString().Trim(), Sesion.IdEmpresa);
                        if (dtProducto.Rows.Count > 0)
                        {
                            DataTable productosImpuestos = ProductosImpuestos.ObtenerProductosImpuestosPorIdProducto(Token.IdLicencia, Token.IdUsuario, Convert.ToInt32(dtProducto.Rows[0]["IdProducto"]));
                            int idProducto = Convert.ToInt32(dtProducto.Rows[0]["IdProducto"]);
                            if (productosImpuestos.Rows.Count > 0)
                            {
                                // An existing tax matches on product, type and name among rows not
                                // marked as removed. Only the first match is compared and updated.
                                if (productosImpuestos.Select(string.Format("IdProducto = '{0}' and Tipo = '{1}' and Impuesto = '{2}' and baja = 0", idProducto, prod["Tipo_Impuesto"].ToString().Trim(), prod["Nombre_Impuesto"].ToString().Trim())).Any())
                                {
                                    productosImpuestos = productosImpuestos.Select(string.Format("IdProducto = '{0}' and Tipo = '{1}' and Impuesto = '{2}' and baja = 0", idProducto, prod["Tipo_Impuesto"].ToString().Trim(), prod["Nombre_Impuesto"].ToString().Trim())).CopyToDataTable();
                                    DataRow productoImpuesto = productosImpuestos.Rows[0];
                                    // si ya hay un impuesto con ese tipo entonces actualiza
                                    if (!(prod["Tipo_Impuesto"].ToString().Trim() == productoImpuesto["Tipo"].ToString()
                                      && prod["Nombre_Impuesto"].ToString().Trim() == productoImpuesto["Impuesto"].ToString()
                                        && prod["Tipo_Factor"].ToString().Trim() == productoImpuesto["TipoFactor"].ToString()
                                        && Convert.ToDecimal(prod["Tasa_O_Cuota"]) == decimal.Round(Convert.ToDecimal(productoImpuesto["TasaOCuota"]), 6)
                                        && prod["Desglosar"].ToString().Trim() == productoImpuesto["Desglosar"].ToString()) || prod["Aplicar_En"].ToString().Trim() != productoImpuesto["AplicarEn"].ToString())
                                    {
                                        ProductosImpuestos.ModificarProductoImpuesto(Token.IdLicencia, Token.IdUsuario, Convert.ToInt32(productoImpuesto["IdProductoImpuesto"]), idProducto, prod["Tipo_Impuesto"].ToString().Trim(), prod["Nombre_Impuesto"].ToString().Trim(), prod["Tipo_Factor"].ToString().Trim(), Convert.ToDecimal(prod["Tasa_O_Cuota"].ToString()), prod["Desglosar"].ToString().Trim().Trim(), prod["Aplicar_En"].ToString().Trim().Trim(), "");
                                        ReportarProgreso.RegistrosExito++;
                                        ReportarProgreso.Add(new PasoProgreso($"Avance: {ReportarProgreso.RegistrosProcesados}/{ReportarProgreso.TotalRegistros} Impuestos.", EEstatusProgreso.Terminado));
                                        productosActualizados++;
                                    }
                                    else
                                    {
                                        ReportarProgreso.RegistrosExito++;
                                        ReportarProgreso.Add(new PasoProgreso($"Avance: {ReportarProgreso.RegistrosProcesados}/{ReportarProgreso.TotalRegistros} Impuestos.", EEstatusProgreso.Terminado));
                                        sinCambios++;
                                    }
                                }
                                else
                                {
                                    // de lo contrario agrega como nuevo y agrega informacion en desligarImpuestos
                                    ProductosImpuestos.AgregarProductoImpuestoValidaTipo(Token.IdLicencia, Token.IdUsuario, idProducto, prod["Tipo_Impuesto"].ToString().Trim(), prod["Nombre_Impuesto"].ToString().Trim(), prod["Tipo_Factor"].ToString().Trim(), Convert.ToDecimal(prod["Tasa_O_Cuota"].ToString()), prod["Desglosar"].ToString().Trim().Trim(), prod["Aplicar_En"].ToString().Trim().Trim(), "");
                                    if (ReportarProgreso != null)
                                    {
                                        ReportarProgreso.RegistrosExito++;
                                        ReportarProgreso.Add(new PasoProgreso($"Avance: {ReportarProgreso.RegistrosProcesados}/{ReportarProgreso.TotalRegistros} Impuestos.", EEstatusProgreso.Terminado));
                                        productosAgregados++;
                                    }
                                }
                            }
                            else
                            {
                                // si no hay productos impuestos entonces agrega como nuevo y en desligarImpuestos
                                ProductosImpuestos.AgregarProductoImpuestoValidaTipo(Token.IdLicencia, Token.IdUsuario, idProducto, prod["Tipo_Impuesto"].ToString().Trim(), prod["Nombre_Impuesto"].ToString().Trim(), prod["Tipo_Factor"].ToString().Trim(), Convert.ToDecimal(prod["Tasa_O_Cuota"].ToString()), prod["Desglosar"].ToString().Trim().Trim(), prod["Aplicar_En"].ToString().Trim().Trim(), "");
                                if (ReportarProgreso != null)
                                {
                                    productosAgregados++;
                                    ReportarProgreso.RegistrosExito++;
                                    ReportarProgreso.Add(new PasoProgreso($"Avance: {ReportarProgreso.RegistrosProcesados}/{ReportarProgreso.TotalRegistros} Impuestos.", EEstatusProgreso.Terminado));
                                }
                            }

                        }
                        else
                        {
                            // Taxes whose product number is not in the catalogue are counted as
                            // errors and skipped. Products must be imported before their taxes.
                            ReportarProgreso.RegistrosError++;
                            ReportarProgreso.BitacoraError += "Error| Error al importar el impuesto: El producto " + prod["Número_Producto"].ToString().Trim() + " no existe. ||";

                        }

                        if (ReportarProgreso != null)
                        {
                            ReportarProgreso.RegistrosProcesados++;
                            ReportarProgreso.Add(new PasoProgreso($"Avance: {ReportarProgreso.RegistrosProcesados}/{ReportarProgreso.TotalRegistros} Impuestos.", EEstatusProgreso.Terminado));
                        }
                    }
                    ReportarProgreso.BitacoraExito += String.Format("Exito| Se agregaron: {0} Impuesto(s) ||", productosAgregados);
                    ReportarProgreso.BitacoraExito += String.Format("Exito| Se actualizaron: {0} Impuesto(s) ||", productosActualizados);
                    ReportarProgreso.BitacoraExito += $"Exito| Sin cambios: {sinCambios} Impuesto(s) ||";
                    ReportarProgreso.Add(new PasoProgreso("Impuestos Procesados " + ReportarProgreso.TotalRegistros, EEstatusProgreso.Terminado));
                }
                else
                {
                    ReportarProgreso.Add(new PasoProgreso("No ha agregado ningún impuesto.", EEstatusProgreso.Terminado));
                }
            }
            catch (Exception ex)
            {
                if (ReportarProgreso != null)
                {
                    ReportarProgreso.Add(new PasoProgreso("Ocurrió un error al importar los impuestos", EEstatusProgreso.Terminado));
                    ReportarProgreso.BitacoraError += String.Format("Error| {0} ||", ex.Message);
                }
                LNBitacoras.RegistrarError(Token, Sesion, ex, "Sincronizaciones.Productos.AgregarImpuestosExcel.cs");
            }
        }

        public static class Comercial
        {
            public static DataTable ObtenerProductosYServicios(EToken Token, ESesion Sesion, LicenciaIdeaTransfer LicenciaIdeaTransferEmpresa)
            {
                DataTable dtProductos = new DataTable();
                try
                {
                    if (Token == null || Sesion == null)
                        throw new ArgumentNullException(Token == null ? "token" : "Sesión");

                    EEmpresa objeEmpresa = LNEmpresa.ObtenerEmpresa(Token, Sesion, Sesion.IdEmpresa);

                    //Validar conexión e información de empresa

                    var resultado = LNConfiguracion.ValidarConexionTransfer(Token, Sesion, objeEmpresa, out LicenciaIdeaTransferEmpresa);
                    if (resultado.Exito && String.IsNullOrEmpty(resultado.MensajeVersionMinima))
                    {
                        // The inner joins keep only products whose six classification ids and both
                        // unit ids exist. The left join adds a promotion discount when an active
                        // promotion covers today and one of the product's classifications. A
                        // classification id of 0 is turned into -1 so that it never matches a
                        // promotion.
                        const string Consulta = @"SELECT  mgw10005.CIDPRODUCTO AS idproducto, cat1.CVALORCLASIFICACION AS categoriaproducto, mgw10005.CCODIGOPRODUCTO AS codigoproducto,
    mgw10005.CNOMBREPRODUCTO AS descripcion, 0 AS porcentajedescuento, mgw10005.CIMPUESTO1 AS porcentajeimpuestos,mgw10005.CIMPUESTO2 AS porcentajeimpuestosespeciales, mgw10005.CCOSTOESTANDAR AS preciocosto, mgw10026.CNOMBREUNIDAD AS unidad,
    mgw10005.CPRECIO1 AS preciounitario, mgw10005.CPRECIO2 AS preciounitario2, mgw10005.CPRECIO3 AS preciounitario3,mgw10005.CPRECIO4 AS preciounitario4, mgw10005.CPRECIO5 AS preciounitario5, mgw10005.CPRECIO6 AS preciounitario6,
    mgw10005.CPRECIO7 AS preciounitario7, mgw10005.CPRECIO8 AS preciounitario8, mgw10005.CPRECIO9 AS preciounitario9,mgw10005.CPRECIO10 AS preciounitario10, mgw10005.CCODALTERN, mgw10005.CNOMALTERN,
    admClasificacionesValores.CVALORCLASIFICACION AS categoriaproducto2,admClasificacionesValores_1.CVALORCLASIFICACION AS categoriaproducto3,admClasificacionesValores_2.CVALORCLASIFICACION AS categoriaproducto4,
    admClasificacionesValores_3.CVALORCLASIFICACION AS categoriaproducto5,admClasificacionesValores_4.CVALORCLASIFICACION AS categoriaproducto6, mgw10005.CIDVALORCLASIFICACION1,
    mgw10005.CIDVALORCLASIFICACION2, mgw10005.CIDVALORCLASIFICACION3, mgw10005.CIDVALORCLASIFICACION4,mgw10005.CIDVALORCLASIFICACION5, mgw10005.CIDVALORCLASIFICACION6, mgw10005.CSTATUSPRODUCTO, CPRECIOSCONIVA, mgw10005.CMARGENUTILIDAD,
    mgw10005.CESEXENTO, admPromociones.CPORCENTAJEDESCUENTO , admUnidadesMedidaPeso.CNOMBREUNIDAD AS unidadXML,mgw10005.CIMPUESTO3, mgw10005.CRETENCION1, mgw10005.CRETENCION2, mgw10005.CCLAVESAT, mgw10005.CCANTIDADFISCAL,
    mgw10005.CESCUOTAI2, mgw10005.CESCUOTAI3, mgw10005.CIDUNIXML,mgw10026.cclavesat ClaveSATUnidadBase , mgw10026.cnombreunidad  DescripcionSATUnidadBase, admUnidadesMedidaPeso.cclavesat ClaveUnidadXML,
    admUnidadesMedidaPeso.cnombreunidad  DescripcionUnidadXML,CDESGLOSAI2 CDESGLOSAIEPS, CTIPOPRODUCTO
FROM admParametros, admProductos AS mgw10005 INNER JOIN
    admClasificacionesValores AS cat1 ON cat1.CIDVALORCLASIFICACION = mgw10005.CIDVALORCLASIFICACION1
INNER JOIN
    admClasificacionesValores ON admClasificacionesValores.CIDVALORCLASIFICACION = mgw10005.CIDVALORCLASIFICACION2 INNER JOIN
    admClasificacionesValores AS admClasificacionesValores_1 ON
    mgw10005.CIDVALORCLASIFICACION3 = admClasificacionesValores_1.CIDVALORCLASIFICACION INNER JOIN
    admClasificacionesValores AS admClasificacionesValores_2 ON
    mgw10005.CIDVALORCLASIFICACION4 = admClasificacionesValores_2.CIDVALORCLASIFICACION INNER JOIN
    admClasificacionesValores AS admClasificacionesValores_3 ON
    mgw10005.CIDVALORCLASIFICACION5 = admClasificacionesValores_3.CIDVALORCLASIFICACION INNER JOIN
    admClasificacionesValores AS admClasificacionesValores_4 ON
    mgw10005.CIDVALORCLASIFICACION6 = admClasificacionesValores_4.CIDVALORCLASIFICACION INNER JOIN
    admUnidadesMedidaPeso AS mgw10026 ON mgw10005.CIDUNIDADBASE = mgw10026.CIDUNIDAD INNER JOIN
    admUnidadesMedidaPeso  ON mgw10005.CIDUNIXML = admUnidadesMedidaPeso.CIDUNIDAD
    Left JOIN admPromociones ON ((admPromociones.CIDVALORCLASIFPRODUCTO1 = case when MGW10005.CIDVALORCLASIFICACION1 = 0 then -1 else MGW10005.CIDVALORCLASIFICACION1 end
    or admPromociones.CIDVALORCLASIFPRODUCTO2 = case when MGW10005.CIDVALORCLASIFICACION2 = 0 then -1 else MGW10005.CIDVALORCLASIFICACION2 end
    or admPromociones.CIDVALORCLASIFPRODUCTO3 = case when MGW10005.CIDVALORCLASIFICACION3 = 0 then -1 else MGW10005.CIDVALORCLASIFICACION3 end
    or admPromociones.CIDVALORCLASIFPRODUCTO4 = case when MGW10005.CIDVALORCLASIFICACION4 = 0 then -1 else MGW10005.CIDVALORCLASIFICACION4 end
    or admPromociones.CIDVALORCLASIFPRODUCTO5 = case when MGW10005.CIDVALORCLASIFICACION5 = 0 then -1 else MGW10005.CIDVALORCLASIFICACION5 end
    or admPromociones.CIDVALORCLASIFPRODUCTO6 = case when MGW10005.CIDVALORCLASIFICACION6 = 0 then -1 else MGW10005.CIDVALORCLASIFICACION6 end )
    and CFECHAINICIO <= CONVERT (date, GETDATE())   and CFECHAFIN >= CONVERT (date, GETDATE()) and admPromociones.CSTATUS = 1)
WHERE mgw10005.CIDPRODUCTO = mgw10005.CIDPRODUCTO and mgw10005.CCODIGOPRODUCTO = mgw10005.CCODIGOPRODUCTO and mgw10005.CNOMBREPRODUCTO = mgw10005.CNOMBREPRODUCTO and mgw10005.CTIPOPRODUCTO in(1,3)";
                        dtProductos = IdeaTransferContPAQi.Query.ObtenerDTDesdeQuery(LicenciaIdeaTransferEmpresa, Consulta, 45000);
                    }
                    else if (!String.IsNullOrEmpty(resultado.MensajeVersionMinima))
                        LNBitacoras.RegistrarError(Token, Sesion, new Exception(resultado.MensajeVersionMinima), "Sincronizaciones.Comercial.Productos.Importar");
                    else
                        LNBitacoras.RegistrarError(Token, Sesion, new Exception("No se pudo sincronizar información de productos por problemas con el conector: " + resultado.MensajePruebaConexión), "Sincronizaciones.Comercial.Productos.Importar");
                }
                catch (Exception ex)
                {
                    LNBitacoras.RegistrarError(Token, Sesion, ex, "Sincronizaciones.Comercial.Productos.Obtener.cs");
                }

                // On any failure this returns the empty table it started with.
                return dtProductos;
            }

            /// <summary>
            /// Returns the Comercial ids of type 2 products.
            /// </summary>
            public static List<int> ObtenerIDsPaquetes(EToken Token, ESesion Sesion, LicenciaIdeaTransfer LicenciaIdeaTransferEmpresa)
            {
                List<int> listaPaquetes = new List<int>();
                try
                {
                    if (Token == null || Sesion == null)
                        throw new ArgumentNullException(Token == null ? "token" : "Sesión");

                    EEmpresa objeEmpresa = LNEmpresa.ObtenerEmpresa(Token, Sesion, Sesion.IdEmpresa);

                    //Validar conexión e información de empresa

                    var resultado = LNConfiguracion.ValidarConexionTransfer(Token, Sesion, objeEmpresa, out LicenciaIdeaTransferEmpresa);
                    DataTable dtListaPaquetes = new DataTable();
                    if (resultado.Exito && String.IsNullOrEmpty(resultado.MensajeVersionMinima))
                    {
                        const string Consulta = @"Select cidproducto from admProductos where CTIPOPRODUCTO = 2";
                        dtListaPaquetes = IdeaTransferContPAQi.Query.ObtenerDTDesdeQuery(LicenciaIdeaTransferEmpresa, Consulta, 10000);
                        // Package ids are returned only when the connector result is not flagged
                        // as an error. Otherwise the list stays empty.
                        if (dtListaPaquetes != null && dtListaPaquetes.TableName != "Error" &&
                        (dtListaPaquetes.Columns.Count <= 0 || dtListaPaquetes.Columns[0].ColumnName.ToLower() != "error"))
                        {
                            if (dtListaPaquetes.Rows.Count > 0)
                            {
                                listaPaquetes = dtListaPaquetes.AsEnumerable().Select(dr => Convert.ToInt32(dr["cidproducto"])).ToList();
                            }
                        }
                    }
                    else if (!String.IsNullOrEmpty(resultado.MensajeVersionMinima))
                        LNBitacoras.RegistrarError(Token, Sesion, new Exception(resultado.MensajeVersionMinima), "Sincronizaciones.Comercial.Productos.Importar");
                    else
                        LNBitacoras.RegistrarError(Token, Sesion, new Exception("No se pudo sincronizar información de productos por problemas con el conector: " + resultado.MensajePruebaConexión), "Sincronizaciones.Comercial.Productos.Importar");
                }
                catch (Exception ex)
                {
                    LNBitacoras.RegistrarError(Token, Sesion, ex, "Sincronizaciones.Comercial.Productos.Obtener.cs");
                }

                return listaPaquetes;
            }

            /// <summary>
            /// Imports the selected Comercial products. When no selection is given, all products
            /// except type 2 are loaded and classified first.
            /// </summary>
            public static void Importar(EToken Token, ESesion Sesion, DataTable ProductosSeleccionados, Progreso ReportarProgreso,
                Dictionary<string, List<DataRow>> dicCaracticasProducto, Dictionary<string, List<DataRow>> dicCapas, Dictionary<string, List<DataRow>> dicCaracteristicasProductoPOS,
                Dictionary<string, List<DataRow>> dicCapasProductoPOS, bool AsumirIVA)
            {
                try
                {
                    if (Token == null || Sesion == null || ReportarProgreso == null)
                        throw new ArgumentNullException(Token == null ? "token" : "Sesión");

                    EEmpresa objeEmpresa = LNEmpresa.ObtenerEmpresa(Token, Sesion, Sesion.IdEmpresa);

                    var resultado = LNConfiguracion.ValidarConexionTransfer(Token, Sesion, objeEmpresa, out LicenciaIdeaTransfer LicenciaIdeaTransferEmpresa);
                    if (resultado.Exito && String.IsNullOrEmpty(resultado.MensajeVersionMinima))
                    {
                        //Guarda todos los productos y servicios en la entidad productos.
                        bool todosLosProductosEnCONTPAQiTienenIVA = LNConfiguracionesEmpresas.ObtenerValorConfiguracion(Token, Sesion, Sesion.IdEmpresa, "TodosLosProductosEnCONTPAQiTienenIVA");
                        bool importarUnidadMedProductosComercialComoUnidadXML = LNConfiguracionesEmpresas.ObtenerValorConfiguracion(Token, Sesion, Sesion.IdEmpresa, "ImportarUnidadMedProductosComercialComoUnidadXML");

                        if (ProductosSeleccionados == null)
                        {
                            DataTable productos = IdeaTransferContPAQi.Productos.ObtenerProductos(LicenciaIdeaTransferEmpresa);
                            // The connector signals failure through a table named "Error" or a
                            // first column named "error". Such a result is ignored, and
                            // ProductosSeleccionados stays null.
                            if (productos != null && productos.TableName != "Error" &&
                                (productos.Columns.Count <= 0 || productos.Columns[0].ColumnName.ToUpperInvariant() != "ERROR"))
                            {
                                // Product type 2 is dropped from the full import.
                                // ObtenerIDsPaquetes lists that type separately.
                                productos = productos.Select("CTIPOPRODUCTO <> 2")?.CopyToDataTable();
                                DataTable existenciasAverage = IdeaTransferContPAQi.Query.ObtenerDTDesdeQuery(LicenciaIdeaTransferEmpresa, $"SELECT CIDPRODUCTO, CCONTROLEXISTENCIA FROM admProductos");
                                productos.Columns.Add("ccontrolexistencia", typeof(string));
                                productos.Columns.Add("diferenciacaracteristicas", typeof(string));
                                productos.Columns.Add("diferenciacapas", typeof(string));
                                List<DataRow> rowsExistenciasAverage = existenciasAverage.AsEnumerable().ToList();
                                Dictionary<string, string> dicExistenciasAverage = new Dictionary<string, string>();
                                foreach (DataRow item in existenciasAverage.Rows)
                                {
                                    dicExistenciasAverage[item["CIDPRODUCTO"].ToString()] = item["CCONTROLEXISTENCIA"].ToString();
                                }

                                foreach (DataRow item in productos.Rows)
                                {
                                    if (dicExistenciasAverage.TryGetValue(item["idproducto"].ToString(), out string dr))
                                    {
                                        // A Comercial control value of "0" is stored as "1".
                                        // Products missing from that query also get "1".
                                        item["ccontrolexistencia"] = dr == "0" ? "1" : dr;
                                    }
                                    else
                                    {
                                        item["ccontrolexistencia"] = "1";
                                    }

                                    item["diferenciacaracteristicas"] = "0";
                                    item["diferenciacapas"] = "0";
                                }

                                ProductosSeleccionados = ProcesarEstadoyEnPOS(Token, Sesion, LicenciaIdeaTransferEmpresa, productos, dicCaracticasProducto,
                                    dicCapas, dicCaracteristicasProductoPOS, dicCapasProductoPOS, todosLosProductosEnCONTPAQiTienenIVA, AsumirIVA).Item1;
                            }
                        }

                        if (ProductosSeleccionados != null && ProductosSeleccionados.Rows.Count > 0)
                        {
                            // Product import starts...
                            ReportarProgreso.TotalRegistros = ProductosSeleccionados.Rows.Count;
                            DataTable unidadesSAT = SAT.ObtenerClavesUnidad(Token.IdLicencia, Token.IdUsuario);
                            DataTable clavesSAT = SAT.ObtenerClavesProdServ(Token.IdLicencia, Token.IdUsuario);
                            int idCategoria, idProducto = 0, productosActualizados = 0, productosAgregados = 0;
                            bool usaUnidades = false;

                            DataTable dtUnidadesComercial = IdeaTransferContPAQi.Query.ObtenerDTDesdeQuery(LicenciaIdeaTransferEmpresa, $"Select CNOMBREUNIDAD, CCLAVEINT from admUnidadesMedidaPeso");
                            DataTable dtImpuestos = IdeaTransferContPAQi.Query.ObtenerDTDesdeQuery(LicenciaIdeaTransferEmpresa, $"Select CNOMBREIMPUESTO1, CNOMBREIMPUESTO2, CNOMBREIMPUESTO3, CNOMBRERETENCION1, CNOMBRERETENCION2 from admParametros");
                            List<EAsociacionImpuesto> lstAsociacionesImpuestos = LNAsociacionesImpuestos.Obtener(Token, Sesion);
                            CapasyCaracteristicas CaracteristicasyCapas = new(LicenciaIdeaTransferEmpresa, Token.IdLicencia, Token.IdUsuario, Sesion.IdEmpresa);
                            // sincronizar unidad de medida
                            UnidadesMedida.Importar(Token, Sesion, null, new Progreso());
                            // sincronizar conversion unidad de medida
                            ConversionesUnidadesMedida.Importar(Token, Sesion, null, new Progreso());
                            foreach (DataRow prod in ProductosSeleccionados.Rows)
                            {
                                try
                                {
                                    // Rows with fields containing the characters this check
                                    // rejects are skipped and listed by field name, without
                                    // touching the database.
                                    if (!Utilerias.ContieneCaracteresUnicode(prod, out List<String> CamposInvalidos))
                                    {
                                        decimal precioUnitario;
                                        decimal precioUnitario2;
                                        decimal precioUnitario3;
                                        decimal precioUnitario4;
                                        decimal precioUnitario5;
                                        decimal precioUnitario6;
                                        decimal precioUnitario7;
                                        decimal precioUnitario8;
                                        decimal precioUnitario9;
                                        decimal precioUnitario10;

                                        //si el producto tiene iva, se asume el iva, haya o no productos y servicios que no tienen iva en el comercial
                                        decimal porcGeneralIVA = new decimal(1.16);
                                        if (!AsumirIVA)
                                        {
                                            EAsociacionImpuesto impIVAInterno = lstAsociacionesImpuestos.FirstOrDefault(imp => imp.NombreInterno == "IVA" && imp.Tipo == "Trasladado");
                                            string impuesto1Comercial = dtImpuestos.Rows[0]["CNOMBREIMPUESTO1"].ToString();
                                            string impuesto2Comercial = dtImpuestos.Rows[0]["CNOMBREIMPUESTO2"].ToString();
                                            string impuesto3Comercial = dtImpuestos.Rows[0]["CNOMBREIMPUESTO3"].ToString();
                                            string retencion1Comercial = dtImpuestos.Rows[0]["CNOMBRERETENCION1"].ToString();
                                            string retencion2Comercial = dtImpuestos.Rows[0]["CNOMBRERETENCION2"].ToString();

                                            if (impIVAInterno != null)
                                            {
                                                // The divisor comes from whichever Comercial tax
                                                // slot is mapped to the internal IVA. A rate of 8 in
                                                // that slot gives 1 + 8/100 = 1.08.
                                                if (impIVAInterno.NombreExterno == impuesto1Comercial)
                                                    porcGeneralIVA = 1 + Convert.ToDecimal(prod["porcentajeimpuestos"].ToString().Trim()) / 100;
                                                else if (impIVAInterno.NombreExterno == impuesto2Comercial)
                                                    porcGeneralIVA = 1 + Convert.ToDecimal(prod["porcentajeimpuestosespeciales"].ToString().Trim()) / 100;
                                                else if (impIVAInterno.NombreExterno == impuesto3Comercial)
                                                    porcGeneralIVA = 1 + Convert.ToDecimal(prod["CIMPUESTO3"].ToString().Trim()) / 100;
                                                else if (impIVAInterno.NombreExterno == retencion1Comercial)
                                                    porcGeneralIVA = 1 + Convert.ToDecimal(prod["CRETENCION1"].ToString().Trim()) / 100;
                                                else if (impIVAInterno.NombreExterno == retencion2Comercial)
                                                    porcGeneralIVA = 1 + Convert.ToDecimal(prod["CRETENCION2"].ToString().Trim()) / 100;
                                            }
                                        }

                                        // Prices are stored without IVA only when the company
                                        // breaks IVA out, and the product is either not exempt or
                                        // the company states that every Comercial product carries
                                        // IVA. Otherwise prices are rounded to 4 decimals as they
                                        // come.
                                        if (Convert.ToBoolean(LNConfiguracionesEmpresas.ObtenerValorConfiguracion(Token, Sesion, Sesion.IdEmpresa, "DesglosarIVAProductos")) && (prod["CESEXENTO"]?.ToString() == "0" || todosLosProductosEnCONTPAQiTienenIVA))
                                        {
                                            precioUnitario = Math.Round(Convert.ToDecimal(prod["preciounitario"].ToString()) / porcGeneralIVA, 4);
                                            precioUnitario2 = Math.Round(Convert.ToDecimal(prod["preciounitario2"].ToString()) / porcGeneralIVA, 4);
                                            precioUnitario3 = Math.Round(Convert.ToDecimal(prod["preciounitario3"].ToString()) / porcGeneralIVA, 4);
                                            precioUnitario4 = Math.Round(Convert.ToDecimal(prod["preciounitario4"].ToString()) / porcGeneralIVA, 4);
                                            precioUnitario5 = Math.Round(Convert.ToDecimal(prod["preciounitario5"].ToString()) / porcGeneralIVA, 4);
                                            precioUnitario6 = Math.Round(Convert.ToDecimal(prod["preciounitario6"].ToString()) / porcGeneralIVA, 4);
                                            precioUnitario7 = Math.Round(Convert.ToDecimal(prod["preciounitario7"].ToString()) / porcGeneralIVA, 4);
                                            precioUnitario8 = Math.Round(Convert.ToDecimal(prod["preciounitario8"].ToString()) / porcGeneralIVA, 4);
                                            precioUnitario9 = Math.Round(Convert.ToDecimal(prod["preciounitario9"].ToString()) / porcGeneralIVA, 4);
                                            precioUnitario10 = Math.Round(Convert.ToDecimal(prod["preciounitario10"].ToString()) / porcGeneralIVA, 4);
                                        }
                                        else
                                        {
                                            precioUnitario = Math.Round(Convert.ToDecimal(prod["preciounitario"].ToString()), 4);
                                            precioUnitario2 = Math.Round(Convert.ToDecimal(prod["preciounitario2"].ToString()), 4);
                                            precioUnitario3 = Math.Round(Convert.ToDecimal(prod["preciounitario3"].ToString()), 4);
                                            precioUnitario4 = Math.Round(Convert.ToDecimal(prod["preciounitario4"].ToString()), 4);
                                            precioUnitario5 = Math.Round(Convert.ToDecimal(prod["preciounitario5"].ToString()), 4);
                                            precioUnitario6 = Math.Round(Convert.ToDecimal(prod["preciounitario6"].ToString()), 4);
                                            precioUnitario7 = Math.Round(Convert.ToDecimal(prod["preciounitario7"].ToString()), 4);
                                            precioUnitario8 = Math.Round(Convert.ToDecimal(prod["preciounitario8"].ToString()), 4);
                                            precioUnitario9 = Math.Round(Convert.ToDecimal(prod["preciounitario9"].ToString()), 4);
                                            precioUnitario10 = Math.Round(Convert.ToDecimal(prod["preciounitario10"].ToString()), 4);
                                        }
                                        // Comercial product type 3 maps to category type 2, and
                                        // every other type maps to category type 1. The category
                                        // is looked up by name within that type.
                                        int IdCategoriaTipoCategoriaProducto = Convert.ToInt32(prod["CTIPOPRODUCTO"]) == 3 ? 2 : 1;
                                        idCategoria = Categorias.ObtenerIdCategoriaPorNombreCategoriaPorIdTipoCategoriaProducto(Token.IdLicencia, Token.IdUsuario, prod["categoriaproducto"]?.ToString(), IdCategoriaTipoCategoriaProducto);
                                        // A missing category is created under the same name and
                                        // type, then read back to get its id.
                                        if (idCategoria == 0)
                                        {
                                            Categorias.AgregarCategorias(Token.IdLicencia, Token.IdUsuario, prod["categoriaproducto"]?.ToString(), prod["categoriaproducto"]?.ToString(), IdCategoriaTipoCategoriaProducto, "", "");
                                            idCategoria = Categorias.ObtenerIdCategoriaPorNombreCategoriaPorIdTipoCategoriaProducto(Token.IdLicencia, Token.IdUsuario, prod["categoriaproducto"]?.ToString(), IdCategoriaTipoCategoriaProducto);
                                        }

                                        // When the column is absent, IEPS is broken out by
                                        // default. A missing fiscal quantity becomes 0.
                                        bool desglosarIepsProducto = prod.Table.Columns.Contains("CDESGLOSAIEPS") ? prod["CDESGLOSAIEPS"].ToString() == "1" : true;
                                        decimal.TryParse(prod.Table.Columns.Contains("CCANTIDADFISCAL") ? prod["CCANTIDADFISCAL"].ToString() : "0", out decimal cantidadFiscal);
                                        string nombreClaveSAT = "";
                                        string claveUnidad = "";
                                        string claveUnidadVenta = "";
                                        string claveUnidadCompra = "";
                                        string claveUnidadSAT = "";
                                        string nombreClaveUnidad = "";
                                        int idUnidad = 0;
                                        bool utilizaUnidad = Convert.ToInt32(prod["CIDUNIDADBASE"].ToString()) > 0;

                                        if (!string.IsNullOrWhiteSpace(prod["CCLAVESAT"]?.ToString()))
                                        {
                                            var searchSAT = clavesSAT.Select(string.Format("c_ClaveProdServ = '{0}'", prod["CCLAVESAT"]?.ToString())).FirstOrDefault();
                                            if (searchSAT != null)
                                                nombreClaveSAT = searchSAT["Descripcion"]?.ToString();
                                        }
                                        // The base unit is used unless the company imports the XML
                                        // unit instead. The XML unit is used when it is set or
                                        // when that setting is on. If neither is available, the id
                                        // stays 0 and no unit is assigned.
                                        if (Convert.ToInt32(prod["CIDUNIDADBASE"].ToString()) > 0 && !importarUnidadMedProductosComercialComoUnidadXML)
                                            idUnidad = Convert.ToInt32(prod["CIDUNIDADBASE"]);
                                        else if (Convert.ToInt32(prod["CIDUNIXML"].ToString()) > 0 | importarUnidadMedProductosComercialComoUnidadXML)
                                            idUnidad = Convert.ToInt32(prod["CIDUNIXML"]);


                                        if (idUnidad != 0)
                                        {
                                            EUnidadMedida unidadBase = LNUnidadesMedida.ObtenerConIdCONTPAQ(Token, Sesion, Sesion.IdEmpresa, idUnidad);
                                            claveUnidad = unidadBase?.ClaveUnidad ?? "";
                                            claveUnidadSAT = unidadBase?.ClaveSAT ?? "";
                                            DataRow search = SAT.ObtenerClavesUnidad(Token.IdLicencia, Token.IdUsuario).AsEnumerable().Where(r => r["c_ClaveUnidad"].ToString() == unidadBase?.ClaveSAT).FirstOrDefault();
                                            nombreClaveUnidad = search != null ? search["Nombre"].ToString() : "";
                                        }
                                        // Sale and purchase units fall back to the base unit key
                                        // when Comercial leaves them unset and the product uses a
                                        // base unit. Otherwise they stay empty.
                                        if (Convert.ToInt32(prod["CIDUNIDADVENTA"].ToString()) > 0)
                                        {
                                            EUnidadMedida unidadVenta = LNUnidadesMedida.ObtenerConIdCONTPAQ(Token, Sesion, Sesion.IdEmpresa, Convert.ToInt32(prod["CIDUNIDADVENTA"]));
                                            claveUnidadVenta = unidadVenta?.ClaveUnidad ?? "";
                                        }
                                        else if (utilizaUnidad)
                                            claveUnidadVenta = claveUnidad;
                                        if (Convert.ToInt32(prod["CIDUNIDADCOMPRA"].ToString()) > 0)
                                        {
                                            EUnidadMedida unidadCompra = LNUnidadesMedida.ObtenerConIdCONTPAQ(Token, Sesion, Sesion.IdEmpresa, Convert.ToInt32(prod["CIDUNIDADCOMPRA"]));
                                            claveUnidadCompra = unidadCompra?.ClaveUnidad ?? "";
                                        }
                                        else if (utilizaUnidad)
                                            claveUnidadCompra = claveUnidad;
                                        // "MelriVik" and "Estado" are the columns filled by
                                        // ProcesarEstadoyEnPOS. "Si" means the Comercial id is
                                        // already linked to a product here.
                                        if (prod["MelriVik"]?.ToString() == "Si")
                                        {
                                            DataTable dtProductoExistente = IxdeRex.Productos.ObtenerProductoPorIdProductoCONTPAQiCualquierEstatus(Token.IdLicencia, Token.IdUsuario, Convert.ToInt32(prod["idproducto"]), Sesion.IdEmpresa);
                                            if (dtProductoExistente.Rows.Count > 0)
                                            {
                                                idProducto = Convert.ToInt32(dtProductoExistente.Rows[0]["IdProducto"]);
                                                usaUnidades = Convert.ToBoolean(dtProductoExistente.Rows[0]["Presentaciones"]);
                                                bool procesado = false;
                                                // Fields are rewritten only for rows marked
                                                // "Actualizado". The stored tax object key is kept,
                                                // and the unit usage flag is taken from the existing
                                                // product.
                                                if (prod["Estado"].ToString() == "Actualizado")
                                                {
                                                    procesado = IxdeRex.Productos.ModificarProductoExtendidoConPrecios(Token.IdLicencia, Token.IdUsuario, idProducto, idCategoria, prod["descripcion"]?.ToString(), prod["descripcion"]?.ToString(), precioUnitario, Convert.ToDecimal(prod["preciocosto"] == DBNull.Value ? 0 : prod["preciocosto"]), Convert.ToDecimal(prod["porcentajedescuento"] == DBNull.Value ? 0 : prod["porcentajedescuento"]), claveUnidad, prod["codigoproducto"]?.ToString().Trim(), precioUnitario2, precioUnitario3, precioUnitario4, precioUnitario5, precioUnitario6, precioUnitario7, precioUnitario8, precioUnitario9, precioUnitario10, 0, usaUnidades, prod["CCODALTERN"]?.ToString(), prod["CCLAVESAT"]?.ToString(), nombreClaveSAT, claveUnidadSAT, nombreClaveUnidad, Convert.ToDecimal(prod["CMARGENUTILIDAD"] == DBNull.Value ? 0 : prod["CMARGENUTILIDAD"]), Convert.ToDecimal(prod["CPORCENTAJEDESCUENTO"] == DBNull.Value ? 0 : prod["CPORCENTAJEDESCUENTO"]), Convert.ToInt32(prod["idproducto"]), prod["codigoproducto"]?.ToString().Trim(), Sesion.IdEmpresa, desglosarIepsProducto, cantidadFiscal, utilizaUnidad, claveUnidadVenta, claveUnidadCompra, dtProductoExistente.Rows[0]["ClaveObjetoImp"].ToString());
                                                    IxdeRex.Productos.ModificarControlExistenciaProducto(Token.IdLicencia, Token.IdUsuario, idProducto, Convert.ToInt32(prod["ccontrolexistencia"].ToString()));
                                                }

                                                // Status 0 in Comercial goes through the
                                                // one-argument status call. Any other status calls
                                                // it with 1.
                                                if (prod["CSTATUSPRODUCTO"]?.ToString() == "0")
                                                    IxdeRex.Productos.CambiarEstatusProducto(Token.IdLicencia, Token.IdUsuario, idProducto);
                                                else
                                                    IxdeRex.Productos.CambiarEstatusProducto(Token.IdLicencia, Token.IdUsuario, idProducto, 1);

                                                // Existing taxes are marked removed before they are
                                                // added again from Comercial, so a product never
                                                // keeps stale tax rows next to the new ones.
                                                ProductosImpuestos.BajaProductoImpuestoPorIdProducto(Token.IdLicencia, Token.IdUsuario, idProducto);
                                                AgregarImpuestos(Token, LicenciaIdeaTransferEmpresa, prod, idProducto, todosLosProductosEnCONTPAQiTienenIVA, AsumirIVA, dtImpuestos, lstAsociacionesImpuestos);
                                                // Agrega caracteristicas y capas a tablas y asocia al producto
                                                CaracteristicasyCapas.AgregarCapasyCaracteristicas(prod, dtProductoExistente.Rows[0], idProducto, false);
                                                // Rows marked "Importado" count as updated successes
                                                // even though their fields were not rewritten. Only
                                                // a failed rewrite of an "Actualizado" row counts as
                                                // an error.
                                                if (procesado || prod["Estado"].ToString() == "Importado")
                                                {
                                                    ReportarProgreso.RegistrosExito++;
                                                    productosActualizados++;
                                                    ReportarProgreso.Add(new PasoProgreso($"Avance: {ReportarProgreso.RegistrosProcesados}/{ReportarProgreso.TotalRegistros} Productos.", EEstatusProgreso.Terminado));
                                                }
                                                else
                                                {
                                                    ReportarProgreso.RegistrosError++;
                                                    ReportarProgreso.BitacoraError += String.Format("Error| Error al importar el producto: {0} : Revisar la Bitácora de Errores ||", prod["descripcion"].ToString());
                                                    LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, $"Fallo al importar el Producto {prod["descripcion"].ToString()}", "Revise un registro anterior para los detalles.", "Sincronizaciones.Comercial.Productos.Importar.cs");
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // A new product uses the Comercial code both as its
                                            // product number and as its identification number.
                                            int id = IxdeRex.Productos.AgregarProductoExtendidoConPreciosRetId(Token.IdLicencia, Token.IdUsuario, idCategoria, prod["codigoproducto"]?.ToString().Trim(), prod["descripcion"]?.ToString(), prod["descripcion"]?.ToString(), precioUnitario, Convert.ToDecimal(prod["preciocosto"] == DBNull.Value ? 0 : prod["preciocosto"]), Convert.ToDecimal(prod["porcentajedescuento"] == DBNull.Value ? 0 : prod["porcentajedescuento"]), claveUnidad, prod["codigoproducto"]?.ToString().Trim(), precioUnitario2, precioUnitario3, precioUnitario4, precioUnitario5, precioUnitario6, precioUnitario7, precioUnitario8, precioUnitario9, precioUnitario10, 0, false, prod["CCODALTERN"]?.ToString(), prod["CCLAVESAT"]?.ToString(), nombreClaveSAT, claveUnidadSAT, nombreClaveUnidad, Convert.ToDecimal(prod["CMARGENUTILIDAD"] == DBNull.Value ? 0 : prod["CMARGENUTILIDAD"]), Convert.ToDecimal(prod["CPORCENTAJEDESCUENTO"] == DBNull.Value ? 0 : prod["CPORCENTAJEDESCUENTO"]), Convert.ToInt32(prod["idproducto"]), Sesion.IdEmpresa, desglosarIepsProducto, cantidadFiscal, utilizaUnidad, claveUnidadVenta, claveUnidadCompra, "");
                                            if (id > 0)
                                            {
                                                // A new product is switched with the one-argument
                                                // status call only when its Comercial status is 0.
                                                if (prod["CSTATUSPRODUCTO"]?.ToString() == "0") IxdeRex.Productos.CambiarEstatusProducto(Token.IdLicencia, Token.IdUsuario, id);
                                                AgregarImpuestos(Token, LicenciaIdeaTransferEmpresa, prod, id, todosLosProductosEnCONTPAQiTienenIVA, AsumirIVA, dtImpuestos, lstAsociacionesImpuestos);
                                                DataTable productosPOS = IxdeRex.Productos.ObtenerProducto(Token.IdLicencia, Token.IdUsuario, id);
                                                IxdeRex.Productos.ModificarControlExistenciaProducto(Token.IdLicencia, Token.IdUsuario, id, Convert.ToInt32(prod["ccontrolexistencia"].ToString()));
                                                // The product is read back after insertion so that
                                                // layers and characteristics can be tied to the row
                                                // as stored.
                                                CaracteristicasyCapas.AgregarCapasyCaracteristicas(prod, productosPOS.Rows[0], id, true);
                                                ReportarProgreso.RegistrosExito++;
                                                productosAgregados++;
                                            }
                                            else
                                            {
                                                ReportarProgreso.RegistrosError++;
                                                ReportarProgreso.BitacoraError += String.Format("Error| Error al importar el producto: {0} : Revisar la Bitácora de Errores ||", prod["descripcion"].ToString());
                                                LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, $"Fallo al importar el Producto {prod["descripcion"].ToString()}", "Revise un registro anterior para los detalles.", "Sincronizaciones.Comercial.Productos.Importar.cs");
                                            }
                                        }
                                    }
                                    else
                                    {
                                        ReportarProgreso.RegistrosError++;
                                        ReportarProgreso.BitacoraError += String.Format("Error| No se importó el producto: {0}, ya que los campos [" + String.Join(",", CamposInvalidos) + "] contienen caracteres inválidos." + "||", prod["descripcion"].ToString());
                                    }
                                }
                                catch (Exception ex)
                                {
                                    ReportarProgreso.RegistrosError++;
                                    ReportarProgreso.BitacoraError += String.Format("Error| Error al importar el producto: {0} : Revisar la Bitácora de Errores ||", prod["descripcion"].ToString());
                                    LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, $"Fallo al importar el Producto {prod["descripcion"].ToString()}", ex.ToString(), "Sincronizaciones.Comercial.Productos.Importar.cs");
                                }

                                ReportarProgreso.RegistrosProcesados++;
                                ReportarProgreso.Add(new PasoProgreso($"Avance: {ReportarProgreso.RegistrosProcesados}/{ReportarProgreso.TotalRegistros} Productos.", EEstatusProgreso.Terminado));
                            }
                            ReportarProgreso.BitacoraExito += String.Format("Exito| Se agregaron: {0} Producto(s) ||", productosAgregados);
                            ReportarProgreso.BitacoraExito += String.Format("Exito| Se actualizaron: {0} Producto(s) ||", productosActualizados);
                            ReportarProgreso.Add(new PasoProgreso("Productos Procesados " + ReportarProgreso.TotalRegistros, EEstatusProgreso.Terminado));
                        }
                        else
                        {
                            ReportarProgreso.Add(new PasoProgreso("No se encontraron productos para importar", EEstatusProgreso.Terminado));
                        }
                    }
                    else if (!String.IsNullOrEmpty(resultado.MensajeVersionMinima))
                        ReportarProgreso.Add(new PasoProgreso(resultado.MensajeVersionMinima, EEstatusProgreso.Terminado));
                    else
                    {
                        ReportarProgreso.Add(new PasoProgreso("No se pudo sincronizar información de productos por problemas con el conector: " + resultado.MensajePruebaConexión, EEstatusProgreso.Terminado));
                        LNBitacoras.RegistrarError(Token, Sesion, new Exception("No se pudo sincronizar información de productos por problemas con el conector: " + resultado.MensajePruebaConexión), "Sincronizaciones.Comercial.Productos.Importar");
                    }
                }
                catch (Exception ex)
                {
                    LNBitacoras.RegistrarError(Token, Sesion, ex, "Sincronizaciones.Comercial.Productos.ImportarDesdeComercial.cs");
                }
            }

            /// <summary>
            /// Adds this product's taxes from the Comercial tax slots mapped through the internal
            /// tax associations.
            /// </summary>
            static void AgregarImpuestos(EToken Token, LicenciaIdeaTransfer LicenciaIdeaTransferEmpresa, DataRow dr, int IdProducto, bool todoIVA, bool AsumirIVA, DataTable dtImpExternos, List<EAsociacionImpuesto> lstImpInt)
            {
                // Comercial marks exemption with CESEXENTO. Only "0" gets real taxes. Any other
                // value gets a single exempt IVA row at zero.
                if (dr["CESEXENTO"].ToString() == "0")
                {
                    String Impuesto1 = "";
                    String Impuesto2 = "";
                    String Impuesto3 = "";
                    String Retencion1 = "";
                    String Retencion2 = "";
                    decimal tasaOCuota = default;
                    EAsociacionImpuesto AsocImp = new EAsociacionImpuesto();

                    if (dtImpExternos != null && dtImpExternos.TableName != "Error" &&
                            (dtImpExternos.Columns.Count <= 0 || dtImpExternos.Columns[0].ColumnName.ToUpperInvariant() != "ERROR"))
                    {
                        if (dtImpExternos.Rows.Count > 0)
                        {
                            Impuesto1 = dtImpExternos.Rows[0]["CNOMBREIMPUESTO1"].ToString();
                            Impuesto2 = dtImpExternos.Rows[0]["CNOMBREIMPUESTO2"].ToString();
                            Impuesto3 = dtImpExternos.Rows[0]["CNOMBREIMPUESTO3"].ToString();
                            Retencion1 = dtImpExternos.Rows[0]["CNOMBRERETENCION1"].ToString();
                            Retencion2 = dtImpExternos.Rows[0]["CNOMBRERETENCION2"].ToString();
                        }
                    }

                    // Taxes are assigned only when there are tax associations and a parameters row
                    // with Comercial tax names.
                    if (lstImpInt.Count > 0 && dtImpExternos.Rows.Count > 0)
                    {
                        EAsociacionImpuesto impuestoMelriVik1 = lstImpInt.FirstOrDefault(imp => imp.NombreExterno == Impuesto1);

                        if (todoIVA)
                        {
                            // When IVA is assumed for every product, a fixed 0.16 rate is added
                            // using the options of whatever association matches Comercial tax 1.
                            if (AsumirIVA)
                                ProductosImpuestos.AgregarProductoImpuestoValidaTipo(Token.IdLicencia, Token.IdUsuario, IdProducto, "Trasladado", "IVA", "Tasa", Convert.ToDecimal(0.16), impuestoMelriVik1.Desglosar, impuestoMelriVik1.AplicarEn, "Impuesto1");
                            else
                            { //todos IVA, pero no asumirlo
                                EAsociacionImpuesto impIVAInterno = lstImpInt.FirstOrDefault(imp => imp.NombreInterno == "IVA" && imp.Tipo == "Trasladado");

                                if (impIVAInterno != null)
                                {
                                    // The IVA rate is read from whichever Comercial slot is mapped
                                    // to the internal IVA. For example, 16 in that slot gives
                                    // 0.16.
                                    if (impIVAInterno.NombreExterno == Impuesto1)
                                        tasaOCuota = Convert.ToDecimal(dr["porcentajeimpuestos"].ToString().Trim()) / 100;
                                    else if (impIVAInterno.NombreExterno == Impuesto2)
                                        tasaOCuota = Convert.ToDecimal(dr["porcentajeimpuestosespeciales"].ToString().Trim()) / 100;
                                    else if (impIVAInterno.NombreExterno == Impuesto3)
                                        tasaOCuota = Convert.ToDecimal(dr["CIMPUESTO3"].ToString().Trim()) / 100;
                                    else if (impIVAInterno.NombreExterno == Retencion1)
                                        tasaOCuota = Convert.ToDecimal(dr["CRETENCION1"].ToString().Trim()) / 100;
                                    else if (impIVAInterno.NombreExterno == Retencion2)
                                        tasaOCuota = Convert.ToDecimal(dr["CRETENCION2"].ToString().Trim()) / 100;

                                    ProductosImpuestos.AgregarProductoImpuestoValidaTipo(Token.IdLicencia, Token.IdUsuario, IdProducto, "Trasladado", "IVA", "Tasa", tasaOCuota, impIVAInterno.Desglosar, impIVAInterno.AplicarEn, impIVAInterno.Identificador);
                                }
                            }
                        }
                        else
                        {
                            if(impuestoMelriVik1 != null)
                            {
                                if (!string.IsNullOrWhiteSpace(impuestoMelriVik1.NombreInterno))
                                {
                                    tasaOCuota = Convert.ToDecimal(dr["porcentajeimpuestos"].ToString().Trim()) / 100;
                                    // Impuesto1 is added when its rate is positive, or when it
                                    // maps to IVA, so that a zero-rate IVA is still recorded.
                                    if (tasaOCuota > decimal.Zero || impuestoMelriVik1.NombreInterno == "IVA")
                                        ProductosImpuestos.AgregarProductoImpuestoValidaTipo(Token.IdLicencia, Token.IdUsuario, IdProducto, impuestoMelriVik1.Tipo, impuestoMelriVik1.NombreInterno, "Tasa", tasaOCuota, impuestoMelriVik1.Desglosar, impuestoMelriVik1.AplicarEn, "Impuesto1");
                                }
                            }

                            EAsociacionImpuesto impuestoMelriVik2 = lstImpInt.FirstOrDefault(imp => imp.NombreExterno == Impuesto2);
                            if (impuestoMelriVik2 != null)
                            {
                                if (!string.IsNullOrWhiteSpace(impuestoMelriVik2.NombreInterno))
                                {
                                    bool esCuota = dr["CESCUOTAI2"].ToString() == "1";
                                    // A cuota is taken as an amount and a tasa as a percentage.
                                    // For example, 8 as a tasa gives 0.08, while 8 as a cuota
                                    // stays 8.
                                    tasaOCuota = Convert.ToDecimal(dr["porcentajeimpuestosespeciales"].ToString().Trim()) / (esCuota ? 1 : 100);
                                    if (tasaOCuota > decimal.Zero || impuestoMelriVik2.NombreInterno == "IVA")
                                    {
                                        if (esCuota)
                                        {
                                            decimal.TryParse(dr.Table.Columns.Contains("CCANTIDADFISCAL") ? dr["CCANTIDADFISCAL"].ToString() : "0", out decimal cantidadFiscal);
                                            // A cuota is spread over the fiscal quantity. For
                                            // example, a cuota of 3 with fiscal quantity 0.5
                                            // becomes 6. A missing or zero quantity leaves it as
                                            // it is.
                                            if (cantidadFiscal > decimal.Zero)
                                                tasaOCuota /= cantidadFiscal;
                                        }

                                        ProductosImpuestos.AgregarProductoImpuestoValidaTipo(Token.IdLicencia, Token.IdUsuario, IdProducto, impuestoMelriVik2.Tipo, impuestoMelriVik2.NombreInterno, esCuota ? "Cuota" : "Tasa", tasaOCuota, impuestoMelriVik2.Desglosar, impuestoMelriVik2.AplicarEn, "Impuesto2");
                                    }
                                }
                            }

                            EAsociacionImpuesto impuestoMelriVik3 = lstImpInt.FirstOrDefault(imp => imp.NombreExterno == Impuesto3);
                            if (impuestoMelriVik3 != null)
                            {

                                if (!string.IsNullOrWhiteSpace(impuestoMelriVik3.NombreInterno))
                                {
                                    bool esCuota = dr["CESCUOTAI3"].ToString() == "1";
                                    tasaOCuota = Convert.ToDecimal(dr["CIMPUESTO3"].ToString().Trim()) / (esCuota ? 1 : 100);
                                    if (tasaOCuota > decimal.Zero || impuestoMelriVik3.NombreInterno == "IVA")
                                    {
                                        if (esCuota)
                                        {
                                            decimal.TryParse(dr.Table.Columns.Contains("CCANTIDADFISCAL") ? dr["CCANTIDADFISCAL"].ToString() : "0", out decimal cantidadFiscal);
                                            if (cantidadFiscal > decimal.Zero)
                                                tasaOCuota /= cantidadFiscal;
                                        }

                                        ProductosImpuestos.AgregarProductoImpuestoValidaTipo(Token.IdLicencia, Token.IdUsuario, IdProducto, impuestoMelriVik3.Tipo, impuestoMelriVik3.NombreInterno, esCuota ? "Cuota" : "Tasa", tasaOCuota, impuestoMelriVik3.Desglosar, impuestoMelriVik3.AplicarEn, "Impuesto3");
                                    }
                                }
                            }

                            EAsociacionImpuesto retencionMelriVik1 = lstImpInt.FirstOrDefault(imp => imp.NombreExterno == Retencion1);
                            if (retencionMelriVik1 != null)
                            {
                                if (!string.IsNullOrWhiteSpace(retencionMelriVik1.NombreInterno))
                                {
                                    // A retention mapped to the internal name "IEPS" is taken as a
                                    // cuota, not divided by 100. Any other retention is a
                                    // percentage.
                                    bool esISR = retencionMelriVik1.NombreInterno == "IEPS";
                                    tasaOCuota = Convert.ToDecimal(dr["CRETENCION1"].ToString().Trim()) / (esISR ? 1 : 100);
                                    // Retentions are added only when they are positive, and unlike
                                    // the other taxes they have no IVA exception.
                                    if (tasaOCuota > decimal.Zero)
                                        ProductosImpuestos.AgregarProductoImpuestoValidaTipo(Token.IdLicencia, Token.IdUsuario, IdProducto, retencionMelriVik1.Tipo, retencionMelriVik1.NombreInterno, esISR ? "Cuota" : "Tasa", tasaOCuota, retencionMelriVik1.Desglosar, retencionMelriVik1.AplicarEn, "Retencion1");
                                }
                            }

                            EAsociacionImpuesto retencionMelriVik2 = lstImpInt.FirstOrDefault(imp => imp.NombreExterno == Retencion2);
                            if (retencionMelriVik2 != null)
                            {
                                if (!string.IsNullOrWhiteSpace(retencionMelriVik2.NombreInterno))
                                {
                                    bool esISR = retencionMelriVik2.NombreInterno == "IEPS";
                                    tasaOCuota = Convert.ToDecimal(dr["CRETENCION2"].ToString().Trim()) / (esISR ? 1 : 100);
                                    if (tasaOCuota > decimal.Zero)
                                        ProductosImpuestos.AgregarProductoImpuestoValidaTipo(Token.IdLicencia, Token.IdUsuario, IdProducto, retencionMelriVik2.Tipo, retencionMelriVik2.NombreInterno, esISR ? "Cuota" : "Tasa", tasaOCuota, retencionMelriVik2.Desglosar, retencionMelriVik2.AplicarEn, "Retencion2");
                                }
                            }
                        }
                    }
                }
                else
                {
                    // 6.4.3 Producto exento de iva
                    ProductosImpuestos.AgregarProductoImpuestoValidaTipo(Token.IdLicencia, Token.IdUsuario, IdProducto, "Trasladado", "IVA", "Exento", Convert.ToDecimal(0), "No Desglosar", "No Afecta SubTotal", "Impuesto1");
                }
            }

            //Proceso que evalua si los productos seleccionados existen en la base de datos del POS
            public static (DataTable, DataTable) ProcesarEstadoyEnPOS(EToken Token, ESesion Sesion, LicenciaIdeaTransfer LicenciaIdeaTransferEmpresa,
                                                                                DataTable dtProductosAdmin, Dictionary<string, List<DataRow>> dicCaracticasProducto, Dictionary<string, List<DataRow>> dicCapas,
                                                         Dictionary<string, List<DataRow>> dicCaracteristicasProductoPOS, Dictionary<string, List<DataRow>> dicCapasProductoPOS,
                                                         bool todosLosProductosEnCONTPAQiTienenIVA, bool AsumirIVA)
            {
                DataTable dtProductosPOS;

                if (Token == null || Sesion == null)
                    return (null, null);

                if (dtProductosAdmin == null)
                    return (null, null);

                DataTable dtUnidadesComercial = IdeaTransferContPAQi.Query.ObtenerDTDesdeQuery(LicenciaIdeaTransferEmpresa, $"Select CIDUNIDAD, CABREVIATURA, CCLAVEINT from admUnidadesMedidaPeso");
                dtProductosPOS = IxdeRex.Productos.ObtenerProductosCualquierEstatusParaComparar(Token.IdLicencia, Token.IdUsuario, Sesion.IdEmpresa);

                DataColumn colMelriVik = new DataColumn("MelriVik", typeof(string));
                DataColumn colEstado = new DataColumn("Estado", typeof(string));
                DataColumn colEstatusPOS = new DataColumn("EstatusPOS", typeof(string));
                if (!dtProductosAdmin.Columns.Contains("MelriVik"))
                    dtProductosAdmin.Columns.Add(colMelriVik);
                if (!dtProductosAdmin.Columns.Contains("Estado"))
                    dtProductosAdmin.Columns.Add(colEstado);
                if (!dtProductosAdmin.Columns.Contains("EstatusPOS"))
                    dtProductosAdmin.Columns.Add(colEstatusPOS);

                // Rows with a Comercial id of 0 or less are dropped. CopyToDataTable throws when
                // no rows remain.
                dtProductosAdmin = dtProductosAdmin.AsEnumerable().Where(dr => Convert.ToInt32(dr["idproducto"]) > 0).CopyToDataTable();
                bool importarUnidadMedProductosComercialComoUnidadXML = Convert.ToBoolean(LNConfiguracionesEmpresas.ObtenerValorConfiguracion(Token, Sesion, Sesion.IdEmpresa, "ImportarUnidadMedProductosComercialComoUnidadXML"));
                bool desglosarIVAProductos = Convert.ToBoolean(LNConfiguracionesEmpresas.ObtenerValorConfiguracion(Token, Sesion, Sesion.IdEmpresa, "DesglosarIVAProductos"));

                DataTable unidadesSAT = SAT.ObtenerClavesUnidad(Token.IdLicencia, Token.IdUsuario);
                List<EAsociacionImpuesto> lstAsociacionesImpuestos = LNAsociacionesImpuestos.Obtener(Token, Sesion);
                DataTable dtImpuestos = IdeaTransferContPAQi.Query.ObtenerDTDesdeQuery(LicenciaIdeaTransferEmpresa, $"Select CNOMBREIMPUESTO1, CNOMBREIMPUESTO2, CNOMBREIMPUESTO3, CNOMBRERETENCION1, CNOMBRERETENCION2 from admParametros");

                List<DataRow> rowsProductosAdmin = dtProductosAdmin.AsEnumerable().ToList();

                // Each Comercial row gets "MelriVik" (Si/No), "Estado" ("Actualizado", "Importado"
                // or "-") and the POS status. "Importado" means no difference was found.
                rowsProductosAdmin.ForEach(row =>
                {
                    DataRow[] productosPOS = dtProductosPOS.Select("IdProductoCONTPAQi = '" + row["idproducto"].ToString().Trim() + "'");

                    //El producto Existe en la Base de Datos del POS --> Actualizado,Importado
                    if (productosPOS.Length > 0)
                    {
                        decimal precioUnitario, precioUnitario2, precioUnitario3, precioUnitario4, precioUnitario5, precioUnitario6, precioUnitario7, precioUnitario8, precioUnitario9, precioUnitario10;
                        decimal porcGeneralIVA = new decimal(1.16);
                        row["MelriVik"] = "Si";
                        row["EstatusPOS"] = productosPOS[0]["EstatusProducto"].ToString();
                        //calcula los precios del producto si tiene iva y si no es exento
                        if (desglosarIVAProductos && (row["CESEXENTO"]?.ToString() == "0" || todosLosProductosEnCONTPAQiTienenIVA))
                        {
                            if (!AsumirIVA)
                            {
                                EAsociacionImpuesto impIVAInterno = lstAsociacionesImpuestos.FirstOrDefault(imp => imp.NombreInterno == "IVA" && imp.Tipo == "Trasladado");
                                string impuesto1Comercial = dtImpuestos.Rows[0]["CNOMBREIMPUESTO1"].ToString();
                                string impuesto2Comercial = dtImpuestos.Rows[0]["CNOMBREIMPUESTO2"].ToString();
                                string impuesto3Comercial = dtImpuestos.Rows[0]["CNOMBREIMPUESTO3"].ToString();
                                string retencion1Comercial = dtImpuestos.Rows[0]["CNOMBRERETENCION1"].ToString();
                                string retencion2Comercial = dtImpuestos.Rows[0]["CNOMBRERETENCION2"].ToString();

                                if (impIVAInterno != null)
                                {
                                    if (impIVAInterno.NombreExterno == impuesto1Comercial)
                                        porcGeneralIVA = 1 + Convert.ToDecimal(row["porcentajeimpuestos"].ToString().Trim()) / 100;
                                    else if (impIVAInterno.NombreExterno == impuesto2Comercial)
                                        porcGeneralIVA = 1 + Convert.ToDecimal(row["porcentajeimpuestosespeciales"].ToString().Trim()) / 100;
                                    else if (impIVAInterno.NombreExterno == impuesto3Comercial)
                                        porcGeneralIVA = 1 + Convert.ToDecimal(row["CIMPUESTO3"].ToString().Trim()) / 100;
                                    else if (impIVAInterno.NombreExterno == retencion1Comercial)
                                        porcGeneralIVA = 1 + Convert.ToDecimal(row["CRETENCION1"].ToString().Trim()) / 100;
                                    else if (impIVAInterno.NombreExterno == retencion2Comercial)
                                        porcGeneralIVA = 1 + Convert.ToDecimal(row["CRETENCION2"].ToString().Trim()) / 100;
                                }
                            }

                            // Prices are derived the same way as in Importar, so that a product
                            // with no changes compares equal to its stored prices.
                            precioUnitario = Math.Round((Convert.ToDecimal(row["preciounitario"].ToString()) / porcGeneralIVA), 4);
                            precioUnitario2 = Math.Round((Convert.ToDecimal(row["preciounitario2"].ToString()) / porcGeneralIVA), 4);
                            precioUnitario3 = Math.Round((Convert.ToDecimal(row["preciounitario3"].ToString()) / porcGeneralIVA), 4);
                            precioUnitario4 = Math.Round((Convert.ToDecimal(row["preciounitario4"].ToString()) / porcGeneralIVA), 4);
                            precioUnitario5 = Math.Round((Convert.ToDecimal(row["preciounitario5"].ToString()) / porcGeneralIVA), 4);
                            precioUnitario6 = Math.Round((Convert.ToDecimal(row["preciounitario6"].ToString()) / porcGeneralIVA), 4);
                            precioUnitario7 = Math.Round((Convert.ToDecimal(row["preciounitario7"].ToString()) / porcGeneralIVA), 4);
                            precioUnitario8 = Math.Round((Convert.ToDecimal(row["preciounitario8"].ToString()) / porcGeneralIVA), 4);
                            precioUnitario9 = Math.Round((Convert.ToDecimal(row["preciounitario9"].ToString()) / porcGeneralIVA), 4);
                            precioUnitario10 = Math.Round((Convert.ToDecimal(row["preciounitario10"].ToString()) / porcGeneralIVA), 4);
                        }
                        else
                        {
                            precioUnitario = Math.Round(Convert.ToDecimal(row["preciounitario"].ToString()), 4);
                            precioUnitario2 = Math.Round(Convert.ToDecimal(row["preciounitario2"].ToString()), 4);
                            precioUnitario3 = Math.Round(Convert.ToDecimal(row["preciounitario3"].ToString()), 4);
                            precioUnitario4 = Math.Round(Convert.ToDecimal(row["preciounitario4"].ToString()), 4);
                            precioUnitario5 = Math.Round(Convert.ToDecimal(row["preciounitario5"].ToString()), 4);
                            precioUnitario6 = Math.Round(Convert.ToDecimal(row["preciounitario6"].ToString()), 4);
                            precioUnitario7 = Math.Round(Convert.ToDecimal(row["preciounitario7"].ToString()), 4);
                            precioUnitario8 = Math.Round(Convert.ToDecimal(row["preciounitario8"].ToString()), 4);
                            precioUnitario9 = Math.Round(Convert.ToDecimal(row["preciounitario9"].ToString()), 4);
                            precioUnitario10 = Math.Round(Convert.ToDecimal(row["preciounitario10"].ToString()), 4);
                        }

                        // The checks stop at the first difference. The order only decides which
                        // check detects it, because any difference gives "Actualizado".
                        if (row["codigoproducto"].ToString().Trim() != productosPOS[0]["NumeroProducto"].ToString())
                        {
                            row["Estado"] = "Actualizado";
                        }
                        else if (row["categoriaproducto"].ToString() != productosPOS[0]["Categoria"].ToString())
                        {
                            row["Estado"] = "Actualizado";
                        }
                        else if (row["codigoproducto"].ToString().Trim() != productosPOS[0]["NoIdentificacion"].ToString())
                        {
                            row["Estado"] = "Actualizado";
                        }
                        else if (row["descripcion"].ToString() != productosPOS[0]["Producto"].ToString())
                        {
                            row["Estado"] = "Actualizado";
                        }
                        else if (Convert.ToDouble(row["porcentajedescuento"] == DBNull.Value ? "0" : row["porcentajedescuento"].ToString()) != Convert.ToDouble(productosPOS[0]["PorcentajeDescuento"].ToString()))
                        {
                            row["Estado"] = "Actualizado";
                        }
                        else if (Math.Round(Convert.ToDouble(row["preciocosto"] == DBNull.Value ? "0" : row["preciocosto"].ToString()), 4) != Convert.ToDouble(productosPOS[0]["PrecioCosto"].ToString()))
                        {
                            row["Estado"] = "Actualizado";
                        }
                        else if (precioUnitario != Convert.ToDecimal(productosPOS[0]["PrecioUnitario"].ToString()))
                        {
                            row["Estado"] = "Actualizado";
                        }
                        else if (precioUnitario2 != Convert.ToDecimal(productosPOS[0]["Precio2"].ToString()))
                        {
                            row["Estado"] = "Actualizado";
                        }
                        else if (precioUnitario3 != Convert.ToDecimal(productosPOS[0]["Precio3"].ToString()))
                        {
                            row["Estado"] = "Actualizado";
                        }
                        else if (precioUnitario4 != Convert.ToDecimal(productosPOS[0]["Precio4"].ToString()))
                        {
                            row["Estado"] = "Actualizado";
                        }
                        else if (precioUnitario5 != Convert.ToDecimal(productosPOS[0]["Precio5"].ToString()))
                        {
                            row["Estado"] = "Actualizado";
                        }
                        else if (precioUnitario6 != Convert.ToDecimal(productosPOS[0]["Precio6"].ToString()))
                        {
                            row["Estado"] = "Actualizado";
                        }
                        else if (precioUnitario7 != Convert.ToDecimal(productosPOS[0]["Precio7"].ToString()))
                        {
                            row["Estado"] = "Actualizado";
                        }
                        else if (precioUnitario8 != Convert.ToDecimal(productosPOS[0]["Precio8"].ToString()))
                        {
                            row["Estado"] = "Actualizado";
                        }
                        else if (precioUnitario9 != Convert.ToDecimal(productosPOS[0]["Precio9"].ToString()))
                        {
                            row["Estado"] = "Actualizado";
                        }
                        else if (precioUnitario10 != Convert.ToDecimal(productosPOS[0]["Precio10"].ToString()))
                        {
                            row["Estado"] = "Actualizado";
                        }
                        else if (row["CCODALTERN"].ToString() != productosPOS[0]["CodigoProducto"].ToString())
                        {
                            row["Estado"] = "Actualizado";
                        }
                        else if (Convert.ToDouble(row["CMARGENUTILIDAD"] == DBNull.Value ? "0" : row["CMARGENUTILIDAD"].ToString()) != Convert.ToDouble(productosPOS[0]["MargenUtilidad"].ToString()))
                        {
                            row["Estado"] = "Actualizado";
                        }
                        else if (Convert.ToDouble(row["CPORCENTAJEDESCUENTO"] == DBNull.Value ? "0" : row["CPORCENTAJEDESCUENTO"].ToString()) != Convert.ToDouble(productosPOS[0]["PorcDescPromocion"].ToString()))
                        {
                            row["Estado"] = "Actualizado";
                        }
                        else if (Convert.ToInt32(row["CSTATUSPRODUCTO"] == DBNull.Value ? "0" : row["CSTATUSPRODUCTO"].ToString()) != ((Convert.ToInt32(productosPOS[0]["IdEstatusProducto"].ToString()) == 3) ? 0 : 1))
                        {
                            row["Estado"] = "Actualizado";
                        }
                        else if (row["CCLAVESAT"].ToString().Trim() != productosPOS[0]["ClaveProdServSAT"].ToString())
                        {
                            row["Estado"] = "Actualizado";
                        }
                        else if (row["CDESGLOSAIEPS"].ToString().Trim() == "1" != Convert.ToBoolean(productosPOS[0]["DesglosarImpuestos"].ToString()))
                        {
                            row["Estado"] = "Actualizado";
                        }
                        else if (Convert.ToDecimal(row["CCANTIDADFISCAL"] == DBNull.Value ? "0" : row["CCANTIDADFISCAL"].ToString().Trim()) != Convert.ToDecimal(productosPOS[0]["CantidadFiscal"].ToString()))
                        {
                            row["Estado"] = "Actualizado";
                        }
                        else
                        {
                            string claveError = "";
                            string unidadXML = "";
                            string unidadVentaXML = "";
                            string unidadCompraXML = "";
                            bool utilizaUnidad = Convert.ToInt32(row["CIDUNIDADBASE"].ToString()) > 0;
                            int idUnidad = 0;
                            if (Convert.ToInt32(row["CIDUNIDADBASE"]?.ToString()) > 0 && !importarUnidadMedProductosComercialComoUnidadXML)
                                idUnidad = Convert.ToInt32(row["CIDUNIDADBASE"]);
                            else if (Convert.ToInt32(row["CIDUNIXML"]?.ToString()) > 0 | importarUnidadMedProductosComercialComoUnidadXML)
                                idUnidad = Convert.ToInt32(row["CIDUNIXML"]);

                            if (idUnidad != 0)
                            {
                                DataRow unidadBase = dtUnidadesComercial.AsEnumerable().Where(unidad => Convert.ToInt32(unidad["CIDUNIDAD"]) == idUnidad).FirstOrDefault();
                                unidadXML = unidadBase != null ? unidadBase["CABREVIATURA"].ToString() : "";
                                claveError = unidadBase != null ? unidadBase["CCLAVEINT"].ToString() : "";
                            }

                            if (utilizaUnidad != Convert.ToBoolean(productosPOS[0]["UsaUnidades"]))
                            {
                                row["Estado"] = "Actualizado";
                            }
                            else if (unidadXML.ToLowerInvariant() != (productosPOS[0]["Unidad"].ToString() != "(Ninguno)" ? productosPOS[0]["Unidad"].ToString().Trim().ToLowerInvariant() : ""))
                            {
                                row["Estado"] = "Actualizado";
                            }
                            else if (claveError.ToLowerInvariant() != productosPOS[0]["ClaveUnidadSAT"].ToString().Trim().ToLowerInvariant())
                            {
                                row["Estado"] = "Actualizado";
                            }
                            else
                            {
                                if (Convert.ToInt32(row["CIDUNIDADVENTA"]) > 0)
                                {
                                    DataRow unidadVenta = dtUnidadesComercial.AsEnumerable().Where(unidad => Convert.ToInt32(unidad["CIDUNIDAD"]) == Convert.ToInt32(row["CIDUNIDADVENTA"])).FirstOrDefault();
                                    // An unset or unknown sale or purchase unit falls back to the
                                    // base unit abbreviation when the product uses units, matching
                                    // what Importar stores.
                                    unidadVentaXML = unidadVenta == null ? (utilizaUnidad ? unidadXML : "") : unidadVenta["CABREVIATURA"].ToString();
                                }
                                else
                                    unidadVentaXML = utilizaUnidad ? unidadXML : "";

                                if (unidadVentaXML.ToLowerInvariant() != productosPOS[0]["ClaveUnidadVenta"].ToString().Trim().ToLowerInvariant())
                                {
                                    row["Estado"] = "Actualizado";
                                }
                                else
                                {
                                    if (Convert.ToInt32(row["CIDUNIDADCOMPRA"]) > 0)
                                    {
                                        DataRow unidadCompra = dtUnidadesComercial.AsEnumerable().Where(unidad => Convert.ToInt32(unidad["CIDUNIDAD"]) == Convert.ToInt32(row["CIDUNIDADCOMPRA"])).FirstOrDefault();
                                        unidadCompraXML = unidadCompra == null ? (utilizaUnidad ? unidadXML : "") : unidadCompra["CABREVIATURA"].ToString();
                                    }
                                    else
                                        unidadCompraXML = utilizaUnidad ? unidadXML : "";

                                    if (unidadCompraXML.ToLowerInvariant() != productosPOS[0]["ClaveUnidadCompra"].ToString().Trim().ToLowerInvariant())
                                    {
                                        row["Estado"] = "Actualizado";
                                    }
                                    else if (row["ccontrolexistencia"].ToString() != productosPOS[0]["ControlExistencia"].ToString())
                                    {
                                        row["Estado"] = "Actualizado";
                                    }
                                    else
                                    {
                                        if (dicCaracticasProducto.ContainsKey(row["idproducto"].ToString()))
                                        {
                                            List<DataRow> listaCaracteristicas = dicCaracticasProducto[row["idproducto"].ToString()];
                                            // A Comercial product with characteristics differs
                                            // when the POS product has none recorded, or when it
                                            // has fewer than Comercial. The return ends the work
                                            // for this row only.
                                            if (!dicCaracteristicasProductoPOS.TryGetValue(productosPOS[0]["IdProducto"].ToString(), out List<DataRow> lstCaracteristicasPos))
                                            {
                                                //no existe el producto en diccionario de caracteristicas pos
                                                //Falta o sobra, no son iguales
                                                row["diferenciacaracteristicas"] = "1";
                                                row["Estado"] = "Actualizado";
                                                return;
                                            }
                                            else if ((listaCaracteristicas?.Count ?? 0) > (lstCaracteristicasPos?.Count ?? 0))
                                            {
                                                //admin tiene mas carcateristicas que POS
                                                //Falta o sobra, no son iguales
                                                row["diferenciacaracteristicas"] = "1";
                                                row["Estado"] = "Actualizado";
                                                return;
                                            }
                                            else
                                            {
                                                //verificar que cada una exista
                                                bool bFaltanCarcteristicas = false;
                                                if (listaCaracteristicas != null && lstCaracteristicasPos != null)
                                                {
                                                    foreach (DataRow rowCaract in listaCaracteristicas)
                                                    {
                                                        //buscar en lista de caracteristicasProducto si se encuentra cada una de las caracteristicas para verificar si son diferentes.
                                                        DataRow rowCaract2 = lstCaracteristicasPos.AsEnumerable()
                                                            .Where(r => (r["IdCaracteristicaCONTPAQ1"] == DBNull.Value ? "0" : r["IdCaracteristicaCONTPAQ1"].ToString()) == rowCaract["CIDVALORCARACTERISTICA1"].ToString()
                                                            && (r["IdCaracteristicaCONTPAQ2"] == DBNull.Value ? "0" : r["IdCaracteristicaCONTPAQ2"].ToString()) == rowCaract["CIDVALORCARACTERISTICA2"].ToString()
                                                            && (r["IdCaracteristicaCONTPAQ3"] == DBNull.Value ? "0" : r["IdCaracteristicaCONTPAQ3"].ToString()) == rowCaract["CIDVALORCARACTERISTICA3"].ToString()).FirstOrDefault();
                                                        if (rowCaract2 == null)
                                                        {
                                                            bFaltanCarcteristicas = true;
                                                            break;
                                                        }
                                                    }

                                                    if (bFaltanCarcteristicas)
                                                    {
                                                        row["diferenciacaracteristicas"] = "1";
                                                        row["Estado"] = "Actualizado";
                                                        return;
                                                    }
                                                }
                                            }
                                        }

                                        if (dicCapas.ContainsKey(row["idproducto"].ToString()))
                                        {
                                            List<DataRow> listaCapas = dicCapas[row["idproducto"].ToString()];
                                            if (!dicCapasProductoPOS.TryGetValue(productosPOS[0]["IdProducto"].ToString(), out List<DataRow> lstCapasPos))
                                            {
                                                //no existe el producto en diccionario de capas pos
                                                //Falta o sobra, no son iguales
                                                row["diferenciacapas"] = "1";
                                                row["Estado"] = "Actualizado";
                                                return;
                                            }
                                            else if ((listaCapas?.Count ?? 0) > (lstCapasPos?.Count ?? 0))
                                            {
                                                //admin tiene mas capas que POS
                                                //Falta o sobra, no son iguales
                                                row["diferenciacapas"] = "1";
                                                row["Estado"] = "Actualizado";
                                                return;
                                            }
                                            else
                                            {
                                                //verificar que cada una exista
                                                bool bFaltanCarcteristicas = false;
                                                if (listaCapas != null && lstCapasPos != null)
                                                {
                                                    foreach (DataRow rowCapa in listaCapas)
                                                    {
                                                        //buscar en lista de capas del producto si se encuentra cada una de las capas para verificar si son diferentes.
                                                        DataRow rowCapa2 = lstCapasPos.AsEnumerable().Where(r => r["IdCapaCONTPAQ"] != DBNull.Value && r["IdCapaCONTPAQ"].ToString() == (Convert.ToInt32(rowCapa["CIDSERIE"]) != 0 ? rowCapa["CIDSERIE"] : rowCapa["CIDCAPA"]).ToString()).FirstOrDefault();

                                                        if (rowCapa2 == null)
                                                        {
                                                            bFaltanCarcteristicas = true;
                                                            break;
                                                        }
                                                    }

                                                    if (bFaltanCarcteristicas)
                                                    {
                                                        row["diferenciacapas"] = "1";
                                                        row["Estado"] = "Actualizado";
                                                        return;
                                                    }
                                                }
                                            }
                                        }

                                        // The category type is compared last, using the same
                                        // mapping of type 3 to 2 that Importar applies.
                                        if (((Convert.ToInt32(row["CTIPOPRODUCTO"]) == 3) ? 2 : 1) != Convert.ToInt32(productosPOS[0]["IdTipoCategoriaProducto"].ToString()))
                                        {
                                            row["Estado"] = "Actualizado";
                                        }
                                        else
                                            row["Estado"] = "Importado";
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        row["MelriVik"] = "No";
                        row["Estado"] = "-";
                    }
                });

                if (dtProductosAdmin.Rows.Count > 0)
                    dtProductosAdmin = dtProductosAdmin.AsEnumerable().OrderBy(dr => dr["idproducto"]).CopyToDataTable();

                //Obtiene los productos que no estan en la lista donde aparece si o no
                HashSet<int> productosAdmin = new HashSet<int>(dtProductosAdmin.AsEnumerable().Select(p => (int)p["idproducto"]));
                EnumerableRowCollection<DataRow> faltantesEnAdmin = dtProductosPOS.AsEnumerable().Where(p => !productosAdmin.Contains((int)p["IdProductoCONTPAQi"]) && (int)p["IdEstatusProducto"] == (int)EstatusProducto.Activo && (int)p["IdProductoCONTPAQi"] > 0);
                DataTable productosFaltantes = new DataTable();
                if (faltantesEnAdmin.Any())
                    productosFaltantes = faltantesEnAdmin.CopyToDataTable();

                return (dtProductosAdmin, productosFaltantes);
            }
        }
    }
}
