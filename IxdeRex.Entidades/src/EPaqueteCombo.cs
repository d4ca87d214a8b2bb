/*
 * Plain package combo record that holds its client both as IdCliente and as a virtual Cliente
 * object; it has no constructor, so its strings and Cliente start null.
 */
using System;

namespace IxdeRex.Entidades
{
    [Serializable]
    public class EPaqueteCombo
    {
        #region Propiedades

        public Int32 IdPaquete { get; set; }
        public String Codigo { get; set; }
        public String Descripcion { get; set; }
        public Int32 IdCliente { get; set; }
        public virtual ECliente Cliente { get; set; }
        public bool AplicaTodosClientes { get; set; }
        public Int32 IdEmpresa { get; set; }

        public Boolean Baja { get; set; }
        

        #endregion
    }
}
