using System;
using System.Linq;
using System.Data;
using System.Data.SqlClient;

namespace IxdeRex
{
    /// <summary>
    /// Esta clase contiene todos metodos para manipular la tabla de Clientes
    /// </summary>
    public static class Clientes
    {
        /// <summary>
        /// Agrega un Cliente dentro de la Base de Datos
        /// </summary>
        /// <returns></returns>
        /// 
        public static bool AgregarCliente(
            int idLicencia,
            int idUsuario,
            string numeroCliente,
            int idZona,
            string razonSocial,
            string rfc,
            int estatus,
            int idCiudad,
            string calle,
            string noExt,
            string noInt,
            string colonia,
            string municipio,
            string cp,
            string Telefono1,
            string Telefono2,
            string Telefono3,
            string nombreContacto,
            string correoContacto,
            int idCategoriaCliente,
            int idCategoriaPrecio,
            string referenciaGeografica,
            string aliasCliente,
            string referenciaDomicilio,
            int precioProducto,
            int frecuenciaVisita,
            int idClienteCONTPAQi,
            float lat,
            float lon)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "AgregarCliente",
                    new Sql.Parametro("@NumeroCliente", SqlDbType.NVarChar, numeroCliente),
                    new Sql.Parametro("@IdZona", SqlDbType.Int, idZona),
                    new Sql.Parametro("@RazonSocial", SqlDbType.NVarChar, razonSocial),
                    new Sql.Parametro("@RFC", SqlDbType.NVarChar, rfc),
                    new Sql.Parametro("@IdEstatusCliente", SqlDbType.Int, estatus),
                    new Sql.Parametro("@IdCiudad", SqlDbType.Int, idCiudad),
                    new Sql.Parametro("@Calle", SqlDbType.NVarChar, calle),
                    new Sql.Parametro("@NoExt", SqlDbType.NVarChar, noExt),
                    new Sql.Parametro("@NoInt", SqlDbType.NVarChar, noInt),
                    new Sql.Parametro("@Colonia", SqlDbType.NVarChar, colonia),
                    new Sql.Parametro("@Municipio", SqlDbType.NVarChar, municipio),
                    new Sql.Parametro("@CP", SqlDbType.NVarChar, cp),
                    new Sql.Parametro("@Telefono1", SqlDbType.NVarChar, Telefono1),
                    new Sql.Parametro("@Telefono2", SqlDbType.NVarChar, Telefono2),
                    new Sql.Parametro("@Telefono3", SqlDbType.NVarChar, Telefono3),
                    new Sql.Parametro("@NombreContacto", SqlDbType.NVarChar, nombreContacto),
                    new Sql.Parametro("@CorreoContacto", SqlDbType.NVarChar, correoContacto),
                    new Sql.Parametro("@IdCategoriaCliente", SqlDbType.Int, idCategoriaCliente),
                    new Sql.Parametro("@IdCategoriaPrecio", SqlDbType.Int, idCategoriaPrecio),
                    new Sql.Parametro("@ReferenciaGeografica", SqlDbType.NVarChar, referenciaGeografica),
                    new Sql.Parametro("@AliasCliente", SqlDbType.NVarChar, aliasCliente),
                    new Sql.Parametro("@ReferenciaDomicilio", SqlDbType.NVarChar, referenciaDomicilio),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@PrecioProducto", SqlDbType.Int, precioProducto),
                    new Sql.Parametro("@FrecuenciaVisita", SqlDbType.Int, frecuenciaVisita),
                    new Sql.Parametro("@IdClienteCONTPAQi", SqlDbType.Int, idClienteCONTPAQi),
                    new Sql.Parametro("@Lat", SqlDbType.Float, lat),
                    new Sql.Parametro("@Lon", SqlDbType.Float, lon));

                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Clientes.cs");
                return false;
            }
        }

        public static int AgregarCliente(
            int idLicencia,
            int idUsuario,
            string numeroCliente,
            int idZona,
            string razonSocial,
            string rfc,
            int estatus,
            int idCiudad,
            string calle,
            string noExt,
            string noInt,
            string colonia,
            string municipio,
            string cp,
            string Telefono1,
            string Telefono2,
            string Telefono3,
            string nombreContacto,
            string correoContacto,
            int idCategoriaCliente,
            int idCategoriaPrecio,
            string referenciaGeografica,
            string aliasCliente,
            string referenciaDomicilio,
            int precioProducto,
            int frecuenciaVisita,
            int idClienteCONTPAQi,
            float lat,
            float lon,
            int IdEmpresa,
            int IdMoneda,
            bool DesglosarImpuestos,
            string ClaveRegimenFiscal,
            string RegimenFiscal)
        {
            try
            {
                int idCliente = Convert.ToInt32(Sql.ObtenerEscalar(idLicencia, "AgregarClienteConEmpresa", CommandType.StoredProcedure,
                    new Sql.Parametro("@NumeroCliente", SqlDbType.NVarChar, numeroCliente),
                    new Sql.Parametro("@IdZona", SqlDbType.Int, idZona),
                    new Sql.Parametro("@RazonSocial", SqlDbType.NVarChar, razonSocial),
                    new Sql.Parametro("@RFC", SqlDbType.NVarChar, rfc),
                    new Sql.Parametro("@IdEstatusCliente", SqlDbType.Int, estatus),
                    new Sql.Parametro("@IdCiudad", SqlDbType.Int, idCiudad),
                    new Sql.Parametro("@Calle", SqlDbType.NVarChar, calle),
                    new Sql.Parametro("@NoExt", SqlDbType.NVarChar, noExt),
                    new Sql.Parametro("@NoInt", SqlDbType.NVarChar, noInt),
                    new Sql.Parametro("@Colonia", SqlDbType.NVarChar, colonia),
                    new Sql.Parametro("@Municipio", SqlDbType.NVarChar, municipio),
                    new Sql.Parametro("@CP", SqlDbType.NVarChar, cp),
                    new Sql.Parametro("@Telefono1", SqlDbType.NVarChar, Telefono1),
                    new Sql.Parametro("@Telefono2", SqlDbType.NVarChar, Telefono2),
                    new Sql.Parametro("@Telefono3", SqlDbType.NVarChar, Telefono3),
                    new Sql.Parametro("@NombreContacto", SqlDbType.NVarChar, nombreContacto),
                    new Sql.Parametro("@CorreoContacto", SqlDbType.NVarChar, correoContacto),
                    new Sql.Parametro("@IdCategoriaCliente", SqlDbType.Int, idCategoriaCliente),
                    new Sql.Parametro("@IdCategoriaPrecio", SqlDbType.Int, idCategoriaPrecio),
                    new Sql.Parametro("@ReferenciaGeografica", SqlDbType.NVarChar, referenciaGeografica),
                    new Sql.Parametro("@AliasCliente", SqlDbType.NVarChar, aliasCliente),
                    new Sql.Parametro("@ReferenciaDomicilio", SqlDbType.NVarChar, referenciaDomicilio),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@PrecioProducto", SqlDbType.Int, precioProducto),
                    new Sql.Parametro("@FrecuenciaVisita", SqlDbType.Int, frecuenciaVisita),
                    new Sql.Parametro("@IdClienteCONTPAQi", SqlDbType.Int, idClienteCONTPAQi),
                    new Sql.Parametro("@Lat", SqlDbType.Float, lat),
                    new Sql.Parametro("@Lon", SqlDbType.Float, lon),
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                    new Sql.Parametro("@IdMoneda", SqlDbType.Int, IdMoneda),
                    new Sql.Parametro("@DesglosarImpuestos", SqlDbType.Bit, DesglosarImpuestos),
                    new Sql.Parametro("@ClaveRegimenFiscal", SqlDbType.NVarChar, ClaveRegimenFiscal),
                    new Sql.Parametro("@RegimenFiscal", SqlDbType.NVarChar, RegimenFiscal)));

                return idCliente;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Clientes.cs");
                return -1;
            }
        }

        /// <summary>
        /// Agrega un Cliente dentro de la Base de Datos y regresa el id del cliente creado
        /// </summary>
        /// <returns></returns>
        public static int AgregarClienteRetornaIdCliente(
            int idLicencia,
            int idUsuario,
            string numeroCliente,
            int idZona,
            string razonSocial,
            string rfc,
            int estatus,
            int idCiudad,
            string calle,
            string noExt,
            string noInt,
            string colonia,
            string municipio,
            string cp,
            string Telefono1,
            string Telefono2,
            string Telefono3,
            string nombreContacto,
            string correoContacto,
            int idCategoriaCliente,
            int idCategoriaPrecio,
            string referenciaGeografica,
            string aliasCliente,
            string referenciaDomicilio,
            int precioProducto,
            int frecuenciaVisita,
            int idClienteCONTPAQi,
            float lat,
            float lon)
        {
            int IdCliente = 0;
            try
            {
                IdCliente = Convert.ToInt32(Sql.ObtenerEscalar(idLicencia, "AgregarClienteRetornaIdCliente", System.Data.CommandType.StoredProcedure,
                    new Sql.Parametro("@NumeroCliente", System.Data.SqlDbType.NVarChar, numeroCliente),
                    new Sql.Parametro("@IdZona", System.Data.SqlDbType.Int, idZona),
                    new Sql.Parametro("@RazonSocial", System.Data.SqlDbType.NVarChar, razonSocial),
                    new Sql.Parametro("@RFC", System.Data.SqlDbType.NVarChar, rfc),
                    new Sql.Parametro("@IdEstatusCliente", System.Data.SqlDbType.Int, estatus),
                    new Sql.Parametro("@IdCiudad", System.Data.SqlDbType.Int, idCiudad),
                    new Sql.Parametro("@Calle", System.Data.SqlDbType.NVarChar, calle),
                    new Sql.Parametro("@NoExt", System.Data.SqlDbType.NVarChar, noExt),
                    new Sql.Parametro("@NoInt", System.Data.SqlDbType.NVarChar, noInt),
                    new Sql.Parametro("@Colonia", System.Data.SqlDbType.NVarChar, colonia),
                    new Sql.Parametro("@Municipio", System.Data.SqlDbType.NVarChar, municipio),
                    new Sql.Parametro("@CP", System.Data.SqlDbType.NVarChar, cp),
                    new Sql.Parametro("@Telefono1", System.Data.SqlDbType.NVarChar, Telefono1),
                    new Sql.Parametro("@Telefono2", System.Data.SqlDbType.NVarChar, Telefono2),
                    new Sql.Parametro("@Telefono3", System.Data.SqlDbType.NVarChar, Telefono3),
                    new Sql.Parametro("@NombreContacto", System.Data.SqlDbType.NVarChar, nombreContacto),
                    new Sql.Parametro("@CorreoContacto", System.Data.SqlDbType.NVarChar, correoContacto),
                    new Sql.Parametro("@IdCategoriaCliente", System.Data.SqlDbType.Int, idCategoriaCliente),
                    new Sql.Parametro("@IdCategoriaPrecio", System.Data.SqlDbType.Int, idCategoriaPrecio),
                    new Sql.Parametro("@ReferenciaGeografica", System.Data.SqlDbType.NVarChar, referenciaGeografica),
                    new Sql.Parametro("@AliasCliente", System.Data.SqlDbType.NVarChar, aliasCliente),
                    new Sql.Parametro("@ReferenciaDomicilio", System.Data.SqlDbType.NVarChar, referenciaDomicilio),
                    new Sql.Parametro("@IdUsuario", System.Data.SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@PrecioProducto", System.Data.SqlDbType.Int, precioProducto),
                    new Sql.Parametro("@FrecuenciaVisita", System.Data.SqlDbType.Int, frecuenciaVisita),
                    new Sql.Parametro("@IdClienteCONTPAQi", System.Data.SqlDbType.Int, idClienteCONTPAQi),
                    new Sql.Parametro("@Lat", System.Data.SqlDbType.Float, lat),
                    new Sql.Parametro("@Lon", System.Data.SqlDbType.Float, lon)));

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Clientes.cs");
            }
            return IdCliente;
        }

        /// <summary>
        /// Modifica un Cliente
        /// </summary>
        /// <returns></returns>
        public static bool ModificarCliente(
            int idLicencia,
            int idUsuario,
            int idCliente,
            string numeroCliente,
            int idZona,
            string razonSocial,
            string rfc,
            int estatus,
            int idCiudad,
            string calle,
            string noExt,
            string noInt,
            string colonia,
            string municipio,
            string cp,
            string Telefono1,
            string Telefono2,
            string Telefono3,
            string nombreContacto,
            string correoContacto,
            int idCategoriaCliente,
            int idCategoriaPrecio,
            string referenciaGeografica,
            string aliasCliente,
            string referenciaDomicilio,
            int precioProducto,
            int frecuenciaVisita,
            int idClienteCONTPAQi,
            float lat,
            float lon)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarCliente",
                    new Sql.Parametro("@IdCliente", SqlDbType.Int, idCliente),
                    new Sql.Parametro("@NumeroCliente", SqlDbType.NVarChar, numeroCliente),
                    new Sql.Parametro("@IdZona", SqlDbType.Int, idZona),
                    new Sql.Parametro("@RazonSocial", SqlDbType.NVarChar, razonSocial),
                    new Sql.Parametro("@RFC", SqlDbType.NVarChar, rfc),
                    new Sql.Parametro("@IdEstatusCliente", SqlDbType.NVarChar, estatus),
                    new Sql.Parametro("@IdCiudad", SqlDbType.NVarChar, idCiudad),
                    new Sql.Parametro("@Calle", SqlDbType.NVarChar, calle),
                    new Sql.Parametro("@NoExt", SqlDbType.NVarChar, noExt),
                    new Sql.Parametro("@NoInt", SqlDbType.NVarChar, noInt),
                    new Sql.Parametro("@Colonia", SqlDbType.NVarChar, colonia),
                    new Sql.Parametro("@Municipio", SqlDbType.NVarChar, municipio),
                    new Sql.Parametro("@CP", SqlDbType.NVarChar, cp),
                    new Sql.Parametro("@Telefono1", SqlDbType.NVarChar, Telefono1),
                    new Sql.Parametro("@Telefono2", SqlDbType.NVarChar, Telefono2),
                    new Sql.Parametro("@Telefono3", SqlDbType.NVarChar, Telefono3),
                    new Sql.Parametro("@NombreContacto", SqlDbType.NVarChar, nombreContacto),
                    new Sql.Parametro("@CorreoContacto", SqlDbType.NVarChar, correoContacto),
                    new Sql.Parametro("@IdCategoriaCliente", SqlDbType.Int, idCategoriaCliente),
                    new Sql.Parametro("@IdCategoriaPrecio", SqlDbType.NVarChar, idCategoriaPrecio),
                    new Sql.Parametro("@ReferenciaGeografica", SqlDbType.NVarChar, referenciaGeografica),
                    new Sql.Parametro("@AliasCliente", SqlDbType.NVarChar, aliasCliente),
                    new Sql.Parametro("@ReferenciaDomicilio", SqlDbType.NVarChar, referenciaDomicilio),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@PrecioProducto", SqlDbType.Int, precioProducto),
                    new Sql.Parametro("@FrecuenciaVisita", SqlDbType.Int, frecuenciaVisita),
                    new Sql.Parametro("@idClienteCONTPAQi", SqlDbType.Int, idClienteCONTPAQi),
                    new Sql.Parametro("@Lat", SqlDbType.Float, lat),
                    new Sql.Parametro("@Lon", SqlDbType.Float, lon)
                );

                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Clientes.cs");
                return false;
            }
        }

        public static bool ModificarCliente(
            int idLicencia,
            int idUsuario,
            int idCliente,
            string numeroCliente,
            int idZona,
            string razonSocial,
            string rfc,
            int estatus,
            int idCiudad,
            string calle,
            string noExt,
            string noInt,
            string colonia,
            string municipio,
            string cp,
            string Telefono1,
            string Telefono2,
            string Telefono3,
            string nombreContacto,
            string correoContacto,
            int idCategoriaCliente,
            int idCategoriaPrecio,
            string referenciaGeografica,
            string aliasCliente,
            string referenciaDomicilio,
            int precioProducto,
            int frecuenciaVisita,
            int idClienteCONTPAQi,
            float lat,
            float lon,
            int IdEmpresa,
            int IdMoneda,
            bool DesglosarImpuestos,
            string ClaveRegimenFiscal,
            string RegimenFiscal)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarClienteConEmpresa",
                    new Sql.Parametro("@IdCliente", SqlDbType.Int, idCliente),
                    new Sql.Parametro("@NumeroCliente", SqlDbType.NVarChar, numeroCliente),
                    new Sql.Parametro("@IdZona", SqlDbType.Int, idZona),
                    new Sql.Parametro("@RazonSocial", SqlDbType.NVarChar, razonSocial),
                    new Sql.Parametro("@RFC", SqlDbType.NVarChar, rfc),
                    new Sql.Parametro("@IdEstatusCliente", SqlDbType.NVarChar, estatus),
                    new Sql.Parametro("@IdCiudad", SqlDbType.NVarChar, idCiudad),
                    new Sql.Parametro("@Calle", SqlDbType.NVarChar, calle),
                    new Sql.Parametro("@NoExt", SqlDbType.NVarChar, noExt),
                    new Sql.Parametro("@NoInt", SqlDbType.NVarChar, noInt),
                    new Sql.Parametro("@Colonia", SqlDbType.NVarChar, colonia),
                    new Sql.Parametro("@Municipio", SqlDbType.NVarChar, municipio),
                    new Sql.Parametro("@CP", SqlDbType.NVarChar, cp),
                    new Sql.Parametro("@Telefono1", SqlDbType.NVarChar, Telefono1),
                    new Sql.Parametro("@Telefono2", SqlDbType.NVarChar, Telefono2),
                    new Sql.Parametro("@Telefono3", SqlDbType.NVarChar, Telefono3),
                    new Sql.Parametro("@NombreContacto", SqlDbType.NVarChar, nombreContacto),
                    new Sql.Parametro("@CorreoContacto", SqlDbType.NVarChar, correoContacto),
                    new Sql.Parametro("@IdCategoriaCliente", SqlDbType.Int, idCategoriaCliente),
                    new Sql.Parametro("@IdCategoriaPrecio", SqlDbType.NVarChar, idCategoriaPrecio),
                    new Sql.Parametro("@ReferenciaGeografica", SqlDbType.NVarChar, referenciaGeografica),
                    new Sql.Parametro("@AliasCliente", SqlDbType.NVarChar, aliasCliente),
                    new Sql.Parametro("@ReferenciaDomicilio", SqlDbType.NVarChar, referenciaDomicilio),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@PrecioProducto", SqlDbType.Int, precioProducto),
                    new Sql.Parametro("@FrecuenciaVisita", SqlDbType.Int, frecuenciaVisita),
                    new Sql.Parametro("@idClienteCONTPAQi", SqlDbType.Int, idClienteCONTPAQi),
                    new Sql.Parametro("@Lat", SqlDbType.Float, lat),
                    new Sql.Parametro("@Lon", SqlDbType.Float, lon),
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                    new Sql.Parametro("@IdMoneda", SqlDbType.Int, IdMoneda),
                    new Sql.Parametro("@DesglosarImpuestos", SqlDbType.Bit, DesglosarImpuestos),
                    new Sql.Parametro("@ClaveRegimenFiscal", SqlDbType.NVarChar, ClaveRegimenFiscal),
                    new Sql.Parametro("@RegimenFiscal", SqlDbType.NVarChar, RegimenFiscal)

                );

                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Clientes.cs");
                return false;
            }
        }

        /// <summary>
        /// Obtiene un Cliente de la Base de Datos
        /// </summary>
        /// <returns></returns>
        public static DataTable ObtenerCliente(int idLicencia, int idUsuario, int idCliente)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwClientes WHERE IdCliente = @IdCliente",
                new Sql.Parametro("@IdCliente", SqlDbType.Int, idCliente));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Clientes.cs");
            }
            return dt;
        }
        /// <summary>
        /// Obtiene la lista de todos los clientes donde no se incluyen los clientes con status = Baja
        /// </summary>
        /// <returns></returns>
        public static DataTable ObtenerClientes(int idLicencia, int idUsuario)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwClientes WHERE IdEstatusCliente <> 3");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Clientes.cs");
            }
            return dt;
        }

        public static DataTable ObtenerClientes(int idLicencia, int idUsuario, int IdEmpresa)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwClientes WHERE IdEstatusCliente <> 3 AND IdEmpresa = @IdEmpresa order by RazonSocial Asc",
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Clientes.cs");
            }
            return dt;
        }

        public static DataTable ObtenerClientes(int idLicencia, int idUsuario, int IdRol, int IdEmpresa)
        {
            DataTable dt = new DataTable();
            try
            {
                bool TodasEmpresas = Permisos.ValidaPermisoWeb(idLicencia, idUsuario, IdRol, "ConsultarInfoTodasEmpresasWeb", 2);
                if (TodasEmpresas) IdEmpresa = 0;

                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwClientes WHERE IdEstatusCliente <> 3 AND ISNULL(IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(IdEmpresa,0) ELSE @IdEmpresa END ORDER BY IdCliente DESC",
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Clientes.cs");
            }
            return dt;
        }


        public static DataTable ObtenerClientes(int idLicencia, int idUsuario, int IdRol, int IdEmpresa, int IdEstatus)
        {
            DataTable dt = new DataTable();
            try
            {
                bool TodasEmpresas = Permisos.ValidaPermisoWeb(idLicencia, idUsuario, IdRol, "ConsultarInfoTodasEmpresasWeb", 2);
                if (TodasEmpresas) IdEmpresa = 0;

                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT * FROM vwClientes 
                                                            WHERE IdEstatusCliente = CASE WHEN @IdEstatus = 0 THEN ISNULL(IdEstatusCliente,0) ELSE @IdEstatus END 
                                                            AND ISNULL(IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(IdEmpresa,0) ELSE @IdEmpresa END 
                                                            ORDER BY IdCliente DESC",
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                    new Sql.Parametro("@IdEstatus", SqlDbType.Int, IdEstatus));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Clientes.cs");
            }
            return dt;
        }

        public static DataTable ObtenerClientesNoBaja(int idLicencia, int idUsuario, int IdEmpresa)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT IdClienteCONTPAQi, IdCliente, NumeroCliente, RazonSocial, RFC FROM Clientes 
                                                            WHERE IdEstatusCliente <> 3 AND IdClienteCONTPAQi > 0 AND IdEmpresa = @IdEmpresa",
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Clientes.cs");
            }
            return dt;
        }

        public static DataTable ObtenerClientesParaCombo(int idLicencia, int idUsuario, int IdEmpresa)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT IdCliente, EstatusCliente, NumeroCliente, AliasCliente, RazonSocial, RFC, PrecioProducto FROM vwClientes WHERE IdEstatusCliente <> 3 AND IdEmpresa = @IdEmpresa",
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Clientes.cs");
            }
            return dt;
        }

        /// <summary>
        /// Obtiene una pagina de clientes filtrada por estatus y empresa
        /// </summary>
        /// <returns></returns>
        public static DataTable ObtenerClientes(int idLicencia, int idUsuario, int IdEmpresa, bool TodasEmpresas, int IdEstatus, string Filtro, int startRecord, int maxRecords, string SortColumn)
        {
            DataTable dt = new DataTable();
            try
            {
                if (TodasEmpresas) IdEmpresa = 0;
                Filtro = string.IsNullOrEmpty(Filtro) ? "" : "WHERE " + Sql.FiltroValido(Filtro);

                dt = Sql.ObtenerDTDesdeQuery(idLicencia, string.Format(@"SELECT * FROM (
                       SELECT ROW_NUMBER() OVER (ORDER BY {0}) AS rownumber, * FROM (
                           SELECT * FROM vwClientes 
                            WHERE IdEstatusCliente = CASE WHEN @IdEstatus = 0 THEN ISNULL(IdEstatusCliente,0) ELSE @IdEstatus END 
                            AND ISNULL(IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(IdEmpresa,0) ELSE @IdEmpresa END 
                        ) AS Ordenada
                        {1}
                        ) AS RESULTADO
                        WHERE rownumber >= {2} AND rownumber <= {3}", SortColumn, Filtro, startRecord + 1, startRecord + maxRecords),
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                    new Sql.Parametro("@IdEstatus", SqlDbType.Int, IdEstatus));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Clientes.cs");
            }
            return dt;
        }

        public static int ObtenerCantidad(int idLicencia, int idUsuario, int IdEmpresa, bool TodasEmpresas, int IdEstatus, string Filtro)
        {
            int registros = 0;

            try
            {
                if (TodasEmpresas) IdEmpresa = 0;
                Filtro = string.IsNullOrEmpty(Filtro) ? "" : "WHERE " + Sql.FiltroValido(Filtro);

                object o = Sql.ObtenerEscalar(idLicencia, @"SELECT COUNT(*) FROM (SELECT * FROM vwClientes 
                            WHERE IdEstatusCliente = CASE WHEN @IdEstatus = 0 THEN ISNULL(IdEstatusCliente,0) ELSE @IdEstatus END 
                            AND ISNULL(IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(IdEmpresa,0) ELSE @IdEmpresa END) 
                            AS Ordenada
                            " + Filtro, CommandType.Text,
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                    new Sql.Parametro("@IdEstatus", SqlDbType.Int, IdEstatus));

                int.TryParse((o != null ? o.ToString() : null), out registros);
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Clientes.cs");
            }

            return registros;
        }

        /// <summary>
        /// Obtiene la lista de todos los clientes
        /// </summary>
        /// <returns></returns>
        public static IQueryable<Entidades.EClienteCombo> ObtenerParaCombo(int IdLicencia, int idUsuario, int IdEmpresa, Entidades.EClienteCombo ValorExtra)
        {
            IQueryable<Entidades.EClienteCombo> qListaClientes = null;
            IQueryable<Entidades.EClienteCombo> qListaClientesExtra = null;
            IQueryable<Entidades.EClienteCombo> qListaCombinada = null;
            DBDorreZa dbo;
            try
            {
                dbo = DBDorreZa.GetDBContext(IdLicencia);

                qListaClientes = dbo.Clientes.Where(cl => cl.IdEstatusCliente != 3 && cl.IdEmpresa == IdEmpresa).Select(cl => new Entidades.EClienteCombo
                {
                    IdCliente = cl.IdCliente,
                    NumeroCliente = cl.NumeroCliente,
                    EstatusCliente = cl.EstatusCliente.EstatusCliente,
                    AliasCliente = cl.AliasCliente,
                    RazonSocial = cl.RazonSocial,
                    IdEmpresa = cl.IdEmpresa,
                    PrecioProducto = cl.PrecioProducto,
                    RFC = cl.RFC
                }
                );

                if (ValorExtra != null)
                {
                    qListaClientesExtra = dbo.Clientes.Where(cl => cl.IdEstatusCliente != 3 && cl.IdEmpresa == IdEmpresa).Select(cl => new Entidades.EClienteCombo
                    {
                        IdCliente = ValorExtra.IdCliente,
                        NumeroCliente = ValorExtra.NumeroCliente,
                        EstatusCliente = ValorExtra.EstatusCliente,
                        AliasCliente = ValorExtra.AliasCliente,
                        RazonSocial = ValorExtra.RazonSocial,
                        IdEmpresa = ValorExtra.IdEmpresa,
                        PrecioProducto = ValorExtra.PrecioProducto,
                        RFC = cl.RFC
                    }
                    ).Take(1);

                    qListaCombinada = qListaClientesExtra.Union(qListaClientes);
                }
                else
                {
                    qListaCombinada = qListaClientes;
                }

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(IdLicencia, idUsuario, ex.Message, ex.ToString(), "Clientes.ObtenerParaCombo");
            }

            return qListaCombinada;
        }

        public static DataTable ObtenerClienteAgil(int idLicencia, int idUsuario, int IdCliente)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT 
	                                                        IdCliente, EstatusCliente, NumeroCliente, AliasCliente, RazonSocial, 
                                                            RFC, PrecioProducto, M.Clave ClaveMoneda, DesglosarImpuestos
                                                        FROM Clientes C
                                                        LEFT JOIN EstatusClientes EC ON EC.IdEstatusCliente = C.IdEstatusCliente
                                                        LEFT JOIN Monedas M ON M.IdMoneda = C.IdMoneda
                                                        WHERE C.IdCliente = @IdCliente",
                    new Sql.Parametro("@IdCliente", SqlDbType.Int, IdCliente));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Clientes.cs");
            }
            return dt;
        }

        public static DataTable ObtenerClientesAgil(int idLicencia, int idUsuario, int IdEmpresa)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT 
                                                            IdCliente, EstatusCliente, NumeroCliente, AliasCliente, RazonSocial, 
                                                            RFC, PrecioProducto, M.Clave ClaveMoneda, DesglosarImpuestos
                                                        FROM Clientes C
                                                        LEFT JOIN EstatusClientes EC ON EC.IdEstatusCliente = C.IdEstatusCliente
                                                        LEFT JOIN Monedas M ON M.IdMoneda = C.IdMoneda
                                                        WHERE C.IdEstatusCliente <> 3 AND C.IdEmpresa = @IdEmpresa",
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Clientes.cs");
            }
            return dt;
        }

        /// <summary>
        /// Obtiene la lista de todos los clientes
        /// </summary>
        /// <returns></returns>
        public static DataTable ObtenerClientesCualquierEstatus(int idLicencia, int idUsuario)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwClientes");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Clientes.cs");
            }
            return dt;
        }

        /// <summary>
        /// Regresa el siguiente numero de cliente disponible
        /// </summary>
        /// <returns></returns>
        public static string ObtenerNumeroCliente(int idLicencia, int idUsuario, int idEmpresa)
        {
            DataTable dt = new DataTable();
            string NumeroCliente = "";
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT MAX(CAST(NumeroCliente AS BIGINT)) + 1 Maximo 
					                                        FROM Clientes
                                                            WHERE IdEmpresa = @IdEmpresa AND ISNUMERIC(NumeroCliente) = 1 AND 
                                                            IdEstatusCliente = (select IdEstatusCliente FROM EstatusClientes WHERE EstatusCliente = 'Activo')",
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa));

                if (dt != null && dt.Rows.Count > 0) NumeroCliente = dt.Rows[0]["Maximo"].ToString();
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Clientes.cs");
            }
            return NumeroCliente;
        }

        public static DataTable ObtenerClientesCualquierEstatus(int idLicencia, int idUsuario, int idEmpresa)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwClientes WHERE IdEmpresa = @IdEmpresa",
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Clientes.cs");
            }
            return dt;
        }

        public static DataTable ObtenerClientesPorFechaHoraModificacion(int idLicencia, int idUsuario, DateTime FechaHoraModificacion)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwClientes WHERE FechaHoraCambio >= @FechaHoraModificacion and IdEstatusCliente <> 3",
                new Sql.Parametro("@FechaHoraModificacion", SqlDbType.DateTime, FechaHoraModificacion));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Clientes.cs");
            }
            return dt;
        }


        public static DataTable ObtenerClientesPorFechaHoraModificacionCualquierEstatus(int idLicencia, int idUsuario, DateTime FechaHoraModificacion)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwClientes WHERE FechaHoraCambio >= @FechaHoraModificacion",
                new Sql.Parametro("@FechaHoraModificacion", SqlDbType.DateTime, FechaHoraModificacion));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Clientes.cs");
            }
            return dt;
        }


        public static DataTable ObtenerClientesPorFechaHoraModificacionCualquierEstatus(int idLicencia, int idUsuario, DateTime FechaHoraModificacion, int idEmpresa)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwClientes WHERE FechaHoraCambio >= @FechaHoraModificacion AND IdEmpresa = @IdEmpresa",
                new Sql.Parametro("@FechaHoraModificacion", SqlDbType.DateTime, FechaHoraModificacion),
                new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Clientes.cs");
            }
            return dt;
        }

        public static DataTable ObtenerClientesPorAlmacen(int idLicencia, int idUsuario, int idAlmacen)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerClientes",
                    new Sql.Parametro("@IdAlmacen", SqlDbType.Int, idAlmacen));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Clientes.cs");
            }
            return dt;
        }


        /// <summary>
        /// Busca si el RFC ya existe
        /// </summary>
        /// <returns></returns>
        public static bool ExisteRFCCliente(int idLicencia, int idUsuario, string rfc, int idEmpresa)
        {
            try
            {
                return Convert.ToBoolean(Sql.ObtenerEscalar(idLicencia, "ExisteClientePorRFCPorEmpresa", System.Data.CommandType.StoredProcedure,
                        new Sql.Parametro("@RFC", SqlDbType.NVarChar, rfc),
                        new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa)));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Clientes.cs");
                return false;
            }

        }

        public static bool ExisteClientePorNumero(int idLicencia, int idUsuario, string Numero, int IdEmpresa)
        {
            try
            {
                return Convert.ToBoolean(Sql.ObtenerEscalar(idLicencia, @"IF EXISTS(SELECT NumeroCliente FROM Clientes WHERE NumeroCliente = @NumeroCliente AND IdEmpresa = @IdEmpresa)
		                                                                        SELECT 1
	                                                                        ELSE
		                                                                        SELECT 0", System.Data.CommandType.Text,
                        new Sql.Parametro("@NumeroCliente", SqlDbType.NVarChar, Numero),
                        new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa)));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Clientes.cs");
                return false;
            }

        }

        /// <summary>
        /// Obtiene la lista de todos los Estatus de Clientes
        /// </summary>
        /// <returns></returns>
        public static DataTable ObtenerEstatusClientes(int idLicencia, int idUsuario)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM EstatusClientes");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Clientes.cs");
            }
            return dt;
        }

        /// <summary>
        /// Obtiene el ID del estatus de cliente en base a su descripcion
        /// </summary>
        /// <returns></returns>
        public static int ObtenerIdEstatusClientes(int idLicencia, int idUsuario, string estatuscliente)
        {
            DataTable dt = new DataTable();
            int Id = 0;
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT idEstatusCliente FROM EstatusClientes where EstatusCliente LIKE @EstatusCliente",
                    new Sql.Parametro("@EstatusCliente", SqlDbType.NVarChar, "%" + estatuscliente + "%"));

                Id = dt.Rows.Count > 0 ? Convert.ToInt32(dt.Rows[0]["idEstatusCliente"].ToString()) : 0;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Clientes.cs");
            }
            return Id;
        }

        /// <summary>
        /// Obtiene el porcentaje de descuento de categoria de precio de un cliente, si tiene descuento, o -1 si no tiene
        /// </summary>
        /// <returns></returns>
        public static decimal ObtenerPorcDescuentoCategoriaPrecio(int idLicencia, int idUsuario, int IdCliente)
        {
            decimal PorcDesc = -1;
            try
            {

                int IdCategoriaPrecio = Convert.ToInt32(Sql.ObtenerEscalar(idLicencia, "SELECT ISNULL(IdCategoriaPrecio, 0) FROM Clientes WHERE IdCliente = @IdCliente", CommandType.Text,
                    new Sql.Parametro("@IdCliente", SqlDbType.Int, IdCliente)));

                if (IdCategoriaPrecio > 0)
                {
                    PorcDesc = Convert.ToDecimal(Sql.ObtenerEscalar(idLicencia, "SELECT PorcDescuento FROM CategoriasPrecios WHERE IdCategoriaPrecio = @IdCategoriaPrecio", CommandType.Text,
                        new Sql.Parametro("@IdCategoriaPrecio", SqlDbType.Int, IdCategoriaPrecio)));
                }
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Clientes.cs");
            }
            return PorcDesc;
        }

        /// <summary>
        /// Obtiene la lista de todos los clientes que contenga en su numero de cliente el numero de cliente especificado
        /// </summary>
        /// <returns></returns>
        public static DataTable BuscarClientePorNumeroCliente(int idLicencia, int idUsuario, string numeroCliente)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwClientes WHERE NumeroCliente LIKE @NumeroCliente",
                    new Sql.Parametro("@NumeroCliente", SqlDbType.NVarChar, "%" + numeroCliente + "%"));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Clientes.cs");
            }
            return dt;
        }

        /// <summary>
        /// Obtiene la lista de todos los clientes que contenga en su alias cliente el nombre del alias cliente especificado
        /// </summary>
        /// <returns></returns>
        public static DataTable BuscarClientePorAliasCliente(int idLicencia, int idUsuario, string aliasCliente)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwClientes WHERE AliasCliente LIKE @AliasCliente",
                    new Sql.Parametro("@AliasCliente", SqlDbType.NVarChar, "%" + aliasCliente + "%"));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Clientes.cs");
            }
            return dt;
        }

        /// <summary>
        /// Modifica los Datos de Facturacion del Cliente
        /// </summary>
        /// <returns></returns>
        public static bool ModificarDatosFacturacion(
            int idLicencia,
            int idUsuario,
            int idCliente,
            string metodoPago,
            string referenciaPago,
            string claveFormaPago,
            string descripcionFormaPago,
            string claveMetodoPago,
            string descripcionMetodoPago,
            string claveUsoCFDI,
            string descripcionUsoCFDI)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarDatosFacturacionCliente",
                    new Sql.Parametro("@IdCliente", SqlDbType.Int, idCliente),
                    new Sql.Parametro("@MetodoPago", SqlDbType.NVarChar, metodoPago),
                    new Sql.Parametro("@ReferenciaPago", SqlDbType.NVarChar, referenciaPago),
                    new Sql.Parametro("@ClaveFormaPago", SqlDbType.NVarChar, claveFormaPago),
                    new Sql.Parametro("@DescripcionFormaPago", SqlDbType.NVarChar, descripcionFormaPago),
                    new Sql.Parametro("@ClaveMetodoPago", SqlDbType.NVarChar, claveMetodoPago),
                    new Sql.Parametro("@DescripcionMetodoPago", SqlDbType.NVarChar, descripcionMetodoPago),
                    new Sql.Parametro("@ClaveUsoCFDI", SqlDbType.NVarChar, claveUsoCFDI),
                    new Sql.Parametro("@DescripcionUsoCFDI", SqlDbType.NVarChar, descripcionUsoCFDI),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                );

                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Clientes.cs");
                return false;
            }
        }

        /// <summary>
        /// Actualiza los datos del Cliente agrupado CONTPAQi dentro de Clientes
        /// </summary>
        /// <returns></returns>
        public static bool ModificarClienteAgrupadoCONTPAQi(
            int idLicencia,
            int idUsuario,
            int idCliente,
            int idClienteCONTPAQi,
            Boolean clienteAgrupadoCONTPAQi,
            string codigoClienteCONTPAQi,
            string razonSocialCONTPAQi,
            string RFCCONTPAQi)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarClienteAgrupadoCONTPAQi",
                    new Sql.Parametro("@IdCliente", SqlDbType.Int, idCliente),
                    new Sql.Parametro("@IdClienteCONTPAQi", SqlDbType.Int, idClienteCONTPAQi),
                    new Sql.Parametro("@ClienteAgrupadoCONTPAQi", SqlDbType.Bit, clienteAgrupadoCONTPAQi),
                    new Sql.Parametro("@CodigoClienteCONTPAQi", SqlDbType.NVarChar, codigoClienteCONTPAQi),
                    new Sql.Parametro("@RazonSocialCONTPAQi", SqlDbType.NVarChar, razonSocialCONTPAQi),
                    new Sql.Parametro("@RFCCONTPAQi", SqlDbType.NVarChar, RFCCONTPAQi),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                );

                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Clientes.cs");
                return false;
            }
        }

        /// <summary>
        /// Modifica los Datos Fiscales del Cliente
        /// </summary>
        /// <returns></returns>
        public static bool ModificarDatosFiscalesCliente(
            int idLicencia,
            int idUsuario,
            int idCliente,
            string razonSocial,
            string rfc,
            int idCiudad,
            string calle,
            string noExt,
            string noInt,
            string colonia,
            string municipio,
            string cp,
            string Telefono1,
            string correoContacto,
            string referenciaDomicilio)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarDatosFiscalesCliente",
                    new Sql.Parametro("@IdCliente", SqlDbType.Int, idCliente),
                    new Sql.Parametro("@RazonSocial", SqlDbType.NVarChar, razonSocial),
                    new Sql.Parametro("@RFC", SqlDbType.NVarChar, rfc),
                    new Sql.Parametro("@IdCiudad", SqlDbType.NVarChar, idCiudad),
                    new Sql.Parametro("@Calle", SqlDbType.NVarChar, calle),
                    new Sql.Parametro("@NoExt", SqlDbType.NVarChar, noExt),
                    new Sql.Parametro("@NoInt", SqlDbType.NVarChar, noInt),
                    new Sql.Parametro("@Colonia", SqlDbType.NVarChar, colonia),
                    new Sql.Parametro("@Municipio", SqlDbType.NVarChar, municipio),
                    new Sql.Parametro("@CP", SqlDbType.NVarChar, cp),
                    new Sql.Parametro("@Telefono1", SqlDbType.NVarChar, Telefono1),
                    new Sql.Parametro("@CorreoContacto", SqlDbType.NVarChar, correoContacto),
                    new Sql.Parametro("@ReferenciaDomicilio", SqlDbType.NVarChar, referenciaDomicilio),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                );

                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Clientes.cs");
                return false;
            }
        }

        /// <summary>
        /// Modifica los Datos de Domicilio del Cliente
        /// </summary>
        /// <returns></returns>
        public static bool ModificarDatosDomicilioCliente(
            int idLicencia,
            int idUsuario,
            int idCliente,
            int idCiudad,
            string calle,
            string noExt,
            string noInt,
            string colonia,
            string municipio,
            string cp,
            string referenciaDomicilio)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarDatosDomicilioCliente",
                    new Sql.Parametro("@IdCliente", SqlDbType.Int, idCliente),
                    new Sql.Parametro("@IdCiudad", SqlDbType.NVarChar, idCiudad),
                    new Sql.Parametro("@Calle", SqlDbType.NVarChar, calle),
                    new Sql.Parametro("@NoExt", SqlDbType.NVarChar, noExt),
                    new Sql.Parametro("@NoInt", SqlDbType.NVarChar, noInt),
                    new Sql.Parametro("@Colonia", SqlDbType.NVarChar, colonia),
                    new Sql.Parametro("@Municipio", SqlDbType.NVarChar, municipio),
                    new Sql.Parametro("@CP", SqlDbType.NVarChar, cp),
                    new Sql.Parametro("@ReferenciaDomicilio", SqlDbType.NVarChar, referenciaDomicilio),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                );

                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Clientes.cs");
                return false;
            }
        }

        /// <summary>
        /// Modifica el Estatus del Cliente
        /// </summary>
        /// <returns></returns>
        public static bool ModificarEstatusCliente(int idLicencia, int idUsuario, int IdCliente, int IdEstatusCliente)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarEstatusCliente",
                    new Sql.Parametro("@IdCliente", SqlDbType.Int, IdCliente),
                    new Sql.Parametro("@IdEstatusCliente", SqlDbType.Int, IdEstatusCliente),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));

                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Clientes.cs");
                return false;
            }
        }

        /// <summary>
        /// Obtiene la lista de todos los clientes que contenga en su RFC el RFC especificado
        /// </summary>
        /// <returns></returns>
        public static DataTable ObtenerRFCs(int idLicencia, int idUsuario, string rfc, int IdEmpresa)
        {
            DataTable dt;
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwClientes WHERE IdEstatusCliente <> 3 and RFC LIKE @rfc AND IdEmpresa = @IdEmpresa",
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                    new Sql.Parametro("@rfc", SqlDbType.NVarChar, rfc + "%"));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Clientes.cs");
                dt = new DataTable();
            }
            return dt;
        }

        /// <summary>
        /// Obtiene la lista de todos los clientes que contenga en su Razon Social la Razon Social especificada
        /// </summary>
        /// <returns></returns>
        public static DataTable ObtenerClientesPorRazonSocial(int idLicencia, int idUsuario, string razonSocial, int IdEmpresa)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwClientes WHERE IdEstatusCliente <> 3 and RazonSocial LIKE @RazonSocial AND IdEmpresa = @IdEmpresa",
                    new Sql.Parametro("@RazonSocial", SqlDbType.NVarChar, "%" + razonSocial + "%"),
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Clientes.cs");
            }
            return dt;
        }

        /// <summary>
        /// Obtiene la lista de todos los clientes que contenga en su RFC o Razon Social
        /// </summary>
        /// <returns></returns>
        public static DataTable ObtenerClientesPorRFCRazonSocial(int idLicencia, int idUsuario, string RFC, string RazonSocial, int IdEmpresa)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT TOP 1 * FROM vwClientes WHERE IdEstatusCliente <> 3 AND RazonSocial = @RazonSocial AND RFC = @RFC AND IdEmpresa = @IdEmpresa",
                    new Sql.Parametro("@RFC", SqlDbType.NVarChar, RFC),
                    new Sql.Parametro("@RazonSocial", SqlDbType.NVarChar, RazonSocial),
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Clientes.cs");
            }
            return dt;
        }

        public static DataTable ObtenerClientePorRFC(int idLicencia, int idUsuario, string rfc, int IdEmpresa)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwClientes WHERE RFC = @Rfc and IdEstatusCliente <> 3 and IdEmpresa = @IdEmpresa",
                    new Sql.Parametro("@Rfc", SqlDbType.NVarChar, rfc),
                    new Sql.Parametro("@IdEmpresa",SqlDbType.NVarChar, IdEmpresa));               
                   
                
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Clientes.cs");
            }
            return dt;
        }

        /// <summary>
        /// Busca si el IdCliente existe
        /// </summary>
        /// <returns></returns>
        public static bool ExisteIdCliente(int idLicencia, int idUsuario, int idCliente)
        {
            try
            {
                return Convert.ToBoolean(Sql.ObtenerEscalar(idLicencia, "ExisteIdCliente", System.Data.CommandType.StoredProcedure,
                        new Sql.Parametro("@IdCliente", SqlDbType.NVarChar, idCliente)));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Clientes.cs");
                return false;
            }

        }

        /// <summary>
        /// Busca si el IdCliente existe
        /// </summary>
        /// <returns></returns>
        public static bool ExisteIdCliente(SqlCommand cmd, int idLicencia, int idUsuario, int idCliente)
        {
            try
            {
                cmd.Parameters.Clear();
                cmd.CommandText = "ExisteIdCliente";
                cmd.CommandType = System.Data.CommandType.StoredProcedure;

                cmd.Parameters.Add("@IdCliente", SqlDbType.Int).Value = idCliente;

                return Convert.ToBoolean(cmd.ExecuteScalar());
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Clientes.cs");
                return false;
            }

        }

        public static decimal ObtenerSaldoPorClienteyPedido(int idLicencia, int idUsuario, int idCliente, int idPedido)
        {
            decimal Importe = 0M;
            try
            {
                Importe = Convert.ToDecimal(Sql.ObtenerEscalar(idLicencia, "ObtenerSaldoPorClienteyPedido", System.Data.CommandType.StoredProcedure,
                    new Sql.Parametro("@IdPedido", SqlDbType.Int, idPedido),
                    new Sql.Parametro("@IdCliente", SqlDbType.Int, idCliente)));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Clientes.cs");
            }
            return Importe;
        }

        public static decimal ObtenerSaldoPorCliente(int idLicencia, int idUsuario, int IdCliente)
        {
            decimal Importe = 0M;
            try
            {
                DataTable dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT SUM(Saldo) as Saldo FROM vwReporteVentas WHERE IdCliente = @IdCliente ",
                    new Sql.Parametro("@IdCliente", SqlDbType.Int, IdCliente));

                if (dt != null)
                {
                    Importe = Convert.ToDecimal(dt.Rows[0]["Saldo"]);
                }
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Clientes.cs");
            }
            return Importe;
        }

        public static DataTable ObtenerClientesPorZonadeUsuario(int idLicencia, int idUsuario)
        {
            DataTable dt = new DataTable();
            int ZonaUsuario = 0;

            try
            {
                ZonaUsuario = Vendedores.ObtenerIdZonaPorIdUsuario(idLicencia, idUsuario, idUsuario);
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwClientes WHERE IdEstatusCliente <> 3 and IdZona = @IdZona",
                new Sql.Parametro("@IdZona", SqlDbType.Int, ZonaUsuario));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Clientes.cs");
            }
            return dt;
        }

        public static DataTable ObtenerClientesPorZonadeUsuario(int idLicencia, int idUsuario,int IdEmpresa)
        {
            DataTable dt = new DataTable();
            int ZonaUsuario = 0;

            try
            {
                ZonaUsuario = Vendedores.ObtenerIdZonaPorIdUsuario(idLicencia, idUsuario, idUsuario);
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwClientes WHERE IdEstatusCliente <> 3 and IdZona = @IdZona AND ISNULL(IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(IdEmpresa,0) ELSE @IdEmpresa END",
                new Sql.Parametro("@IdZona", SqlDbType.Int, ZonaUsuario),
                new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Clientes.cs");
            }
            return dt;
        }

        /// <summary>
        /// Obtiene la lista de todos los clientes
        /// </summary>
        /// <returns></returns>
        public static DataTable ObtenerClientesPorZonaDeUsuarioCualquierEstatus(int idLicencia, int idUsuario)
        {
            DataTable dt = new DataTable();
            int ZonaUsuario = 0;

            try
            {
                ZonaUsuario = Vendedores.ObtenerIdZonaPorIdUsuario(idLicencia, idUsuario, idUsuario);
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwClientes WHERE IdZona = @IdZona",
                new Sql.Parametro("@IdZona", SqlDbType.Int, ZonaUsuario));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Clientes.cs");
            }
            return dt;
        }

        public static DataTable ObtenerClientesPorZonadeUsuarioPorFechaHoraModCualquierEstatus(int idLicencia, int idUsuario, DateTime FechaHoraModificacion)
        {
            DataTable dt = new DataTable();
            int ZonaUsuario = 0;

            try
            {
                ZonaUsuario = Vendedores.ObtenerIdZonaPorIdUsuario(idLicencia, idUsuario, idUsuario);
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwClientes WHERE IdZona = @IdZona  and FechaHoraCambio >= @FechaHoraModificacion",
                new Sql.Parametro("@IdZona", SqlDbType.Int, ZonaUsuario),
                new Sql.Parametro("@FechaHoraModificacion", SqlDbType.DateTime, FechaHoraModificacion));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Clientes.cs");
            }
            return dt;
        }

        public static DataTable ObtenerReporteFrecuenciaVisitaCliente(int idLicencia, int idUsuario, DateTime fechaCorte, int? idCliente, int idEmpresa)
        {
            DataTable dt;
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT 
		                                                    CTEPED2.*,
		                                                    DATEDIFF(DAY, CTEPED2.FechaHoraAlta, @FechaCorte) AS DiasUltimoPedido, 
		                                                    CASE 
			                                                    WHEN DATEDIFF(DAY, CTEPED2.FechaHoraAlta, @FechaCorte) > C.FrecuenciaVisita 
				                                                    THEN DATEDIFF(DAY, CTEPED2.FechaHoraAlta, @FechaCorte) - C.FrecuenciaVisita
			                                                    ELSE 0
		                                                    END AS DiasVencidos,
		                                                    C.IdEmpresa, E.Nombre NombreEmpresa, C.NumeroCliente, C.RFC, C.AliasCliente, C.RazonSocial, CIU.Nombre NombreCiudad, CIU.NombreEstado, CIU.NombrePais, C.Telefono1, CC.CategoriaCliente,
		                                                    EC.EstatusCliente, C.FrecuenciaVisita
	                                                    FROM
		                                                    (
			                                                    SELECT 
				                                                    CTEPED.*,
				                                                    P.FechaHoraAlta
			                                                    FROM
				                                                    (
					                                                    SELECT C.IdCliente, 
						                                                    (	SELECT TOP 1 P.IdPedido 
							                                                    FROM Pedidos P 
							                                                    WHERE P.IdCliente = C.IdCliente 
								                                                    AND P.FechaHoraAlta < @FechaCorte
							                                                    ORDER BY P.FechaHoraAlta DESC
						                                                    ) AS IdPedido
					                                                    FROM Clientes C 					
				                                                    ) CTEPED
				                                                    LEFT JOIN Pedidos P ON P.IdPedido = CTEPED.IdPedido			
		                                                    ) AS CTEPED2
		                                                    INNER JOIN Clientes C ON C.IdCliente = CTEPED2.IdCliente
		                                                    LEFT JOIN CategoriasClientes CC ON C.IdCategoriaCliente = CC.IdCategoriaCliente
		                                                    LEFT JOIN EstatusClientes EC ON C.IdEstatusCliente = EC.IdEstatusCliente
	                                                        LEFT JOIN Empresas E WITH (NOLOCK) ON C.IdEmpresa = E.IdEmpresa 
		                                                    LEFT JOIN vwCiudades CIU ON C.IdCiudad = CIU.IdCiudad

	                                                    WHERE CTEPED2.IdCliente = CASE WHEN @IdCliente IS NULL THEN CTEPED2.IdCliente ELSE @IdCliente END
			                                                    AND ISNULL(C.IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(C.IdEmpresa,0) ELSE @IdEmpresa END

                                                        ORDER BY C.IdCliente ASC",
                    new Sql.Parametro("@FechaCorte", SqlDbType.DateTime, fechaCorte),
                    new Sql.Parametro("@IdCliente", SqlDbType.Int, idCliente),
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Clientes.cs");
                dt = new DataTable();
            }
            return dt;
        }

        public static DataTable ObtenerReporteVentasTerminadasConSaldo(int idLicencia, int idUsuario, int? idAlmacen, int? idCliente)
        {
            DataTable dt;
            try
            {
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerReporteVentasTerminadasConSaldo",
                    new Sql.Parametro("@IdAlmacen", SqlDbType.Int, idAlmacen),
                    new Sql.Parametro("@IdCliente", SqlDbType.Int, idCliente));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Clientes.cs");
                dt = new DataTable();
            }
            return dt;
        }

        public static DataTable ObtenerReporteVentas(int idLicencia, int idUsuario, int? idAlmacen, int? idCliente)
        {
            DataTable dt;
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwReporteVentas WHERE (IdAlmacen = CASE WHEN @IdAlmacen IS NULL THEN IdAlmacen ELSE @IdAlmacen END) AND (IdCliente = CASE WHEN @IdCliente IS NULL THEN IdCliente ELSE @IdCliente END) AND IdEstatusPedido IN (2, 4)",
                    new Sql.Parametro("@IdAlmacen", SqlDbType.Int, idAlmacen),
                    new Sql.Parametro("@IdCliente", SqlDbType.Int, idCliente));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Clientes.cs");
                dt = new DataTable();
            }
            return dt;
        }

        public static DataTable ObtenerReporteVentasConSaldo(int idLicencia, int idUsuario, int IdCliente)
        {
            DataTable dt;
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwReporteVentas WHERE IdCliente = @IdCliente and Saldo > 0",
                    new Sql.Parametro("@IdCliente", SqlDbType.Int, IdCliente));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Clientes.cs");
                dt = new DataTable();
            }
            return dt;
        }

        public static DataTable ObtenerClientePorIdClienteCONTPAQi(int idLicencia, int idUsuario, int IdClienteCONTPAQi, int IdEmpresa)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwClientes WHERE IdClienteCONTPAQi = @IdClienteCONTPAQi AND IdEmpresa = @IdEmpresa",
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                    new Sql.Parametro("@IdClienteCONTPAQi", SqlDbType.Int, IdClienteCONTPAQi));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Clientes.cs");
            }
            return dt;
        }

        public static int ObtenerIdClienteTOP1(int idLicencia, int idUsuario, int IdEmpresa)
        {
            int IdCliente = 0;
            try
            {
                IdCliente = Convert.ToInt32(Sql.ObtenerEscalar(idLicencia, "SELECT TOP 1 IdCliente FROM Clientes WHERE IdEmpresa = @IdEmpresa", CommandType.Text,
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa)));

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Clientes.cs");
            }
            return IdCliente;
        }

        /// <summary>
        /// Modifica los Datos Fiscales del Cliente
        /// </summary>
        /// <returns></returns>
        public static bool ModificarDatosFiscalesCliente2(
            int idLicencia,
            int idUsuario,
            int idCliente,
            string razonSocial,
            string rfc,
            string correoContacto)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarDatosFiscalesCliente2",
                    new Sql.Parametro("@IdCliente", SqlDbType.Int, idCliente),
                    new Sql.Parametro("@RazonSocial", SqlDbType.NVarChar, razonSocial),
                    new Sql.Parametro("@RFC", SqlDbType.NVarChar, rfc),
                    new Sql.Parametro("@CorreoContacto", SqlDbType.NVarChar, correoContacto),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                );

                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Clientes.cs");
                return false;
            }
        }

        /// <summary>
        /// Modifica el Correo de Contacto del Cliente
        /// </summary>
        /// <returns></returns>
        public static bool ModificarCorreoContactoCliente(
            int idLicencia,
            int idUsuario,
            int idCliente,
            string correoContacto)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarCorreoContactoCliente",
                    new Sql.Parametro("@IdCliente", SqlDbType.Int, idCliente),
                    new Sql.Parametro("@CorreoContacto", SqlDbType.NVarChar, correoContacto),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                );

                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Clientes.cs");
                return false;
            }
        }

        /// <summary>
        /// Modifica las coordenadas de localizacion del cliente
        /// </summary>
        /// <returns></returns>
        public static bool ModificarLatLonCliente(
            int idLicencia,
            int idUsuario,
            int idCliente,
            float lat,
            float lon)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarLatLonCliente",
                    new Sql.Parametro("@IdCliente", SqlDbType.Int, idCliente),
                    new Sql.Parametro("@Lat", SqlDbType.Float, lat),
                    new Sql.Parametro("@Lon", SqlDbType.Float, lon),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                );

                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Clientes.cs");
                return false;
            }
        }

        public static DataTable ObtenerCobranzaClientes(int idLicencia, int idUsuario, int idUsuarioVendedor, DateTime fechaInicial, DateTime fechaFinal, int? idAlmacen, int? idCliente, int IdRol, int idEmpresa, bool soloAlmacenesVendedor)
        {
            DataTable dt = new DataTable();
            try
            {
                bool TodasEmpresas = Permisos.ValidaPermisoWeb(idLicencia, idUsuario, IdRol, "ConsultarInfoTodasEmpresasWeb", 2);
                if (TodasEmpresas) idEmpresa = 0;

                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT IdEmpresa, NombreEmpresa, Cliente, 
																			Almacen, 
																			Documento, 
																			Documento2, 
																			Referencia, 
																			CASE WHEN Orden = 1 THEN CAST(SubTotal AS NVARCHAR(200)) ELSE '' END SubTotal, 
																			CASE WHEN Orden = 1 THEN CAST(Traslados AS NVARCHAR(200)) ELSE '' END Traslados, 
																			CASE WHEN Orden = 1 THEN CAST(Retenciones AS NVARCHAR(200)) ELSE '' END Retenciones, 
																			CASE WHEN Orden = 1 THEN CAST(ImporteTotal AS NVARCHAR(200)) ELSE '' END ImporteTotal, 
																			ClaveMonedaBase, ImporteCobrado, FechaHoraMovtoCliente, FormaPago, ReferenciaPago, RowSpan
																		FROM (
																				SELECT 
																					ROW_NUMBER() OVER(Partition BY pe.IdPedido ORDER BY pe.FechaHoraAlta desc) Orden, 
																					COUNT(*) OVER(Partition BY pe.IdPedido ORDER BY pe.FechaHoraAlta desc) RowSpan,
																					pe.IdEmpresa, pe.NombreEmpresa, pe.Almacen, td.Descripcion + ' ' + pe.Serie + ' ' + CAST(pe.Folio AS nvarchar(10)) AS Documento, 
																					pe.Referencia, pe.RazonSocialCliente AS Cliente, CAST(CAST(pe.ImporteTotal AS DECIMAL(30, 4)) * pe.ValorTipoCambio AS DECIMAL(30, 4)) as ImporteTotal, 
																					CAST(CAST(pa.Importe AS DECIMAL(30, 4)) * ISNULL(pa.TipoCambio, 1) - pa.Cambio * ISNULL(pa.TipoCambio, 1) AS DECIMAL(30, 4)) AS ImporteCobrado, 
																					pa.FechaHora AS FechaHoraMovtoCliente, fp.FormaPago, pa.ReferenciaPago, pe.SubTotal * pe.ValorTipoCambio as SubTotal, 
																					pe.ImporteImpuestosRetenidos * pe.ValorTipoCambio AS Retenciones, pe.ImporteImpuestos * pe.ValorTipoCambio AS Traslados, pe.ClaveMonedaBase,
																					'Almacén: ' + pe.Almacen + ', ' + 'Documento: ' + td.Descripcion + ' ' + pe.Serie + ' ' + CAST(pe.Folio AS nvarchar(10)) + ', ' +
																					'Referencia: ' + convert(nvarchar(max), pe.Referencia) + ', ' + 'Cliente: ' + pe.RazonSocialCliente + ', ' + 'Importe Total: $' + 
																					convert(nvarchar(max),  pe.ImporteTotal * pe.ValorTipoCambio) as Documento2, pe.FechaHoraAlta
																				FROM dbo.vwPedidos AS pe 
																				INNER JOIN dbo.MovtosClientes AS mc ON mc.IdReferenciaDocumento = pe.IdPedido 
																				INNER JOIN dbo.TiposDocumentos AS td ON td.IdTipoDocumento = mc.IdTipoDocumento 
																				INNER JOIN dbo.Pagos AS pa ON pe.IdPedido = pa.IdReferencia 
																				INNER JOIN dbo.FormasPago AS fp ON pa.IdFormaPago = fp.IdFormaPago
																				WHERE (mc.Tipo = 'A') 
			                                                    AND ((@soloVendedor = 1 and @idAlmacen is null and pe.IdAlmacen in (select IdAlmacen from Vendedores where IdUsuario = @IdUsuario)) 
                                                                        or (@idAlmacen is not null and pe.IdAlmacen = @idAlmacen) 
                                                                        or (@soloVendedor = 0 and @idAlmacen is null and pe.IdAlmacen = pe.IdAlmacen)) 
                                                                    AND (CAST(CONVERT(nvarchar(10), pa.FechaHora, 112) as datetime) BETWEEN @FechaInicial AND @FechaFinal) 
                                                                    AND(pe.IdCliente = CASE WHEN @IdCliente IS NULL THEN pe.IdCliente ELSE @IdCliente END) 
                                                                    AND ISNULL(pe.IdEmpresa, 0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(pe.IdEmpresa, 0) ELSE @IdEmpresa END		                                                
																				GROUP BY pe.FechaHoraAlta, PE.IdEmpresa, PE.NombreEmpresa, pe.Almacen, td.Descripcion, pe.IdPedido, pe.Serie, pe.Folio, pe.Referencia, 
																						pe.RazonSocialCliente, pe.ImporteTotal, pa.Importe, pa.Cambio, pa.FechaHora, fp.FormaPago, pa.ReferenciaPago, pe.SubTotal, 
																						pe.ImporteImpuestos, pe.ImporteImpuestosRetenidos, pe.ValorTipoCambio, pa.TipoCambio, pe.ClaveMonedaBase
                                                       			) R
                                                        ORDER BY R.FechaHoraAlta desc",
                    new Sql.Parametro("@FechaInicial", SqlDbType.DateTime, fechaInicial),
                    new Sql.Parametro("@FechaFinal", SqlDbType.DateTime, fechaFinal),
                    new Sql.Parametro("@IdAlmacen", SqlDbType.Int, idAlmacen),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuarioVendedor),
                    new Sql.Parametro("@IdCliente", SqlDbType.Int, idCliente),
                    new Sql.Parametro("@soloVendedor", SqlDbType.Bit, soloAlmacenesVendedor),
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Clientes.cs");
                dt = new DataTable();

            }
            return dt;
        }

        public static DataTable ObtenerMovimientosClientes(int idLicencia, int idUsuario, int idUsuarioVendedor, DateTime fechaInicial, DateTime fechaFinal, int? idAlmacen, int? idcliente, String tipo, int IdRol, int idEmpresa, bool soloAlmacenesVendedor)
        {
            DataTable dt;
            try
            {
                bool TodasEmpresas = Permisos.ValidaPermisoWeb(idLicencia, idUsuario, IdRol, "ConsultarInfoTodasEmpresasWeb", 2);
                if (TodasEmpresas) idEmpresa = 0;

                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT rmc.IdMovtoCliente, rmc.IdEmpresa, rmc.NombreEmpresa, rmc.Almacen, rmc.RazonSocialCliente, rmc.FechaHora, 
                                                                rmc.Tipo, rmc.Importe, rmc.Importe * mc.TipoCambio ImporteBase, rmc.Referencia, rmc.Usuario, mc.ClaveMoneda, 
                                                                mc.TipoCambio, rmc.TipoDocumento + '  ' + pd.Serie + ' ' + CAST(pd.Folio As nvarchar(10)) As Documento, mc.IdUsuario
                                                            FROM dbo.vwReporteMovimientosClientes as rmc  left join dbo.MovtosClientes as mc on rmc.IdMovtoCliente = mc.IdMovtoCliente
														    LEFT JOIN Pedidos AS pd ON pd.IdPedido = rmc.ReferenciaDocumento AND rmc.IdTipoDocumento = 1
                                                            WHERE ((@soloVendedor = 1 and @idAlmacen is null and rmc.IdAlmacen in (select IdAlmacen from Vendedores where IdUsuario = @IdUsuario)) 
                                                                    or (@idAlmacen is not null and rmc.IdAlmacen = @idAlmacen) 
                                                                    or (@soloVendedor = 0 and @idAlmacen is null and rmc.IdAlmacen = rmc.IdAlmacen)) 
                                                                AND rmc.IdCliente = CASE WHEN @IdCliente IS NULL THEN rmc.IdCliente ELSE @IdCliente END 
                                                                AND rmc.Tipo = CASE WHEN @Tipo = 'T' THEN rmc.Tipo ELSE @Tipo END 
                                                                AND ISNULL(rmc.IdEmpresa, 0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(rmc.IdEmpresa, 0) ELSE @IdEmpresa END 
                                                                AND rmc.FechaHora BETWEEN @FechaInicial AND @FechaFinal 
                                                            ORDER BY rmc.IdCliente",
                    new Sql.Parametro("@FechaInicial", SqlDbType.DateTime, fechaInicial),
                    new Sql.Parametro("@FechaFinal", SqlDbType.DateTime, fechaFinal),
                    new Sql.Parametro("@IdAlmacen", SqlDbType.Int, idAlmacen),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuarioVendedor),
                    new Sql.Parametro("@IdCliente", SqlDbType.Int, idcliente),
                    new Sql.Parametro("@Tipo", SqlDbType.NVarChar, tipo),
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa),
                    new Sql.Parametro("@soloVendedor", SqlDbType.Bit, soloAlmacenesVendedor));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Clientes.cs");
                dt = new DataTable();
            }
            return dt;
        }

        // Valida la existencia del codigo de UsoCFDI ingresado por el usuario
        public static bool ExisteCFDIClave(int idLicencia, int idUsuario, string clave)
        {
            Int32 registros = 0;
            bool existe = false;
            try
            {
                DataTable dt = Sql.ObtenerDTDesdeQuery(idLicencia, "select count(c_UsoCFDI) Existe from c_UsoCFDI where c_UsoCFDI = @Clave",
                    new Sql.Parametro("@Clave", SqlDbType.NVarChar, clave));
                registros = dt.Rows.Count > 0 ? Convert.ToInt32(dt.Rows[0]["Existe"].ToString()) : 0;

                //validar si existe
                if (registros > 0) existe = true;
                else existe = false;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Clientes.cs");
            }
            return existe;
        }

        /// <summary>
        /// Obtiene la lista de los clientes en base a la zona del usuario y el id de empresa, cualquier estatus
        /// </summary>
        /// <returns></returns>
        public static DataTable ObtenerClientesPorZonaDeUsuarioPorIdEmpresaCualquierEstatus(int idLicencia, int idUsuario, int IdEmpresa, int idZona)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwClientes WHERE IdZona = @IdZona and IdEmpresa = @IdEmpresa",
                new Sql.Parametro("@IdZona", SqlDbType.Int, idZona),
                 new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Clientes.cs");
            }
            return dt;
        }

        public static DataTable ObtenerClientesModificadosPorEmpresa(int idLicencia, int idUsuario, int IdEmpresa, DateTime FechaInicial, Int32 PrimerID, int MaxRegistros)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"
                    SELECT TOP(@MaxRegistros) * 
                    FROM vwClientes 
                    WHERE IdEmpresa = @IdEmpresa 
                        AND (FechaHoraCambio > @FechaInicial
                            OR (FechaHoraCambio = @FechaInicial AND IdCliente > @PrimerID))
                    ORDER BY FechaHoraCambio, IdCliente",
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                    new Sql.Parametro("@FechaInicial", SqlDbType.DateTime, FechaInicial),
                    new Sql.Parametro("@PrimerID", SqlDbType.Int, PrimerID),
                    new Sql.Parametro("@MaxRegistros", SqlDbType.Int, MaxRegistros));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Clientes.cs");
            }
            return dt;
        }


        public static DataTable TieneMovimientos(int idLicencia, int idUsuario, int idCliente)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"
                    SELECT (SELECT COUNT(IdCliente) FROM Cotizaciones WHERE IdCliente = @IdCliente AND EsPedido = 1) AS numCot,
                           (SELECT COUNT(IdCliente) FROM Pedidos WHERE IdCliente = @IdCliente AND EsPedido = 1) AS numPed,
                           (SELECT COUNT(IdCliente) FROM MovtosClientes WHERE IdCliente = @IdCliente) AS numMovtosC
                    ",
                    new Sql.Parametro("@IdCliente", SqlDbType.Int, idCliente));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Clientes.cs");
            }
            return dt;
        }

        public static bool EliminarCliente(int idLicencia, int idUsuario, int idCliente)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"
                    DELETE FROM DetallePaquete WHERE IdPaquete IN (SELECT IdPaquete FROM Paquetes WHERE IdCliente = @IdCliente)
                    DELETE FROM Paquetes WHERE IdCliente = @IdCliente
                    DELETE FROM RutasClientes WHERE IdCliente = @IdCliente
                    DELETE FROM RutasVisitas WHERE IdCliente = @IdCliente
                    DELETE FROM Clientes WHERE IdCliente = @IdCliente
                    ",
                    new Sql.Parametro("@IdCliente", SqlDbType.Int, idCliente));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Clientes.cs");
                return false;
            }

            return true;
        }
    } //fin clase Clientes
}
