/*
 * Holds a commercial order header and moves it between the form layer and the Pedidos data calls.
 * Two AgregarPedido overloads insert the header through Pedidos.AgregarPedidoConDatosExtra and
 * then store its observations in a second call. One overload finds the vendor and warehouse from
 * the user; the other uses IdVendedor already set on the instance. Both return the new id, or -6
 * or -7 when a precondition fails. Three query methods turn rows from Pedidos into new instances
 * through one shared column mapping. ModificarReferenciaPedido and ValidarVentaDuplicada are thin
 * wrappers over single Pedidos calls.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using IxdeRex;
using System.Data;
using System.Globalization;

namespace IxdeRex
{

	
	public class clPedidoComercial
	{
		
		private int _IdPedido;
		
		public int IdPedido
		{
			get
			{
				return this._IdPedido;
			}

			set
			{
				this._IdPedido = value;
			}

		}

		
		private DateTime _FechaHora;
		
		public DateTime FechaHora
		{
			get
			{
				return this._FechaHora;
			}

			set
			{
				this._FechaHora = value;
			}

		}

		
		private int _IdCliente;
		
		public int IdCliente
		{
			get
			{
				return this._IdCliente;
			}

			set
			{
				this._IdCliente = value;
			}

		}

		
		/// <summary>
		/// FotoA and FotoD never reach the store or come back from it. Both inserts pass empty byte
		/// arrays, and the list methods do not fill them.
		/// </summary>
		private byte[] _FotoA;
		
		public byte[] FotoA
		{
			get
			{
				return this._FotoA;
			}

			set
			{
				this._FotoA = value;
			}

		}

		
		private byte[] _FotoD;
		
		public byte[] FotoD
		{
			get
			{
				return this._FotoD;
			}

			set
			{
				this._FotoD = value;
			}

		}

		
		/// <summary>
		/// The four coordinates are floats that the list methods parse from the column text with
		/// the invariant culture. For example, "19.43" reads as 19.43 whatever the machine's
		/// decimal separator is.
		/// </summary>
		private float _LatA;
		
		public float LatA
		{
			get
			{
				return this._LatA;
			}

			set
			{
				this._LatA = value;
			}

		}

		
		private float _LonA;
		
		public float LonA
		{
			get
			{
				return this._LonA;
			}

			set
			{
				this._LonA = value;
			}

		}

		
		private float _LatD;
		
		public float LatD
		{
			get
			{
				return this._LatD;
			}

			set
			{
				this._LatD = value;
			}

		}

		
		private float _LonD;
		
		public float LonD
		{
			get
			{
				return this._LonD;
			}

			set
			{
				this._LonD = value;
			}

		}

		
		private DateTime _FechaHoraTermino;
		
		public DateTime FechaHoraTermino
		{
			get
			{
				return this._FechaHoraTermino;
			}

			set
			{
				this._FechaHoraTermino = value;
			}

		}

		
		private decimal _ImporteTotal;
		
		public decimal ImporteTotal
		{
			get
			{
				return this._ImporteTotal;
			}

			set
			{
				this._ImporteTotal = value;
			}

		}

		
		private decimal _Saldo;
		
		public decimal Saldo
		{
			get
			{
				return this._Saldo;
			}

			set
			{
				this._Saldo = value;
			}

		}

		
		private decimal _ImportePagado;
		
		public decimal ImportePagado
		{
			get
			{
				return this._ImportePagado;
			}

			set
			{
				this._ImportePagado = value;
			}

		}

		
		private string _RazonSocial;
		
		public string RazonSocial
		{
			get
			{
				return this._RazonSocial;
			}

			set
			{
				this._RazonSocial = value;
			}

		}

		
		private string _Referencia;
		
		public string Referencia
		{
			get
			{
				return this._Referencia;
			}

			set
			{
				this._Referencia = value;
			}

		}

		
		private decimal _SubTotal;
		
		public decimal SubTotal
		{
			get
			{
				return this._SubTotal;
			}

			set
			{
				this._SubTotal = value;
			}

		}

		
		private decimal _ImporteImpuestos;
		
		public decimal ImporteImpuestos
		{
			get
			{
				return this._ImporteImpuestos;
			}

			set
			{
				this._ImporteImpuestos = value;
			}

		}

		
		private decimal _ImporteImpuestosEsp;
		
		public decimal ImporteImpuestosEsp
		{
			get
			{
				return this._ImporteImpuestosEsp;
			}

			set
			{
				this._ImporteImpuestosEsp = value;
			}

		}

		
		/// <summary>
		/// The observations are not part of the insert call itself. They are written afterwards by
		/// Pedidos.ActualizarObservaciones, using the id the insert returned.
		/// </summary>
		private string _observaciones;
		
		public string observaciones
		{
			get
			{
				return this._observaciones;
			}

			set
			{
				this._observaciones = value;
			}

		}

		
		private int _IdEstatusPedido;
		
		public int IdEstatusPedido
		{
			get
			{
				return this._IdEstatusPedido;
			}

			set
			{
				this._IdEstatusPedido = value;
			}

		}

		
		private string _Serie;
		
		public string Serie
		{
			get
			{
				return this._Serie;
			}

			set
			{
				this._Serie = value;
			}

		}

		
		private int _Folio;
		
		public int Folio
		{
			get
			{
				return this._Folio;
			}

			set
			{
				this._Folio = value;
			}

		}

		
		private int _IdCaja;
		
		public int IdCaja
		{
			get
			{
				return this._IdCaja;
			}

			set
			{
				this._IdCaja = value;
			}

		}

		
		private bool _CorteCaja;
		
		public bool CorteCaja
		{
			get
			{
				return this._CorteCaja;
			}

			set
			{
				this._CorteCaja = value;
			}

		}

		
		private int _IdAlmacen;
		
		public int IdAlmacen
		{
			get
			{
				return this._IdAlmacen;
			}

			set
			{
				this._IdAlmacen = value;
			}

		}

		
		/// <summary>
		/// The three-argument AgregarPedido checks IdVendedor, and no constructor sets it. It must
		/// therefore be assigned, or loaded by a list method, before that overload can succeed.
		/// </summary>
		private int _IdVendedor;
		
		public int IdVendedor
		{
			get
			{
				return this._IdVendedor;
			}

			set
			{
				this._IdVendedor = value;
			}

		}

		
		private DateTime _FechaHoraCambio;
		
		public DateTime FechaHoraCambio
		{
			get
			{
				return this._FechaHoraCambio;
			}

			set
			{
				this._FechaHoraCambio = value;
			}

		}

		
		private decimal _PorcDescuento;
		
		public decimal PorcDescuento
		{
			get
			{
				return this._PorcDescuento;
			}

			set
			{
				this._PorcDescuento = value;
			}

		}

		
		/// <summary>
		/// The list methods fill ClaveMoneda from the ClaveMonedaExtranjera column, and
		/// ClaveMonedaBase from ClaveMonedaBase.
		/// </summary>
		private string _ClaveMoneda;
		
		public string ClaveMoneda
		{
			get
			{
				return this._ClaveMoneda;
			}

			set
			{
				this._ClaveMoneda = value;
			}

		}

		
		private string _ClaveMonedaBase;
		
		public string ClaveMonedaBase
		{
			get
			{
				return this._ClaveMonedaBase;
			}

			set
			{
				this._ClaveMonedaBase = value;
			}

		}

		
		private decimal _ValorTipoCambio;
		
		public decimal ValorTipoCambio
		{
			get
			{
				return this._ValorTipoCambio;
			}

			set
			{
				this._ValorTipoCambio = value;
			}

		}

		
		private bool _EsPedido;
		
		public bool EsPedido
		{
			get
			{
				return this._EsPedido;
			}

			set
			{
				this._EsPedido = value;
			}

		}

		
		private decimal _ImporteDescuento;
		
		public decimal ImporteDescuento
		{
			get
			{
				return this._ImporteDescuento;
			}

			set
			{
				this._ImporteDescuento = value;
			}

		}

        private string _ModalidadPago;

        public string ModalidadPago
        {
            get
            {
                return this._ModalidadPago;
            }

            set
            {
                this._ModalidadPago = value;
            }

        }

        public clPedidoComercial()
		{
		}




        /// <summary>
        /// Starts a new order in MXN at rate 1 with zero amounts. FechaHora, FechaHoraTermino and
        /// FechaHoraCambio each read DateTime.Now separately, so they can differ by a few ticks.
        /// IdVendedor and ImporteDescuento keep 0 and ModalidadPago stays null.
        /// </summary>
        public clPedidoComercial(int pIdPedido, string pReferencia)
		{
			IdPedido = pIdPedido;
			FechaHora = System.DateTime.Now;
			IdCliente = 0;
			FotoA = null;
			FotoD = null;
			LatA = 0;
			LonA = 0;
			LatD = 0;
			LonD = 0;
			FechaHoraTermino = System.DateTime.Now;
			ImporteTotal = 0;
			Saldo = 0;
			ImportePagado = 0;
			RazonSocial = "";
			Referencia = pReferencia;
			SubTotal = 0;
			ImporteImpuestos = 0;
			ImporteImpuestosEsp = 0;
			observaciones = "";
			IdEstatusPedido = 0;
			Serie = "";
			Folio = 0;
			IdCaja = 0;
			CorteCaja = false;
			IdAlmacen = 0;
			FechaHoraCambio = System.DateTime.Now;
			PorcDescuento = 0;
			EsPedido = false;
			// Foreign and base currency are the same code, so a ValorTipoCambio of 1 keeps
			// converted amounts equal to the originals.
			ClaveMoneda = "MXN";
			ClaveMonedaBase = "MXN";
			ValorTipoCambio = 1;
		}


		/// <summary>
		/// Inserts the order for the vendor linked to idUsuario. It returns the new id, -6 when
		/// that vendor's warehouse is not positive, or -7 when no vendor row exists.
		/// </summary>
		public int AgregarPedido(int idLicencia, int idUsuario)
		{
			int Intpedido = -5;
			
			// idUsuario is passed both as the caller and as the user to look up, so the order is
			// assigned to the user who is placing it.
			DataTable vendedor = Vendedores.ObtenerVendedorPorIdUsuario(idLicencia, idUsuario, idUsuario);
			if (vendedor.Rows.Count > 0)
			{
				// The warehouse from the vendor row overwrites this instance's IdAlmacen, even
				// when it turns out not to be positive.
				IdAlmacen = Convert.ToInt32(vendedor.Rows[0]["IdAlmacen"]);
				if (IdAlmacen > 0)
				{
					// This overload sends an empty reference instead of Referencia, and takes the
					// vendor id from row 0 of the vendor table rather than from IdVendedor.
					Intpedido = Pedidos.AgregarPedidoConDatosExtra(idLicencia, idUsuario, IdAlmacen, IdCliente, IdEstatusPedido, "", Convert.ToInt32(vendedor.Rows[0]["IdVendedor"]), new byte[0], new byte[0], LatA, LonA, LatD, LonD, FechaHora, FechaHoraTermino, Serie, Folio, IdCaja, CorteCaja, "", "", "", "", ClaveMoneda, ValorTipoCambio ,ClaveMonedaBase, EsPedido);
					
					Pedidos.ActualizarObservaciones(idLicencia, idUsuario, Intpedido, observaciones);
				}
				else
				{
					Intpedido = -6;
				}
			}
			else
			{
				Intpedido = -7; //Codigo de error de extras: El usuario no esta relacionado con ningún vendedor
			}
			
			return Intpedido;
		}


		/// <summary>
		/// Inserts with a caller-supplied warehouse and the IdVendedor already on the instance.
		/// Return codes are the same as the other overload: the new id, -6 or -7.
		/// </summary>
		public int AgregarPedido (int idLicencia, int idUsuario, int idAlmacen)
		{
			int Intpedido = -5;
            
			// IdAlmacen is stored before any check. With IdVendedor 0 and idAlmacen 3, the method
			// returns -7 but leaves IdAlmacen at 3.
			IdAlmacen = idAlmacen;
 
			// The vendor is checked before the warehouse. When both are missing, the result is -7,
			// not -6.
			if (IdVendedor > 0)
			{
				if (IdAlmacen > 0)
				{
					// Unlike the first overload, this passes Referencia through to the insert.
					Intpedido = Pedidos.AgregarPedidoConDatosExtra(idLicencia, idUsuario, IdAlmacen, IdCliente, IdEstatusPedido, Referencia, IdVendedor, new byte[0], new byte[0], LatA, LonA, LatD, LonD, FechaHora, FechaHoraTermino, Serie, Folio, IdCaja, CorteCaja, "", "", "", "", ClaveMoneda, ValorTipoCambio, ClaveMonedaBase, EsPedido);
					
					Pedidos.ActualizarObservaciones(idLicencia, idUsuario, Intpedido, observaciones);
				}
				else
				{
					Intpedido = -6;
				}
			}
			else
			{
				Intpedido = -7; //Codigo de error de extras: El usuario no esta relacionado con ningún vendedor
			}
			
			return Intpedido;
		}

		/// <summary>
		/// Lists the orders that Pedidos.ObtenerPedidosExtrasConSaldo returns. It shares its column
		/// mapping with PedidosConSaldoPorFechas and PedidosPorFechas.
		/// </summary>
		public List<clPedidoComercial> PedidosConSaldo(int idLicencia, int idUsuario)
        {
			List<clPedidoComercial> lista = new List<clPedidoComercial>();
			DataTable pedidosExtras = Pedidos.ObtenerPedidosExtrasConSaldo(idLicencia, idUsuario);
			foreach (DataRow drn in pedidosExtras.Rows)
			{
				// IdPedido comes from the ReferenciaDocumento column. IdAlmacen is the only column
				// guarded against DBNull, mapping it to 0. Every other numeric or date column
				// throws on DBNull through Convert. The coordinates and Folio throw if their text
				// does not parse.
				lista.Add(new clPedidoComercial()
				{
					IdPedido = Convert.ToInt32(drn["ReferenciaDocumento"]),
					FechaHora = Convert.ToDateTime(drn["FechaHoraAlta"]),
					IdCliente = Convert.ToInt32(drn["IdCliente"]),
					Saldo = Convert.ToDecimal(drn["Saldo"]),
					LatA = float.Parse(drn["LatA"].ToString(), CultureInfo.InvariantCulture.NumberFormat),
					LonA = float.Parse(drn["LonA"].ToString(), CultureInfo.InvariantCulture.NumberFormat),
					LatD = float.Parse(drn["LatD"].ToString(), CultureInfo.InvariantCulture.NumberFormat),
					LonD = float.Parse(drn["LonD"].ToString(), CultureInfo.InvariantCulture.NumberFormat),
					FechaHoraTermino = Convert.ToDateTime(drn["FechaHoraTermino"]),
					ImporteTotal = Convert.ToDecimal(drn["ImporteTotal"]),
					ImportePagado = Convert.ToDecimal(drn["ImportePagado"]),
					RazonSocial = drn["RazonSocialCliente"].ToString(),
					Referencia = drn["Referencia"].ToString(),
					SubTotal = Convert.ToDecimal(drn["SubTotal"]),
					ImporteImpuestos = Convert.ToDecimal(drn["ImporteImpuestos"]),
					ImporteImpuestosEsp = Convert.ToDecimal(drn["ImporteImpuestoEspeciales"]),
					IdEstatusPedido = Convert.ToInt32(drn["IdEstatusPedido"]),
					Serie = drn["Serie"].ToString(),
					Folio = Convert.ToInt32(drn["Folio"].ToString()),
					IdCaja = Convert.ToInt32(drn["IdCaja"]),
					CorteCaja = Convert.ToBoolean(drn["CorteCaja"]),
					observaciones = drn["Observaciones"].ToString(),
					IdAlmacen = drn["IdAlmacen"] == DBNull.Value ? 0 : Convert.ToInt32(drn["IdAlmacen"]),
					FechaHoraCambio = Convert.ToDateTime(drn["FechaHoraCambio"]),
					PorcDescuento = Convert.ToDecimal(drn["PorcDescuento"]),
					IdVendedor = Convert.ToInt32(drn["IdVendedor"]),
					ValorTipoCambio = Convert.ToDecimal(drn["ValorTipoCambio"]),
					ClaveMoneda = drn["ClaveMonedaExtranjera"].ToString(),
					ClaveMonedaBase = drn["ClaveMonedaBase"].ToString(),
					ImporteDescuento = Convert.ToDecimal(drn["ImporteDescuento"])
				});
			}
			return lista;
        }

        /// <summary>
        /// Sends this instance's IdPedido and Referencia to Pedidos.ActualizarReferencia and
        /// returns its result as is.
        /// </summary>
        public bool ModificarReferenciaPedido(int idLicencia, int idUsuario)
        {
			bool bModificado = false;
			bModificado = Pedidos.ActualizarReferencia(idLicencia, idUsuario, IdPedido, Referencia);
			return bModificado;
		}

		/// <summary>
		/// Same mapping as PedidosConSaldo, restricted to the fechaInicial to fechaFinal range by
		/// the Pedidos query.
		/// </summary>
		public List<clPedidoComercial> PedidosConSaldoPorFechas(int idLicencia, int idUsuario, DateTime fechaInicial, DateTime fechaFinal)
        {
			List<clPedidoComercial> lista = new List<clPedidoComercial>();
			DataTable pedidosExtras = Pedidos.ObtenerPedidosExtrasConSaldoPorFechas(idLicencia, idUsuario, fechaInicial, fechaFinal);
            foreach (DataRow drn in pedidosExtras.Rows)
            {
				lista.Add(new clPedidoComercial()
				{
					IdPedido = Convert.ToInt32(drn["ReferenciaDocumento"]),
					FechaHora = Convert.ToDateTime(drn["FechaHoraAlta"]),
					IdCliente = Convert.ToInt32(drn["IdCliente"]),
					Saldo = Convert.ToDecimal(drn["Saldo"]),
					LatA = float.Parse(drn["LatA"].ToString(), CultureInfo.InvariantCulture.NumberFormat),
					LonA = float.Parse(drn["LonA"].ToString(), CultureInfo.InvariantCulture.NumberFormat),
					LatD = float.Parse(drn["LatD"].ToString(), CultureInfo.InvariantCulture.NumberFormat),
					LonD = float.Parse(drn["LonD"].ToString(), CultureInfo.InvariantCulture.NumberFormat),
					FechaHoraTermino = Convert.ToDateTime(drn["FechaHoraTermino"]),
					ImporteTotal = Convert.ToDecimal(drn["ImporteTotal"]),
					ImportePagado = Convert.ToDecimal(drn["ImportePagado"]),
					RazonSocial = drn["RazonSocialCliente"].ToString(),
					Referencia = drn["Referencia"].ToString(),
					SubTotal = Convert.ToDecimal(drn["SubTotal"]),
					ImporteImpuestos = Convert.ToDecimal(drn["ImporteImpuestos"]),
					ImporteImpuestosEsp = Convert.ToDecimal(drn["ImporteImpuestoEspeciales"]),
					IdEstatusPedido = Convert.ToInt32(drn["IdEstatusPedido"]),
					Serie = drn["Serie"].ToString(),
					Folio = Convert.ToInt32(drn["Folio"].ToString()),
					IdCaja = Convert.ToInt32(drn["IdCaja"]),
					CorteCaja = Convert.ToBoolean(drn["CorteCaja"]),
					observaciones = drn["Observaciones"].ToString(),
					IdAlmacen = drn["IdAlmacen"] == DBNull.Value ? 0 : Convert.ToInt32(drn["IdAlmacen"]),
					FechaHoraCambio = Convert.ToDateTime(drn["FechaHoraCambio"]),
					PorcDescuento = Convert.ToDecimal(drn["PorcDescuento"]),
					IdVendedor = Convert.ToInt32(drn["IdVendedor"]),
					ValorTipoCambio = Convert.ToDecimal(drn["ValorTipoCambio"]),
					ClaveMoneda = drn["ClaveMonedaExtranjera"].ToString(),
					ClaveMonedaBase = drn["ClaveMonedaBase"].ToString(),
					ImporteDescuento = Convert.ToDecimal(drn["ImporteDescuento"])
				});
			}
			return lista;
        }

		/// <summary>
		/// Same mapping again, over the Pedidos.ObtenerPedidosExtrasPorFechas query for the given
		/// date range.
		/// </summary>
		public List<clPedidoComercial> PedidosPorFechas(int idLicencia, int idUsuario, DateTime fechaInicial, DateTime fechaFinal)
        {
			List<clPedidoComercial> lista = new List<clPedidoComercial>();
			DataTable pedidosExtras = Pedidos.ObtenerPedidosExtrasPorFechas(idLicencia, idUsuario, fechaInicial, fechaFinal);
			foreach (DataRow drn in pedidosExtras.Rows)
			{
				lista.Add(new clPedidoComercial()
				{
					IdPedido = Convert.ToInt32(drn["ReferenciaDocumento"]),
					FechaHora = Convert.ToDateTime(drn["FechaHoraAlta"]),
					IdCliente = Convert.ToInt32(drn["IdCliente"]),
					Saldo = Convert.ToDecimal(drn["Saldo"]),
					LatA = float.Parse(drn["LatA"].ToString(), CultureInfo.InvariantCulture.NumberFormat),
					LonA = float.Parse(drn["LonA"].ToString(), CultureInfo.InvariantCulture.NumberFormat),
					LatD = float.Parse(drn["LatD"].ToString(), CultureInfo.InvariantCulture.NumberFormat),
					LonD = float.Parse(drn["LonD"].ToString(), CultureInfo.InvariantCulture.NumberFormat),
					FechaHoraTermino = Convert.ToDateTime(drn["FechaHoraTermino"]),
					ImporteTotal = Convert.ToDecimal(drn["ImporteTotal"]),
					ImportePagado = Convert.ToDecimal(drn["ImportePagado"]),
					RazonSocial = drn["RazonSocialCliente"].ToString(),
					Referencia = drn["Referencia"].ToString(),
					SubTotal = Convert.ToDecimal(drn["SubTotal"]),
					ImporteImpuestos = Convert.ToDecimal(drn["ImporteImpuestos"]),
					ImporteImpuestosEsp = Convert.ToDecimal(drn["ImporteImpuestoEspeciales"]),
					IdEstatusPedido = Convert.ToInt32(drn["IdEstatusPedido"]),
					Serie = drn["Serie"].ToString(),
					Folio = Convert.ToInt32(drn["Folio"].ToString()),
					IdCaja = Convert.ToInt32(drn["IdCaja"]),
					CorteCaja = Convert.ToBoolean(drn["CorteCaja"]),
					observaciones = drn["Observaciones"].ToString(),
					IdAlmacen = drn["IdAlmacen"] == DBNull.Value ? 0 : Convert.ToInt32(drn["IdAlmacen"]),
					FechaHoraCambio = Convert.ToDateTime(drn["FechaHoraCambio"]),
					PorcDescuento = Convert.ToDecimal(drn["PorcDescuento"]),
					IdVendedor = Convert.ToInt32(drn["IdVendedor"]),
					ValorTipoCambio = Convert.ToDecimal(drn["ValorTipoCambio"]),
					ClaveMoneda = drn["ClaveMonedaExtranjera"].ToString(),
					ClaveMonedaBase = drn["ClaveMonedaBase"].ToString(),
					ImporteDescuento = Convert.ToDecimal(drn["ImporteDescuento"])
				});
			}
			return lista;
		}

        /// <summary>
        /// Returns the IdPedido of the first sale matching the warehouse, serie and folio
        /// arguments, or 0 when there is none. It uses only the arguments, not this instance's
        /// Serie or Folio.
        /// </summary>
        public int ValidarVentaDuplicada(int idLicencia, int idUsuario, int idAlmacen, string serie, int folio)
        {
			int idExiste = 0;

			DataTable dt = Pedidos.ValidarVentaDuplicada(idLicencia, idUsuario, idAlmacen, serie, folio);
            // A null table and an empty table both leave the result at 0.
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
					idExiste = Convert.ToInt32(dt.Rows[0]["IdPedido"]);
                }
            }
            return idExiste;
        }

    }
}
