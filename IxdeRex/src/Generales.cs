/*
 * Builds counts of records per table, each result row pairing a Tabla label with its Registros
 * count. The two-argument overload counts catalog tables that are not tied to a company. The
 * overload taking IdEmpresa counts only that company's active products, active or blocked clients,
 * ticket configurations and product taxes. Both send a single UNION query through
 * Sql.ObtenerDTDesdeQuery and, on any exception, log it and return the still-empty DataTable, so a
 * caller can tell a failed query apart only by the absence of rows.
 */
using System;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using System.Security.Cryptography;
using IxdeRex.Entidades;

namespace IxdeRex
{
    public static class Generales
    {
        /// <summary>
        /// Obtiene la cantidad de registros por tabla de las tablas genarales
        /// </summary>
        /// <param name="idLicencia"></param>
        /// <param name="idUsuario"></param>
        /// <returns></returns>
        public static DataTable ObtenerCantidadRegistrosTablas(int idLicencia, int idUsuario)
        {
            DataTable dtValor = new DataTable();
            // Eleven rows are expected. Most branches count every row, but FormasPago leaves out
            // 'TARJETA' and 'NOTA DE CREDITO', and CategoriasPrecios and RazonesDevoluciones count
            // only rows with Baja = 0; the query takes no parameters, and idUsuario only feeds the
            // error log.
            try
            {
                // The rows come back in no guaranteed order, so look them up by Tabla. UNION drops
                // duplicate rows, but every branch has its own Tabla label, so none collapse.
                // Every branch always gives one row, with
                // 0 for an empty table.
                dtValor = Sql.ObtenerDTDesdeQuery(idLicencia, @"select 'Almacenes' as Tabla, count(*) as Registros from Almacenes                                                        
                                                        union
                                                        select 'FormasPago' as Tabla, count(*) as Registros from FormasPago WHERE FormaPago NOT IN('TARJETA', 'NOTA DE CREDITO')                                                                                                                
                                                        union
                                                        select 'CategoriasClientes' as Tabla, count(*) as Registros from CategoriasClientes
                                                        union
                                                        select 'CategoriasPrecios' as Tabla, count(*) as Registros from CategoriasPrecios where Baja = 0
                                                        union
                                                        select 'EstatusClientes' as Tabla, count(*) as Registros from EstatusClientes
                                                        union
                                                        select 'EstatusDevoluciones' as Tabla, count(*) as Registros from EstatusDevoluciones
                                                        union
                                                        select 'EstatusPedidos' as Tabla, count(*) as Registros from EstatusPedidos
                                                        union
                                                        select 'RazonesDevoluciones' as Tabla, count(*) as Registros from RazonesDevoluciones where Baja = 0
                                                        union
                                                        select 'MetodosPago' as Tabla, count(*) as Registros from MetodosPago
                                                        union
                                                        select 'Paises' as Tabla, count(*) as Registros from Paises                                                        
                                                        union
                                                        select 'Zonas' as Tabla, count(*) as Registros from Zonas");


            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "FormasPagoCorteCaja.cs");
            }

            // A failed query leaves dtValor as the empty table created above, so the caller gets
            // no rows rather than an exception.
            return dtValor;
        }

        /// <summary>
        /// Obtiene la cantidad de registros por tabla que no son Generales
        /// </summary>
        /// <param name="idLicencia"></param>
        /// <param name="idUsuario"></param>
        /// <returns></returns>
        public static DataTable ObtenerCantidadRegistrosTablas(int idLicencia, int idUsuario, int IdEmpresa)
        {
            DataTable dtValor = new DataTable();
            // Four rows are expected, one per label; the label 'ConfiguracionesTickets' differs
            // from the ConfiguracionTickets table it counts, so callers must look it up by the
            // label.
            try
            {
                // Statuses are matched by name through scalar subqueries: a missing status name
                // compares against NULL and matches no row, and a name stored more than once makes
                // SQL Server raise an error that ends in the catch. ProductosImpuestos counts tax
                // rows, not products, so an active product with three tax rows at Baja = 0 adds 3.
                // ConfiguracionesTickets counts only types 1 and 2 with Baja = 0.
                dtValor = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT 'Productos' as Tabla, count(*) as Registros FROM Productos WHERE IdEstatusProducto = (SELECT IdEstatusProducto FROM EstatusProductos WHERE EstatusProducto = 'Activo') and IdEmpresa = @IdEmpresa
                                                           UNION
                                                           SELECT 'Clientes' as Tabla, count(*) as Registros FROM vwClientes WHERE (IdEstatusCliente = (SELECT IdEstatusCliente FROM EstatusClientes WHERE               EstatusCliente = 'Activo') or IdEstatusCliente = (SELECT IdEstatusCliente FROM EstatusClientes WHERE EstatusCliente = 'Bloqueado')) and IdEmpresa =           @IdEmpresa
                                                           UNION
                                                           SELECT 'ConfiguracionesTickets' as Tabla, count(*) as Registros FROM ConfiguracionTickets WHERE Baja = 0 and IdEmpresa = @IdEmpresa and (TipoConfiguracionTicket = 1 or TipoConfiguracionTicket =2) 
                                                           UNION
                                                           SELECT 'ProductosImpuestos' as Tabla, count(*) as Registros FROM vwProductosImpuestos WHERE Baja = 0 and IdProducto IN(SELECT IdProducto FROM Productos WHERE IdEstatusProducto = (SELECT IdEstatusProducto FROM EstatusProductos WHERE EstatusProducto = 'Activo') AND IdEmpresa  = @IdEmpresa)"
                                                        , new Sql.Parametro[]{new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa)
                                                        });


            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Generales.cs");
            }

            // As in the other overload, an exception leaves an empty table with no rows.
            return dtValor;
        }
    }

}
