/*
 * Plain country record holding a numeric id and a name; the constructor starts Nombre as an empty
 * string rather than null.
 */
using System;

namespace IxdeRex.Entidades
{
    [Serializable]
    public class EPais
    {
        #region Propiedades

        public Int32 IdPais { get; set; }
        public String Nombre { get; set; }

        #endregion

        #region Constructor

        public EPais()
        {
            Nombre = "";
        }

        #endregion
    }
}
