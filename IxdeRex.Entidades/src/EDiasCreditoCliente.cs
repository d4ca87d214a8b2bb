/*
 * Pairs a credit-day count with a message that starts as an empty string.
 */
namespace IxdeRex.Entidades
{
	public class EDiasCreditoCliente
	{
		public int DiasCredito { get; set; }
		public string Mensaje { get; set; }

		public EDiasCreditoCliente()
		{
			this.Mensaje = "";
		}
	}
}
