/*
 * Holds one register (caja) configuration with a response code and message, and loads lists of
 * registers from two Cajas queries. Each row is converted inside its own try: a failing row is
 * skipped and counted in erroneos. After the loop, the method throws to the caller only when every
 * returned row failed. The two loaders differ in tolerance. The seller-based one checks each
 * column through Utilerias.ValidaColumna and falls back to 0, "" or false. The system-type one
 * converts columns directly, so any missing or null required column rejects the row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxdeRex
{
    public class clCajaComercial
    {
        public int IdRespuesta { get; set; }
        public string MensajeRespuesta { get; set; }

        public int IdCaja { get; set; }
        public int IdAlmacen { get; set; }
        public string Almacen { get; set; }
        public string NombreCaja { get; set; }
        public int IdUsuarioVendedor { get; set; }
        public string UsuarioVendedor { get; set; }
        public int IdEstatusCaja { get; set; }
        public string EstatusCaja { get; set; }
        public int IdEmpresa { get; set; }
        public int IdVendedor { get; set; }
        public string Serie { get; set; }
        /// <summary>
        /// Named in lowercase but filled from the "Folio" column by both loaders.
        /// </summary>
        public int folio { get; set; }
        public int IdConceptoDoctoCONTPAQ { get; set; }
        public bool UsaSerieFolio { get; set; }
        public int TipoCaja { get; set; }
        public int IdRolUsuarioVendedor { get; set; }
        public int IdTipoPagoDefault { get; set; }
        public int IdClienteDefault { get; set; }
        public int IdFormaPagoDefault { get; set; }
        public int IdTipoSistema { get; set; }
        public string TipoSistema { get; set; }
        public string UrlBascula { get; set; }
        public string SerieCredito { get; set; }
        public int FolioCredito { get; set; }
        public string SerieFactura { get; set; }
        public int FolioFactura { get; set; }
        public string SerieFacturaCredito { get; set; }
        public int FolioFacturaCredito { get; set; }
        public bool EditableTipoPago { get; set; }
        public bool AsociarModalidadPago { get; set; }
        public bool ParaVentaAgil { get; set; }
        /// <summary>
        /// Leaves all strings null and all numbers and flags at 0 or false.
        /// </summary>
        public clCajaComercial()
        {
        }
        /// <summary>
        /// Resets only the fields listed here. IdTipoSistema and the credit and invoice folios keep
        /// their default 0, and the three Editable, Asociar and ParaVentaAgil flags stay false.
        /// TipoSistema, SerieCredito, SerieFactura and SerieFacturaCredito stay null.
        /// </summary>
        public clCajaComercial(int pIdRespuesta, string pMensajeRespuesta)
        {
            this.IdRespuesta = pIdRespuesta;
            this.MensajeRespuesta = pMensajeRespuesta;
            this.IdCaja = 0;
            this.IdAlmacen = 0;
            this.Almacen = "";
            this.NombreCaja = "";
            this.IdUsuarioVendedor = 0;
            this.UsuarioVendedor = "";
            this.IdEstatusCaja = 0;
            this.EstatusCaja = "";
            this.IdEmpresa = 0;
            this.IdVendedor = 0;
            this.Serie = "";
            this.folio = 0;
            this.IdConceptoDoctoCONTPAQ = 0;
            this.UsaSerieFolio = false;
            this.TipoCaja = 0;
            this.IdRolUsuarioVendedor = 0;
            this.IdTipoPagoDefault = 0;
            this.IdClienteDefault = 0;
            this.IdFormaPagoDefault = 0;
            this.UrlBascula = "";
        }
        /// <summary>
        /// Loads the registers assigned to one seller, defaulting any column for which
        /// ValidaColumna returns false.
        /// </summary>
        public List<clCajaComercial> ObtenerCajasPorIdUsuarioVendedor(int idLicencia, int idUsuario, int idUsuarioVendedor)
        {
            var lstClCajaComercial = new List<clCajaComercial>();
            // This query runs outside the try, so its exceptions reach the caller directly.
            DataTable dtConsulta = IxdeRex.Cajas.ObtenerCajasPorIdUsuarioVendedor(idLicencia, idUsuario, idUsuarioVendedor);
            // Counts rows that threw during conversion. The check after the loop compares it with
            // the row count.
            int erroneos = 0;
            try
            {
                foreach (DataRow r in dtConsulta.Rows)
                {
                    try
                    {
                        // Even with the ValidaColumna guards, a column can still pass the check
                        // and fail Convert. That row is then dropped and counted.
                        lstClCajaComercial.Add(new clCajaComercial()
                        {
                            IdRespuesta = 0,
                            MensajeRespuesta = "Exito!",
                            IdCaja = !Utilerias.ValidaColumna(r, "IdCaja") ? 0 : Convert.ToInt32(r["IdCaja"]),
                            IdAlmacen = !Utilerias.ValidaColumna(r, "IdAlmacen") ? 0 : Convert.ToInt32(r["IdAlmacen"]),
                            Almacen = !Utilerias.ValidaColumna(r, "Almacen") ? "" : r["Almacen"].ToString(),
                            NombreCaja = !Utilerias.ValidaColumna(r, "NombreCaja") ? "" : r["NombreCaja"].ToString(),
                            IdUsuarioVendedor = !Utilerias.ValidaColumna(r, "IdUsuarioVendedor") ? 0 : Convert.ToInt32(r["IdUsuarioVendedor"]),
                            UsuarioVendedor = !Utilerias.ValidaColumna(r, "UsuarioVendedor") ? "" : r["UsuarioVendedor"].ToString(),
                            IdEstatusCaja = !Utilerias.ValidaColumna(r, "IdEstatusCaja") ? 0 : Convert.ToInt32(r["IdEstatusCaja"]),
                            EstatusCaja = !Utilerias.ValidaColumna(r, "EstatusCaja") ? "" : r["EstatusCaja"].ToString(),
                            IdEmpresa = !Utilerias.ValidaColumna(r, "IdEmpresa") ? 0 : Convert.ToInt32(r["IdEmpresa"]),
                            IdVendedor = !Utilerias.ValidaColumna(r, "IdVendedor") ? 0 : Convert.ToInt32(r["IdVendedor"]),
                            Serie = !Utilerias.ValidaColumna(r, "Serie") ? "" : r["Serie"].ToString(),
                            folio = !Utilerias.ValidaColumna(r, "Folio") ? 0 : Convert.ToInt32(r["Folio"]),
                            IdConceptoDoctoCONTPAQ = !Utilerias.ValidaColumna(r, "IdConceptoDoctoCONTPAQ") ? 0 : Convert.ToInt32(r["IdConceptoDoctoCONTPAQ"].ToString()),
                            UsaSerieFolio = Utilerias.ValidaColumna(r, "UsaSerieFolio") && Convert.ToBoolean(r["UsaSerieFolio"]),
                            TipoCaja = !Utilerias.ValidaColumna(r, "TipoCaja") ? 0 : Convert.ToInt32(r["TipoCaja"]),
                            IdRolUsuarioVendedor = !Utilerias.ValidaColumna(r, "IdRolUsuarioVendedor") ? 0 : Convert.ToInt32(r["IdRolUsuarioVendedor"]),
                            IdTipoPagoDefault = !Utilerias.ValidaColumna(r, "IdTipoPagoDefault") ? 0 : Convert.ToInt32(r["IdTipoPagoDefault"]),
                            IdClienteDefault = !Utilerias.ValidaColumna(r, "IdClienteDefault") ? 0 : Convert.ToInt32(r["IdClienteDefault"]),
                            IdFormaPagoDefault = !Utilerias.ValidaColumna(r, "IdFormaPagoDefault") ? 0 : Convert.ToInt32(r["IdFormaPagoDefault"]),
                            IdTipoSistema = !Utilerias.ValidaColumna(r, "IdTipoSistema") ? 0 : Convert.ToInt32(r["IdTipoSistema"]),
                            TipoSistema = !Utilerias.ValidaColumna(r, "TipoSistema") ? "" : r["TipoSistema"].ToString(),
                            UrlBascula = !Utilerias.ValidaColumna(r, "UrlBascula") ? "" : r["UrlBascula"].ToString(),
                            SerieCredito = !Utilerias.ValidaColumna(r, "SerieCredito") ? "" : r["SerieCredito"].ToString(),
                            FolioCredito = !Utilerias.ValidaColumna(r, "FolioCredito") ? 0 : Convert.ToInt32(r["FolioCredito"]),
                            SerieFactura = !Utilerias.ValidaColumna(r, "SerieFactura") ? "" : r["SerieFactura"].ToString(),
                            FolioFactura = !Utilerias.ValidaColumna(r, "FolioFactura") ? 0 : Convert.ToInt32(r["FolioFactura"]),
                            SerieFacturaCredito = !Utilerias.ValidaColumna(r, "SerieFacturaCredito") ? "" : r["SerieFacturaCredito"].ToString(),
                            FolioFacturaCredito = !Utilerias.ValidaColumna(r, "FolioFacturaCredito") ? 0 : Convert.ToInt32(r["FolioFacturaCredito"]),
                            EditableTipoPago = Utilerias.ValidaColumna(r, "EditableTipoPago") && Convert.ToBoolean(r["EditableTipoPago"]),
                            AsociarModalidadPago = Utilerias.ValidaColumna(r, "AsociarModalidadPago") && Convert.ToBoolean(r["AsociarModalidadPago"]),
                            ParaVentaAgil = Utilerias.ValidaColumna(r, "ParaVentaAgil") && Convert.ToBoolean(r["ParaVentaAgil"]),
                        });
                    }
                    catch
                    {
                        // The bare catch takes any exception without logging it. Only the
                        // all-rows-failed case surfaces, through the throw below.
                        erroneos++;
                    }
                }
            }
            catch (Exception excepcion)
            {
                // Logs failures outside the per-row handling, then continues to the all-failed
                // check.
                Sql.RegistrarError(idLicencia, idUsuario, excepcion.Message, excepcion.ToString(), "clCajaComercial.cs");
            }
            // Throws only when there are rows and every row failed. A seller with no registers
            // gets an empty list. If some rows succeed, the bad ones are
            // dropped without any notice.
            if (dtConsulta.Rows.Count > 0 && erroneos == dtConsulta.Rows.Count)
                throw new System.Exception("Las cajas asignadas al vendedor tienen inconsistencias en la información, favor de validar en el catálogo de cajas en Web.");
            return lstClCajaComercial;
        }
        /// <summary>
        /// Loads registers filtered by system type and seller. Only the columns read below are
        /// filled. UrlBascula, the credit and invoice series and folios, and the three flags keep
        /// their constructor-free defaults: null strings, 0 and false.
        /// </summary>
        public List<clCajaComercial> ObtenerCajasPorIdTipoSistema(int idLicencia, int idUsuario, int idTipoSistema, int idUsuarioVendedor)
        {
            var lstClCajaComercial = new List<clCajaComercial>();
            DataTable dtConsulta = IxdeRex.Cajas.ObtenerCajasPorIdTipoSistema(idLicencia, idUsuario, idTipoSistema, idUsuarioVendedor);
            // Same counter as the seller-based loader. Here it rises for any null or missing
            // required column, since only two columns are guarded.
            int erroneos = 0;
            try
            {
                // Example: three rows where one has a null IdFormaPagoDefault.
                // Convert.ToInt32(DBNull) throws InvalidCastException, that row is skipped, two
                // registers come back, and no exception reaches the caller.
                foreach (DataRow r in dtConsulta.Rows)
                {
                    try
                    {
                        lstClCajaComercial.Add(new clCajaComercial()
                        {
                            IdRespuesta = 0,
                            MensajeRespuesta = "Exito!",
                            IdCaja = Convert.ToInt32(r["IdCaja"]),
                            IdAlmacen = Convert.ToInt32(r["IdAlmacen"]),
                            Almacen = r["Almacen"].ToString(),
                            NombreCaja = r["NombreCaja"].ToString(),
                            IdUsuarioVendedor = Convert.ToInt32(r["IdUsuarioVendedor"]),
                            UsuarioVendedor = r["UsuarioVendedor"].ToString(),
                            IdEstatusCaja = Convert.ToInt32(r["IdEstatusCaja"]),
                            EstatusCaja = r["EstatusCaja"].ToString(),
                            IdEmpresa = Convert.ToInt32(r["IdEmpresa"]),
                            IdVendedor = Convert.ToInt32(r["IdVendedor"]),
                            Serie = r["Serie"].ToString(),
                            folio = Convert.ToInt32(r["Folio"].ToString()),
                            IdConceptoDoctoCONTPAQ = Convert.ToInt32(r["IdConceptoDoctoCONTPAQ"].ToString()),
                            UsaSerieFolio = Convert.ToBoolean(r["UsaSerieFolio"]),
                            TipoCaja = Convert.ToInt32(r["TipoCaja"]),
                            IdRolUsuarioVendedor = Convert.ToInt32(r["IdRolUsuarioVendedor"]),
                            IdTipoPagoDefault = r["IdTipoPagoDefault"] == DBNull.Value ? 0 : Convert.ToInt32(r["IdTipoPagoDefault"]),
                            IdClienteDefault = r["IdClienteDefault"] == DBNull.Value ? 0 : Convert.ToInt32(r["IdClienteDefault"]),
                            IdFormaPagoDefault = Convert.ToInt32(r["IdFormaPagoDefault"]),
                            IdTipoSistema = Convert.ToInt32(r["IdTipoSistema"]),
                            TipoSistema = r["TipoSistema"].ToString()
                        });
                    }
                    catch
                    {
                        // Swallows the row's exception without logging, the same as in the
                        // seller-based loader.
                        erroneos++;
                    }
                }
            }
            catch (Exception excepcion)
            {
                Sql.RegistrarError(idLicencia, idUsuario, excepcion.Message, excepcion.ToString(), "clCajaComercial.cs");
            }
            // As in the query by seller, an empty result returns an empty list.
            if (dtConsulta.Rows.Count > 0 && erroneos == dtConsulta.Rows.Count)
                throw new System.Exception("Las cajas asignadas al vendedor tienen inconsistencias en la información, favor de validar en el catálogo de cajas en Web.");
            // Reached only when at least one row converted or there were no rows.
            return lstClCajaComercial;
        }
    }
}
