/*
 * Models one scheduled run of a route on a given date, with start and finish times and
 * coordinates, audit data and an agenda status. The DataRow constructor spreads one joined row
 * across this object and its nested route, users and status. It relies on ERuta's constructor to
 * have already created the route's seller and status objects.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    public class ERutaAgenda
    {
        public Int32 IdRutaAgenda  { get; set; }
        public ERuta Ruta { get; set; }     
        public DateTime Fecha { get; set; }
        public DateTime FechaHoraInicioRuta { get; set; }
        public decimal LatInicioRuta { get; set; }
        public decimal LonInicioRuta { get; set; }
        public DateTime FechaHoraFinRuta { get; set; }
        public decimal LatFinRuta { get; set; }
        public decimal LonFinRuta { get; set; }
        public EUsuario UsuarioAlta { get; set; }
        public DateTime FechaHoraAlta { get; set; }
        public EUsuario UsuarioCambio { get; set; }
        public DateTime FechaHoraCambio { get; set; }
        public EEstatusRutasAgenda EstatusRutasAgenda { get; set; }

        /// <summary>
        /// Dates and coordinates keep their defaults here, which are DateTime.MinValue and 0.
        /// </summary>
        public ERutaAgenda()
        {
            Ruta = new ERuta();
            UsuarioAlta = new EUsuario();
            UsuarioCambio = new EUsuario();            
            EstatusRutasAgenda = new EEstatusRutasAgenda();
         
        }
        /// <summary>
        /// Every read goes through Utilerias.ValidaColumna. When it rejects a column, ids and
        /// coordinates fall back to 0, text to an empty string and dates to 1 January 1900. That
        /// date differs from the default constructor, which leaves dates at DateTime.MinValue.
        /// </summary>
        public ERutaAgenda(DataRow dr)
        {
            Ruta = new ERuta();
            UsuarioAlta = new EUsuario();
            UsuarioCambio = new EUsuario();
            EstatusRutasAgenda = new EEstatusRutasAgenda();

            IdRutaAgenda = !Utilerias.ValidaColumna(dr, "IdRutaAgenda") ? 0 : Convert.ToInt32(dr["IdRutaAgenda"]);
            // Only the route id is read here. The route's name and notes are read further down
            // from the NombreRuta and ObservacionesRuta columns.
            Ruta.IdRuta = !Utilerias.ValidaColumna(dr, "IdRuta") ? 0 : Convert.ToInt32(dr["IdRuta"]);
            Fecha = !Utilerias.ValidaColumna(dr, "Fecha") ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["Fecha"]);
            FechaHoraInicioRuta = !Utilerias.ValidaColumna(dr, "FechaHoraInicioRuta") ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraInicioRuta"]);
            LatInicioRuta = !Utilerias.ValidaColumna(dr, "LatInicioRuta") ? 0 : Convert.ToDecimal(dr["LatInicioRuta"]);
            LonInicioRuta = !Utilerias.ValidaColumna(dr, "LonInicioRuta") ? 0 : Convert.ToDecimal(dr["LonInicioRuta"]);
            FechaHoraFinRuta = !Utilerias.ValidaColumna(dr, "FechaHoraFinRuta") ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraFinRuta"]);
            LatFinRuta = !Utilerias.ValidaColumna(dr, "LatFinRuta") ? 0 : Convert.ToDecimal(dr["LatFinRuta"]);
            LonFinRuta = !Utilerias.ValidaColumna(dr, "LonFinRuta") ? 0 : Convert.ToDecimal(dr["LonFinRuta"]);
            UsuarioAlta.IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuarioAlta") ? 0 : Convert.ToInt32(dr["IdUsuarioAlta"]);
            FechaHoraAlta = !Utilerias.ValidaColumna(dr, "FechaHoraAlta") ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraAlta"]);
            UsuarioCambio.IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuarioCambio") ? 0 : Convert.ToInt32(dr["IdUsuarioCambio"]);
            FechaHoraCambio = !Utilerias.ValidaColumna(dr, "FechaHoraCambio") ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraCambio"]);

            // These writes go two levels deep and work only because the ERuta created above
            // already holds non-null Vendedor and EstatusRuta objects.
            Ruta.Vendedor.IdVendedor = !Utilerias.ValidaColumna(dr, "IdVendedor") ? 0 : Convert.ToInt32(dr["IdVendedor"]);
            Ruta.EstatusRuta.IdEstatusRuta = !Utilerias.ValidaColumna(dr, "IdEstatusRuta") ? 0 : Convert.ToInt32(dr["IdEstatusRuta"]);
            Ruta.Nombre = !Utilerias.ValidaColumna(dr, "NombreRuta") ? "" : dr["NombreRuta"].ToString();
            Ruta.Observaciones = !Utilerias.ValidaColumna(dr, "ObservacionesRuta") ? "" : dr["ObservacionesRuta"].ToString();
            // These UsuarioAlta and UsuarioCambio values are user names, while the matching ids
            // came from IdUsuarioAlta and IdUsuarioCambio above.
            UsuarioAlta.Usuario = !Utilerias.ValidaColumna(dr, "UsuarioAlta") ? "" : dr["UsuarioAlta"].ToString();
            UsuarioCambio.Usuario = !Utilerias.ValidaColumna(dr, "UsuarioCambio") ? "" : dr["UsuarioCambio"].ToString();
            // The agenda status gets both its id and its text, whereas the route status above gets
            // only its id.
            EstatusRutasAgenda.IdEstatusRutaAgenda = !Utilerias.ValidaColumna(dr, "IdEstatusRutaAgenda") ? 0 : Convert.ToInt32(dr["IdEstatusRutaAgenda"]);
            EstatusRutasAgenda.EstatusRutaAgenda = !Utilerias.ValidaColumna(dr, "EstatusRutaAgenda") ? "" : dr["EstatusRutaAgenda"].ToString();
         
        }
    }
}
