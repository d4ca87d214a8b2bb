/*
 * Converts sale movement rows into export entities: each plain movement becomes an EConcepto and
 * each characteristic row becomes an EConceptoParte. The three flags pass straight to the data
 * layer and select documents the same way in both methods. On an exception the error is logged and
 * the items built so far are returned.
 */
using GeneradorLayoutDramelin.Entidades;
using GeneradorLayoutDramelin.Entidades.Interfaces;
using GeneradorLayoutDramelin.LogicaNegocios;
using System;
using System.Collections.Generic;
using System.Data;

namespace GeneradorLayoutDramelin.LogicaNegocios
{
    public static class LNMovimientos
    {
        public class Ventas
        {
            public static List<IExportable> ObtenerParaExportacion(bool abierto, bool pagado, bool cancelado)
            {
                List<IExportable> Movimientos = new List<IExportable>();
                try
                {
                    DataTable dt = Datos.Movimientos.ObtenerMovimientos(abierto, pagado, cancelado);
                    foreach (DataRow dr in dt.Rows)
                    {
                        Movimientos.Add(new EConcepto(dr));
                    }
                }
                catch (Exception ex)
                {
                    LNBitacoras.AgregarError(ex);
                }
                return Movimientos;
            }

            /// <summary>
            /// Rows keep the data layer's ordering by their own movement id, and each one carries
            /// the ids of the movement it refers to.
            /// </summary>
            public static List<IExportable> ObtenerParaExportacionCaracteristicas(bool abierto, bool pagado, bool cancelado)
            {
                List<IExportable> Movimientos = new List<IExportable>();
                try
                {
                    DataTable dt = Datos.Movimientos.ObtenerMovimientosCaracteristicas(abierto, pagado, cancelado);
                    foreach (DataRow dr in dt.Rows)
                    {
                        Movimientos.Add(new EConceptoParte(dr));
                    }
                }
                catch (Exception ex)
                {
                    LNBitacoras.AgregarError(ex);
                }
                return Movimientos;
            }
        }
    }
}
