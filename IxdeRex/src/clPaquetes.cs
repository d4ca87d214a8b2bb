/*
 * Loads package records into a list of clPaquetes objects for the given licence, user and optional
 * company. ObtenerPaquetes calls one of two Paquetes.ObtenerPaquetes overloads, using the
 * three-argument one when idEmpresa has a value, and maps each DataRow into a new object. The
 * first six columns are read directly, so each must exist and hold a convertible value. The rest
 * go through Utilerias.ValidaColumna and fall back to 0, an empty string or false. Any exception
 * in the loop is logged through Sql.RegistrarError and the list built up to that row is returned.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace IxdeRex
{
    public class clPaquetes
    {
        public int IdRespuesta { get; set; }
        public string MensajeRespuesta { get; set; }
        
        public int IdPaquete { get; set; }
        public string Codigo { get; set; }
        public int IdCliente { get; set; }
        public int IdEmpresa { get; set; }
        public string Descripcion { get; set; }
        public bool AplicaTodosClientes { get; set; }
        public decimal PrecioUnitario { get; set; }
        public decimal PrecioCosto { get; set; }
        /// <summary>
        /// ImporteDesc, ImporteImpuestos, ImporteImpuestosEspeciales, ImporteTotal and SubTotal are
        /// copied as stored; nothing here recomputes them or checks them against each other.
        /// </summary>
        public decimal ImporteDesc { get; set; }
        public decimal ImporteImpuestos { get; set; }
        public decimal ImporteImpuestosEspeciales { get; set; }
        public decimal ImporteTotal { get; set; }
        public decimal SubTotal { get; set; }
        public decimal CantidadProductos { get; set; }
        public decimal PorcentajeDescuento { get; set; }
        public string Unidad { get; set; }
        public string NoIdentificacion { get; set; }
        /// <summary>
        /// Precio2 through Precio10 are each filled from a column with the same name and stay 0
        /// when that column fails the ValidaColumna check.
        /// </summary>
        public decimal Precio2 { get; set; }
        public decimal Precio3 { get; set; }
        public decimal Precio4 { get; set; }
        public decimal Precio5 { get; set; }
        public decimal Precio6 { get; set; }
        public decimal Precio7 { get; set; }
        public decimal Precio8 { get; set; }
        public decimal Precio9 { get; set; }
        public decimal Precio10 { get; set; }
        public string ClaveProdServSAT { get; set; }
        public string DescripcionClaveProdServSAT { get; set; }
        public string ClaveUnidadSAT { get; set; }
        public string NombreClaveUnidadSAT { get; set; }
        public int IdPaqueteCONTPAQi { get; set; }
        public bool DesglosarImpuestos { get; set; }
        public decimal CantidadFiscal { get; set; }
        public bool UsaUnidades { get; set; }
        public string ClaveUnidadVenta { get; set; }
        public string ClaveObjetoImp { get; set; }
        /// <summary>
        /// Filled from the column named DefinirCamposExtras, with a trailing s, not from a column
        /// matching this property's name.
        /// </summary>
        public bool DefinirCamposExtra { get; set; }

        public clPaquetes() { }
        /// <summary>
        /// Creates an empty result that carries only a status code and message; every other field
        /// is set to 0, an empty string or false, so none is left null.
        /// </summary>
        public clPaquetes(int pIdRespuesta, string pMensajeRespuesta)
        {
            IdRespuesta = pIdRespuesta;
            MensajeRespuesta = pMensajeRespuesta;

            IdPaquete = 0;
            Codigo = "";
            IdCliente = 0;
            IdEmpresa = 0;
            Descripcion = "";
            AplicaTodosClientes = false;
            PrecioUnitario = 0;
            PrecioCosto = 0;
            ImporteDesc = 0;
            ImporteImpuestos = 0;
            ImporteImpuestosEspeciales = 0;
            ImporteTotal = 0;
            SubTotal = 0;
            CantidadProductos = 0;
            PorcentajeDescuento = 0;
            Unidad = "";
            NoIdentificacion = "";
            Precio2 = 0;
            Precio3 = 0;
            Precio4 = 0;
            Precio5 = 0;
            Precio6 = 0;
            Precio7 = 0;
            Precio8 = 0;
            Precio9 = 0;
            Precio10 = 0;
            ClaveProdServSAT = "";
            DescripcionClaveProdServSAT = "";
            ClaveUnidadSAT = "";
            NombreClaveUnidadSAT = "";
            IdPaqueteCONTPAQi = 0;
            DesglosarImpuestos = false;
            CantidadFiscal = 0;
            UsaUnidades = false;
            ClaveUnidadVenta = "";
            ClaveObjetoImp = "";
            DefinirCamposExtra = false;
        }

        /// <summary>
        /// Instance state is not used. The returned objects are new and keep IdRespuesta at 0 and
        /// MensajeRespuesta at null, since the mapping sets neither.
        /// </summary>
        public List<clPaquetes> ObtenerPaquetes(int idLicencia, int idUsuario, int? idEmpresa)
        {
            List<clPaquetes> ListaPaquetes = new List<clPaquetes>();
            // A null idEmpresa means no company filter; Convert.ToInt32 unwraps the nullable only
            // on the other branch, where it has a value.
            DataTable dt = idEmpresa == null ? Paquetes.ObtenerPaquetes(idLicencia, idUsuario) : Paquetes.ObtenerPaquetes(idLicencia, idUsuario, Convert.ToInt32(idEmpresa));

            // Only the row loop is guarded; an exception from the Paquetes call above propagates
            // to the caller without being logged.
            try
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // IdPaquete, Codigo, IdCliente, IdEmpresa, Descripcion and AplicaTodosClientes
                    // are read without ValidaColumna. A missing column makes the indexer throw,
                    // and a DBNull in a numeric or boolean one makes Convert throw, ending the
                    // loop at that row. For example, with rows 1 to 5 and a null IdCliente in row
                    // 4, the list comes back with rows 1 to 3. The later boolean fields use &&, so
                    // an absent column yields false without being read.
                    ListaPaquetes.Add(new clPaquetes
                    {
                        IdPaquete = Convert.ToInt32(dr["IdPaquete"]),
                        Codigo = dr["Codigo"].ToString(),
                        IdCliente = Convert.ToInt32(dr["IdCliente"]),
                        IdEmpresa = Convert.ToInt32(dr["IdEmpresa"]),
                        Descripcion = dr["Descripcion"].ToString(),
                        AplicaTodosClientes = Convert.ToBoolean(dr["AplicaTodosClientes"]),
                        PrecioUnitario = !Utilerias.ValidaColumna(dr, "PrecioUnitario") ? 0 : Convert.ToDecimal(dr["PrecioUnitario"]),
                        PrecioCosto = !Utilerias.ValidaColumna(dr, "PrecioCosto") ? 0 : Convert.ToDecimal(dr["PrecioCosto"]),
                        ImporteDesc = !Utilerias.ValidaColumna(dr, "ImporteDesc") ? 0 : Convert.ToDecimal(dr["ImporteDesc"]),
                        ImporteImpuestos = !Utilerias.ValidaColumna(dr, "ImporteImpuestos") ? 0 : Convert.ToDecimal(dr["ImporteImpuestos"]),
                        ImporteImpuestosEspeciales = !Utilerias.ValidaColumna(dr, "ImporteImpuestosEspeciales") ? 0 : Convert.ToDecimal(dr["ImporteImpuestosEspeciales"]),
                        ImporteTotal = !Utilerias.ValidaColumna(dr, "ImporteTotal") ? 0 : Convert.ToDecimal(dr["ImporteTotal"]),
                        SubTotal = !Utilerias.ValidaColumna(dr, "SubTotal") ? 0 : Convert.ToDecimal(dr["SubTotal"]),
                        CantidadProductos = !Utilerias.ValidaColumna(dr, "CantidadProductos") ? 0 : Convert.ToDecimal(dr["CantidadProductos"]),
                        PorcentajeDescuento = !Utilerias.ValidaColumna(dr, "PorcentajeDescuento") ? 0 : Convert.ToDecimal(dr["PorcentajeDescuento"]),
                        Unidad = !Utilerias.ValidaColumna(dr, "Unidad") ? "" : dr["Unidad"].ToString(),
                        NoIdentificacion = !Utilerias.ValidaColumna(dr, "NoIdentificacion") ? "" : dr["NoIdentificacion"].ToString(),
                        Precio2 = !Utilerias.ValidaColumna(dr, "Precio2") ? 0 : Convert.ToDecimal(dr["Precio2"]),
                        Precio3 = !Utilerias.ValidaColumna(dr, "Precio3") ? 0 : Convert.ToDecimal(dr["Precio3"]),
                        Precio4 = !Utilerias.ValidaColumna(dr, "Precio4") ? 0 : Convert.ToDecimal(dr["Precio4"]),
                        Precio5 = !Utilerias.ValidaColumna(dr, "Precio5") ? 0 : Convert.ToDecimal(dr["Precio5"]),
                        Precio6 = !Utilerias.ValidaColumna(dr, "Precio6") ? 0 : Convert.ToDecimal(dr["Precio6"]),
                        Precio7 = !Utilerias.ValidaColumna(dr, "Precio7") ? 0 : Convert.ToDecimal(dr["Precio7"]),
                        Precio8 = !Utilerias.ValidaColumna(dr, "Precio8") ? 0 : Convert.ToDecimal(dr["Precio8"]),
                        Precio9 = !Utilerias.ValidaColumna(dr, "Precio9") ? 0 : Convert.ToDecimal(dr["Precio9"]),
                        Precio10 = !Utilerias.ValidaColumna(dr, "Precio10") ? 0 : Convert.ToDecimal(dr["Precio10"]),
                        ClaveProdServSAT = !Utilerias.ValidaColumna(dr, "ClaveProdServSAT") ? "" : dr["ClaveProdServSAT"].ToString(),
                        DescripcionClaveProdServSAT = !Utilerias.ValidaColumna(dr, "DescripcionClaveProdServSAT") ? "" : dr["DescripcionClaveProdServSAT"].ToString(),
                        ClaveUnidadSAT = !Utilerias.ValidaColumna(dr, "ClaveUnidadSAT") ? "" : dr["ClaveUnidadSAT"].ToString(),
                        NombreClaveUnidadSAT = !Utilerias.ValidaColumna(dr, "NombreClaveUnidadSAT") ? "" : dr["NombreClaveUnidadSAT"].ToString(),
                        IdPaqueteCONTPAQi = !Utilerias.ValidaColumna(dr, "IdPaqueteCONTPAQi") ? 0 : Convert.ToInt32(dr["IdPaqueteCONTPAQi"]),
                        DesglosarImpuestos = Utilerias.ValidaColumna(dr, "DesglosarImpuestos") && Convert.ToBoolean(dr["DesglosarImpuestos"]),
                        CantidadFiscal = !Utilerias.ValidaColumna(dr, "CantidadFiscal") ? 0 : Convert.ToDecimal(dr["CantidadFiscal"]),
                        UsaUnidades = Utilerias.ValidaColumna(dr, "UsaUnidades") && Convert.ToBoolean(dr["UsaUnidades"]),
                        ClaveUnidadVenta = !Utilerias.ValidaColumna(dr, "ClaveUnidadVenta") ? "" : dr["ClaveUnidadVenta"].ToString(),
                        ClaveObjetoImp = !Utilerias.ValidaColumna(dr, "ClaveObjetoImp") ? "" : dr["ClaveObjetoImp"].ToString(),
                        DefinirCamposExtra = Utilerias.ValidaColumna(dr, "DefinirCamposExtras") && Convert.ToBoolean(dr["DefinirCamposExtras"])
                    });
                }
            }
            catch (Exception ex)
            {
                // Logs the message and full exception text tagged with this file's name. Nothing
                // is rethrown, so an empty or short list can mean either no data or a failed row.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "clPaquetes.cs");
            }

            return ListaPaquetes;
        }
    }
}
