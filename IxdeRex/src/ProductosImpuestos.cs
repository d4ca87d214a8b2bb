/*
 * Manages the tax lines attached to products. Add, modify, reorder and retire operations go
 * through stored procedures, one method hard-deletes all lines of a product, and several reads
 * from vwProductosImpuestos filter by line, product, company, change time or vendor. As in
 * ProductosImagenes, every method passes idLicencia to Sql. Each logs any caught exception with
 * Sql.RegistrarError under this file's name and returns false or a new empty DataTable instead of
 * rethrowing. ObtenerProductosImpuestosGeneral alone adds logic of its own: it loads a product's
 * taxes through a procedure, then uses LINQ over the rows to drop two exact withholding lines
 * unless the regime key is "626" and the client's RFC is reported as MORAL.
 */
using System.Data;
using System.Linq;

namespace IxdeRex
{
    public static class ProductosImpuestos
    {
        /// <summary>
        /// Sends the full tax definition to AgregarProductoImpuestoValidaTipoEX, passing tasaOCuota
        /// as Decimal and the other descriptors as NVarChar strings. True only means the call did
        /// not throw, so a procedure that declines the insert without raising an error still yields
        /// true.
        /// </summary>
        public static bool AgregarProductoImpuestoValidaTipo(int idLicencia, int idUsuario, int idProducto, string tipo, string impuesto, string tipoFactor, decimal tasaOCuota, string Desglosar, string AplicarEn, string Identificador)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "AgregarProductoImpuestoValidaTipoEX",
                    new Sql.Parametro("@IdProducto", System.Data.SqlDbType.Int, idProducto),
                    new Sql.Parametro("@Tipo", System.Data.SqlDbType.NVarChar, tipo),
                    new Sql.Parametro("@Impuesto", System.Data.SqlDbType.NVarChar, impuesto),
                    new Sql.Parametro("@TipoFactor", System.Data.SqlDbType.NVarChar, tipoFactor),
                    new Sql.Parametro("@TasaOCuota", System.Data.SqlDbType.Decimal, tasaOCuota),
                    new Sql.Parametro("@IdUsuario", System.Data.SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@Desglosar", System.Data.SqlDbType.NVarChar, Desglosar),
                    new Sql.Parametro("@AplicarEn", System.Data.SqlDbType.NVarChar, AplicarEn),
                    new Sql.Parametro("@Identificador", System.Data.SqlDbType.NVarChar, Identificador)
                    );

