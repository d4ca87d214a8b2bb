/*
 * Exchange-rate entity that can be loaded from a DataRow or converted from indicators of two
 * external sources. For the second source, TipoCambioBANXICO wraps Bmx, which holds Series, and
 * each Serie holds IndicadorBANXICO points. Each point keeps a reference back to its Serie so that
 * the conversion can read the series title. EWTipoCambio adds a response code and message, either
 * for an error result or to wrap an existing rate as a success.
 */
using IxdeRex.Entidades;
using System;
using System.Collections.Generic;
using System.Data;

namespace IxdeRex.Entidades
{
    [Serializable()]
    public class ETipoCambio
    {
        public int IdTipoCambio { get; set; }
        public decimal Valor { get; set; }
        public DateTime FechaAplica { get; set; }
        public string ClaveMoneda { get; set; }
        public string Descripcion { get; set; }
        public int IdEmpresa { get; set; }
        public string NombreEmpresa { get; set; }
        public int IdUsuarioAlta { get; set; }
        public DateTime FechaHoraAlta { get; set; }
        public int IdUsuarioCambio { get; set; }
        public DateTime FechaHoraCambio { get; set; }

        /// <summary>
        /// The DataRow constructor leaves this at the enum's default value; only the two explicit
        /// conversions set it.
        /// </summary>
        public EOrigenTipoCambio Origen { get; set; }

        public ETipoCambio() : base()
        {
            ClaveMoneda = "";
            Descripcion = "";
            NombreEmpresa = "";
        }

        public ETipoCambio(DataRow dr) : base()
        {
            // When ValidaColumna rejects the column the default is used; otherwise the as-cast
            // yields null, and thus 0, for DBNull and for any value not boxed as exactly int, so a
            // long column value becomes 0 rather than being converted.
            this.IdTipoCambio = !Utilerias.ValidaColumna(dr, "IdTipoCambio") ? 0 : (dr["IdTipoCambio"] as int?).GetValueOrDefault();
            // Same rule for decimal: a value boxed as double or int is not converted and becomes
            // 0.
            this.Valor = !Utilerias.ValidaColumna(dr, "Valor") ? 0 : (dr["Valor"] as decimal?).GetValueOrDefault();
            // Missing or non-DateTime values fall back to DateTime.MinValue, unlike EWTipoCambio's
            // error constructor, which uses 1900-01-01.
            this.FechaAplica = !Utilerias.ValidaColumna(dr, "FechaAplica") ? DateTime.MinValue : (dr["FechaAplica"] as DateTime?) ?? DateTime.MinValue;
            // Text columns use ToString, so a DBNull value becomes an empty string instead of a
            // null.
            this.ClaveMoneda = !Utilerias.ValidaColumna(dr, "ClaveMoneda") ? "" : dr["ClaveMoneda"].ToString();
            this.Descripcion = !Utilerias.ValidaColumna(dr, "Descripcion") ? "" : dr["Descripcion"].ToString();
            this.NombreEmpresa = !Utilerias.ValidaColumna(dr, "NombreEmpresa") ? "" : dr["NombreEmpresa"].ToString();
            this.IdEmpresa = !Utilerias.ValidaColumna(dr, "IdEmpresa") ? 0 : (dr["IdEmpresa"] as int?).GetValueOrDefault();
            this.IdUsuarioAlta = !Utilerias.ValidaColumna(dr, "IdUsuarioAlta") ? 0 : (dr["IdUsuarioAlta"] as int?).GetValueOrDefault();
            this.FechaHoraAlta = !Utilerias.ValidaColumna(dr, "FechaHoraAlta") ? DateTime.MinValue : (dr["FechaHoraAlta"] as DateTime?) ?? DateTime.MinValue;
            this.IdUsuarioCambio = !Utilerias.ValidaColumna(dr, "IdUsuarioCambio") ? 0 : (dr["IdUsuarioCambio"] as int?).GetValueOrDefault();
            this.FechaHoraCambio = !Utilerias.ValidaColumna(dr, "FechaHoraCambio") ? DateTime.MinValue : (dr["FechaHoraCambio"] as DateTime?) ?? DateTime.MinValue;
        }
        
        /// <summary>
        /// The result is always USD with a fixed description; identifiers, company and audit fields
        /// keep their defaults, and a null indicator throws when Fecha is read.
        /// </summary>
        public static explicit operator ETipoCambio(IndicadorDOF IndicadorDOF)
        {          

            return new ETipoCambio()
            {
                Origen = EOrigenTipoCambio. DOF,
                ClaveMoneda = "USD",
                Descripcion = "Paridad Peso mexicano VS Dólar EUA",
                FechaAplica = IndicadorDOF.Fecha,
                Valor = IndicadorDOF.Valor,
            };

        }

