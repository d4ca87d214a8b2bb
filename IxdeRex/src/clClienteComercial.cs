/*
 * Moves customer data between the rows of a DataTable and the properties of this class, and from
 * those properties into a new customer record. ListaClientes asks Clientes for the customers in
 * the given user's zone and copies each row, column by column, into a new instance. AgregarCliente
 * works the other way. It reads the properties of the instance it is called on, turns the city,
 * state and country names into a city id through Ciudades, then passes that id and the properties
 * to Clientes and returns the id the insert reports.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace IxdeRex
{
    public class clClienteComercial
    {
        public int CIDCliente { get; set; }
        public string Clave { get; set; }
        public string Nombre { get; set; }
        public int Lista { get; set; }
        public string CNOMBRECALLE { get; set; }
        public string CNUMEROEXTERIOR { get; set; }
        public string CNUMEROINTERIOR { get; set; }
        public string CCOLONIA { get; set; }
        public string CCODIGOPOSTAL { get; set; }
        public string CTELEFONO1 { get; set; }
        public string CTELEFONO2 { get; set; }
        public string CTELEFONO3 { get; set; }
        public string CEMAIL { get; set; }
        public string CDIRECCIONWEB { get; set; }
        public string CPAIS { get; set; }
        public string CESTADO { get; set; }
        public string CCIUDAD { get; set; }
        public string CMUNICIPIO { get; set; }
        public int FrecuenciaVisita { get; set; }
        public string Alias { get; set; }
        public int IdZona { get; set; }
        public int IdEmpresa { get; set; }
        public clClienteComercial() { }
        /// <summary>
        /// Takes the id and key from the arguments, sets every other string to empty and sets
        /// Lista, FrecuenciaVisita and IdZona to 0, so AgregarCliente called on this instance sends
        /// empty text rather than null; IdEmpresa is not assigned and keeps the int default of 0.
        /// </summary>
        public clClienteComercial(int pCIDCliente, string pClave)
        {
            this.CIDCliente = pCIDCliente;
            this.Clave = pClave;
            this.Nombre = "";
            this.Lista = 0;
            this.CNOMBRECALLE = "";
            this.CNUMEROEXTERIOR = ""; 
            this.CNUMEROINTERIOR = "";
            this.CCOLONIA = "";
            this.CCODIGOPOSTAL = "";
            this.CTELEFONO1 = "";
            this.CTELEFONO2 = "";
            this.CTELEFONO3 = "";
            this.CEMAIL = "";
            this.CDIRECCIONWEB = "";
            this.CPAIS = "";
            this.CESTADO = "";
            this.CCIUDAD = "";
            this.CMUNICIPIO = "";
            this.FrecuenciaVisita = 0;
            this.Alias = "";
            this.IdZona = 0;
        }

        /// <summary>
        /// Column names differ from property names: NumeroCliente fills Clave, PrecioProducto fills
        /// Lista and ReferenciaGeografica fills CDIRECCIONWEB. There is no try block here, so a
        /// DBNull in any column read through Convert.ToInt32 throws to the caller, while a DBNull
        /// text column becomes an empty string through ToString.
        /// </summary>
        public List<clClienteComercial> ListaClientes(int idLicencia, int idUsuario) 
        {
            List<clClienteComercial> lista = new List<clClienteComercial>();
            DataTable dtClientes = Clientes.ObtenerClientesPorZonadeUsuario(idLicencia, idUsuario);

            // A table with no rows gives an empty list, never null.
            foreach (DataRow dr in dtClientes.Rows) 
            {
                lista.Add(new clClienteComercial() 
                { 
                    CIDCliente = Convert.ToInt32(dr["IdCliente"]),
                    Clave = dr["NumeroCliente"].ToString(),
                    Nombre = dr["RazonSocial"].ToString(),
                    Lista = Convert.ToInt32(dr["PrecioProducto"]),
                    CNOMBRECALLE = dr["Calle"].ToString(),
                    CNUMEROEXTERIOR = dr["NoExt"].ToString(),
                    CNUMEROINTERIOR = dr["NoInt"].ToString(),
                    CCOLONIA = dr["Colonia"].ToString(),
                    CCODIGOPOSTAL = dr["CP"].ToString(),
                    CTELEFONO1 = dr["Telefono1"].ToString(),
                    CTELEFONO2 = dr["Telefono2"].ToString(),
                    CTELEFONO3 = dr["Telefono3"].ToString(),
                    CEMAIL = dr["CorreoContacto"].ToString(),
                    CDIRECCIONWEB = dr["ReferenciaGeografica"].ToString(),
                    CPAIS = dr["NombrePais"].ToString(),
                    CESTADO = dr["NombreEstado"].ToString(),
                    CCIUDAD = dr["NombreCiudad"].ToString(),
                    CMUNICIPIO = dr["Municipio"].ToString(),
                    FrecuenciaVisita = Convert.ToInt32(dr["FrecuenciaVisita"]),
                    Alias = dr["AliasCliente"].ToString(),
                    IdZona = Convert.ToInt32(dr["IdZona"]),
                    IdEmpresa = Convert.ToInt32(dr["IdEmpresa"]),
                });
            }

            return lista;
        }

        /// <summary>
        /// The properties must be filled before the call, since they are the only customer data
        /// sent; Alias and IdEmpresa are not among them.
        /// </summary>
        public int AgregarCliente(int idLicencia, int idUsuario) 
        {
            int id = 0;
            int IdCiudad = 0;
            // The lookup comes first because the insert takes the city as an id, not as the three
            // names.
            IdCiudad = Ciudades.ObtenerIdCiudadPorNombrePorEstadoPorPais(idLicencia, idUsuario, CCIUDAD, CESTADO, CPAIS);
            // Nombre is sent in two positions, and the literal values are sent as written whatever
            // the instance holds.
            id = Clientes.AgregarClienteRetornaIdCliente(idLicencia, idUsuario, Clave,
                IdZona, Nombre, "", 1, IdCiudad, CNOMBRECALLE, CNUMEROEXTERIOR, CNUMEROINTERIOR,
                CCOLONIA, CMUNICIPIO, CCODIGOPOSTAL, CTELEFONO1, CTELEFONO2, CTELEFONO3, "",
                CEMAIL, 1, 1, CDIRECCIONWEB, Nombre, "", Lista, FrecuenciaVisita,0,0f,0f);

            return id;
        }
    }
}
