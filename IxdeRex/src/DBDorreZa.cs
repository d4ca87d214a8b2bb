/*
 * Builds an Entity Framework 6 context whose database is chosen per license: both constructors
 * pass a license id to Sql.obtenerCadConexion to get the connection string. The public
 * parameterless constructor reads that id from the current web session's "Token" object, while
 * GetDBContext takes it from the caller. Database initialization is switched off, so EF never
 * creates or alters tables and the mapped schema must already exist. OnModelCreating builds the
 * mapping in one pass: it drops the cascade-delete conventions, excludes EWMoneda, then runs one
 * method per area to set table names, keys and relationships.
 */
namespace IxdeRex
{
    using IxdeRex.Entidades;
    using System.Data.Entity;
    using System.Data.Entity.ModelConfiguration.Conventions;
    using System.Web;

    public class DBDorreZa: DbContext
    {
        /// <summary>
        /// Only the root entities get sets here; lookup types such as EPais, ERol or EMoneda are
        /// still mapped through OnModelCreating and reached by navigation properties.
        /// </summary>
        public DbSet<EEmpresa> Empresas { get; set; }
        public DbSet<EAlmacen> Almacenes { get; set; }
        public DbSet<EVendedor> Vendedores { get; set; }
        public DbSet<EUsuario> Usuarios { get; set; }
        public DbSet<EProductoCatalogo> Productos { get; set; }
        public DbSet<EProductoCatalogoComercial> ProductosComercial { get; set; }
        public DbSet<EPaqueteCombo> PaqueteCombos { get; set; }
        public DbSet<ECliente> Clientes { get; set; }
        public DbSet<EProveedor> Proveedores { get; set; }

        /// <summary>
        /// Null-conditional access gives null when there is no current HTTP request, no session or
        /// no "Token" entry; a value of another type makes the hard cast throw
        /// InvalidCastException.
        /// </summary>
        private static EToken Token => (EToken)HttpContext.Current?.Session?["Token"];

        /// <summary>
        /// Without a session token the license id falls back to 0, and the connection string for id
        /// 0 is requested.
        /// </summary>
        public DBDorreZa() : base(Sql.obtenerCadConexion(Token?.IdLicencia ?? 0))
        {
            // Registering a null initializer stops EF from checking, creating or migrating the
            // database when this context is first used.
            Database.SetInitializer<DBDorreZa>(null);
        }

        /// <summary>
        /// Lets code pick the license explicitly instead of depending on the session, since the int
        /// constructor is private.
        /// </summary>
        public static DBDorreZa GetDBContext(int IdLicencia)
        {
            return new DBDorreZa(IdLicencia);
        }

        private DBDorreZa(int IdLicencia) : base(Sql.obtenerCadConexion(IdLicencia))
        {
            Database.SetInitializer<DBDorreZa>(null);

        }

        protected override void OnModelCreating(DbModelBuilder builder)
        {
            // With both conventions removed, the required relationships below do not cascade, so
            // EF will not delete dependents along with a principal such as an EPais with EEstado
            // rows.
            builder.Conventions.Remove<OneToManyCascadeDeleteConvention>();
            builder.Conventions.Remove<ManyToManyCascadeDeleteConvention>();
            // EWMoneda is kept out of the model entirely, so no table or column is expected for it
            // even if an entity refers to it.
            builder.Ignore<EWMoneda>();

            // Each builder.Entity<T>() call returns the same configuration for a given type, so a
            // type mapped in one method, such as ECiudad, can be referenced in a later one like
            // the Almacen mapping.
            ConfigurarEntidadesEmpresa(builder);
            ConfigurarEntidadesAlmacen(builder);
            ConfigurarEntidadesVendedor(builder);
            ConfigurarEntidadesUsuarios(builder);
            ConfigurarEntidadesProductos(builder);
            ConfigurarEntidadesClientes(builder);
            ConfigurarEntidadesPaquetes(builder);
            ConfigurarEntidadesProveedores(builder);
        }

