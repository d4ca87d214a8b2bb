/*
 * Builds stock-on-hand results for products, product layers and product characteristics by reading
 * local stock tables through Productos. When a company's ConsultarExistenciasAdminPAQ setting is
 * on and LNConfiguracion.ValidarConexionTransfer succeeds, each row's Existencia is overwritten
 * with the matching row from the IdeaTransferContPAQi remote inventory. Local and remote rows are
 * joined by comparing ids as strings: the remote product id, the remote warehouse id
 * (IdAlmacenAdminPAQ against CIDALMACEN) and, for layers or characteristics, their extra ids. Rows
 * with no remote counterpart get Existencia -100000, a marker the list methods then filter out.
 * Each list or entity method catches exceptions, logs them through LNBitacoras.RegistrarError and
 * returns an empty list or a default entity. The three DataTable-returning ObtenerExistencias
 * overloads at the end do not catch; they feed the single-product and seller queries.
 */
using IxdeRex.Entidades;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxdeRex.LogicaNegocios
{
    /// <summary>
    /// Static and without fields: every method works only on its arguments and the data it reads,
    /// so the methods can be called in any order and share no state between calls.
    /// </summary>
    public static class LNExistenciaProducto
    {
        /// <summary>
        /// Obtiene una lista con las existencias de un producto en un almacenen específico.
        /// </summary>
        /// <param name="Token">Token de conexión.</param>
        /// <param name="Sesion">Datos de la sesión.</param>
        /// <returns>Lista con las existencias de los producto en los almacenes.</returns>
        public static List<EExistenciasProducto> ObtenerExistenciasProducto(EToken Token, ESesion Sesion, EExistenciasProductoParametros parametros)
        {
            // The list is created before the try so the catch can clear it and the method can
            // return it on every path. The company id comes from the product row, but the
            // ConsultarExistenciasAdminPAQ flag is read for Sesion.IdEmpresa. That flag alone
            // decides whether the warehouse overload of ObtenerExistencias queries the remote
            // inventory or the local tables.
            List<EExistenciasProducto> lstExistenciasProducto = new List<EExistenciasProducto>();

            try
            {
                DataTable dtProducto = Productos.ObtenerProducto(Token.IdLicencia, Token.IdUsuario, parametros.IdProducto);
                // A product id with no row makes Rows[0] throw IndexOutOfRangeException; the catch
                // below logs it and the caller receives an empty list.
                DataRow drProducto = dtProducto.Rows[0];
                // TryParse leaves idEmpresa at 0 when the IdEmpresa value is empty or not numeric,
                // so the company lookup that follows then receives 0.
                int.TryParse(drProducto["IdEmpresa"].ToString(), out int idEmpresa);
                EEmpresa Empresa = LNEmpresa.ObtenerEmpresa(Token, Sesion, idEmpresa);
                bool existenciasAdminPAQ = LNConfiguracionesEmpresas.ObtenerValorConfiguracion(Token, Sesion, Sesion.IdEmpresa, "ConsultarExistenciasAdminPAQ");
                // The flag sends the helper to the remote inventory when true and to the local
                // tables when false. The loops below pass the same value as the second constructor
                // argument of each entity, so source and flag always agree.
                DataTable dtExistenciasPorAlmacen = ObtenerExistencias(Token, Sesion, Token.IdLicencia, Token.IdUsuario, parametros.IdAlmacen, parametros.IdProducto, existenciasAdminPAQ);

                // A null table or one with no rows leaves the list empty without raising an error.
                if (dtExistenciasPorAlmacen != null && dtExistenciasPorAlmacen.Rows.Count > 0)
                {
                    // Both loops are identical apart from the constructor's second argument, which
                    // carries the existenciasAdminPAQ value into each entity.
                    if (!existenciasAdminPAQ)
                    {
                        foreach (DataRow dr in dtExistenciasPorAlmacen.Rows)
                        {
                            lstExistenciasProducto.Add(new EExistenciasProducto(dr, false));
                        }
                    }
                    else
                    {
                        foreach (DataRow dr in dtExistenciasPorAlmacen.Rows)
                        {
                            lstExistenciasProducto.Add(new EExistenciasProducto(dr, true));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Clearing discards any entities added before the failure, so callers receive
                // either every row or none.
                lstExistenciasProducto.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, typeof(LNExistenciaProducto).Name + ".cs");
            }

            return lstExistenciasProducto;
        }

        /// <summary>
        /// Same flow as ObtenerExistenciasProducto, but for every warehouse, so no warehouse
        /// argument is taken. Here the flag is read for the product's own company
        /// (Empresa.IdEmpresa), and the six-argument ObtenerExistencias overload builds the rows. A
        /// product id with no row raises inside the try and yields an empty list.
        /// </summary>
        public static List<EExistenciasProducto> ObtenerExistenciasProductoSinAlmacenesAppVR(EToken Token, ESesion Sesion, int idProducto)
        {
            List<EExistenciasProducto> lstExistenciasProducto = new List<EExistenciasProducto>();

            try
            {
                DataTable dtProducto = Productos.ObtenerProducto(Token.IdLicencia, Token.IdUsuario, idProducto);
                DataRow drProducto = dtProducto.Rows[0];
                int.TryParse(drProducto["IdEmpresa"].ToString(), out int idEmpresa);
                EEmpresa Empresa = LNEmpresa.ObtenerEmpresa(Token, Sesion, idEmpresa);
                bool existenciasAdminPAQ = LNConfiguracionesEmpresas.ObtenerValorConfiguracion(Token, Sesion, Empresa.IdEmpresa, "ConsultarExistenciasAdminPAQ");
                // With the flag on, this overload returns remote stock summed per warehouse and
                // product, leaving out the warehouses listed by ObtenerAlmacenesSinAlmacenesAppVR.
                DataTable dtExistenciasPorAlmacen = ObtenerExistencias(Token, Sesion, Token.IdLicencia, Token.IdUsuario, idProducto, existenciasAdminPAQ);

                if (dtExistenciasPorAlmacen != null && dtExistenciasPorAlmacen.Rows.Count > 0)
                {
                    if (!existenciasAdminPAQ)
                    {
                        foreach (DataRow dr in dtExistenciasPorAlmacen.Rows)
                        {
                            lstExistenciasProducto.Add(new EExistenciasProducto(dr, false));
                        }
                    }
                    else
                    {
                        foreach (DataRow dr in dtExistenciasPorAlmacen.Rows)
                        {
                            lstExistenciasProducto.Add(new EExistenciasProducto(dr, true));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                lstExistenciasProducto.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, typeof(LNExistenciaProducto).Name + ".cs");
            }

            return lstExistenciasProducto;
        }

        /// <summary>
        /// Always reads local tables. False goes both to ObtenerExistencias and to every entity, so
        /// the ConsultarExistenciasAdminPAQ setting plays no part here. A failure, such as a
        /// product id with no row, returns an empty list.
        /// </summary>
        public static List<EExistenciasProducto> ObtenerExistenciasProductoVR(EToken Token, ESesion Sesion, EExistenciasProductoParametros parametros)
        {
            List<EExistenciasProducto> lstExistenciasProducto = new List<EExistenciasProducto>();

            try
            {
                DataTable dtExistenciasPorAlmacen = ObtenerExistencias(Token, Sesion, Token.IdLicencia, Token.IdUsuario, parametros.IdAlmacen, parametros.IdProducto, false);

                if (dtExistenciasPorAlmacen != null && dtExistenciasPorAlmacen.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtExistenciasPorAlmacen.Rows)
                    {
                        lstExistenciasProducto.Add(new EExistenciasProducto(dr, false));
                    }
                }
            }
            catch (Exception ex)
            {
                lstExistenciasProducto.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, typeof(LNExistenciaProducto).Name + ".cs");
            }

            return lstExistenciasProducto;
        }

        /// <summary>
        /// Stock list for one seller. Local rows are loaded first. If the seller's company has the
        /// setting on and a working transfer connection, each row linked to a remote product
        /// (IdProductoCONTPAQi &gt; 0) takes the remote quantity matched by product and remote
        /// warehouse. Rows without a match, and rows with no remote product id, are then dropped.
        /// </summary>
        public static List<EExistenciasProducto> ObtenerExistenciasProductos(EToken Token, ESesion Sesion, int IdVendedor)
        {
            List<EExistenciasProducto> lstExistenciasProducto = new List<EExistenciasProducto>();

            try
            {
                DataTable dtProductosExistenciasPorVendedor = Productos.ObtenerExistenciasPorVendedor(Token.IdLicencia, Token.IdUsuario, IdVendedor, 1);
                EVendedor Vendedor = LNVendedor.Obtener(Token, Sesion, IdVendedor);
                // A seller that is not found gives company id 0 through the null-conditional and
                // ??, instead of a NullReferenceException at this line.
                EEmpresa Empresa = LNEmpresa.ObtenerEmpresa(Token, Sesion, Vendedor?.IdEmpresa ?? 0);

                // Because && short-circuits, ValidarConexionTransfer runs only when the setting is
                // on. licenciaIdeaTransfer is therefore definitely assigned only inside this
                // branch, which is the only place it is used.
                if ((bool)LNConfiguracionesEmpresas.ObtenerValorConfiguracion(Token, Sesion, Empresa.IdEmpresa, "ConsultarExistenciasAdminPAQ")
                    && LNConfiguracion.ValidarConexionTransfer(Token, Sesion, Empresa, out IdeaTransferContPAQi.LicenciaIdeaTransfer licenciaIdeaTransfer).Exito)
                {
                    // This is a deferred query over the seller table, not a copy. Writes to its
                    // rows below change the seller table's own rows, and every later enumeration
                    // applies the IdProductoCONTPAQi > 0 filter again.
                    var dtProductosExistenciasValidas = dtProductosExistenciasPorVendedor.AsEnumerable().Where(dr => Convert.ToInt32(dr["IdProductoCONTPAQi"]) > 0);

                    // The remote call carries no filters, and matching is done in memory, so each
                    // local row scans the whole remote table.
                    DataTable dtExistenciasProducto = IdeaTransferContPAQi.Inventario.ObtenerExistenciaProducto(licenciaIdeaTransfer);

                    // When the remote table has no CIDPRODUCTO column, no row is touched. The
                    // local quantities then stand for every row, including rows without a remote
                    // product id.
                    if (dtExistenciasProducto.Columns.Contains("CIDPRODUCTO"))
                    {
                        foreach(DataRow dr in dtProductosExistenciasValidas)
                        {
                            // Comparing as strings lets ids held in different numeric column types
                            // still match. For example, a local row with IdProductoCONTPAQi 12 and
                            // IdAlmacenAdminPAQ 3 matches the remote row whose CIDPRODUCTO reads
                            // "12" and whose CIDALMACEN reads "3". The remote quantity is read
                            // from the column named Exitencia.
                            DataRow drExistenciaComercial = dtExistenciasProducto.AsEnumerable().FirstOrDefault(drC => drC["CIDPRODUCTO"].ToString() == dr["IdProductoCONTPAQi"].ToString() && drC["CIDALMACEN"].ToString() == dr["IdAlmacenAdminPAQ"].ToString());
                            // The -100000 assigned on a miss is later recognised by its string
                            // form "-100000" and removed.
                            if (drExistenciaComercial != null)
                                dr["Existencia"] = drExistenciaComercial["Exitencia"];
                            else
                                dr["Existencia"] = -100000;
                        }

                        // Any() runs the deferred query and is true when at least one row has a
                        // remote product id. The result replaces the seller table and keeps only
                        // matched rows with a remote product id. If every candidate was marked
                        // -100000, CopyToDataTable receives an empty sequence and throws
                        // InvalidOperationException, which ends in the catch with an empty list.
                        if (dtProductosExistenciasValidas.Any())
                            dtProductosExistenciasPorVendedor = dtProductosExistenciasValidas.Where(dr => dr["Existencia"].ToString() != "-100000").CopyToDataTable();
                        else
                            dtProductosExistenciasPorVendedor.Clear();
                    }
                }

                // Reached both when the remote branch was skipped, with local quantities, and
                // after the merge. Every entity gets false as its constructor flag, even when its
                // quantity came from the remote inventory.
                if (dtProductosExistenciasPorVendedor != null && dtProductosExistenciasPorVendedor.Rows.Count > 0)
                {
                    lstExistenciasProducto = dtProductosExistenciasPorVendedor.AsEnumerable().Select(dr => new EExistenciasProducto(dr, false)).ToList();
                }
            }
            catch (Exception ex)
            {
                lstExistenciasProducto.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, $"{ typeof(LNExistenciaProducto).Name}.ObtenerExistenciasProductos.cs");
            }

            return lstExistenciasProducto;
        }

        /// <summary>
        /// Collects stock for every seller linked to the user IdUsuarioVendedor, appending each
        /// seller's rows in the order the sellers come back. Each seller gets its own company,
        /// setting check and remote merge, using the per-warehouse variant of the seller stock
        /// query. There is no per-seller catch, so one failing seller clears the whole list through
        /// the outer catch.
        /// </summary>
        public static List<EExistenciasProducto> ObtenerExistenciasProductosPorVendedor(EToken Token, ESesion Sesion, int IdUsuarioVendedor)
        {
            List<EExistenciasProducto> lstExistenciasProducto = new List<EExistenciasProducto>();

            try
            {
                DataTable dtVendedores = Vendedores.ObtenerVendedoresAppVRPorUsuario(Token.IdLicencia, Token.IdUsuario, IdUsuarioVendedor);

                if (dtVendedores.Rows.Count > 0)
                {
                    foreach (DataRow drVendedor in dtVendedores.Rows)
                    {
                        int IdVendedor = Convert.ToInt32(drVendedor["IdVendedor"]);
                        EVendedor Vendedor = LNVendedor.Obtener(Token, Sesion, IdVendedor);
                        EEmpresa Empresa = LNEmpresa.ObtenerEmpresa(Token, Sesion, Vendedor?.IdEmpresa ?? 0);
                        // Loaded before the setting check, so the local rows are used exactly as
                        // returned when the remote merge is skipped for this seller.
                        DataTable dtProductosExistenciasPorVendedor = Productos.ObtenerExistenciasPorVendedorPorAlmacenes(Token.IdLicencia, Token.IdUsuario, IdVendedor, 1);

                        if ((bool)LNConfiguracionesEmpresas.ObtenerValorConfiguracion(Token, Sesion, Empresa.IdEmpresa, "ConsultarExistenciasAdminPAQ")
                            && LNConfiguracion.ValidarConexionTransfer(Token, Sesion, Empresa, out IdeaTransferContPAQi.LicenciaIdeaTransfer licenciaIdeaTransfer).Exito)
                        {
                            // Deferred view over this seller's table, as in the single-seller
                            // method: writes through it land in the seller table's rows, and rows
                            // without a remote product id are excluded from it.
                            var dtProductosExistenciasValidas = dtProductosExistenciasPorVendedor.AsEnumerable().Where(dr => Convert.ToInt32(dr["IdProductoCONTPAQi"]) > 0);

                            string IdLicenciaIdeaTransfer = IdeaTransfer.Configuracion.ObtenerLicenciaIdeaTransfer(Token.IdLicencia);
                            DataTable dtExistenciasProducto = IdeaTransferContPAQi.Inventario.ObtenerExistenciaProducto(licenciaIdeaTransfer);

                            if (dtExistenciasProducto.Columns.Contains("CIDPRODUCTO"))
                            {
                                foreach (DataRow dr in dtProductosExistenciasValidas)
                                {
                                    DataRow drExistenciaComercial = dtExistenciasProducto.AsEnumerable().FirstOrDefault(drC => drC["CIDPRODUCTO"].ToString() == dr["IdProductoCONTPAQi"].ToString() && drC["CIDALMACEN"].ToString() == dr["IdAlmacenAdminPAQ"].ToString());
                                    if (drExistenciaComercial != null)
                                        dr["Existencia"] = drExistenciaComercial["Exitencia"];
                                    else
                                        dr["Existencia"] = -100000;
                                }

                                // No Any() guard precedes this line. If no row of this seller has
                                // a remote product id, or none matched, CopyToDataTable throws
                                // InvalidOperationException, and the outer catch returns an empty
                                // list for all sellers.
                                dtProductosExistenciasPorVendedor = dtProductosExistenciasValidas.Where(dr => dr["Existencia"].ToString() != "-100000").CopyToDataTable();
                            }
                        }

                        // Rows are appended, not replaced, so the list grows seller by seller, and
                        // the same product can appear once for each seller that carries it.
                        if (dtProductosExistenciasPorVendedor != null && dtProductosExistenciasPorVendedor.Rows.Count > 0)
                        {
                            foreach (DataRow drExistenciaProducto in dtProductosExistenciasPorVendedor.Rows)
                            {
                                lstExistenciasProducto.Add(new EExistenciasProducto(drExistenciaProducto, false));
                            }
                        }
                    }                    
                }
            }
            catch (Exception ex)
            {
                lstExistenciasProducto.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, $"{ typeof(LNExistenciaProducto).Name}.ObtenerExistenciasProductoVR.cs");
            }

            return lstExistenciasProducto;
        }

        /// <summary>
        /// Stock list across every company returned by LNEmpresa.Obtener. The full local table is
        /// loaded once. Each company with the setting on and a valid transfer connection then has
        /// its remote-linked rows copied, refreshed from the remote inventory and written back into
        /// the full table by product and warehouse. Only rows whose Existencia is not -100000 and
        /// converts to an integer above zero are returned.
        /// </summary>
        public static List<EExistenciasProducto> ObtenerExistenciasProductos(EToken Token, ESesion Sesion)
        {
            List<EExistenciasProducto> lstExistenciasProducto = new List<EExistenciasProducto>();

            try
            {
                DataTable dtProductosExistencias = Productos.ObtenerExistencias(Token.IdLicencia, Token.IdUsuario, 1);
                // The column must be writable before the write-back below assigns Existencia on
                // these rows; assigning to a read-only DataColumn throws ReadOnlyException.
                dtProductosExistencias.Columns["Existencia"].ReadOnly = false;

                List<EEmpresa> lstEmpresas = LNEmpresa.Obtener(Token, Sesion);
                foreach (EEmpresa Empresa in lstEmpresas)
                {
                    // A per-company try stops one company's failure, whether in the setting
                    // lookup, the connection or the remote call, from affecting the rest. That
                    // company's rows keep their local quantities, and the error is logged.
                    try
                    {
                        if ((bool)LNConfiguracionesEmpresas.ObtenerValorConfiguracion(Token, Sesion, Empresa.IdEmpresa, "ConsultarExistenciasAdminPAQ")
                            && LNConfiguracion.ValidarConexionTransfer(Token, Sesion, Empresa, out IdeaTransferContPAQi.LicenciaIdeaTransfer licenciaIdeaTransfer).Exito)
                        {
                            // Selects this company's rows that are linked to a remote product.
                            // Both IdProductoCONTPAQi and IdEmpresa go through Convert.ToInt32, so
                            // a DBNull in either throws InvalidCastException into the per-company
                            // catch.
                            var dtProductosExistencias2 = dtProductosExistencias.AsEnumerable().Where(dr => Convert.ToInt32(dr["IdProductoCONTPAQi"]) > 0 && Convert.ToInt32(dr["IdEmpresa"]) == Empresa.IdEmpresa);
                            if (dtProductosExistencias2 != null && dtProductosExistencias2.Any())
                            {
                                // The copy detaches the working rows from the full table, so edits
                                // here reach dtProductosExistencias only through the explicit
                                // write-back below.
                                DataTable dtProductosExistencias3 = dtProductosExistencias2.CopyToDataTable();
                                DataTable dtExistenciasProducto = IdeaTransferContPAQi.Inventario.ObtenerExistenciaProducto(licenciaIdeaTransfer);

                                if (dtExistenciasProducto.Columns.Contains("CIDPRODUCTO"))
                                {
                                    // Set on the copy as well, because Existencia is assigned on
                                    // these copied rows before the write-back.
                                    dtProductosExistencias3.Columns["Existencia"].ReadOnly = false;
                                    foreach (DataRow dr in dtProductosExistencias3.Rows)
                                    {
                                        DataRow drExistenciaComercial = dtExistenciasProducto.AsEnumerable().FirstOrDefault(drC => drC["CIDPRODUCTO"].ToString() == dr["IdProductoCONTPAQi"].ToString() && drC["CIDALMACEN"].ToString() == dr["IdAlmacenAdminPAQ"].ToString());
                                        // BeginEdit, EndEdit and AcceptChanges commit the new
                                        // value, leaving the row in the Unchanged state rather
                                        // than Modified.
                                        dr.BeginEdit();
                                        if (drExistenciaComercial != null)
                                            dr["Existencia"] = drExistenciaComercial["Exitencia"];
                                        else
                                            dr["Existencia"] = -100000;
                                        dr.EndEdit();
                                        dr.AcceptChanges();

                                        // Finds the same product and warehouse in the full table
                                        // by string comparison, and the first match takes the new
                                        // quantity. This includes the -100000 marker, which the
                                        // final filter then removes.
                                        DataRow drOriginal = dtProductosExistencias.AsEnumerable().FirstOrDefault(drO => drO["IdProducto"].ToString() == dr["IdProducto"].ToString()
                                        && drO["IdAlmacen"].ToString() == dr["IdAlmacen"].ToString());
                                        // When no original row matches, ImportRow adds a copy of
                                        // the working row to the full table, so its quantity still
                                        // goes through the final filter.
                                        if (drOriginal != null)
                                        {
                                            drOriginal.BeginEdit();
                                            drOriginal["Existencia"] = dr["Existencia"];
                                            drOriginal.EndEdit();
                                            drOriginal.AcceptChanges();
                                        }
                                        else
                                            dtProductosExistencias.ImportRow(dr);
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LNBitacoras.RegistrarError(Token, Sesion, ex, $"{ typeof(LNExistenciaProducto).Name}.ObtenerExistenciasProductos.cs");
                    }
                }

                // Rows from companies that skipped the merge pass the same test, so zero or
                // negative local stock is left out for them too. Convert.ToInt32 on a DBNull
                // Existencia throws, and the outer catch then empties the whole list.
                if (dtProductosExistencias != null && dtProductosExistencias.Rows.Count > 0)
                {
                    lstExistenciasProducto.AddRange(dtProductosExistencias.AsEnumerable().Where(dr => dr["Existencia"].ToString() != "-100000" && Convert.ToInt32(dr["Existencia"]) > 0).Select(dr => new EExistenciasProducto(dr, false)).ToList());
                }
            }
            catch (Exception ex)
            {
                lstExistenciasProducto.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, $"{ typeof(LNExistenciaProducto).Name}.ObtenerExistenciasProductos.cs");
            }

            return lstExistenciasProducto;
        }

        /// <summary>
        /// Same merge as the all-company list, but for one company and optionally one warehouse;
        /// IdAlmacen is passed to the query unchanged, with 0 as its default. Instead of scanning
        /// the remote table for every row, it narrows the remote call and indexes the remote rows
        /// by product. No positive-stock filter is applied, so zero or negative quantities are
        /// returned.
        /// </summary>
        public static List<EExistenciasProducto> ObtenerExistenciasProductosPorEmpresa(EToken Token, ESesion Sesion, int idEmpresa, int IdAlmacen = 0)
        {
            List<EExistenciasProducto> lstExistenciasProducto = new List<EExistenciasProducto>();

            try
            {
                DataTable dtProductosExistencias = Productos.ObtenerExistencias(Token.IdLicencia, Token.IdUsuario, 1, idEmpresa, IdAlmacen);
                dtProductosExistencias.Columns["Existencia"].ReadOnly = false;

                EEmpresa Empresa = LNEmpresa.ObtenerEmpresa(Token, Sesion, idEmpresa);
                // A remote failure is logged by the inner catch, and the local table, possibly
                // already partly updated by the ForEach, is still turned into entities.
                try
                {
                    if ((bool)LNConfiguracionesEmpresas.ObtenerValorConfiguracion(Token, Sesion, Empresa.IdEmpresa, "ConsultarExistenciasAdminPAQ")
                        && LNConfiguracion.ValidarConexionTransfer(Token, Sesion, Empresa, out IdeaTransferContPAQi.LicenciaIdeaTransfer licenciaIdeaTransfer).Exito)
                    {
                        // Deferred query over the local table: rows changed through it below are
                        // the local table's own objects, which is why Existencia was made writable
                        // on that table.
                        var dtProductosExistencias2 = dtProductosExistencias.AsEnumerable().Where(dr => Convert.ToInt32(dr["IdProductoCONTPAQi"]) > 0 && Convert.ToInt32(dr["IdEmpresa"]) == Empresa.IdEmpresa);

                        if (dtProductosExistencias2 != null && dtProductosExistencias2.Any())
                        {
                            // Both sets hold the distinct remote ids found in this company's rows,
                            // as strings. They later limit which remote rows get indexed.
                            HashSet<string> IdsProductosAdmin = new HashSet<string>(dtProductosExistencias2.Select(p => p["IdProductoCONTPAQi"].ToString()));
                            HashSet<string> IdsAlmacenesAdmin = new HashSet<string>(dtProductosExistencias2.Select(p => p["IdAlmacenAdminPAQ"].ToString()));
                            // A warehouse is passed to the remote call only when exactly one is
                            // involved. For example, ids {"3"} give 3 and narrow the query, while
                            // {"3","5"} give null and fetch every warehouse. Convert.ToInt32 on
                            // the single string throws FormatException if it is not numeric.
                            int? idAlmacenAdmin = IdsAlmacenesAdmin.Count == 1 ? Convert.ToInt32(IdsAlmacenesAdmin.FirstOrDefault()) : new int?();

                            DataTable dtExistenciasProducto = IdeaTransferContPAQi.Inventario.ObtenerExistenciaProducto(licenciaIdeaTransfer, cidproducto: null, cidalmacen: idAlmacenAdmin);

                            // Filtering by both id sets before grouping keeps only relevant remote
                            // rows. Grouping by CIDPRODUCTO lets each local row find its product
                            // with one dictionary lookup and then scan only that product's
                            // warehouses.
                            if (dtExistenciasProducto.Columns.Contains("CIDPRODUCTO"))
                            {
                                // Índice para búsqueda rápida por CIDPRODUCTO
                                var ExistComercial = dtExistenciasProducto.AsEnumerable().Where(drC => IdsProductosAdmin.Contains(drC["CIDPRODUCTO"].ToString()) && IdsAlmacenesAdmin.Contains(drC["CIDALMACEN"].ToString())).GroupBy(dr => dr["CIDPRODUCTO"].ToString()).ToDictionary(g => g.Key, g => g.ToList());

                                // ToList materialises the deferred query once, so ForEach visits
                                // each row a single time. The writes go into the local table
                                // because the rows are the same objects.
                                dtProductosExistencias2.ToList().ForEach(dr =>
                                {
                                    if (ExistComercial.ContainsKey(dr["IdProductoCONTPAQi"].ToString()))
                                    {
                                        // Among the product's remote rows, the first with the same
                                        // warehouse supplies Exitencia. No warehouse match gives
                                        // -100000 through the null-conditional and ??.
                                        var existencia = ExistComercial[dr["IdProductoCONTPAQi"].ToString()].FirstOrDefault(drC => drC["CIDALMACEN"].ToString() == dr["IdAlmacenAdminPAQ"].ToString());
                                        dr["Existencia"] = existencia?["Exitencia"] ?? -100000;
                                    }
                                    else
                                    {
                                        // A product absent from the index gets the same -100000
                                        // marker.
                                        dr["Existencia"] = -100000;
                                    }
                                });

                                // Filtrar sólo los productos con existencia válida
                                if (dtProductosExistencias2.Any())
                                    dtProductosExistencias = dtProductosExistencias2.Where(dr => dr["Existencia"].ToString() != "-100000").CopyToDataTable();
                                else
                                    dtProductosExistencias.Clear();
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    LNBitacoras.RegistrarError(Token, Sesion, ex, $"{ typeof(LNExistenciaProducto).Name}.ObtenerExistenciasProductos.cs");
                }

                // After a successful merge this table is the filtered copy, with other companies'
                // rows, rows without a remote product id and marked rows removed. If every row was
                // marked, CopyToDataTable throws before the assignment. The inner catch then
                // leaves the original local table, so rows still carrying -100000 are turned into
                // entities.
                if (dtProductosExistencias != null && dtProductosExistencias.Rows.Count > 0)
                {
                    lstExistenciasProducto = dtProductosExistencias.AsEnumerable().Select(dr => new EExistenciasProducto(dr, false)).ToList();
                }
            }
            catch (Exception ex)
            {
                lstExistenciasProducto.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, $"{ typeof(LNExistenciaProducto).Name}.ObtenerExistenciasProductos.cs");
            }

            return lstExistenciasProducto;
        }

        /// <summary>
        /// Obtiene lista con existencias de un producto
        /// </summary>
        /// <param name="Token">Token de conexion</param>
        /// <param name="Sesion">Datos de la sesion</param>
        /// <param name="IdProducto">IdProducto a obtener existencias</param>
        /// <returns>Lista con existencias de un producto</returns>
        public static EExistenciasProducto ObtenerExistenciaProducto(EToken Token, ESesion Sesion, int IdProducto, int IdAlmacen)
        {
            // Returns one product's stock in one warehouse as a single entity. With the setting on
            // and a transfer connection, the remote quantity for the product and the warehouse's
            // remote id replaces Existencia. A missing remote row leaves -100000 in the returned
            // entity, because no filter follows. Any exception returns this default-constructed
            // entity.
            EExistenciasProducto existenciaProducto = new EExistenciasProducto();

            try
            {
                DataTable dtExistencias = Productos.Existencia(Token.IdLicencia, Token.IdUsuario, IdAlmacen, IdProducto);
                dtExistencias.Columns["Existencia"].ReadOnly = false;
                // No local row makes Rows[0] throw, and the catch returns the default entity
                // created above.
                DataRow drExistencia = dtExistencias.Rows[0];
                int.TryParse(drExistencia["IdEmpresa"].ToString(), out int idEmpresa);
                EEmpresa Empresa = LNEmpresa.ObtenerEmpresa(Token, Sesion, idEmpresa);
                if ((bool)LNConfiguracionesEmpresas.ObtenerValorConfiguracion(Token, Sesion, Empresa.IdEmpresa, "ConsultarExistenciasAdminPAQ")
                    && LNConfiguracion.ValidarConexionTransfer(Token, Sesion, Empresa, out IdeaTransferContPAQi.LicenciaIdeaTransfer licenciaIdeaTransfer).Exito)
                {
                    // Translates the local warehouse into its remote id, which both narrows the
                    // remote call and serves as a key in the match below.
                    int idAlmacenAdminPAQ = Almacenes.ObtenerIdAlmacenAdminPAQ(Token.IdLicencia, Token.IdUsuario, IdAlmacen);
                    // Convert.ToInt32 throws on DBNull, so when the merge is enabled a product
                    // without a remote id ends in the catch and the default entity is returned.
                    int IdProductoCONTPAQi = Convert.ToInt32(drExistencia["IdProductoCONTPAQi"]);
                    DataTable dtExistenciasProducto = IdeaTransferContPAQi.Inventario.ObtenerExistenciaProducto(licenciaIdeaTransfer, IdProductoCONTPAQi, idAlmacenAdminPAQ);

                    if (dtExistenciasProducto.Columns.Contains("CIDPRODUCTO"))
                    {
                        // Although the call is already narrowed, the row is still matched by
                        // product and warehouse, so a result row for any other key is not taken.
                        DataRow drExistenciaComercial = dtExistenciasProducto.AsEnumerable().FirstOrDefault(drC => drC["CIDPRODUCTO"].ToString() == IdProductoCONTPAQi.ToString() && drC["CIDALMACEN"].ToString() == idAlmacenAdminPAQ.ToString());
                        drExistencia.BeginEdit();
                        if (drExistenciaComercial != null)
                            drExistencia["Existencia"] = drExistenciaComercial["Exitencia"];
                        else
                            drExistencia["Existencia"] = -100000;
                        drExistencia.EndEdit();
                        drExistencia.AcceptChanges();                        
                    }
                }

                // drExistencia is the same object as the table's first row, so any merged value is
                // what the entity receives.
                if (dtExistencias != null && dtExistencias.Rows.Count > 0)
                    existenciaProducto = new EExistenciasProducto(drExistencia, false);
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, $"{ typeof(LNExistenciaProducto).Name}.ObtenerExistenciaProducto.cs");
            }

            return existenciaProducto;
        }

        #region Capas
        /// <summary>
        /// Obtiene lista con las existencias por capa de un producto
        /// </summary>
        /// <param name="Token">Token de conexion</param>
        /// <param name="Sesion">Datos de la sesion</param>
        /// <param name="IdVendedor">Vendedor</param>
        /// <returns>Lista con existencias por capa de un producto</returns>
        public static List<EExistenciasProductoCapa> ObtenerExistenciasCapas(EToken Token, ESesion Sesion, int IdVendedor)
        {
            // Per-layer stock for one seller. When the seller's company has the setting on and a
            // transfer connection, the remote layers of each linked product are gathered into a
            // CapasyCaracteristicasComercial. Each local layer row then takes CEXISTENCIA from the
            // remote layer with the same warehouse and layer id. After the merge, only rows with a
            // remote product id and without the -100000 marker remain.
            List<EExistenciasProductoCapa> lstExistenciasCapa = new List<EExistenciasProductoCapa>();

            try
            {
                DataTable dtExistenciasPorCapa = Productos.ObtenerExistenciasCapasPorVendedor(Token.IdLicencia, Token.IdUsuario, IdVendedor, 1);
                EVendedor Vendedor = LNVendedor.Obtener(Token, Sesion, IdVendedor);
                // A seller that is not found gives company id 0 instead of a
                // NullReferenceException at this line.
                EEmpresa Empresa = LNEmpresa.ObtenerEmpresa(Token, Sesion, Vendedor?.IdEmpresa ?? 0);

                if ((bool)LNConfiguracionesEmpresas.ObtenerValorConfiguracion(Token, Sesion, Empresa.IdEmpresa, "ConsultarExistenciasAdminPAQ")
                    && LNConfiguracion.ValidarConexionTransfer(Token, Sesion, Empresa, out IdeaTransferContPAQi.LicenciaIdeaTransfer licenciaIdeaTransfer).Exito)
                {
                    // Distinct uses the anonymous type's value equality, so each (IdProducto,
                    // IdProductoCONTPAQi) pair is fetched once, even when the product appears in
                    // several warehouses or layers.
                    var IdsProductosTransfer = dtExistenciasPorCapa.AsEnumerable().Where(dr => Convert.ToInt32(dr["IdProductoCONTPAQi"]) > 0).Select(dr => new { IdProducto = dr["IdProducto"].ToString(), IdProductoCONTPAQi = dr["IdProductoCONTPAQi"].ToString() }).Distinct();
                    CapasyCaracteristicasComercial capasyCaracteristicasComercial = new CapasyCaracteristicasComercial();
                    foreach (var dato in IdsProductosTransfer)
                    {
                        // The collector is filled product by product before any lookup, and the
                        // loop below reads its dicCapas by the IdProductoCONTPAQi string.
                        // Token.IdEmpresa is passed as the company argument in this call.
                        capasyCaracteristicasComercial.AgregarCapas(Token.IdLicencia, Token.IdUsuario, Token.IdEmpresa, licenciaIdeaTransfer, Convert.ToInt32(dato.IdProductoCONTPAQi), Convert.ToInt32(dato.IdProducto), false);
                    }

                    // The seller's layers are queried a second time, so the rows edited below
                    // belong to this new result. That result replaces dtExistenciasPorCapa only
                    // after filtering.
                    var dtProductosExistenciasPorVendedor = Productos.ObtenerExistenciasCapasPorVendedor(Token.IdLicencia, Token.IdUsuario, IdVendedor, 1).AsEnumerable().Where(dr => Convert.ToInt32(dr["IdProductoCONTPAQi"]) > 0);

                    foreach (DataRow dr in dtProductosExistenciasPorVendedor)
                    {
                        // A product missing from dicCapas keeps its local Existencia and survives
                        // the filter below; only products that have remote layers can be marked
                        // -100000.
                        if (capasyCaracteristicasComercial.dicCapas.ContainsKey(dr["IdProductoCONTPAQi"].ToString()))
                        {
                            // A Comercial row matches by the id its layer is stored under in the
                            // single IdCapaCONTPAQ column: its serial id when nonzero, otherwise
                            // its lot id.
                            var drExistenciaComercial = capasyCaracteristicasComercial.dicCapas[dr["IdProductoCONTPAQi"].ToString()].FirstOrDefault(drC => drC["CIDALMACEN"].ToString() == dr["IdAlmacenAdminPAQ"].ToString()
                            && (Convert.ToInt32(drC["CIDSERIE"]) != 0 ? drC["CIDSERIE"] : drC["CIDCAPA"]).ToString() == dr["IdCapaCONTPAQ"].ToString());
                            if (drExistenciaComercial != null)
                                dr["Existencia"] = drExistenciaComercial["CEXISTENCIA"];
                            else
                                dr["Existencia"] = -100000;
                        }
                    }

                    // Any() re-runs the second query's filter and is true when some row has a
                    // remote product id. If all of those rows are marked -100000, the empty
                    // sequence makes CopyToDataTable throw, and the seller's whole list comes back
                    // empty.
                    if (dtProductosExistenciasPorVendedor.Any())
                        dtExistenciasPorCapa = dtProductosExistenciasPorVendedor.Where(dr => dr["Existencia"].ToString() != "-100000").CopyToDataTable();
                    else
                        dtExistenciasPorCapa.Clear();
                }

                if (dtExistenciasPorCapa != null && dtExistenciasPorCapa.Rows.Count > 0)
                    lstExistenciasCapa = dtExistenciasPorCapa.AsEnumerable().Select(dr => new EExistenciasProductoCapa(dr)).ToList();
            }
            catch (Exception ex)
            {
                lstExistenciasCapa.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, $"{ typeof(LNExistenciaProducto).Name}.ObtenerExistenciasCapas.cs");
            }

            return lstExistenciasCapa;
        }

        /// <summary>
        /// Obtiene lista con existencias de capas de productos de todas las empresas
        /// </summary>
        /// <param name="Token">Token de conexion</param>
        /// <param name="Sesion">Datos de la sesion</param>
        /// <returns>Lista con existencias por capas</returns>
        public static List<EExistenciasProductoCapa> ObtenerExistenciasCapas(EToken Token, ESesion Sesion)
        {
            // Per-layer stock for every company. It uses the same scheme as the all-company
            // product list: load once, merge per company, then write back, with IdProductoCapa
            // added to the write-back key. The final list keeps only rows whose Existencia is not
            // -100000 and converts to an integer above zero.
            List<EExistenciasProductoCapa> lstExistenciasCapas = new List<EExistenciasProductoCapa>();

            try
            {
                DataTable dtExistencias = Productos.ObtenerExistenciasCapas(Token.IdLicencia, Token.IdUsuario, 1);
                dtExistencias.Columns["Existencia"].ReadOnly = false;
                List<EEmpresa> lstEmpresas = LNEmpresa.Obtener(Token, Sesion);
                foreach (EEmpresa Empresa in lstEmpresas)
                {
                    try
                    {
                        if ((bool)LNConfiguracionesEmpresas.ObtenerValorConfiguracion(Token, Sesion, Empresa.IdEmpresa, "ConsultarExistenciasAdminPAQ")
                            && LNConfiguracion.ValidarConexionTransfer(Token, Sesion, Empresa, out IdeaTransferContPAQi.LicenciaIdeaTransfer licenciaIdeaTransfer).Exito)
                        {
                            // Distinct pairs of this company's remote-linked products, so each
                            // product's layers are fetched once per company. A new collector is
                            // created for each company, so its dicCapas never mixes companies.
                            var IdsProductosTransfer = dtExistencias.AsEnumerable().Where(dr => Convert.ToInt32(dr["IdProductoCONTPAQi"]) > 0 && Convert.ToInt32(dr["IdEmpresa"]) == Empresa.IdEmpresa).Select(dr => new { IdProducto = dr["IdProducto"].ToString(), IdProductoCONTPAQi = dr["IdProductoCONTPAQi"].ToString() }).Distinct();
                            CapasyCaracteristicasComercial capasyCaracteristicasComercial = new CapasyCaracteristicasComercial();
                            foreach (var dato in IdsProductosTransfer)
                            {
                                capasyCaracteristicasComercial.AgregarCapas(Token.IdLicencia, Token.IdUsuario, Empresa.IdEmpresa, licenciaIdeaTransfer, Convert.ToInt32(dato.IdProductoCONTPAQi), Convert.ToInt32(dato.IdProducto), false);
                            }

                            // A fresh query of the same data supplies working rows separate from
                            // dtExistencias. They are copied into a table below and written back
                            // by key.
                            var dtProductosExistencias = Productos.ObtenerExistenciasCapas(Token.IdLicencia, Token.IdUsuario, 1).AsEnumerable().Where(dr => Convert.ToInt32(dr["IdProductoCONTPAQi"]) > 0 && Convert.ToInt32(dr["IdEmpresa"]) == Empresa.IdEmpresa);

                            if (dtProductosExistencias != null && dtProductosExistencias.Any())
                            {
                                DataTable dtProductosExistencias2 = dtProductosExistencias.CopyToDataTable();
                                dtProductosExistencias2.Columns["Existencia"].ReadOnly = false;

                                foreach (DataRow dr in dtProductosExistencias2.Rows)
                                {
                                    // Rows whose product has no entry in dicCapas are skipped
                                    // entirely. They are neither edited nor written back, so their
                                    // local quantity in dtExistencias stands.
                                    if (capasyCaracteristicasComercial.dicCapas.ContainsKey(dr["IdProductoCONTPAQi"].ToString()))
                                    {
                                        var drExistenciaComercial = capasyCaracteristicasComercial.dicCapas[dr["IdProductoCONTPAQi"].ToString()].FirstOrDefault(drC => drC["CIDALMACEN"].ToString() == dr["IdAlmacenAdminPAQ"].ToString()
                                        && (Convert.ToInt32(drC["CIDSERIE"]) != 0 ? drC["CIDSERIE"] : drC["CIDCAPA"]).ToString() == dr["IdCapaCONTPAQ"].ToString());
                                        dr.BeginEdit();
                                        if (drExistenciaComercial != null)
                                            dr["Existencia"] = drExistenciaComercial["CEXISTENCIA"];
                                        else
                                            dr["Existencia"] = -100000;
                                        dr.EndEdit();
                                        dr.AcceptChanges();

                                        // The write-back key is product, layer row and warehouse,
                                        // compared as strings, and the first match takes the new
                                        // value.
                                        DataRow drOriginal = dtExistencias.AsEnumerable().FirstOrDefault(drO => drO["IdProducto"].ToString() == dr["IdProducto"].ToString()
                                            && drO["IdProductoCapa"].ToString() == dr["IdProductoCapa"].ToString()
                                            && drO["IdAlmacen"].ToString() == dr["IdAlmacen"].ToString());
                                        if (drOriginal != null)
                                        {
                                            drOriginal.BeginEdit();
                                            drOriginal["Existencia"] = dr["Existencia"];
                                            drOriginal.EndEdit();
                                            drOriginal.AcceptChanges();
                                        }
                                        else
                                            dtExistencias.ImportRow(dr);
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LNBitacoras.RegistrarError(Token, Sesion, ex, $"{ typeof(LNExistenciaProducto).Name}.ObtenerExistenciasCapas.cs");
                    }
                }

                if (dtExistencias != null && dtExistencias.Rows.Count > 0)
                    lstExistenciasCapas.AddRange(dtExistencias.AsEnumerable().Where(dr => dr["Existencia"].ToString() != "-100000" && Convert.ToInt32(dr["Existencia"]) > 0).Select(dr => new EExistenciasProductoCapa(dr)).ToList());
            }
            catch (Exception ex)
            {
                lstExistenciasCapas.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, $"{ typeof(LNExistenciaProducto).Name}.ObtenerExistenciasCapas.cs");
            }

            return lstExistenciasCapas;
        }

        /// <summary>
        /// Obtiene lista con existencias de capas de productos de una empresa
        /// </summary>
        /// <param name="Token">Token de conexion</param>
        /// <param name="Sesion">Datos de la sesion</param>
        /// <param name="idEmpresa">Id de empresa para obtener existencias</param>
        /// <returns>Lista con existencias por capas</returns>
        public static List<EExistenciasProductoCapa> ObtenerExistenciasCapasPorEmpresa(EToken Token, ESesion Sesion, int idEmpresa)
        {
            // Per-layer stock for one company. With the setting on and a transfer connection, the
            // company's remote-linked layer rows are refreshed from the remote layers; otherwise
            // every local row is copied as it is. Either way, the final list drops -100000 markers
            // and any row whose Existencia does not convert to an integer above zero.
            List<EExistenciasProductoCapa> lstExistenciasCapas = new List<EExistenciasProductoCapa>();

            try
            {
                DataTable dtExistencias = Productos.ObtenerExistenciasCapas(Token.IdLicencia, Token.IdUsuario, 1, idEmpresa);
                dtExistencias.Columns["Existencia"].ReadOnly = false;

                EEmpresa Empresa = LNEmpresa.ObtenerEmpresa(Token, Sesion, idEmpresa);
                // Starts as a table with no columns and no rows. If the inner try fails before
                // assigning it, the list comes back empty.
                DataTable dtExistenciasProductoCapa = new DataTable();
                try
                {
                    if ((bool)LNConfiguracionesEmpresas.ObtenerValorConfiguracion(Token, Sesion, Empresa.IdEmpresa, "ConsultarExistenciasAdminPAQ")
                        && LNConfiguracion.ValidarConexionTransfer(Token, Sesion, Empresa, out IdeaTransferContPAQi.LicenciaIdeaTransfer licenciaIdeaTransfer).Exito)
                    {
                        var IdsProductosTransfer = dtExistencias.AsEnumerable().Where(dr => Convert.ToInt32(dr["IdProductoCONTPAQi"]) > 0 && Convert.ToInt32(dr["IdEmpresa"]) == Empresa.IdEmpresa).Select(dr => new { IdProducto = dr["IdProducto"].ToString(), IdProductoCONTPAQi = dr["IdProductoCONTPAQi"].ToString() }).Distinct();
                        CapasyCaracteristicasComercial capasyCaracteristicasComercial = new CapasyCaracteristicasComercial();
                        foreach (var dato in IdsProductosTransfer)
                        {
                            capasyCaracteristicasComercial.AgregarCapas(Token.IdLicencia, Token.IdUsuario, Empresa.IdEmpresa, licenciaIdeaTransfer, Convert.ToInt32(dato.IdProductoCONTPAQi), Convert.ToInt32(dato.IdProducto), false);
                        }

                        var dtProductosExistencias = Productos.ObtenerExistenciasCapas(Token.IdLicencia, Token.IdUsuario, 1, idEmpresa).AsEnumerable().Where(dr => Convert.ToInt32(dr["IdProductoCONTPAQi"]) > 0 && Convert.ToInt32(dr["IdEmpresa"]) == Empresa.IdEmpresa);

                        // With the setting on but no remote-linked rows, nothing is assigned. The
                        // empty table then yields an empty list, even when unlinked local rows
                        // exist.
                        if (dtProductosExistencias != null && dtProductosExistencias.Any())
                        {
                            dtExistenciasProductoCapa = dtProductosExistencias.CopyToDataTable();
                            dtExistenciasProductoCapa.Columns["Existencia"].ReadOnly = false;

                            foreach (DataRow dr in dtExistenciasProductoCapa.Rows)
                            {
                                if (capasyCaracteristicasComercial.dicCapas.ContainsKey(dr["IdProductoCONTPAQi"].ToString()))
                                {
                                    var drExistenciaComercial = capasyCaracteristicasComercial.dicCapas[dr["IdProductoCONTPAQi"].ToString()].FirstOrDefault(drC => drC["CIDALMACEN"].ToString() == dr["IdAlmacenAdminPAQ"].ToString()
                                        && (Convert.ToInt32(drC["CIDSERIE"]) != 0 ? drC["CIDSERIE"] : drC["CIDCAPA"]).ToString() == dr["IdCapaCONTPAQ"].ToString());
                                    // Rows are opened with BeginEdit and not closed one by one.
                                    // The table-level AcceptChanges below ends every open edit and
                                    // commits the values.
                                    dr.BeginEdit();
                                    if (drExistenciaComercial != null)
                                        dr["Existencia"] = drExistenciaComercial["CEXISTENCIA"];
                                    else
                                        dr["Existencia"] = -100000;
                                }
                            }
                            dtExistenciasProductoCapa.AcceptChanges();
                        }
                    }
                    else
                    {
                        // Clone gives the schema without rows, so an empty local table still
                        // leaves an empty result with the right columns. The count check matters
                        // because CopyToDataTable throws on an empty sequence, and Take of the
                        // full row count copies every row.
                        dtExistenciasProductoCapa = dtExistencias.Clone();
                        if (dtExistencias.Rows.Count > 0)
                            dtExistenciasProductoCapa = dtExistencias.AsEnumerable().Take(dtExistencias.Rows.Count).CopyToDataTable();
                    }
                }
                catch (Exception ex)
                {
                    LNBitacoras.RegistrarError(Token, Sesion, ex, $"{ typeof(LNExistenciaProducto).Name}.ObtenerExistenciasCapas.cs");
                }

                if (dtExistenciasProductoCapa != null && dtExistenciasProductoCapa.Rows.Count > 0)
                    lstExistenciasCapas.AddRange(dtExistenciasProductoCapa.AsEnumerable().Where(dr => dr["Existencia"].ToString() != "-100000" && Convert.ToInt32(dr["Existencia"]) > 0).Select(dr => new EExistenciasProductoCapa(dr)).ToList());
            }
            catch (Exception ex)
            {
                lstExistenciasCapas.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, $"{ typeof(LNExistenciaProducto).Name}.ObtenerExistenciasCapas.cs");
            }

            return lstExistenciasCapas;
        }

        /// <summary>
        /// Obtiene lista con las existencias por capa de un producto en específico
        /// </summary>
        /// <param name="Token">Token de conexion</param>
        /// <param name="Sesion">Datos de la sesion</param>
        /// <param name="IdProductoCapa">Id de la capa del producto a obtener existencias</param>
        /// <returns>Objeto existencias por capa de un producto</returns>
        public static EExistenciasProductoCapa ObtenerExistenciaCapa(EToken Token, ESesion Sesion, int IdProductoCapa, int IdAlmacen)
        {
            // One layer row in one warehouse. The local row gives the company, and with the
            // setting on and a transfer connection, that product's layers are fetched. If the
            // product has remote layers but none matches, the row is marked -100000 and the filter
            // leaves nothing. CopyToDataTable then throws, so the default entity is returned after
            // the error is logged.
            EExistenciasProductoCapa existenciaCapa = new EExistenciasProductoCapa();

            try
            {
                DataTable dtExistenciasCapa = Productos.ExistenciaCapa(Token.IdLicencia, Token.IdUsuario, IdAlmacen, IdProductoCapa);
                // No local row makes Rows[0] throw, and the default entity created above is
                // returned.
                DataRow drExistenciaCapa = dtExistenciasCapa.Rows[0];
                int.TryParse(drExistenciaCapa["IdEmpresa"].ToString(), out int idEmpresa);
                EEmpresa Empresa = LNEmpresa.ObtenerEmpresa(Token, Sesion, idEmpresa);
                if ((bool)LNConfiguracionesEmpresas.ObtenerValorConfiguracion(Token, Sesion, Empresa.IdEmpresa, "ConsultarExistenciasAdminPAQ")
                    && LNConfiguracion.ValidarConexionTransfer(Token, Sesion, Empresa, out IdeaTransferContPAQi.LicenciaIdeaTransfer licenciaIdeaTransfer).Exito)
                {
                    int idAlmacenAdminPAQ = Almacenes.ObtenerIdAlmacenAdminPAQ(Token.IdLicencia, Token.IdUsuario, IdAlmacen);
                    int IdProductoCONTPAQi = Convert.ToInt32(drExistenciaCapa["IdProductoCONTPAQi"]);
                    int IdProducto = Convert.ToInt32(drExistenciaCapa["IdProducto"]);

                    CapasyCaracteristicasComercial capasyCaracteristicasComercial = new CapasyCaracteristicasComercial();
                    capasyCaracteristicasComercial.AgregarCapas(Token.IdLicencia, Token.IdUsuario, Empresa.IdEmpresa, licenciaIdeaTransfer, IdProductoCONTPAQi, IdProducto, false);

                    // The layer row is loaded a second time, and the edit works on this new table.
                    // dtExistenciasCapa is replaced only after the marker filter below.
                    var dtExistenciaPorCapa = Productos.ExistenciaCapa(Token.IdLicencia, Token.IdUsuario, IdAlmacen, IdProductoCapa);

                    if (dtExistenciaPorCapa != null && dtExistenciaPorCapa.Rows.Count > 0)
                    {
                        dtExistenciaPorCapa.Columns["Existencia"].ReadOnly = false;
                        DataRow dr = dtExistenciaPorCapa.Rows[0];

                        // If the product key is absent from dicCapas, the row keeps its local
                        // Existencia and is returned as it is.
                        if (capasyCaracteristicasComercial.dicCapas.ContainsKey(dr["IdProductoCONTPAQi"].ToString()))
                        {
                            var drExistenciaComercial = capasyCaracteristicasComercial.dicCapas[dr["IdProductoCONTPAQi"].ToString()].FirstOrDefault(drC => drC["CIDALMACEN"].ToString() == dr["IdAlmacenAdminPAQ"].ToString()
                            && (Convert.ToInt32(drC["CIDSERIE"]) != 0 ? drC["CIDSERIE"] : drC["CIDCAPA"]).ToString() == dr["IdCapaCONTPAQ"].ToString());
                            dr.BeginEdit();
                            if (drExistenciaComercial != null)
                                dr["Existencia"] = drExistenciaComercial["CEXISTENCIA"];
                            else
                                dr["Existencia"] = -100000;
                            dr.EndEdit();
                            dr.AcceptChanges();
                        }
                    }

                    // A null table gives a null count, and null > 0 is false, so the else clears
                    // the first result and the default entity is returned.
                    if (dtExistenciaPorCapa?.Rows?.Count > 0)
                        dtExistenciasCapa = dtExistenciaPorCapa.AsEnumerable().Where(dr => dr["Existencia"].ToString() != "-100000").CopyToDataTable();
                    else
                        dtExistenciasCapa.Clear();
                }

                if (dtExistenciasCapa != null && dtExistenciasCapa.Rows.Count > 0)
                    existenciaCapa = new EExistenciasProductoCapa(dtExistenciasCapa.Rows[0]);
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, $"{ typeof(LNExistenciaProducto).Name}.ObtenerExistenciaCapa.cs");
            }

            return existenciaCapa;
        }
        #endregion

        #region Caracteristicas
        /// <summary>
        /// Per-characteristic stock for one seller. The remote characteristic stock is fetched
        /// once, without filters. Each local row linked to a remote product takes Exitencia from
        /// the remote row with the same product, the same three characteristic value ids and the
        /// same remote warehouse, and unmatched rows are dropped. With the setting off or a failed
        /// connection, the local rows are returned as loaded.
        /// </summary>
        public static List<EExistenciasProductoCaracteristica> ObtenerExistenciasCaracteristicas(EToken Token, ESesion Sesion, int IdVendedor)
        {
            List<EExistenciasProductoCaracteristica> lstExistenciasCaracteristica = new List<EExistenciasProductoCaracteristica>();

            try
            {
                DataTable dtExistenciasPorCaracteristica = Productos.ObtenerExistenciasCaracteristicasPorVendedor(Token.IdLicencia, Token.IdUsuario, IdVendedor, 1);
                EVendedor Vendedor = LNVendedor.Obtener(Token, Sesion, IdVendedor);
                EEmpresa Empresa = LNEmpresa.ObtenerEmpresa(Token, Sesion, Vendedor?.IdEmpresa ?? 0);

                if ((bool)LNConfiguracionesEmpresas.ObtenerValorConfiguracion(Token, Sesion, Empresa.IdEmpresa, "ConsultarExistenciasAdminPAQ")
                    && LNConfiguracion.ValidarConexionTransfer(Token, Sesion, Empresa, out IdeaTransferContPAQi.LicenciaIdeaTransfer licenciaIdeaTransfer).Exito)
                {
                    var IdsProductosTransfer = dtExistenciasPorCaracteristica.AsEnumerable().Where(dr => Convert.ToInt32(dr["IdProductoCONTPAQi"]) > 0).Select(dr => new { IdProducto = dr["IdProducto"].ToString(), IdProductoCONTPAQi = dr["IdProductoCONTPAQi"].ToString() }).Distinct();
                    CapasyCaracteristicasComercial capasyCaracteristicasComercial = new CapasyCaracteristicasComercial();
                    foreach (var dato in IdsProductosTransfer)
                    {
                        // AgregarCaracteristicas takes the company id as its last argument, after
                        // the flag, whereas AgregarCapas takes it before the license.
                        capasyCaracteristicasComercial.AgregarCaracteristicas(Token.IdLicencia, Token.IdUsuario, licenciaIdeaTransfer, Convert.ToInt32(dato.IdProductoCONTPAQi), Convert.ToInt32(dato.IdProducto), false, Empresa.IdEmpresa);
                    }

                    var dtProductosExistenciasPorVendedor = Productos.ObtenerExistenciasCaracteristicasPorVendedor(Token.IdLicencia, Token.IdUsuario, IdVendedor, 1).AsEnumerable().Where(dr => Convert.ToInt32(dr["IdProductoCONTPAQi"]) > 0);

                    string IdLicenciaIdeaTransfer = IdeaTransfer.Configuracion.ObtenerLicenciaIdeaTransfer(Token.IdLicencia);
                    DataTable dtExistenciasProducto = IdeaTransferContPAQi.CapasCaracteristicas.GetExitenciaCaracteristica(licenciaIdeaTransfer);

                    if (dtExistenciasProducto.Columns.Contains("CIDPRODUCTO"))
                    {
                        foreach (DataRow dr in dtProductosExistenciasPorVendedor)
                        {
                            // All five ids must match as strings. For example, a local row with
                            // characteristic ids 7, 0 and 0 matches only a remote row whose
                            // CIDVALORCARACTERISTICA1 to 3 read "7", "0" and "0", so an unused
                            // slot must hold the same value on both sides.
                            DataRow drExistenciaComercial = dtExistenciasProducto.AsEnumerable().FirstOrDefault(drC => drC["CIDPRODUCTO"].ToString() == dr["IdProductoCONTPAQi"].ToString()
                            && drC["CIDVALORCARACTERISTICA1"].ToString() == dr["IdCaracteristicaCONTPAQ1"].ToString()
                            && drC["CIDVALORCARACTERISTICA2"].ToString() == dr["IdCaracteristicaCONTPAQ2"].ToString()
                            && drC["CIDVALORCARACTERISTICA3"].ToString() == dr["IdCaracteristicaCONTPAQ3"].ToString()
                            && drC["CIDALMACEN"].ToString() == dr["IdAlmacenAdminPAQ"].ToString());
                            if (drExistenciaComercial != null)
                                dr["Existencia"] = drExistenciaComercial["Exitencia"];
                            else
                                dr["Existencia"] = -100000;
                        }

                        // If every remote-linked row was marked -100000, CopyToDataTable throws on
                        // the empty sequence, and the catch returns an empty list.
                        if (dtProductosExistenciasPorVendedor.Any())
                            dtExistenciasPorCaracteristica = dtProductosExistenciasPorVendedor.Where(dr => dr["Existencia"].ToString() != "-100000").CopyToDataTable();
                        else
                            dtExistenciasPorCaracteristica.Clear();
                    }
                }

                if (dtExistenciasPorCaracteristica != null && dtExistenciasPorCaracteristica.Rows.Count > 0)
                    lstExistenciasCaracteristica = dtExistenciasPorCaracteristica.AsEnumerable().Select(dr => new EExistenciasProductoCaracteristica(dr)).ToList();
            }
            catch (Exception ex)
            {
                lstExistenciasCaracteristica.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, $"{ typeof(LNExistenciaProducto).Name}.ObtenerExistenciasCaracteristicas.cs");
            }

            return lstExistenciasCaracteristica;
        }

        /// <summary>
        /// Obtiene lista con existencias de caracteristicas de productos de todas las empresas
        /// </summary>
        /// <param name="Token">Token de conexion</param>
        /// <param name="Sesion">Datos de la sesion</param>
        /// <returns>Lista con existencias por caracteristicas</returns>
        public static List<EExistenciasProductoCaracteristica> ObtenerExistenciasCaracteristicas(EToken Token, ESesion Sesion)
        {
            // Per-characteristic stock for every company, using the same load, per-company merge
            // and write-back as the all-company layer list. Here each working row is matched
            // against the full remote characteristic table, fetched once per company, and written
            // back by product, characteristic row, the three characteristic value ids and
            // warehouse.
            List<EExistenciasProductoCaracteristica> lstExistenciasCaracteristicas = new List<EExistenciasProductoCaracteristica>();

            try
            {
                DataTable dtExistencias = Productos.ObtenerExistenciasCaracteristicas(Token.IdLicencia, Token.IdUsuario, 1);
                dtExistencias.Columns["Existencia"].ReadOnly = false;
                List<EEmpresa> lstEmpresas = LNEmpresa.Obtener(Token, Sesion);
                foreach (EEmpresa Empresa in lstEmpresas)
                {
                    try
                    {
                        if ((bool)LNConfiguracionesEmpresas.ObtenerValorConfiguracion(Token, Sesion, Empresa.IdEmpresa, "ConsultarExistenciasAdminPAQ")
                            && LNConfiguracion.ValidarConexionTransfer(Token, Sesion, Empresa, out IdeaTransferContPAQi.LicenciaIdeaTransfer licenciaIdeaTransfer).Exito)
                        {
                            var IdsProductosTransfer = dtExistencias.AsEnumerable().Where(dr => Convert.ToInt32(dr["IdProductoCONTPAQi"]) > 0 && Convert.ToInt32(dr["IdEmpresa"]) == Empresa.IdEmpresa).Select(dr => new { IdProducto = dr["IdProducto"].ToString(), IdProductoCONTPAQi = dr["IdProductoCONTPAQi"].ToString() }).Distinct();
                            CapasyCaracteristicasComercial capasyCaracteristicasComercial = new CapasyCaracteristicasComercial();
                            foreach (var dato in IdsProductosTransfer)
                            {
                                capasyCaracteristicasComercial.AgregarCaracteristicas(Token.IdLicencia, Token.IdUsuario, licenciaIdeaTransfer, Convert.ToInt32(dato.IdProductoCONTPAQi), Convert.ToInt32(dato.IdProducto), false, Empresa.IdEmpresa);
                            }

                            var dtProductosExistencias = Productos.ObtenerExistenciasCaracteristicas(Token.IdLicencia, Token.IdUsuario, 1).AsEnumerable().Where(dr => Convert.ToInt32(dr["IdProductoCONTPAQi"]) > 0 && Convert.ToInt32(dr["IdEmpresa"]) == Empresa.IdEmpresa);

                            if (dtProductosExistencias != null && dtProductosExistencias.Any())
                            {
                                DataTable dtProductosExistencias2 = dtProductosExistencias.CopyToDataTable();

                                string IdLicenciaIdeaTransfer = IdeaTransfer.Configuracion.ObtenerLicenciaIdeaTransfer(Token.IdLicencia);
                                // Fetched without filters, so the match below scans the whole
                                // remote table for each local row of this company.
                                DataTable dtExistenciasProducto = IdeaTransferContPAQi.CapasCaracteristicas.GetExitenciaCaracteristica(licenciaIdeaTransfer);

                                if (dtExistenciasProducto.Columns.Contains("CIDPRODUCTO"))
                                {
                                    dtProductosExistencias2.Columns["Existencia"].ReadOnly = false;
                                    foreach (DataRow dr in dtProductosExistencias2.Rows)
                                    {
                                        DataRow drExistenciaComercial = dtExistenciasProducto.AsEnumerable().FirstOrDefault(drC => drC["CIDPRODUCTO"].ToString() == dr["IdProductoCONTPAQi"].ToString()
                                        && drC["CIDVALORCARACTERISTICA1"].ToString() == dr["IdCaracteristicaCONTPAQ1"].ToString()
                                        && drC["CIDVALORCARACTERISTICA2"].ToString() == dr["IdCaracteristicaCONTPAQ2"].ToString()
                                        && drC["CIDVALORCARACTERISTICA3"].ToString() == dr["IdCaracteristicaCONTPAQ3"].ToString()
                                        && drC["CIDALMACEN"].ToString() == dr["IdAlmacenAdminPAQ"].ToString());
                                        dr.BeginEdit();
                                        if (drExistenciaComercial != null)
                                            dr["Existencia"] = drExistenciaComercial["Exitencia"];
                                        else
                                            dr["Existencia"] = -100000;
                                        dr.EndEdit();
                                        dr.AcceptChanges();

                                        // Besides product, characteristic row and warehouse, the
                                        // write-back key includes all three characteristic value
                                        // ids.
                                        DataRow drOriginal = dtExistencias.AsEnumerable().FirstOrDefault(drO => drO["IdProducto"].ToString() == dr["IdProducto"].ToString()
                                             && drO["IdProductoCaracteristica"].ToString() == dr["IdProductoCaracteristica"].ToString()
                                             && drO["IdCaracteristicaCONTPAQ1"].ToString() == dr["IdCaracteristicaCONTPAQ1"].ToString()
                                             && drO["IdCaracteristicaCONTPAQ2"].ToString() == dr["IdCaracteristicaCONTPAQ2"].ToString()
                                             && drO["IdCaracteristicaCONTPAQ3"].ToString() == dr["IdCaracteristicaCONTPAQ3"].ToString()
                                             && drO["IdAlmacen"].ToString() == dr["IdAlmacen"].ToString());
                                        if (drOriginal != null)
                                        {
                                            drOriginal.BeginEdit();
                                            drOriginal["Existencia"] = dr["Existencia"];
                                            drOriginal.EndEdit();
                                            drOriginal.AcceptChanges();
                                        }
                                        else
                                            dtExistencias.ImportRow(dr);
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LNBitacoras.RegistrarError(Token, Sesion, ex, $"{ typeof(LNExistenciaProducto).Name}.ObtenerExistenciasCaracteristicas.cs");
                    }
                }

                // The same final test as the other all-company lists: the marker is dropped, and
                // Existencia must convert to an integer above zero.
                if (dtExistencias != null && dtExistencias.Rows.Count > 0)
                    lstExistenciasCaracteristicas.AddRange(dtExistencias.AsEnumerable().Where(dr => dr["Existencia"].ToString() != "-100000" && Convert.ToInt32(dr["Existencia"]) > 0).Select(dr => new EExistenciasProductoCaracteristica(dr)).ToList());
            }
            catch (Exception ex)
            {
                lstExistenciasCaracteristicas.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, $"{ typeof(LNExistenciaProducto).Name}.ObtenerExistenciasCaracteristicas.cs");
            }

            return lstExistenciasCaracteristicas;
        }

        /// <summary>
        /// Obtiene lista con existencias de caracteristicas de productos de una empresa
        /// </summary>
        /// <param name="Token">Token de conexion</param>
        /// <param name="Sesion">Datos de la sesion</param>
        /// <param name="IdEmpresa">Id de empresa para obtener existencias</param>
        /// <returns>Lista con existencias por caracteristicas</returns>
        public static List<EExistenciasProductoCaracteristica> ObtenerExistenciasCaracteristicasPorEmpresa(EToken Token, ESesion Sesion, int IdEmpresa)
        {
            // One company's characteristic stock. It is merged from the remote table when enabled
            // and otherwise copied in full from the local rows. The final list drops markers and
            // non-positive quantities.
            List<EExistenciasProductoCaracteristica> lstExistenciasCaracteristicas = new List<EExistenciasProductoCaracteristica>();

            try
            {
                DataTable dtExistencias = Productos.ObtenerExistenciasCaracteristicas(Token.IdLicencia, Token.IdUsuario, 1, IdEmpresa);
                dtExistencias.Columns["Existencia"].ReadOnly = false;

                EEmpresa Empresa = LNEmpresa.ObtenerEmpresa(Token, Sesion, IdEmpresa);
                // Starts as a table with no columns, so a failure before any assignment in the
                // inner try yields an empty list.
                DataTable dtExistenciasProductoCaracteristica = new DataTable();
                try
                {
                    if ((bool)LNConfiguracionesEmpresas.ObtenerValorConfiguracion(Token, Sesion, Empresa.IdEmpresa, "ConsultarExistenciasAdminPAQ")
                        && LNConfiguracion.ValidarConexionTransfer(Token, Sesion, Empresa, out IdeaTransferContPAQi.LicenciaIdeaTransfer licenciaIdeaTransfer).Exito)
                    {
                        var IdsProductosTransfer = dtExistencias.AsEnumerable().Where(dr => Convert.ToInt32(dr["IdProductoCONTPAQi"]) > 0 && Convert.ToInt32(dr["IdEmpresa"]) == Empresa.IdEmpresa).Select(dr => new { IdProducto = dr["IdProducto"].ToString(), IdProductoCONTPAQi = dr["IdProductoCONTPAQi"].ToString() }).Distinct();
                        CapasyCaracteristicasComercial capasyCaracteristicasComercial = new CapasyCaracteristicasComercial();
                        foreach (var dato in IdsProductosTransfer)
                        {
                            capasyCaracteristicasComercial.AgregarCaracteristicas(Token.IdLicencia, Token.IdUsuario, licenciaIdeaTransfer, Convert.ToInt32(dato.IdProductoCONTPAQi), Convert.ToInt32(dato.IdProducto), false, Empresa.IdEmpresa);
                        }

                        var dtProductosExistencias = Productos.ObtenerExistenciasCaracteristicas(Token.IdLicencia, Token.IdUsuario, 1, IdEmpresa).AsEnumerable().Where(dr => Convert.ToInt32(dr["IdProductoCONTPAQi"]) > 0 && Convert.ToInt32(dr["IdEmpresa"]) == Empresa.IdEmpresa);

                        if (dtProductosExistencias != null && dtProductosExistencias.Any())
                        {
                            dtExistenciasProductoCaracteristica = dtProductosExistencias.CopyToDataTable();

                            string IdLicenciaIdeaTransfer = IdeaTransfer.Configuracion.ObtenerLicenciaIdeaTransfer(Token.IdLicencia);
                            DataTable dtExistenciasProducto = IdeaTransferContPAQi.CapasCaracteristicas.GetExitenciaCaracteristica(licenciaIdeaTransfer);

                            // If the remote table has no CIDPRODUCTO column, the copied rows keep
                            // their local quantities and are still subject to the positive-stock
                            // test.
                            if (dtExistenciasProducto.Columns.Contains("CIDPRODUCTO"))
                            {
                                dtExistenciasProductoCaracteristica.Columns["Existencia"].ReadOnly = false;
                                foreach (DataRow dr in dtExistenciasProductoCaracteristica.Rows)
                                {
                                    DataRow drExistenciaComercial = dtExistenciasProducto.AsEnumerable().FirstOrDefault(drC => drC["CIDPRODUCTO"].ToString() == dr["IdProductoCONTPAQi"].ToString()
                                        && drC["CIDVALORCARACTERISTICA1"].ToString() == dr["IdCaracteristicaCONTPAQ1"].ToString()
                                        && drC["CIDVALORCARACTERISTICA2"].ToString() == dr["IdCaracteristicaCONTPAQ2"].ToString()
                                        && drC["CIDVALORCARACTERISTICA3"].ToString() == dr["IdCaracteristicaCONTPAQ3"].ToString()
                                        && drC["CIDALMACEN"].ToString() == dr["IdAlmacenAdminPAQ"].ToString());
                                    // Edits opened here are closed and committed together by the
                                    // table-level AcceptChanges after the loop.
                                    dr.BeginEdit();
                                    if (drExistenciaComercial != null)
                                        dr["Existencia"] = drExistenciaComercial["Exitencia"];
                                    else
                                        dr["Existencia"] = -100000;
                                }
                                dtExistenciasProductoCaracteristica.AcceptChanges();
                            }
                        }
                    }
                    else
                    {
                        // Clone first, so an empty local table yields an empty result with the
                        // right schema without calling CopyToDataTable on an empty sequence.
                        dtExistenciasProductoCaracteristica = dtExistencias.Clone();
                        if (dtExistencias.Rows.Count > 0)
                            dtExistenciasProductoCaracteristica = dtExistencias.AsEnumerable().Take(dtExistencias.Rows.Count).CopyToDataTable();
                    }
                }
                catch (Exception ex)
                {
                    LNBitacoras.RegistrarError(Token, Sesion, ex, $"{ typeof(LNExistenciaProducto).Name}.ObtenerExistenciasCaracteristicas.cs");
                }

                if (dtExistenciasProductoCaracteristica != null && dtExistenciasProductoCaracteristica.Rows.Count > 0)
                    lstExistenciasCaracteristicas.AddRange(dtExistenciasProductoCaracteristica.AsEnumerable().Where(dr => dr["Existencia"].ToString() != "-100000" && Convert.ToInt32(dr["Existencia"]) > 0).Select(dr => new EExistenciasProductoCaracteristica(dr)).ToList());
            }
            catch (Exception ex)
            {
                lstExistenciasCaracteristicas.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, $"{ typeof(LNExistenciaProducto).Name}.ObtenerExistenciasCaracteristicas.cs");
            }

            return lstExistenciasCaracteristicas;
        }

        /// <summary>
        /// Obtiene lista con las existencias por Caracteristica de un producto en específico
        /// </summary>
        /// <param name="Token">Token de conexion</param>
        /// <param name="Sesion">Datos de la sesion</param>
        /// <param name="IdProductoCaracteristica">Id de la Caracteristica del producto a obtener existencias</param>
        /// <returns>Objeto existencias por Caracteristica de un producto</returns>
        public static EExistenciasProductoCaracteristica ObtenerExistenciaCaracteristica(EToken Token, ESesion Sesion, int IdProductoCaracteristica, int IdAlmacen)
        {
            // One characteristic row in one warehouse. The remote call is narrowed to the product,
            // the remote warehouse and the three characteristic value ids, and the first matching
            // remote row replaces Existencia. A miss marks the row -100000, which empties the
            // filtered copy and makes CopyToDataTable throw, so the default entity is returned
            // after logging.
            EExistenciasProductoCaracteristica existenciaCaracteristica = new EExistenciasProductoCaracteristica();

            try
            {
                DataTable dtExistenciasCaracteristica = Productos.ExistenciaCaracteristica(Token.IdLicencia, Token.IdUsuario, IdAlmacen, IdProductoCaracteristica);
                DataRow drExistenciaCaracteristica = dtExistenciasCaracteristica.Rows[0];
                int.TryParse(drExistenciaCaracteristica["IdEmpresa"].ToString(), out int idEmpresa);
                EEmpresa Empresa = LNEmpresa.ObtenerEmpresa(Token, Sesion, idEmpresa);
                if ((bool)LNConfiguracionesEmpresas.ObtenerValorConfiguracion(Token, Sesion, Empresa.IdEmpresa, "ConsultarExistenciasAdminPAQ")
                    && LNConfiguracion.ValidarConexionTransfer(Token, Sesion, Empresa, out IdeaTransferContPAQi.LicenciaIdeaTransfer licenciaIdeaTransfer).Exito)
                {
                    // Every id is read before the remote call, and a DBNull in any of them throws
                    // InvalidCastException into the catch.
                    int idAlmacenAdminPAQ = Almacenes.ObtenerIdAlmacenAdminPAQ(Token.IdLicencia, Token.IdUsuario, IdAlmacen);
                    int IdProductoCONTPAQi = Convert.ToInt32(drExistenciaCaracteristica["IdProductoCONTPAQi"]);
                    int IdProducto = Convert.ToInt32(drExistenciaCaracteristica["IdProducto"]);
                    int idCaracteristicaCONTPAQ1 = Convert.ToInt32(drExistenciaCaracteristica["IdCaracteristicaCONTPAQ1"]);
                    int idCaracteristicaCONTPAQ2 = Convert.ToInt32(drExistenciaCaracteristica["IdCaracteristicaCONTPAQ2"]);
                    int idCaracteristicaCONTPAQ3 = Convert.ToInt32(drExistenciaCaracteristica["IdCaracteristicaCONTPAQ3"]);

                    CapasyCaracteristicasComercial capasyCaracteristicasComercial = new CapasyCaracteristicasComercial();
                    capasyCaracteristicasComercial.AgregarCaracteristicas(Token.IdLicencia, Token.IdUsuario, licenciaIdeaTransfer, IdProductoCONTPAQi, IdProducto, false, Empresa.IdEmpresa);

                    var dtExistenciaPorCaracteristica = Productos.ExistenciaCaracteristica(Token.IdLicencia, Token.IdUsuario, IdAlmacen, IdProductoCaracteristica);

                    // The narrowing arguments are passed to the remote call as strings.
                    DataTable dtProductoExistenciaComercial = IdeaTransferContPAQi.CapasCaracteristicas.GetExitenciaCaracteristica(licenciaIdeaTransfer, IdProductoCONTPAQi.ToString(), idAlmacenAdminPAQ.ToString(),
                        cidvaloratributocaracteristica1: idCaracteristicaCONTPAQ1.ToString(), cidvaloratributocaracteristica2: idCaracteristicaCONTPAQ2.ToString(), cidvaloratributocaracteristica3: idCaracteristicaCONTPAQ3.ToString());

                    // When the remote result has no CIDPRODUCTO column, Existencia keeps its local
                    // value, and the row passes the filter below unchanged.
                    if (dtProductoExistenciaComercial.Columns.Contains("CIDPRODUCTO") && dtExistenciaPorCaracteristica != null && dtExistenciaPorCaracteristica.Rows.Count > 0)
                    {
                        dtExistenciaPorCaracteristica.Columns["Existencia"].ReadOnly = false;
                        DataRow dr = dtExistenciaPorCaracteristica.Rows[0];
                        DataRow drExistenciaComercial = dtProductoExistenciaComercial.AsEnumerable().FirstOrDefault(drC => drC["CIDPRODUCTO"].ToString() == dr["IdProductoCONTPAQi"].ToString()
                            && drC["CIDVALORCARACTERISTICA1"].ToString() == dr["IdCaracteristicaCONTPAQ1"].ToString()
                            && drC["CIDVALORCARACTERISTICA2"].ToString() == dr["IdCaracteristicaCONTPAQ2"].ToString()
                            && drC["CIDVALORCARACTERISTICA3"].ToString() == dr["IdCaracteristicaCONTPAQ3"].ToString()
                            && drC["CIDALMACEN"].ToString() == dr["IdAlmacenAdminPAQ"].ToString());
                        dr.BeginEdit();
                        if (drExistenciaComercial != null)
                            dr["Existencia"] = drExistenciaComercial["Exitencia"];
                        else
                            dr["Existencia"] = -100000;
                        dr.EndEdit();
                        dr.AcceptChanges();                        
                    }

                    // A null reload gives a null count, which is not above zero, so the first
                    // result is cleared and the default entity is returned.
                    if (dtExistenciaPorCaracteristica?.Rows?.Count > 0)
                        dtExistenciasCaracteristica = dtExistenciaPorCaracteristica.AsEnumerable().Where(dr => dr["Existencia"].ToString() != "-100000").CopyToDataTable();
                    else
                        dtExistenciasCaracteristica.Clear();
                }

                if (dtExistenciasCaracteristica != null && dtExistenciasCaracteristica.Rows.Count > 0)
                    existenciaCaracteristica = new EExistenciasProductoCaracteristica(dtExistenciasCaracteristica.Rows[0]);
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, $"{ typeof(LNExistenciaProducto).Name}.ObtenerExistenciaCaracteristica.cs");
            }

            return existenciaCaracteristica;
        }
        #endregion

        /// <summary>
        /// Seller-and-warehouse stock from local tables only. The rows come from the five-argument
        /// ObtenerExistencias, and each entity gets false as its constructor flag.
        /// </summary>
        public static List<EExistenciasProducto> ObtenerExistenciasProductoVRPorVendedor(EToken Token, ESesion Sesion, EExistenciasProductoParametros parametros)
        {
            List<EExistenciasProducto> lstExistenciasProducto = new List<EExistenciasProducto>();

            try
            {
                // The literal 1 is passed as IdEstatusProducto.
                DataTable dtExistenciasPorAlmacen = ObtenerExistencias(Token.IdLicencia, Token.IdUsuario, parametros.IdAlmacen, parametros.IdVendedor, 1);

                if (dtExistenciasPorAlmacen != null && dtExistenciasPorAlmacen.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtExistenciasPorAlmacen.Rows)
                    {
                        lstExistenciasProducto.Add(new EExistenciasProducto(dr, false));
                    }
                }
            }
            catch (Exception ex)
            {
                lstExistenciasProducto.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, typeof(LNExistenciaProducto).Name + ".cs");
            }

            return lstExistenciasProducto;
        }

        /// <summary>
        /// Returns raw stock rows for one product and warehouse: from the remote inventory when
        /// existenciasAdminPAQ is true, otherwise from local queries. The product row supplies both
        /// the lookup code and the company. Exceptions are not caught here and reach the caller's
        /// catch.
        /// </summary>
        public static DataTable ObtenerExistencias(EToken Token, ESesion Sesion, int IdLicencia, int IdUsuario, int IdAlmacen, int IdProducto, bool existenciasAdminPAQ)
        {
            DataTable dtExistenciasPorAlmacen = new DataTable();
            int idAlmacenAdminPAQ = Almacenes.ObtenerIdAlmacenAdminPAQ(IdLicencia, IdUsuario, IdAlmacen);
            // A product id with no row makes Rows[0] throw IndexOutOfRangeException to the caller.
            DataRow drProducto = Productos.ObtenerProducto(IdLicencia, IdUsuario, IdProducto).Rows[0];
            // NumeroProducto is used when it is not empty, otherwise CodigoProducto. For example,
            // NumeroProducto "N5" with CodigoProducto "A-10" gives "N5".
            string codigoProducto = !string.IsNullOrEmpty(drProducto["NumeroProducto"].ToString()) ? drProducto["NumeroProducto"].ToString() : drProducto["CodigoProducto"].ToString();
            int idEmpresa = Convert.ToInt32(drProducto["IdEmpresa"]);
            EEmpresa Empresa = LNEmpresa.ObtenerEmpresa(Token, Sesion, idEmpresa);
            // The license is built directly from the company's transfer fields, without
            // ValidarConexionTransfer. GUID becomes an empty string when GUIDDSLComercialPremium
            // is null, and EnviarIdEmpresaEnToken is true only when NumeroProductoTransfer equals
            // "2".
            if (existenciasAdminPAQ)
            {
                // Inicializar el token con todos los datos requeridos para consultar en servidor
                IdeaTransferContPAQi.LicenciaIdeaTransfer licenciaIdeaTransfer = new IdeaTransferContPAQi.LicenciaIdeaTransfer()
                {
                    Licencia = Empresa.LicenciaTransfer,
                    BaseDatos = Empresa.NombreBDTransfer,
                    IdProducto = Empresa.NumeroProductoTransfer,
                    IdEmpresa = Empresa.IdEmpresaTransfer.ToString(),
                    GUID = Empresa?.GUIDDSLComercialPremium == null ? "" : Empresa?.GUIDDSLComercialPremium.ToString(),
                    EnviarIdEmpresaEnToken = Empresa.NumeroProductoTransfer == "2"
                };

                dtExistenciasPorAlmacen = IdeaTransferContPAQi.Inventario.ObtenerExistenciaProducto(licenciaIdeaTransfer, cidalmacen: idAlmacenAdminPAQ, codigoProducto: codigoProducto);

                // An empty first result triggers a second call with the same warehouse and code
                // plus an explicit cnumeroproducto argument. Its result is returned whatever its
                // size.
                if (dtExistenciasPorAlmacen.Rows.Count == 0)
                    dtExistenciasPorAlmacen = IdeaTransferContPAQi.Inventario.ObtenerExistenciaProducto(licenciaIdeaTransfer, cidalmacen: idAlmacenAdminPAQ, cnumeroproducto: "", codigoProducto: codigoProducto);
            }
            else
            {
                // A null, empty or whitespace code falls back to all stock of the warehouse;
                // otherwise the search by code also takes the company.
                if (!string.IsNullOrWhiteSpace(codigoProducto))
                    dtExistenciasPorAlmacen = Productos.ObtenerExistenciasPorNumeroCodigoProductoPorAlmacenLike(IdLicencia, IdUsuario, IdAlmacen, codigoProducto, idEmpresa);
                else
                    dtExistenciasPorAlmacen = Productos.ObtenerExistenciasPorAlmacen(IdLicencia, IdUsuario, IdAlmacen);
            }
            return dtExistenciasPorAlmacen;
        }

        /// <summary>
        /// Returns raw stock rows for one product without a warehouse argument. On the remote path,
        /// remote rows in warehouses listed by ObtenerAlmacenesSinAlmacenesAppVR are dropped, and
        /// the rest are summed per warehouse and product. On the local path, the code or the full
        /// list is queried. Exceptions reach the caller.
        /// </summary>
        public static DataTable ObtenerExistencias(EToken Token, ESesion Sesion, int IdLicencia, int IdUsuario, int IdProducto, bool existenciasAdminPAQ)
        {

            DataTable dtAlmacenes = Almacenes.ObtenerAlmacenesSinAlmacenesAppVR(IdLicencia, IdUsuario);
            DataTable dtExistComercial = new DataTable();
            DataRow drProducto = Productos.ObtenerProducto(IdLicencia, IdUsuario, IdProducto).Rows[0];
            string codigoProducto = !string.IsNullOrEmpty(drProducto["NumeroProducto"].ToString()) ? drProducto["NumeroProducto"].ToString() : drProducto["CodigoProducto"].ToString();

            if (existenciasAdminPAQ)
            {
                int idEmpresa = Convert.ToInt32(drProducto["IdEmpresa"]);
                EEmpresa Empresa = LNEmpresa.ObtenerEmpresa(Token, Sesion, idEmpresa);

                // Inicializar el token con todos los datos requeridos para consultar en servidor
                IdeaTransferContPAQi.LicenciaIdeaTransfer licenciaIdeaTransfer = new IdeaTransferContPAQi.LicenciaIdeaTransfer()
                {
                    Licencia = Empresa.LicenciaTransfer,
                    BaseDatos = Empresa.NombreBDTransfer,
                    IdProducto = Empresa.NumeroProductoTransfer,
                    IdEmpresa = Empresa.IdEmpresaTransfer.ToString(),
                    GUID = Empresa?.GUIDDSLComercialPremium == null ? "" : Empresa?.GUIDDSLComercialPremium.ToString(),
                    EnviarIdEmpresaEnToken = Empresa.NumeroProductoTransfer == "2"
                };

                // No warehouse filter is passed to this call, only the product code.
                dtExistComercial = IdeaTransferContPAQi.Inventario.ObtenerExistenciaProducto(licenciaIdeaTransfer, codigoProducto: codigoProducto);
                // Keeps remote rows whose warehouse id is not in dtAlmacenes, comparing both as
                // Int32. It then groups by warehouse id, code and name plus product id, code and
                // description, and sums Existencia as decimal. For example, two rows for warehouse
                // 4 and product 10 holding 3 and 2.5 become one row holding 5.5. If no row
                // survives, CopyToDataTable throws InvalidOperationException.
                var dtExistComercialFiltered = dtExistComercial.AsEnumerable().Where(dr => !dtAlmacenes.AsEnumerable().Any(drA => Convert.ToInt32(drA["IdAlmacenAdminPAQ"]) == Convert.ToInt32(dr["CIDALMACEN"]))).GroupBy(dr => (CIDALMACEN: dr["CIDALMACEN"], CCODIGOALMACEN: dr["CCODIGOALMACEN"], CNOMBREALMACEN: dr["CNOMBREALMACEN"], CIDPRODUCTO: dr["CIDPRODUCTO"], codigoproducto: dr["codigoproducto"], descripcion: dr["descripcion"])).Select(g =>
                {
                    // NewRow takes dtExistComercial's schema, so the summed rows have the same
                    // columns, with only the listed ones set.
                    DataRow newRow = dtExistComercial.NewRow();
                    newRow["CIDALMACEN"] = g.Key.CIDALMACEN;
                    newRow["CCODIGOALMACEN"] = g.Key.CCODIGOALMACEN;
                    newRow["CNOMBREALMACEN"] = g.Key.CNOMBREALMACEN;
                    newRow["CIDPRODUCTO"] = g.Key.CIDPRODUCTO;
                    newRow["codigoproducto"] = g.Key.codigoproducto;
                    newRow["descripcion"] = g.Key.descripcion;
                    newRow["Existencia"] = g.Sum(a => Convert.ToDecimal(a["Existencia"]));
                    return newRow;
                }).CopyToDataTable();
                dtExistComercial = dtExistComercialFiltered.Copy();
            }
            else
            {
                // A null, empty or whitespace code falls back to the product list with stock
                // instead of the search by code.
                if (!string.IsNullOrWhiteSpace(codigoProducto))
                    dtExistComercial = Productos.ObtenerExistenciasPorNumeroCodigoProductoSinAlmacenesAppVR(IdLicencia, IdUsuario, codigoProducto);
                else
                    dtExistComercial = Productos.ObtenerProductosConExistenciaSinAlmacenesAppVR(IdLicencia, IdUsuario);
            }
            return dtExistComercial;
        }

        /// <summary>
        /// Pass-through to the seller-and-warehouse stock query; the empty table created first is
        /// replaced by the query result.
        /// </summary>
        public static DataTable ObtenerExistencias(int IdLicencia, int IdUsuario, int IdAlmacen, int IdVendedor, int IdEstatusProducto)
        {
            DataTable dtExistenciasPorAlmacen = new DataTable();
            dtExistenciasPorAlmacen = Productos.ObtenerExistenciasAppVRPorVendedor(IdLicencia, IdUsuario, IdAlmacen, IdVendedor, IdEstatusProducto);
            return dtExistenciasPorAlmacen;
        }
    }
}