        public static explicit operator ETipoCambio(IndicadorBANXICO IndicadorBANXICO)
        {
            string temp = "";
            // The == true comparison turns a null Titulo into a non-match; checks run in order and
            // the first hit wins, and Contains is case-sensitive, so a title with "euro" in lower
            // case falls through to the USD default.
            if (IndicadorBANXICO.Serie.Titulo?.Contains("Dólar EUA") == true)
            {
                temp = "USD";
            }else if (IndicadorBANXICO.Serie.Titulo?.Contains("Yen japonés") == true)
            {
                temp = "JPY";
            }else if (IndicadorBANXICO.Serie.Titulo?.Contains("Yuan chino") == true)
            {
                temp = "CNY";
            }else if (IndicadorBANXICO.Serie.Titulo?.Contains("Libra esterlina") == true)
            {
                temp = "GBP";
            }else if (IndicadorBANXICO.Serie.Titulo?.Contains("Euro") == true)
            {
                temp = "EUR";
            }else
            {
                // Any title that matches none of the names, or a null title, is treated as USD.
                temp = "USD";
            }

            // Descripcion copies the title as is, so it can be null here even though the
            // constructor sets "".
            return new ETipoCambio() {

                Descripcion = IndicadorBANXICO.Serie.Titulo,
                Origen = EOrigenTipoCambio.BANXICO,
                ClaveMoneda = temp,
                FechaAplica = IndicadorBANXICO.Fecha,
                Valor = IndicadorBANXICO.Dato,
            };
        }
    }

    /// <summary>
    /// ListaIndicadores is not initialized and stays null until it is assigned.
    /// </summary>
    public class TipoCambioDOF
    {
        public int MessageCode { get; set; }
        public string Response { get; set; }
        public List<IndicadorDOF> ListaIndicadores { get; set; }
        public int TotalIndicadores { get; set; }

        public TipoCambioDOF()
        {
            Response = "";
        }
    }

    public class IndicadorDOF
    {
        public int CodIndicador { get; set; }
        public int CodTipoIndicador { get; set; }
        public DateTime Fecha { get; set; }
        public decimal Valor { get; set; }
    }

    /// <summary>
    /// Bmx is not initialized, unlike Bmx.Series and Serie.Datos, which start as empty lists.
    /// </summary>
    public class TipoCambioBANXICO
    {
        public Bmx Bmx { get; set; }
    }

    public class Bmx
    {
        public List<Serie> Series { get; set; }

        public Bmx()
        {
            Series = new List<Serie>();
        }
    }

    public class Serie
    {
        public string IdSerie { get; set; }
        public string Titulo { get; set; }
        public List<IndicadorBANXICO> Datos { get; set; }

        public Serie()
        {
            IdSerie = "";
            Titulo = "";
            Datos = new List<IndicadorBANXICO>();
        }
    }

    public class IndicadorBANXICO
    {
        public DateTime Fecha { get; set; }
        public decimal Dato { get; set; }
        public Serie Serie { get; set; }

        /// <summary>
        /// The only constructor requires the owning Serie, which the explicit conversion
        /// dereferences; a null Serie makes that conversion throw.
        /// </summary>
        public IndicadorBANXICO(Serie Serie_)
        {
            this.Serie = Serie_;
        }
    }

    public class EWTipoCambio : ETipoCambio
    {
        public int IdRespuesta { get; set; }
        public string MensajeRespuesta { get; set; }

        /// <summary>
        /// Builds an error-style response with zeroed identifiers and 1900-01-01 dates; Origen
        /// keeps its default.
        /// </summary>
        public EWTipoCambio(int pIdRespuesta, string pMensajeRespuesta): base()
        {
            IdRespuesta = pIdRespuesta;
            MensajeRespuesta = pMensajeRespuesta;

            IdTipoCambio = 0;
            Valor = 0;
            FechaAplica = new DateTime(1900, 1, 1);
            ClaveMoneda = "";
            Descripcion = "";
            NombreEmpresa = "";
            IdEmpresa = 0;
            IdUsuarioAlta = 0;
            FechaHoraAlta = new DateTime(1900, 1, 1);
            IdUsuarioCambio = 0;
            FechaHoraCambio = new DateTime(1900, 1, 1);
        }

        /// <summary>
        /// Leaves the values set by the base constructor: empty strings, zeros and default dates.
        /// </summary>
        public EWTipoCambio() : base(){}

        /// <summary>
        /// Copies every data field except Origen and marks the result as success with code 0.
        /// </summary>
        public EWTipoCambio(ETipoCambio tipoCambio)
        {
            IdRespuesta = 0;
            MensajeRespuesta = "Éxito!";

            IdTipoCambio = tipoCambio.IdTipoCambio;
            Valor = tipoCambio.Valor;
            FechaAplica = tipoCambio.FechaAplica;
            ClaveMoneda = tipoCambio.ClaveMoneda;
            Descripcion = tipoCambio.Descripcion;
            NombreEmpresa = tipoCambio.NombreEmpresa;
            IdEmpresa = tipoCambio.IdEmpresa;
            IdUsuarioAlta = tipoCambio.IdUsuarioAlta;
            FechaHoraAlta = tipoCambio.FechaHoraAlta;
            IdUsuarioCambio = tipoCambio.IdUsuarioCambio;
            FechaHoraCambio = tipoCambio.FechaHoraCambio;
        }
    }

}
