/*
 * Turns each client row from Datos.Clientes into an EClientes and returns the list as IExportable
 * items for export.
 */
using System;
using System.Collections.Generic;
using System.Data;
using GeneradorLayoutDramelin.Datos;
using GeneradorLayoutDramelin.Entidades.Interfaces;
using GeneradorLayoutDramelin.Entidades;
using GeneradorLayoutDramelin.LogicaNegocios;

namespace GeneradorLayoutDramelin.LogicaNegocios
{
    public static class LNClientes
    {
        public static List<IExportable> ObtenerParaExportacion()
        {
            List<IExportable> cLst = new List<IExportable>();
            // Any exception while building is logged, and the list is returned with the rows
            // converted so far.
            try
            {
                DataTable dt = Datos.Clientes.ObtenerClientes();

                foreach (DataRow dr in dt.Rows)
                    cLst.Add(new EClientes(dr));
            }
            catch (Exception ex) { LNBitacoras.AgregarError(ex); }            

            return cLst;
        }        
    }
}
