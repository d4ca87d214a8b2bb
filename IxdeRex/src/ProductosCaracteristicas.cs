/*
 * Provides data access for product variants, each a row that ties a product to up to three
 * characteristic slots with its own unit price and product number. Writes go through stored
 * procedures; reads mostly query the view vwProductosCaracteristicas and return DataTables. Every
 * method passes idLicencia to the Sql helpers, which choose where the call runs. No method lets an
 * exception escape: each logs it through Sql.RegistrarError with the license, the user, the
 * message, the full exception text and this file's name, then returns false, 0 or an empty
 * DataTable. The class is static and holds no state, so calls need no particular order.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace IxdeRex
{
    public static class ProductosCaracteristicas
    {
        /// <summary>
        /// Calls the AgregarProductoCaracteristica procedure and returns true only when it sends
        /// back at least one row. Null characteristic ids are passed through for unused slots.
        /// False covers both an empty result and a logged exception, so callers cannot tell them
        /// apart.
        /// </summary>
        public static Boolean AgregarProductoCaracteristica(Int32 idLicencia, Int32 idUsuario, Int32 IdProducto, Int32? IdCaracteristica1, Int32? IdCaracteristica2, Int32? IdCaracteristica3, Decimal PrecioUnitario, String NumeroProducto)
        {
            DataTable dtResultado = new DataTable();
            try
            {
                dtResultado = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarProductoCaracteristica", new Sql.Parametro[] { new Sql.Parametro("@IdProducto", SqlDbType.Int, IdProducto), new Sql.Parametro("@IdCaracteristica1", SqlDbType.Int, IdCaracteristica1), new Sql.Parametro("@IdCaracteristica2", SqlDbType.Int, IdCaracteristica2), new Sql.Parametro("@IdCaracteristica3", SqlDbType.Int, IdCaracteristica3), new Sql.Parametro("@PrecioUnitario", SqlDbType.Decimal, PrecioUnitario), new Sql.Parametro("@NumeroProducto", SqlDbType.NVarChar, NumeroProducto), new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario) });
                // Success is judged only by the row count, not by any column in the result.
                if (dtResultado.Rows.Count > 0)
                    return true;
                else
                    return false;
            }
            catch (Exception err)
            {
                // Logging happens before returning false, so a failed insert leaves a record keyed
                // by license and user.
                Sql.RegistrarError(idLicencia, idUsuario, err.Message, err.ToString(), "ProductosCaracteristicas.cs");
                return false;
            }
        }

        /// <summary>
        /// Runs the same procedure and parameters as AgregarProductoCaracteristica but returns the
        /// new variant's id. It reads the IdProductoCaracteristica column of the first returned
        /// row. It returns 0 when the procedure returns no rows or when an exception was logged.
        /// </summary>
        public static Int32 AgregarProductoCaracteristicaRetId(Int32 idLicencia, Int32 idUsuario, Int32 IdProducto, Int32? IdCaracteristica1, Int32? IdCaracteristica2, Int32? IdCaracteristica3, Decimal PrecioUnitario, String NumeroProducto)
        {
            DataTable dtResultado = new DataTable();
            try
            {
                dtResultado = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarProductoCaracteristica", new Sql.Parametro[] { new Sql.Parametro("@IdProducto", SqlDbType.Int, IdProducto), new Sql.Parametro("@IdCaracteristica1", SqlDbType.Int, IdCaracteristica1), new Sql.Parametro("@IdCaracteristica2", SqlDbType.Int, IdCaracteristica2), new Sql.Parametro("@IdCaracteristica3", SqlDbType.Int, IdCaracteristica3), new Sql.Parametro("@PrecioUnitario", SqlDbType.Decimal, PrecioUnitario), new Sql.Parametro("@NumeroProducto", SqlDbType.NVarChar, NumeroProducto), new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario) });
                // Only the first row is read. For example, if the procedure returns one row with
                // IdProductoCaracteristica 57, the method returns 57.
                if (dtResultado.Rows.Count > 0)
                    return Convert.ToInt32(dtResultado.Rows[0]["IdProductoCaracteristica"]);
                else
                    return 0;
            }
            catch (Exception err)
            {
                Sql.RegistrarError(idLicencia, idUsuario, err.Message, err.ToString(), "ProductosCaracteristicas.cs");
                return 0;
            }
        }

        /// <summary>
        /// Runs the same insert procedure but returns the whole result table, so the caller can
        /// read any column the procedure sends back.
        /// </summary>
        public static DataTable AgregarProductoCaracteristicaRetDt(Int32 idLicencia, Int32 idUsuario, Int32 IdProducto, Int32? IdCaracteristica1, Int32? IdCaracteristica2, Int32? IdCaracteristica3, Decimal PrecioUnitario, String NumeroProducto)
        {
            DataTable dtResultado = new DataTable();
            try
            {
                dtResultado = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarProductoCaracteristica", new Sql.Parametro[] { new Sql.Parametro("@IdProducto", SqlDbType.Int, IdProducto), new Sql.Parametro("@IdCaracteristica1", SqlDbType.Int, IdCaracteristica1), new Sql.Parametro("@IdCaracteristica2", SqlDbType.Int, IdCaracteristica2), new Sql.Parametro("@IdCaracteristica3", SqlDbType.Int, IdCaracteristica3), new Sql.Parametro("@PrecioUnitario", SqlDbType.Decimal, PrecioUnitario), new Sql.Parametro("@NumeroProducto", SqlDbType.NVarChar, NumeroProducto), new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario) });              
            }
            catch (Exception err)
            {
                Sql.RegistrarError(idLicencia, idUsuario, err.Message, err.ToString(), "ProductosCaracteristicas.cs");                
            }
            // If ObtenerDTDesdeSP throws, the assignment never happens, so the caller gets the
            // empty table created at the start, with no columns.
            return dtResultado;
        }

        /// <summary>
        /// Updates an existing variant, chosen by IdProductoCaracteristica, through the
        /// ModificarProductoCaracteristica procedure. It sends the same fields as the insert, plus
        /// the user id.
        /// </summary>
        public static Boolean ModificarProductoCaracteristica(Int32 idLicencia, Int32 idUsuario, Int32 IdProductoCaracteristica, Int32 IdProducto, Int32? IdCaracteristica1, Int32? IdCaracteristica2, Int32? IdCaracteristica3, Decimal PrecioUnitario, String NumeroProducto)
        {
            DataTable dtResultado = new DataTable();
            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarProductoCaracteristica", new Sql.Parametro[] { new Sql.Parametro("@IdProductoCaracteristica", SqlDbType.Int, IdProductoCaracteristica), new Sql.Parametro("@IdProducto", SqlDbType.Int, IdProducto), new Sql.Parametro("@IdCaracteristica1", SqlDbType.Int, IdCaracteristica1), new Sql.Parametro("@IdCaracteristica2", SqlDbType.Int, IdCaracteristica2), new Sql.Parametro("@IdCaracteristica3", SqlDbType.Int, IdCaracteristica3), new Sql.Parametro("@PrecioUnitario", SqlDbType.Decimal, PrecioUnitario), new Sql.Parametro("@NumeroProducto", SqlDbType.NVarChar, NumeroProducto), new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario) });                    
                // True only means EjecutarSP returned without throwing. The number of rows the
                // procedure changed is not checked, so an id that matches nothing still returns
                // true.
                return true;
            }
            catch (Exception err)
            {
                Sql.RegistrarError(idLicencia, idUsuario, err.Message, err.ToString(), "ProductosCaracteristicas.cs");
                return false;
            }
        }

        /// <summary>
        /// Marks a variant as retired through the BajaProductoCaracteristica procedure. The read
        /// queries that filter on Baja = 0 stop returning it afterwards. As with the update, true
        /// means only that no exception was raised.
        /// </summary>
        public static Boolean BajaProductoCaracteristica(Int32 idLicencia, Int32 idUsuario, Int32 IdProductoCaracteristica)
        {
            DataTable dtResultado = new DataTable();
            try
            {
                Sql.EjecutarSP(idLicencia, "BajaProductoCaracteristica", new Sql.Parametro[] { new Sql.Parametro("@IdProductoCaracteristica", SqlDbType.Int, IdProductoCaracteristica), new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario) });
                return true;
            }
            catch (Exception err)
            {
                Sql.RegistrarError(idLicencia, idUsuario, err.Message, err.ToString(), "ProductosCaracteristicas.cs");
                return false;
            }
        }

        /// <summary>
        /// Records, through a procedure, the CONTPAQ id tied to a variant and whether it has been
        /// sent. The flag goes as a SQL bit, so callers can pass false to clear the mark.
        /// </summary>
        public static Boolean MarcarProductoCaracteristicaEnviadoACONTPAQ(Int32 idLicencia, Int32 idUsuario, Int32 IdProductoCaracteristica, Int32 IdProductoCaracteristicaCONTPAQ, Boolean EnviadoACONTPAQ)
        {
            DataTable dtResultado = new DataTable();
            try
            {
                Sql.EjecutarSP(idLicencia, "MarcarProductoCaracteristicaEnviadoACONTPAQ", new Sql.Parametro[] { new Sql.Parametro("@IdProductoCaracteristica", SqlDbType.Int, IdProductoCaracteristica), new Sql.Parametro("@IdProductoCaracteristicaCONTPAQ", SqlDbType.Int, IdProductoCaracteristicaCONTPAQ), new Sql.Parametro("@EnviadoACONTPAQ", SqlDbType.Bit, EnviadoACONTPAQ), new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario) });
                return true;
            }
            catch (Exception err)
            {
                Sql.RegistrarError(idLicencia, idUsuario, err.Message, err.ToString(), "ProductosCaracteristicas.cs");
                return false;
            }
        }

        /// <summary>
        /// Returns every variant with Baja = 0. Six CONTPAQ id columns, one type id and one
        /// characteristic id for each slot, come first, followed by all columns of the view.
        /// </summary>
        public static DataTable ObtenerProductosCaracteristicas(Int32 idLicencia, Int32 idUsuario)
        {
            DataTable dtResultado = new DataTable();
            try
            {
                // LEFT JOINs keep variants whose slots are empty. For such a slot the matching
                // CONTPAQ columns come back null instead of dropping the row.
                dtResultado = Sql.ObtenerDTDesdeQuery(idLicencia, @"
                    SELECT 
	                    TC1.IdTipoCaracteristicaCONTPAQ AS IdTipoCaracteristicaCONTPAQ1, 
	                    TC2.IdTipoCaracteristicaCONTPAQ AS IdTipoCaracteristicaCONTPAQ2,
	                    TC3.IdTipoCaracteristicaCONTPAQ AS IdTipoCaracteristicaCONTPAQ3,
						C1.IdCaracteristicaCONTPAQ AS IdCaracteristicaCONTPAQ1,
						C2.IdCaracteristicaCONTPAQ AS IdCaracteristicaCONTPAQ2,
						C3.IdCaracteristicaCONTPAQ AS IdCaracteristicaCONTPAQ3,
	                    PC.* 
                    FROM vwProductosCaracteristicas PC 
	                    LEFT JOIN TiposCaracteristicas TC1 ON TC1.IdTipoCaracteristica = PC.IdTipoCaracteristica1
	                    LEFT JOIN TiposCaracteristicas TC2 ON TC2.IdTipoCaracteristica = PC.IdTipoCaracteristica2
	                    LEFT JOIN TiposCaracteristicas TC3 ON TC3.IdTipoCaracteristica = PC.IdTipoCaracteristica3
						LEFT JOIN Caracteristicas C1 ON C1.IdCaracteristica = PC.IdCaracteristica1
						LEFT JOIN Caracteristicas C2 ON C2.IdCaracteristica = PC.IdCaracteristica2
						LEFT JOIN Caracteristicas C3 ON C3.IdCaracteristica = PC.IdCaracteristica3
                    WHERE PC.Baja = 0
                ");
            }
            catch (Exception err)
            {
                Sql.RegistrarError(idLicencia, idUsuario, err.Message, err.ToString(), "ProductosCaracteristicas.cs");                
            }
            return dtResultado;
        }

        /// <summary>
        /// Same columns and joins as the two-argument overload, but each slot's characteristic type
        /// must either have no IdEmpresa or have IdEmpresa equal to idEmpresa.
        /// </summary>
        public static DataTable ObtenerProductosCaracteristicas(Int32 idLicencia, Int32 idUsuario, Int32 idEmpresa)
        {
            DataTable dtResultado = new DataTable();
            try
            {
                // Works through the filter for one slot. If the type's IdEmpresa is null, or the
                // slot is empty so no type joined, both sides are 0 and the row passes. If
                // IdEmpresa is 5, the row passes only when @IdEmpresa is 5. All three slots must
                // pass.
                dtResultado = Sql.ObtenerDTDesdeQuery(idLicencia, @"
                    SELECT 
	                    TC1.IdTipoCaracteristicaCONTPAQ AS IdTipoCaracteristicaCONTPAQ1, 
	                    TC2.IdTipoCaracteristicaCONTPAQ AS IdTipoCaracteristicaCONTPAQ2,
	                    TC3.IdTipoCaracteristicaCONTPAQ AS IdTipoCaracteristicaCONTPAQ3,
						C1.IdCaracteristicaCONTPAQ AS IdCaracteristicaCONTPAQ1,
						C2.IdCaracteristicaCONTPAQ AS IdCaracteristicaCONTPAQ2,
						C3.IdCaracteristicaCONTPAQ AS IdCaracteristicaCONTPAQ3,
	                    PC.* 
                    FROM vwProductosCaracteristicas PC 
	                    LEFT JOIN TiposCaracteristicas TC1 ON TC1.IdTipoCaracteristica = PC.IdTipoCaracteristica1
	                    LEFT JOIN TiposCaracteristicas TC2 ON TC2.IdTipoCaracteristica = PC.IdTipoCaracteristica2
	                    LEFT JOIN TiposCaracteristicas TC3 ON TC3.IdTipoCaracteristica = PC.IdTipoCaracteristica3
						LEFT JOIN Caracteristicas C1 ON C1.IdCaracteristica = PC.IdCaracteristica1
						LEFT JOIN Caracteristicas C2 ON C2.IdCaracteristica = PC.IdCaracteristica2
						LEFT JOIN Caracteristicas C3 ON C3.IdCaracteristica = PC.IdCaracteristica3
                    WHERE PC.Baja = 0 
						AND ISNULL(TC1.IdEmpresa, 0) = CASE WHEN TC1.IdEmpresa IS NULL THEN 0 ELSE @IdEmpresa END
						AND ISNULL(TC2.IdEmpresa, 0) = CASE WHEN TC2.IdEmpresa IS NULL THEN 0 ELSE @IdEmpresa END
						AND ISNULL(TC3.IdEmpresa, 0) = CASE WHEN TC3.IdEmpresa IS NULL THEN 0 ELSE @IdEmpresa END
                ", new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa));
            }
            catch (Exception err)
            {
                Sql.RegistrarError(idLicencia, idUsuario, err.Message, err.ToString(), "ProductosCaracteristicas.cs");
            }
            return dtResultado;
        }

        /// <summary>
        /// Looks up active variants whose NumeroProductoCaracteristica equals the given code.
        /// </summary>
        public static DataTable ObtenerProductosCaracteristicasPorCodigoBarras(Int32 idLicencia, Int32 idUsuario, string codigoBarras)
        { 
            DataTable dtResultado = new DataTable();
            try
            {
                // An empty string skips the query altogether. The caller then gets a table with no
                // columns and no rows, not a queried empty result.
                if (codigoBarras != String.Empty)
                {
                    dtResultado = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwProductosCaracteristicas WHERE Baja = 0 AND NumeroProductoCaracteristica = @NumeroProductoCaracteristica", new Sql.Parametro("@NumeroProductoCaracteristica", SqlDbType.NVarChar, codigoBarras));
                }
            }
            catch (Exception err)
            {
                Sql.RegistrarError(idLicencia, idUsuario, err.Message, err.ToString(), "ProductosCaracteristicas.cs");                
            }
            return dtResultado;
        }

        /// <summary>
        /// Fetches one variant by id without checking Baja, so a retired variant is still returned.
        /// A missing id yields an empty table with the view's columns.
        /// </summary>
        public static DataTable ObtenerProductoCaracteristica(Int32 idLicencia, Int32 idUsuario, Int32 IdProductoCaracteristica)
        {
            DataTable dtResultado = new DataTable();
            try
            {
                dtResultado = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwProductosCaracteristicas WHERE IdProductoCaracteristica = @IdProductoCaracteristica", new Sql.Parametro("@IdProductoCaracteristica", SqlDbType.Int, IdProductoCaracteristica));
            }
            catch (Exception err)
            {
                Sql.RegistrarError(idLicencia, idUsuario, err.Message, err.ToString(), "ProductosCaracteristicas.cs");                
            }
            return dtResultado;
        }

        /// <summary>
        /// Returns active variants that use the given characteristic in any of their three slots.
        /// The same value is bound to three separately named parameters, one for each slot
        /// comparison.
        /// </summary>
        public static DataTable ObtenerProductosCaracteristicasPorIdCaracteristica(Int32 idLicencia, Int32 idUsuario, Int32 IdCaracteristica) 
        {
            DataTable dtResultado = new DataTable();
            try
            {
                dtResultado = Sql.ObtenerDTDesdeQuery(idLicencia, 
                    "SELECT * FROM vwProductosCaracteristicas " +
                    "WHERE Baja = 0 AND" +
                    "(IdCaracteristica1 = @IdCaracteristica1 OR IdCaracteristica2 = @IdCaracteristica2 OR IdCaracteristica3 = @IdCaracteristica3)", 
                    new Sql.Parametro("@IdCaracteristica1", SqlDbType.Int, IdCaracteristica),
                    new Sql.Parametro("@IdCaracteristica2", SqlDbType.Int, IdCaracteristica),
                    new Sql.Parametro("@IdCaracteristica3", SqlDbType.Int, IdCaracteristica));
            }
            catch (Exception err)
            {
                Sql.RegistrarError(idLicencia, idUsuario, err.Message, err.ToString(), "ProductosCaracteristicas.cs");                
            }
            return dtResultado;
        }

        /// <summary>
        /// Returns all active variants of one product. The result is empty if the product has none
        /// or if an exception was logged.
        /// </summary>
        public static DataTable ObtenerProductosCaracteristicasPorIdProducto(Int32 idLicencia, Int32 idUsuario, Int32 idProducto)
        {
            DataTable dtResultado = new DataTable();
            try
            {
                dtResultado = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwProductosCaracteristicas WHERE Baja = 0 AND IdProducto = @IdProducto", new Sql.Parametro("@IdProducto", SqlDbType.Int, idProducto));                
            }
            catch (Exception err)
            {
                Sql.RegistrarError(idLicencia, idUsuario, err.Message, err.ToString(), "ProductosCaracteristicas.cs");
            }
            return dtResultado;
        }

        /// <summary>
        /// Finds variants of a product whose three slots match the given ids exactly. It applies no
        /// Baja filter, so retired rows match too. This makes it usable for checking whether a
        /// combination already exists.
        /// </summary>
        public static DataTable ObtenerProductosCaracteristicasPorIdCaracteristicas(Int32 idLicencia, Int32 idUsuario, Int32 idProducto, Int32? idCaracteristica1, Int32? idCaracteristica2, Int32? idCaracteristica3)
        {
            DataTable dtResultado = new DataTable();
            try
            {
                // ISNULL maps null to 0 on both sides, so a null argument matches only an empty
                // slot. For example, (5, null, null) matches a row with slot 1 = 5 and slots 2 and
                // 3 null, but not a row that also has slot 2 = 8. A literal 0 argument would match
                // empty slots in the same way.
                dtResultado = Sql.ObtenerDTDesdeQuery(idLicencia, @"
                        SELECT * FROM vwProductosCaracteristicas 
                        WHERE IdProducto = @IdProducto
                            AND ISNULL(IdCaracteristica1, 0) = ISNULL(@IdCaracteristica1, 0)
                            AND ISNULL(IdCaracteristica2, 0) = ISNULL(@IdCaracteristica2, 0)
                            AND ISNULL(IdCaracteristica3, 0) = ISNULL(@IdCaracteristica3, 0)
                    ",
                    new Sql.Parametro("@IdProducto", SqlDbType.Int, idProducto),
                    new Sql.Parametro("@IdCaracteristica1", SqlDbType.Int, idCaracteristica1),
                    new Sql.Parametro("@IdCaracteristica2", SqlDbType.Int, idCaracteristica2),
                    new Sql.Parametro("@IdCaracteristica3", SqlDbType.Int, idCaracteristica3));
            }
            catch (Exception err)
            {
                Sql.RegistrarError(idLicencia, idUsuario, err.Message, err.ToString(), "ProductosCaracteristicas.cs");
            }
            return dtResultado;
        }

        /// <summary>
        /// Returns, for each active variant of a product, its stock in one warehouse as the sum of
        /// Cantidad over its movements. Movements with document type 9 or 12 are excluded. Each row
        /// also carries descriptions, keys, number, price and CONTPAQ ids, with missing
        /// characteristic CONTPAQ ids turned into 0.
        /// </summary>
        public static DataTable ObtenerProductosCaracteristicasExistenciaPorIdProducto(Int32 idLicencia, Int32 idUsuario, Int32 idProducto, Int32 idAlmacen)
        {
            DataTable dtResultado = new DataTable();
            try
            {
                // The join condition compares A.IdAlmacen, not M.IdAlmacen, with the parameter, so
                // only the cross-joined row for the requested warehouse picks up movements. The
                // WHERE clause then keeps movements whose own warehouse is @IdAlmacen, or rows
                // with no movement. Grouping on ISNULL(M.IdAlmacen, @IdAlmacen) folds everything
                // into one row per variant labelled with the requested warehouse. Movements of 10
                // and 4 there give Existencia 14, and a variant with none gets 0.
                dtResultado = Sql.ObtenerDTDesdeQuery(idLicencia, @"
                    SELECT 
		                PC.IdProductoCaracteristica, PC.IdProducto,
						ISNULL(M.IdAlmacen, @IdAlmacen) AS IdAlmacen,
		                ISNULL(SUM(Cantidad), 0) AS Existencia, 
		                PC.DescripcionCaracteristica1, PC.DescripcionCaracteristica2, PC.DescripcionCaracteristica3,
		                PC.ClaveCaracteristica1, PC.ClaveCaracteristica2, PC.ClaveCaracteristica3,
		                PC.NumeroProductoCaracteristica, PC.PrecioUnitarioProductoCaracteristica,
						P2.IdProductoCONTPAQi,
						ISNULL(C1.IdCaracteristicaCONTPAQ, 0) AS IdCaracteristicaCONTPAQ1,
						ISNULL(C2.IdCaracteristicaCONTPAQ, 0) AS IdCaracteristicaCONTPAQ2,
						ISNULL(C3.IdCaracteristicaCONTPAQ, 0) AS IdCaracteristicaCONTPAQ3
	                FROM vwProductosCaracteristicas PC
						CROSS JOIN Almacenes A 
		                LEFT JOIN MovtosProductosCaracteristicas M ON PC.IdProductoCaracteristica = M.IdProductoCaracteristica AND A.IdAlmacen = @IdAlmacen AND M.IdTipoDocumento NOT IN (9, 12)
						INNER JOIN Productos P2 ON P2.IdProducto = PC.IdProducto
						LEFT JOIN Caracteristicas C1 ON C1.IdCaracteristica = PC.IdCaracteristica1
						LEFT JOIN Caracteristicas C2 ON C2.IdCaracteristica = PC.IdCaracteristica2
						LEFT JOIN Caracteristicas C3 ON C3.IdCaracteristica = PC.IdCaracteristica3
	                WHERE PC.Baja = 0 
                        AND PC.IdProducto = @IdProducto
                        AND ISNULL(M.IdAlmacen, @IdAlmacen) = @IdAlmacen
                        AND (M.IdMovtoProductoCaracteristica IS NULL OR M.IdTipoDocumento NOT IN (9, 12))
	                GROUP BY PC.IdProductoCaracteristica, PC.IdProducto,
		                PC.DescripcionCaracteristica1, PC.DescripcionCaracteristica2, PC.DescripcionCaracteristica3,
		                PC.ClaveCaracteristica1, PC.ClaveCaracteristica2, PC.ClaveCaracteristica3,
		                PC.NumeroProductoCaracteristica, PC.PrecioUnitarioProductoCaracteristica,
                        ISNULL(M.IdAlmacen, @IdAlmacen), 
						P2.IdProductoCONTPAQi,
						C1.IdCaracteristicaCONTPAQ, C2.IdCaracteristicaCONTPAQ, C3.IdCaracteristicaCONTPAQ
                    ",
                    new Sql.Parametro("@IdProducto", SqlDbType.Int, idProducto), new Sql.Parametro("@IdAlmacen", SqlDbType.Int, idAlmacen));
            }
            catch (Exception err)
            {
                Sql.RegistrarError(idLicencia, idUsuario, err.Message, err.ToString(), "ProductosCaracteristicas.cs");
            }
            return dtResultado;
        }

        /// <summary>
        /// Like the fixed-warehouse version, but it groups by each warehouse in Almacenes and also
        /// returns its name. Movements are joined on M.IdAlmacen = A.IdAlmacen, so each row's
        /// Existencia sums only that warehouse's movements, again excluding document types 9 and
        /// 12.
        /// </summary>
        public static DataTable ObtenerProductosCaracteristicasExistenciaPorIdProductoIdAlmacenOpcional(Int32 idLicencia, Int32 idUsuario, Int32 idProducto, Int32? idAlmacen)
        {
            DataTable dtResultado = new DataTable();
            try
            {
                // When @IdAlmacen is null, the CASE compares A.IdAlmacen with itself and every
                // warehouse is kept. Two variants and three warehouses then give six rows, with 0
                // where there are no movements. When it is 2, only the two rows for warehouse 2
                // remain.
                dtResultado = Sql.ObtenerDTDesdeQuery(idLicencia, @"
                        SELECT 
							PC.IdProductoCaracteristica, PC.IdProducto,
							A.IdAlmacen,
							A.Almacen,
							ISNULL(SUM(Cantidad), 0) AS Existencia,
							PC.DescripcionCaracteristica1, PC.DescripcionCaracteristica2, PC.DescripcionCaracteristica3,
							PC.ClaveCaracteristica1, PC.ClaveCaracteristica2, PC.ClaveCaracteristica3,
							PC.NumeroProductoCaracteristica, PC.PrecioUnitarioProductoCaracteristica,
							P2.IdProductoCONTPAQi,
							ISNULL(C1.IdCaracteristicaCONTPAQ, 0) AS IdCaracteristicaCONTPAQ1,
							ISNULL(C2.IdCaracteristicaCONTPAQ, 0) AS IdCaracteristicaCONTPAQ2,
							ISNULL(C3.IdCaracteristicaCONTPAQ, 0) AS IdCaracteristicaCONTPAQ3
						FROM vwProductosCaracteristicas PC
							CROSS JOIN Almacenes A 
							LEFT JOIN MovtosProductosCaracteristicas M ON PC.IdProductoCaracteristica = M.IdProductoCaracteristica AND M.IdAlmacen = A.IdAlmacen AND M.IdTipoDocumento NOT IN (9, 12)
							INNER JOIN Productos P2 ON P2.IdProducto = PC.IdProducto
							LEFT JOIN Caracteristicas C1 ON C1.IdCaracteristica = PC.IdCaracteristica1
							LEFT JOIN Caracteristicas C2 ON C2.IdCaracteristica = PC.IdCaracteristica2
							LEFT JOIN Caracteristicas C3 ON C3.IdCaracteristica = PC.IdCaracteristica3
						WHERE PC.Baja = 0 
							AND PC.IdProducto = @IdProducto
							AND (M.IdMovtoProductoCaracteristica IS NULL OR M.IdTipoDocumento NOT IN (9, 12))
							AND A.IdAlmacen = CASE WHEN @IdAlmacen IS NULL THEN A.IdAlmacen ELSE @IdAlmacen END
						GROUP BY PC.IdProductoCaracteristica, PC.IdProducto,
							PC.DescripcionCaracteristica1, PC.DescripcionCaracteristica2, PC.DescripcionCaracteristica3,
							PC.ClaveCaracteristica1, PC.ClaveCaracteristica2, PC.ClaveCaracteristica3,
							PC.NumeroProductoCaracteristica, PC.PrecioUnitarioProductoCaracteristica,
							A.IdAlmacen, A.Almacen,
							P2.IdProductoCONTPAQi,
							C1.IdCaracteristicaCONTPAQ, C2.IdCaracteristicaCONTPAQ, C3.IdCaracteristicaCONTPAQ
                    ",
                    new Sql.Parametro("@IdProducto", SqlDbType.Int, idProducto), new Sql.Parametro("@IdAlmacen", SqlDbType.Int, idAlmacen));
            }
            catch (Exception err)
            {
                Sql.RegistrarError(idLicencia, idUsuario, err.Message, err.ToString(), "ProductosCaracteristicas.cs");
            }
            return dtResultado;
        }

        /// <summary>
        /// Passes seller, product status and company ids to the
        /// ObtenerProductosCaracteristicasPorVendedor procedure and returns whatever table it
        /// produces. On an exception it returns an empty table.
        /// </summary>
        public static DataTable ObtenerProductosCaracteristicasPorVendedor(Int32 idLicencia, Int32 idUsuario, Int32 idVendedor, Int32 idEstatusProducto, Int32 idEmpresa)
        {
            DataTable dtResultado = new DataTable();
            try
            {
                dtResultado = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerProductosCaracteristicasPorVendedor", new Sql.Parametro[] { new Sql.Parametro("@IdVendedor", SqlDbType.Int, idVendedor), new Sql.Parametro("@IdEstatusProducto", SqlDbType.Int, idEstatusProducto), new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa) });
            }
            catch (Exception err)
            {
                Sql.RegistrarError(idLicencia, idUsuario, err.Message, err.ToString(), "ProductosCaracteristicas.cs");
            }
            return dtResultado;
        }
    }
}
