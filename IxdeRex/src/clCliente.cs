/*
 * Loads customer rows from the `Clientes` data source and turns each `DataTable` row into a
 * `clCliente`, so the same class serves as both the customer record and its loader. Each public
 * loader calls one `Clientes` query, walks the returned rows and copies columns into new instances
 * by column name. Only the full loaders wrap that copy in a try/catch that logs through
 * `Sql.RegistrarError` and still returns whatever rows were built before the failure. The
 * two-argument constructor builds an instance that carries only a response code and message, with
 * the other fields blanked. No state is shared between calls; every method builds and returns a
 * fresh list.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace IxdeRex
{
    /// <summary>
    /// An instance is either one customer built from a database row, or a response holder from the
    /// two-argument constructor. The loader methods are instance methods, but they read no field of
    /// the instance they run on.
    /// </summary>
    public class clCliente
    {
        /// <summary>
        /// Every row mapped by the full loaders gets 0 here together with the fixed message
        /// "Exito!". `ListaNombresClientes` and the parameterless constructor leave it at the int
        /// default of 0 and the message null.
        /// </summary>
        public int IdRespuesta { get; set; }
        public string MensajeRespuesta { get; set; }

        /// <summary>
        /// `id`, `nombre` and `precioProducto` repeat the `IdCliente`, `RazonSocial` and
        /// `PrecioProducto` columns. They are the only fields that `ListaNombresClientes` fills, so
        /// a caller of that method must read these and not the capitalised twins.
        /// </summary>
        public int id { get; set; }
        public string nombre { get; set; }
        /// <summary>
        /// Holds the `PrecioProducto` column as an exact decimal, unlike the int property of the
        /// same name below. For a column value of 12.75, this field keeps 12.75 while the int
        /// version holds 13.
        /// </summary>
        public decimal precioProducto { get; set; }

        public int IdCliente { get; set; }
        public string NumeroCliente { get; set; }
        /// <summary>
        /// Mapped with a plain `Convert.ToInt32`, with no DBNull check. A null `IdZona` column
        /// throws `InvalidCastException` and ends the loader's row loop.
        /// </summary>
        public int IdZona { get; set; }
        public string RazonSocial { get; set; }
        public string RFC { get; set; }
        /// <summary>
        /// One of the four int fields that turn a DBNull column into 0 instead of throwing; the
        /// others are `IdCiudad`, `IdCategoriaCliente` and `IdCategoriaPrecio`. A 0 here can
        /// therefore mean either a stored 0 or no value in the row.
        /// </summary>
        public int IdEstatusCliente { get; set; }
        public string NombreZona { get; set; }
        public string EstatusCliente { get; set; }
        /// <summary>
        /// Falls back to 0 when the column is DBNull. The text fields next to it, such as
        /// `NombreCiudad`, come from `ToString()`, which gives an empty string for DBNull.
        /// </summary>
        public int IdCiudad { get; set; }
        public string NombreCiudad { get; set; }
        public string Calle { get; set; }
        public string NoExt { get; set; }
        public string NoInt { get; set; }
        public string Colonia { get; set; }
        public string Municipio { get; set; }
        public string CP { get; set; }
        public string Telefono1 { get; set; }
        public string Telefono2 { get; set; }
        public string Telefono3 { get; set; }
        public string NombreContacto { get; set; }
        public string CorreoContacto { get; set; }
        /// <summary>
        /// Both category ids fall back to 0 when their column is DBNull, while the matching names
        /// `CategoriaCliente` and `CategoriaPrecio` become empty strings.
        /// </summary>
        public int IdCategoriaCliente { get; set; }
        public int IdCategoriaPrecio { get; set; }
        public string ReferenciaGeografica { get; set; }
        public string CategoriaPrecio { get; set; }
        public string CategoriaCliente { get; set; }
        public string NombreEstado { get; set; }
        public string NombrePais { get; set; }

        public string AliasCliente { get; set; }
        public string ReferenciaDomicilio { get; set; }
        public string MetodoPago { get; set; }
        public string ReferenciaPago { get; set; }
        /// <summary>
        /// The same `PrecioProducto` column as the decimal `precioProducto`, stored through
        /// `Convert.ToInt32`, which rounds to the nearest whole number with ties going to the even
        /// one. For example, 2.5 becomes 2, 3.5 becomes 4 and 12.75 becomes 13, so any fraction is
        /// lost here.
        /// </summary>
        public int PrecioProducto { get; set; }
        /// <summary>
        /// Converted with no DBNull check, so a null `FrecuenciaVisita` column throws during
        /// mapping.
        /// </summary>
        public int FrecuenciaVisita { get; set; }
        /// <summary>
        /// `Lon` and `Lat` are filled by rendering the column as text and then calling
        /// `float.Parse` with the current culture. A DBNull column renders as an empty string,
        /// which `float.Parse` rejects with `FormatException`, and the loader stops at that row.
        /// </summary>
        public float Lon { get; set; }
        public float Lat { get; set; }

        /// <summary>
        /// The `CONTPAQi` group is copied column for column. The int id has no DBNull check, and
        /// `ClienteAgrupadoCONTPAQi` goes through `Convert.ToBoolean`, which also throws on DBNull.
        /// </summary>
        public int IdClienteCONTPAQi { get; set; }
        public bool ClienteAgrupadoCONTPAQi { get; set; }
        public string CodigoClienteCONTPAQi { get; set; }
        public string RazonSocialCONTPAQi { get; set; }
        public string RFCCONTPAQi { get; set; }
        /// <summary>
        /// Each `Clave…` field is paired with its `Descripcion…` text. Both are copied as plain
        /// strings with no lookup or check that they match each other.
        /// </summary>
        public string ClaveFormaPago { get; set; }
        public string DescripcionFormaPago { get; set; }
        public string ClaveMetodoPago { get; set; }
        public string DescripcionMetodoPago { get; set; }
        public string ClaveUsoCFDI { get; set; }
        public string DescripcionUsoCFDI { get; set; }
        /// <summary>
        /// Filled by every full loader from the `IdEmpresa` column, but not assigned by the
        /// two-argument constructor, so there it keeps the int default of 0.
        /// </summary>
        public int IdEmpresa { get; set; }
        public int IdMoneda { get; set; }
        /// <summary>
        /// Read with `Convert.ToBoolean`, which accepts a bit or bool column and throws on DBNull.
        /// </summary>
        public bool DesglosarImpuestos  { get; set; }
        public string ClaveRegimenFiscal { get; set; }

        /// <summary>
        /// Returns a light list with only `id`, `nombre` and `precioProducto` set per customer,
        /// from the same query `ObtenerClientes` uses. There is no try/catch here, so a conversion
        /// error in any row reaches the caller and no partial list is returned.
        /// </summary>
        public List<clCliente> ListaNombresClientes(int idLicencia, int idUsuario)
        {
            List<clCliente> Lista = new List<clCliente>();

            // Errors thrown by the query itself come straight to the caller.
            DataTable dtClientes = Clientes.ObtenerClientes(idLicencia, idUsuario);

            foreach (DataRow item in dtClientes.Rows)
            {
                // Only the three lower-case fields are set. Every other string stays null, which
                // differs from the empty strings the two-argument constructor gives.
                Lista.Add(new clCliente()
                {
                    id = Convert.ToInt32(item["IdCliente"]),
                    nombre = item["RazonSocial"].ToString(),
                    precioProducto = Convert.ToDecimal(item["PrecioProducto"])
                });
            }

            return Lista;
        }

        /// <summary>
        /// Used by the object initialisers in the loaders. It assigns nothing, so fields the
        /// initialiser does not set keep their type defaults: null strings, 0 numbers and false
        /// flags.
        /// </summary>
        public clCliente() { }

        /// <summary>
        /// Builds a response-only instance. The code and message are taken from the arguments,
        /// every string field is set to an empty string and every listed number to 0, so callers
        /// can read fields without null checks.
        /// </summary>
        public clCliente(int pIdRespuesta, string pMensajeRespuesta)
        {
            this.IdRespuesta = pIdRespuesta;
            this.MensajeRespuesta = pMensajeRespuesta;
            // The lower-case trio is blanked too, so an instance made here looks like a customer
            // with id 0 and an empty name.
            this.id = 0;
            this.nombre = "";
            this.precioProducto = 0;

            this.IdCliente = 0;
            this.NumeroCliente = "";
            this.IdZona = 0;
            this.RazonSocial = "";
            this.RFC = "";
            this.IdEstatusCliente = 0;
            this.NombreZona = "";
            this.EstatusCliente = "";
            this.IdCiudad = 0;
            this.NombreCiudad = "";
            this.Calle = "";
            this.NoExt = "";
            this.NoInt = "";
            this.Colonia = "";
            this.Municipio = "";
            this.CP = "";
            this.Telefono1 = "";
            this.Telefono2 = "";
            this.Telefono3 = "";
            this.NombreContacto = "";
            this.CorreoContacto = "";
            this.IdCategoriaCliente = 0;
            this.IdCategoriaPrecio = 0;
            this.ReferenciaGeografica = "";
            this.CategoriaPrecio = "";
            this.CategoriaCliente = "";
            this.NombreEstado = "";
            this.NombrePais = "";

            this.AliasCliente = "";
            this.ReferenciaDomicilio = "";
            this.MetodoPago = "";
            this.ReferenciaPago = "";
            // Both price fields are zeroed: the int `PrecioProducto` here and the decimal
            // `precioProducto` above.
            this.PrecioProducto = 0;
            this.FrecuenciaVisita = 0;
            this.Lon = 0;
            this.Lat = 0;

            // The `CONTPAQi` block is cleared field by field, with the grouped flag set to false
            // explicitly.
            this.IdClienteCONTPAQi = 0;
            this.ClienteAgrupadoCONTPAQi = false;
            this.CodigoClienteCONTPAQi = "";
            this.RazonSocialCONTPAQi = "";
            this.RFCCONTPAQi = "";
            this.ClaveFormaPago = "";
            this.DescripcionFormaPago = "";
            this.ClaveMetodoPago = "";
            this.DescripcionMetodoPago = "";
            this.ClaveUsoCFDI = "";
            this.DescripcionUsoCFDI = "";
            // `IdEmpresa`, `IdMoneda` and `DesglosarImpuestos` are not assigned in this
            // constructor and keep their defaults of 0, 0 and false.
            this.ClaveRegimenFiscal = "";
        }

        /// <summary>
        /// Looks up a customer by `IdCliente` through `Clientes.ObtenerCliente` and still returns a
        /// list. It holds one entry per row the query returns, and is empty when there is no match
        /// or when the first row fails to map.
        /// </summary>
        public List<clCliente> ObtenerCliente(int idLicencia, int idUsuario, int IdCliente)
        {
            List<clCliente> Lista = new List<clCliente>();

            // The query runs before the try block, so a failure while fetching propagates to the
            // caller instead of being logged here.
            DataTable dt = Clientes.ObtenerCliente(idLicencia, idUsuario, IdCliente);

            // If any row throws during conversion, the catch logs the error and the method returns
            // the list as built so far, with no error code on it. A caller cannot tell a partial
            // result from a complete one by the return value.
            try
            {
                // Each row becomes one instance in query order. An empty table gives an empty list
                // and logs nothing.
                foreach (DataRow item in dt.Rows)
                {
                    // Each row must carry every column named below. A missing column makes the
                    // `DataRow` indexer throw `ArgumentException`, which the catch logs like any
                    // conversion error.
                    Lista.Add(new clCliente()
                    {
                        IdRespuesta = 0,
                        MensajeRespuesta = "Exito!",
                        id = Convert.ToInt32(item["IdCliente"]),
                        nombre = item["RazonSocial"].ToString(),
                        precioProducto = Convert.ToDecimal(item["PrecioProducto"]),

                        IdCliente = Convert.ToInt32(item["IdCliente"]),
                        NumeroCliente = item["NumeroCliente"].ToString(),
                        IdZona = Convert.ToInt32(item["IdZona"]),
                        RazonSocial = item["RazonSocial"].ToString(),
                        RFC = item["RFC"].ToString(),
                        IdEstatusCliente = item["IdEstatusCliente"] == DBNull.Value ? 0 : Convert.ToInt32(item["IdEstatusCliente"]),
                        NombreZona = item["NombreZona"].ToString(),
                        EstatusCliente = item["EstatusCliente"].ToString(),
                        IdCiudad = item["IdCiudad"] == DBNull.Value ? 0 : Convert.ToInt32(item["IdCiudad"]),
                        NombreCiudad = item["NombreCiudad"].ToString(),
                        Calle = item["Calle"].ToString(),
                        NoExt = item["NoExt"].ToString(),
                        NoInt = item["NoInt"].ToString(),
                        Colonia = item["Colonia"].ToString(),
                        Municipio = item["Municipio"].ToString(),
                        CP = item["CP"].ToString(),
                        Telefono1 = item["Telefono1"].ToString(),
                        Telefono2 = item["Telefono2"].ToString(),
                        Telefono3 = item["Telefono3"].ToString(),
                        NombreContacto = item["NombreContacto"].ToString(),
                        CorreoContacto = item["CorreoContacto"].ToString(),
                        IdCategoriaCliente = item["IdCategoriaCliente"] == DBNull.Value ? 0 : Convert.ToInt32(item["IdCategoriaCliente"]),
                        IdCategoriaPrecio = item["IdCategoriaPrecio"] == DBNull.Value ? 0 : Convert.ToInt32(item["IdCategoriaPrecio"]),
                        ReferenciaGeografica = item["ReferenciaGeografica"].ToString(),
                        CategoriaPrecio = item["CategoriaPrecio"].ToString(),
                        CategoriaCliente = item["CategoriaCliente"].ToString(),
                        NombreEstado = item["NombreEstado"].ToString(),
                        NombrePais = item["NombrePais"].ToString(),

                        AliasCliente = item["AliasCliente"].ToString(),
                        ReferenciaDomicilio = item["ReferenciaDomicilio"].ToString(),
                        MetodoPago = item["MetodoPago"].ToString(),
                        ReferenciaPago = item["ReferenciaPago"].ToString(),
                        PrecioProducto = Convert.ToInt32(item["PrecioProducto"]),
                        FrecuenciaVisita = Convert.ToInt32(item["FrecuenciaVisita"]),
                        Lon = float.Parse(item["Lon"].ToString()),
                        Lat = float.Parse(item["Lat"].ToString()),

                        IdClienteCONTPAQi = Convert.ToInt32(item["IdClienteCONTPAQi"]),
                        ClienteAgrupadoCONTPAQi = Convert.ToBoolean(item["ClienteAgrupadoCONTPAQi"]),
                        CodigoClienteCONTPAQi = item["CodigoClienteCONTPAQi"].ToString(),
                        RazonSocialCONTPAQi = item["RazonSocialCONTPAQi"].ToString(),
                        RFCCONTPAQi = item["RFCCONTPAQi"].ToString(),
                        ClaveFormaPago = item["ClaveFormaPago"].ToString(),
                        DescripcionFormaPago = item["DescripcionFormaPago"].ToString(),
                        ClaveMetodoPago = item["ClaveMetodoPago"].ToString(),
                        DescripcionMetodoPago = item["DescripcionMetodoPago"].ToString(),
                        ClaveUsoCFDI = item["ClaveUsoCFDI"].ToString(),
                        DescripcionUsoCFDI = item["DescripcionUsoCFDI"].ToString(),
                        IdMoneda = Convert.ToInt32(item["IdMoneda"]),
                        DesglosarImpuestos = Convert.ToBoolean(item["DesglosarImpuestos"]),
                        ClaveRegimenFiscal = item["ClaveRegimenFiscal"].ToString(),
                        IdEmpresa = Convert.ToInt32(item["IdEmpresa"])
                    });
                }
            }
            catch (Exception ex)
            {
                // Logs the licence and user, the short message, the full exception text with its
                // stack trace, and a fixed source name. The exception is not rethrown.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "clCliente.cs");
            }

            // Returns the possibly partial list. Rows added before the failure keep their
            // `IdRespuesta` of 0 and message "Exito!".
            return Lista;
        }

        /// <summary>
        /// Full mapping of every row from `Clientes.ObtenerClientes`, the same query behind
        /// `ListaNombresClientes`. The conversion and error rules are the same as in
        /// `ObtenerCliente`.
        /// </summary>
        public List<clCliente> ObtenerClientes(int idLicencia, int idUsuario)
        {
            List<clCliente> Lista = new List<clCliente>();

            // This fetch is outside the try, so query errors reach the caller unlogged.
            DataTable dt = Clientes.ObtenerClientes(idLicencia, idUsuario);

            try
            {
                foreach (DataRow item in dt.Rows)
                {
                    // Same field-by-field mapping as in `ObtenerCliente`. The same columns have
                    // DBNull fallbacks, and the others throw on null.
                    Lista.Add(new clCliente()
                    {
                        IdRespuesta = 0,
                        MensajeRespuesta = "Exito!",
                        id = Convert.ToInt32(item["IdCliente"]),
                        nombre = item["RazonSocial"].ToString(),
                        precioProducto = Convert.ToDecimal(item["PrecioProducto"]),

                        IdCliente = Convert.ToInt32(item["IdCliente"]),
                        NumeroCliente = item["NumeroCliente"].ToString(),
                        IdZona = Convert.ToInt32(item["IdZona"]),
                        RazonSocial = item["RazonSocial"].ToString(),
                        RFC = item["RFC"].ToString(),
                        IdEstatusCliente = item["IdEstatusCliente"] == DBNull.Value ? 0 : Convert.ToInt32(item["IdEstatusCliente"]),
                        NombreZona = item["NombreZona"].ToString(),
                        EstatusCliente = item["EstatusCliente"].ToString(),
                        IdCiudad = item["IdCiudad"] == DBNull.Value ? 0 : Convert.ToInt32(item["IdCiudad"]),
                        NombreCiudad = item["NombreCiudad"].ToString(),
                        Calle = item["Calle"].ToString(),
                        NoExt = item["NoExt"].ToString(),
                        NoInt = item["NoInt"].ToString(),
                        Colonia = item["Colonia"].ToString(),
                        Municipio = item["Municipio"].ToString(),
                        CP = item["CP"].ToString(),
                        Telefono1 = item["Telefono1"].ToString(),
                        Telefono2 = item["Telefono2"].ToString(),
                        Telefono3 = item["Telefono3"].ToString(),
                        NombreContacto = item["NombreContacto"].ToString(),
                        CorreoContacto = item["CorreoContacto"].ToString(),
                        IdCategoriaCliente = item["IdCategoriaCliente"] == DBNull.Value ? 0 : Convert.ToInt32(item["IdCategoriaCliente"]),
                        IdCategoriaPrecio = item["IdCategoriaPrecio"] == DBNull.Value ? 0 : Convert.ToInt32(item["IdCategoriaPrecio"]),
                        ReferenciaGeografica = item["ReferenciaGeografica"].ToString(),
                        CategoriaPrecio = item["CategoriaPrecio"].ToString(),
                        CategoriaCliente = item["CategoriaCliente"].ToString(),
                        NombreEstado = item["NombreEstado"].ToString(),
                        NombrePais = item["NombrePais"].ToString(),

                        AliasCliente = item["AliasCliente"].ToString(),
                        ReferenciaDomicilio = item["ReferenciaDomicilio"].ToString(),
                        MetodoPago = item["MetodoPago"].ToString(),
                        ReferenciaPago = item["ReferenciaPago"].ToString(),
                        PrecioProducto = Convert.ToInt32(item["PrecioProducto"]),
                        FrecuenciaVisita = Convert.ToInt32(item["FrecuenciaVisita"]),
                        Lon = float.Parse(item["Lon"].ToString()),
                        Lat = float.Parse(item["Lat"].ToString()),

                        IdClienteCONTPAQi = Convert.ToInt32(item["IdClienteCONTPAQi"]),
                        ClienteAgrupadoCONTPAQi = Convert.ToBoolean(item["ClienteAgrupadoCONTPAQi"]),
                        CodigoClienteCONTPAQi = item["CodigoClienteCONTPAQi"].ToString(),
                        RazonSocialCONTPAQi = item["RazonSocialCONTPAQi"].ToString(),
                        RFCCONTPAQi = item["RFCCONTPAQi"].ToString(),
                        ClaveFormaPago = item["ClaveFormaPago"].ToString(),
                        DescripcionFormaPago = item["DescripcionFormaPago"].ToString(),
                        ClaveMetodoPago = item["ClaveMetodoPago"].ToString(),
                        DescripcionMetodoPago = item["DescripcionMetodoPago"].ToString(),
                        ClaveUsoCFDI = item["ClaveUsoCFDI"].ToString(),
                        DescripcionUsoCFDI = item["DescripcionUsoCFDI"].ToString(),
                        IdMoneda = Convert.ToInt32(item["IdMoneda"]),
                        DesglosarImpuestos = Convert.ToBoolean(item["DesglosarImpuestos"]),
                        ClaveRegimenFiscal = item["ClaveRegimenFiscal"].ToString(),
                        IdEmpresa = Convert.ToInt32(item["IdEmpresa"])
                    });
                }
            }
            catch (Exception ex)
            {
                // A failing row stops the loop. Later rows are skipped, and earlier ones stay in
                // the returned list.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "clCliente.cs");
            }

            return Lista;
        }

        /// <summary>
        /// Same full mapping as `ObtenerClientes`, but fed from the `CualquierEstatus` query, with
        /// an optional company filter.
        /// </summary>
        public List<clCliente> ObtenerClientesCualquierEstatus(int idLicencia, int idUsuario, int? idEmpresa)
        {
            List<clCliente> Lista = new List<clCliente>();

            // A null `idEmpresa` selects the overload without a company argument. Otherwise the
            // value is unwrapped with `Convert.ToInt32`, which is reached only when it is
            // non-null. For example, `idEmpresa` 3 calls the three-argument form with 3.
            DataTable dt = idEmpresa == null ? Clientes.ObtenerClientesCualquierEstatus(idLicencia, idUsuario) : Clientes.ObtenerClientesCualquierEstatus(idLicencia, idUsuario, Convert.ToInt32(idEmpresa));

            try
            {
                foreach (DataRow item in dt.Rows)
                {
                    // The initialiser sets `IdEmpresa` earlier than the other loaders do. The
                    // order has no effect, since every value comes from its own column.
                    Lista.Add(new clCliente()
                    {
                        IdRespuesta = 0,
                        MensajeRespuesta = "Exito!",
                        id = Convert.ToInt32(item["IdCliente"]),
                        nombre = item["RazonSocial"].ToString(),
                        precioProducto = Convert.ToDecimal(item["PrecioProducto"]),

                        IdCliente = Convert.ToInt32(item["IdCliente"]),
                        NumeroCliente = item["NumeroCliente"].ToString(),
                        IdZona = Convert.ToInt32(item["IdZona"]),
                        RazonSocial = item["RazonSocial"].ToString(),
                        RFC = item["RFC"].ToString(),
                        IdEstatusCliente = item["IdEstatusCliente"] == DBNull.Value ? 0 : Convert.ToInt32(item["IdEstatusCliente"]),
                        NombreZona = item["NombreZona"].ToString(),
                        EstatusCliente = item["EstatusCliente"].ToString(),
                        IdCiudad = item["IdCiudad"] == DBNull.Value ? 0 : Convert.ToInt32(item["IdCiudad"]),
                        NombreCiudad = item["NombreCiudad"].ToString(),
                        Calle = item["Calle"].ToString(),
                        NoExt = item["NoExt"].ToString(),
                        NoInt = item["NoInt"].ToString(),
                        Colonia = item["Colonia"].ToString(),
                        Municipio = item["Municipio"].ToString(),
                        CP = item["CP"].ToString(),
                        Telefono1 = item["Telefono1"].ToString(),
                        Telefono2 = item["Telefono2"].ToString(),
                        Telefono3 = item["Telefono3"].ToString(),
                        NombreContacto = item["NombreContacto"].ToString(),
                        CorreoContacto = item["CorreoContacto"].ToString(),
                        IdCategoriaCliente = item["IdCategoriaCliente"] == DBNull.Value ? 0 : Convert.ToInt32(item["IdCategoriaCliente"]),
                        IdCategoriaPrecio = item["IdCategoriaPrecio"] == DBNull.Value ? 0 : Convert.ToInt32(item["IdCategoriaPrecio"]),
                        ReferenciaGeografica = item["ReferenciaGeografica"].ToString(),
                        CategoriaPrecio = item["CategoriaPrecio"].ToString(),
                        CategoriaCliente = item["CategoriaCliente"].ToString(),
                        NombreEstado = item["NombreEstado"].ToString(),
                        NombrePais = item["NombrePais"].ToString(),

                        AliasCliente = item["AliasCliente"].ToString(),
                        ReferenciaDomicilio = item["ReferenciaDomicilio"].ToString(),
                        MetodoPago = item["MetodoPago"].ToString(),
                        ReferenciaPago = item["ReferenciaPago"].ToString(),
                        PrecioProducto = Convert.ToInt32(item["PrecioProducto"]),
                        FrecuenciaVisita = Convert.ToInt32(item["FrecuenciaVisita"]),
                        Lon = float.Parse(item["Lon"].ToString()),
                        Lat = float.Parse(item["Lat"].ToString()),

                        IdClienteCONTPAQi = Convert.ToInt32(item["IdClienteCONTPAQi"]),
                        ClienteAgrupadoCONTPAQi = Convert.ToBoolean(item["ClienteAgrupadoCONTPAQi"]),
                        CodigoClienteCONTPAQi = item["CodigoClienteCONTPAQi"].ToString(),
                        RazonSocialCONTPAQi = item["RazonSocialCONTPAQi"].ToString(),
                        RFCCONTPAQi = item["RFCCONTPAQi"].ToString(),
                        ClaveFormaPago = item["ClaveFormaPago"].ToString(),
                        DescripcionFormaPago = item["DescripcionFormaPago"].ToString(),
                        ClaveMetodoPago = item["ClaveMetodoPago"].ToString(),
                        DescripcionMetodoPago = item["DescripcionMetodoPago"].ToString(),
                        ClaveUsoCFDI = item["ClaveUsoCFDI"].ToString(),
                        DescripcionUsoCFDI = item["DescripcionUsoCFDI"].ToString(),
                        IdEmpresa = Convert.ToInt32(item["IdEmpresa"]),
                        IdMoneda = Convert.ToInt32(item["IdMoneda"]),
                        DesglosarImpuestos = Convert.ToBoolean(item["DesglosarImpuestos"]),
                        ClaveRegimenFiscal = item["ClaveRegimenFiscal"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                // Errors from the row loop are logged, and the partial list still goes back to the
                // caller.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "clCliente.cs");
            }

            // An empty list can mean no matching rows or a failure on the first row. Only the
            // error log tells them apart.
            return Lista;
        }

        /// <summary>
        /// Returns customers from `Clientes.ObtenerClientesPorFechaHoraModificacion`, passing the
        /// `DateTime` through unchanged. How it is compared to stored times is up to that query.
        /// </summary>
        public List<clCliente> ObtenerClientesPorFechaHoraModificacion(int idLicencia, int idUsuario, DateTime FechaHoraModificacion)
        {
            List<clCliente> Lista = new List<clCliente>();

            // Called outside the try, like the other loaders, so fetch failures propagate to the
            // caller.
            DataTable dt = Clientes.ObtenerClientesPorFechaHoraModificacion(idLicencia, idUsuario, FechaHoraModificacion);

            try
            {
                foreach (DataRow item in dt.Rows)
                {
                    // The same mapping rules apply, including the rounding of `PrecioProducto` to
                    // an int and the culture-dependent parsing of `Lon` and `Lat`.
                    Lista.Add(new clCliente()
                    {
                        IdRespuesta = 0,
                        MensajeRespuesta = "Exito!",
                        id = Convert.ToInt32(item["IdCliente"]),
                        nombre = item["RazonSocial"].ToString(),
                        precioProducto = Convert.ToDecimal(item["PrecioProducto"]),

                        IdCliente = Convert.ToInt32(item["IdCliente"]),
                        NumeroCliente = item["NumeroCliente"].ToString(),
                        IdZona = Convert.ToInt32(item["IdZona"]),
                        RazonSocial = item["RazonSocial"].ToString(),
                        RFC = item["RFC"].ToString(),
                        IdEstatusCliente = item["IdEstatusCliente"] == DBNull.Value ? 0 : Convert.ToInt32(item["IdEstatusCliente"]),
                        NombreZona = item["NombreZona"].ToString(),
                        EstatusCliente = item["EstatusCliente"].ToString(),
                        IdCiudad = item["IdCiudad"] == DBNull.Value ? 0 : Convert.ToInt32(item["IdCiudad"]),
                        NombreCiudad = item["NombreCiudad"].ToString(),
                        Calle = item["Calle"].ToString(),
                        NoExt = item["NoExt"].ToString(),
                        NoInt = item["NoInt"].ToString(),
                        Colonia = item["Colonia"].ToString(),
                        Municipio = item["Municipio"].ToString(),
                        CP = item["CP"].ToString(),
                        Telefono1 = item["Telefono1"].ToString(),
                        Telefono2 = item["Telefono2"].ToString(),
                        Telefono3 = item["Telefono3"].ToString(),
                        NombreContacto = item["NombreContacto"].ToString(),
                        CorreoContacto = item["CorreoContacto"].ToString(),
                        IdCategoriaCliente = item["IdCategoriaCliente"] == DBNull.Value ? 0 : Convert.ToInt32(item["IdCategoriaCliente"]),
                        IdCategoriaPrecio = item["IdCategoriaPrecio"] == DBNull.Value ? 0 : Convert.ToInt32(item["IdCategoriaPrecio"]),
                        ReferenciaGeografica = item["ReferenciaGeografica"].ToString(),
                        CategoriaPrecio = item["CategoriaPrecio"].ToString(),
                        CategoriaCliente = item["CategoriaCliente"].ToString(),
                        NombreEstado = item["NombreEstado"].ToString(),
                        NombrePais = item["NombrePais"].ToString(),

                        AliasCliente = item["AliasCliente"].ToString(),
                        ReferenciaDomicilio = item["ReferenciaDomicilio"].ToString(),
                        MetodoPago = item["MetodoPago"].ToString(),
                        ReferenciaPago = item["ReferenciaPago"].ToString(),
                        PrecioProducto = Convert.ToInt32(item["PrecioProducto"]),
                        FrecuenciaVisita = Convert.ToInt32(item["FrecuenciaVisita"]),
                        Lon = float.Parse(item["Lon"].ToString()),
                        Lat = float.Parse(item["Lat"].ToString()),

                        IdClienteCONTPAQi = Convert.ToInt32(item["IdClienteCONTPAQi"]),
                        ClienteAgrupadoCONTPAQi = Convert.ToBoolean(item["ClienteAgrupadoCONTPAQi"]),
                        CodigoClienteCONTPAQi = item["CodigoClienteCONTPAQi"].ToString(),
                        RazonSocialCONTPAQi = item["RazonSocialCONTPAQi"].ToString(),
                        RFCCONTPAQi = item["RFCCONTPAQi"].ToString(),
                        ClaveFormaPago = item["ClaveFormaPago"].ToString(),
                        DescripcionFormaPago = item["DescripcionFormaPago"].ToString(),
                        ClaveMetodoPago = item["ClaveMetodoPago"].ToString(),
                        DescripcionMetodoPago = item["DescripcionMetodoPago"].ToString(),
                        ClaveUsoCFDI = item["ClaveUsoCFDI"].ToString(),
                        DescripcionUsoCFDI = item["DescripcionUsoCFDI"].ToString(),
                        IdMoneda = Convert.ToInt32(item["IdMoneda"]),
                        DesglosarImpuestos = Convert.ToBoolean(item["DesglosarImpuestos"]),
                        ClaveRegimenFiscal = item["ClaveRegimenFiscal"].ToString(),
                        IdEmpresa = Convert.ToInt32(item["IdEmpresa"])
                    });
                }
            }
            catch (Exception ex)
            {
                // A row that fails conversion ends the loop, and any rows after it are left out of
                // the returned list.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "clCliente.cs");
            }

            // The result list is always non-null, even after a logged failure.
            return Lista;
        }

        /// <summary>
        /// Combines the modification-time query with the optional company filter of
        /// `ObtenerClientesCualquierEstatus`.
        /// </summary>
        public List<clCliente> ObtenerClientesPorFechaHoraModificacionCualquierEstatus(int idLicencia, int idUsuario, DateTime FechaHoraModificacion, int? idEmpresa)
        {
            List<clCliente> Lista = new List<clCliente>();

            // A null `idEmpresa` calls the three-argument overload; a value adds it as a fourth
            // argument.
            DataTable dt = idEmpresa == null ? Clientes.ObtenerClientesPorFechaHoraModificacionCualquierEstatus(idLicencia, idUsuario, FechaHoraModificacion) : Clientes.ObtenerClientesPorFechaHoraModificacionCualquierEstatus(idLicencia, idUsuario, FechaHoraModificacion, Convert.ToInt32(idEmpresa));

            try
            {
                foreach (DataRow item in dt.Rows)
                {
                    // Same per-row mapping and DBNull rules as the other full loaders.
                    Lista.Add(new clCliente()
                    {
                        IdRespuesta = 0,
                        MensajeRespuesta = "Exito!",
                        id = Convert.ToInt32(item["IdCliente"]),
                        nombre = item["RazonSocial"].ToString(),
                        precioProducto = Convert.ToDecimal(item["PrecioProducto"]),

                        IdCliente = Convert.ToInt32(item["IdCliente"]),
                        NumeroCliente = item["NumeroCliente"].ToString(),
                        IdZona = Convert.ToInt32(item["IdZona"]),
                        RazonSocial = item["RazonSocial"].ToString(),
                        RFC = item["RFC"].ToString(),
                        IdEstatusCliente = item["IdEstatusCliente"] == DBNull.Value ? 0 : Convert.ToInt32(item["IdEstatusCliente"]),
                        NombreZona = item["NombreZona"].ToString(),
                        EstatusCliente = item["EstatusCliente"].ToString(),
                        IdCiudad = item["IdCiudad"] == DBNull.Value ? 0 : Convert.ToInt32(item["IdCiudad"]),
                        NombreCiudad = item["NombreCiudad"].ToString(),
                        Calle = item["Calle"].ToString(),
                        NoExt = item["NoExt"].ToString(),
                        NoInt = item["NoInt"].ToString(),
                        Colonia = item["Colonia"].ToString(),
                        Municipio = item["Municipio"].ToString(),
                        CP = item["CP"].ToString(),
                        Telefono1 = item["Telefono1"].ToString(),
                        Telefono2 = item["Telefono2"].ToString(),
                        Telefono3 = item["Telefono3"].ToString(),
                        NombreContacto = item["NombreContacto"].ToString(),
                        CorreoContacto = item["CorreoContacto"].ToString(),
                        IdCategoriaCliente = item["IdCategoriaCliente"] == DBNull.Value ? 0 : Convert.ToInt32(item["IdCategoriaCliente"]),
                        IdCategoriaPrecio = item["IdCategoriaPrecio"] == DBNull.Value ? 0 : Convert.ToInt32(item["IdCategoriaPrecio"]),
                        ReferenciaGeografica = item["ReferenciaGeografica"].ToString(),
                        CategoriaPrecio = item["CategoriaPrecio"].ToString(),
                        CategoriaCliente = item["CategoriaCliente"].ToString(),
                        NombreEstado = item["NombreEstado"].ToString(),
                        NombrePais = item["NombrePais"].ToString(),

                        AliasCliente = item["AliasCliente"].ToString(),
                        ReferenciaDomicilio = item["ReferenciaDomicilio"].ToString(),
                        MetodoPago = item["MetodoPago"].ToString(),
                        ReferenciaPago = item["ReferenciaPago"].ToString(),
                        PrecioProducto = Convert.ToInt32(item["PrecioProducto"]),
                        FrecuenciaVisita = Convert.ToInt32(item["FrecuenciaVisita"]),
                        Lon = float.Parse(item["Lon"].ToString()),
                        Lat = float.Parse(item["Lat"].ToString()),

                        IdClienteCONTPAQi = Convert.ToInt32(item["IdClienteCONTPAQi"]),
                        ClienteAgrupadoCONTPAQi = Convert.ToBoolean(item["ClienteAgrupadoCONTPAQi"]),
                        CodigoClienteCONTPAQi = item["CodigoClienteCONTPAQi"].ToString(),
                        RazonSocialCONTPAQi = item["RazonSocialCONTPAQi"].ToString(),
                        RFCCONTPAQi = item["RFCCONTPAQi"].ToString(),
                        ClaveFormaPago = item["ClaveFormaPago"].ToString(),
                        DescripcionFormaPago = item["DescripcionFormaPago"].ToString(),
                        ClaveMetodoPago = item["ClaveMetodoPago"].ToString(),
                        DescripcionMetodoPago = item["DescripcionMetodoPago"].ToString(),
                        ClaveUsoCFDI = item["ClaveUsoCFDI"].ToString(),
                        DescripcionUsoCFDI = item["DescripcionUsoCFDI"].ToString(),
                        IdEmpresa = Convert.ToInt32(item["IdEmpresa"]),
                        IdMoneda = Convert.ToInt32(item["IdMoneda"]),
                        DesglosarImpuestos = Convert.ToBoolean(item["DesglosarImpuestos"]),
                        ClaveRegimenFiscal = item["ClaveRegimenFiscal"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                // Logged with the same fixed source name as every other loader, so the log entry
                // does not say which method failed.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "clCliente.cs");
            }

            // Returns the rows mapped before any failure, each marked with response code 0.
            return Lista;
        }
    }
}
