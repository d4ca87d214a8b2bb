/*
 * Carries a single success flag along with whatever Entidad provides.
 */
namespace IxdeRex.Entidades
{
    public class EResultado: Entidad
    {
        public bool Exito;
    }
}
