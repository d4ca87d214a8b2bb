/*
 * Turns the warehouse table from the data layer into a list of exportable EAlmacen entities,
 * logging any failure to LNBitacoras instead of throwing it.
 */
using System.Collections.Generic;
using System.Data;

using GeneradorLayoutDramelin.Datos;
using GeneradorLayoutDramelin.Entidades;
using GeneradorLayoutDramelin.Entidades.Interfaces;

namespace GeneradorLayoutDramelin.LogicaNegocios
{
    public  static class LNAlmacenes
    { 
        public static List<IExportable> ObtenerParaExportacion()
        {
            List<IExportable> data = new List<IExportable>();

            try
            {
                DataTable dt = Datos.Almacenes.ObtenerAlmacenes();

                foreach (DataRow item in dt.Rows)
                {
                    data.Add(new EAlmacen(item));
                }
                // When the table has no rows, one default EAlmacen is added so the list is never
                // empty. An earlier exception skips this step and leaves an empty or partly filled
                // list.
                if (data.Count == 0)
                    data.Add(new EAlmacen());
            }
            catch (System.Exception ex)
            {
                LNBitacoras.AgregarError(ex);
            }

            return data;

        }
    }


}
