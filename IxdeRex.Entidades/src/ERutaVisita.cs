/*
 * Represents one visit to a customer within a route agenda: start and end times with their
 * coordinates, the route, and who created and last changed the record. Related entities are held
 * as nested objects that both constructors create up front. This lets the DataRow constructor copy
 * flat columns such as IdCliente, RazonSocialCliente or FechaRutaAgenda straight into them. Each
 * column is read only when Utilerias.ValidaColumna accepts it; otherwise numbers default to 0,
 * dates to DateTime.MinValue and text to empty.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    public class ERutaVisita
    {
        public Int32 IdRutaVisita { get; set; }
        public ERutaAgenda RutaAgenda { get; set; }
        public ECliente Cliente { get; set; }
        public DateTime FechaHoraInicioVisita { get; set; }
        public decimal LatInicioVisita { get; set; }
        public decimal LonInicioVisita { get; set; }
        public DateTime FechaHoraFinVisita { get; set; }
        public decimal LatFinVisita { get; set; }
        public decimal LonFinVisita { get; set; }
        public EUsuario UsuarioAlta { get; set; }
        public DateTime FechaHoraAlta { get; set; }
        public EUsuario UsuarioCambio { get; set; }
        public DateTime FechaHoraCambio { get; set; }
        public ERuta Ruta { get; set; }
        public Int32 IdRutaVisitaApp { get; set; }

        /// <summary>
        /// Nested objects are never left null, so callers can set their ids directly.
        /// </summary>
        public ERutaVisita()
        {
            RutaAgenda = new ERutaAgenda();
            Cliente = new ECliente();
            Ruta = new ERuta();
            UsuarioAlta = new EUsuario();
            UsuarioCambio = new EUsuario();
        }

        /// <summary>
        /// The nested objects must be created before the assignments below, which write into their
        /// properties.
        /// </summary>
        public ERutaVisita(DataRow dr)
        {
            RutaAgenda = new ERutaAgenda();
            Cliente = new ECliente();
            Ruta = new ERuta();
            UsuarioAlta = new EUsuario();
            UsuarioCambio = new EUsuario();
            IdRutaVisita = (!Utilerias.ValidaColumna(dr, "IdRutaVisita")) ? 0 : Convert.ToInt32(dr["IdRutaVisita"]);
            RutaAgenda.IdRutaAgenda = (!Utilerias.ValidaColumna(dr, "IdRutaAgenda")) ? 0 : Convert.ToInt32(dr["IdRutaAgenda"]);
            Cliente.IdCliente = (!Utilerias.ValidaColumna(dr, "IdCliente")) ? 0 : Convert.ToInt32(dr["IdCliente"]);
            FechaHoraInicioVisita = (!Utilerias.ValidaColumna(dr, "FechaHoraInicioVisita")) ? DateTime.MinValue : Convert.ToDateTime(dr["FechaHoraInicioVisita"]);
            // A missing coordinate reads as 0, which cannot be told apart from a real latitude or
            // longitude of 0.
            LatInicioVisita = (!Utilerias.ValidaColumna(dr, "LatInicioVisita")) ? 0 : Convert.ToDecimal(dr["LatInicioVisita"]);
            LonInicioVisita = (!Utilerias.ValidaColumna(dr, "LonInicioVisita")) ? 0 : Convert.ToDecimal(dr["LonInicioVisita"]);
            FechaHoraFinVisita = (!Utilerias.ValidaColumna(dr, "FechaHoraFinVisita")) ? DateTime.MinValue : Convert.ToDateTime(dr["FechaHoraFinVisita"]);
            LatFinVisita = (!Utilerias.ValidaColumna(dr, "LatFinVisita")) ? 0 : Convert.ToDecimal(dr["LatFinVisita"]);
            LonFinVisita = (!Utilerias.ValidaColumna(dr, "LonFinVisita")) ? 0 : Convert.ToDecimal(dr["LonFinVisita"]);
            UsuarioAlta.IdUsuario = (!Utilerias.ValidaColumna(dr, "IdUsuarioAlta")) ? 0 : Convert.ToInt32(dr["IdUsuarioAlta"]);
            FechaHoraAlta = (!Utilerias.ValidaColumna(dr, "FechaHoraAlta")) ? DateTime.MinValue : Convert.ToDateTime(dr["FechaHoraAlta"]);
            UsuarioCambio.IdUsuario = (!Utilerias.ValidaColumna(dr, "IdUsuarioCambio")) ? 0 : Convert.ToInt32(dr["IdUsuarioCambio"]);
            // Unlike in EConfiguracionTerminal, FechaHoraCambio is not nullable here, so a missing
            // column shows as DateTime.MinValue.
            FechaHoraCambio = (!Utilerias.ValidaColumna(dr, "FechaHoraCambio")) ? DateTime.MinValue : Convert.ToDateTime(dr["FechaHoraCambio"]);
            Ruta.IdRuta = (!Utilerias.ValidaColumna(dr, "IdRuta")) ? 0 : Convert.ToInt32(dr["IdRuta"]);
            // Column names differ from property names here: FechaRutaAgenda fills
            // RutaAgenda.Fecha. The Cliente text fields come from columns with added prefixes or
            // suffixes.
            RutaAgenda.Fecha = (!Utilerias.ValidaColumna(dr, "FechaRutaAgenda")) ? DateTime.MinValue : Convert.ToDateTime(dr["FechaRutaAgenda"]);
            Cliente.RazonSocial = (!Utilerias.ValidaColumna(dr, "RazonSocialCliente")) ? "" : dr["RazonSocialCliente"].ToString();
            Cliente.RFC = (!Utilerias.ValidaColumna(dr, "RFCCliente")) ? "" : dr["RFCCliente"].ToString();
            Cliente.NumeroCliente = (!Utilerias.ValidaColumna(dr, "NumeroCliente")) ? "" : dr["NumeroCliente"].ToString();
            Cliente.AliasCliente = (!Utilerias.ValidaColumna(dr, "AliasCliente")) ? "" : dr["AliasCliente"].ToString();
            // The UsuarioAlta and UsuarioCambio columns hold names and go to Usuario, while the Id
            // columns above hold the ids.
            UsuarioAlta.Usuario = (!Utilerias.ValidaColumna(dr, "UsuarioAlta")) ? "" : dr["UsuarioAlta"].ToString();
            UsuarioCambio.Usuario = (!Utilerias.ValidaColumna(dr, "UsuarioCambio")) ? "" : dr["UsuarioCambio"].ToString();
            IdRutaVisitaApp = (!Utilerias.ValidaColumna(dr, "IdRutaVisitaApp")) ? 0 : Convert.ToInt32(dr["IdRutaVisitaApp"]);
        }
    }
}
