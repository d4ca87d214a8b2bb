/*
 * Holds a city and its state, and the constructor creates an empty EEstado so Estado starts
 * non-null.
 */
using System;

namespace IxdeRex.Entidades
{
    [Serializable]
    public class ECiudad
    {

        public int IdCiudad { get; set; }
        public int IdEstado { get; set; }
        public EEstado Estado { get; set; }
        public string Nombre { get; set; }

        public ECiudad()
	    {
            Estado = new EEstado();
            Nombre = "";
        }
    }
}
