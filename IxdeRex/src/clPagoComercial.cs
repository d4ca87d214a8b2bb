/*
 * Holds one payment against a reference, and builds a list of payments from the rows returned by
 * Pagos.ObtenerPagosPorReferencia.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using IxdeRex;
using System.Data;

namespace IxdeRex
{
	public class clPagoComercial
	{
		
		private int _IdReferencia;
		
		public int IdReferencia
		{
			get
			{
				return this._IdReferencia;
			}

			set
			{
				this._IdReferencia = value;
			}

		}

		
		private int _IdFormaPago;
		
		public int IdFormaPago
		{
			get
			{
				return this._IdFormaPago;
			}

			set
			{
				this._IdFormaPago = value;
			}

		}

		
		private DateTime _FechaHoraPago;
		
		public DateTime FechaHoraPago
		{
			get
			{
				return this._FechaHoraPago;
			}

			set
			{
				this._FechaHoraPago = value;
			}

		}

		
		private string _ReferenciaPago;
		
		public string ReferenciaPago
		{
			get
			{
				return this._ReferenciaPago;
			}

			set
			{
				this._ReferenciaPago = value;
			}

		}

		
		private decimal _Importe;
		
		public decimal Importe
		{
			get
			{
				return this._Importe;
			}

			set
			{
				this._Importe = value;
			}

		}

		
		private string _FormaPago;
		
		public string FormaPago
		{
			get
			{
				return this._FormaPago;
			}

			set
			{
				this._FormaPago = value;
			}

		}

		
		private decimal _Cambio;
		
		public decimal Cambio
		{
			get
			{
				return this._Cambio;
			}

			set
			{
				this._Cambio = value;
			}

		}

		
        /// <summary>
        /// Leaves ReferenciaPago and FormaPago null and FechaHoraPago at DateTime.MinValue until
        /// they are assigned.
        /// </summary>
        public clPagoComercial()
        {
        }

        /// <summary>
        /// Stamps the payment with the current local time and zeroes the amount, change and
        /// payment-method id.
        /// </summary>
        public clPagoComercial(int pIdReferencia, string pReferenciaPago)
        {
			IdReferencia = pIdReferencia;
			IdFormaPago = 0;
			FechaHoraPago = System.DateTime.Now;
			ReferenciaPago = pReferenciaPago;
			Importe = 0;
			FormaPago = "";
			Cambio = 0;
		}

		/// <summary>
		/// Passes idPedido as the reference to Pagos.ObtenerPagosPorReferencia. Each row becomes a
		/// payment, with FechaHoraPago taken from the FechaHora column. Numeric and date columns
		/// must be non-null, because Convert throws on DBNull.
		/// </summary>
		public List<clPagoComercial> PagosPorPedido(int idLicencia, int idUsuario, int idPedido)
        {
			List<clPagoComercial> Lista = new List<clPagoComercial>();
			DataTable listaPagos = Pagos.ObtenerPagosPorReferencia(idLicencia, idUsuario, idPedido);
			foreach (DataRow drn in listaPagos.Rows)
			{
				Lista.Add(new clPagoComercial()
				{
					IdReferencia = Convert.ToInt32(drn["IdReferencia"]),
					IdFormaPago = Convert.ToInt32(drn["IdFormaPago"]),
					FechaHoraPago = Convert.ToDateTime(drn["FechaHora"]),
					ReferenciaPago = drn["ReferenciaPago"].ToString(),
					Importe = Convert.ToDecimal(drn["Importe"]),
					FormaPago = drn["FormaPago"].ToString(),
					Cambio = Convert.ToDecimal(drn["Cambio"])
				});
			}
			return Lista;
		}
    }
}
