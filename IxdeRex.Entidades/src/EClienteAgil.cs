/*
 * A slim customer view that keeps ids, names, status text, currency key, tax flag and price
 * setting as flat values. It can be built from a DataRow, where each column is checked with
 * Utilerias.ValidaColumna and replaced by a default when that check fails. It can also be made by
 * an explicit cast from a full ECliente, which flattens the nested status and currency objects
 * into their text fields.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    [Serializable]
    public class EClienteAgil
    {
        public int IdCliente { get; set; }
        public string RazonSocial { get; set; }
        public string RFC { get; set; }
        public string EstatusCliente { get; set; }
        public string NumeroCliente { get; set; }
        public string AliasCliente { get; set; }
        public string ClaveMoneda { get; set; }
        public bool DesglosarImpuestos { get; set; }
        public int PrecioProducto { get; set; }

        public EClienteAgil()
        {
            EstatusCliente = "";
            ClaveMoneda = "";
            RazonSocial = "";
            RFC = "";
            NumeroCliente = "";
            AliasCliente = "";
        }

        /// <summary>
        /// When ValidaColumna returns false, the defaults are 0 for IdCliente, empty strings for
        /// text and false for DesglosarImpuestos. PrecioProducto defaults to 1, so a row without
        /// that column gives PrecioProducto 1, not 0.
        /// </summary>
        public EClienteAgil(DataRow dr)
        {
            IdCliente = (!Utilerias.ValidaColumna(dr, "IdCliente", false)) ? 0 : Convert.ToInt32(dr["IdCliente"]);
            RazonSocial = (!Utilerias.ValidaColumna(dr, "RazonSocial", false)) ? "" : dr["RazonSocial"].ToString();
            RFC = (!Utilerias.ValidaColumna(dr, "RFC", false)) ? "" : dr["RFC"].ToString();
            EstatusCliente = (!Utilerias.ValidaColumna(dr, "EstatusCliente", false)) ? "" : dr["EstatusCliente"].ToString();
            NumeroCliente = (!Utilerias.ValidaColumna(dr, "NumeroCliente", false)) ? "" : dr["NumeroCliente"].ToString();
            AliasCliente = (!Utilerias.ValidaColumna(dr, "AliasCliente", false)) ? "" : dr["AliasCliente"].ToString();
            ClaveMoneda = (!Utilerias.ValidaColumna(dr, "ClaveMoneda", false)) ? "" : dr["ClaveMoneda"].ToString();
            DesglosarImpuestos = (Utilerias.ValidaColumna(dr, "DesglosarImpuestos", false)) ? Convert.ToBoolean(dr["DesglosarImpuestos"]) : false;
            PrecioProducto = (!Utilerias.ValidaColumna(dr, "PrecioProducto", false)) ? 1 : Convert.ToInt32(dr["PrecioProducto"]);
        }

        /// <summary>
        /// The null-conditional reads let an ECliente whose EstatusCliente or Moneda is null still
        /// convert, giving "" in those fields. A null ECliente argument itself throws
        /// NullReferenceException.
        /// </summary>
        public static explicit operator EClienteAgil(ECliente ECliente)
        {
            return new EClienteAgil()
            {
                IdCliente = ECliente.IdCliente,
                RazonSocial = ECliente.RazonSocial,
                RFC = ECliente.RFC,
                EstatusCliente = ECliente.EstatusCliente?.EstatusCliente ?? "",
                NumeroCliente = ECliente.NumeroCliente,
                AliasCliente = ECliente.AliasCliente,
                ClaveMoneda = ECliente.Moneda?.Clave ?? "",
                DesglosarImpuestos = ECliente.DesglosarImpuestos,
                PrecioProducto = ECliente.PrecioProducto
            };
        }

    }

}
