/*
 * Collects the internal errors and user errors of a service call and flattens them into one list
 * of Error records.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxdeRex.Entidades
{
    [Serializable]
    public class ErroresServicio
    {
        public List<ErroresInternos> ErroresInternos { get; set; }
        public List<ErroresUsuario> ErroresUsuario { get; set; }

        public ErroresServicio()
        {
            ErroresInternos = new List<ErroresInternos>();
            ErroresUsuario  = new List<ErroresUsuario>();
        }

        /// <summary>
        /// Internal errors come first, then user errors, and each is copied into a new Error. Two
        /// empty lists give an empty result, and a list property set to null makes Select throw.
        /// </summary>
        public List<Error> ToList()
        {
            List<Error> Lista = new List<Error>();
            var ListaEI = ErroresInternos.Select(E => new Error(E)).ToList();
            Lista.AddRange(ListaEI);
            var ListaEU = ErroresUsuario.Select(E => new Error(E)).ToList();
            Lista.AddRange(ListaEU);
            return Lista;
        }
    }
}
