using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Timers;
using IxdeRex;
using IxdeRex.Entidades;
using System.Data;

namespace IxdeRex.LogicaNegocios.Sincronizaciones.Excel
{
    /// <summary>
    /// Imports products from a spreadsheet table into the session's company. It adds products that
    /// are not found and updates those whose data differ. Rows that would change the control or
    /// units of a product with movements are refused. When asked, it adjusts warehouse stock,
    /// reporting progress after each row and a summary at the end.
    /// </summary>
    class Productos : IProducto
    {
        public CancellationTokenSource TokenCancelacion { get; set; }

        public Productos()
        {
            this.TokenCancelacion = new CancellationTokenSource();
        }

        public void Importar(EToken Token, ESesion Sesion, DataTable dtProductos, Progreso ReportarProgreso, bool AsumirIVA, bool afectarExistencias = false, string MotivoAjuste = "", string ReferenciaAjuste = "")
        {
            try
            {
                // A null progress object cannot be reported to, so missing arguments fail before
                // anything is logged or changed.
                if (Token == null || Sesion == null || ReportarProgreso == null)
                    throw new ArgumentNullException(Token == null ? "token" : "Sesión");

                if (dtProductos != null)
                {
                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "ImportarDatos", "Se inició la importación de productos en la empresa: " + Sesion.IdEmpresa);
                    if (dtProductos != null)
                    {
                        ReportarProgreso.Add(new PasoProgreso("Importando " + dtProductos.Rows.Count + " Productos.", EEstatusProgreso.Inicio, ""));
                        ReportarProgreso.TotalRegistros = dtProductos.Rows.Count;
                        Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, this.TokenCancelacion);
                        Dictionary<string, int> dtCategoria = new Dictionary<string, int>();
                        String IVAGeneral = string.Empty;
                        DataTable dtCategorias = Categorias.ObtenerCategorias(Token.IdLicencia, Token.IdUsuario);
                        foreach (DataRow dr in dtCategorias.Rows)
                        {
                            // Keys are upper-cased, so category names match without regard to
                            // case. When names repeat, the first id read is kept.
                            if (!dtCategoria.ContainsKey(dr["Categoria"].ToString().ToUpperInvariant()))
                                dtCategoria.Add(dr["Categoria"].ToString().ToUpperInvariant(), Convert.ToInt32(dr["IdCategoria"].ToString()));
                        }

                        List<EUnidadMedida> lstUnidadesMedida = LNUnidadesMedida.Obtener(Token, Sesion, Sesion.IdEmpresa);
                        List<EConversionUnidadMedida> lstConversionesUnidadesMedida = LNConversionesUnidadesMedida.ObtenerPorIdEmpresa(Token, Sesion, Sesion.IdEmpresa);
                        DataTable dtAlmacenes = IxdeRex.Almacenes.ObtenerAlmacenesPorEmpresa(Token.IdLicencia, Token.IdUsuario, Sesion.IdEmpresa);

                        List<EProdServSAT> lstclaveProdServSAT = LNUsoCfdi.ObtenerClaveProdServ(Token, Sesion);
                        List<EClaveUnidad> lstClaveUnidad = LNUsoCfdi.ObtenerClaveUnidad(Token, Sesion);

                        EAjuste ajuste = new EAjuste();
                        // countSinCambios and countActualizados are both counted as successes in
                        // RegistrosExito.
                        int countActualizados = 0, countAgregados = 0, countSinCambios = 0;
                        // Rows are sorted by warehouse so that rows for the same warehouse come
                        // together, since an adjustment header is reused only while the warehouse
                        // stays the same. CopyToDataTable throws on a table with no rows, and the
                        // outer catch then reports the import as failed.
                        dtProductos = dtProductos.AsEnumerable().OrderBy(r => r["Almacen"].ToString()).CopyToDataTable();
                        foreach (DataRow prod in dtProductos.Rows)
                        {
                            try
                            {
                                //Verificar si existe el producto en la base de datos
                                bool booExisteProducto = false;
                                // A product counts as existing if the sheet's product number
                                // matches, or failing that its product code. Both arguments of
                                // each call get the same value.
                                booExisteProducto = IxdeRex.Productos.ExisteProducto(Token.IdLicencia, Token.IdUsuario, Sesion.IdEmpresa, prod["Número_Producto"].ToString().Trim(), prod["Número_Producto"].ToString().Trim());
                                if (!booExisteProducto)
                                    booExisteProducto = IxdeRex.Productos.ExisteProducto(Token.IdLicencia, Token.IdUsuario, Sesion.IdEmpresa, prod["Código_Producto"].ToString().Trim(), prod["Código_Producto"].ToString().Trim());
                                //Insertar en la base de datos
                                int id = 0;

                                decimal cantidadFiscal = 0;
                                // A blank or unparsable fiscal quantity or discount becomes 0
                                // instead of failing the row.
                                decimal.TryParse(prod["Cantidad_Fiscal"].ToString(), out cantidadFiscal);

                                decimal decPorcDescuento = 0;
                                decimal.TryParse(prod["Porc_Descuento"].ToString(), out decPorcDescuento);

                                string stCategoria = prod["Categoría"].ToString().ToUpperInvariant().Trim();
                                // A category missing from the map is created, then the whole map
                                // is reloaded so that the new category's id is available for this
                                // row and for later rows.
                                if (!dtCategoria.ContainsKey(stCategoria))
                                {
                                    Categorias.AgregarCategorias(Token.IdLicencia, Token.IdUsuario, prod["Categoría"].ToString().Trim(), prod["Categoría"].ToString().Trim(), 1, "", "");
                                    dtCategoria.Clear();
                                    dtCategorias = Categorias.ObtenerCategorias(Token.IdLicencia, Token.IdUsuario);
                                    foreach (DataRow dr in dtCategorias.Rows)
                                    {
                                        if (!dtCategoria.ContainsKey(dr["Categoria"].ToString().ToUpperInvariant()))
                                            dtCategoria.Add(dr["Categoria"].ToString().ToUpperInvariant(), Convert.ToInt32(dr["IdCategoria"].ToString()));
                                    }
                                }

                                // Only the exact text "SI" turns unit use on. "si" or "Sí" count
                                // as off. The same rule applies to Desglosar_Impuestos.
                                bool booUsaUnidades = prod["Uso_Unidades"].ToString() == "SI";

                                bool okParse = true;
                                // A SAT key that is not in the catalogue leaves both the key and
                                // its description empty rather than failing the row.
                                var claveSatProdServ = lstclaveProdServSAT.AsEnumerable().Where(p => p.c_ProdServSAT.Trim() == prod["Clave_Producto_Servicio_SAT"].ToString().Trim()).FirstOrDefault();
                                var claveSatUnidad = lstClaveUnidad.AsEnumerable().Where(u => u.c_ClaveUnidad.Trim() == prod["Clave_Unidad_SAT"].ToString().Trim()).FirstOrDefault();
                                
                                string claveProdServSAT = claveSatProdServ?.c_ProdServSAT ?? "",
                                    descProdServSAT = claveSatProdServ?.descripcion ?? "",
                                    claveUnidadSAT = claveSatUnidad?.c_ClaveUnidad ?? "",
                                    nombreClaveUnidadSAT = claveSatUnidad?.nombre ?? "";

                                //Verifica si el Control de Existencias está entre los valores correctos.
                                EControlExistencia controlExistencia = (EControlExistencia)Convert.ToInt32(prod["Control_Existencias"]);
                                // A value that carries none of the known flags is treated as
                                // inactive stock control. A non-numeric cell throws and the row is
                                // counted as an error.
                                if (!controlExistencia.HasFlag(EControlExistencia.Unidades) &&
                                    !controlExistencia.HasFlag(EControlExistencia.Lotes) &&
                                    !controlExistencia.HasFlag(EControlExistencia.Series) &&
                                    !controlExistencia.HasFlag(EControlExistencia.Series) &&
                                    !controlExistencia.HasFlag(EControlExistencia.KIT))
                                {
                                    controlExistencia = EControlExistencia.Unidades;
                                }

                                if (okParse)
                                {
                                    if (booExisteProducto) //si existe, se actualiza
                                    {
                                        // The existing product is fetched by Número_Producto only.
                                        // A row found earlier only through Código_Producto gets no
                                        // rows here and is reported as a duplicate product code.
                                        DataTable dtProducto = LNProductos.ObtenerProductoPorNumeroProducto(Token, Sesion, prod["Número_Producto"].ToString().Trim(), Sesion.IdEmpresa);
                                        if (dtProducto.Rows.Count > 0)
                                        {
                                            id = Convert.ToInt32(dtProducto.Rows[0]["IdProducto"].ToString());
                                            //Verifica si el producto a actualizar se puede modificar el control de existencias porque no tenga dependencias (movimientos asociados).
                                            bool modificaControlExistencias = LNProductos.TieneDependencia(Token, Sesion, id, Sesion.IdEmpresa, true).Exito;
                                            String stMensajeError = "";
                                            // For a product with movements, the stock control,
                                            // unit use and unit must stay as stored. Every
                                            // differing field is collected into one message,
                                            // joined with "</br>", and the row counts as one
                                            // error.
                                            if (modificaControlExistencias)
                                            {
                                                if (Convert.ToInt32(prod["Control_Existencias"]) != Convert.ToInt32(dtProducto.Rows[0]["ControlExistencia"]))
                                                {
                                                    okParse = false;
                                                    stMensajeError = "No es posible modificar el control de existencias del producto: " + prod["Número_Producto"].ToString().Trim() + ", porque ya tiene movimientos.";
                                                    ReportarProgreso.BitacoraError += "Error| No es posible modificar el control de existencias del producto: " + prod["Número_Producto"].ToString().Trim() + ", porque ya tiene movimientos. ||";
                                                }
                                                if (booUsaUnidades != Convert.ToBoolean(dtProducto.Rows[0]["UsaUnidades"]))
                                                {
                                                    okParse = false;
                                                    stMensajeError += !string.IsNullOrWhiteSpace(stMensajeError) ? "</br>" : "";
                                                    stMensajeError += "No es posible modificar el uso de unidades del producto: " + prod["Número_Producto"].ToString().Trim() + ", porque ya tiene movimientos.";
                                                }
                                                if (prod["Clave_Unidad"].ToString().Trim() != dtProducto.Rows[0]["Unidad"].ToString().Trim())
                                                {
                                                    okParse = false;
                                                    stMensajeError += !string.IsNullOrWhiteSpace(stMensajeError) ? "</br>" : "";
                                                    stMensajeError += "No es posible modificar la unidad del producto: " + prod["Número_Producto"].ToString().Trim() + ", porque ya tiene movimientos.";
                                                }
                                                if (!okParse)
                                                {
                                                    okParse = false;
                                                    ReportarProgreso.RegistrosError += 1;
                                                    ReportarProgreso.BitacoraError += "Error| " + stMensajeError + " ||";
                                                }
                                            }

                                            if (okParse)
                                            {
                                                //Si la fila del excel del producto es diferente a los datos del producto original, se va a modificar
                                                if (decimal.Round(Convert.ToDecimal(prod["Precio_Unitario"]), 4) != Convert.ToDecimal(dtProducto.Rows[0]["PrecioUnitario"]) ||
                                                        (decimal.Round(Convert.ToDecimal(prod["Costo"]), 4) != Convert.ToDecimal(dtProducto.Rows[0]["PrecioCosto"].ToString())) ||
                                                    (decimal.Round(decPorcDescuento, 4) != (Convert.ToDecimal(dtProducto.Rows[0]["PorcentajeDescuento"]))) ||
                                                    (dtCategoria[prod["Categoría"].ToString().ToUpperInvariant().Trim()]).ToString() != dtProducto.Rows[0]["IdCategoria"].ToString().ToUpperInvariant().Trim() ||
                                                    prod["Clave_Unidad"].ToString().Trim() != dtProducto.Rows[0]["Unidad"].ToString() ||
                                                    prod["No_Identificación"].ToString().Trim() != dtProducto.Rows[0]["NoIdentificacion"].ToString() ||
                                                    prod["Producto"].ToString().Trim() != dtProducto.Rows[0]["Producto"].ToString() ||
                                                    prod["Descripción"].ToString().Trim() != dtProducto.Rows[0]["Descripcion"].ToString() ||
                                                    prod["Código_Producto"].ToString().Trim() != dtProducto.Rows[0]["CodigoProducto"].ToString() ||
                                                    claveProdServSAT != dtProducto.Rows[0]["ClaveProdServSAT"].ToString() ||
                                                    descProdServSAT != dtProducto.Rows[0]["DescripcionClaveProdServSAT"].ToString() ||
                                                    claveUnidadSAT != dtProducto.Rows[0]["ClaveUnidadSAT"].ToString() ||
                                                    nombreClaveUnidadSAT != dtProducto.Rows[0]["NombreClaveUnidadSAT"].ToString() ||
                                                    (string.IsNullOrWhiteSpace(prod["Precio_2"].ToString()) ? 0 : decimal.Round(Convert.ToDecimal(prod["Precio_2"]), 4)) != Convert.ToDecimal(dtProducto.Rows[0]["Precio2"]) ||
                                                    (string.IsNullOrWhiteSpace(prod["Precio_3"].ToString()) ? 0 : decimal.Round(Convert.ToDecimal(prod["Precio_3"]), 4)) != Convert.ToDecimal(dtProducto.Rows[0]["Precio3"]) ||
                                                    (string.IsNullOrWhiteSpace(prod["Precio_4"].ToString()) ? 0 : decimal.Round(Convert.ToDecimal(prod["Precio_4"]), 4)) != Convert.ToDecimal(dtProducto.Rows[0]["Precio4"]) ||
                                                    (string.IsNullOrWhiteSpace(prod["Precio_5"].ToString()) ? 0 : decimal.Round(Convert.ToDecimal(prod["Precio_5"]), 4)) != Convert.ToDecimal(dtProducto.Rows[0]["Precio5"]) ||
                                                    (string.IsNullOrWhiteSpace(prod["Precio_6"].ToString()) ? 0 : decimal.Round(Convert.ToDecimal(prod["Precio_6"]), 4)) != Convert.ToDecimal(dtProducto.Rows[0]["Precio6"]) ||
                                                    (string.IsNullOrWhiteSpace(prod["Precio_7"].ToString()) ? 0 : decimal.Round(Convert.ToDecimal(prod["Precio_7"]), 4)) != Convert.ToDecimal(dtProducto.Rows[0]["Precio7"]) ||
                                                    (string.IsNullOrWhiteSpace(prod["Precio_8"].ToString()) ? 0 : decimal.Round(Convert.ToDecimal(prod["Precio_8"]), 4)) != Convert.ToDecimal(dtProducto.Rows[0]["Precio8"]) ||
                                                    (string.IsNullOrWhiteSpace(prod["Precio_9"].ToString()) ? 0 : decimal.Round(Convert.ToDecimal(prod["Precio_9"]), 4)) != Convert.ToDecimal(dtProducto.Rows[0]["Precio9"]) ||
                                                    (string.IsNullOrWhiteSpace(prod["Precio_10"].ToString()) ? 0 : decimal.Round(Convert.ToDecimal(prod["Precio_10"]), 4)) != Convert.ToDecimal(dtProducto.Rows[0]["Precio10"]) ||
                                                    (prod["Desglosar_Impuestos"].ToString().Trim() == "SI") != Convert.ToBoolean(dtProducto.Rows[0]["DesglosarImpuestos"]) ||
                                                    decimal.Round(cantidadFiscal, 4) != Convert.ToDecimal(dtProducto.Rows[0]["CantidadFiscal"]) ||
                                                    booUsaUnidades != Convert.ToBoolean(dtProducto.Rows[0]["UsaUnidades"]) ||
                                                    prod["Clave_UnidadVenta"].ToString().Trim() != dtProducto.Rows[0]["ClaveUnidadVenta"].ToString() ||
                                                    prod["Clave_UnidadCompra"].ToString().Trim() != dtProducto.Rows[0]["ClaveUnidadCompra"].ToString() ||
                                                    controlExistencia != (EControlExistencia)Convert.ToInt32(dtProducto.Rows[0]["ControlExistencia"]))
                                                {
                                                    // The values written here are the unrounded sheet
                                                    // values, not the rounded ones used in the
                                                    // comparison above.
                                                    bool ok = IxdeRex.Productos.ModificarProductoExtendidoConPrecios(
                                                        Token.IdLicencia,
                                                        Token.IdUsuario,
                                                        id,
                                                        dtCategoria[prod["Categoría"].ToString().ToUpperInvariant().Trim()],
                                                        prod["Producto"].ToString().Trim(),
                                                        prod["Descripción"].ToString().Trim(),
                                                        Convert.ToDecimal(prod["Precio_Unitario"].ToString()),
                                                        Convert.ToDecimal(prod["Costo"].ToString()),
                                                        decPorcDescuento,
                                                        prod["Clave_Unidad"].ToString().Trim(),
                                                        prod["No_Identificación"].ToString().Trim(),
                                                        string.IsNullOrWhiteSpace(prod["Precio_2"].ToString()) ? 0 : Convert.ToDecimal(prod["Precio_2"].ToString()),
                                                        string.IsNullOrWhiteSpace(prod["Precio_3"].ToString()) ? 0 : Convert.ToDecimal(prod["Precio_3"].ToString()),
                                                        string.IsNullOrWhiteSpace(prod["Precio_4"].ToString()) ? 0 : Convert.ToDecimal(prod["Precio_4"].ToString()),
                                                        string.IsNullOrWhiteSpace(prod["Precio_5"].ToString()) ? 0 : Convert.ToDecimal(prod["Precio_5"].ToString()),
                                                        string.IsNullOrWhiteSpace(prod["Precio_6"].ToString()) ? 0 : Convert.ToDecimal(prod["Precio_6"].ToString()),
                                                        string.IsNullOrWhiteSpace(prod["Precio_7"].ToString()) ? 0 : Convert.ToDecimal(prod["Precio_7"].ToString()),
                                                        string.IsNullOrWhiteSpace(prod["Precio_8"].ToString()) ? 0 : Convert.ToDecimal(prod["Precio_8"].ToString()),
                                                        string.IsNullOrWhiteSpace(prod["Precio_9"].ToString()) ? 0 : Convert.ToDecimal(prod["Precio_9"].ToString()),
                                                        string.IsNullOrWhiteSpace(prod["Precio_10"].ToString()) ? 0 : Convert.ToDecimal(prod["Precio_10"].ToString()),
                                                        0,
                                                        false,
                                                        prod["Código_Producto"].ToString().Trim(),
                                                        claveProdServSAT,
                                                        descProdServSAT,
                                                        claveUnidadSAT,
                                                        nombreClaveUnidadSAT,
                                                        decimal.Zero,
                                                        decimal.Zero,
                                                        0,
                                                        prod["Número_Producto"].ToString().Trim(),
                                                        Sesion.IdEmpresa,
                                                        prod["Desglosar_Impuestos"].ToString().Trim() == "SI",
                                                        cantidadFiscal,
                                                        booUsaUnidades,
                                                        prod["Clave_UnidadVenta"].ToString().Trim(),
                                                        prod["Clave_UnidadCompra"].ToString().Trim(),
                                                        prod["Objeto_Imp"].ToString().Trim());

                                                    if (ok)
                                                    {
                                                        // The stock control is written in a separate call
                                                        // after a successful update or insert. If that call
                                                        // fails it throws, and the row is counted as an
                                                        // error even though the product data were already
                                                        // saved.
                                                        IxdeRex.Productos.ModificarControlExistenciaProducto(
                                                            Token.IdLicencia,
                                                            Token.IdUsuario,
                                                            id,
                                                            (int)
                                                                 controlExistencia);
                                                        countActualizados++;   //contador de productos que fueron modificados.
                                                        ReportarProgreso.RegistrosExito += 1;
                                                        // RegistrosProcesados is increased only after the
                                                        // row finishes, so this step shows the count before
                                                        // the current row.
                                                        ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " Productos.", EEstatusProgreso.Progreso, ""));
                                                        Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, this.TokenCancelacion);
                                                    }
                                                    else
                                                    {
                                                        ReportarProgreso.RegistrosError += 1;
                                                        ReportarProgreso.BitacoraError += "Error| Error al actualizar el producto: " + prod["Número_Producto"].ToString().Trim() + " : Revisar la Bitácora de Errores ||";
                                                        LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, "Fallo al actualizar el Producto " + prod["Descripción"].ToString(), "Revise un registro anterior para los detalles.", "Sincronizaciones.Productos.ImportarDesdeExcel.cs");
                                                    }
                                                }
                                                else
                                                {
                                                    countSinCambios++;   //contador de productos que no fueron modificados porque no tenían caqmbios en sus datos.
                                                    ReportarProgreso.RegistrosExito += 1;
                                                    ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " Productos.", EEstatusProgreso.Progreso, ""));
                                                    Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, this.TokenCancelacion);
                                                }
                                                // Only products that reach the comparison dispose
                                                // their fetched table here.
                                                dtProducto.Dispose();
                                            }
                                            else
                                                id = 0;
                                        }
                                        else
                                        {
                                            ReportarProgreso.RegistrosError += 1;
                                            ReportarProgreso.BitacoraError += "Error| Error al importar el producto: " + prod["Número_Producto"].ToString().Trim() + ", El Código de Producto: " + prod["Código_Producto"].ToString().Trim() + " ya existe||";
                                        }
                                    }
                                    else //Agregar el Producto
                                    {
                                        id = IxdeRex.Productos.AgregarProductoExtendidoConPreciosRetId(
                                            Token.IdLicencia,
                                            Token.IdUsuario,
                                            dtCategoria[prod["Categoría"].ToString().ToUpperInvariant().Trim()],
                                            prod["Número_Producto"].ToString().Trim(),
                                            prod["Producto"].ToString().Trim(),
                                            prod["Descripción"].ToString().Trim(),
                                            Convert.ToDecimal(prod["Precio_Unitario"].ToString()),
                                            Convert.ToDecimal(prod["Costo"].ToString()),
                                            decPorcDescuento,
                                            prod["Clave_Unidad"].ToString().Trim(),
                                            prod["No_Identificación"].ToString().Trim(),
                                            string.IsNullOrWhiteSpace(prod["Precio_2"].ToString()) ? 0 : Convert.ToDecimal(prod["Precio_2"].ToString()),
                                            string.IsNullOrWhiteSpace(prod["Precio_3"].ToString()) ? 0 : Convert.ToDecimal(prod["Precio_3"].ToString()),
                                            string.IsNullOrWhiteSpace(prod["Precio_4"].ToString()) ? 0 : Convert.ToDecimal(prod["Precio_4"].ToString()),
                                            string.IsNullOrWhiteSpace(prod["Precio_5"].ToString()) ? 0 : Convert.ToDecimal(prod["Precio_5"].ToString()),
                                            string.IsNullOrWhiteSpace(prod["Precio_6"].ToString()) ? 0 : Convert.ToDecimal(prod["Precio_6"].ToString()),
                                            string.IsNullOrWhiteSpace(prod["Precio_7"].ToString()) ? 0 : Convert.ToDecimal(prod["Precio_7"].ToString()),
                                            string.IsNullOrWhiteSpace(prod["Precio_8"].ToString()) ? 0 : Convert.ToDecimal(prod["Precio_8"].ToString()),
                                            string.IsNullOrWhiteSpace(prod["Precio_9"].ToString()) ? 0 : Convert.ToDecimal(prod["Precio_9"].ToString()),
                                            string.IsNullOrWhiteSpace(prod["Precio_10"].ToString()) ? 0 : Convert.ToDecimal(prod["Precio_10"].ToString()),
                                            0,
                                            false,
                                            prod["Código_Producto"].ToString().Trim(),
                                            claveProdServSAT,
                                            descProdServSAT,
                                            claveUnidadSAT,
                                            nombreClaveUnidadSAT,
                                            decimal.Zero,
                                            decimal.Zero,
                                            0,
                                            Sesion.IdEmpresa,
                                            prod["Desglosar_Impuestos"].ToString().Trim() == "SI",
                                            cantidadFiscal,
                                            booUsaUnidades,
                                            prod["Clave_UnidadVenta"].ToString().Trim(),
                                            prod["Clave_UnidadCompra"].ToString().Trim(),
                                            prod["Objeto_Imp"].ToString().Trim());

                                        if (id > 0)
                                        {
                                            IxdeRex.Productos.ModificarControlExistenciaProducto(
                                                Token.IdLicencia,
                                                Token.IdUsuario,
                                                id,
                                                (int)
                                                     controlExistencia);
                                            countAgregados++;
                                            ReportarProgreso.RegistrosExito += 1;
                                            ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " Productos.", EEstatusProgreso.Progreso, ""));
                                            Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, this.TokenCancelacion);
                                        }
                                        else
                                        {
                                            ReportarProgreso.RegistrosError += 1;
                                            ReportarProgreso.BitacoraError += "Error| Error al agregar el producto: " + prod["Número_Producto"].ToString().Trim() + " : Revisar la Bitácora de Errores ||";
                                            LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, "Fallo al agregar el Producto " + prod["descripción"].ToString(), "Revise un registro anterior para los detalles.", "Sincronizaciones.Productos.ImportarDesdeExcel.cs");
                                        }
                                    }
                                    // Stock is adjusted only when a product id was obtained and
                                    // the control is not lot, serial number, serial or kit.
                                    if (id != 0 && afectarExistencias &&
                                    !controlExistencia.HasFlag(EControlExistencia.Lotes) &&
                                    !controlExistencia.HasFlag(EControlExistencia.Series) &&
                                    !controlExistencia.HasFlag(EControlExistencia.Series) &&
                                    !controlExistencia.HasFlag(EControlExistencia.KIT))
                                    {
                                        // A blank warehouse cell skips the stock adjustment for
                                        // the row. A warehouse name matched case-insensitively
                                        // against the company's warehouses is required before
                                        // adjusting.
                                        if (!string.IsNullOrWhiteSpace(prod["Almacen"].ToString().Trim()))
                                        {
                                            DataTable dtCategoriaProducto = Categorias.ObtenerCategoria(Token.IdLicencia, Token.IdUsuario, dtCategoria[prod["Categoría"].ToString().ToUpperInvariant().Trim()]);
                                            if (dtCategoriaProducto.Rows.Count > 0)
                                            {
                                                // Stock is adjusted only for products whose category
                                                // has type 1.
                                                if (Convert.ToInt32(dtCategoriaProducto.Rows[0]["IdTipoCategoriaProducto"]) == 1)
                                                {
                                                    DataRow dtAlmacen = dtAlmacenes.AsEnumerable().Where(a => a["Almacen"].ToString().Trim().ToUpperInvariant() == prod["Almacen"].ToString().Trim().ToUpperInvariant()).FirstOrDefault();
                                                    if (dtAlmacen != null)
                                                    {

                                                        // The difference is current stock minus the sheet's
                                                        // Cantidad. With 10 in stock and 4 in the sheet it
                                                        // is 6, sent as "S" with quantity 6. With 2 in stock
                                                        // and 5 in the sheet it is -3, sent as "E" with
                                                        // quantity 3.
                                                        decimal decExistenciaActual = IxdeRex.Productos.ExistenciaProducto(Token.IdLicencia, Token.IdUsuario, Convert.ToInt32(dtAlmacen["IdAlmacen"]), id), decCantidad = decExistenciaActual - Convert.ToDecimal(prod["Cantidad"]);
                                                        // A difference of zero creates neither a header nor
                                                        // a detail.
                                                        if (afectarExistencias && decCantidad != 0)
                                                        {
                                                            String stClaveUnidad = "";
                                                            // The unit key is sent only for products that use
                                                            // units. Otherwise an empty key is sent.
                                                            if (booUsaUnidades)
                                                                stClaveUnidad = prod["Clave_Unidad"].ToString().Trim();

                                                            // A new adjustment header is created for the first
                                                            // adjusted row and again each time the warehouse
                                                            // changes. The header's "S"/"E" direction comes from
                                                            // the row that opened it, while each detail carries
                                                            // its own direction.
                                                            if (ajuste.IdAjuste == 0 || !(ajuste.Almacen.IdAlmacen == Convert.ToInt32(dtAlmacen["IdAlmacen"])))
                                                            {
                                                                ajuste.Almacen.IdAlmacen = Convert.ToInt32(dtAlmacen["IdAlmacen"]);
                                                                ajuste.Motivo = MotivoAjuste;
                                                                ajuste.Referencia = ReferenciaAjuste;
                                                                ajuste.IdAjuste = Convert.ToInt32(
                                                                    Ajustes.AgregarAjuste(
                                                                        Token.IdLicencia,
                                                                        Token.IdUsuario,
                                                                        ajuste.Almacen?.IdAlmacen ?? 0,
                                                                        decCantidad > 0 ? "S" : "E",
                                                                        ajuste.Motivo,
                                                                        ajuste.Referencia).Rows[0][0].ToString());
                                                            }
                                                            DetalleAjuste.AgregarDetalleAjuste(
                                                                Token.IdLicencia,
                                                                Token.IdUsuario,
                                                                ajuste.IdAjuste,
                                                                ajuste.Almacen?.IdAlmacen ?? 0,
                                                                id,
                                                                Math.Abs(decCantidad),
                                                                decCantidad > 0 ? "S" : "E",
                                                                1,
                                                                stClaveUnidad,
                                                                stClaveUnidad,
                                                                Math.Abs(decCantidad));
                                                        }
                                                    }
                                                    else
                                                    {
                                                        LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, "No se afectaron las existencias del Producto " + prod["descripción"].ToString() + " porque el Almacén " + prod["Almacen"].ToString() + " no existe.", "", "Sincronizaciones.Productos.ImportarDesdeExcel.cs");
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            catch (OperationCanceledException)
                            {
                                throw;
                            }
                            catch (Exception ex)
                            {
                                ReportarProgreso.RegistrosError += 1;
                                ReportarProgreso.BitacoraError += "Error| Error al importar el producto: " + prod["Número_Producto"].ToString().Trim() + " : Revisar la Bitácora de Errores ||";
                                LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, "Fallo al importar el Producto " + prod["Número_Producto"].ToString(), ex.ToString(), "Sincronizaciones.Productos.ImportarDesdeExcel.cs");
                            }
                            // Every row is counted as processed, whether it succeeded, failed or
                            // was refused. The processed count therefore reaches TotalRegistros.
                            ReportarProgreso.RegistrosProcesados += 1;
                            ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " Productos.", EEstatusProgreso.Progreso, ""));
                            Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, this.TokenCancelacion);
                        }
                        // The summary counts only products added, updated and unchanged. Refused
                        // and failed rows appear in BitacoraError instead.
                        ReportarProgreso.BitacoraExito += "Exito| Se agregaron: " + countAgregados + " Producto(s) ||";
                        ReportarProgreso.BitacoraExito += "Exito| Se actualizaron: " + countActualizados + " Producto(s) ||";
                        ReportarProgreso.BitacoraExito += "Exito| Sin cambios: " + countSinCambios + " Producto(s) ||";

                        ReportarProgreso.Add(new PasoProgreso("Productos Procesados " + ReportarProgreso.TotalRegistros, EEstatusProgreso.Terminado, ""));
                        Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, this.TokenCancelacion);
                    }
                    else
                    {
                        ReportarProgreso.Add(new PasoProgreso("No ha agregado ningún producto.", EEstatusProgreso.Terminado, ""));
                        Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, this.TokenCancelacion);
                    }
                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "ImportarDatos", "Se finalizó la importación de productos en la empresa: " + Sesion.IdEmpresa);
                }
                else
                {
                    ReportarProgreso.Add(new PasoProgreso("Productos / Impuestos no procesados." + ReportarProgreso.TotalRegistros, EEstatusProgreso.Terminado, ""));
                    Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, this.TokenCancelacion);
                }
            }
            catch (OperationCanceledException)
            { }
            catch (Exception ex)
            {
                // ReportarProgreso can be null here when the argument check itself threw, so the
                // error is then only logged.
                if (ReportarProgreso != null)
                {
                    ReportarProgreso.Add(new PasoProgreso("Ocurrió un error al importar los productos", EEstatusProgreso.Terminado, ""));
                    ReportarProgreso.BitacoraError += "Error| " + ex.Message + " ||";
                    Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, this.TokenCancelacion);
                }
                LNBitacoras.RegistrarError(Token, Sesion, ex, "Sincronizaciones.Productos.ImportarDesdeExcel.cs");
            }
        }
    }
}
