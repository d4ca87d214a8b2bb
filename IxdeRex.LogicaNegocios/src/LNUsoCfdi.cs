/*
 * Reads SAT catalogs through the SAT data class: CFDI uses, tax regimes, product/service keys and
 * unit keys. Each method checks the token and session, turns every returned DataRow into an entity
 * and returns the list. A null argument returns an empty list without logging. Any other exception
 * clears the list and is logged through LNBitacoras.
 */
using IxdeRex.Entidades;
using IxdeRex.LogicaNegocios;
using Microsoft.AspNet.SignalR.Client;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Security.Cryptography.X509Certificates;
using Microsoft.AspNet.SignalR.Client.Transports;

namespace IxdeRex.LogicaNegocios
{
    public static class LNUsoCfdi
    {
        /// <summary>
        /// Version40 selects which catalog version is queried: true passes "4.0", false passes
        /// "3.3".
        /// </summary>
        public static List<EUsoCFDI> ObtenerUsoCfdis(EToken token, ESesion Sesion, bool Version40)
        {
            List<EUsoCFDI> ListaUsosCFDI = new List<EUsoCFDI>();

            try
            {
                if (token == null || Sesion == null)
                    throw new ArgumentNullException(token == null ? "Token" : "Sesion");

                DataTable dtUsoCFDI = SAT.ObtenerUsoCFDI(token.IdLicencia, token.IdUsuario, Version40 ? "4.0" : "3.3");

                if (dtUsoCFDI != null && dtUsoCFDI.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtUsoCFDI.Rows)
                        ListaUsosCFDI.Add(new EUsoCFDI(dr));
                }
            }
            catch (ArgumentNullException) { }
            catch (Exception e)
            {
                // Cleared so a failure midway never returns a partial catalog.
                ListaUsosCFDI.Clear();
                LNBitacoras.RegistrarError(token, Sesion, e, "LNUsoCfdi.ObtenerUsoCfdis");
            }

            return ListaUsosCFDI;
        }

        /// <summary>
        /// Tax regimes are always read for catalog version "4.0"; there is no version parameter.
        /// </summary>
        public static List<ERegimenFiscal> ObtenerRegimenesFiscales(EToken token, ESesion Sesion)
        {
            List<ERegimenFiscal> ListaRegimenFiscal = new List<ERegimenFiscal>();

            try
            {
                if (token == null || Sesion == null)
                    throw new ArgumentNullException(token == null ? "Token" : "Sesion");

                DataTable dtUsoCFDI = SAT.ObtenerRegimenesFiscales(token.IdLicencia, token.IdUsuario, "4.0");

                if (dtUsoCFDI != null && dtUsoCFDI.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtUsoCFDI.Rows)
                        ListaRegimenFiscal.Add(new ERegimenFiscal(dr));
                }
            }
            catch (ArgumentNullException) { }
            catch (Exception e)
            {
                ListaRegimenFiscal.Clear();
                LNBitacoras.RegistrarError(token, Sesion, e, "LNUsoCfdi.ObtenerRegimenesFiscales");
            }

            return ListaRegimenFiscal;
        }

        /// <summary>
        /// Returns the full SAT product/service key catalog for the token's license and user.
        /// </summary>
        public static List<EProdServSAT> ObtenerClaveProdServ(EToken token, ESesion Sesion)
        {
            List<EProdServSAT> ListProdServSATs = new List<EProdServSAT>();

            try
            {
                if (token == null || Sesion == null)
                    throw new ArgumentNullException(token == null ? "Token" : "Sesion");

                DataTable dtClavesProdServ = SAT.ObtenerClavesProdServ(token.IdLicencia, token.IdUsuario);

                if (dtClavesProdServ != null && dtClavesProdServ.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtClavesProdServ.Rows)
                        ListProdServSATs.Add(new EProdServSAT(dr));
                }
            }
            catch (ArgumentNullException) { }
            catch (Exception e)
            {
                ListProdServSATs.Clear();
                LNBitacoras.RegistrarError(token, Sesion, e, "LNUsoCfdi.ObtenerClaveProdServ");
            }

            return ListProdServSATs;
        }

        /// <summary>
        /// Returns the SAT unit key catalog, with one EClaveUnidad per row.
        /// </summary>
        public static List<EClaveUnidad> ObtenerClaveUnidad(EToken token, ESesion Sesion)
        {
            List<EClaveUnidad> lstClaveUnidads = new List<EClaveUnidad>();

            try
            {
                if (token == null || Sesion == null)
                    throw new ArgumentNullException(token == null ? "Token" : "Sesion");

                DataTable dtClavesUnidad = SAT.ObtenerClavesUnidad(token.IdLicencia, token.IdUsuario);

                if (dtClavesUnidad != null && dtClavesUnidad.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtClavesUnidad.Rows)
                        lstClaveUnidads.Add(new EClaveUnidad(dr));
                }
            }
            catch (ArgumentNullException) { }
            catch (Exception e)
            {
                lstClaveUnidads.Clear();
                LNBitacoras.RegistrarError(token, Sesion, e, "LNUsoCfdi.ObtenerClaveUnidad");
            }

            return lstClaveUnidads;
        }

        /// <summary>
        /// Reads the same CFDI use catalog as ObtenerUsoCfdis, with the same version choice, but
        /// builds EWUsoCFDI objects instead of EUsoCFDI.
        /// </summary>
        public static List<EWUsoCFDI> ObtenerUsoCfdisDesconectado(EToken token, ESesion Sesion, bool Version40)
        {
            List<EWUsoCFDI> ListaUsosCFDI = new List<EWUsoCFDI>();
            try
            {
                if (token == null || Sesion == null)
                    throw new ArgumentNullException(token == null ? "Token" : "Sesion");

                DataTable dtUsoCFDI = SAT.ObtenerUsoCFDI(token.IdLicencia, token.IdUsuario, Version40 ? "4.0" : "3.3");

                if (dtUsoCFDI != null && dtUsoCFDI.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtUsoCFDI.Rows)
                        ListaUsosCFDI.Add(new EWUsoCFDI(dr));
                }
            }
            catch (ArgumentNullException) { }
            catch (Exception e)
            {
                ListaUsosCFDI.Clear();
                LNBitacoras.RegistrarError(token, Sesion, e, "LNUsoCfdi.ObtenerUsoCfdisDesconectado");
            }

            return ListaUsosCFDI;
        }
    }
}
