#pragma warning disable

namespace IxdeRex.Entidades.Sincronizaciones.Interfaces
{
  //Interface que permite establecer propieades y metodos propios de un comprobante fiscal.
  public interface ICFDI
  {

    #region "Propiedades"

    /// <summary>
    /// Cancellation data for a fiscal receipt, including which receipt replaces it.
    /// </summary>
    string ClaveMotivoCancelacion { get; set; }
    string UUIDSustitucion { get; set; }
    string CorreoEnvioPDF { get; set; }
    ECliente Cliente { get; set; }

    #endregion

  }
}