        private void ConfigurarEntidadesEmpresa(DbModelBuilder builder)
        {
            // Empresa's configuration object is fetched first but filled in last, after the types
            // it points to.
            var EntityEmpresa = builder.Entity<EEmpresa>();

            var EntityPais = builder.Entity<EPais>();
            EntityPais.ToTable("Paises").HasKey(c => c.IdPais);

            var EntityEstado = builder.Entity<EEstado>();
            EntityEstado
                .ToTable("Estados")
                .HasKey(c => c.IdEstado)
                .HasRequired(s => s.Pais).WithMany().HasForeignKey(s => s.IdPais);

            var EntityCiudad = builder.Entity<ECiudad>();
            EntityCiudad
                .ToTable("Ciudades")
                .HasKey(c => c.IdCiudad)
                .HasRequired(s => s.Estado).WithMany().HasForeignKey(s => s.IdEstado);

            var EntityGiroEmpresa = builder.Entity<EGiroEmpresa>();
            EntityGiroEmpresa.ToTable("GirosEmpresas").HasKey(c => c.IdGiroEmpresa);

            var EntityCategoriaEmpresa = builder.Entity<ECategoriaEmpresa>();
            EntityCategoriaEmpresa
                .ToTable("CategoriasEmpresas")
                .HasKey(c => c.IdCategoriaEmpresa)
                .HasRequired(s => s.GiroEmpresa).WithMany().HasForeignKey(s => s.IdGiroEmpresa);

            var EntityMonedas = builder.Entity<EMoneda>();
            EntityMonedas
                .ToTable("Monedas")
                .HasKey(c => c.IdMoneda)
                .Ignore(c => c.NombreEmpresa)
                .Ignore(c => c.IdFormaPago);

            var EntityEmpresaExtra = builder.Entity<EEmpresaExtra>();
            // EmpresasExtras uses IdEmpresa as its own key, which is what lets the one-to-one link
            // further down share the key with Empresas.
            EntityEmpresaExtra
                .ToTable("EmpresasExtras")
                .HasKey(c => c.IdEmpresa);
            // Ten separate required links to Monedas, one per product price slot; for example
            // IdMonedaPrecioProducto3 must hold an existing IdMoneda.
            EntityEmpresaExtra
                .HasRequired(s => s.MonedaPrecioProducto1).WithMany().HasForeignKey(s => s.IdMonedaPrecioProducto1);
            EntityEmpresaExtra
                .HasRequired(s => s.MonedaPrecioProducto2).WithMany().HasForeignKey(s => s.IdMonedaPrecioProducto2);
            EntityEmpresaExtra
                .HasRequired(s => s.MonedaPrecioProducto3).WithMany().HasForeignKey(s => s.IdMonedaPrecioProducto3);
            EntityEmpresaExtra
                .HasRequired(s => s.MonedaPrecioProducto4).WithMany().HasForeignKey(s => s.IdMonedaPrecioProducto4);
            EntityEmpresaExtra
                .HasRequired(s => s.MonedaPrecioProducto5).WithMany().HasForeignKey(s => s.IdMonedaPrecioProducto5);
            EntityEmpresaExtra
                .HasRequired(s => s.MonedaPrecioProducto6).WithMany().HasForeignKey(s => s.IdMonedaPrecioProducto6);
            EntityEmpresaExtra
                .HasRequired(s => s.MonedaPrecioProducto7).WithMany().HasForeignKey(s => s.IdMonedaPrecioProducto7);
            EntityEmpresaExtra
                .HasRequired(s => s.MonedaPrecioProducto8).WithMany().HasForeignKey(s => s.IdMonedaPrecioProducto8);
            EntityEmpresaExtra
                .HasRequired(s => s.MonedaPrecioProducto9).WithMany().HasForeignKey(s => s.IdMonedaPrecioProducto9);
            EntityEmpresaExtra
                .HasRequired(s => s.MonedaPrecioProducto10).WithMany().HasForeignKey(s => s.IdMonedaPrecioProducto10);

            EntityEmpresa
                .ToTable("Empresas")
                .HasKey(s => s.IdEmpresa);

            EntityEmpresa
                .HasRequired(s => s.Ciudad).WithMany().HasForeignKey(s => s.IdCiudad);
            EntityEmpresa
                .HasRequired(s => s.CategoriaEmpresa).WithMany().HasForeignKey(s => s.IdCategoriaEmpresa);
            // Moneda and Moneda2 are two distinct required foreign keys into the same Monedas
            // table.
            EntityEmpresa
                .HasRequired(s => s.Moneda).WithMany().HasForeignKey(s => s.IdMoneda);
            EntityEmpresa
                .HasRequired(s => s.Moneda2).WithMany().HasForeignKey(s => s.IdMoneda2);
            // WithRequiredPrincipal makes EEmpresa the principal, so EEmpresaExtra.IdEmpresa is
            // both its key and its foreign key to Empresas, and each side requires the other.
            EntityEmpresa
                .HasRequired(s => s.Extras).WithRequiredPrincipal(s => s.Empresa);
            // The TipoLicencia property is stored in the column IdTipoLicencia rather than one
            // with its own name.
            EntityEmpresa
                .Property(s => s.TipoLicencia)
                .HasColumnName("IdTipoLicencia");
            // Only the property configuration is obtained, with no facet set, so the column
            // follows EF's default conventions.
            EntityEmpresa.Property(s => s.GUIDDSLComercialPremium);

        }

