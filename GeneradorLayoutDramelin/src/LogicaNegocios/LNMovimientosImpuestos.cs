/*
 * Builds per-movement tax lines for export from three sources: the external tax names in the first
 * row of Impuestos.ObtenerImpuestosExternos, the internal-to-external associations from
 * LNAsociarImpuestos, and the movement rows from Movimientos.ObtenerMovimientos. For each
 * movement, each of its three tax slots with a positive amount is matched by external name to an
 * association and turned into an EMovimientoImpuesto carrying the association's internal name,
 * type and application settings. Slots without an association, or whose association has a blank
 * internal name, are dropped silently. Errors are logged through LNBitacoras and the list
 * collected so far is returned.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using GeneradorLayoutDramelin.Datos;
using GeneradorLayoutDramelin.Entidades;
using GeneradorLayoutDramelin.Entidades.Interfaces;

namespace GeneradorLayoutDramelin.LogicaNegocios
{
    public static class LNMovimientosImpuestos
    {
        public static List<IExportable> ObtenerParaExportacion(bool abierto, bool pagado, bool cancelado)
        {
            List<IExportable> DatosExportables = new List<IExportable>();
            try
            {
                // Recolectamos los nombres externos de impuesos
                DataTable DTInfo = Datos.Impuestos.ObtenerImpuestosExternos();

                // Recolectamos las asociaciones de impuestos internos con los externos
                var Impuestos = LNAsociarImpuestos.Obtener();

                // Recolectamos los datos tabulares
                DataTable DT = Movimientos.ObtenerMovimientos(abierto, pagado, cancelado);

                // When there are no associations or no external names, no tax lines and no
                // placeholder are produced, so the method returns an empty list.
                if (Impuestos.Count > 0 && DTInfo.Rows.Count > 0)
                {
                    string Impuesto1 = "";
                    string Impuesto2 = "";
                    string Impuesto3 = "";

                    if (DTInfo != null && DTInfo.Rows.Count > 0)
                    {
                        // Only the first row of the external-names table is read; its three names
                        // are paired positionally with the ImpImpuesto1, ImpImpuesto2 and
                        // ImpImpuesto3 slots below.
                        Impuesto1 = DTInfo.Rows[0]["NombreImpuesto1"].ToString().Trim();
                        Impuesto2 = DTInfo.Rows[0]["NombreImpuesto2"].ToString().Trim();
                        Impuesto3 = DTInfo.Rows[0]["NombreImpuesto3"].ToString().Trim();
                    }

                    foreach (DataRow Fila in DT.Rows)
                    {
                        // Convert.ToDecimal throws on DBNull or non-numeric text, which aborts the
                        // whole loop and leaves only the lines built before that row; a zero or
                        // negative amount skips the slot.
                        if (Convert.ToDecimal(Fila["ImpImpuesto1"]) > 0m)
                        {
                            // FirstOrDefault takes the first association with this external name,
                            // so later duplicates are ignored.
                            var ImpuestoAsociado = Impuestos.FirstOrDefault(imp => imp.NombreExterno == Impuesto1);
                            if (ImpuestoAsociado != null)
                            {
                                if (!string.IsNullOrWhiteSpace(ImpuestoAsociado.NombreInterno))
                                {
                                    // Slot 1 is always written with TipoFactor Tasa, since unlike
                                    // slots 2 and 3 it reads no CESCUOTA flag; TasaOCuota is
                                    // copied from PorcImpuesto1 without scaling.
                                    DatosExportables.Add(new EMovimientoImpuesto
                                    {
                                        IdMovimiento = Convert.ToInt32(Fila["IdMovimiento"]),
                                        Tipo = ImpuestoAsociado.Tipo,
                                        Base = Convert.ToDecimal(Fila["BaseImpuesto1"]),
                                        Importe = Convert.ToDecimal(Fila["ImpImpuesto1"]),
                                        Impuesto = ImpuestoAsociado.NombreInterno,
                                        TasaOCuota = Convert.ToDecimal(Fila["PorcImpuesto1"]),
                                        TipoFactor = "Tasa",
                                        AplicarEn = ImpuestoAsociado.AplicarEn,
                                        Desglosar = ImpuestoAsociado.Desglosar,
                                        Identificador = ImpuestoAsociado.Identificador,
                                        Orden = 1,
                                        Exportable = true
                                    });
                                }
                            }
                        }
                        if (Convert.ToDecimal(Fila["ImpImpuesto2"]) > 0m)
                        {
                            var ImpuestoAsociado = Impuestos.FirstOrDefault(imp => imp.NombreExterno == Impuesto2);
                            if (ImpuestoAsociado != null)
                            {
                                if (!string.IsNullOrWhiteSpace(ImpuestoAsociado.NombreInterno))
                                {
                                    // A CESCUOTAI2 value of exactly "1" makes this slot a Cuota;
                                    // any other value yields Tasa.
                                    bool EsCuota = Fila["CESCUOTAI2"].ToString() == "1";

                                    // Orden records which slot the line came from, so one movement
                                    // can produce up to three lines. Example: a movement with
                                    // ImpImpuesto1 16 and ImpImpuesto2 0, with a matching
                                    // association for the first name, yields one line with Orden
                                    // 1.
                                    DatosExportables.Add(new EMovimientoImpuesto
                                    {
                                        IdMovimiento = Convert.ToInt32(Fila["IdMovimiento"]),
                                        Tipo = ImpuestoAsociado.Tipo,
                                        Base = Convert.ToDecimal(Fila["BaseImpuesto2"]),
                                        Importe = Convert.ToDecimal(Fila["ImpImpuesto2"]),
                                        Impuesto = ImpuestoAsociado.NombreInterno,
                                        TasaOCuota = Convert.ToDecimal(Fila["PorcImpuesto2"]),
                                        TipoFactor = EsCuota ? "Cuota" : "Tasa",
                                        AplicarEn = ImpuestoAsociado.AplicarEn,
                                        Desglosar = ImpuestoAsociado.Desglosar,
                                        Identificador = ImpuestoAsociado.Identificador,
                                        Orden = 2,
                                        Exportable = true
                                    });
                                }
                            }
                        }
                        if (Convert.ToDecimal(Fila["ImpImpuesto3"]) > 0m)
                        {
                            var ImpuestoAsociado = Impuestos.FirstOrDefault(imp => imp.NombreExterno == Impuesto3);
                            if (ImpuestoAsociado != null)
                            {
                                if (!string.IsNullOrWhiteSpace(ImpuestoAsociado.NombreInterno))
                                {
                                    // Same Cuota rule as slot 2, read from CESCUOTAI3.
                                    bool EsCuota = Fila["CESCUOTAI3"].ToString() == "1";

                                    DatosExportables.Add(new EMovimientoImpuesto
                                    {
                                        IdMovimiento = Convert.ToInt32(Fila["IdMovimiento"]),
                                        Tipo = ImpuestoAsociado.Tipo,
                                        Base = Convert.ToDecimal(Fila["BaseImpuesto3"]),
                                        Importe = Convert.ToDecimal(Fila["ImpImpuesto3"]),
                                        Impuesto = ImpuestoAsociado.NombreInterno,
                                        TasaOCuota = Convert.ToDecimal(Fila["PorcImpuesto3"]),
                                        TipoFactor = EsCuota ? "Cuota" : "Tasa",
                                        AplicarEn = ImpuestoAsociado.AplicarEn,
                                        Desglosar = ImpuestoAsociado.Desglosar,
                                        Identificador = ImpuestoAsociado.Identificador,
                                        Orden = 3,
                                        Exportable = true
                                    });
                                }
                            }
                        }
                    }

                    // The placeholder is flagged Exportable false, while every real line sets it
                    // true; it is only added inside the block above, after the loop found no
                    // qualifying slot.
                    if (DatosExportables.Count == 0)
                        DatosExportables.Add(new EMovimientoImpuesto { Exportable = false });
                }
            }
            catch (Exception ex)
            {
                // An exception from any source or row lands here; lines already added stay in the
                // returned list.
                LNBitacoras.AgregarError(ex);
            }

            return DatosExportables;
        }
    }
}
