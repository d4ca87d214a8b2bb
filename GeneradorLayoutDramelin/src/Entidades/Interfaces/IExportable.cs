/*
 * Exposes one read-write flag saying whether an entity is exported.
 */
namespace GeneradorLayoutDramelin.Entidades.Interfaces
{
    public interface IExportable
    {
        bool Exportable { set; get; }
    }
}
