/*
 * Copies product characteristics and product layers (capas) from CONTPAQi into the POS side, one
 * product at a time. On the first call to AgregarCapasyCaracteristicas it reads the CONTPAQi
 * tables through CapasCaracteristicas and the POS tables through the IxdeRex classes, then groups
 * or indexes their rows in dictionaries keyed by product id or CONTPAQi id. For each product it
 * resolves characteristic types, characteristic values, the product-characteristic link and the
 * product layers, creating any that are missing. Each new record is passed with its CONTPAQi id to
 * the matching Marcar...EnviadoACONTPAQ call. Rows for new records are added to the in-memory
 * dictionaries, so later rows and later products reuse those records instead of creating them
 * again.
 */
using IxdeRex;
using IdeaTransferContPAQi;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxdeRex.LogicaNegocios.Sincronizaciones.Comercial
{
    /// <summary>
    /// Holds the loaded tables and indexes for one licence, user and company; they are reused
    /// across every AgregarCapasyCaracteristicas call on the same instance.
    /// </summary>
    public class CapasyCaracteristicas
    {
        /// <summary>
        /// Passed to each CapasCaracteristicas call that reads CONTPAQi data.
        /// </summary>
        private LicenciaIdeaTransfer LicenciaIdeaTransfer { get; set; }

        /// <summary>
        /// Passed, with IdUsuario and usually IdEmpresa, to every IxdeRex call that reads or writes
        /// POS records.
        /// </summary>
        private int IdLicencia { get; set; }

        private int IdUsuario { get; set; }

        private int IdEmpresa { get; set; }

        /// <summary>
        /// CONTPAQi product characteristic rows grouped by CIDPRODUCTO as a string; null until
        /// PrepararCapasyCaracteristicas runs.
        /// </summary>
        public Dictionary<string, List<DataRow>> DicCaracticasProducto { get; set; }

        /// <summary>
        /// CONTPAQi layer rows grouped by CIDPRODUCTO as a string; AgregarCapasyCaracteristicas
        /// looks them up with the CONTPAQi product row's idproducto value.
        /// </summary>
        public Dictionary<string, List<DataRow>> DicCapas { get; set; }

        /// <summary>
        /// POS product characteristic rows grouped by the POS IdProducto as a string.
        /// </summary>
        public Dictionary<string, List<DataRow>> DicCaracteristicasProductoPOS { get; set; }

        /// <summary>
        /// POS product layer rows grouped by the POS IdProducto as a string;
        /// AgregarCapasyCaracteristicas appends rows for the layers it creates, so the lists grow
        /// during a sync.
        /// </summary>
        public Dictionary<string, List<DataRow>> DicCapasProductoPOS { get; set; }

        /// <summary>
        /// Doubles as the load flag: while it is null, AgregarCapasyCaracteristicas calls
        /// PrepararCapasyCaracteristicas first.
        /// </summary>
        private DataTable dtCaractisticasProducto = null;

        private DataTable dtCapasProducto = null;

        private DataTable dtCaracteristicasProductoPOS = null;

        private DataTable dtCapasProductoPOS = null;

        /// <summary>
        /// Load flag for PrepararTiposCaracteristicas, and the schema source for the rows cached
        /// when a new type is created.
        /// </summary>
        private DataTable dtTiposCaracteristicasPOS = null;

        /// <summary>
        /// Schema source for the rows cached when a new characteristic value is created.
        /// </summary>
        private DataTable dtCaracteristicasPOS = null;

        /// <summary>
        /// POS characteristic types keyed by IdTipoCaracteristicaCONTPAQ; the value's
        /// IdTipoCaracteristica column gives the POS id.
        /// </summary>
        private Dictionary<int, DataRow> dicTiposCaracteristicasPOS = null;

        /// <summary>
        /// POS characteristic values keyed by IdCaracteristicaCONTPAQ; the value's IdCaracteristica
        /// column gives the POS id.
        /// </summary>
        private Dictionary<int, DataRow> dicCaracteristicasPOS = null;

        private DataTable dtTiposCaracteristicasCONTPAQ = null;

        /// <summary>
        /// CONTPAQi characteristic rows keyed by CIDPADRECARACTERISTICA; used only to name new POS
        /// types.
        /// </summary>
        private Dictionary<int, DataRow> dicTiposCaracteristicasCONTPAQ = null;

        /// <summary>
        /// Only stores the ids; no data is loaded until the first AgregarCapasyCaracteristicas call
        /// or an explicit PrepararCapasyCaracteristicas call.
        /// </summary>
        public CapasyCaracteristicas(LicenciaIdeaTransfer licenciaIdeaTransfer, int idLicencia, int idUsuario, int idEmpresa)
        {
            LicenciaIdeaTransfer = licenciaIdeaTransfer;
            IdLicencia = idLicencia;
            IdUsuario = idUsuario;
            IdEmpresa = idEmpresa;

            // The public dictionaries stay null until PrepararCapasyCaracteristicas fills them, so
            // reading them earlier yields null.
            DicCaracticasProducto = null;
            DicCapas = null;
            DicCaracteristicasProductoPOS = null;
            DicCapasProductoPOS = null;
        }

        /// <summary>
        /// Obtener las capas y caracteristicas de Productos del CONTPAQi
        /// y organizarlas en un diccionario
        /// </summary>
        public void PrepararCapasyCaracteristicas()
        {
            // Both CONTPAQi tables are grouped in full below; no row is filtered out here.
            dtCaractisticasProducto = CapasCaracteristicas.GetCaracteristicasProducto(LicenciaIdeaTransfer, "", "", "", 0);
            dtCapasProducto = CapasCaracteristicas.GetExitenciaProductoCapa(LicenciaIdeaTransfer, "", "", "", "", "", "", "", "", 0);

            DicCaracticasProducto = new Dictionary<string, List<DataRow>>();

            DicCapas = new Dictionary<string, List<DataRow>>();

            // Groups rows by product, keeping table order within each list. For example, rows with
            // CIDPRODUCTO 7, 7, 9 give {"7": [r1, r2], "9": [r3]}. A DBNull id becomes the
            // empty-string key.
            foreach (DataRow dr in dtCaractisticasProducto.Rows)
            {
                if (DicCaracticasProducto.ContainsKey(dr["CIDPRODUCTO"].ToString()))
                {
                    DicCaracticasProducto[dr["CIDPRODUCTO"].ToString()].Add(dr);
                }
                else
                {
                    List<DataRow> lstCarcteristicas = new List<DataRow>();
                    lstCarcteristicas.Add(dr);
                    DicCaracticasProducto[dr["CIDPRODUCTO"].ToString()] = lstCarcteristicas;
                }
            }

            // Same grouping for layer rows, so one product can have many layers, such as several
            // lots or series.
            foreach (DataRow dr in dtCapasProducto.Rows)
            {
                if (DicCapas.ContainsKey(dr["CIDPRODUCTO"].ToString()))
                {
                    DicCapas[dr["CIDPRODUCTO"].ToString()].Add(dr);
                }
                else
                {
                    List<DataRow> lstCarcteristicas = new List<DataRow>();
                    lstCarcteristicas.Add(dr);
                    DicCapas[dr["CIDPRODUCTO"].ToString()] = lstCarcteristicas;
                }
            }

            // POS data is read for the whole company given by IdEmpresa.
            dtCaracteristicasProductoPOS = IxdeRex.ProductosCaracteristicas.ObtenerProductosCaracteristicas(IdLicencia, IdUsuario, IdEmpresa);
            dtCapasProductoPOS = IxdeRex.ProductosCapas.ObtenerProductosCapasPorEmpresa(IdLicencia, IdUsuario, IdEmpresa);

            DicCaracteristicasProductoPOS = new Dictionary<string, List<DataRow>>();
            DicCapasProductoPOS = new Dictionary<string, List<DataRow>>();
            
            // Grouped by IdProducto, the POS product id, not by CONTPAQi's CIDPRODUCTO.
            foreach (DataRow dr in dtCaracteristicasProductoPOS.Rows)
            {
                if (DicCaracteristicasProductoPOS.ContainsKey(dr["IdProducto"].ToString()))
                {
                    DicCaracteristicasProductoPOS[dr["IdProducto"].ToString()].Add(dr);
                }
                else
                {
                    List<DataRow> lstCarcteristicas = new List<DataRow>();
                    lstCarcteristicas.Add(dr);
                    DicCaracteristicasProductoPOS[dr["IdProducto"].ToString()] = lstCarcteristicas;
                }
            }

            // This grouping is the one AgregarCapasyCaracteristicas later searches and extends
            // when it adds layers.
            foreach (DataRow dr in dtCapasProductoPOS.Rows)
            {
                if (DicCapasProductoPOS.ContainsKey(dr["IdProducto"].ToString()))
                {
                    DicCapasProductoPOS[dr["IdProducto"].ToString()].Add(dr);
                }
                else
                {
                    List<DataRow> lstCarcteristicas = new List<DataRow>();
                    lstCarcteristicas.Add(dr);
                    DicCapasProductoPOS[dr["IdProducto"].ToString()] = lstCarcteristicas;
                }
            }
        }

        /// <summary>
        /// Builds three int-keyed indexes. POS types and POS values are keyed by their stored
        /// CONTPAQi ids. CONTPAQi characteristics are keyed by parent id. Rows with a DBNull key
        /// are skipped, and when several rows share a key the first one wins.
        /// </summary>
        private void PrepararTiposCaracteristicas()
        {
            dtTiposCaracteristicasPOS = IxdeRex.TiposCaracteristicas.ObtenerTiposCaracteristicas(IdLicencia, IdUsuario, IdEmpresa);
            dtCaracteristicasPOS = IxdeRex.Caracteristicas.ObtenerCaracteristicas(IdLicencia, IdUsuario, IdEmpresa);


            dicTiposCaracteristicasPOS = new Dictionary<int, DataRow>();

            dicCaracteristicasPOS = new Dictionary<int, DataRow>();
            foreach(DataRow dr in dtTiposCaracteristicasPOS.Rows)
            {
                // The DBNull check must come first: Convert.ToInt32 throws InvalidCastException on
                // DBNull. POS types never linked to CONTPAQi are therefore left out of the index.
                if(dr["IdTipoCaracteristicaCONTPAQ"] != DBNull.Value)
                {
                    // Duplicates keep the first row, so a later row with the same CONTPAQi id is
                    // ignored.
                    if (!dicTiposCaracteristicasPOS.ContainsKey(Convert.ToInt32(dr["IdTipoCaracteristicaCONTPAQ"])))
                    {
                        dicTiposCaracteristicasPOS[Convert.ToInt32(dr["IdTipoCaracteristicaCONTPAQ"])] = dr;
                    }
                }
            }
            // Same indexing for characteristic values, keyed by IdCaracteristicaCONTPAQ.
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


            // Read only to look up display names when a POS type has to be created.
            dtTiposCaracteristicasCONTPAQ = CapasCaracteristicas.GetCaracteristicas(LicenciaIdeaTransfer, "", 0);

            dicTiposCaracteristicasCONTPAQ = new Dictionary<int, DataRow>();

            //Indexar los tipos de caracteristicas que consideramos padres del CONTPAQi
            foreach (DataRow dr in dtTiposCaracteristicasCONTPAQ.Rows)
            {
                // The name later read from this index is CNOMBRECARACTERISTICA of the first row
                // whose CIDPADRECARACTERISTICA equals the requested id.
                if (dr["CIDPADRECARACTERISTICA"] != DBNull.Value)
                {
                    if (!dicTiposCaracteristicasCONTPAQ.ContainsKey(Convert.ToInt32(dr["CIDPADRECARACTERISTICA"])))
                    {
                        dicTiposCaracteristicasCONTPAQ[Convert.ToInt32(dr["CIDPADRECARACTERISTICA"])] = dr;
                    }
                }
            }
        }

        /// <summary>
        /// dr is the CONTPAQi product row, matched on its idproducto column. IdProducto is the POS
        /// product the records attach to. nuevoProducto = true skips the search for an existing
        /// product-characteristic link. Characteristics are handled first, then layers.
        /// </summary>
        public void AgregarCapasyCaracteristicas(DataRow dr, DataRow drPOS, int IdProducto, bool nuevoProducto)
        {
            // Lazy loading: only the first call pays for the database reads. Every later call
            // reuses the caches, including entries added by earlier calls.
            if (dtCaractisticasProducto == null)
            {
                PrepararCapasyCaracteristicas();
            }

            if(dtTiposCaracteristicasPOS == null)
            {
                PrepararTiposCaracteristicas();
            }

            List<DataRow> lstCaracteristicas;
            List<DataRow> lstCapas;

            // The lookup key is the string form of idproducto, so it must print exactly like the
            // CIDPRODUCTO values used as keys. A product with no entry skips the characteristics
            // section.
            if (DicCaracticasProducto.TryGetValue(dr["idproducto"].ToString(), out lstCaracteristicas))
            {
                if(lstCaracteristicas.Count > 0)
                {
                    foreach (DataRow item in lstCaracteristicas)
                    {
                        // Each CONTPAQi row holds up to three slots, each a parent type id plus a
                        // value id; zero marks an empty slot. A DBNull in any of these six columns
                        // makes Convert.ToInt32 throw.
                        int IdTipoCaracteristica1CONTPAQ = Convert.ToInt32(item["CIDPADRECARACTERISTICA1"]);
                        int IdTipoCaracteristica2CONTPAQ = Convert.ToInt32(item["CIDPADRECARACTERISTICA2"]);
                        int IdTipoCaracteristica3CONTPAQ = Convert.ToInt32(item["CIDPADRECARACTERISTICA3"]);

                        

                        int IdCaracteristica1 = Convert.ToInt32(item["CIDVALORCARACTERISTICA1"]);
                        int IdCaracteristica2 = Convert.ToInt32(item["CIDVALORCARACTERISTICA2"]);
                        int IdCaracteristica3 = Convert.ToInt32(item["CIDVALORCARACTERISTICA3"]);


                        // POS ids stay 0 for empty slots; 0 is later turned into null when the
                        // product link is written.
                        int IdTipoCaracteristica1 = 0;
                        int IdTipoCaracteristica2 = 0;
                        int IdTipoCaracteristica3 = 0;

                        int IdCaracteristicaPOS1 = 0;
                        int IdCaracteristicaPOS2 = 0;
                        int IdCaracteristicaPOS3 = 0;

                        // Resolves slot 1's type. A cache hit reads the POS id from the cached
                        // row. A miss creates the type and caches it under the CONTPAQi id. For
                        // example, parent 5 with CONTPAQi name "Color" creates type "Color", and
                        // every later row with parent 5 reuses its id.
                        if(IdTipoCaracteristica1CONTPAQ != 0)
                        {
                            //Si no existe creamos el registro de la caracteristica
                            if (!dicTiposCaracteristicasPOS.ContainsKey(IdTipoCaracteristica1CONTPAQ))
                            {
                                string nombreTipoCaracteristica = null;

                                // When the parent id is absent from the CONTPAQi index, or a null
                                // row was stored for it, the fallback name built from the numeric
                                // id below is used.
                                if (dicTiposCaracteristicasCONTPAQ.ContainsKey(IdTipoCaracteristica1CONTPAQ) && dicTiposCaracteristicasCONTPAQ[IdTipoCaracteristica1CONTPAQ] != null)
                                {
                                    nombreTipoCaracteristica = dicTiposCaracteristicasCONTPAQ[IdTipoCaracteristica1CONTPAQ]["CNOMBRECARACTERISTICA"].ToString();
                                }
                                else
                                {
                                    nombreTipoCaracteristica = string.Format("{0}", IdTipoCaracteristica1CONTPAQ);
                                }

                                // The returned POS id is what the value slot below passes as its
                                // type.
                                IdTipoCaracteristica1 = TiposCaracteristicas.AgregarTipoCaracteristicaRetId(IdLicencia, IdUsuario, nombreTipoCaracteristica, IdEmpresa);
                                IxdeRex.TiposCaracteristicas.MarcarTipoCaracteristicaEnviadoACONTPAQ(IdLicencia, IdUsuario, IdTipoCaracteristica1, IdTipoCaracteristica1CONTPAQ, true);

                                // NewRow only builds a row with the table's schema; it is not
                                // added to the table. Only the dictionary holds it, and only these
                                // two columns are set.
                                DataRow drNewTipoCarac = dtTiposCaracteristicasPOS.NewRow();
                                drNewTipoCarac["IdTipoCaracteristica"] = IdTipoCaracteristica1;
                                drNewTipoCarac["IdTipoCaracteristicaCONTPAQ"] = IdTipoCaracteristica1CONTPAQ;

                                // Add cannot hit a duplicate here because ContainsKey was checked
                                // just above.
                                dicTiposCaracteristicasPOS.Add(IdTipoCaracteristica1CONTPAQ, drNewTipoCarac);
                            }
                            else
                            {
                                // Existing type: reuse its POS id.
                                IdTipoCaracteristica1 = Convert.ToInt32(dicTiposCaracteristicasPOS[IdTipoCaracteristica1CONTPAQ]["IdTipoCaracteristica"]);
                            }
                        }

                        // Slot 2 follows the same create-or-reuse steps as slot 1, with its own
                        // name lookup and cache entry.
                        if (IdTipoCaracteristica2CONTPAQ != 0)
                        {
                            //Si no existe creamos el registro de la caracteristica
                            if (!dicTiposCaracteristicasPOS.ContainsKey(IdTipoCaracteristica2CONTPAQ))
                            {
                                string nombreTipoCaracteristica = null;

                                if (dicTiposCaracteristicasCONTPAQ.ContainsKey(IdTipoCaracteristica2CONTPAQ) && dicTiposCaracteristicasCONTPAQ[IdTipoCaracteristica2CONTPAQ] != null)
                                {
                                    nombreTipoCaracteristica = dicTiposCaracteristicasCONTPAQ[IdTipoCaracteristica2CONTPAQ]["CNOMBRECARACTERISTICA"].ToString();
                                }
                                else
                                {
                                    nombreTipoCaracteristica = string.Format("{0}", IdTipoCaracteristica2CONTPAQ);
                                }

                                IdTipoCaracteristica2 = TiposCaracteristicas.AgregarTipoCaracteristicaRetId(IdLicencia, IdUsuario, nombreTipoCaracteristica, IdEmpresa);
                                IxdeRex.TiposCaracteristicas.MarcarTipoCaracteristicaEnviadoACONTPAQ(IdLicencia, IdUsuario, IdTipoCaracteristica2, IdTipoCaracteristica2CONTPAQ, true);

                                DataRow drNewTipoCarac = dtTiposCaracteristicasPOS.NewRow();
                                drNewTipoCarac["IdTipoCaracteristica"] = IdTipoCaracteristica2;
                                drNewTipoCarac["IdTipoCaracteristicaCONTPAQ"] = IdTipoCaracteristica2CONTPAQ;

                                dicTiposCaracteristicasPOS.Add(IdTipoCaracteristica2CONTPAQ, drNewTipoCarac);
                            }
                            else
                            {
                                IdTipoCaracteristica2 = Convert.ToInt32(dicTiposCaracteristicasPOS[IdTipoCaracteristica2CONTPAQ]["IdTipoCaracteristica"]);
                            }
                        }

                        // Slot 3 follows the same steps as slot 1.
                        if (IdTipoCaracteristica3CONTPAQ != 0)
                        {
                            //Si no existe creamos el registro de la caracteristica
                            if (!dicTiposCaracteristicasPOS.ContainsKey(IdTipoCaracteristica3CONTPAQ))
                            {
                                string nombreTipoCaracteristica = null;

                                if (dicTiposCaracteristicasCONTPAQ.ContainsKey(IdTipoCaracteristica3CONTPAQ) && dicTiposCaracteristicasCONTPAQ[IdTipoCaracteristica3CONTPAQ] != null)
                                {
                                    nombreTipoCaracteristica = dicTiposCaracteristicasCONTPAQ[IdTipoCaracteristica3CONTPAQ]["CNOMBRECARACTERISTICA"].ToString();
                                }
                                else
                                {
                                    nombreTipoCaracteristica = string.Format("{0}", IdTipoCaracteristica3CONTPAQ);
                                }

                                IdTipoCaracteristica3 = TiposCaracteristicas.AgregarTipoCaracteristicaRetId(IdLicencia, IdUsuario, nombreTipoCaracteristica, IdEmpresa);
                                IxdeRex.TiposCaracteristicas.MarcarTipoCaracteristicaEnviadoACONTPAQ(IdLicencia, IdUsuario, IdTipoCaracteristica3, IdTipoCaracteristica3CONTPAQ, true);

                                DataRow drNewTipoCarac = dtTiposCaracteristicasPOS.NewRow();
                                drNewTipoCarac["IdTipoCaracteristica"] = IdTipoCaracteristica3;
                                drNewTipoCarac["IdTipoCaracteristicaCONTPAQ"] = IdTipoCaracteristica3CONTPAQ;

                                dicTiposCaracteristicasPOS.Add(IdTipoCaracteristica3CONTPAQ, drNewTipoCarac);
                            }
                            else
                            {
                                IdTipoCaracteristica3 = Convert.ToInt32(dicTiposCaracteristicasPOS[IdTipoCaracteristica3CONTPAQ]["IdTipoCaracteristica"]);
                            }
                        }


                        #region Caracteristica
                        // Resolves slot 1's value. A new value is created under the POS type from
                        // the same slot, with that slot's CNEMO and CVALOR text. The cache is
                        // keyed only by the CONTPAQi value id, so a cached value is reused
                        // whatever its type.
                        if (IdCaracteristica1 != 0)
                        {
                            if (!dicCaracteristicasPOS.ContainsKey(IdCaracteristica1))
                            {
                                IdCaracteristicaPOS1 = IxdeRex.Caracteristicas.AgregarCaracteristicaRetId(IdLicencia, IdUsuario, IdTipoCaracteristica1, item["CNEMOCARACTERISTICA1"].ToString(),
                                                                              item["CVALORCARACTERISTICA1"].ToString());

                                // The new POS value id and its CONTPAQi value id are passed
                                // together, and the synthetic row below caches that same pair.
                                IxdeRex.Caracteristicas.MarcarCaracteristicaEnviadoACONTPAQ(IdLicencia, IdUsuario, IdCaracteristicaPOS1, IdCaracteristica1, true);

                                DataRow drNewCarac = dtCaracteristicasPOS.NewRow();
                                drNewCarac["IdCaracteristica"] = IdCaracteristicaPOS1;
                                drNewCarac["IdCaracteristicaCONTPAQ"] = IdCaracteristica1;

                                dicCaracteristicasPOS.Add(IdCaracteristica1, drNewCarac);

                            }
                            else
                            {
                                // Existing value: reuse its POS id without comparing text or type.
                                IdCaracteristicaPOS1 = Convert.ToInt32(dicCaracteristicasPOS[IdCaracteristica1]["IdCaracteristica"]);
                            }
                        }

                        // Slot 2 value, resolved the same way under IdTipoCaracteristica2.
                        if (IdCaracteristica2 != 0)
                        {
                            if (!dicCaracteristicasPOS.ContainsKey(IdCaracteristica2))
                            {
                                IdCaracteristicaPOS2 = IxdeRex.Caracteristicas.AgregarCaracteristicaRetId(IdLicencia, IdUsuario, IdTipoCaracteristica2, item["CNEMOCARACTERISTICA2"].ToString(),
                                                                              item["CVALORCARACTERISTICA2"].ToString());

                                IxdeRex.Caracteristicas.MarcarCaracteristicaEnviadoACONTPAQ(IdLicencia, IdUsuario, IdCaracteristicaPOS2, IdCaracteristica2, true);

                                DataRow drNewCarac = dtCaracteristicasPOS.NewRow();
                                drNewCarac["IdCaracteristica"] = IdCaracteristicaPOS2;
                                drNewCarac["IdCaracteristicaCONTPAQ"] = IdCaracteristica2;

                                dicCaracteristicasPOS.Add(IdCaracteristica2, drNewCarac);
                            }
                            else
                            {
                                IdCaracteristicaPOS2 = Convert.ToInt32(dicCaracteristicasPOS[IdCaracteristica2]["IdCaracteristica"]);
                            }
                        }

                        // Slot 3 value, resolved the same way under IdTipoCaracteristica3.
                        if (IdCaracteristica3 != 0)
                        {
                            if (!dicCaracteristicasPOS.ContainsKey(IdCaracteristica3))
                            {
                                IdCaracteristicaPOS3 = IxdeRex.Caracteristicas.AgregarCaracteristicaRetId(IdLicencia, IdUsuario, IdTipoCaracteristica3, item["CNEMOCARACTERISTICA3"].ToString(),
                                                                              item["CVALORCARACTERISTICA3"].ToString());

                                IxdeRex.Caracteristicas.MarcarCaracteristicaEnviadoACONTPAQ(IdLicencia, IdUsuario, IdCaracteristicaPOS3, IdCaracteristica3, true);

                                DataRow drNewCarac = dtCaracteristicasPOS.NewRow();
                                drNewCarac["IdCaracteristica"] = IdCaracteristicaPOS3;
                                drNewCarac["IdCaracteristicaCONTPAQ"] = IdCaracteristica3;

                                dicCaracteristicasPOS.Add(IdCaracteristica3, drNewCarac);
                            }
                            else
                            {
                                IdCaracteristicaPOS3 = Convert.ToInt32(dicCaracteristicasPOS[IdCaracteristica3]["IdCaracteristica"]);
                            }
                            
                        }
                        #endregion
                        // One link per CONTPAQi characteristic row, tying the POS product to up to
                        // three POS values. Empty slots are passed as null.
                        int IdProductoCaracteristica;

                        // For a new product no search is made, so every characteristic row becomes
                        // a new link.
                        if (nuevoProducto)
                        {
                            IdProductoCaracteristica = IxdeRex.ProductosCaracteristicas.AgregarProductoCaracteristicaRetId(IdLicencia, IdUsuario, IdProducto, 
                                                                                                     IdCaracteristicaPOS1 != 0 ? (int?)IdCaracteristicaPOS1 : null, 
                                                                                                     IdCaracteristicaPOS2 != 0 ? (int?)IdCaracteristicaPOS2 : null, 
                                                                                                     IdCaracteristicaPOS3 != 0 ? (int?)IdCaracteristicaPOS3 : null, 0, 
                                                                                                     "");

                            // The link is marked with CONTPAQi id 0, as are the existing-product
                            // links below.
                            ProductosCaracteristicas.MarcarProductoCaracteristicaEnviadoACONTPAQ(IdLicencia, IdUsuario, IdProductoCaracteristica, 0, true);
                        }
                        else
                        {
                            // For an existing product the link is searched by its exact value
                            // combination, so a sync repeated with the same data reuses links
                            // instead of adding them again.
                            DataTable dtProdCarac = IxdeRex.ProductosCaracteristicas.ObtenerProductosCaracteristicasPorIdCaracteristicas(IdLicencia, IdUsuario, IdProducto,
                                                                                                     IdCaracteristicaPOS1 != 0 ? (int?)IdCaracteristicaPOS1 : null,
                                                                                                     IdCaracteristicaPOS2 != 0 ? (int?)IdCaracteristicaPOS2 : null,
                                                                                                     IdCaracteristicaPOS3 != 0 ? (int?)IdCaracteristicaPOS3 : null);

                            // No matching combination: create the link just as for a new product.
                            if(dtProdCarac.Rows.Count == 0)
                            {
                                IdProductoCaracteristica = IxdeRex.ProductosCaracteristicas.AgregarProductoCaracteristicaRetId(IdLicencia, IdUsuario, IdProducto,
                                                                                                     IdCaracteristicaPOS1 != 0 ? (int?)IdCaracteristicaPOS1 : null,
                                                                                                     IdCaracteristicaPOS2 != 0 ? (int?)IdCaracteristicaPOS2 : null,
                                                                                                     IdCaracteristicaPOS3 != 0 ? (int?)IdCaracteristicaPOS3 : null, 0,
                                                                                                     "");

                                ProductosCaracteristicas.MarcarProductoCaracteristicaEnviadoACONTPAQ(IdLicencia, IdUsuario, IdProductoCaracteristica, 0, true);
                            }
                            else
                            {
                                // Several matches are possible; only the first row's id is used
                                // and marked.
                                IdProductoCaracteristica = Convert.ToInt32(dtProdCarac.Rows[0]["IdProductoCaracteristica"]);
                                ProductosCaracteristicas.MarcarProductoCaracteristicaEnviadoACONTPAQ(IdLicencia, IdUsuario, IdProductoCaracteristica, 0, true);
                            }
                        }
                        
                    }
                }
            }

            //Capas
            if (DicCapas.TryGetValue(dr["idproducto"].ToString(), out lstCapas))
            {
                // Layer section: runs whether or not the product had characteristics.
                if (lstCapas.Count > 0)
                {
                    foreach (DataRow item in lstCapas)
                    {
                        // The id stored on the POS side is the series id when it is nonzero,
                        // otherwise the layer id. For example, CIDSERIE 0 and CIDCAPA 12 store 12,
                        // while CIDSERIE 40 and CIDCAPA 12 store 40.
                        int IdCapaCONTPAQ = Convert.ToInt32(item["CIDCAPA"]);
                        int IdSerieCONTPAQ = Convert.ToInt32(item["CIDSERIE"]);
                        int IdProdCapa = 0;

                        // Rows with both ids zero are skipped entirely.
                        if(IdSerieCONTPAQ != 0 || IdCapaCONTPAQ != 0)
                        {
                            List<DataRow> lstProdCapasPOS;

                            // POS layers are grouped by the POS product id, so this search uses
                            // IdProducto rather than dr["idproducto"].
                            if(DicCapasProductoPOS.TryGetValue(IdProducto.ToString(), out lstProdCapasPOS))
                            {
                                // An existing layer matches when its stored CONTPAQi id equals
                                // the id this row is stored under, since each POS layer stores a
                                // single id: the series id when nonzero, otherwise the layer id.
                                DataRow drExiste = lstProdCapasPOS.AsEnumerable().Where(c => (c["IdCapaCONTPAQ"] != DBNull.Value && c["IdCapaCONTPAQ"].ToString() == (IdSerieCONTPAQ != 0 ? IdSerieCONTPAQ : IdCapaCONTPAQ).ToString())).FirstOrDefault();

                                // Only missing layers are created; a matching layer is left as it
                                // is, with no field update.
                                if(drExiste == null)
                                {
                                    // Convert.ToDateTime and Convert.ToInt32 throw when a date or
                                    // CNUMADUANA is DBNull, so each layer row needs all three
                                    // dates and the customs number.
                                    IdProdCapa = IxdeRex.ProductosCapas.AgregarProductoCapaRetId(IdLicencia, IdUsuario, IdProducto, item["CNUMEROSERIE"].ToString(), item["CNUMEROLOTE"].ToString(), item["CPEDIMENTO"].ToString(),
                                                                                                    Convert.ToDateTime(item["CFECHAPEDIMENTO"]), Convert.ToDateTime(item["CFECHAFABRICACION"]), Convert.ToDateTime(item["CFECHACADUCIDAD"]),
                                                                                                    Convert.ToInt32(item["CNUMADUANA"]), item["CADUANA"].ToString(), item["CCLAVESAT"].ToString());

                                    ProductosCapas.MarcarProductoCapaEnviadoACONTPAQ(IdLicencia, IdUsuario, IdProdCapa, IdSerieCONTPAQ != 0 ? IdSerieCONTPAQ : IdCapaCONTPAQ, true);

                                    // Appending to the cached list, which the dictionary shares,
                                    // makes a later row with the same stored id in this or another
                                    // call match instead of creating a duplicate.
                                    DataRow drNewProdCapa = dtCapasProductoPOS.NewRow();
                                    drNewProdCapa["IdProductoCapa"] = IdProdCapa;
                                    drNewProdCapa["IdCapaCONTPAQ"] = IdSerieCONTPAQ != 0 ? IdSerieCONTPAQ : IdCapaCONTPAQ;

                                    lstProdCapasPOS.Add(drNewProdCapa);
                                }
                            }
                            else
                            {
                                // First layer for this POS product: create it and start a new
                                // cached list.
                                IdProdCapa = IxdeRex.ProductosCapas.AgregarProductoCapaRetId(IdLicencia, IdUsuario, IdProducto, item["CNUMEROSERIE"].ToString(), item["CNUMEROLOTE"].ToString(), item["CPEDIMENTO"].ToString(),
                                                                                                Convert.ToDateTime(item["CFECHAPEDIMENTO"]), Convert.ToDateTime(item["CFECHAFABRICACION"]), Convert.ToDateTime(item["CFECHACADUCIDAD"]),
                                                                                                Convert.ToInt32(item["CNUMADUANA"]), item["CADUANA"].ToString(), item["CCLAVESAT"].ToString());

                                ProductosCapas.MarcarProductoCapaEnviadoACONTPAQ(IdLicencia, IdUsuario, IdProdCapa, IdSerieCONTPAQ != 0 ? IdSerieCONTPAQ : IdCapaCONTPAQ, true);

                                // As above, NewRow is not added to dtCapasProductoPOS; only the
                                // list in the dictionary holds it.
                                DataRow drNewProdCapa = dtCapasProductoPOS.NewRow();

                                List<DataRow> lstNewProdCapaPOS = new List<DataRow>();

                                drNewProdCapa["IdProductoCapa"] = IdProdCapa;
                                drNewProdCapa["IdCapaCONTPAQ"] = IdSerieCONTPAQ != 0 ? IdSerieCONTPAQ : IdCapaCONTPAQ;

                                lstNewProdCapaPOS.Add(drNewProdCapa);

                                // Add cannot throw on a duplicate key here, since TryGetValue just
                                // failed for this key.
                                DicCapasProductoPOS.Add(IdProducto.ToString(), lstNewProdCapaPOS);
                            }
                            
                        }
                    }
                }
            }
        }
    }
}
