/*
 * Result object that adds a public success flag, Exito, to Entidad.
 */
namespace GeneradorLayoutDramelin.Entidades
{
    public class EResultado : Entidad
    {
        public bool Exito;
    }
}
