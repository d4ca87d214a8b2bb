/*
 * Wraps supplier (Proveedores) data access in a static class with no shared state, so methods can
 * be called in any order. Inserts and updates go through named stored procedures, most reads are
 * SQL text against the vwProveedores view, and ObtenerParaCombo builds a LINQ query on a database
 * context instead. Every method passes idLicencia as the first argument of each Sql, Permisos or
 * DBDorreZa call it makes. Failures never propagate from the Sql-based methods: exceptions are
 * caught, passed to Sql.RegistrarError with idUsuario, and turned into false, 0, an empty
 * DataTable or null. The paged ObtenerProveedores overload and ObtenerCantidad apply the same
 * company and filter rules, so a page and the total it is shown against describe the same row set.
 */
using IxdeRex.Entidades;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace IxdeRex
{
    /// <summary>
    /// Static holder of independent supplier operations; overloads differ in whether they send
    /// company, tax and currency values (IdEmpresa, DesglosarImpuestos, IdMoneda) and in which rows
    /// the reads keep.
    /// </summary>
    public static class Proveedores
    {
        /// <summary>
        /// Creates a supplier through the "AgregarProveedor" procedure without company data,
        /// reporting success only when the call hands back a table with at least one row.
        /// </summary>
        public static bool AgregarProveedor(int idLicencia, int idUsuario, int IdZona, string RazonSocial, string RFC, int IdEstatusProveedor, string Calle, string NoExt, string NoInt, string Colonia, string Localidad, string CP, int IdCiudad, string Telefono1, string Telefono2, string Telefono3, string NombreContacto, string CorreoContacto, string NumeroProveedor, string AliasProveedor, string ReferenciaDomicilio, int IdProveedorCONTPAQi)
        {
            // Starts as an empty table so that, when no row comes back, the row-count test below
            // fails and the method reports false.
            DataTable dt = new DataTable();
            try
            {
                // Parameter names must match the procedure's declared names; their order here is
                // only the order they are added to the call, and idUsuario travels as @IdUsuario
                // together with the supplier data.
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarProveedor"
                    , new Sql.Parametro("@IdZona", SqlDbType.Int, IdZona)
                    , new Sql.Parametro("@RazonSocial", SqlDbType.NVarChar, RazonSocial)
                    , new Sql.Parametro("@RFC", SqlDbType.NVarChar, RFC)
                    , new Sql.Parametro("@IdEstatusProveedor", SqlDbType.Int, IdEstatusProveedor)
                    , new Sql.Parametro("@Calle", SqlDbType.NVarChar, Calle)
                    , new Sql.Parametro("@NoExt", SqlDbType.NVarChar, NoExt)
                    , new Sql.Parametro("@NoInt", SqlDbType.NVarChar, NoInt)
                    , new Sql.Parametro("@Colonia", SqlDbType.NVarChar, Colonia)
                    , new Sql.Parametro("@Localidad", SqlDbType.NVarChar, Localidad)
                    , new Sql.Parametro("@CP", SqlDbType.NVarChar, CP)
                    , new Sql.Parametro("@IdCiudad", SqlDbType.Int, IdCiudad)
                    , new Sql.Parametro("@Telefono1", SqlDbType.NVarChar, Telefono1)
                    , new Sql.Parametro("@Telefono2", SqlDbType.NVarChar, Telefono2)
                    , new Sql.Parametro("@Telefono3", SqlDbType.NVarChar, Telefono3)
                    , new Sql.Parametro("@NombreContacto", SqlDbType.NVarChar, NombreContacto)
                    , new Sql.Parametro("@CorreoContacto", SqlDbType.NVarChar, CorreoContacto)
                    , new Sql.Parametro("@NumeroProveedor", SqlDbType.NVarChar, NumeroProveedor)
                    , new Sql.Parametro("@AliasProveedor", SqlDbType.NVarChar, AliasProveedor)
                    , new Sql.Parametro("@ReferenciaDomicilio", SqlDbType.NVarChar, ReferenciaDomicilio)
                    , new Sql.Parametro("@IdProveedorCONTPAQi", SqlDbType.Int, IdProveedorCONTPAQi)
                    , new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                    );
                // An empty result counts as failure even if the insert ran, so callers see false
                // both for a row-less result and for an exception.
                if (dt.Rows.Count > 0)
                    return true;
                else
                    return false;

            }
            catch (Exception ex)
            {
                // The error is logged against the same license and user the call ran under, tagged
                // with this file's name, and the exception is not rethrown.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Proveedores.cs");
                return false;
            }
        }

		/// <summary>
		/// Same insert as the overload above, but routed to "AgregarProveedorConEmpresa" and
		/// carrying three extra values: IdEmpresa, DesglosarImpuestos and IdMoneda.
		/// </summary>
		public static bool AgregarProveedor(int idLicencia, int idUsuario, int IdZona, string RazonSocial, string RFC, int IdEstatusProveedor, string Calle, string NoExt, string NoInt, string Colonia, string Localidad, string CP, int IdCiudad, string Telefono1, string Telefono2, string Telefono3, string NombreContacto, string CorreoContacto, string NumeroProveedor, string AliasProveedor, string ReferenciaDomicilio, int IdProveedorCONTPAQi,
			int IdEmpresa, bool DesglosarImpuestos, int IdMoneda)
		{
			DataTable dt = new DataTable();
			try
			{
				// DesglosarImpuestos is sent as SqlDbType.Bit, so the bool maps to the usual SQL
				// Server 0/1 bit.
				dt = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarProveedorConEmpresa"
					, new Sql.Parametro("@IdZona", SqlDbType.Int, IdZona)
					, new Sql.Parametro("@RazonSocial", SqlDbType.NVarChar, RazonSocial)
					, new Sql.Parametro("@RFC", SqlDbType.NVarChar, RFC)
					, new Sql.Parametro("@IdEstatusProveedor", SqlDbType.Int, IdEstatusProveedor)
					, new Sql.Parametro("@Calle", SqlDbType.NVarChar, Calle)
					, new Sql.Parametro("@NoExt", SqlDbType.NVarChar, NoExt)
					, new Sql.Parametro("@NoInt", SqlDbType.NVarChar, NoInt)
					, new Sql.Parametro("@Colonia", SqlDbType.NVarChar, Colonia)
					, new Sql.Parametro("@Localidad", SqlDbType.NVarChar, Localidad)
					, new Sql.Parametro("@CP", SqlDbType.NVarChar, CP)
					, new Sql.Parametro("@IdCiudad", SqlDbType.Int, IdCiudad)
					, new Sql.Parametro("@Telefono1", SqlDbType.NVarChar, Telefono1)
					, new Sql.Parametro("@Telefono2", SqlDbType.NVarChar, Telefono2)
					, new Sql.Parametro("@Telefono3", SqlDbType.NVarChar, Telefono3)
					, new Sql.Parametro("@NombreContacto", SqlDbType.NVarChar, NombreContacto)
					, new Sql.Parametro("@CorreoContacto", SqlDbType.NVarChar, CorreoContacto)
					, new Sql.Parametro("@NumeroProveedor", SqlDbType.NVarChar, NumeroProveedor)
					, new Sql.Parametro("@AliasProveedor", SqlDbType.NVarChar, AliasProveedor)
					, new Sql.Parametro("@ReferenciaDomicilio", SqlDbType.NVarChar, ReferenciaDomicilio)
					, new Sql.Parametro("@IdProveedorCONTPAQi", SqlDbType.Int, IdProveedorCONTPAQi)
					, new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa)
					, new Sql.Parametro("@DesglosarImpuestos", SqlDbType.Bit, DesglosarImpuestos)
					, new Sql.Parametro("@IdMoneda", SqlDbType.Int, IdMoneda)
					, new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
					);
				// True when the procedure returns at least one row; the contents of that row are
				// not read here.
				if (dt.Rows.Count > 0)
					return true;
				else
					return false;

			}
			catch (Exception ex)
			{
				// Exceptions are swallowed after logging, so a false result gives no detail about
				// the cause.
				Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Proveedores.cs");
				return false;
			}
		}
		/// <summary>
		/// Runs the same "AgregarProveedorConEmpresa" procedure as the bool overload but returns
		/// the new supplier's id taken from the first result row, or 0 when that id cannot be
		/// obtained.
		/// </summary>
		public static int AgregarProveedorRetornaId(int idLicencia, int idUsuario, int IdZona, string RazonSocial, string RFC, int IdEstatusProveedor, string Calle, string NoExt, string NoInt, string Colonia, string Localidad, string CP, int IdCiudad, string Telefono1, string Telefono2, string Telefono3, string NombreContacto, string CorreoContacto, string NumeroProveedor, string AliasProveedor, string ReferenciaDomicilio, int IdProveedorCONTPAQi,
			int IdEmpresa, bool DesglosarImpuestos, int IdMoneda)
		{
			// Zero is the failure value; it is returned when no rows come back and also after any
			// exception.
			int idProveedor = 0;
			DataTable dt = new DataTable();
			try
			{
				// Sends the same parameter set as the company-aware AgregarProveedor overload, so
				// the two stay interchangeable apart from their return type.
				dt = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarProveedorConEmpresa"
					, new Sql.Parametro("@IdZona", SqlDbType.Int, IdZona)
					, new Sql.Parametro("@RazonSocial", SqlDbType.NVarChar, RazonSocial)
					, new Sql.Parametro("@RFC", SqlDbType.NVarChar, RFC)
					, new Sql.Parametro("@IdEstatusProveedor", SqlDbType.Int, IdEstatusProveedor)
					, new Sql.Parametro("@Calle", SqlDbType.NVarChar, Calle)
					, new Sql.Parametro("@NoExt", SqlDbType.NVarChar, NoExt)
					, new Sql.Parametro("@NoInt", SqlDbType.NVarChar, NoInt)
					, new Sql.Parametro("@Colonia", SqlDbType.NVarChar, Colonia)
					, new Sql.Parametro("@Localidad", SqlDbType.NVarChar, Localidad)
					, new Sql.Parametro("@CP", SqlDbType.NVarChar, CP)
					, new Sql.Parametro("@IdCiudad", SqlDbType.Int, IdCiudad)
					, new Sql.Parametro("@Telefono1", SqlDbType.NVarChar, Telefono1)
					, new Sql.Parametro("@Telefono2", SqlDbType.NVarChar, Telefono2)
					, new Sql.Parametro("@Telefono3", SqlDbType.NVarChar, Telefono3)
					, new Sql.Parametro("@NombreContacto", SqlDbType.NVarChar, NombreContacto)
					, new Sql.Parametro("@CorreoContacto", SqlDbType.NVarChar, CorreoContacto)
					, new Sql.Parametro("@NumeroProveedor", SqlDbType.NVarChar, NumeroProveedor)
					, new Sql.Parametro("@AliasProveedor", SqlDbType.NVarChar, AliasProveedor)
					, new Sql.Parametro("@ReferenciaDomicilio", SqlDbType.NVarChar, ReferenciaDomicilio)
					, new Sql.Parametro("@IdProveedorCONTPAQi", SqlDbType.Int, IdProveedorCONTPAQi)
					, new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa)
					, new Sql.Parametro("@DesglosarImpuestos", SqlDbType.Bit, DesglosarImpuestos)
					, new Sql.Parametro("@IdMoneda", SqlDbType.Int, IdMoneda)
					, new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
					);
				// Reads the IdProveedor column of the first row through its string form. A DBNull
				// value becomes "", which Convert.ToInt32 rejects with an exception, so it ends in
				// the catch block and the method returns 0; a missing column also ends there.
				if (dt.Rows.Count > 0)
					idProveedor = Convert.ToInt32(dt.Rows[0]["IdProveedor"].ToString());
			}
			catch (Exception ex)
			{
				Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Proveedores.cs");
			}
			// Single exit point, so the success path and every failure path share the same return.
			return idProveedor;
		}
		/// <summary>
		/// Runs the company-free "AgregarProveedor" procedure and hands the raw result table to the
		/// caller, leaving interpretation of its rows to them.
		/// </summary>
		public static DataTable AgregarProveedorRetornaDT(int idLicencia, int idUsuario, int IdZona, string RazonSocial, string RFC, int IdEstatusProveedor, string Calle, string NoExt, string NoInt, string Colonia, string Localidad, string CP, int IdCiudad, string Telefono1, string Telefono2, string Telefono3, string NombreContacto, string CorreoContacto, string NumeroProveedor, string AliasProveedor, string ReferenciaDomicilio, int IdProveedorCONTPAQi)
		{
			// On failure this table is returned as it stands. If the call throws, the assignment
			// below never happens, so the caller receives an empty table rather than null.
			DataTable dt = new DataTable();
			try
			{
				dt = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarProveedor"
					, new Sql.Parametro("@IdZona", SqlDbType.Int, IdZona)
					, new Sql.Parametro("@RazonSocial", SqlDbType.NVarChar, RazonSocial)
					, new Sql.Parametro("@RFC", SqlDbType.NVarChar, RFC)
					, new Sql.Parametro("@IdEstatusProveedor", SqlDbType.Int, IdEstatusProveedor)
					, new Sql.Parametro("@Calle", SqlDbType.NVarChar, Calle)
					, new Sql.Parametro("@NoExt", SqlDbType.NVarChar, NoExt)
					, new Sql.Parametro("@NoInt", SqlDbType.NVarChar, NoInt)
					, new Sql.Parametro("@Colonia", SqlDbType.NVarChar, Colonia)
					, new Sql.Parametro("@Localidad", SqlDbType.NVarChar, Localidad)
					, new Sql.Parametro("@CP", SqlDbType.NVarChar, CP)
					, new Sql.Parametro("@IdCiudad", SqlDbType.Int, IdCiudad)
					, new Sql.Parametro("@Telefono1", SqlDbType.NVarChar, Telefono1)
					, new Sql.Parametro("@Telefono2", SqlDbType.NVarChar, Telefono2)
					, new Sql.Parametro("@Telefono3", SqlDbType.NVarChar, Telefono3)
					, new Sql.Parametro("@NombreContacto", SqlDbType.NVarChar, NombreContacto)
					, new Sql.Parametro("@CorreoContacto", SqlDbType.NVarChar, CorreoContacto)
					, new Sql.Parametro("@NumeroProveedor", SqlDbType.NVarChar, NumeroProveedor)
					, new Sql.Parametro("@AliasProveedor", SqlDbType.NVarChar, AliasProveedor)
					, new Sql.Parametro("@ReferenciaDomicilio", SqlDbType.NVarChar, ReferenciaDomicilio)
					, new Sql.Parametro("@IdProveedorCONTPAQi", SqlDbType.Int, IdProveedorCONTPAQi)
					, new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
					);

				// Returned whether or not it has rows; callers must check Rows.Count themselves.
				return dt;
			}
			catch (Exception ex)
			{
				Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Proveedores.cs");
				// Same object as on success, so both paths return a DataTable; after an exception
				// it is the empty one created above.
				return dt;
			}
		}

		/// <summary>
		/// Updates every editable field of a supplier identified by IdProveedor through
		/// "ModificarProveedor", without company, tax or currency values.
		/// </summary>
		public static bool ModificarProveedor(int idLicencia, int idUsuario, int IdProveedor, int IdZona, string RazonSocial, string RFC, int IdEstatusProveedor, string Calle, string NoExt, string NoInt, string Colonia, string Localidad, string CP, int IdCiudad, string Telefono1, string Telefono2, string Telefono3, string NombreContacto, string CorreoContacto, string NumeroProveedor, string AliasProveedor, string ReferenciaDomicilio, int IdProveedorCONTPAQi)
        {
            try
            {
                // The call gives back nothing that is examined here, so this method learns only
                // whether it threw, not how many rows changed.
                Sql.EjecutarSP(idLicencia, "ModificarProveedor"
                    , new Sql.Parametro("@IdProveedor", SqlDbType.Int, IdProveedor)
                    , new Sql.Parametro("@IdZona", SqlDbType.Int, IdZona)
                    , new Sql.Parametro("@RazonSocial", SqlDbType.NVarChar, RazonSocial)
                    , new Sql.Parametro("@RFC", SqlDbType.NVarChar, RFC)
                    , new Sql.Parametro("@IdEstatusProveedor", SqlDbType.Int, IdEstatusProveedor)
                    , new Sql.Parametro("@Calle", SqlDbType.NVarChar, Calle)
                    , new Sql.Parametro("@NoExt", SqlDbType.NVarChar, NoExt)
                    , new Sql.Parametro("@NoInt", SqlDbType.NVarChar, NoInt)
                    , new Sql.Parametro("@Colonia", SqlDbType.NVarChar, Colonia)
                    , new Sql.Parametro("@Localidad", SqlDbType.NVarChar, Localidad)
                    , new Sql.Parametro("@CP", SqlDbType.NVarChar, CP)
                    , new Sql.Parametro("@IdCiudad", SqlDbType.Int, IdCiudad)
                    , new Sql.Parametro("@Telefono1", SqlDbType.NVarChar, Telefono1)
                    , new Sql.Parametro("@Telefono2", SqlDbType.NVarChar, Telefono2)
                    , new Sql.Parametro("@Telefono3", SqlDbType.NVarChar, Telefono3)
                    , new Sql.Parametro("@NombreContacto", SqlDbType.NVarChar, NombreContacto)
                    , new Sql.Parametro("@CorreoContacto", SqlDbType.NVarChar, CorreoContacto)
                    , new Sql.Parametro("@NumeroProveedor", SqlDbType.NVarChar, NumeroProveedor)
                    , new Sql.Parametro("@AliasProveedor", SqlDbType.NVarChar, AliasProveedor)
                    , new Sql.Parametro("@ReferenciaDomicilio", SqlDbType.NVarChar, ReferenciaDomicilio)
                    , new Sql.Parametro("@IdProveedorCONTPAQi", SqlDbType.Int, IdProveedorCONTPAQi)
                    , new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                    );

                // True means only that no exception was raised; an IdProveedor that matches no row
                // still yields true.
                return true;

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Proveedores.cs");
                return false;
            }
        }

		/// <summary>
		/// Company-aware update through "ModificarProveedorConEmpresa", adding IdEmpresa,
		/// DesglosarImpuestos and IdMoneda to the fields of the overload above.
		/// </summary>
		public static bool ModificarProveedor(int idLicencia, int idUsuario, int IdProveedor, int IdZona, string RazonSocial, string RFC, int IdEstatusProveedor, string Calle, string NoExt, string NoInt, string Colonia, string Localidad, string CP, int IdCiudad, string Telefono1, string Telefono2, string Telefono3, string NombreContacto, string CorreoContacto, string NumeroProveedor, string AliasProveedor, string ReferenciaDomicilio, int IdProveedorCONTPAQi,
			int IdEmpresa, bool DesglosarImpuestos, int IdMoneda)
		{
			try
			{
				// IdProveedor comes first and selects the row; the other parameters mirror the
				// company-aware insert so the same form values can feed both.
				Sql.EjecutarSP(idLicencia, "ModificarProveedorConEmpresa"
					, new Sql.Parametro("@IdProveedor", SqlDbType.Int, IdProveedor)
					, new Sql.Parametro("@IdZona", SqlDbType.Int, IdZona)
					, new Sql.Parametro("@RazonSocial", SqlDbType.NVarChar, RazonSocial)
					, new Sql.Parametro("@RFC", SqlDbType.NVarChar, RFC)
					, new Sql.Parametro("@IdEstatusProveedor", SqlDbType.Int, IdEstatusProveedor)
					, new Sql.Parametro("@Calle", SqlDbType.NVarChar, Calle)
					, new Sql.Parametro("@NoExt", SqlDbType.NVarChar, NoExt)
					, new Sql.Parametro("@NoInt", SqlDbType.NVarChar, NoInt)
					, new Sql.Parametro("@Colonia", SqlDbType.NVarChar, Colonia)
					, new Sql.Parametro("@Localidad", SqlDbType.NVarChar, Localidad)
					, new Sql.Parametro("@CP", SqlDbType.NVarChar, CP)
					, new Sql.Parametro("@IdCiudad", SqlDbType.Int, IdCiudad)
					, new Sql.Parametro("@Telefono1", SqlDbType.NVarChar, Telefono1)
					, new Sql.Parametro("@Telefono2", SqlDbType.NVarChar, Telefono2)
					, new Sql.Parametro("@Telefono3", SqlDbType.NVarChar, Telefono3)
					, new Sql.Parametro("@NombreContacto", SqlDbType.NVarChar, NombreContacto)
					, new Sql.Parametro("@CorreoContacto", SqlDbType.NVarChar, CorreoContacto)
					, new Sql.Parametro("@NumeroProveedor", SqlDbType.NVarChar, NumeroProveedor)
					, new Sql.Parametro("@AliasProveedor", SqlDbType.NVarChar, AliasProveedor)
					, new Sql.Parametro("@ReferenciaDomicilio", SqlDbType.NVarChar, ReferenciaDomicilio)
					, new Sql.Parametro("@IdProveedorCONTPAQi", SqlDbType.Int, IdProveedorCONTPAQi)
					, new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa)
					, new Sql.Parametro("@DesglosarImpuestos", SqlDbType.Bit, DesglosarImpuestos)
					, new Sql.Parametro("@IdMoneda", SqlDbType.Int, IdMoneda)
					, new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
					);

				// As with the other update, success is the absence of an exception, not
				// confirmation that a row was affected.
				return true;

			}
			catch (Exception ex)
			{
				Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Proveedores.cs");
				return false;
			}
		}

		/// <summary>
		/// Updates a smaller set of fiscal and address fields through
		/// "ModificarDatosFiscalesProveedor"; zone, status, extra phones, contact name, number,
		/// alias, locality and the CONTPAQi id are not sent.
		/// </summary>
		public static bool ModificarDatosFiscalesProveedor(int idLicencia, int idUsuario, int idProveedor, string razonSocial, string rfc, int idCiudad, string calle, string noExt, string noInt, string colonia, string cp, string Telefono1, string correoContacto, string referenciaDomicilio)
        {
            try
            {
                // Only Telefono1 among the phone fields is passed; the procedure receives no value
                // for Telefono2 or Telefono3 from this method.
                Sql.EjecutarSP(idLicencia, "ModificarDatosFiscalesProveedor"
                    , new Sql.Parametro("@IdProveedor", SqlDbType.Int, idProveedor)
                    , new Sql.Parametro("@RazonSocial", SqlDbType.NVarChar, razonSocial)
                    , new Sql.Parametro("@RFC", SqlDbType.NVarChar, rfc)
                    , new Sql.Parametro("@IdCiudad", SqlDbType.NVarChar, idCiudad)
                    , new Sql.Parametro("@Calle", SqlDbType.NVarChar, calle)
                    , new Sql.Parametro("@NoExt", SqlDbType.NVarChar, noExt)
                    , new Sql.Parametro("@NoInt", SqlDbType.NVarChar, noInt)
                    , new Sql.Parametro("@Colonia", SqlDbType.NVarChar, colonia)
                    , new Sql.Parametro("@CP", SqlDbType.NVarChar, cp)
                    , new Sql.Parametro("@Telefono1", SqlDbType.NVarChar, Telefono1)
                    , new Sql.Parametro("@CorreoContacto", SqlDbType.NVarChar, correoContacto)
                    , new Sql.Parametro("@ReferenciaDomicilio", SqlDbType.NVarChar, referenciaDomicilio)
                    , new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                    );

                return true;

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Proveedores.cs");
                return false;
            }
        }


        /// <summary>
        /// Narrowest fiscal update: only business name, RFC and contact email, via
        /// "ModificarDatosFiscalesProveedor2".
        /// </summary>
        public static bool ModificarDatosFiscalesProveedor2(int idLicencia, int idUsuario, int idProveedor, string razonSocial, string rfc, string correoContacto)
        {
            try
            {
                // Five parameters including @IdUsuario; the address fields of the wider overload
                // are not sent.
                Sql.EjecutarSP(idLicencia, "ModificarDatosFiscalesProveedor2"
                    , new Sql.Parametro("@IdProveedor", SqlDbType.Int, idProveedor)
                    , new Sql.Parametro("@RazonSocial", SqlDbType.NVarChar, razonSocial)
                    , new Sql.Parametro("@RFC", SqlDbType.NVarChar, rfc)                   
                    , new Sql.Parametro("@CorreoContacto", SqlDbType.NVarChar, correoContacto)                   
                    , new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                    );

                return true;

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Proveedores.cs");
                return false;
            }
        }


        /// <summary>
        /// Changes only a supplier's status id through "ModificarEstatusProveedor", keeping all
        /// other fields as they are.
        /// </summary>
        public static bool ModificarEstatusProveedor(int idLicencia, int idUsuario, int IdProveedor, int IdEstatusProveedor)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarEstatusProveedor"
                    , new Sql.Parametro("@IdProveedor", SqlDbType.Int, IdProveedor)
                    , new Sql.Parametro("@IdEstatusProveedor", SqlDbType.Int, IdEstatusProveedor)
                    , new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                    );

                return true;

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Proveedores.cs");
                return false;
            }
        }

        /// <summary>
        /// Lists suppliers from every company whose EstatusProveedor text is not 'Baja', in
        /// whatever order the view returns them.
        /// </summary>
        public static DataTable ObtenerProveedores(int idLicencia, int idUsuario)
        {
            DataTable dt = new DataTable();
            try
            {
                // The comparison is on the status text column of the view, not on the numeric
                // status id used by the CONTPAQi lookup and ObtenerParaCombo.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwProveedores WHERE EstatusProveedor <> 'Baja'");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Proveedores.cs");
            }
            return dt;
        }

		/// <summary>
		/// Lists suppliers for one company, or for all companies when the user holds the
		/// "ConsultarInfoTodasEmpresasWeb" permission. Unlike the two-argument overload it keeps
		/// rows of every status, newest id first.
		/// </summary>
		public static DataTable ObtenerProveedores(int idLicencia, int idUsuario, int IdRol, int IdEmpresa)
		{
			DataTable dt = new DataTable();
			try
			{
				// Whenever this check returns true, any IdEmpresa the caller passed is overridden,
				// so such users always see every company.
				var validaInfoTodasEmpresas = Permisos.ValidaPermisoWeb(idLicencia, idUsuario, IdRol, "ConsultarInfoTodasEmpresasWeb", 2);
				if (validaInfoTodasEmpresas)
					IdEmpresa = 0;
				
				// The CASE makes 0 a wildcard: with @IdEmpresa = 0 each row compares
				// ISNULL(IdEmpresa,0) with itself and matches, including rows whose IdEmpresa is
				// NULL. With @IdEmpresa = 5 only rows with IdEmpresa 5 remain, and NULL-company
				// rows, read as 0, drop out.
				dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwProveedores WHERE ISNULL(IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(IdEmpresa,0) ELSE @IdEmpresa END ORDER BY IdProveedor DESC"
					, new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa)
					);
			}
			catch (Exception ex)
			{
				Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Proveedores.cs");
			}
			return dt;
		}

		/// <summary>
		/// Active (not 'Baja') suppliers of exactly one company, newest first, with no permission
		/// check.
		/// </summary>
		public static DataTable ObtenerProveedores(int idLicencia, int idUsuario, int IdEmpresa)
		{
			DataTable dt = new DataTable();
			try
			{
				// Plain equality, so IdEmpresa 0 does not act as a wildcard here and rows with a
				// NULL IdEmpresa never match.
				dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwProveedores WHERE EstatusProveedor <> 'Baja' AND IdEmpresa = @IdEmpresa ORDER BY IdProveedor DESC"
					, new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa)
					);
			}
			catch (Exception ex)
			{
				Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Proveedores.cs");
			}
			return dt;
		}

		/// <summary>
		/// Returns one page of suppliers, joined to their city name, for a grid that supplies a
		/// filter, a sort column and a zero-based start offset.
		/// </summary>
		public static DataTable ObtenerProveedores(int idLicencia, int idUsuario, int IdRol, int IdEmpresa,
		   string Filtro, int startRecord, int maxRecords, string SortColumn)
        {
            DataTable dt = new DataTable();
            try
            {
				// Same permission rule as the unpaged overload: users who can see all companies
				// get IdEmpresa forced to 0, the wildcard in the query below.
				var validaInfoTodasEmpresas = Permisos.ValidaPermisoWeb(idLicencia, idUsuario, IdRol, "ConsultarInfoTodasEmpresasWeb", 2);
				if (validaInfoTodasEmpresas)
					IdEmpresa = 0;

				// An empty or null Filtro yields no WHERE clause; otherwise the text from
				// Sql.FiltroValido is placed after "WHERE " and applied to the derived table, so
				// it can refer to the Ciudad column as well as the view's columns.
				Filtro = string.IsNullOrEmpty(Filtro) ? "" : "WHERE " + Sql.FiltroValido(Filtro);

                // Rows are numbered by SortColumn after the company and text filters, and then a
                // window is kept. startRecord is zero-based while ROW_NUMBER starts at 1: with
                // startRecord 20 and maxRecords 10 the bounds become 21 and 30, the twenty-first
                // to thirtieth rows. With maxRecords 0 the upper bound sits below the lower one
                // and the page is empty.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, string.Format(@"SELECT * FROM (
                       SELECT ROW_NUMBER() OVER (ORDER BY {0}) AS rownumber, * FROM (
                            SELECT vp.*, c.Nombre Ciudad FROM vwProveedores vp
                            LEFT JOIN Ciudades c ON vp.IdCiudad = c.IdCiudad
                            WHERE ISNULL(IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(IdEmpresa,0) ELSE @IdEmpresa END
                        ) AS Ordenada
                        {1}
                        ) AS RESULTADO
                        WHERE rownumber >= {2} AND rownumber <= {3}", SortColumn, Filtro, (startRecord + 1), (startRecord + maxRecords)),
						new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa)
						);

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Proveedores.cs");
            }
            return dt;
        }

		/// <summary>
		/// Counts the rows the paged ObtenerProveedores would number before windowing, so a grid
		/// can compute its page count from the same permission, company and filter rules.
		/// </summary>
		public static int ObtenerCantidad(int idLicencia, int idUsuario, int IdRol, int IdEmpresa,
		 string Filtro)
		{
			int cant = 0;
			try
			{
				var validaInfoTodasEmpresas = Permisos.ValidaPermisoWeb(idLicencia, idUsuario, IdRol, "ConsultarInfoTodasEmpresasWeb", 2);
				if (validaInfoTodasEmpresas)
					IdEmpresa = 0;

				// Must stay identical to the filter built in the paged overload; if the two
				// differ, the total stops matching the pages.
				Filtro = string.IsNullOrEmpty(Filtro) ? "" : "WHERE " + Sql.FiltroValido(Filtro);

				// Counts over the same joined subquery aliased Ordenada, so a filter that names
				// Ciudad works here too; there is no ORDER BY or row-number range because only the
				// total is needed.
				object cantItems = Sql.ObtenerEscalar(idLicencia, @"SELECT COUNT(*) FROM (SELECT vp.*, c.Nombre Ciudad FROM vwProveedores vp
                            LEFT JOIN Ciudades c ON vp.IdCiudad = c.IdCiudad
                            WHERE ISNULL(IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(IdEmpresa,0) ELSE @IdEmpresa END) 
                            AS Ordenada
                            " + Filtro, CommandType.Text, new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa));

				// A null scalar or text that is not an integer leaves cant at 0 instead of
				// throwing.
				int.TryParse(cantItems?.ToString(), out cant);
			}
			catch (Exception ex)
			{
				Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Proveedores.cs");
			}
			return cant;
		}

		/// <summary>
		/// Light list for selection controls: six columns of non-'Baja' suppliers across all
		/// companies, in no guaranteed order.
		/// </summary>
		public static DataTable ObtenerProveedoresParaCombo(int idLicencia, int idUsuario)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT IdProveedor, NumeroProveedor, AliasProveedor, RazonSocial, RFC, EstatusProveedor FROM vwProveedores WHERE EstatusProveedor <> 'Baja'");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Proveedores.cs");
            }
            return dt;
        }

		/// <summary>
		/// Combo list limited by company, where IdEmpresa 0 matches every row through the same CASE
		/// wildcard. Unlike the other IdRol overloads, no permission lookup is made, so IdEmpresa
		/// is used exactly as passed.
		/// </summary>
		public static DataTable ObtenerProveedoresParaCombo(int idLicencia, int idUsuario, int IdRol, int IdEmpresa)
		{
			DataTable dt = new DataTable();
			try
			{
				// Combines the 'Baja' text exclusion with the NULL-tolerant company match; the six
				// columns returned are the same as in the company-free overload.
				dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT IdProveedor, NumeroProveedor, AliasProveedor, RazonSocial, RFC, EstatusProveedor FROM vwProveedores WHERE EstatusProveedor <> 'Baja' AND ISNULL(IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(IdEmpresa,0) ELSE @IdEmpresa END"
					, new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa)
					);
			}
			catch (Exception ex)
			{
				Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Proveedores.cs");
			}
			return dt;
		}

		/// <summary>
		/// Every supplier in the view, with no status or company filter.
		/// </summary>
		public static DataTable ObtenerProveedoresCualquierEstatus(int idLicencia, int idUsuario)
		{
			DataTable dt = new DataTable();
			try
			{
				dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwProveedores");
			}
			catch (Exception ex)
			{
				Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Proveedores.cs");
			}
			return dt;
		}

		/// <summary>
		/// Every status but a single company, matched by plain equality, so 0 does not mean all
		/// companies and NULL-company rows are excluded.
		/// </summary>
		public static DataTable ObtenerProveedoresCualquierEstatus(int idLicencia, int idUsuario, int IdEmpresa)
		{
			DataTable dt = new DataTable();
			try
			{
				dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwProveedores WHERE IdEmpresa = @IdEmpresa"
					, new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa)
					);
			}
			catch (Exception ex)
			{
				Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Proveedores.cs");
			}
			return dt;
		}

		/// <summary>
		/// Looks up one supplier by id; the result has no rows when the id is unknown, and no
		/// status filter is applied.
		/// </summary>
		public static DataTable ObtenerProveedor(int idLicencia, int idUsuario, int idProveedor)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwProveedores WHERE IdProveedor = @IdProveedor"
                    , new Sql.Parametro("@IdProveedor", SqlDbType.Int, idProveedor)
                    );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Proveedores.cs");
            }
            return dt;
        }

        /// <summary>
        /// Finds suppliers linked to a given CONTPAQi id across all companies, leaving out rows
        /// whose IdEstatusProveedor is 3.
        /// </summary>
        public static DataTable ObtenerProveedoresPorIdProveedorCONTPAQi(int idLicencia, int idUsuario, int IdProveedorCONTPAQi)
        {
            DataTable dt = new DataTable();
            try
            {
                // Filters on the numeric status id, not on the status text used by the 'Baja'
                // queries.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwProveedores WHERE IdProveedorCONTPAQi = @IdProveedorCONTPAQi and IdEstatusProveedor <> 3"
                    , new Sql.Parametro("@IdProveedorCONTPAQi", SqlDbType.Int, IdProveedorCONTPAQi)
                    );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Proveedores.cs");
            }
            return dt;
        }

		/// <summary>
		/// Company-scoped CONTPAQi lookup by plain equality on IdEmpresa; unlike the overload above
		/// it applies no status condition, so rows of every status are returned.
		/// </summary>
		public static DataTable ObtenerProveedoresPorIdProveedorCONTPAQi(int idLicencia, int idUsuario, int IdProveedorCONTPAQi, int IdEmpresa)
		{
			DataTable dt = new DataTable();
			try
			{
				// Parameters are matched by name, so adding @IdEmpresa before @IdProveedorCONTPAQi
				// has no effect on the result.
				dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwProveedores WHERE IdProveedorCONTPAQi = @IdProveedorCONTPAQi AND IdEmpresa = @IdEmpresa"
					, new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa)
					, new Sql.Parametro("@IdProveedorCONTPAQi", SqlDbType.Int, IdProveedorCONTPAQi)
					);
			}
			catch (Exception ex)
			{
				Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Proveedores.cs");
			}
			return dt;
		}

		/// <summary>
		/// Asks the "ExisteProveedorPorRFC" procedure whether the RFC is already registered and
		/// converts its single scalar to bool.
		/// </summary>
		public static bool ExisteProveedorPorRFC(int idLicencia, int idUsuario, string rfc)
        {
            try
            {
                // Convert.ToBoolean turns a null result into false and a numeric 1 into true; a
                // DBNull result throws, which the catch below turns into false, the same answer as
                // "not found".
                return Convert.ToBoolean(Sql.ObtenerEscalar(idLicencia, "ExisteProveedorPorRFC", CommandType.StoredProcedure, new Sql.Parametro("@RFC", SqlDbType.NVarChar, rfc)));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Proveedores.cs");
                return false;
            }
           
        }

		/// <summary>
		/// Company-scoped duplicate check: the same RFC may be reported as absent for one IdEmpresa
		/// and present for another, depending on the procedure.
		/// </summary>
		public static bool ExisteProveedorPorRFCPorEmpresa(int idLicencia, int idUsuario, string rfc, int idEmpresa)
		{
			try
			{
				var result = Convert.ToBoolean(Sql.ObtenerEscalar(idLicencia, "ExisteProveedorPorRFCPorEmpresa", CommandType.StoredProcedure
					, new Sql.Parametro("@RFC", SqlDbType.NVarChar, rfc)
					, new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa)
					));
				return result;

			}
			catch (Exception ex)
			{
				Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Proveedores.cs");
				return false;
			}

		}

		/// <summary>
		/// Checks through "ExisteProveedorPorNumero" whether a supplier number is taken; a logged
		/// error also yields false, so callers cannot tell a failure from a free number.
		/// </summary>
		public static bool ExisteProveedorPorNumero(int idLicencia, int idUsuario, string Numero)
        {
            try
            {
                return Convert.ToBoolean(Sql.ObtenerEscalar(idLicencia, "ExisteProveedorPorNumero", CommandType.StoredProcedure, new Sql.Parametro("@NumeroProveedor", SqlDbType.NVarChar, Numero)));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Proveedores.cs");
                return false;
            }
           
        }

        /// <summary>
        /// Returns the whole EstatusProveedores table, the list the status ids of the supplier
        /// methods come from.
        /// </summary>
        public static DataTable ObtenerEstatusProveedores(int idLicencia, int idUsuario)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM EstatusProveedores");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Proveedores.cs");
            }
            return dt;
        }
        /// <summary>
        /// Partial-match search on supplier number over every status and company.
        /// </summary>
        public static DataTable BuscarProveedorPorNumeroProveedor(int idLicencia, int idUsuario, string numeroProveedor)
        {
            DataTable dt = new DataTable();
            try
            {
                // The value is wrapped in '%' on the SQL side, so its own wildcard characters
                // still apply; null becomes "", giving '%%', which matches every non-NULL
                // NumeroProveedor.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwProveedores WHERE NumeroProveedor LIKE '%' + @NumeroProveedor + '%'"
                    , new Sql.Parametro("@NumeroProveedor", SqlDbType.NVarChar, numeroProveedor ?? "")
                    );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Proveedores.cs");
            }
            return dt;
        }

        /// <summary>
        /// Partial-match search on alias, built like the number search.
        /// </summary>
        public static DataTable BuscarProveedorPorAliasProveedor(int idLicencia, int idUsuario, string aliasProveedor)
        {
            DataTable dt = new DataTable();
            try
            {
                // Null is replaced by "" here too, so a missing alias lists every supplier whose
                // alias is not NULL.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwProveedores WHERE AliasProveedor LIKE '%' + @AliasProveedor + '%'"
                    , new Sql.Parametro("@AliasProveedor", SqlDbType.NVarChar, aliasProveedor ?? "")
                    );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Proveedores.cs");
            }
            return dt;
        }

        /// <summary>
        /// Partial-match search on RFC; unlike the number and alias searches, rfc is passed without
        /// a null replacement.
        /// </summary>
        public static DataTable ObtenerRFCs(int idLicencia, int idUsuario, string rfc)
        {
            // Left unassigned because each path assigns it: the query result on success, or a new
            // empty table in the catch.
            DataTable dt;
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwProveedores WHERE RFC LIKE '%' + @rfc + '%'"
                    , new Sql.Parametro("@rfc", SqlDbType.NVarChar, rfc)
                    );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Proveedores.cs");
                dt = new DataTable();
            }
            return dt;
        }

        /// <summary>
        /// Partial-match search on business name; null becomes "" so every non-NULL RazonSocial
        /// matches.
        /// </summary>
        public static DataTable ObtenerProveedoresPorRazonSocial(int idLicencia, int idUsuario, string razonSocial)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwProveedores WHERE RazonSocial LIKE '%' + @RazonSocial + '%'"
                    , new Sql.Parametro("@RazonSocial", SqlDbType.NVarChar, razonSocial ?? "")
                    );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Proveedores.cs");
            }
            return dt;
        }

        /// <summary>
        /// Exact RFC match with no status or company filter, so one RFC can return several rows
        /// when more than one supplier shares it.
        /// </summary>
        public static DataTable ObtenerProveedorPorRFC(int idLicencia, int idUsuario, string rfc)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwProveedores WHERE RFC = @Rfc"
                    , new Sql.Parametro("@Rfc", SqlDbType.NVarChar, rfc)
                    );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Proveedores.cs");
            }
            return dt;
        }

        /// <summary>
        /// Exact business-name match, again across every status and company.
        /// </summary>
        public static DataTable ObtenerProveedorPorRazonSocial(int idLicencia, int idUsuario, string razonSocial)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwProveedores WHERE RazonSocial = @RazonSocial"
                   , new Sql.Parametro("@RazonSocial", SqlDbType.NVarChar, razonSocial)
                   );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Proveedores.cs");
            }
            return dt;
        }

        /// <summary>
        /// Asks the "ExisteIdProveedor" procedure whether a supplier id exists, converting its
        /// scalar to bool with the same null and error handling as the other Existe checks.
        /// </summary>
        public static bool ExisteIdProveedor(int idLicencia, int idUsuario, int idProveedor)
        {
            try
            {
                return Convert.ToBoolean(Sql.ObtenerEscalar(idLicencia, "ExisteIdProveedor", CommandType.StoredProcedure
                    , new Sql.Parametro("@IdProveedor", SqlDbType.NVarChar, idProveedor)));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Proveedores.cs");
                return false;
            }

        }

		/// <summary>
		/// Builds a combo-list query through a database context rather than SQL text. It keeps
		/// suppliers of exactly one company whose IdEstatusProveedor is not 3 and projects them to
		/// EProveedorCombo.
		/// </summary>
		public static IQueryable<EProveedorCombo> ObtenerParaCombo(int IdLicencia, int idUsuario, int IdEmpresa)
		{
			// Stays null if getting the context or building the query throws, so callers must be
			// ready for a null result.
			IQueryable<EProveedorCombo> resultado = null;

			try
			{
				// The context must stay usable until the caller enumerates the result, because the
				// query is only built here and runs later.
				var db = DBDorreZa.GetDBContext(IdLicencia);

				// Where and Select on an IQueryable are deferred, so nothing is sent to the
				// database inside this try; errors raised while the caller enumerates are not
				// caught or logged here. EstatusProveedor is read through the navigation property
				// as part of the same projection.
				resultado = db.Proveedores.Where(pr => pr.IdEstatusProveedor != 3 && pr.IdEmpresa == IdEmpresa)
				  .Select(pr => new EProveedorCombo()
				  {
					  IdProveedor = pr.IdProveedor,
					  NumeroProveedor = pr.NumeroProveedor,
					  EstatusProveedor = pr.EstatusProveedor.EstatusProveedor,
					  AliasProveedor = pr.AliasProveedor,
					  RazonSocial = pr.RazonSocial,
					  RFC = pr.RFC,
					  IdEmpresa = pr.IdEmpresa
				  });

			}
			catch (Exception ex)
			{
				// Logs under the tag "Clientes.ObtenerParaCombo" instead of this file's name, so
				// entries from this method are found under that tag.
				Sql.RegistrarError(IdLicencia, idUsuario, ex.Message, ex.ToString(), "Clientes.ObtenerParaCombo");

			}
			// Either the unexecuted query or null; an empty IQueryable is never substituted for a
			// failure.
			return resultado;
		}
	}
}
