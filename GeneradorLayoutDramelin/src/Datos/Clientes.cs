/*
 * Reads the client catalog with its main address, two category values and currency key into one
 * DataTable. The column aliases are the names later code reads. The query runs through
 * OleDb.ObtenerDTDesdeQuery, so a database failure is logged there and this class receives an
 * empty table instead of an exception.
 */
using System.Data;
using System.Data.OleDb;

namespace GeneradorLayoutDramelin.Datos
{
    public static class Clientes
    {
        public static DataTable ObtenerClientes()
        {
            // Every join is a LEFT JOIN, so a client with no matching address, category value or
            // currency still appears once, with nulls in those columns. The address join also
            // requires CTIPOCAT01 = 1, so only that kind of address is attached. MGW10020 is
            // joined twice under two aliases so that each of the client's two value ids resolves
            // on its own.
            DataTable dt = OleDb.ObtenerDTDesdeQuery(@"SELECT Clientes.CCODIGOC01 AS NumeroCliente, Clientes.CRAZONSO01 AS RazonSocial, Clientes.CRFC AS RFC, Clientes.CESTATUS AS EstatusCliente, Clientes.CREPLEGAL AS NombreContacto,
                                                            Clientes.CEMAIL1 AS CorreoContacto, Clientes.CLISTAPR01 AS CategoriaPrecio, Clientes.CDESCUEN02 AS DESCUENTOMOVTO, Clientes.CDENCOME01 AS AliasCliente, Clientes.CREGIMFISC AS ClaveRegimenFiscal,
                                                            Clientes.CMETODOPAG AS MetodoPago, Clientes.CNumCtaPag AS ReferenciaPago, Clientes.cUsoCFDI AS ClaveUsoCFDI, Clientes.CDESGLOSAI AS DesglosarImpuestos,
                                                            Domicilios.CCIUDAD AS Ciudad, Domicilios.CNOMBREC01 AS Calle, Domicilios.CNUMEROE01 AS NoExt, Domicilios.CNUMEROI01 AS NoInt, Domicilios.CCOLONIA AS Colonia, 
                                                            Domicilios.CMUNICIPIO AS Municipio, Domicilios.CCODIGOP01 AS CP, Domicilios.CTELEFONO1 AS Telefono1, Domicilios.CTELEFONO2 AS Telefono2, 
                                                            Domicilios.CTELEFONO3 AS Telefono3, Domicilios.CTEXTOEX01 AS ReferenciaDomicilio, Domicilios.CESTADO AS Estado, Domicilios.CPAIS AS Pais,
                                                            CategoriaCliente.CVALORCL01 AS CategoriaCliente, CategoriaCliente2.CVALORCL01 AS CategoriaCliente2, Moneda.CCLAVESAT AS Moneda
                                                     FROM MGW10002 AS Clientes 
                                                        LEFT JOIN MGW10020 AS CategoriaCliente ON CategoriaCliente.CIDVALOR01 = Clientes.CIDVALOR01
                                                        LEFT JOIN MGW10020 AS CategoriaCliente2 ON CategoriaCliente2.CIDVALOR01 = Clientes.CIDVALOR02
                                                        LEFT JOIN MGW10011 AS Domicilios ON Domicilios.CIDCATAL01 = Clientes.CIDCLIEN01 AND Domicilios.CTIPOCAT01 = 1  
                                                        LEFT JOIN MGW10034 AS Moneda ON Moneda.CIDMONEDA = Clientes.CIDMONEDA
                                                     WHERE Clientes.CTIPOCLI01 = 1 OR Clientes.CTIPOCLI01 = 2
                                                     AND Clientes.CIDCLIEN01 > 0");
            return dt;
        }
    }
}
