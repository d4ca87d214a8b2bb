/*
 * Builds the per-product tax lines for export from the product rows, the external tax and
 * withholding names in the first row of Impuestos.ObtenerImpuestosExternos, and the associations
 * returned by LNAsociarImpuestos. A product whose CESEXENTO is not "0" gets a single fixed exempt
 * IVA line. Other products are checked against up to five external names, three taxes and two
 * withholdings, and each one whose association has a non-blank internal name and a positive rate
 * becomes an EProductoImpuesto; IVA is kept even at rate zero for the three taxes. Errors are
 * logged through LNBitacoras and the lines built so far are returned.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using GeneradorLayoutDramelin.Datos;
using GeneradorLayoutDramelin.Entidades;
using EAsociacionImpuesto = IxdeRex.Entidades.EAsociacionImpuesto;
using GeneradorLayoutDramelin.Entidades.Interfaces;

namespace GeneradorLayoutDramelin.LogicaNegocios
{
    public static class LNProductosImpuestos
    {
        public static List<IExportable> ObtenerParaExportacion()
        {
            List<IExportable> DatosExportables = new List<IExportable>();

            try
            {
                // Recolectamos los datos tabulares
                DataTable DT = Productos.ObtenerProductos();

                // Recolectamos los nombres externos de impuesos
                DataTable DTInfo = Datos.Impuestos.ObtenerImpuestosExternos();

                // Recolectamos las asociaciones de impuestos internos con los externos
                var Impuestos = LNAsociarImpuestos.Obtener();

                foreach (DataRow Fila in DT.Rows)
                {
                    // Only the exact text "0" takes the taxed path; any other CESEXENTO value,
                    // including DBNull, falls to the exempt line in the else branch.
                    if (Fila["CESEXENTO"].ToString() == "0")
                    {
                        string Impuesto1 = "";
                        string Impuesto2 = "";
                        string Impuesto3 = "";
                        string Retencion1 = "";
                        string Retencion2 = "";
                        decimal ImporteImpuesto = 0m;

                        // ImpuestoAsociado is IxdeRex.Entidades.EAsociacionImpuesto through the
                        // using alias; each lookup below overwrites it before it is read.
                        var ImpuestoAsociado = new EAsociacionImpuesto();

                        // The five names are read again for every product, from the first row
                        // only; with no row they keep their initial values and the guard below
                        // skips all lookups.
                        if (DTInfo != null && DTInfo.Rows.Count > 0)
                        {
                            Impuesto1 = DTInfo.Rows[0]["NombreImpuesto1"].ToString().Trim();
                            Impuesto2 = DTInfo.Rows[0]["NombreImpuesto2"].ToString().Trim();
                            Impuesto3 = DTInfo.Rows[0]["NombreImpuesto3"].ToString().Trim();
                            Retencion1 = DTInfo.Rows[0]["NombreRetencion1"].ToString().Trim();
                            Retencion2 = DTInfo.Rows[0]["NombreRetencion2"].ToString().Trim();
                        }

                        // Without associations or external names, a taxed product produces no
                        // lines at all, not even the exempt one.
                        if (Impuestos.Count > 0 && DTInfo.Rows.Count > 0)
                        {
                            // Each lookup takes the first association whose external name matches,
                            // so duplicates after it are ignored.
                            ImpuestoAsociado = Impuestos.FirstOrDefault(imp => imp.NombreExterno == Impuesto1);
                            if (ImpuestoAsociado != null)
                            {
                                if (!string.IsNullOrWhiteSpace(ImpuestoAsociado.NombreInterno))
                                {
                                    // porcentajeimpuestos is a percentage turned into a fraction:
                                    // "16" gives 0.16. Convert.ToDecimal throws on blank or
                                    // non-numeric text, ending the whole loop.
                                    ImporteImpuesto = Convert.ToDecimal(Fila["porcentajeimpuestos"].ToString().Trim()) / 100m;
                                    // An IVA association is exported even when the rate is 0, so a
                                    // zero-rated IVA line is still written; other taxes need a
                                    // positive rate.
                                    if (ImporteImpuesto > 0m || ImpuestoAsociado.NombreInterno == "IVA")
                                    {
                                        // The first tax slot is always written as a Tasa; it has
                                        // no cuota flag.
                                        DatosExportables.Add(new EProductoImpuesto
                                        {
                                            NumeroProducto = Fila["CCODIGOP01"].ToString(),
                                            TipoImpuesto = ImpuestoAsociado.Tipo,
                                            NombreImpuesto = ImpuestoAsociado.NombreInterno,
                                            TipoFactor = "Tasa",
                                            TasaCuota = ImporteImpuesto,
                                            AplicarEn = ImpuestoAsociado.AplicarEn,
                                            Desglosar = ImpuestoAsociado.Desglosar,
                                            Exportable = true
                                        });
                                    }
                                }
                            }

                            // Slot 2 repeats the lookup with the second external name; its rate
                            // column is porcentajeimpuestosespeciales.
                            ImpuestoAsociado = Impuestos.FirstOrDefault(imp => imp.NombreExterno == Impuesto2);
                            if (ImpuestoAsociado != null)
                            {
                                if (!string.IsNullOrWhiteSpace(ImpuestoAsociado.NombreInterno))
                                {
                                    // A CESCUOTAI2 of "1" marks a fixed amount: the value is kept
                                    // as is instead of being divided by 100.
                                    bool EsCuota = Fila["CESCUOTAI2"].ToString() == "1";

                                    ImporteImpuesto = Convert.ToDecimal(Fila["porcentajeimpuestosespeciales"].ToString().Trim()) / (EsCuota ? 1m : 100m);
                                    if (ImporteImpuesto > 0m || ImpuestoAsociado.NombreInterno == "IVA")
                                    {
                                        if (EsCuota)
                                        {
                                            // For a cuota the amount is spread over cCantida01
                                            // when that column exists and parses, in the current
                                            // culture, to a positive number. Example:
                                            // porcentajeimpuestosespeciales 3.5 with cCantida01 2
                                            // gives 3.5 / 1 / 2 = 1.75; a missing column,
                                            // unparsable text or zero leaves 3.5.
                                            decimal.TryParse(Fila.Table.Columns.Contains("cCantida01") ? Fila["cCantida01"].ToString() : "0", out var CantidadesFactorParaIeps);
                                            if (CantidadesFactorParaIeps > 0m)
                                                ImporteImpuesto /= CantidadesFactorParaIeps;
                                        }

                                        // Each qualifying slot adds its own line, so one product
                                        // can receive up to five lines, one per tax or
                                        // withholding.
                                        DatosExportables.Add(new EProductoImpuesto
                                        {
                                            NumeroProducto = Fila["CCODIGOP01"].ToString(),
                                            TipoImpuesto = ImpuestoAsociado.Tipo,
                                            NombreImpuesto = ImpuestoAsociado.NombreInterno,
                                            TipoFactor = EsCuota ? "Cuota" : "Tasa",
                                            TasaCuota = ImporteImpuesto,
                                            AplicarEn = ImpuestoAsociado.AplicarEn,
                                            Desglosar = ImpuestoAsociado.Desglosar,
                                            Exportable = true
                                        });
                                    }
                                }
                            }

                            ImpuestoAsociado = Impuestos.FirstOrDefault(imp => imp.NombreExterno == Impuesto3);
                            if (ImpuestoAsociado != null)
                            {
                                if (!string.IsNullOrWhiteSpace(ImpuestoAsociado.NombreInterno))
                                {
                                    bool EsCuota = Fila["CESCUOTAI3"].ToString() == "1";

                                    // Slot 3 reads its rate from CIMPUESTO3 and its flag from
                                    // CESCUOTAI3, then follows the same Tasa, Cuota and cCantida01
                                    // rules as slot 2.
                                    ImporteImpuesto = Convert.ToDecimal(Fila["CIMPUESTO3"].ToString().Trim()) / (EsCuota ? 1m : 100m);
                                    if (ImporteImpuesto > 0m || ImpuestoAsociado.NombreInterno == "IVA")
                                    {
                                        if (EsCuota)
                                        {
                                            decimal.TryParse(Fila.Table.Columns.Contains("cCantida01") ? Fila["cCantida01"].ToString() : "0", out var CantidadesFactorParaIeps);
                                            if (CantidadesFactorParaIeps > 0m)
                                                ImporteImpuesto /= CantidadesFactorParaIeps;
                                        }

                                        DatosExportables.Add(new EProductoImpuesto
                                        {
                                            NumeroProducto = Fila["CCODIGOP01"].ToString(),
                                            TipoImpuesto = ImpuestoAsociado.Tipo,
                                            NombreImpuesto = ImpuestoAsociado.NombreInterno,
                                            TipoFactor = EsCuota ? "Cuota" : "Tasa",
                                            TasaCuota = ImporteImpuesto,
                                            AplicarEn = ImpuestoAsociado.AplicarEn,
                                            Desglosar = ImpuestoAsociado.Desglosar,
                                            Exportable = true
                                        });
                                    }
                                }
                            }

                            // Withholdings take no CESCUOTA flag: the internal name IEPS alone
                            // selects Cuota, and there is no IVA exception, so a zero withholding
                            // is never written.
                            ImpuestoAsociado = Impuestos.FirstOrDefault(imp => imp.NombreExterno == Retencion1);
                            if (ImpuestoAsociado != null)
                            {
                                if (!string.IsNullOrWhiteSpace(ImpuestoAsociado.NombreInterno))
                                {
                                    bool EsCuota = ImpuestoAsociado.NombreInterno == "IEPS";

                                    // Example: CRETENCI01 10 mapped to a non-IEPS tax gives a Tasa
                                    // of 0.10; mapped to IEPS it stays 10 as a Cuota. Unlike the
                                    // tax slots, a cuota here is not divided by cCantida01.
                                    ImporteImpuesto = Convert.ToDecimal(Fila["CRETENCI01"].ToString().Trim()) / (EsCuota ? 1m : 100m);
                                    if (ImporteImpuesto > 0m)
                                    {
                                        // TasaCuota receives the scaled value; NumeroProducto is
                                        // the CCODIGOP01 code as text, which ties each line to its
                                        // product.
                                        DatosExportables.Add(new EProductoImpuesto
                                        {
                                            NumeroProducto = Fila["CCODIGOP01"].ToString(),
                                            TipoImpuesto = ImpuestoAsociado.Tipo,
                                            NombreImpuesto = ImpuestoAsociado.NombreInterno,
                                            TipoFactor = EsCuota ? "Cuota" : "Tasa",
                                            TasaCuota = ImporteImpuesto,
                                            AplicarEn = ImpuestoAsociado.AplicarEn,
                                            Desglosar = ImpuestoAsociado.Desglosar,
                                            Exportable = true
                                        });
                                    }
                                }
                            }

                            ImpuestoAsociado = Impuestos.FirstOrDefault(imp => imp.NombreExterno == Retencion2);
                            if (ImpuestoAsociado != null)
                            {
                                if (!string.IsNullOrWhiteSpace(ImpuestoAsociado.NombreInterno))
                                {
                                    bool EsCuota = ImpuestoAsociado.NombreInterno == "IEPS";

                                    // Same rules as the first withholding, read from CRETENCI02.
                                    ImporteImpuesto = Convert.ToDecimal(Fila["CRETENCI02"].ToString().Trim()) / (EsCuota ? 1m : 100m);
                                    if (ImporteImpuesto > 0m)
                                    {
                                        DatosExportables.Add(new EProductoImpuesto
                                        {
                                            NumeroProducto = Fila["CCODIGOP01"].ToString(),
                                            TipoImpuesto = ImpuestoAsociado.Tipo,
                                            NombreImpuesto = ImpuestoAsociado.NombreInterno,
                                            TipoFactor = EsCuota ? "Cuota" : "Tasa",
                                            TasaCuota = ImporteImpuesto,
                                            AplicarEn = ImpuestoAsociado.AplicarEn,
                                            Desglosar = ImpuestoAsociado.Desglosar,
                                            Exportable = true
                                        });
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Exempt products get exactly one line, independent of DTInfo and the
                        // associations, with fixed literal values.
                        DatosExportables.Add(new EProductoImpuesto
                        {
                            NumeroProducto = Fila["CCODIGOP01"].ToString(),
                            TipoImpuesto = "Trasladado",
                            NombreImpuesto = "IVA",
                            TipoFactor = "Exento",
                            TasaCuota = 0m,
                            AplicarEn = "No Afecta SubTotal",
                            Desglosar = "No Desglosar",
                            Exportable = true
                        });
                    }
                }

                // The placeholder has Exportable false, while every real line, exempt ones
                // included, sets it true; it is added only when no product produced a line.
                if (DatosExportables.Count == 0)
                    DatosExportables.Add(new EProductoImpuesto { Exportable = false });
            }
            catch (Exception ex)
            {
                // Exceptions from any query or row end the whole run here; lines already built are
                // kept.
                LNBitacoras.AgregarError(ex);
            }

            return DatosExportables;
        }
    }
}
