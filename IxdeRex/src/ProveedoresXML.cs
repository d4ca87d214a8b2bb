/*
 * Wraps the stored procedures and view queries for XML supplier records, which pair an RFC and
 * business name (razón social) with an IdProveedor and an Asociado flag. Every method passes
 * idLicencia to the Sql helper. Every method catches any exception, logs it through
 * Sql.RegistrarError with this file's name, and returns a fallback value instead of throwing. The
 * three add methods run the same AgregarProveedorXML procedure with identical parameters. They
 * differ only in what they return: a bool, the new id, or the raw table.
 */
using System;
using System.Data;

namespace IxdeRex
{
    public static class ProveedoresXML
    {
        /// <summary>
        /// Returns true only when the procedure returned at least one row. An empty result and a
        /// caught exception both give false.
        /// </summary>
        public static bool AgregarProveedorXML(int idLicencia, int idUsuario, string RFCXML, string razonSocialXML, int idProveedor, bool asociado)
        {
            DataTable dt = new DataTable();
            try {dt = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarProveedorXML",new Sql.Parametro("@RFCXML", SqlDbType.NVarChar, RFCXML),new Sql.Parametro("@RazonSocialXML", SqlDbType.NVarChar, razonSocialXML),new Sql.Parametro("@IdProveedor", SqlDbType.Int, idProveedor),new Sql.Parametro("@Asociado", SqlDbType.Bit, asociado),new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));if (dt.Rows.Count > 0) return true;} catch (Exception ex){Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ProveedoresXML.cs");}
            return false;
        }
        /// <summary>
        /// Reads IdProveedorXML from the first returned row. The result is 0 when no row comes back
        /// or when anything throws. A missing column or a DBNull value makes Convert.ToInt32 or the
        /// indexer throw, which is caught, logged and also returns 0.
        /// </summary>
        public static int AgregarProveedorXMLRetId(int idLicencia, int idUsuario, string RFCXML, string razonSocialXML, int idProveedor, bool asociado)
        {
            DataTable dt = new DataTable();
            int IdProveedorXML = 0;
            try {dt = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarProveedorXML",new Sql.Parametro("@RFCXML", SqlDbType.NVarChar, RFCXML),new Sql.Parametro("@RazonSocialXML", SqlDbType.NVarChar, razonSocialXML),new Sql.Parametro("@IdProveedor", SqlDbType.Int, idProveedor),new Sql.Parametro("@Asociado", SqlDbType.Bit, asociado),new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));if (dt.Rows.Count > 0) IdProveedorXML = Convert.ToInt32(dt.Rows[0]["IdProveedorXML"]);} catch (Exception ex){Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ProveedoresXML.cs");}
            return IdProveedorXML;
        }
        /// <summary>
        /// If the call throws, the caller gets the empty table created below, so zero rows stands
        /// for both "nothing returned" and "failed".
        /// </summary>
        public static DataTable AgregarProveedorXMLRetornaDT(int idLicencia, int idUsuario, string RFCXML, string razonSocialXML, int idProveedor, bool asociado)
        {
            DataTable dt = new DataTable();
            try {dt = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarProveedorXML",new Sql.Parametro("@RFCXML", SqlDbType.NVarChar, RFCXML),new Sql.Parametro("@RazonSocialXML", SqlDbType.NVarChar, razonSocialXML),new Sql.Parametro("@IdProveedor", SqlDbType.Int, idProveedor),new Sql.Parametro("@Asociado", SqlDbType.Bit, asociado),new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));} catch (Exception ex){Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ProveedoresXML.cs");}
            return dt;
        }

        /// <summary>
        /// Returns true as soon as EjecutarSP finishes without throwing. No row count is checked,
        /// so true does not show that any record changed.
        /// </summary>
        public static bool ModificarProveedorXML(int idLicencia, int idUsuario, int idProveedorXML, string RFCXML, string razonSocialXML, int idProveedor, bool asociado)
        {
            try {Sql.EjecutarSP(idLicencia, "ModificarProveedorXML",new Sql.Parametro("@IdProveedorXML", SqlDbType.Int, idProveedorXML),new Sql.Parametro("@RFCXML", SqlDbType.NVarChar, RFCXML),new Sql.Parametro("@RazonSocialXML", SqlDbType.NVarChar, razonSocialXML),new Sql.Parametro("@IdProveedor", SqlDbType.Int, idProveedor),new Sql.Parametro("@Asociado", SqlDbType.Bit, asociado),new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));return true;} catch (Exception ex){Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ProveedoresXML.cs");}
            return false;
        }

        /// <summary>
        /// Sends only the association fields and the user. RFC and razón social are left as stored.
        /// </summary>
        public static bool MarcarAsociadoProveedorXML(int idLicencia, int idUsuario, int idProveedorXML, int idProveedor, bool asociado)
        {
            try {Sql.EjecutarSP(idLicencia, "MarcarAsociadoProveedorXML",new Sql.Parametro("@IdProveedorXML", SqlDbType.Int, idProveedorXML),new Sql.Parametro("@IdProveedor", SqlDbType.Int, idProveedor),new Sql.Parametro("@Asociado", SqlDbType.Bit, asociado),new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));return true;} catch (Exception ex){Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ProveedoresXML.cs");}
            return false;
        }

        /// <summary>
        /// Sends only the record id and the acting user. No other fields are needed for the
        /// deactivation.
        /// </summary>
        public static bool BajaProveedorXML(int idLicencia, int idUsuario, int idProveedorXML)
        {
            try {Sql.EjecutarSP(idLicencia, "BajaProveedorXML",new Sql.Parametro("@IdProveedorXML", SqlDbType.Int, idProveedorXML),new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));return true;} catch (Exception ex){Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ProveedoresXML.cs");}
            return false;
        }

        /// <summary>
        /// Lists only records with Baja = 0. The query text is fixed, so it takes no parameters.
        /// </summary>
        public static DataTable ObtenerProveedoresXML(int idLicencia, int idUsuario)
        {
            DataTable dt = new DataTable();
            try {dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwProveedoresXML WHERE Baja = 0");} catch (Exception ex){Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ProveedoresXML.cs");}
            return dt;
        }

        /// <summary>
        /// Has no Baja filter, so a deactivated record is still returned when looked up by id.
        /// </summary>
        public static DataTable ObtenerProveedorXML(int idLicencia, int idUsuario, int idProveedorXML)
        {
            DataTable dt = new DataTable();
            try {dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwProveedoresXML WHERE IdProveedorXML = @IdProveedorXML", new Sql.Parametro("@IdProveedorXML", SqlDbType.Int, idProveedorXML));} catch (Exception ex){Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ProveedoresXML.cs");}
            return dt;
        }

        /// <summary>
        /// Matches RFC and razón social exactly for one company. The WHERE clause tests
        /// P.IdEmpresa, so rows whose IdProveedor has no match in Proveedores give NULL there and
        /// are dropped despite the LEFT JOIN. There is no Baja filter here.
        /// </summary>
        public static DataTable ObtenerProveedorXML(int idLicencia, int idUsuario, string RFCXML, string RazonSocialXML, int IdEmpresa)
        {
            DataTable dt = new DataTable();
            try {dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT VWPX.* FROM vwProveedoresXML VWPX
                                                            LEFT JOIN Proveedores P ON P.IdProveedor = VWPX.IdProveedor
                                                            WHERE RFCXML =  @RFCXML AND RazonSocialXML = @RazonSocialXML AND P.IdEmpresa = @IdEmpresa
                                                            ORDER BY P.IdEmpresa DESC", new Sql.Parametro("@RFCXML", SqlDbType.NVarChar, RFCXML),new Sql.Parametro("@RazonSocialXML", SqlDbType.NVarChar, RazonSocialXML),new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa));} catch (Exception ex){Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ProveedoresXML.cs");}
            return dt;
        }

        /// <summary>
        /// Finds records with the same RFC and razón social that still have Asociado = 0, across
        /// all companies and regardless of Baja.
        /// </summary>
        public static DataTable ObtenerProveedorXMLNoAsociado(int idLicencia, int idUsuario, string RFCXML, string RazonSocialXML)
        {
            DataTable dt = new DataTable();
            try {dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT VWPX.* FROM vwProveedoresXML VWPX
                                                            WHERE RFCXML =  @RFCXML AND RazonSocialXML = @RazonSocialXML AND Asociado = 0", new Sql.Parametro("@RFCXML", SqlDbType.NVarChar, RFCXML),new Sql.Parametro("@RazonSocialXML", SqlDbType.NVarChar, RazonSocialXML));} catch (Exception ex){Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ProveedoresXML.cs");}
            return dt;
        }
    }
}