        private void ConfigurarEntidadesAlmacen(DbModelBuilder builder)
        {
            var EntityAlmacen = builder.Entity<EAlmacen>();

            var EntityZona = builder.Entity<EZona>();
            EntityZona.ToTable("Zonas").HasKey(c => c.IdZona);

            EntityAlmacen
                .ToTable("Almacenes")
                .HasKey(s => s.IdAlmacen);
            EntityAlmacen
                .HasRequired(s => s.Empresa).WithMany().HasForeignKey(s => s.IdEmpresa);
            EntityAlmacen
                .HasRequired(s => s.Zona).WithMany().HasForeignKey(s => s.IdZona);
            EntityAlmacen
                .HasRequired(s => s.Ciudad).WithMany().HasForeignKey(s => s.IdCiudad);
        }

        private void ConfigurarEntidadesVendedor(DbModelBuilder builder)
        {
            var EntityVendedor = builder.Entity<EVendedor>();

            // HasOptional means a vendedor may exist without a usuario; the other side and the
            // foreign key are left to EF conventions.
            EntityVendedor
                .ToTable("Vendedores")
                .HasKey(s => s.IdVendedor)
                .HasOptional(s => s.Usuario);
        }

        private void ConfigurarEntidadesUsuarios(DbModelBuilder builder)
        {
            var EntityUsuario = builder.Entity<EUsuario>();
            var EntityRol = builder.Entity<ERol>();
            EntityRol.ToTable("Roles").HasKey(c => c.IdRol);
            var EntityTipoUsuario = builder.Entity<EStatusUsuario>();
            EntityTipoUsuario.ToTable("StatusUsuarios").HasKey(c => c.IdStatusUsuario);

            // EsVendedor and EsAlmacenista exist on EUsuario but have no columns in Usuarios.
            EntityUsuario
                .ToTable("Usuarios")
                .HasKey(s => s.IdUsuario)
                .Ignore(s => s.EsVendedor)
                .Ignore(s => s.EsAlmacenista);
            EntityUsuario
                .HasRequired(s => s.Rol).WithMany().HasForeignKey(s => s.IdRol);
            EntityUsuario
                .HasRequired(s => s.StatusUsuario).WithMany().HasForeignKey(s => s.IdStatusUsuario);
        }

