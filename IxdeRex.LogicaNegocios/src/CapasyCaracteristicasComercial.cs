/*
 * Copies inventory layers and product characteristics read from CONTPAQi through
 * IdeaTransferContPAQi into the POS tables, creating each local record only when no local record
 * already points to the CONTPAQi id. Each public method loads its lookup tables on its first call
 * and caches them in the instance dictionaries. Later calls reuse those caches and add every
 * record they create to them, so a repeated CONTPAQi id is not inserted twice within one instance.
 * The caches are loaded once, with the license, user and company of the first call, so one
 * instance should be used for a single company.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxdeRex.LogicaNegocios
{
    public class CapasyCaracteristicasComercial
    {
        #region VARIABLES
        /// <summary>
        /// CONTPAQi characteristic rows for all products; a non-null value here marks the
        /// characteristic caches as loaded.
        /// </summary>
        private DataTable dtCaractisticasProducto = null;
        /// <summary>
        /// CONTPAQi layer rows for all products; a non-null value marks the layer caches as loaded,
        /// even when the result lacked the CIDPRODUCTO column.
        /// </summary>
        private DataTable dtCapasProducto = null;

        /// <summary>
        /// CONTPAQi rows grouped by CIDPRODUCTO as text, so a commercial product id must be passed
        /// through ToString() to look it up.
        /// </summary>
        public Dictionary<string, List<DataRow>> dicCaracticasProducto = null;
        public Dictionary<string, List<DataRow>> dicCapas = null;
        #endregion

        #region VARIABLES LICENCIA
        /// <summary>
        /// POS product-characteristic rows for the company, as returned by
        /// ObtenerProductosCaracteristicas.
        /// </summary>
        private DataTable dtCaracteristicasProductoPOS = null;
        private DataTable dtCapasProductoPOS = null;

        /// <summary>
        /// POS rows grouped by the text of IdProducto; the layer dictionary also receives rows
        /// created during AgregarCapas.
        /// </summary>
        public Dictionary<string, List<DataRow>> dicCaracteristicasProductoPOS = null;
        public Dictionary<string, List<DataRow>> dicCapasProductoPOS = null;
        #endregion

        #region VARIABLES TIPOSCARACTERISTICAS-CARACTERISTICAS
        /// <summary>
        /// POS characteristic types and values; both tables supply the schema for cache rows
        /// created later.
        /// </summary>
        private DataTable dtTiposCaracteristicasPOS = null;
        private DataTable dtCaracteristicasPOS = null;

        /// <summary>
        /// POS characteristic types keyed by IdTipoCaracteristicaCONTPAQ, keeping the first row for
        /// each key; AgregarCaracteristicas adds the types it creates.
        /// </summary>
        private Dictionary<int, DataRow> dicTiposCaracteristicasPOS = null;

        /// <summary>
        /// POS characteristic values keyed by IdCaracteristicaCONTPAQ, shared by all three
        /// characteristic slots of a product row.
        /// </summary>
        private Dictionary<int, DataRow> dicCaracteristicasPOS = null;

        private DataTable dtTiposCaracteristicasCONTPAQ = null;

        /// <summary>
        /// CONTPAQi characteristic rows keyed by CIDPADRECARACTERISTICA, keeping the first row met
        /// for each parent id; only used to look up a name for a new type.
        /// </summary>
        private Dictionary<int, DataRow> dicTiposCaracteristicasCONTPAQ = null;
        #endregion

        #region PreparacarLicencia
        /// <summary>
        /// Fills the CONTPAQi and POS layer caches; the POS side is queried only when the CONTPAQi
        /// result has a CIDPRODUCTO column, otherwise both dictionaries stay empty.
        /// </summary>
        private void PrepararCapas(IdeaTransferContPAQi.LicenciaIdeaTransfer LicenciaIdeaTransfer, int IdLicencia, int IdUsuario, int IdEmpresa)
        {
            // Empty filters and 0 are passed, so the query covers every product's layers rather
            // than a single one.
            dtCapasProducto = IdeaTransferContPAQi.CapasCaracteristicas.GetExitenciaProductoCapa(LicenciaIdeaTransfer, "", "", "", "", "", "", "", "", 0);
            dicCapas = new Dictionary<string, List<DataRow>>();
            dicCapasProductoPOS = new Dictionary<string, List<DataRow>>();
            dtCapasProductoPOS = new DataTable();

            // Without this column there is nothing to group by, and AgregarCapas then finds no
            // layers for any product.
            if (dtCapasProducto.Columns.Contains("CIDPRODUCTO"))
            {
                foreach (DataRow row in dtCapasProducto.Rows)
                {
                    // Rows for the same product build up in one list; for example, three rows with
                    // CIDPRODUCTO 5 give the key "5" a list of three rows.
                    if (dicCapas.ContainsKey(row["CIDPRODUCTO"].ToString()))
                    {
                        dicCapas[row["CIDPRODUCTO"].ToString()].Add(row);
                    }
                    else
                    {
                        List<DataRow> dtCapasProducto = new List<DataRow>();
                        dtCapasProducto.Add(row);
                        dicCapas[row["CIDPRODUCTO"].ToString()] = dtCapasProducto;
                    }
                }

                // This replaces the empty table created above, so new cache rows get the real POS
                // column schema.
                dtCapasProductoPOS = ProductosCapas.ObtenerProductosCapasPorEmpresa(IdLicencia, IdUsuario, IdEmpresa);

                foreach (DataRow row in dtCapasProductoPOS.Rows)
                {
                    if (dicCapasProductoPOS.ContainsKey(row["IdProducto"].ToString()))
                    {
                        dicCapasProductoPOS[row["IdProducto"].ToString()].Add(row);
                    }
                    else
                    {
                        List<DataRow> dtCapasProductoPOS = new List<DataRow>();
                        dtCapasProductoPOS.Add(row);
                        dicCapasProductoPOS[row["IdProducto"].ToString()] = dtCapasProductoPOS;
                    }
                }
            }
        }
        /// <summary>
        /// Fills the CONTPAQi and POS product-characteristic caches; unlike PrepararCapas, both are
        /// filled without checking for a column first.
        /// </summary>
        private void PrepararCaracteristicas(IdeaTransferContPAQi.LicenciaIdeaTransfer LicenciaIdeaTransfer, int IdLicencia, int IdUsuario, int IdEmpresa)
        {
            // Reads all products' characteristic rows, grouped below by CIDPRODUCTO.
            dtCaractisticasProducto = IdeaTransferContPAQi.CapasCaracteristicas.GetCaracteristicasProducto(LicenciaIdeaTransfer, "", "", "", 0);
            dicCaracticasProducto = new Dictionary<string, List<DataRow>>();
            foreach (DataRow row in dtCaractisticasProducto.Rows)
            {
                if (dicCaracticasProducto.ContainsKey(row["CIDPRODUCTO"].ToString()))
                {
                    dicCaracticasProducto[row["CIDPRODUCTO"].ToString()].Add(row);
                }
                else
                {
                    List<DataRow> dtCaracteristicasProducto = new List<DataRow>();
                    dtCaracteristicasProducto.Add(row);
                    dicCaracticasProducto[row["CIDPRODUCTO"].ToString()] = dtCaracteristicasProducto;
                }
            }

            // POS rows are grouped by IdProducto so that both sides use text keys.
            dtCaracteristicasProductoPOS = ProductosCaracteristicas.ObtenerProductosCaracteristicas(IdLicencia, IdUsuario, IdEmpresa);
            dicCaracteristicasProductoPOS = new Dictionary<string, List<DataRow>>();
            foreach (DataRow row in dtCaracteristicasProductoPOS.Rows)
            {
                if (dicCaracteristicasProductoPOS.ContainsKey(row["IdProducto"].ToString()))
                {
                    dicCaracteristicasProductoPOS[row["IdProducto"].ToString()].Add(row);
                }
                else
                {
                    List<DataRow> dtCaracteristicasProductoPOS = new List<DataRow>();
                    dtCaracteristicasProductoPOS.Add(row);
                    dicCaracteristicasProductoPOS[row["IdProducto"].ToString()] = dtCaracteristicasProductoPOS;
                }
            }
        }

        /// <summary>
        /// Builds the id maps that link CONTPAQi characteristic types and values to POS ids; rows
        /// with a DBNull CONTPAQi id are left out because they cannot be matched.
        /// </summary>
        private void PrepararTiposCaracteristicas(IdeaTransferContPAQi.LicenciaIdeaTransfer LicenciaIdeaTransfer, int IdLicencia, int IdUsuario, int IdEmpresa)
        {
            dtTiposCaracteristicasPOS = TiposCaracteristicas.ObtenerTiposCaracteristicas(IdLicencia, IdUsuario, IdEmpresa);
            dtCaracteristicasPOS = Caracteristicas.ObtenerCaracteristicas(IdLicencia, IdUsuario, IdEmpresa);
            dicTiposCaracteristicasPOS = new Dictionary<int, DataRow>();
            dicCaracteristicasPOS = new Dictionary<int, DataRow>();

            // A POS type that has not been linked to CONTPAQi has DBNull here and is skipped, so
            // it is never reused for a CONTPAQi type.
            foreach (DataRow dr in dtTiposCaracteristicasPOS.Rows)
            {
                if (dr["IdTipoCaracteristicaCONTPAQ"] != DBNull.Value)
                {
                    // If two POS rows carry the same CONTPAQi id, the first one read wins and
                    // later ones are ignored.
                    if (!dicTiposCaracteristicasPOS.ContainsKey(Convert.ToInt32(dr["IdTipoCaracteristicaCONTPAQ"])))
                    {
                        dicTiposCaracteristicasPOS[Convert.ToInt32(dr["IdTipoCaracteristicaCONTPAQ"])] = dr;
                    }
                }
            }

            foreach (DataRow dr in dtCaracteristicasPOS.Rows)
            {
                if (dr["IdCaracteristicaCONTPAQ"] != DBNull.Value)
                {
                    if (!dicCaracteristicasPOS.ContainsKey(Convert.ToInt32(dr["IdCaracteristicaCONTPAQ"])))
                    {
                        dicCaracteristicasPOS[Convert.ToInt32(dr["IdCaracteristicaCONTPAQ"])] = dr;
                    }
                }
            }

            // Empty filter and 0 request the full CONTPAQi characteristic list; it is used only
            // for names, not to decide what gets created.
            dtTiposCaracteristicasCONTPAQ = IdeaTransferContPAQi.CapasCaracteristicas.GetCaracteristicas(LicenciaIdeaTransfer, "", 0);
            dicTiposCaracteristicasCONTPAQ = new Dictionary<int, DataRow>();

            foreach (DataRow dr in dtTiposCaracteristicasCONTPAQ.Rows)
            {
                // Rows with a DBNull parent id are skipped, so that parent has no cached name.
                if (dr["CIDPADRECARACTERISTICA"] != DBNull.Value)
                {
                    if (!dicTiposCaracteristicasCONTPAQ.ContainsKey(Convert.ToInt32(dr["CIDPADRECARACTERISTICA"])))
                    {
                        dicTiposCaracteristicasCONTPAQ[Convert.ToInt32(dr["CIDPADRECARACTERISTICA"])] = dr;
                    }
                }
            }
        }
        #endregion

        #region METODOS
        /// <summary>
        /// Creates POS layers for the CONTPAQi layers of one commercial product, attaching them to
        /// IdProducto; nothing happens when that product has no CONTPAQi layers.
        /// </summary>
        public void AgregarCapas(int IdLicencia, int IdUsuario, int IdEmpresa, IdeaTransferContPAQi.LicenciaIdeaTransfer LicenciaIdeaTransfer, int IdProductoComercial, int IdProducto, bool nuevoProducto)
        {
            // The first call loads the caches with this call's license, user and company; later
            // calls reuse them.
            if (dtCapasProducto == null)
                PrepararCapas(LicenciaIdeaTransfer, IdLicencia, IdUsuario, IdEmpresa);

            // An absent key or an empty list ends the method without any database call.
            if (dicCapas.TryGetValue(IdProductoComercial.ToString(), out List<DataRow> dr) && dr.Count > 0)
            {
                foreach (DataRow row in dr)
                {
                    // A DBNull in CIDCAPA or CIDSERIE makes Convert.ToInt32 throw, so CONTPAQi
                    // rows must carry numbers here.
                    int IdCapa = Convert.ToInt32(row["CIDCAPA"]);
                    int IdSerie = Convert.ToInt32(row["CIDSERIE"]);
                    int IdCapaCONPAQi = 0;
                    // A row whose serial and layer ids are both 0 is skipped. Otherwise the serial
                    // id takes precedence: serial 9 with layer 57 uses 9, and serial 0 with layer
                    // 57 uses 57.
                    if (IdSerie != 0 || IdCapa != 0)
                    {
                        if (dicCapasProductoPOS.TryGetValue(IdProducto.ToString(), out List<DataRow> dr1))
                        {
                            // Compares as text against the chosen id, ignoring POS rows that have
                            // no CONTPAQi id; finding one means this layer already exists for the
                            // product.
                            var capa = dr1.AsEnumerable().Where(c => c["IdCapaCONTPAQ"] != DBNull.Value && c["IdCapaCONTPAQ"].ToString() == (IdSerie != 0 ? IdSerie : IdCapa).ToString()).FirstOrDefault();
                            if (capa == null)
                            {
                                // The CONTPAQi dates and customs number go through Convert, so a
                                // DBNull in any of them makes this call throw before the layer is
                                // created.
                                IdCapaCONPAQi = ProductosCapas.AgregarProductoCapaRetId(IdLicencia, IdUsuario, IdProducto, row["CNUMEROSERIE"].ToString(), row["CNUMEROLOTE"].ToString(),
                        row["CPEDIMENTO"].ToString(), Convert.ToDateTime(row["CFECHAPEDIMENTO"]), Convert.ToDateTime(row["CFECHAFABRICACION"]), Convert.ToDateTime(row["CFECHACADUCIDAD"]), Convert.ToInt32(row["CNUMADUANA"]), row["CADUANA"].ToString(), row["CCLAVESAT"].ToString());
                                // Records the link from the new POS layer to the chosen CONTPAQi
                                // id, the same id that the lookup above matches on.
                                ProductosCapas.MarcarProductoCapaEnviadoACONTPAQ(IdLicencia, IdUsuario, IdCapaCONPAQi, IdSerie != 0 ? IdSerie : IdCapa, true);
                                // A detached row with the POS schema, kept only in the cache so
                                // that a later row with the same CONTPAQi id is not inserted
                                // again.
                                DataRow dataRow = dtCapasProductoPOS.NewRow();
                                dataRow["IdProductoCapa"] = IdCapaCONPAQi;
                                dataRow["IdCapaCONTPAQ"] = IdSerie != 0 ? IdSerie : IdCapa;
                                dr1.Add(dataRow);
                            }
                        }
                        else
                        {
                            // No POS layers are cached for this product yet, so the layer is
                            // created without a lookup and a new list is started for the product.
                            IdCapaCONPAQi = ProductosCapas.AgregarProductoCapaRetId(IdLicencia, IdUsuario, IdProducto, row["CNUMEROSERIE"].ToString(), row["CNUMEROLOTE"].ToString(),
                        row["CPEDIMENTO"].ToString(), Convert.ToDateTime(row["CFECHAPEDIMENTO"]), Convert.ToDateTime(row["CFECHAFABRICACION"]), Convert.ToDateTime(row["CFECHACADUCIDAD"]), Convert.ToInt32(row["CNUMADUANA"]), row["CADUANA"].ToString(), row["CCLAVESAT"].ToString());
                            ProductosCapas.MarcarProductoCapaEnviadoACONTPAQ(IdLicencia, IdUsuario, IdCapaCONPAQi, IdSerie != 0 ? IdSerie : IdCapa,  true);
                            DataRow dataRow = dtCapasProductoPOS.NewRow();
                            List<DataRow> list = new List<DataRow>();
                            dataRow["IdProductoCapa"] = IdCapaCONPAQi;
                            dataRow["IdCapaCONTPAQ"] = IdSerie != 0 ? IdSerie : IdCapa;
                            list.Add(dataRow);
                            // Registers the product's list, so the next CONTPAQi row for it takes
                            // the lookup branch instead.
                            dicCapasProductoPOS.Add(IdProducto.ToString(), list);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Links one POS product to the CONTPAQi characteristic combinations of a commercial
        /// product, creating any missing types and values first. Note that IdEmpresa comes last
        /// here but fourth in AgregarCapas.
        /// </summary>
        public void AgregarCaracteristicas(int IdLicencia, int IdUsuario, IdeaTransferContPAQi.LicenciaIdeaTransfer LicenciaIdeaTransfer, int IdProductoComercial, int IdProducto, bool nuevoProducto, int IdEmpresa)
        {
            // The two caches are checked separately, and each loads once with the arguments of the
            // call that first needs it.
            if (dtCaractisticasProducto == null)
                PrepararCaracteristicas(LicenciaIdeaTransfer, IdLicencia, IdUsuario, IdEmpresa);
            if (dtTiposCaracteristicasPOS == null)
                PrepararTiposCaracteristicas(LicenciaIdeaTransfer, IdLicencia, IdUsuario, IdEmpresa);

            // Each CONTPAQi row describes one combination of up to three characteristic values; a
            // missing or empty list does nothing.
            if (dicCaracticasProducto.TryGetValue(IdProductoComercial.ToString(), out List<DataRow> dr) && dr.Count > 0)
            {
                foreach (DataRow row in dr)
                {
                    // Parent ids identify characteristic types; 0 means that slot is unused. A
                    // DBNull in any of these six columns makes Convert.ToInt32 throw.
                    int IdCaracteristicaPadre1 = Convert.ToInt32(row["CIDPADRECARACTERISTICA1"]);
                    int IdCaracteristicaPadre2 = Convert.ToInt32(row["CIDPADRECARACTERISTICA2"]);
                    int IdCaracteristicaPadre3 = Convert.ToInt32(row["CIDPADRECARACTERISTICA3"]);

                    int IdCaracteristica1 = Convert.ToInt32(row["CIDVALORCARACTERISTICA1"]);
                    int IdCaracteristica2 = Convert.ToInt32(row["CIDVALORCARACTERISTICA2"]);
                    int IdCaracteristica3 = Convert.ToInt32(row["CIDVALORCARACTERISTICA3"]);

                    
                    // These hold POS ids; they stay 0 when a slot's parent or value is 0.
                    int IdTipoCaracteristica1 = 0;
                    int IdTipoCaracteristica2 = 0;
                    int IdTipoCaracteristica3 = 0;

                    int IdCaracteristicaCONTPAQ1 = 0;
                    int IdCaracteristicaCONTPAQ2 = 0;
                    int IdCaracteristicaCONTPAQ3 = 0;

                    int IdTipoCaracteristicaCONTPAQ = 0;

                    #region Tipos Caracteristicas
                    #region Tipo Característica 1
                    // Types are resolved first because creating a value below needs the POS type
                    // id of the same slot.
                    if (IdCaracteristicaPadre1 != 0)
                    {
                        // A type missing here is created once and cached, so a second slot or row
                        // with the same parent reuses the new id.
                        if (!dicTiposCaracteristicasPOS.ContainsKey(IdCaracteristicaPadre1))
                        {
                            // The name is taken from the cached CONTPAQi row for this parent,
                            // falling back to the id as text when that row is null; the parent id
                            // must be a key loaded by PrepararTiposCaracteristicas.
                            string descTipoCaracteristica1 = dicTiposCaracteristicasCONTPAQ[IdCaracteristicaPadre1]?["CNOMBRECARACTERISTICA"].ToString() ?? $"{IdCaracteristicaPadre1}";
                            IdTipoCaracteristica1 = IxdeRex.TiposCaracteristicas.AgregarTipoCaracteristicaRetId(IdLicencia, IdUsuario, descTipoCaracteristica1, IdEmpresa);
                            // Stores the CONTPAQi parent id on the new type, matching the
                            // IdTipoCaracteristicaCONTPAQ key that PrepararTiposCaracteristicas
                            // reads on a later load.
                            TiposCaracteristicas.MarcarTipoCaracteristicaEnviadoACONTPAQ(IdLicencia, IdUsuario, IdTipoCaracteristica1, IdCaracteristicaPadre1, true);
                            // A detached row carrying only the two id columns is enough for the
                            // cached lookup in the else branch.
                            DataRow dataRow = dtTiposCaracteristicasPOS.NewRow();
                            dataRow["IdTipoCaracteristica"] = IdTipoCaracteristica1;
                            dataRow["IdTipoCaracteristicaCONTPAQ"] = IdCaracteristicaPadre1;
                            dicTiposCaracteristicasPOS.Add(IdCaracteristicaPadre1, dataRow);
                        }
                        else
                        {
                            IdTipoCaracteristica1 = Convert.ToInt32(dicTiposCaracteristicasPOS[IdCaracteristicaPadre1]["IdTipoCaracteristica"]);
                        }
                    }
                    #endregion Tipo Característica 1

                    #region Tipo Característica 2
                    // Same resolution as slot 1, for the second parent id.
                    if (IdCaracteristicaPadre2 != 0)
                    {
                        if (!dicTiposCaracteristicasPOS.ContainsKey(IdCaracteristicaPadre2))
                        {
                            string descTipoCaracteristica1 = dicTiposCaracteristicasCONTPAQ[IdCaracteristicaPadre2]?["CNOMBRECARACTERISTICA"].ToString() ?? $"{IdCaracteristicaPadre2}";
                            IdTipoCaracteristica2 = IxdeRex.TiposCaracteristicas.AgregarTipoCaracteristicaRetId(IdLicencia, IdUsuario, descTipoCaracteristica1, IdEmpresa);
                            TiposCaracteristicas.MarcarTipoCaracteristicaEnviadoACONTPAQ(IdLicencia, IdUsuario, IdTipoCaracteristica2, IdCaracteristicaPadre2, true);
                            DataRow dataRow = dtTiposCaracteristicasPOS.NewRow();
                            dataRow["IdTipoCaracteristica"] = IdTipoCaracteristica2;
                            dataRow["IdTipoCaracteristicaCONTPAQ"] = IdCaracteristicaPadre2;
                            dicTiposCaracteristicasPOS.Add(IdCaracteristicaPadre2, dataRow);
                        }
                        else
                        {
                            IdTipoCaracteristica2 = Convert.ToInt32(dicTiposCaracteristicasPOS[IdCaracteristicaPadre2]["IdTipoCaracteristica"]);
                        }
                    }
                    #endregion Tipo Característica 2

                    #region Tipo Característica 3
                    // Same resolution as slot 1, for the third parent id.
                    if (IdCaracteristicaPadre3 != 0)
                    {
                        if (!dicTiposCaracteristicasPOS.ContainsKey(IdCaracteristicaPadre3))
                        {
                            string descTipoCaracteristica3 = dicTiposCaracteristicasCONTPAQ[IdCaracteristicaPadre3]?["CNOMBRECARACTERISTICA"].ToString() ?? $"{IdCaracteristicaPadre3}";
                            IdTipoCaracteristica3 = IxdeRex.TiposCaracteristicas.AgregarTipoCaracteristicaRetId(IdLicencia, IdUsuario, descTipoCaracteristica3, IdEmpresa);
                            TiposCaracteristicas.MarcarTipoCaracteristicaEnviadoACONTPAQ(IdLicencia, IdUsuario, IdTipoCaracteristica3, IdCaracteristicaPadre3, true);
                            DataRow dataRow = dtTiposCaracteristicasPOS.NewRow();
                            dataRow["IdTipoCaracteristica"] = IdTipoCaracteristica3;
                            dataRow["IdTipoCaracteristicaCONTPAQ"] = IdCaracteristicaPadre3;
                            dicTiposCaracteristicasPOS.Add(IdCaracteristicaPadre3, dataRow);
                        }
                        else
                        {
                            IdTipoCaracteristica3 = Convert.ToInt32(dicTiposCaracteristicasPOS[IdCaracteristicaPadre3]["IdTipoCaracteristica"]);
                        }
                    }
                    #endregion Tipo Característica 3
                    #endregion

                    #region Caracteristicas
                    #region Caracteristica 1
                    // Values are created under the POS type of the same slot; if that slot's
                    // parent was 0, the type id passed stays 0.
                    if (IdCaracteristica1 != 0)
                    {
                        // One cache covers all slots, so a value id already seen in any slot or
                        // row is reused instead of created.
                        if (!dicCaracteristicasPOS.ContainsKey(IdCaracteristica1))
                        {
                            // CNEMOCARACTERISTICA and CVALORCARACTERISTICA for the slot supply the
                            // new value's text fields.
                            IdCaracteristicaCONTPAQ1 = Caracteristicas.AgregarCaracteristicaRetId(IdLicencia, IdUsuario, IdTipoCaracteristica1, row["CNEMOCARACTERISTICA1"].ToString(), row["CVALORCARACTERISTICA1"].ToString());
                            // Links the new POS value to its CONTPAQi value id, which is the key
                            // used both in this cache and in the table's IdCaracteristicaCONTPAQ
                            // column.
                            Caracteristicas.MarcarCaracteristicaEnviadoACONTPAQ(IdLicencia, IdUsuario, IdCaracteristicaCONTPAQ1, IdCaracteristica1, true);
                            DataRow dataRow = dtCaracteristicasPOS.NewRow();
                            dataRow["IdCaracteristica"] = IdCaracteristicaCONTPAQ1;
                            dataRow["IdCaracteristicaCONTPAQ"] = IdCaracteristica1;
                            dicCaracteristicasPOS.Add(IdCaracteristica1, dataRow);
                        }
                        else
                        {
                            IdCaracteristicaCONTPAQ1 = Convert.ToInt32(dicCaracteristicasPOS[IdCaracteristica1]["IdCaracteristica"]);
                        }
                    }
                    #endregion Característica 1
                    #region Caracteristica 2
                    // Same resolution as value 1, using slot 2's type id and text columns.
                    if (IdCaracteristica2 != 0)
                    {
                        if (!dicCaracteristicasPOS.ContainsKey(IdCaracteristica2))
                        {
                            IdCaracteristicaCONTPAQ2 = Caracteristicas.AgregarCaracteristicaRetId(IdLicencia, IdUsuario, IdTipoCaracteristica2, row["CNEMOCARACTERISTICA2"].ToString(), row["CVALORCARACTERISTICA2"].ToString());
                            Caracteristicas.MarcarCaracteristicaEnviadoACONTPAQ(IdLicencia, IdUsuario, IdCaracteristicaCONTPAQ2, IdCaracteristica2, true);
                            DataRow dataRow = dtCaracteristicasPOS.NewRow();
                            dataRow["IdCaracteristica"] = IdCaracteristicaCONTPAQ2;
                            dataRow["IdCaracteristicaCONTPAQ"] = IdCaracteristica2;
                            dicCaracteristicasPOS.Add(IdCaracteristica2, dataRow);
                        }
                        else
                        {
                            IdCaracteristicaCONTPAQ2 = Convert.ToInt32(dicCaracteristicasPOS[IdCaracteristica2]["IdCaracteristica"]);
                        }
                    }
                    #endregion Característica 2
                    #region Caracteristica 3
                    // Same resolution as value 1, using slot 3's type id and text columns.
                    if (IdCaracteristica3 != 0)
                    {
                        if (!dicCaracteristicasPOS.ContainsKey(IdCaracteristica3))
                        {
                            IdCaracteristicaCONTPAQ3 = Caracteristicas.AgregarCaracteristicaRetId(IdLicencia, IdUsuario, IdTipoCaracteristica3, row["CNEMOCARACTERISTICA3"].ToString(), row["CVALORCARACTERISTICA3"].ToString());
                            Caracteristicas.MarcarCaracteristicaEnviadoACONTPAQ(IdLicencia, IdUsuario, IdCaracteristicaCONTPAQ3, IdCaracteristica3, true);
                            DataRow dataRow = dtCaracteristicasPOS.NewRow();
                            dataRow["IdCaracteristica"] = IdCaracteristicaCONTPAQ3;
                            dataRow["IdCaracteristicaCONTPAQ"] = IdCaracteristica3;
                            dicCaracteristicasPOS.Add(IdCaracteristica3, dataRow);
                        }
                        else
                        {
                            IdCaracteristicaCONTPAQ3 = Convert.ToInt32(dicCaracteristicasPOS[IdCaracteristica3]["IdCaracteristica"]);
                        }
                    }
                    #endregion Característica 3
                    #endregion
                    #region CaracteristicasPOS
                    // Slots left at 0 are sent as null. For example, POS values 12, 0 and 0 become
                    // the combination (12, null, null).
                    int IdProductoCaracteristica = 0;
                    // For a new product no existing link can exist, so the lookup is skipped and
                    // the link is always inserted.
                    if (nuevoProducto)
                    {
                        IdProductoCaracteristica = ProductosCaracteristicas.AgregarProductoCaracteristicaRetId(IdLicencia, IdUsuario, IdProducto,
                            IdCaracteristicaCONTPAQ1 != 0 ? IdCaracteristicaCONTPAQ1 : (int?)null,
                            IdCaracteristicaCONTPAQ2 != 0 ? IdCaracteristicaCONTPAQ2 : (int?)null,
                            IdCaracteristicaCONTPAQ3 != 0 ? IdCaracteristicaCONTPAQ3 : (int?)null,
                            0, "");
                        ProductosCaracteristicas.MarcarProductoCaracteristicaEnviadoACONTPAQ(IdLicencia, IdUsuario, IdProductoCaracteristica, 0, true);
                    }
                    else
                    {
                        // For an existing product, the database is asked whether this exact
                        // three-slot combination is already linked to IdProducto.
                        DataTable dt = ProductosCaracteristicas.ObtenerProductosCaracteristicasPorIdCaracteristicas(IdLicencia, IdUsuario, IdProducto,
                            IdCaracteristicaCONTPAQ1 != 0 ? IdCaracteristicaCONTPAQ1 : (int?)null,
                            IdCaracteristicaCONTPAQ2 != 0 ? IdCaracteristicaCONTPAQ2 : (int?)null,
                            IdCaracteristicaCONTPAQ3 != 0 ? IdCaracteristicaCONTPAQ3 : (int?)null);
                        // No match means the combination is inserted and marked sent, the same as
                        // for a new product.
                        if (dt.Rows.Count == 0)
                        {
                            IdProductoCaracteristica = ProductosCaracteristicas.AgregarProductoCaracteristicaRetId(IdLicencia, IdUsuario, IdProducto,
                            IdCaracteristicaCONTPAQ1 != 0 ? IdCaracteristicaCONTPAQ1 : (int?)null,
                            IdCaracteristicaCONTPAQ2 != 0 ? IdCaracteristicaCONTPAQ2 : (int?)null,
                            IdCaracteristicaCONTPAQ3 != 0 ? IdCaracteristicaCONTPAQ3 : (int?)null,
                            0, "");
                            ProductosCaracteristicas.MarcarProductoCaracteristicaEnviadoACONTPAQ(IdLicencia, IdUsuario, IdProductoCaracteristica, 0, true);
                        }
                        else
                        {
                            // When several rows match, the first one is reused and marked sent
                            // again, so no duplicate link is created.
                            IdProductoCaracteristica = Convert.ToInt32(dt.Rows[0]["IdProductoCaracteristica"]);
                            ProductosCaracteristicas.MarcarProductoCaracteristicaEnviadoACONTPAQ(IdLicencia, IdUsuario, IdProductoCaracteristica, 0, true);
                        }
                    }
                    #endregion
                }
            }
        }
        #endregion
    }
}