                return true;
            }
            catch (System.Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ProductosImpuestos.cs");
                return false;
            };
        }

        /// <summary>
        /// Passes ValorSumarOrden unchanged to ModificarOrdenProductoImpuesto, and the procedure
        /// decides how it moves the line's Orden. ObtenerProductosImpuestosPorIdProducto sorts its
        /// result by that Orden.
        /// </summary>
        public static bool ModificarOrdenProductoImpuesto(int idLicencia, int idUsuario, int IdProductoImpuesto, int ValorSumarOrden)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarOrdenProductoImpuesto",
                    new Sql.Parametro("@IdProductoImpuesto", System.Data.SqlDbType.Int, IdProductoImpuesto),
                    new Sql.Parametro("@ValorSumarOrden", System.Data.SqlDbType.Int, ValorSumarOrden),
                    new Sql.Parametro("@IdUsuario", System.Data.SqlDbType.Int, idUsuario)
                    );

                return true;
            }
            catch (System.Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ProductosImpuestos.cs");
                return false;
            };
        }

        /// <summary>
        /// Updates the line identified by idProductoImpuesto through ModificarProductoImpuestoEX.
        /// It sends the same fields as the add call plus that id, and success means no exception
        /// was raised.
        /// </summary>
        public static bool ModificarProductoImpuesto(int idLicencia, int idUsuario, int idProductoImpuesto, int idProducto, string tipo, string impuesto, string tipoFactor, decimal tasaOCuota, string Desglosar, string AplicarEn, string Identificador)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarProductoImpuestoEX",
                    new Sql.Parametro("@IdProductoImpuesto", System.Data.SqlDbType.Int, idProductoImpuesto),
                    new Sql.Parametro("@IdProducto", System.Data.SqlDbType.Int, idProducto),
                    new Sql.Parametro("@Tipo", System.Data.SqlDbType.NVarChar, tipo),
                    new Sql.Parametro("@Impuesto", System.Data.SqlDbType.NVarChar, impuesto),
                    new Sql.Parametro("@TipoFactor", System.Data.SqlDbType.NVarChar, tipoFactor),
                    new Sql.Parametro("@TasaOCuota", System.Data.SqlDbType.Decimal, tasaOCuota),
                    new Sql.Parametro("@IdUsuario", System.Data.SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@Desglosar", System.Data.SqlDbType.NVarChar, Desglosar),
                    new Sql.Parametro("@AplicarEn", System.Data.SqlDbType.NVarChar, AplicarEn),
                    new Sql.Parametro("@Identificador", System.Data.SqlDbType.NVarChar, Identificador)
                    );
                return true;
            }
            catch (System.Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ProductosImpuestos.cs");
                return false;
            }
        }

        /// <summary>
        /// Calls the BajaProductoImpuesto procedure with the line id and the user. Unlike
        /// BajaProductoImpuestoPorIdProducto, it goes through a procedure rather than a text
        /// DELETE.
        /// </summary>
        public static bool BajaProductoImpuesto(int idLicencia, int idUsuario, int idProductoImpuesto)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "BajaProductoImpuesto",
                    new Sql.Parametro("@IdProductoImpuesto", System.Data.SqlDbType.Int, idProductoImpuesto),
                    new Sql.Parametro("@IdUsuario", System.Data.SqlDbType.Int, idUsuario));
                return true;
            }
            catch (System.Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ProductosImpuestos.cs");
                return false;
            }
        }

        /// <summary>
        /// Physically deletes every tax line of the product, whatever its Baja value, with a text
        /// DELETE run through ObtenerEscalar; the scalar result is ignored. The method returns true
        /// even when the product had no lines to delete.
        /// </summary>
        public static bool BajaProductoImpuestoPorIdProducto(int idLicencia, int idUsuario, int IdProducto)
        {
            try
            {
                Sql.ObtenerEscalar(idLicencia, "Delete From ProductosImpuestos Where IdProducto = @IdProducto", System.Data.CommandType.Text,
                    new Sql.Parametro("@IdProducto", System.Data.SqlDbType.Int, IdProducto));
            }
            catch (System.Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ProductosImpuestos.cs");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Looks up one line by id with no Baja filter, so a retired line is still returned. dt has
        /// no value before the try, which is why the catch must assign a new empty table.
        /// </summary>
        public static System.Data.DataTable ObtenerProductoImpuesto(int idLicencia, int idUsuario, int idProductoImpuesto)
        {
            System.Data.DataTable dt;
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT * FROM vwProductosImpuestos WHERE IdProductoImpuesto = @IdProductoImpuesto",
                       new Sql.Parametro("@IdProductoImpuesto", System.Data.SqlDbType.Int, idProductoImpuesto));
            }
            catch (System.Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ProductosImpuestos.cs");
                dt = new System.Data.DataTable();
            }
            return dt;
        }

        /// <summary>
        /// Returns the product's active lines sorted by Orden, each carrying its company's
        /// NumeroDecimales. The LEFT JOINs keep every tax line even when the product or company row
        /// is missing, in which case NumeroDecimales is DBNull.
        /// </summary>
        public static System.Data.DataTable ObtenerProductosImpuestosPorIdProducto(int idLicencia, int idUsuario, int idProducto)
        {
            System.Data.DataTable dt;
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT VPI.*, E.NumeroDecimales FROM vwProductosImpuestos VPI 
	                                                            LEFT JOIN Productos P ON P.IdProducto = VPI.IdProducto
	                                                            LEFT JOIN Empresas E WITH (NOLOCK) ON P.IdEmpresa = E.IdEmpresa
                                                            WHERE VPI.IdProducto = @IdProducto AND VPI.Baja = 0 ORDER BY VPI.Orden",
                            new Sql.Parametro("@IdProducto", System.Data.SqlDbType.Int, idProducto));
            }
            catch (System.Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ProductosImpuestos.cs");
                dt = new System.Data.DataTable();
            }
            return dt;
        }

        /// <summary>
        /// Loads the product's tax lines through the ObtenerProductosImpuestos procedure and
        /// expects a ClaveRegimenFiscal column in them. RFCCliente is optional, and a blank value
        /// leaves the client counted as MORAL.
        /// </summary>
        public static System.Data.DataTable ObtenerProductosImpuestosGeneral(int idLicencia, int idUsuario, int idProducto, string RFCCliente = "")
        {
            System.Data.DataTable dt;
            try
            {
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerProductosImpuestos",
                    new Sql.Parametro("@IdProducto", System.Data.SqlDbType.Int, idProducto));

                if (dt.Rows.Count > 0)
                {
                    // The regime key is read from the first row only, so every row is taken to
                    // share it.
                    string ClaveRegimenFiscal = dt.Rows[0]["ClaveRegimenFiscal"].ToString();
                    // Because this starts as true, with no RFC the regime key alone decides
                    // whether rows are removed.
                    bool EsPersonaMoral = true;

                    if (!string.IsNullOrWhiteSpace(RFCCliente))
                    {
                        // ValidarRFC receives the trimmed, upper-cased RFC, and its result is cast
                        // to Entidad. Info.Mensaje is then compared with MORAL after upper-casing,
                        // and any other message sets EsPersonaMoral to false. A failed cast throws
                        // and ends in the empty table returned by the catch.
                        string tipoPersona = ((IxdeRex.Entidades.Entidad)Utilerias.ValidarRFC(RFCCliente.Trim().ToUpper(), false, true)).Info.Mensaje.ToString();
                        EsPersonaMoral = tipoPersona.ToUpper() == "MORAL";
                    }

                    // The withholding rows survive only when the key is "626" and EsPersonaMoral
                    // is true. For example, key "601" with any RFC removes them, as does key "626"
                    // with an RFC whose message is not MORAL. Key "626" with a blank RFC keeps
                    // them.
                    if (ClaveRegimenFiscal != "626" || !EsPersonaMoral)
                    {
                        // Matches Retenido, Tasa rows for IVA at exactly 0.106700 or for ISR at
                        // exactly 0.012500. A rate stored as 0.1067 still matches, since decimal
                        // equality ignores trailing zeros. The && chain reads TasaOCuota only
                        // after Tipo, TipoFactor and Impuesto match. A DBNull rate on such a row
                        // makes Convert.ToDecimal throw, and the method then returns the empty
                        // table from the catch.
                        var FilasBorrar = dt.AsEnumerable()
                                            .Where(drImpuesto => drImpuesto["Tipo"].ToString() == "Retenido"
                                                && drImpuesto["TipoFactor"].ToString() == "Tasa"
                                                && (
                                                    (drImpuesto["Impuesto"].ToString() == "IVA" && System.Convert.ToDecimal(drImpuesto["TasaOCuota"]) == 0.106700M)
                                                    ||
                                                    (drImpuesto["Impuesto"].ToString() == "ISR" && System.Convert.ToDecimal(drImpuesto["TasaOCuota"]) == 0.012500M)
                                                 ));

                        if (FilasBorrar.Any())
                        {
                            // Except uses DataRow's default equality, which is reference equality,
                            // so exactly the matched row objects are removed. FilasBorrar is a
                            // lazy query and is evaluated again here.
                            var filas = dt.AsEnumerable().Except(FilasBorrar).ToList();
                            // CopyToDataTable throws on an empty sequence. So when every row
                            // matched, the original table is cleared instead, which keeps its
                            // columns.
                            if (filas.Any())
                                dt = filas.CopyToDataTable();
                            else
                                dt.Rows.Clear();
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ProductosImpuestos.cs");
                dt = new System.Data.DataTable();
            }
            return dt;
        }

        /// <summary>
        /// Returns every active tax line across all products, with no product, company or status
        /// filter.
        /// </summary>
        public static System.Data.DataTable ObtenerProductosImpuestos(int idLicencia, int idUsuario)
        {
            System.Data.DataTable dt;
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT * FROM vwProductosImpuestos WHERE Baja = 0");
            }
            catch (System.Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ProductosImpuestos.cs");
                dt = new System.Data.DataTable();
            }
            return dt;
        }

        /// <summary>
        /// Returns active lines only for products of the given company whose IdEstatusProducto is
        /// 1.
        /// </summary>
        public static System.Data.DataTable ObtenerProductosImpuestos(int idLicencia, int idUsuario, int idEmpresa)
        {
            System.Data.DataTable dt;
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT * FROM vwProductosImpuestos WHERE Baja = 0 AND IdProducto in (SELECT IdProducto FROM Productos WHERE IdEmpresa = @IdEmpresa and IdEstatusProducto = 1)",
                    new Sql.Parametro("@IdEmpresa", System.Data.SqlDbType.Int, idEmpresa));
            }
            catch (System.Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ProductosImpuestos.cs");
                dt = new System.Data.DataTable();
            }
            return dt;
        }

        /// <summary>
        /// Returns lines changed at or after FechaHoraModificacion for the company's products with
        /// IdEstatusProducto 1. There is no Baja filter, so lines retired since that time also come
        /// back, with their Baja value.
        /// </summary>
        public static System.Data.DataTable ObtenerProductosImpuestosPorFechaHoraModificacionDesconectado(int idLicencia, int idUsuario, int IdEmpresa, System.DateTime FechaHoraModificacion)
        {
            System.Data.DataTable dt;
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT * FROM vwProductosImpuestos WHERE FechaHoraCambio >= @FechaHoraModificacion AND IdProducto in (SELECT IdProducto FROM Productos 
                                                             WHERE IdEmpresa = @IdEmpresa and IdEstatusProducto = 1)",
                           new Sql.Parametro("@FechaHoraModificacion", System.Data.SqlDbType.DateTime, FechaHoraModificacion),
                           new Sql.Parametro("@IdEmpresa", System.Data.SqlDbType.Int, IdEmpresa));
            }
            catch (System.Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ProductosImpuestos.cs");
                dt = new System.Data.DataTable();
            }
            return dt;
        }

        /// <summary>
        /// If the vendor has any row in vwVendedoresProductos, only that vendor's products count.
        /// Otherwise the query falls back to every product of idEmpresa in vwProductos, so a vendor
        /// with no assigned products gets the whole company's lines. Neither branch filters on Baja
        /// or on product status.
        /// </summary>
        public static System.Data.DataTable ObtenerProductosImpuestosCualquierEstatusPorVendedorPorEmpresa(int idLicencia, int idUsuario, int idVendedor, int idEmpresa)
        {
            System.Data.DataTable dt;
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"IF EXISTS(SELECT IdProducto FROM vwVendedoresProductos WHERE IdVendedor = @IdVendedor)
                                                                                        SELECT * FROM vwProductosImpuestos WHERE IdProducto in (SELECT IdProducto FROM vwVendedoresProductos WHERE IdVendedor = @IdVendedor) 
                                                    ELSE SELECT* FROM vwProductosImpuestos WHERE IdProducto in (SELECT IdProducto FROM vwProductos WHERE IdEmpresa = @IdEmpresa)",
                             new Sql.Parametro("@IdVendedor", System.Data.SqlDbType.Int, idVendedor),
                             new Sql.Parametro("@IdEmpresa", System.Data.SqlDbType.Int, idEmpresa));
            }
            catch (System.Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ProductosImpuestos.cs");
                dt = new System.Data.DataTable();
            }
            return dt;
        }
    }
}
