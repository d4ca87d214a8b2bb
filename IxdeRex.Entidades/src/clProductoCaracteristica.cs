/*
 * Flattens a product-with-characteristics record into one object with plain id and name fields,
 * plus a result code and message. The DataRow constructor reads one query row by fixed column
 * names. The two-argument constructor builds an empty record that carries only a result code and
 * message. The explicit cast copies from an EProductoCaracteristicaE, replacing each missing
 * nested object with 0 or an empty string. After any constructor or the cast, each of the three
 * characteristic slots holds a clCaracteristicas instance, so callers can read its fields without
 * a null check.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    public class clProductoCaracteristica
    {
        /// <summary>
        /// Result code and message for the caller. Only the two-argument constructor sets them; the
        /// DataRow constructor and the cast leave them at 0 and null.
        /// </summary>
        public int IdRespuesta { get; set; }
        public string MensajeRespuesta { get; set; }
        public int IdProductoCaracteristica { get; set; }
        public int IdProducto { get; set; }
        public string CodigoProducto { get; set; }
        public string NumeroProducto { get; set; }
        public EControlExistencia ControlExistencia { get; set; }
        public string DescripcionProducto { get; set; }
        /// <summary>
        /// Each slot flattens a characteristic and its type into one object. When the slot is built
        /// from a row or by the cast and has no characteristic, it holds IdCaracteristica 0 and
        /// empty texts.
        /// </summary>
        public clCaracteristicas Cararteristica1 { get; set; }
        public clCaracteristicas Cararteristica2 { get; set; }
        public clCaracteristicas Cararteristica3 { get; set; }
        public decimal PrecioUnitarioCaracteristica { get; set; }
        public string NumeroProductoCaracteristica { get; set; }
        public bool EnviadoACONTPAQ { get; set; }
        /// <summary>
        /// Nullable, but the two-argument and DataRow constructors set it to 0 rather than null.
        /// Only the cast can leave it null, by copying a null from the source.
        /// </summary>
        public int? IdProductoCaracteristicaCapaCONTPAQ { get; set; }
        /// <summary>
        /// User ids and user names are kept as separate flat fields here, where the entity classes
        /// hold EUsuario objects.
        /// </summary>
        public int IdUsuarioEnviaCONTPAQ { get; set; }
        public DateTime FechaHoraEnviadoACONTPAQ { get; set; }
        public int IdUsuarioAlta  { get; set; }
        public DateTime FechaHoraAlta { get; set; }
        public int IdUsuarioCambio { get; set; }
        public DateTime FechaHoraCambio { get; set; }
        public string UsuarioAlta { get; set; }
        public string UsuarioCambio { get; set; }
        public string UsuarioEnviaCONTPAQ { get; set; }
        public bool Baja  { get; set; }

        /// <summary>
        /// Creates only the characteristic slots. Strings stay null, dates stay DateTime.MinValue
        /// and the other fields keep their type defaults, so the object is meant to be filled field
        /// by field, as the cast does.
        /// </summary>
        public clProductoCaracteristica()
        {
            Cararteristica1 = new clCaracteristicas();
            Cararteristica2 = new clCaracteristicas();
            Cararteristica3 = new clCaracteristicas();
        }
        /// <summary>
        /// Builds an empty record that carries only an outcome. Ids are 0, texts are empty, flags
        /// are false and every date is the 1900-01-01 placeholder that the DataRow constructor also
        /// uses for a missing send date.
        /// </summary>
        public clProductoCaracteristica(int idRespuesta, string mensajeRespuesta)
        {
            IdRespuesta = idRespuesta;
            MensajeRespuesta = mensajeRespuesta;
            IdProductoCaracteristica = 0;
            IdProducto = 0;
            CodigoProducto = "";
            NumeroProducto = "";
            ControlExistencia = EControlExistencia.Unidades;
            DescripcionProducto = "";
            Cararteristica1 = new clCaracteristicas();
            Cararteristica2 = new clCaracteristicas();
            Cararteristica3 = new clCaracteristicas();
            PrecioUnitarioCaracteristica = 0.0M;
            NumeroProductoCaracteristica = "";
            IdUsuarioAlta = 0;
            FechaHoraAlta = new DateTime(1900, 1, 1);
            IdUsuarioCambio = 0;
            FechaHoraCambio = new DateTime(1900, 1, 1);
            Baja = false;
            EnviadoACONTPAQ = false;
            IdProductoCaracteristicaCapaCONTPAQ = 0;
            IdUsuarioEnviaCONTPAQ = 0;
            FechaHoraEnviadoACONTPAQ = new DateTime(1900, 1, 1);
            UsuarioAlta = "";
            UsuarioCambio = "";
            UsuarioEnviaCONTPAQ = "";
        }
        /// <summary>
        /// Reads one row by fixed column names, so the row's table must contain every column named
        /// here; the DataRow indexer throws for an unknown column name. Columns read without a
        /// DBNull check (the two ids, the price, the audit users and dates, Baja and
        /// EnviadoACONTPAQ) must hold values, because Convert throws InvalidCastException on
        /// DBNull.
        /// </summary>
        public clProductoCaracteristica(DataRow dr)
        {
            IdProductoCaracteristica = Convert.ToInt32(dr["IdProductoCaracteristica"]);
            IdProducto = Convert.ToInt32(dr["IdProducto"]);
            CodigoProducto = dr["CodigoProducto"] == DBNull.Value ? "" : dr["CodigoProducto"].ToString();
            NumeroProducto = dr["NumeroProducto"] == DBNull.Value ? "" : dr["NumeroProducto"].ToString();
            // A null value falls back to Unidades. Any other number is cast to the enum with no
            // range check, so an undefined number is kept as it is.
            ControlExistencia = dr["ControlExistencia"] == DBNull.Value ? EControlExistencia.Unidades : (EControlExistencia)Convert.ToInt32(dr["ControlExistencia"]);
            DescripcionProducto = dr["DescripcionProducto"] == DBNull.Value ? "" : dr["DescripcionProducto"].ToString();
            // DBNull characteristic columns become 0 or an empty string. A product with only one
            // characteristic therefore still gets three slots, the unused ones holding 0, 0 and
            // empty texts.
            Cararteristica1 = new clCaracteristicas
            {
                IdCaracteristica = dr["IdCaracteristica1"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdCaracteristica1"]),
                IdTipoCaracteristica = dr["IdTipoCaracteristica1"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdTipoCaracteristica1"]),
                TipoCaracteristica = dr["TipoCaracteristica1"] == DBNull.Value ? "" : dr["TipoCaracteristica1"].ToString(),
                ClaveCaracteristica = dr["ClaveCaracteristica1"] == DBNull.Value ? "" : dr["ClaveCaracteristica1"].ToString(),
                DescripcionCaracteristica = dr["DescripcionCaracteristica1"] == DBNull.Value ? "" : dr["DescripcionCaracteristica1"].ToString(),
            };
            Cararteristica2 = new clCaracteristicas
            {
                IdCaracteristica = dr["IdCaracteristica2"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdCaracteristica2"]),
                IdTipoCaracteristica = dr["IdTipoCaracteristica2"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdTipoCaracteristica2"]),
                TipoCaracteristica = dr["TipoCaracteristica2"] == DBNull.Value ? "" : dr["TipoCaracteristica2"].ToString(),
                ClaveCaracteristica = dr["ClaveCaracteristica2"] == DBNull.Value ? "" : dr["ClaveCaracteristica2"].ToString(),
                DescripcionCaracteristica = dr["DescripcionCaracteristica2"] == DBNull.Value ? "" : dr["DescripcionCaracteristica2"].ToString()
            };
            Cararteristica3 = new clCaracteristicas
            {
                IdCaracteristica = dr["IdCaracteristica3"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdCaracteristica3"]),
                IdTipoCaracteristica = dr["IdTipoCaracteristica3"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdTipoCaracteristica3"]),
                TipoCaracteristica = dr["TipoCaracteristica3"] == DBNull.Value ? "" : dr["TipoCaracteristica3"].ToString(),
                ClaveCaracteristica = dr["ClaveCaracteristica3"] == DBNull.Value ? "" : dr["ClaveCaracteristica3"].ToString(),
                DescripcionCaracteristica = dr["DescripcionCaracteristica3"] == DBNull.Value ? "" : dr["DescripcionCaracteristica3"].ToString()
            };
            PrecioUnitarioCaracteristica = Convert.ToDecimal(dr["PrecioUnitarioProductoCaracteristica"]);
            // No DBNull check is needed for this string, because DBNull.ToString() returns an
            // empty string; a null product number reads as empty.
            NumeroProductoCaracteristica = dr["NumeroProductoCaracteristica"].ToString();
            IdUsuarioAlta = Convert.ToInt32(dr["IdUsuarioAlta"]);
            FechaHoraAlta = Convert.ToDateTime(dr["FechaHoraAlta"]);
            IdUsuarioCambio = Convert.ToInt32(dr["IdUsuarioCambio"]);
            FechaHoraCambio = Convert.ToDateTime(dr["FechaHoraCambio"]);
            Baja = Convert.ToBoolean(dr["Baja"]);
            EnviadoACONTPAQ = Convert.ToBoolean(dr["EnviadoACONTPAQ"]);
            // A null layer id becomes 0, so after this constructor the nullable property is never
            // null.
            IdProductoCaracteristicaCapaCONTPAQ = dr["IdProductoCaracteristicaCapaCONTPAQ"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdProductoCaracteristicaCapaCONTPAQ"]);
            IdUsuarioEnviaCONTPAQ = dr["IdUsuarioEnviaCONTPAQ"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdUsuarioEnviaCONTPAQ"]);
            // DateTime.Parse follows the current culture. The string 01/01/1900 reads as January 1
            // whether the day or the month comes first, so the placeholder equals the new
            // DateTime(1900, 1, 1) used by the other constructor.
            FechaHoraEnviadoACONTPAQ = dr["FechaHoraEnviadoACONTPAQ"] == DBNull.Value ? DateTime.Parse("01/01/1900") : Convert.ToDateTime(dr["FechaHoraEnviadoACONTPAQ"]);
            UsuarioAlta = dr["UsuarioAlta"] == DBNull.Value ? "" : dr["UsuarioAlta"].ToString();
            UsuarioCambio = dr["UsuarioCambio"] == DBNull.Value ? "" : dr["UsuarioCambio"].ToString();
            UsuarioEnviaCONTPAQ = dr["UsuarioEnviaCONTPAQ"] == DBNull.Value ? "" : dr["UsuarioEnviaCONTPAQ"].ToString();
        }

        /// <summary>
        /// Copies an EProductoCaracteristicaE into the flat shape. Each nested value read through
        /// ?. falls back to 0 or an empty string when missing. The Existencia list has no
        /// counterpart here, so the stock data is not carried over.
        /// </summary>
        public static explicit operator clProductoCaracteristica(EProductoCaracteristicaE EProductoCaracteristicaE)
        {
            clProductoCaracteristica obj = new clProductoCaracteristica();
            obj.IdProductoCaracteristica = EProductoCaracteristicaE.IdProductoCaracteristica;
            obj.IdProducto = EProductoCaracteristicaE.Producto?.IdProducto ?? 0;
            obj.CodigoProducto = EProductoCaracteristicaE.Producto?.CodigoProducto ?? "";
            obj.NumeroProducto = EProductoCaracteristicaE.Producto?.NumeroProducto ?? "";
            obj.ControlExistencia = EProductoCaracteristicaE.Producto.ControlExistencia;
            obj.DescripcionProducto = EProductoCaracteristicaE.Producto?.Descripcion ?? "";
            // A null characteristic, or a null type inside it, gives a slot of zeros and empty
            // strings. For example, an entity made with its parameterless constructor has all
            // three characteristics null, so all three slots come out as 0, 0 and empty texts.
            obj.Cararteristica1 = new clCaracteristicas
            {
                IdCaracteristica = EProductoCaracteristicaE.Caracteristica1?.IdCaracteristica ?? 0,
                IdTipoCaracteristica = EProductoCaracteristicaE.Caracteristica1?.TipoCaracteristica?.IdTipoCaracteristica ?? 0,
                TipoCaracteristica = EProductoCaracteristicaE.Caracteristica1?.TipoCaracteristica?.TipoCaracteristica ?? "",
                ClaveCaracteristica = EProductoCaracteristicaE.Caracteristica1?.ClaveCaracteristica ?? "",
                DescripcionCaracteristica = EProductoCaracteristicaE.Caracteristica1?.DescripcionCaracteristica ?? ""
            };
            obj.Cararteristica2 = new clCaracteristicas
            {
                IdCaracteristica = EProductoCaracteristicaE.Caracteristica2?.IdCaracteristica ?? 0,
                IdTipoCaracteristica = EProductoCaracteristicaE.Caracteristica2?.TipoCaracteristica?.IdTipoCaracteristica ?? 0,
                TipoCaracteristica = EProductoCaracteristicaE.Caracteristica2?.TipoCaracteristica?.TipoCaracteristica ?? "",
                ClaveCaracteristica = EProductoCaracteristicaE.Caracteristica2?.ClaveCaracteristica ?? "",
                DescripcionCaracteristica = EProductoCaracteristicaE.Caracteristica2?.DescripcionCaracteristica ?? ""
            };
            obj.Cararteristica3 = new clCaracteristicas
            {
                IdCaracteristica = EProductoCaracteristicaE.Caracteristica3?.IdCaracteristica ?? 0,
                IdTipoCaracteristica = EProductoCaracteristicaE.Caracteristica3?.TipoCaracteristica?.IdTipoCaracteristica ?? 0,
                TipoCaracteristica = EProductoCaracteristicaE.Caracteristica3?.TipoCaracteristica?.TipoCaracteristica ?? "",
                ClaveCaracteristica = EProductoCaracteristicaE.Caracteristica3?.ClaveCaracteristica ?? "",
                DescripcionCaracteristica = EProductoCaracteristicaE.Caracteristica3?.DescripcionCaracteristica ?? ""
            };
            // Takes the entity's own NumeroProducto, which is the per-characteristic number.
            // NumeroProducto above comes from the nested Producto instead.
            obj.PrecioUnitarioCaracteristica = EProductoCaracteristicaE.PrecioUnitario;
            obj.NumeroProductoCaracteristica = EProductoCaracteristicaE.NumeroProducto;
            obj.IdUsuarioAlta = EProductoCaracteristicaE.UsuarioAlta?.IdUsuario ?? 0;
            obj.FechaHoraAlta = EProductoCaracteristicaE.FechaHoraAlta;
            obj.IdUsuarioCambio = EProductoCaracteristicaE.UsuarioCambio?.IdUsuario ?? 0;
            obj.FechaHoraCambio = EProductoCaracteristicaE.FechaHoraCambio;
            obj.Baja = EProductoCaracteristicaE.Baja;
            obj.EnviadoACONTPAQ = EProductoCaracteristicaE.EnviadoACONTPAQ;
            // Copied as it is, so a null source stays null here, unlike on the DataRow path.
            obj.IdProductoCaracteristicaCapaCONTPAQ = EProductoCaracteristicaE.IdProductoCaracteristicaCapaCONTPAQ;
            obj.IdUsuarioEnviaCONTPAQ = EProductoCaracteristicaE.UsuarioEnviaContPAQ?.IdUsuario ?? 0;
            // A missing send date becomes DateTime.MinValue, not the 1900-01-01 placeholder that
            // the constructors use. A check for that placeholder will not match a record built by
            // this cast.
            obj.FechaHoraEnviadoACONTPAQ = EProductoCaracteristicaE.FechaHoraEnviadoACONTPAQ ?? DateTime.MinValue;
            obj.UsuarioAlta = EProductoCaracteristicaE.UsuarioAlta?.Usuario ?? "";
            obj.UsuarioCambio = EProductoCaracteristicaE.UsuarioCambio?.Usuario ?? "";
            obj.UsuarioEnviaCONTPAQ = EProductoCaracteristicaE.UsuarioEnviaContPAQ?.Usuario ?? "";
            return obj;
        }

    }
}
