/*
 * Wraps tax data rows as EImpuesto: the configured external tax names for export, and the fixed
 * SAT list for a selection list.
 */
using GeneradorLayoutDramelin.Datos;
using GeneradorLayoutDramelin.Entidades;
using GeneradorLayoutDramelin.Entidades.Interfaces;
using System;
using System.Collections.Generic;
using System.Data;

namespace GeneradorLayoutDramelin.LogicaNegocios
{
    public static class LNImpuestos
    {
        public static List<IExportable> ObtenerParaExportacion()
        {
            List<IExportable> iLst = new List<IExportable>();
            try
            {
                DataTable dt = Datos.Impuestos.ObtenerImpuestosExternos();

                foreach (DataRow dr in dt.Rows)
                    iLst.Add(new EImpuesto(dr));
            }
            catch (Exception ex) { LNBitacoras.AgregarError(ex); }

            return iLst;
        }

        /// <summary>
        /// Requests the placeholder row, so the first item has key "0". Exceptions are logged and
        /// the items built so far are returned.
        /// </summary>
        public static List<EImpuesto> ObtenerParaCombo()
        {
            List<EImpuesto> iLst = new List<EImpuesto>();
            try
            {
                DataTable dt = Datos.Impuestos.ObtenerImpuestosSAT(true);

                foreach (DataRow dr in dt.Rows)
                    iLst.Add(new EImpuesto(dr));
            }
            catch (Exception ex) { LNBitacoras.AgregarError(ex); }

            return iLst;
        }
    }
}