        private void ConfigurarEntidadesProductos(DbModelBuilder builder)
        {
            var EntityProductoCatalogo = builder.Entity<EProductoCatalogo>();
            var EntityProductoCatalogoComercial = builder.Entity<EProductoCatalogoComercial>();
            var EntityCategoriaProductoCatalogo = builder.Entity<ECategoria>();

            var EntityTipoCategoriaProducto = builder.Entity<ETipoCategoriaProducto>();
            EntityTipoCategoriaProducto.ToTable("TiposCategoriasProductos").HasKey(c => c.IdTipoCategoriaProducto);
            // Every categoria must point to an existing TiposCategoriasProductos row through
            // IdTipoCategoriaProducto.
            EntityCategoriaProductoCatalogo
                .ToTable("Categorias")
                .HasKey(c => c.IdCategoria)
                .HasRequired(c => c.TipoCategoriaProducto).WithMany().HasForeignKey(s => s.IdTipoCategoriaProducto);

            var EntityStatus = builder.Entity<EEstatusProducto>();
            EntityStatus.ToTable("EstatusProductos").HasKey(c => c.IdEstatusProducto);
            // Orden and InconsistenciasProductos are not stored in Productos.
            EntityProductoCatalogo
                .ToTable("Productos")
                .HasKey(s => s.IdProducto)
                .Ignore(s => s.Orden)
                .Ignore(s => s.InconsistenciasProductos);
            EntityProductoCatalogo
                .HasRequired(s => s.Categoria).WithMany().HasForeignKey(s => s.IdCategoria);
            EntityProductoCatalogo
                .HasRequired(s => s.EstatusProducto).WithMany().HasForeignKey(s => s.IdEstatusProducto);
            // Usuarios is referenced twice, once for the user who created the product and once for
            // the user who last changed it; both ids are required.
            EntityProductoCatalogo
                .HasRequired(s => s.UsuarioAlta).WithMany().HasForeignKey(s => s.IdUsuarioAlta);
            EntityProductoCatalogo
                .HasRequired(s => s.UsuarioCambio).WithMany().HasForeignKey(s => s.IdUsuarioCambio);
            EntityProductoCatalogo
                .HasRequired(s => s.Empresa).WithMany().HasForeignKey(s => s.IdEmpresa);

            // ProductosComercial is mapped on its own with the lowercase idproducto key and no
            // relationships, separate from Productos.
            EntityProductoCatalogoComercial
                .ToTable("ProductosComercial")
                .HasKey(s => s.idproducto);
        }

        private void ConfigurarEntidadesClientes(DbModelBuilder builder)
        {
            var EntityClientes = builder.Entity<ECliente>();
            var EntityTipoCliente = builder.Entity<EEstatusCliente>();
            EntityTipoCliente.ToTable("EstatusClientes").HasKey(c => c.IdEstatusCliente);

            // Each cliente requires an existing EstatusClientes row through IdEstatusCliente.
            EntityClientes.ToTable("Clientes").HasKey(s => s.IdCliente);
            EntityClientes
                .HasRequired(s => s.EstatusCliente).WithMany().HasForeignKey(s => s.IdEstatusCliente);

        }

        private void ConfigurarEntidadesPaquetes(DbModelBuilder builder)
        {
            var EntityPaquete = builder.Entity<EPaqueteCombo>();

            // EPaqueteCombo rows live in Paquetes, and each one must reference an existing
            // cliente.
            EntityPaquete
                .ToTable("Paquetes")
                .HasKey(s => s.IdPaquete);
            EntityPaquete
                .HasRequired(s => s.Cliente).WithMany().HasForeignKey(s => s.IdCliente);
        }

        private void ConfigurarEntidadesProveedores(DbModelBuilder builder)
        {
            var EntityProveedor = builder.Entity<EProveedor>();
            var EntityTipoProveedor = builder.Entity<EEstatusProveedor>();
            EntityTipoProveedor.ToTable("EstatusProveedores").HasKey(c => c.IdEstatusProveedor);

            // Each proveedor requires an existing EstatusProveedores row through
            // IdEstatusProveedor; with cascades removed, such a status cannot be deleted by EF
            // while proveedores still use it.
            EntityProveedor.ToTable("Proveedores").HasKey(s => s.IdProveedor);
            EntityProveedor
                .HasRequired(s => s.EstatusProveedor).WithMany().HasForeignKey(s => s.IdEstatusProveedor);

        }
    }
}
