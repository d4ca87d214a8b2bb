/*
 * Links a client to a route at a position in the visit order, with a removal flag and audit data.
 * The DataRow constructor fills this object and its nested route, client and users from one joined
 * row. It also reads the client's name, tax id, number, alias, coordinates, visit frequency and
 * address parts, along with a ready-made address string.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    public class ERutaCliente
    {
        public Int32 IdRutaCliente { get; set; }
        public ERuta Ruta { get; set; }
        public ECliente Cliente { get; set; }
        public string DomicilioCliente { get; set; }
        public Int32 Orden { get; set; }
        public Boolean Baja { get; set; }
        public EUsuario UsuarioAlta { get; set; }
        public DateTime FechaHoraAlta { get; set; }
        public EUsuario UsuarioCambio { get; set; }
        public DateTime FechaHoraCambio { get; set; }

        /// <summary>
        /// DomicilioCliente starts empty here, while Orden is 0, Baja is false and the dates are
        /// DateTime.MinValue.
        /// </summary>
        public ERutaCliente()
        {
            Ruta = new ERuta();
            Cliente = new ECliente();
            UsuarioAlta = new EUsuario();
            UsuarioCambio = new EUsuario();
            DomicilioCliente = "";
        }

        /// <summary>
        /// Columns that Utilerias.ValidaColumna rejects fall back to 0, false, an empty string or 1
        /// January 1900, so a partial row still gives a complete object. For example, a row with
        /// only IdRuta and IdCliente gives Orden 0 and Baja false.
        /// </summary>
        public ERutaCliente(DataRow dr)
        {
            Ruta = new ERuta();
            Cliente = new ECliente();
            UsuarioAlta = new EUsuario();
            UsuarioCambio = new EUsuario();

            IdRutaCliente = !Utilerias.ValidaColumna(dr, "IdRutaCliente") ? 0 : Convert.ToInt32(dr["IdRutaCliente"]);
            Ruta.IdRuta = !Utilerias.ValidaColumna(dr, "IdRuta") ? 0 : Convert.ToInt32(dr["IdRuta"]);
            Cliente.IdCliente = !Utilerias.ValidaColumna(dr, "IdCliente") ? 0 : Convert.ToInt32(dr["IdCliente"]);
            Orden = !Utilerias.ValidaColumna(dr, "Orden") ? 0 : Convert.ToInt32(dr["Orden"]);
            // When the column is rejected, the && skips Convert.ToBoolean and leaves Baja false.
            Baja = Utilerias.ValidaColumna(dr, "Baja") && Convert.ToBoolean(dr["Baja"]);
            UsuarioAlta.IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuarioAlta") ? 0 : Convert.ToInt32(dr["IdUsuarioAlta"]);
            FechaHoraAlta = !Utilerias.ValidaColumna(dr, "FechaHoraAlta") ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraAlta"]);
            UsuarioCambio.IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuarioCambio") ? 0 : Convert.ToInt32(dr["IdUsuarioCambio"]);
            FechaHoraCambio = !Utilerias.ValidaColumna(dr, "FechaHoraCambio") ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraCambio"]);
       
            // These lines fill the nested client directly. Only IdCliente identifies the client,
            // and the remaining values are copies taken from the joined row.
            Cliente.RazonSocial = !Utilerias.ValidaColumna(dr, "RazonSocial") ? "" : dr["RazonSocial"].ToString();
            Cliente.RFC = !Utilerias.ValidaColumna(dr, "RFC") ? "" : dr["RFC"].ToString(); 
            Cliente.NumeroCliente = !Utilerias.ValidaColumna(dr, "NumeroCliente") ? "" : dr["NumeroCliente"].ToString(); 
            Cliente.AliasCliente = !Utilerias.ValidaColumna(dr, "AliasCliente") ? "" : dr["AliasCliente"].ToString(); 
            Cliente.Lat = !Utilerias.ValidaColumna(dr, "Lat") ? 0 : Convert.ToDecimal(dr["Lat"]);
            Cliente.Lon = !Utilerias.ValidaColumna(dr, "Lon") ? 0 : Convert.ToDecimal(dr["Lon"]); 
            Cliente.FrecuenciaVisita = !Utilerias.ValidaColumna(dr, "FrecuenciaVisita") ? 0 : Convert.ToInt32(dr["FrecuenciaVisita"]); 
            Cliente.Calle = !Utilerias.ValidaColumna(dr, "Calle") ? "" : dr["Calle"].ToString();
            Cliente.NoExt = !Utilerias.ValidaColumna(dr, "NoExt") ? "" : dr["NoExt"].ToString();
            Cliente.NoInt = !Utilerias.ValidaColumna(dr, "NoInt") ? "" : dr["NoInt"].ToString(); 
            Cliente.Colonia = !Utilerias.ValidaColumna(dr, "Colonia") ? "" : dr["Colonia"].ToString(); 
            Cliente.Municipio = !Utilerias.ValidaColumna(dr, "Municipio") ? "" : dr["Municipio"].ToString(); 
            Cliente.CP = !Utilerias.ValidaColumna(dr, "CP") ? "" : dr["CP"].ToString();
            // DomicilioCliente is read from its own column and is not built from the address parts
            // above.
            DomicilioCliente = !Utilerias.ValidaColumna(dr, "DomicilioCliente") ? "" : dr["DomicilioCliente"].ToString();
            // These are user names, while the matching ids were read from IdUsuarioAlta and
            // IdUsuarioCambio.
            UsuarioAlta.Usuario = !Utilerias.ValidaColumna(dr, "UsuarioAlta") ? "" : dr["UsuarioAlta"].ToString();
            UsuarioCambio.Usuario = !Utilerias.ValidaColumna(dr, "UsuarioCambio") ? "" : dr["UsuarioCambio"].ToString(); 
        }

    }
}
