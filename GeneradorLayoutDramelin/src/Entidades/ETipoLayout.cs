/*
 * Identifies the layout kinds: catalogs, documents or general.
 */
namespace GeneradorLayoutDramelin.Entidades
{
    public enum ETipoLayout
    {
        Catalogos = 1,
        Documentos = 2,
        General = 3
    }
}
