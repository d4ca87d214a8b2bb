namespace IxdeRex
{
    using System;
    using System.Data;

    /// <summary>
    /// Clase para las Herramientas de facturación del SAT
    /// </summary>
    public static class SAT
    {
        /// <summary>
        /// Obtiene el catálogo de regímenes fiscales según la versión de CFDi
        /// </summary>
        /// <param name="idLicencia">ID de Licencia</param>
        /// <param name="idUsuario">ID de Usuario</param>
        /// <param name="Version">Versión de CFDi</param>
        /// <returns> Regresa un DataTable con los datos</returns>
        public static DataTable ObtenerRegimenesFiscales(int idLicencia, int idUsuario, string Version)
        {
            // Starts as an empty table so callers get zero rows, not null, when the query throws
            // and the error is only logged.
            DataTable dataTable = new DataTable();

            try
            {
                // Only the exact string "4.0" selects the 4.0 catalog. Any other value, including
                // null or "4", falls through to the 3.3 table.
                if (Version == "4.0")
                    dataTable = Sql.ObtenerDTDesdeQuery(-1, "SELECT * FROM c_RegimenFiscal ORDER BY c_RegimenFiscal");
                else
                    dataTable = Sql.ObtenerDTDesdeQuery(-1, "SELECT * FROM c_RegimenFiscal33 ORDER BY c_RegimenFiscal");
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, so an empty table can mean either an empty
                // catalog or a failed query.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "SAT.ObtenerRegimenesFiscales.cs");
            }

            // Returns the query result, or the empty table created above when the call failed.
            return dataTable;
        }

        /// <summary>
        /// Obtiene el catálogo combinado de regímenes fiscales de CFDi 3.3 y 4.0
        /// </summary>
        /// <param name="idLicencia">ID de Licencia</param>
        /// <param name="idUsuario">ID de Usuario</param>
        /// <returns> Regresa un DataTable con los datos</returns>
        public static DataTable ObtenerRegimenesFiscales(int idLicencia, int idUsuario)
        {
            // Empty on failure; the error is logged by the catch below, not rethrown.
            DataTable dataTable = new DataTable();

            try
            {
                // Merges both regime catalogs into one list. UNION ALL with SELECT * needs
                // c_RegimenFiscal33 and c_RegimenFiscal to have the same columns in the same
                // order. DISTINCT then collapses rows that are identical in code, description and
                // both applicability flags. A code whose description or flags differ between the
                // two tables therefore appears once per variant.
                dataTable = Sql.ObtenerDTDesdeQuery(-1, @"SELECT
	                                                R.c_RegimenFiscal,
	                                                CASE WHEN RF.c_RegimenFiscal IS NULL THEN R.Descripcion + ' (APLICA SOLO CFDi 3.3)' ELSE (CASE WHEN RF4.c_RegimenFiscal IS NULL THEN R.Descripcion + ' (APLICA SOLO CFDi 4.0)' ELSE R.Descripcion END) END Descripcion,
	                                                R.Descripcion DescripcionCorta,
													R.AplicaPersonaFisica,
	                                                R.AplicaPersonaMoral,
	                                                RF4.c_RegimenFiscal
                                                FROM (
	                                                SELECT DISTINCT
		                                                c_RegimenFiscal,
		                                                Descripcion,
		                                                AplicaPersonaFisica,
		                                                AplicaPersonaMoral
	                                                FROM(
		                                                SELECT 
			                                                *
		                                                FROM c_RegimenFiscal33

		                                                UNION ALL

		                                                SELECT 
			                                                *
		                                                FROM c_RegimenFiscal
	                                                ) RES
                                                ) R
                                                LEFT JOIN c_RegimenFiscal RF ON RF.c_RegimenFiscal = R.c_RegimenFiscal AND RF.Descripcion = R.Descripcion AND RF.AplicaPersonaFisica = R.AplicaPersonaFisica AND RF.AplicaPersonaMoral = R.AplicaPersonaMoral
                                                LEFT JOIN c_RegimenFiscal33 RF4 ON RF4.c_RegimenFiscal = R.c_RegimenFiscal AND RF4.Descripcion = R.Descripcion AND RF4.AplicaPersonaFisica = R.AplicaPersonaFisica AND RF4.AplicaPersonaMoral = R.AplicaPersonaMoral
                                                ORDER BY R.c_RegimenFiscal
                                                ");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "SAT.ObtenerRegimenesFiscales.cs");
            }

            // The last column holds the code from c_RegimenFiscal33 and is null for rows found
            // only in c_RegimenFiscal.
            return dataTable;
        }

        /// <summary>
        /// Obtiene el catálogo de claves de unidad
        /// </summary>
        /// <param name="idLicencia">ID de Licencia</param>
        /// <param name="idUsuario">ID de Usuario</param>
        /// <returns> Regresa un DataTable con los datos</returns>
        public static DataTable ObtenerClavesUnidad(int idLicencia, int idUsuario)
        {
            DataTable dataTable = new DataTable();

            try
            {
                // No ORDER BY, so row order is whatever the database returns.
                dataTable = Sql.ObtenerDTDesdeQuery(-1, "SELECT c_ClaveUnidad, Nombre FROM c_ClaveUnidad");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "SAT.ObtenerClavesUnidad.cs");
            }

            return dataTable;
        }

        /// <summary>
        /// Obtiene el catálogo de claves de productos y servicios
        /// </summary>
        /// <param name="idLicencia">ID de Licencia</param>
        /// <param name="idUsuario">ID de Usuario</param>
        /// <returns> Regresa un DataTable con los datos</returns>
        public static DataTable ObtenerClavesProdServ(int idLicencia, int idUsuario)
        {
            DataTable dataTable = new DataTable();

            try
            {
                // No ORDER BY, so row order is whatever the database returns.
                dataTable = Sql.ObtenerDTDesdeQuery(-1, "SELECT c_ClaveProdServ, Descripcion FROM c_ClaveProdServ");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "SAT.ObtenerClavesProdServ.cs");
            }

            return dataTable;
        }

        /// <summary>
        /// Obtiene el catálogo de objeto de impuesto, si existe la tabla
        /// </summary>
        /// <param name="idLicencia">ID de Licencia</param>
        /// <param name="idUsuario">ID de Usuario</param>
        /// <returns> Regresa un DataTable con los datos</returns>
        public static DataTable ObtenerObjetoImp(int idLicencia, int idUsuario)
        {
            // Left empty when the table is absent or the query fails.
            DataTable dataTable = new DataTable();

            try
            {
                // When c_ObjetoImp does not exist, the batch runs no SELECT and produces no result
                // set. This lets the call work against databases that lack the table instead of
                // throwing.
                dataTable = Sql.ObtenerDTDesdeQuery(-1,
                    @"IF EXISTS (SELECT * FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = N'c_ObjetoImp')
                        SELECT * FROM c_ObjetoImp");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "SAT.ObtenerObjetoImp.cs");
            }

            return dataTable;
        }

        /// <summary>
        /// Obtiene el catálogo de impuestos
        /// </summary>
        /// <param name="idLicencia">ID de Licencia</param>
        /// <param name="idUsuario">ID de Usuario</param>
        /// <returns> Regresa un DataTable con los datos</returns>
        public static DataTable ObtenerImpuestos(int idLicencia, int idUsuario)
        {
            DataTable dataTable = new DataTable();

            try
            {
                dataTable = Sql.ObtenerDTDesdeQuery(-1, "SELECT * FROM c_Impuesto");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "SAT.ObtenerImpuestos.cs");
            }

            return dataTable;
        }

        /// <summary>
        /// Obtiene el catálogo de tipos de factor
        /// </summary>
        /// <param name="idLicencia">ID de Licencia</param>
        /// <param name="idUsuario">ID de Usuario</param>
        /// <returns> Regresa un DataTable con los datos</returns>
        public static DataTable ObtenerTipoFactor(int idLicencia, int idUsuario)
        {
            DataTable dataTable = new DataTable();

            try
            {
                dataTable = Sql.ObtenerDTDesdeQuery(-1, "SELECT * FROM c_TipoFactor");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "SAT.ObtenerTipoFactor.cs");
            }

            return dataTable;
        }

        /// <summary>
        /// Obtiene el catálogo de formas de pago
        /// </summary>
        /// <param name="idLicencia">ID de Licencia</param>
        /// <param name="idUsuario">ID de Usuario</param>
        /// <returns> Regresa un DataTable con los datos</returns>
        public static DataTable ObtenerFormasPago(int idLicencia, int idUsuario)
        {
            DataTable dataTable = new DataTable();

            try
            {
                dataTable = Sql.ObtenerDTDesdeQuery(-1, "SELECT * FROM c_FormaPago");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "SAT.ObtenerFormasPago.cs");
            }

            return dataTable;
        }

        /// <summary>
        /// Obtiene el catálogo de formas de pago para recepción de pagos
        /// </summary>
        /// <param name="idLicencia">ID de Licencia</param>
        /// <param name="idUsuario">ID de Usuario</param>
        /// <returns> Regresa un DataTable con los datos</returns>
        public static DataTable ObtenerFormasPagoRecepcionPagos(int idLicencia, int idUsuario)
        {
            DataTable dataTable = new DataTable();

            try
            {
                dataTable = Sql.ObtenerDTDesdeQuery(-1, "SELECT * FROM c_FormaPago_RecepcionPagos");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "SAT.ObtenerFormasPagoRecepcionPagos.cs");
            }

            return dataTable;
        }

        /// <summary>
        /// Obtiene el catálogo de métodos de pago
        /// </summary>
        /// <param name="idLicencia">ID de Licencia</param>
        /// <param name="idUsuario">ID de Usuario</param>
        /// <returns> Regresa un DataTable con los datos</returns>
        public static DataTable ObtenerMetodosPago(int idLicencia, int idUsuario)
        {
            DataTable dataTable = new DataTable();

            try
            {
                dataTable = Sql.ObtenerDTDesdeQuery(-1, "SELECT * FROM c_MetodoPago");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "SAT.ObtenerMetodosPago.cs");
            }

            return dataTable;
        }

        /// <summary>
        /// Obtiene el catálogo de tipos de comprobante
        /// </summary>
        /// <param name="idLicencia">ID de Licencia</param>
        /// <param name="idUsuario">ID de Usuario</param>
        /// <returns> Regresa un DataTable con los datos</returns>
        public static DataTable ObtenerTiposComprobante(int idLicencia, int idUsuario)
        {
            DataTable dataTable = new DataTable();

            try
            {
                dataTable = Sql.ObtenerDTDesdeQuery(-1, "SELECT * FROM c_TipoDeComprobante");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "SAT.ObtenerTiposComprobante.cs");
            }

            return dataTable;
        }

        /// <summary>
        /// Obtiene las tasas o cuotas según los filtros indicados
        /// </summary>
        /// <param name="idLicencia">ID de Licencia</param>
        /// <param name="idUsuario">ID de Usuario</param>
        /// <returns> Regresa un DataTable con los datos</returns>
        public static DataTable ObtenerTasaCuota(int idLicencia, int idUsuario, string Impuesto, string Factor,
            string RangoOFijo, string Traslado, string Retencion)
        {
            // Empty when the procedure call fails; the failure is logged and not rethrown.
            DataTable dataTable = new DataTable();

            try
            {
                // All five filters are passed as NVarChar as received. Which rows match is decided
                // by the stored procedure.
                dataTable = Sql.ObtenerDTDesdeSP(-1, "spc_TasaOCuotaSelect", new Sql.Parametro[]
                {
                            new Sql.Parametro("@Impuesto",SqlDbType.NVarChar,Impuesto),
                            new Sql.Parametro("@Factor",SqlDbType.NVarChar,Factor),
                            new Sql.Parametro("@RangoOFijo",SqlDbType.NVarChar,RangoOFijo),
                            new Sql.Parametro("@Traslado",SqlDbType.NVarChar,Traslado),
                            new Sql.Parametro("@Retencion",SqlDbType.NVarChar,Retencion)
                });
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "SAT.ObtenerTasaCuota.cs");
            }

            return dataTable;
        }

        /// <summary>
        /// Busca claves de productos y servicios por clave o descripción
        /// </summary>
        /// <param name="idLicencia">ID de Licencia</param>
        /// <param name="idUsuario">ID de Usuario</param>
        /// <returns> Regresa un DataTable con los datos</returns>
        public static DataTable ObtenerClavesProdServ(int idLicencia, int idUsuario, string ClaveProdServ,
            string Descripcion, int Limite = 0)
        {
            // Empty when the procedure call fails; the failure is logged and not rethrown.
            DataTable dataTable = new DataTable();

            try
            {
                // Limite defaults to 0 when omitted and is passed as given to the stored
                // procedure.
                dataTable = Sql.ObtenerDTDesdeSP(-1, "spc_ClaveProdServSelect", new Sql.Parametro[]
                {
                            new Sql.Parametro("@c_ClaveProdServ",SqlDbType.NVarChar,ClaveProdServ),
                            new Sql.Parametro("@Descripcion",SqlDbType.NVarChar,Descripcion),
                            new Sql.Parametro("@Limite",SqlDbType.Int,Limite)
                });
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "SAT.ObtenerTasaCuota.cs");
            }

            return dataTable;
        }

        /// <summary>
        /// Obtiene el catálogo de monedas con dos decimales
        /// </summary>
        /// <param name="idLicencia">ID de Licencia</param>
        /// <param name="idUsuario">ID de Usuario</param>
        /// <returns> Regresa un DataTable con los datos</returns>
        public static DataTable ObtenerMoneda(int idLicencia, int idUsuario)
        {
            DataTable dataTable = new DataTable();

            try
            {
                // Only currencies whose Decimales value is 2 are listed; other currencies never
                // appear in this catalog.
                dataTable = Sql.ObtenerDTDesdeQuery(-1, "SELECT * FROM c_Moneda WHERE Decimales = 2");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "SAT.ObtenerMoneda.cs");
            }

            return dataTable;
        }

        /// <summary>
        /// Obtiene la descripción de un uso de CFDi
        /// </summary>
        /// <param name="idLicencia">ID de Licencia</param>
        /// <param name="idUsuario">ID de Usuario</param>
        /// <returns> Regresa la descripción encontrada</returns>
        public static string ObtenerDescipcionUsoCFDI(int idLicencia, int idUsuario, string clave_usoCFDI)
        {
            DataTable dataTable = new DataTable();
            // Stays empty only when the lookup throws. A code that is simply not found yields the
            // column name instead, so callers can tell the two cases apart.
            string Result = "";
            try
            {
                // A null code is sent as an empty string so the parameter always carries a value.
                dataTable = Sql.ObtenerDTDesdeQuery(-1, "SELECT Descripcion FROM c_UsoCFDI WHERE c_UsoCFDI = @Clave",
                    new Sql.Parametro("@Clave", SqlDbType.NVarChar, clave_usoCFDI ?? ""));
                // Only the first matching row is used if the code is duplicated.
                if (dataTable.Rows.Count > 0)
                    Result = dataTable.Rows[0]["Descripcion"].ToString();
                else
                    Result = "Descripcion";
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "SAT.ObtenerDescipcionUsoCFDI.cs");
            }

            return Result;
        }

        /// <summary>
        /// Obtiene la descripción de un régimen fiscal
        /// </summary>
        /// <param name="idLicencia">ID de Licencia</param>
        /// <param name="idUsuario">ID de Usuario</param>
        /// <returns> Regresa la descripción encontrada</returns>
        public static string ObtenerDescipcionRegimenFiscal(int idLicencia, int idUsuario, string clave_Regimen)
        {
            DataTable dataTable = new DataTable();
            // Empty only on an exception; a code not found returns "Descripcion".
            string Result = "";
            try
            {
                // Looks up only the 4.0 regime table, so codes present only in c_RegimenFiscal33
                // fall back to "Descripcion".
                dataTable = Sql.ObtenerDTDesdeQuery(-1, "SELECT Descripcion FROM c_RegimenFiscal WHERE c_RegimenFiscal = @Clave",
                    new Sql.Parametro("@Clave", SqlDbType.NVarChar, clave_Regimen ?? ""));
                if (dataTable.Rows.Count > 0)
                    Result = dataTable.Rows[0]["Descripcion"].ToString();
                else
                    Result = "Descripcion";
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "SAT.ObtenerDescipcionRegimenFiscal.cs");
            }

            return Result;
        }

        /// <summary>
        /// Obtiene la descripción de una clave de producto o servicio
        /// </summary>
        /// <param name="idLicencia">ID de Licencia</param>
        /// <param name="idUsuario">ID de Usuario</param>
        /// <returns> Regresa la descripción encontrada</returns>
        public static string ObtenerDescipcionProdServ(int idLicencia, int idUsuario, string clave)
        {
            DataTable dataTable = new DataTable();
            // Empty only on an exception; a code not found returns "Descripcion".
            string Result = "";
            try
            {
                // A null code is sent as an empty string.
                dataTable = Sql.ObtenerDTDesdeQuery(-1, "SELECT Descripcion FROM c_ClaveProdServ WHERE c_ClaveProdServ = @Clave",
                    new Sql.Parametro("@Clave", SqlDbType.NVarChar, clave ?? ""));
                if (dataTable.Rows.Count > 0)
                    Result = dataTable.Rows[0]["Descripcion"].ToString();
                else
                    Result = "Descripcion";
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "SAT.ObtenerDescipcionProdServ.cs");
            }

            return Result;
        }

        /// <summary>
        /// Obtiene el nombre de una clave de unidad
        /// </summary>
        /// <param name="idLicencia">ID de Licencia</param>
        /// <param name="idUsuario">ID de Usuario</param>
        /// <returns> Regresa el nombre encontrado</returns>
        public static string ObtenerDescipcionUnidad(int idLicencia, int idUsuario, string clave)
        {
            DataTable dataTable = new DataTable();
            // Empty only on an exception; a code not found returns "Nombre", matching the column
            // read here.
            string Result = "";
            try
            {
                // A null code is sent as an empty string.
                dataTable = Sql.ObtenerDTDesdeQuery(-1, "SELECT Nombre FROM c_ClaveUnidad WHERE c_ClaveUnidad = @Clave",
                    new Sql.Parametro("@Clave", SqlDbType.NVarChar, clave ?? ""));
                if (dataTable.Rows.Count > 0)
                    Result = dataTable.Rows[0]["Nombre"].ToString();
                else
                    Result = "Nombre";
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "SAT.ObtenerDescipcionUnidad.cs");
            }

            return Result;
        }

        /// <summary>
        /// Obtiene los datos de un código postal
        /// </summary>
        /// <param name="idLicencia">ID de Licencia</param>
        /// <param name="idUsuario">ID de Usuario</param>
        /// <returns> Regresa un DataTable con los datos</returns>
        public static DataTable ObtenerCodigoPostal(int idLicencia, int idUsuario, string CodigoPostal)
        {
            DataTable dataTable = new DataTable();

            try
            {
                // Unlike the description lookups, CodigoPostal is passed as given, without
                // replacing null.
                dataTable = Sql.ObtenerDTDesdeQuery(-1, "SELECT * FROM c_CodigoPostal where c_CodigoPostal = @CodigoPostal",
                    new Sql.Parametro("@CodigoPostal", SqlDbType.NVarChar, CodigoPostal));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "SAT.ObtenerCodigoPostal.cs");
            }

            return dataTable;
        }

        /// <summary>
        /// Obtiene el catálogo de usos de CFDi según la versión
        /// </summary>
        /// <param name="idLicencia">ID de Licencia</param>
        /// <param name="idUsuario">ID de Usuario</param>
        /// <param name="Version">Versión de CFDi</param>
        /// <returns> Regresa un DataTable con los datos</returns>
        public static DataTable ObtenerUsoCFDI(int idLicencia, int idUsuario, string Version)
        {
            DataTable dataTable = new DataTable();

            try
            {
                // Only the exact string "4.0" selects c_UsoCFDI. Any other value, including null,
                // selects c_UsoCFDI33.
                if (Version == "4.0")
                    dataTable = Sql.ObtenerDTDesdeQuery(-1, "SELECT * FROM c_UsoCFDI ORDER BY c_UsoCFDI");
                else
                    dataTable = Sql.ObtenerDTDesdeQuery(-1, "SELECT * FROM c_UsoCFDI33 ORDER BY c_UsoCFDI");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "SAT.ObtenerUsoCFDI.cs");
            }

            return dataTable;
        }

        /// <summary>
        /// Obtiene el catálogo de tipos de cadena de pago
        /// </summary>
        /// <param name="idLicencia">ID de Licencia</param>
        /// <param name="idUsuario">ID de Usuario</param>
        /// <returns> Regresa un DataTable con los datos</returns>
        public static DataTable ObtenerTipoCadenaPago(int idLicencia, int idUsuario)
        {
            DataTable dataTable = new DataTable();

            try
            {
                dataTable = Sql.ObtenerDTDesdeQuery(-1, "SELECT * FROM c_TipoCadenaPago");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "SAT.ObtenerTipoCadenaPago.cs");
            }

            return dataTable;
        }

        /// <summary>
        /// Obtiene el catálogo de periodicidades
        /// </summary>
        /// <param name="idLicencia">ID de Licencia</param>
        /// <param name="idUsuario">ID de Usuario</param>
        /// <returns> Regresa un DataTable con los datos</returns>
        public static DataTable ObtenerPeriodicidad(int idLicencia, int idUsuario)
        {
            DataTable dataTable = new DataTable();

            try
            {
                dataTable = Sql.ObtenerDTDesdeQuery(-1, "SELECT c_Periodicidad, Descripcion FROM c_Periodicidad");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "SAT.Periodicidad.cs");
            }

            return dataTable;
        }

        /// <summary>
        /// Obtiene el catálogo de meses
        /// </summary>
        /// <param name="idLicencia">ID de Licencia</param>
        /// <param name="idUsuario">ID de Usuario</param>
        /// <returns> Regresa un DataTable con los datos</returns>
        public static DataTable ObtenerMeses(int idLicencia, int idUsuario)
        {
            DataTable dataTable = new DataTable();

            try
            {
                dataTable = Sql.ObtenerDTDesdeQuery(-1, "SELECT c_Meses, Descripcion FROM c_Meses");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "SAT.Meses.cs");
            }

            return dataTable;
        }

        /// <summary>
        /// Obtiene el catálogo de motivos de cancelación
        /// </summary>
        /// <param name="idLicencia">ID de Licencia</param>
        /// <param name="idUsuario">ID de Usuario</param>
        /// <returns> Regresa un DataTable con los datos</returns>
        public static DataTable ObtenerMotivosCancelacion(int idLicencia, int idUsuario)
        {
            DataTable dataTable = new DataTable();

            try
            {
                dataTable = Sql.ObtenerDTDesdeQuery(-1, "SELECT * FROM c_MotivoCancelacion");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "SAT.ObtenerMotivosCancelacion.cs");
            }

            return dataTable;
        }

        /// <summary>
        /// Obtiene el catálogo de aduanas
        /// </summary>
        /// <param name="idLicencia">ID de Licencia</param>
        /// <param name="idUsuario">ID de Usuario</param>
        /// <returns> Regresa un DataTable con los datos</returns>
        public static DataTable ObtenerAduanas(int idLicencia, int idUsuario)
        {
            DataTable dataTable = new DataTable();

            try
            {
                dataTable = Sql.ObtenerDTDesdeQuery(-1, "SELECT * FROM c_Aduana");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "SAT.ObtenerAduanas.cs");
            }

            return dataTable;
        }
    }
}
