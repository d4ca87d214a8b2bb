/*
 * Defines product records in three shapes and fills them from ADO.NET DataRow results.
 * EProductoCapa and EProductoCapaE nest the product and the alta, cambio and CONTPAQ users as
 * objects. clProductoCapa flattens those into ids and names, next to IdRespuesta and
 * MensajeRespuesta. The two nested types test each column with Utilerias.ValidaColumna and fall
 * back to 0, empty text, false or 1 January 1900 when it fails, so a partial result set still
 * loads. clProductoCapa's row constructor indexes most columns directly and needs them present.
 * EProductoCapaE reaches clProductoCapa through an explicit cast.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace IxdeRex.Entidades {
    /// <summary>
    /// Nested shape: Producto and the three EUsuario properties are objects, and the row
    /// constructor fills only the product's id, code, number, control and description and each
    /// user's IdUsuario.
    /// </summary>
    public class EProductoCapa {
        public int IdProductoCapa { get; set; }
        public EProducto Producto { get; set; }
        public string NumeroSerie { get; set; }
        public string NumeroLote { get; set; }
        public string NumeroPedimento { get; set; }
        /// <summary>
        /// The row constructor stores 1 January 1900 for a failed date column. The parameterless
        /// constructor leaves these dates at DateTime.MinValue, so the two paths give different
        /// "empty" dates.
        /// </summary>
        public DateTime FechaHoraPedimento { get; set; }
        public DateTime FechaHoraFabricacion { get; set; }
        public DateTime FechaHoraCaducidad { get; set; }
        public int NumeroAduana { get; set; }
        public string Aduana { get; set; }
        public string ClaveSAT { get; set; }
        public bool EnviadoACONTPAQ { get; set; }
        /// <summary>
        /// Null here means no integer id was read; see the row constructor for when that happens.
        /// </summary>
        public int? IdCapaCONTPAQ { get; set; }
        public EUsuario UsuarioEnviaContPAQ { get; set; }
        /// <summary>
        /// Nullable, yet the row constructor never leaves it null, so HasValue is true on every
        /// row-built instance.
        /// </summary>
        public DateTime? FechaHoraEnviadoACONTPAQ { get; set; }
        public EUsuario UsuarioAlta { get; set; }
        public DateTime FechaHoraAlta { get; set; }
        public EUsuario UsuarioCambio { get; set; }
        public DateTime FechaHoraCambio { get; set; }
        public bool Baja { get; set; }

        /// <summary>
        /// Creates the nested objects first so callers can assign Producto.IdProducto or
        /// UsuarioAlta.IdUsuario without null checks. Text fields start empty, the non-nullable
        /// dates stay DateTime.MinValue, and IdCapaCONTPAQ and FechaHoraEnviadoACONTPAQ stay null.
        /// </summary>
        public EProductoCapa() {
            Producto = new EProducto();
            UsuarioEnviaContPAQ = new EUsuario();
            UsuarioAlta = new EUsuario();
            UsuarioCambio = new EUsuario();
            NumeroLote = "";
            NumeroPedimento = "";
            NumeroSerie = "";
            Aduana = "";
            ClaveSAT = "";
        }

        /// <summary>
        /// The nested objects must exist before the lines below write into them. Each column is
        /// read only when ValidaColumna accepts it, otherwise a fixed default is used. For example,
        /// a row with no NumeroAduana gives 0 and one with no FechaHoraCaducidad gives 1900-01-01.
        /// Product and user properties not named here keep their EProducto and EUsuario defaults.
        /// </summary>
        public EProductoCapa(DataRow dr) {
            Producto = new EProducto();
            UsuarioEnviaContPAQ = new EUsuario();
            UsuarioAlta = new EUsuario();
            UsuarioCambio = new EUsuario();
            // Convert.ToInt32 accepts any convertible value, and a decimal 5.6 rounds to 6 rather
            // than failing.
            IdProductoCapa = (!Utilerias.ValidaColumna(dr, "IdProductoCapa")) ? 0 : Convert.ToInt32(dr["IdProductoCapa"]);
            Producto.IdProducto = (!Utilerias.ValidaColumna(dr, "IdProducto")) ? 0 : Convert.ToInt32(dr["IdProducto"]);
            Producto.CodigoProducto = (!Utilerias.ValidaColumna(dr, "CodigoProducto")) ? "" : dr["CodigoProducto"].ToString();
            Producto.NumeroProducto = (!Utilerias.ValidaColumna(dr, "NumeroProducto")) ? "" : dr["NumeroProducto"].ToString();
            // The fallback 1 and any stored integer are cast straight to EControlExistencia with
            // no range check. A stored 7 therefore becomes an undefined enum value, not an error.
            Producto.ControlExistencia = (EControlExistencia)((!Utilerias.ValidaColumna(dr, "ControlExistencia")) ? 1 : Convert.ToInt32(dr["ControlExistencia"]));
            Producto.Descripcion = (!Utilerias.ValidaColumna(dr, "DescripcionProducto")) ? "" : dr["DescripcionProducto"].ToString();
            NumeroSerie = (!Utilerias.ValidaColumna(dr, "NumeroSerie")) ? "" : dr["NumeroSerie"].ToString();
            NumeroLote = (!Utilerias.ValidaColumna(dr, "NumeroLote")) ? "" : dr["NumeroLote"].ToString();
            NumeroPedimento = (!Utilerias.ValidaColumna(dr, "NumeroPedimento")) ? "" : dr["NumeroPedimento"].ToString();
            FechaHoraPedimento = (!Utilerias.ValidaColumna(dr, "FechaHoraPedimento")) ? new DateTime(1900, 01, 01) : Convert.ToDateTime(dr["FechaHoraPedimento"]);
            FechaHoraFabricacion = (!Utilerias.ValidaColumna(dr, "FechaHoraFabricacion")) ? new DateTime(1900, 01, 01) : Convert.ToDateTime(dr["FechaHoraFabricacion"]);
            FechaHoraCaducidad = (!Utilerias.ValidaColumna(dr, "FechaHoraCaducidad")) ? new DateTime(1900, 01, 01) : Convert.ToDateTime(dr["FechaHoraCaducidad"]);
            NumeroAduana = (!Utilerias.ValidaColumna(dr, "NumeroAduana")) ? 0 : Convert.ToInt32(dr["NumeroAduana"]);
            Aduana = (!Utilerias.ValidaColumna(dr, "Aduana")) ? "" : dr["Aduana"].ToString();
            ClaveSAT = (!Utilerias.ValidaColumna(dr, "ClaveSAT")) ? "" : dr["ClaveSAT"].ToString();
            // The && short-circuits, so Convert.ToBoolean runs only on an accepted column. A
            // failed column gives false, and a stored bit 1 or nonzero number gives true.
            EnviadoACONTPAQ = (Utilerias.ValidaColumna(dr, "EnviadoACONTPAQ") && Convert.ToBoolean(dr["EnviadoACONTPAQ"]));
            // The as int? form performs no conversion. Only a boxed Int32 survives, and any other
            // type, such as a bigint 42, decimal or DBNull, becomes null.
            IdCapaCONTPAQ = (Utilerias.ValidaColumna(dr, "IdCapaCONTPAQ") ? dr["IdCapaCONTPAQ"] as int? : null);
            UsuarioEnviaContPAQ.IdUsuario = (!Utilerias.ValidaColumna(dr, "IdUsuarioEnviaCONTPAQ")) ? 0 : Convert.ToInt32(dr["IdUsuarioEnviaCONTPAQ"]);
            // A failed column yields 1900-01-01 rather than null, which is why the property always
            // has a value after this constructor.
            FechaHoraEnviadoACONTPAQ = (!Utilerias.ValidaColumna(dr, "FechaHoraEnviadoACONTPAQ")) ? new DateTime(1900, 01, 01) : Convert.ToDateTime(dr["FechaHoraEnviadoACONTPAQ"]);
            UsuarioAlta.IdUsuario = (!Utilerias.ValidaColumna(dr, "IdUsuarioAlta")) ? 0 : Convert.ToInt32(dr["IdUsuarioAlta"]);
            FechaHoraAlta = (!Utilerias.ValidaColumna(dr, "FechaHoraAlta")) ? new DateTime(1900, 01, 01) : Convert.ToDateTime(dr["FechaHoraAlta"]);
            UsuarioCambio.IdUsuario = (!Utilerias.ValidaColumna(dr, "IdUsuarioCambio")) ? 0 : Convert.ToInt32(dr["IdUsuarioCambio"]);
            FechaHoraCambio = (!Utilerias.ValidaColumna(dr, "FechaHoraCambio")) ? new DateTime(1900, 01, 01) : Convert.ToDateTime(dr["FechaHoraCambio"]);
            Baja = (Utilerias.ValidaColumna(dr, "Baja") && Convert.ToBoolean(dr["Baja"]));
        }
    }

    /// <summary>
    /// Same data as EProductoCapa plus the product's IdEmpresa and an Existencia list. This is the
    /// shape the explicit operator in clProductoCapa flattens.
    /// </summary>
    public class EProductoCapaE {
        public int IdProductoCapa { get; set; }
        public EProducto Producto { get; set; }
        public string NumeroSerie { get; set; }
        public string NumeroLote { get; set; }
        public string NumeroPedimento { get; set; }
        public DateTime FechaHoraPedimento { get; set; }
        public DateTime FechaHoraFabricacion { get; set; }
        public DateTime FechaHoraCaducidad { get; set; }
        public int NumeroAduana { get; set; }
        public string Aduana { get; set; }
        public string ClaveSAT { get; set; }
        public bool EnviadoACONTPAQ { get; set; }
        public int? IdCapaCONTPAQ { get; set; }
        public EUsuario UsuarioEnviaContPAQ { get; set; }
        public DateTime? FechaHoraEnviadoACONTPAQ { get; set; }
        public EUsuario UsuarioAlta { get; set; }
        public DateTime FechaHoraAlta { get; set; }
        public EUsuario UsuarioCambio { get; set; }
        public DateTime FechaHoraCambio { get; set; }
        public bool Baja { get; set; }
        /// <summary>
        /// No constructor here fills the list. Both start it empty, so it is never null after
        /// construction.
        /// </summary>
        public List<EExistenciasProductoCapa> Existencia { get; set; }

        /// <summary>
        /// Unlike EProductoCapa's parameterless constructor, this one leaves NumeroSerie,
        /// NumeroLote, NumeroPedimento, Aduana and ClaveSAT null. The cast to clProductoCapa copies
        /// those nulls unchanged.
        /// </summary>
        public EProductoCapaE() {
            Producto = new EProducto();
            UsuarioEnviaContPAQ = new EUsuario();
            UsuarioAlta = new EUsuario();
            UsuarioCambio = new EUsuario();
            Existencia = new List<EExistenciasProductoCapa>();
        }

        /// <summary>
        /// Reads the same columns with the same fallbacks as EProductoCapa's row constructor, adds
        /// IdEmpresa, and leaves Existencia empty.
        /// </summary>
        public EProductoCapaE(DataRow dr) {
            Producto = new EProducto();
            UsuarioEnviaContPAQ = new EUsuario();
            UsuarioAlta = new EUsuario();
            UsuarioCambio = new EUsuario();
            Existencia = new List<EExistenciasProductoCapa>();
            IdProductoCapa = (!Utilerias.ValidaColumna(dr, "IdProductoCapa")) ? 0 : Convert.ToInt32(dr["IdProductoCapa"]);
            Producto.IdProducto = (!Utilerias.ValidaColumna(dr, "IdProducto")) ? 0 : Convert.ToInt32(dr["IdProducto"]);
            Producto.CodigoProducto = (!Utilerias.ValidaColumna(dr, "CodigoProducto")) ? "" : dr["CodigoProducto"].ToString();
            Producto.NumeroProducto = (!Utilerias.ValidaColumna(dr, "NumeroProducto")) ? "" : dr["NumeroProducto"].ToString();
            Producto.ControlExistencia = (EControlExistencia)((!Utilerias.ValidaColumna(dr, "ControlExistencia")) ? 1 : Convert.ToInt32(dr["ControlExistencia"]));
            Producto.Descripcion = (!Utilerias.ValidaColumna(dr, "DescripcionProducto")) ? "" : dr["DescripcionProducto"].ToString();
            // IdEmpresa is kept on Producto, and the explicit operator copies it from there into
            // clProductoCapa.IdEmpresa.
            Producto.IdEmpresa = (!Utilerias.ValidaColumna(dr, "IdEmpresa")) ? 0 : Convert.ToInt32(dr["IdEmpresa"]);
            NumeroSerie = (!Utilerias.ValidaColumna(dr, "NumeroSerie")) ? "" : dr["NumeroSerie"].ToString();
            NumeroLote = (!Utilerias.ValidaColumna(dr, "NumeroLote")) ? "" : dr["NumeroLote"].ToString();
            NumeroPedimento = (!Utilerias.ValidaColumna(dr, "NumeroPedimento")) ? "" : dr["NumeroPedimento"].ToString();
            FechaHoraPedimento = (!Utilerias.ValidaColumna(dr, "FechaHoraPedimento")) ? new DateTime(1900, 01, 01) : Convert.ToDateTime(dr["FechaHoraPedimento"]);
            FechaHoraFabricacion = (!Utilerias.ValidaColumna(dr, "FechaHoraFabricacion")) ? new DateTime(1900, 01, 01) : Convert.ToDateTime(dr["FechaHoraFabricacion"]);
            FechaHoraCaducidad = (!Utilerias.ValidaColumna(dr, "FechaHoraCaducidad")) ? new DateTime(1900, 01, 01) : Convert.ToDateTime(dr["FechaHoraCaducidad"]);
            NumeroAduana = (!Utilerias.ValidaColumna(dr, "NumeroAduana")) ? 0 : Convert.ToInt32(dr["NumeroAduana"]);
            Aduana = (!Utilerias.ValidaColumna(dr, "Aduana")) ? "" : dr["Aduana"].ToString();
            ClaveSAT = (!Utilerias.ValidaColumna(dr, "ClaveSAT")) ? "" : dr["ClaveSAT"].ToString();
            EnviadoACONTPAQ = (Utilerias.ValidaColumna(dr, "EnviadoACONTPAQ") && Convert.ToBoolean(dr["EnviadoACONTPAQ"]));
            // As in EProductoCapa, only a boxed Int32 is kept, and every other value type or
            // DBNull gives null.
            IdCapaCONTPAQ = (Utilerias.ValidaColumna(dr, "IdCapaCONTPAQ") ? dr["IdCapaCONTPAQ"] as int? : null);
            UsuarioEnviaContPAQ.IdUsuario = (!Utilerias.ValidaColumna(dr, "IdUsuarioEnviaCONTPAQ")) ? 0 : Convert.ToInt32(dr["IdUsuarioEnviaCONTPAQ"]);
            FechaHoraEnviadoACONTPAQ = (!Utilerias.ValidaColumna(dr, "FechaHoraEnviadoACONTPAQ")) ? new DateTime(1900, 01, 01) : Convert.ToDateTime(dr["FechaHoraEnviadoACONTPAQ"]);
            UsuarioAlta.IdUsuario = (!Utilerias.ValidaColumna(dr, "IdUsuarioAlta")) ? 0 : Convert.ToInt32(dr["IdUsuarioAlta"]);
            FechaHoraAlta = (!Utilerias.ValidaColumna(dr, "FechaHoraAlta")) ? new DateTime(1900, 01, 01) : Convert.ToDateTime(dr["FechaHoraAlta"]);
            UsuarioCambio.IdUsuario = (!Utilerias.ValidaColumna(dr, "IdUsuarioCambio")) ? 0 : Convert.ToInt32(dr["IdUsuarioCambio"]);
            FechaHoraCambio = (!Utilerias.ValidaColumna(dr, "FechaHoraCambio")) ? new DateTime(1900, 01, 01) : Convert.ToDateTime(dr["FechaHoraCambio"]);
            Baja = (Utilerias.ValidaColumna(dr, "Baja") && Convert.ToBoolean(dr["Baja"]));
        }
    }

    /// <summary>
    /// Flat shape: user and product data appear as plain ids and names, beside a response code and
    /// message.
    /// </summary>
    public class clProductoCapa {
        /// <summary>
        /// Only the (idRespuesta, mensajeRespuesta) constructor sets this and MensajeRespuesta.
        /// Row-built and cast instances keep 0 and null.
        /// </summary>
        public int IdRespuesta { get; set; }
        public string MensajeRespuesta { get; set; }
        public int IdProductoCapa { get; set; }
        public int IdProducto { get; set; }
        public string CodigoProducto { get; set; }
        public string NumeroProducto { get; set; }
        public EControlExistencia ControlExistencia { get; set; }
        public string DescripcionProducto { get; set; }
        public string NumeroSerie { get; set; }
        public string NumeroLote { get; set; }
        public string NumeroPedimento { get; set; }
        public DateTime FechaHoraPedimento { get; set; }
        public DateTime FechaHoraFabricacion { get; set; }
        public DateTime FechaHoraCaducidad { get; set; }
        public int NumeroAduana { get; set; }
        public string Aduana { get; set; }
        public string ClaveSAT { get; set; }
        public bool EnviadoACONTPAQ { get; set; }
        public int? IdCapaCONTPAQ { get; set; }
        public int IdUsuarioEnviaCONTPAQ { get; set; }
        public DateTime FechaHoraEnviadoACONTPAQ { get; set; }
        public int IdUsuarioAlta { get; set; }
        public DateTime FechaHoraAlta { get; set; }
        public int IdUsuarioCambio { get; set; }
        public DateTime FechaHoraCambio { get; set; }
        public string UsuarioAlta { get; set; }
        public string UsuarioCambio { get; set; }
        public string UsuarioEnviaCONTPAQ { get; set; }
        public bool Baja { get; set; }
        public int IdEmpresa { get; set; }

        public clProductoCapa() { }

        /// <summary>
        /// Sets every data field to a neutral value so a status-only result carries no null
        /// strings. IdCapaCONTPAQ becomes 0 rather than null, ControlExistencia Unidades, and every
        /// date 1 January 1900.
        /// </summary>
        public clProductoCapa(int idRespuesta, string mensajeRespuesta) { IdRespuesta = idRespuesta; MensajeRespuesta = mensajeRespuesta; IdProductoCapa = 0; IdProducto = 0; CodigoProducto = ""; NumeroProducto = ""; ControlExistencia = EControlExistencia.Unidades; DescripcionProducto = ""; NumeroSerie = ""; NumeroLote = ""; NumeroPedimento = ""; FechaHoraPedimento = new DateTime(1900, 01, 01); FechaHoraFabricacion = new DateTime(1900, 01, 01); FechaHoraCaducidad = new DateTime(1900, 01, 01); NumeroAduana = 0; Aduana = ""; ClaveSAT = ""; IdUsuarioAlta = 0; FechaHoraAlta = new DateTime(1900, 01, 01); IdUsuarioCambio = 0; FechaHoraCambio = new DateTime(1900, 01, 01); Baja = false; EnviadoACONTPAQ = false; IdCapaCONTPAQ = 0; IdUsuarioEnviaCONTPAQ = 0; FechaHoraEnviadoACONTPAQ = new DateTime(1900, 01, 01); UsuarioAlta = ""; UsuarioCambio = ""; UsuarioEnviaCONTPAQ = ""; IdEmpresa = 0; }

        /// <summary>
        /// The indexer throws ArgumentException for an absent column. Convert.ToInt32, ToDateTime
        /// and ToBoolean throw InvalidCastException on DBNull. Every unguarded column must
        /// therefore exist and, for numbers, dates and flags, be non-null. Only IdEmpresa may be
        /// missing.
        /// </summary>
        public clProductoCapa(DataRow dr) {
            IdProductoCapa = Convert.ToInt32(dr["IdProductoCapa"]);
            IdProducto = Convert.ToInt32(dr["IdProducto"]);
            CodigoProducto = (dr["CodigoProducto"] == DBNull.Value) ? "" : dr["CodigoProducto"].ToString();
            NumeroProducto = (dr["NumeroProducto"] == DBNull.Value) ? "" : dr["NumeroProducto"].ToString();
            ControlExistencia = (EControlExistencia)((dr["ControlExistencia"] == DBNull.Value) ? 1 : Convert.ToInt32(dr["ControlExistencia"]));
            DescripcionProducto = (dr["DescripcionProducto"] == DBNull.Value) ? "" : dr["DescripcionProducto"].ToString();
            // DBNull.ToString() returns an empty string, so these text columns need no explicit
            // null check to yield "".
            NumeroSerie = dr["NumeroSerie"].ToString();
            NumeroLote = dr["NumeroLote"].ToString();
            NumeroPedimento = dr["NumeroPedimento"].ToString();
            FechaHoraPedimento = Convert.ToDateTime(dr["FechaHoraPedimento"]);
            FechaHoraFabricacion = Convert.ToDateTime(dr["FechaHoraFabricacion"]);
            FechaHoraCaducidad = Convert.ToDateTime(dr["FechaHoraCaducidad"]);
            NumeroAduana = Convert.ToInt32(dr["NumeroAduana"]);
            Aduana = dr["Aduana"].ToString();
            ClaveSAT = dr["ClaveSAT"].ToString();
            EnviadoACONTPAQ = Convert.ToBoolean(dr["EnviadoACONTPAQ"]);
            // A null id becomes 0 here, while the nested types use null, so after this constructor
            // 0 and "no id" look the same.
            IdCapaCONTPAQ = (dr["IdCapaCONTPAQ"] == DBNull.Value) ? 0 : Convert.ToInt32(dr["IdCapaCONTPAQ"]);
            IdUsuarioEnviaCONTPAQ = (dr["IdUsuarioEnviaCONTPAQ"] == DBNull.Value) ? 0 : Convert.ToInt32(dr["IdUsuarioEnviaCONTPAQ"]);
            // Day and month are both 01, so the parsed value is 1 January 1900 whichever day-month
            // order the current culture uses.
            FechaHoraEnviadoACONTPAQ = (dr["FechaHoraEnviadoACONTPAQ"] == DBNull.Value) ? DateTime.Parse("01/01/1900") : Convert.ToDateTime(dr["FechaHoraEnviadoACONTPAQ"]);
            IdUsuarioAlta = Convert.ToInt32(dr["IdUsuarioAlta"]);
            FechaHoraAlta = Convert.ToDateTime(dr["FechaHoraAlta"]);
            IdUsuarioCambio = Convert.ToInt32(dr["IdUsuarioCambio"]);
            FechaHoraCambio = Convert.ToDateTime(dr["FechaHoraCambio"]);
            Baja = Convert.ToBoolean(dr["Baja"]);
            // User names come from their own columns. The nested types fill only user ids, so
            // these names exist only on row-built clProductoCapa instances and in the cast from
            // EUsuario.Usuario.
            UsuarioAlta = (dr["UsuarioAlta"] == DBNull.Value) ? "" : dr["UsuarioAlta"].ToString();
            UsuarioCambio = (dr["UsuarioCambio"] == DBNull.Value) ? "" : dr["UsuarioCambio"].ToString();
            UsuarioEnviaCONTPAQ = (dr["UsuarioEnviaCONTPAQ"] == DBNull.Value) ? "" : dr["UsuarioEnviaCONTPAQ"].ToString();
            // The only column tested with ValidaColumna here, so rows without IdEmpresa still load
            // with 0.
            IdEmpresa = (!Utilerias.ValidaColumna(dr, "IdEmpresa")) ? 0 : Convert.ToInt32(dr["IdEmpresa"]);
        }

        /// <summary>
        /// Flattens the nested object field by field. A null Producto or user object becomes 0 or
        /// "", but the capa's own strings are copied as they are, nulls included. A null
        /// FechaHoraEnviadoACONTPAQ becomes DateTime.MinValue, not the 1900-01-01 used elsewhere.
        /// Existencia, IdRespuesta and MensajeRespuesta are not carried over.
        /// </summary>
        public static explicit operator clProductoCapa(EProductoCapaE EProductoCapaE) {
            clProductoCapa x = new clProductoCapa();
            x.IdProductoCapa = EProductoCapaE.IdProductoCapa;
            x.IdProducto = EProductoCapaE.Producto?.IdProducto ?? 0;
            x.CodigoProducto = EProductoCapaE.Producto?.CodigoProducto ?? "";
            x.NumeroProducto = EProductoCapaE.Producto?.NumeroProducto ?? "";
            x.ControlExistencia = EProductoCapaE.Producto.ControlExistencia;
            x.DescripcionProducto = EProductoCapaE.Producto?.Descripcion ?? "";
            x.NumeroSerie = EProductoCapaE.NumeroSerie;
            x.NumeroLote = EProductoCapaE.NumeroLote;
            x.NumeroPedimento = EProductoCapaE.NumeroPedimento;
            x.FechaHoraPedimento = EProductoCapaE.FechaHoraPedimento;
            x.FechaHoraFabricacion = EProductoCapaE.FechaHoraFabricacion;
            x.FechaHoraCaducidad = EProductoCapaE.FechaHoraCaducidad;
            x.NumeroAduana = EProductoCapaE.NumeroAduana;
            x.Aduana = EProductoCapaE.Aduana;
            x.ClaveSAT = EProductoCapaE.ClaveSAT;
            x.EnviadoACONTPAQ = EProductoCapaE.EnviadoACONTPAQ;
            // Copied as a nullable, so a null stays null here, unlike the row constructor, which
            // turns null into 0.
            x.IdCapaCONTPAQ = EProductoCapaE.IdCapaCONTPAQ;
            x.IdUsuarioEnviaCONTPAQ = EProductoCapaE.UsuarioEnviaContPAQ?.IdUsuario ?? 0;
            x.FechaHoraEnviadoACONTPAQ = EProductoCapaE.FechaHoraEnviadoACONTPAQ ?? DateTime.MinValue;
            x.IdUsuarioAlta = EProductoCapaE.UsuarioAlta?.IdUsuario ?? 0;
            x.FechaHoraAlta = EProductoCapaE.FechaHoraAlta;
            x.IdUsuarioCambio = EProductoCapaE.UsuarioCambio?.IdUsuario ?? 0;
            x.FechaHoraCambio = EProductoCapaE.FechaHoraCambio;
            x.Baja = EProductoCapaE.Baja;
            x.UsuarioAlta = EProductoCapaE.UsuarioAlta?.Usuario ?? "";
            x.UsuarioCambio = EProductoCapaE.UsuarioCambio?.Usuario ?? "";
            x.UsuarioEnviaCONTPAQ = EProductoCapaE.UsuarioEnviaContPAQ?.Usuario ?? "";
            x.IdEmpresa = EProductoCapaE.Producto?.IdEmpresa ?? 0;
            return x;
        }
    }
}
