/*
 * Copies product characteristics and inventory layers from the CONTPAQ side into the POS tables
 * for one product at a time. On its first call, AgregarCapasyCaracteristicas loads both sides into
 * DataTables and indexes them in dictionaries keyed by product id or by CONTPAQ id. For each
 * CONTPAQ characteristic row of the product, it resolves up to three characteristic types and
 * values to POS ids, creating and marking any that are missing, and then links the POS product to
 * that combination. It then creates POS layers for lots or series that have no matching POS layer.
 * Created ids are written back into the dictionaries, so one instance reused across products never
 * creates the same type, value or layer twice.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxdeRex.LogicaNegocios.Sincronizaciones
{
    /// <summary>
    /// One instance is meant to serve a whole run of products, because its caches are loaded once
    /// and then grow as items are created.
    /// </summary>
    public class CapasyCaracteristicas
    {
        #region Parametros
        /// <summary>
        /// These four values are passed unchanged to every load and insert call in this class.
        /// </summary>
        private IdeaTransferContPAQi.LicenciaIdeaTransfer LicenciaIdeaTransfer { get; set; }
        private int IdLicencia { get; set; }
        private int IdUsuario { get; set; }
        private int IdEmpresa { get; set; }
        #endregion
        #region DTCapasyCaracteristicas
        /// <summary>
        /// CONTPAQ characteristic and layer rows, grouped by CIDPRODUCTO as text. Each list keeps
        /// the rows in table order.
        /// </summary>
        DataTable dtCaractisticasProducto = null;
        DataTable dtCapasProducto = null;
        Dictionary<string, List<DataRow>> dicCaracticasProducto = null;
        Dictionary<string, List<DataRow>> dicCapas = null; 
        #endregion
        #region DTCapasyCaracteristicasPOS
        /// <summary>
        /// POS characteristic and layer rows, grouped by the POS IdProducto as text.
        /// dicCapasProductoPOS also receives layers created during the run.
        /// </summary>
        DataTable dtCaracteristicasProductoPOS = null;
        DataTable dtCapasProductoPOS = null;
        Dictionary<string, List<DataRow>> dicCaracteristicasProductoPOS = null;
        Dictionary<string, List<DataRow>> dicCapasProductoPOS = null;
        #endregion
        #region DTTiposCaracteristicasyCaracteristicasPOS
        /// <summary>
        /// POS types and values, keyed by their CONTPAQ id, so a CONTPAQ id maps straight to the
        /// POS row holding the POS id.
        /// </summary>
        DataTable dtTiposCaracteristicasPOS = null;
        DataTable dtCaracteristicasPOS = null;
        Dictionary<int, DataRow> dicTiposCaracteristicasPOS = null;
        Dictionary<int, DataRow> dicCaracteristicasPOS = null; 
        #endregion

        #region TiposCaracteristicasCONPAQ
        /// <summary>
        /// CONTPAQ characteristic rows keyed by CIDPADRECARACTERISTICA. They are used only to find
        /// a name when a missing type has to be created.
        /// </summary>
        DataTable dtTiposCaracteristicasCONTPAQ = null;
        Dictionary<int, DataRow> dicTiposCaracteristicasCONTPAQ = null;
        #endregion
        public CapasyCaracteristicas(IdeaTransferContPAQi.LicenciaIdeaTransfer licenciaIdeaTransfer, int idLicencia, int idUsuario, int idEmpresa)
        {
            LicenciaIdeaTransfer = licenciaIdeaTransfer;
            IdLicencia = idLicencia;
            IdUsuario = idUsuario;
            IdEmpresa = idEmpresa;
        }

        #region MetodosDePreaparacion
        /// <summary>
        /// Loads the CONTPAQ and POS characteristic and layer tables and groups each table by its
        /// product id column. Nothing in the class reloads them later, so changes made outside this
        /// object after the first call are not seen.
        /// </summary>
        void PrepararCapasyCaracteristicas()
        {
            dtCaractisticasProducto = IdeaTransferContPAQi.CapasCaracteristicas.GetCaracteristicasProducto(LicenciaIdeaTransfer, "", "", "", 0);
            dtCapasProducto = IdeaTransferContPAQi.CapasCaracteristicas.GetExitenciaProductoCapa(LicenciaIdeaTransfer, "", "", "", "", "", "", "", "", 0);
            dicCaracticasProducto = new Dictionary<string, List<DataRow>>();
            dicCapas = new Dictionary<string, List<DataRow>>();
            // Grouping example: three rows with CIDPRODUCTO 15 become key "15" with a list of
            // three rows. A later row with a new id starts a new one-row list.
            foreach (DataRow drs in dtCaractisticasProducto.Rows)
            {
                if (dicCaracticasProducto.ContainsKey(drs["CIDPRODUCTO"].ToString()))
                {
                    dicCaracticasProducto[drs["CIDPRODUCTO"].ToString()].Add(drs);
                }
                else
                {
                    List<DataRow> lDr = new List<DataRow>();
                    lDr.Add(drs);
                    dicCaracticasProducto[drs["CIDPRODUCTO"].ToString()] = lDr;
                }
            }
            foreach (DataRow drc in dtCapasProducto.Rows)
            {
                if (dicCapas.ContainsKey(drc["CIDPRODUCTO"].ToString()))
                {
                    dicCapas[drc["CIDPRODUCTO"].ToString()].Add(drc);
                }
                else
                {
                    List<DataRow> lDr = new List<DataRow>();
                    lDr.Add(drc);
                    dicCapas[drc["CIDPRODUCTO"].ToString()] = lDr;
                }
            }
            // The POS tables are grouped by IdProducto, which is the POS product id. The layer
            // lookup later searches them with the IdProducto argument, not with the CONTPAQ id.
            dtCaracteristicasProductoPOS = ProductosCaracteristicas.ObtenerProductosCaracteristicas(IdLicencia, IdUsuario, IdEmpresa);
            dtCapasProductoPOS = ProductosCapas.ObtenerProductosCapasPorEmpresa(IdLicencia, IdUsuario, IdEmpresa);
            dicCaracteristicasProductoPOS = new Dictionary<string, List<DataRow>>();
            dicCapasProductoPOS = new Dictionary<string, List<DataRow>>();
            foreach (DataRow drPc in dtCaracteristicasProductoPOS.Rows)
            {
                if (dicCaracteristicasProductoPOS.ContainsKey(drPc["IdProducto"].ToString()))
                {
                    dicCaracteristicasProductoPOS[drPc["IdProducto"].ToString()].Add(drPc);
                }
                else
                {
                    List<DataRow> lDr = new List<DataRow>();
                    lDr.Add(drPc);
                    dicCaracteristicasProductoPOS[drPc["IdProducto"].ToString()] = lDr;
                }
            }
            foreach (DataRow drcP in dtCapasProductoPOS.Rows)
            {
                if (dicCapasProductoPOS.ContainsKey(drcP["IdProducto"].ToString()))
                {
                    dicCapasProductoPOS[drcP["IdProducto"].ToString()].Add(drcP);
                }
                else
                {
                    List<DataRow> lDr = new List<DataRow>();
                    lDr.Add(drcP);
                    dicCapasProductoPOS[drcP["IdProducto"].ToString()] = lDr;
                }
            }
        }
        /// <summary>
        /// Builds the CONTPAQ-id lookups for POS types and values, and the name lookup for CONTPAQ
        /// types.
        /// </summary>
        void PrepararTiposCaracteristicas()
        {
            #region POS
            dtTiposCaracteristicasPOS= TiposCaracteristicas.ObtenerTiposCaracteristicas(IdLicencia, IdUsuario, IdEmpresa);
            dtCaracteristicasPOS= IxdeRex.Caracteristicas.ObtenerCaracteristicas(IdLicencia, IdUsuario, IdEmpresa);
            dicTiposCaracteristicasPOS = new Dictionary<int, DataRow>();
            dicCaracteristicasPOS = new Dictionary<int, DataRow>();
            // POS types with no CONTPAQ id are skipped because they cannot be matched. If two rows
            // carry the same CONTPAQ id, only the first is kept.
            foreach (DataRow drTPos in dtTiposCaracteristicasPOS.Rows)
            {
                if (drTPos["IdTipoCaracteristicaCONTPAQ"] != DBNull.Value)
                {
                    if (!dicTiposCaracteristicasPOS.ContainsKey(Convert.ToInt32(drTPos["IdTipoCaracteristicaCONTPAQ"])))
                    {
                        dicTiposCaracteristicasPOS[Convert.ToInt32(drTPos["IdTipoCaracteristicaCONTPAQ"])] = drTPos;
                    }
                }
            }
            // The same rule applies to values: rows with a null IdCaracteristicaCONTPAQ are
            // skipped, and the first row wins for each CONTPAQ id.
            foreach (DataRow drCPos in dtCaracteristicasPOS.Rows)
            {
                if (drCPos["IdCaracteristicaCONTPAQ"] != DBNull.Value)
                {
                    if (!dicCaracteristicasPOS.ContainsKey(Convert.ToInt32(drCPos["IdCaracteristicaCONTPAQ"])))
                    {
                        dicCaracteristicasPOS[Convert.ToInt32(drCPos["IdCaracteristicaCONTPAQ"])] = drCPos;
                    }
                }
            } 
            #endregion
            #region CONTPAQ
            dtTiposCaracteristicasCONTPAQ= IdeaTransferContPAQi.CapasCaracteristicas.GetCaracteristicas(LicenciaIdeaTransfer, "", 0);
            dicTiposCaracteristicasCONTPAQ = new Dictionary<int, DataRow>();
            foreach (DataRow drT in dtTiposCaracteristicasCONTPAQ.Rows)
            {
                if (drT["CIDPADRECARACTERISTICA"] != DBNull.Value)
                {
                    if (!dicTiposCaracteristicasCONTPAQ.ContainsKey(Convert.ToInt32(drT["CIDPADRECARACTERISTICA"])))
                    {
                        dicTiposCaracteristicasCONTPAQ[Convert.ToInt32(drT["CIDPADRECARACTERISTICA"])] = drT;
                    }
                }
            } 
            #endregion
        }
        #endregion
        #region Proceso
        /// <summary>
        /// dr is the CONTPAQ product row, whose idproducto selects the source characteristics and
        /// layers. IdProducto is the POS product that receives them. nuevoProducto decides whether
        /// an existing link to the same characteristic combination is looked for before one is
        /// inserted.
        /// </summary>
        public void AgregarCapasyCaracteristicas(DataRow dr,DataRow drPOS,int IdProducto,bool nuevoProducto)
        {
            // Lazy load on the first call. The null check on this one table gates all four
            // product-level caches, since PrepararCapasyCaracteristicas fills them together.
            if (dtCaractisticasProducto == null)
            {
                PrepararCapasyCaracteristicas();
            }
            // The same lazy load applies to the type and value lookups, which are likewise filled
            // together.
            if (dtTiposCaracteristicasPOS==null)
            {
                PrepararTiposCaracteristicas();
            }
            // A product with no CONTPAQ characteristic rows skips this block and goes on to the
            // layers.
            if (dicCaracticasProducto.TryGetValue(dr["idproducto"].ToString(),out List<DataRow>caracteristicas))
            {
                if (caracteristicas.Count > 0)
                {
                    foreach (DataRow drC in caracteristicas)
                    {
                        // Each source row has three type/value slots, and a zero id marks an
                        // unused slot. Convert.ToInt32 throws on DBNull, so these columns must
                        // hold numbers.
                        var CIDTIPOCARACTERISTICA1 = Convert.ToInt32(drC["CIDPADRECARACTERISTICA1"]);
                        var CIDTIPOCARACTERISTICA2 = Convert.ToInt32(drC["CIDPADRECARACTERISTICA2"]);
                        var CIDTIPOCARACTERISTICA3= Convert.ToInt32(drC["CIDPADRECARACTERISTICA3"]);

                        var CIDCARACTERISTICA1 = Convert.ToInt32(drC["CIDVALORCARACTERISTICA1"]);
                        var CIDCARACTERISTICA2 = Convert.ToInt32(drC["CIDVALORCARACTERISTICA2"]);
                        var CIDCARACTERISTICA3= Convert.ToInt32(drC["CIDVALORCARACTERISTICA3"]);

                        // POS ids stay 0 for any slot left unused, and the zeros are turned into
                        // nulls when the link is written.
                        var TipoCaracteristica1 = 0; var TipoCaracteristica2 = 0; var TipoCaracteristica3 = 0;

                        var Caracteristica1 = 0; var Caracteristica2 = 0; var Caracteristica3 = 0;

                        int idProductoCarac = 0;
                        #region TipoCaracteristicas
                        // Type resolution for slot 1. Example: CONTPAQ type 7 has no POS type yet,
                        // so a type is created, its POS id is marked against 7, and a row holding
                        // both ids is added to the dictionary. A later row with type 7 then takes
                        // the else branch and reuses that id.
                        if (CIDTIPOCARACTERISTICA1 != 0)
                        {
                            if (!dicTiposCaracteristicasPOS.ContainsKey(CIDTIPOCARACTERISTICA1))
                            {
                                // The name comes from the CONTPAQ row for this type. If no row
                                // exists, the id itself is used as text, so type 7 would be named
                                // "7".
                                var nombreCar = (dicTiposCaracteristicasCONTPAQ.TryGetValue(CIDTIPOCARACTERISTICA1, out DataRow drTipoCar1) ? drTipoCar1 : null)?["CNOMBRECARACTERISTICA"].ToString() ?? String.Format("{0}", CIDTIPOCARACTERISTICA1);
                                TipoCaracteristica1 = TiposCaracteristicas.AgregarTipoCaracteristicaRetId(IdLicencia, IdUsuario, nombreCar, IdEmpresa);
                                TiposCaracteristicas.MarcarTipoCaracteristicaEnviadoACONTPAQ(IdLicencia, IdUsuario, TipoCaracteristica1, CIDTIPOCARACTERISTICA1, true);
                                // NewRow only borrows the table's schema; the row is placed in the
                                // dictionary and never added to the table's Rows.
                                var Dr = dtTiposCaracteristicasPOS.NewRow();
                                Dr["IdTipoCaracteristica"] = TipoCaracteristica1;
                                Dr["IdTipoCaracteristicaCONTPAQ"] = CIDTIPOCARACTERISTICA1;
                                dicTiposCaracteristicasPOS.Add(CIDTIPOCARACTERISTICA1, Dr);
                            }
                            else
                            {
                                // An already mapped type reuses its POS id, with no insert or mark
                                // call.
                                TipoCaracteristica1 = Convert.ToInt32(dicTiposCaracteristicasPOS[CIDTIPOCARACTERISTICA1]["IdTipoCaracteristica"]);
                            }
                        }
                        // Slot 2 follows the same rules as slot 1.
                        if (CIDTIPOCARACTERISTICA2 != 0)
                        {
                            if (!dicTiposCaracteristicasPOS.ContainsKey(CIDTIPOCARACTERISTICA2))
                            {
                                var nombreCar = (dicTiposCaracteristicasCONTPAQ.TryGetValue(CIDTIPOCARACTERISTICA2, out DataRow drTipoCar2) ? drTipoCar2 : null)?["CNOMBRECARACTERISTICA"].ToString() ?? String.Format("{0}", CIDTIPOCARACTERISTICA2);
                                TipoCaracteristica2 = TiposCaracteristicas.AgregarTipoCaracteristicaRetId(IdLicencia,IdUsuario,nombreCar, IdEmpresa);
                                TiposCaracteristicas.MarcarTipoCaracteristicaEnviadoACONTPAQ(IdLicencia, IdUsuario, TipoCaracteristica2, CIDTIPOCARACTERISTICA2, true);
                                var Dr = dtTiposCaracteristicasPOS.NewRow();
                                Dr["IdTipoCaracteristica"] = TipoCaracteristica2;
                                Dr["IdTipoCaracteristicaCONTPAQ"] = CIDTIPOCARACTERISTICA2;
                                dicTiposCaracteristicasPOS.Add(CIDTIPOCARACTERISTICA2, Dr);
                            }
                            else
                            {
                                TipoCaracteristica2 = Convert.ToInt32(dicTiposCaracteristicasPOS[CIDTIPOCARACTERISTICA2]["IdTipoCaracteristica"]);
                            }
                        }
                        // Slot 3 follows the same rules as slot 1.
                        if (CIDTIPOCARACTERISTICA3 != 0)
                        {
                            if (!dicTiposCaracteristicasPOS.ContainsKey(CIDTIPOCARACTERISTICA3))
                            {
                                var nombreCar = (dicTiposCaracteristicasCONTPAQ.TryGetValue(CIDTIPOCARACTERISTICA3, out DataRow drTipoCar3) ? drTipoCar3 : null)?["CNOMBRECARACTERISTICA"].ToString() ?? String.Format("{0}", CIDTIPOCARACTERISTICA3);
                                TipoCaracteristica3 = TiposCaracteristicas.AgregarTipoCaracteristicaRetId(IdLicencia, IdUsuario, nombreCar, IdEmpresa);
                                TiposCaracteristicas.MarcarTipoCaracteristicaEnviadoACONTPAQ(IdLicencia, IdUsuario, TipoCaracteristica3, CIDTIPOCARACTERISTICA3, true);
                                var Dr = dtTiposCaracteristicasPOS.NewRow();
                                Dr["IdTipoCaracteristica"] = TipoCaracteristica3;
                                Dr["IdTipoCaracteristicaCONTPAQ"] = CIDTIPOCARACTERISTICA3;
                                dicTiposCaracteristicasPOS.Add(CIDTIPOCARACTERISTICA3, Dr);
                            }
                            else
                            {
                                TipoCaracteristica3 = Convert.ToInt32(dicTiposCaracteristicasPOS[CIDTIPOCARACTERISTICA3]["IdTipoCaracteristica"]);
                            }
                        }
                        #endregion
                        #region Caracteristicas
                        // Value resolution for slot 1. A missing value is created under the POS
                        // type resolved for the same slot, using that slot's CNEMO and CVALOR
                        // text. It is then cached by its CONTPAQ id, so later rows and products
                        // reuse it.
                        if (CIDCARACTERISTICA1 != 0)
                        {
                            if (!dicCaracteristicasPOS.ContainsKey(CIDCARACTERISTICA1))
                            {
                                Caracteristica1 = IxdeRex.Caracteristicas.AgregarCaracteristicaRetId(IdLicencia, IdUsuario, TipoCaracteristica1, drC["CNEMOCARACTERISTICA1"].ToString(), drC["CVALORCARACTERISTICA1"].ToString());
                                IxdeRex.Caracteristicas.MarcarCaracteristicaEnviadoACONTPAQ(IdLicencia, IdUsuario, Caracteristica1, CIDCARACTERISTICA1, true);
                                var Dr = dtCaracteristicasPOS.NewRow();
                                Dr["IdCaracteristica"] = Caracteristica1;
                                Dr["IdCaracteristicaCONTPAQ"] = CIDCARACTERISTICA1;
                                dicCaracteristicasPOS.Add(CIDCARACTERISTICA1, Dr);
                            }
                            else
                            {
                                Caracteristica1 = Convert.ToInt32(dicCaracteristicasPOS[CIDCARACTERISTICA1]["IdCaracteristica"]);
                            }
                        }
                        // Slot 2 follows the same rules, using TipoCaracteristica2 and the slot-2
                        // columns.
                        if (CIDCARACTERISTICA2 != 0)
                        {
                            if (!dicCaracteristicasPOS.ContainsKey(CIDCARACTERISTICA2))
                            {
                                Caracteristica2 = IxdeRex.Caracteristicas.AgregarCaracteristicaRetId(IdLicencia, IdUsuario, TipoCaracteristica2, drC["CNEMOCARACTERISTICA2"].ToString(), drC["CVALORCARACTERISTICA2"].ToString());
                                IxdeRex.Caracteristicas.MarcarCaracteristicaEnviadoACONTPAQ(IdLicencia, IdUsuario, Caracteristica2, CIDCARACTERISTICA2, true);
                                var Dr = dtCaracteristicasPOS.NewRow();
                                Dr["IdCaracteristica"] = Caracteristica2;
                                Dr["IdCaracteristicaCONTPAQ"] = CIDCARACTERISTICA2;
                                dicCaracteristicasPOS.Add(CIDCARACTERISTICA2, Dr);
                            }
                            else
                            {
                                Caracteristica2 = Convert.ToInt32(dicCaracteristicasPOS[CIDCARACTERISTICA2]["IdCaracteristica"]);
                            }
                        }
                        // Slot 3 follows the same rules, using TipoCaracteristica3 and the slot-3
                        // columns.
                        if (CIDCARACTERISTICA3 != 0)
                        {
                            if (!dicCaracteristicasPOS.ContainsKey(CIDCARACTERISTICA3))
                            {
                                Caracteristica3 = IxdeRex.Caracteristicas.AgregarCaracteristicaRetId(IdLicencia, IdUsuario, TipoCaracteristica3, drC["CNEMOCARACTERISTICA3"].ToString(), drC["CVALORCARACTERISTICA3"].ToString());
                                IxdeRex.Caracteristicas.MarcarCaracteristicaEnviadoACONTPAQ(IdLicencia, IdUsuario, Caracteristica3, CIDCARACTERISTICA3, true);
                                var Dr = dtCaracteristicasPOS.NewRow();
                                Dr["IdCaracteristica"] = Caracteristica3;
                                Dr["IdCaracteristicaCONTPAQ"] = CIDCARACTERISTICA3;
                                dicCaracteristicasPOS.Add(CIDCARACTERISTICA3, Dr);
                            }
                            else
                            {
                                Caracteristica3 = Convert.ToInt32(dicCaracteristicasPOS[CIDCARACTERISTICA3]["IdCaracteristica"]);
                            }
                        }
                        #endregion
                        #region ProductoCaracteristica
                        // For a new product, a link is inserted for every source row without
                        // checking. Example: values 12, 0, 0 are sent as 12, null, null.
                        if (nuevoProducto)
                        {
                            idProductoCarac = ProductosCaracteristicas.AgregarProductoCaracteristicaRetId(IdLicencia, IdUsuario, IdProducto, Caracteristica1 != 0 ? Caracteristica1 : (int?)null, Caracteristica2 != 0 ? Caracteristica2 : (int?)null, Caracteristica3 != 0 ? Caracteristica3 : (int?)null, 0, "");
                            ProductosCaracteristicas.MarcarProductoCaracteristicaEnviadoACONTPAQ(IdLicencia, IdUsuario, idProductoCarac, 0, true);
                        }
                        else
                        {
                            // For an existing product, the link with the same value combination is
                            // looked up first and a new one is inserted only if none is found. If
                            // several match, the first row's id is used. Either way the link is
                            // marked with 0 as its CONTPAQ id.
                            var dtPC = ProductosCaracteristicas.ObtenerProductosCaracteristicasPorIdCaracteristicas(IdLicencia, IdUsuario, IdProducto, Caracteristica1 != 0 ? Caracteristica1 : (int?)null, Caracteristica2 != 0 ? Caracteristica2 : (int?)null, Caracteristica3 != 0 ? Caracteristica3 : (int?)null);
                            if (dtPC.Rows.Count == 0)
                            {
                                idProductoCarac = ProductosCaracteristicas.AgregarProductoCaracteristicaRetId(IdLicencia, IdUsuario, IdProducto, Caracteristica1 != 0 ? Caracteristica1 : (int?)null, Caracteristica2 != 0 ? Caracteristica2 : (int?)null, Caracteristica3 != 0 ? Caracteristica3 : (int?)null, 0, "");
                                ProductosCaracteristicas.MarcarProductoCaracteristicaEnviadoACONTPAQ(IdLicencia, IdUsuario, idProductoCarac, 0, true);
                            }
                            else
                            {
                                idProductoCarac = Convert.ToInt32(dtPC.Rows[0]["IdProductoCaracteristica"]);
                                ProductosCaracteristicas.MarcarProductoCaracteristicaEnviadoACONTPAQ(IdLicencia, IdUsuario, idProductoCarac, 0, true);
                            }
                        }
                        #endregion
                    }
                }

            }
            // Layers are handled independently of the characteristics above. A product with no
            // CONTPAQ layer rows ends here.
            if (dicCapas.TryGetValue(dr["idproducto"].ToString(), out List<DataRow> capas))
            {
                if (capas.Count > 0)
                {
                    foreach (DataRow drC in capas)
                    {
                        // A layer is identified by its serial id when that is nonzero, otherwise
                        // by its layer id. Example: CIDSERIE 0 with CIDCAPA 45 gives 45, while
                        // CIDSERIE 9 gives 9.
                        var cIdCapa= Convert.ToInt32(drC["CIDCAPA"]);
                        var cIdSerie= Convert.ToInt32(drC["CIDSERIE"]);
                        var idProductoCapa = 0;

                        // Rows where both ids are zero have nothing to identify them and are
                        // skipped.
                        if (cIdSerie!=0|| cIdCapa!=0)
                        {
                            if (dicCapasProductoPOS.TryGetValue(IdProducto.ToString(),out List<DataRow>capasProductoPos))
                            {
                                // An existing store layer is matched by comparing its
                                // IdCapaCONTPAQ, as text, with the id it is stored under: the
                                // serial id when nonzero, otherwise the layer id.
                                DataRow drCapasPOS = capasProductoPos.AsEnumerable().Where(c => (c["IdCapaCONTPAQ"] != DBNull.Value && c["IdCapaCONTPAQ"].ToString() == (cIdSerie != 0 ? cIdSerie : cIdCapa).ToString())).FirstOrDefault();
                                // A layer that already exists in POS is left untouched. Only
                                // unmatched layers are inserted and marked.
                                if (drCapasPOS==null)
                                {
                                    // The three dates go through Convert.ToDateTime and CNUMADUANA
                                    // through Convert.ToInt32, so those columns must hold values
                                    // for the insert to succeed.
                                    idProductoCapa = ProductosCapas.AgregarProductoCapaRetId(IdLicencia, IdUsuario, IdProducto, drC["CNUMEROSERIE"].ToString(), drC["CNUMEROLOTE"].ToString(), drC["CPEDIMENTO"].ToString(), Convert.ToDateTime(drC["CFECHAPEDIMENTO"]), Convert.ToDateTime(drC["CFECHAFABRICACION"]), Convert.ToDateTime(drC["CFECHACADUCIDAD"]), Convert.ToInt32(drC["CNUMADUANA"]), drC["CADUANA"].ToString(), drC["CCLAVESAT"].ToString());
                                    ProductosCapas.MarcarProductoCapaEnviadoACONTPAQ(IdLicencia, IdUsuario, idProductoCapa, cIdSerie != 0 ? cIdSerie : cIdCapa, true);
                                    DataRow drCapasPOSAux = dtCapasProductoPOS.NewRow();
                                    drCapasPOSAux["IdProductoCapa"]= idProductoCapa;
                                    drCapasPOSAux["IdCapaCONTPAQ"]= cIdSerie != 0 ? cIdSerie : cIdCapa;
                                    // Adding the new row to the cached list lets a repeated serial
                                    // or layer id, in this call or a later one, match it instead
                                    // of being inserted again.
                                    capasProductoPos.Add(drCapasPOSAux);
                                }
                            }
                            else
                            {
                                // The POS product has no layers cached yet, so the layer is
                                // inserted and marked exactly as above.
                                idProductoCapa = ProductosCapas.AgregarProductoCapaRetId(IdLicencia, IdUsuario, IdProducto, drC["CNUMEROSERIE"].ToString(), drC["CNUMEROLOTE"].ToString(), drC["CPEDIMENTO"].ToString(), Convert.ToDateTime(drC["CFECHAPEDIMENTO"]), Convert.ToDateTime(drC["CFECHAFABRICACION"]), Convert.ToDateTime(drC["CFECHACADUCIDAD"]), Convert.ToInt32(drC["CNUMADUANA"]), drC["CADUANA"].ToString(), drC["CCLAVESAT"].ToString());
                                ProductosCapas.MarcarProductoCapaEnviadoACONTPAQ(IdLicencia, IdUsuario, idProductoCapa, cIdSerie != 0 ? cIdSerie : cIdCapa, true);
                                DataRow drCapasPOSAux = dtCapasProductoPOS.NewRow();
                                List<DataRow> lCapasPosProd =new List<DataRow>();
                                drCapasPOSAux["IdProductoCapa"] = idProductoCapa;
                                drCapasPOSAux["IdCapaCONTPAQ"] = cIdSerie != 0 ? cIdSerie : cIdCapa;
                                lCapasPosProd.Add(drCapasPOSAux);
                                // The key was just found absent, so Add cannot hit a duplicate.
                                // Later layers of this product go through the matching branch and
                                // search this new list.
                                dicCapasProductoPOS.Add(IdProducto.ToString(), lCapasPosProd);
                            }
                        }
                    }
                }
            }
        }
        #endregion
    }
}
