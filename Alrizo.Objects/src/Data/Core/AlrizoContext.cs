namespace Alrizo.Objects.Data.Core
{
    using System.Linq;
    using Microsoft.Data.Sqlite;
    using Microsoft.EntityFrameworkCore;

    /// <summary>
    /// The agent's SQLite database: orders with all their child rows, order status change
    /// requests and responses, and the last update check.
    /// </summary>
    public class AlrizoContext : DbContext
    {
        private readonly string _connectionString;

        /// <summary>
        /// Initializes a new instance of the <see cref="AlrizoContext" /> class.
        /// </summary>
        /// <param name="connectionString">A SQLite connection string, "Data Source=&lt;file&gt;".</param>
        public AlrizoContext(string connectionString)
        {
            _connectionString = connectionString;
        }

        public DbSet<LastUpdateCheck> LastUpdateChecks { get; set; }
        public DbSet<Order> Orders { get; set; }
        public DbSet<OrderStatusChangeRequest> OrderStatusChangeRequests { get; set; }
        public DbSet<OrderStatusChangeResponse> OrderStatusChangeResponses { get; set; }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            if (!optionsBuilder.IsConfigured)
            {
                // The system's SQLite leaves foreign keys off by default; the cascades need them.
                optionsBuilder.UseSqlite(new SqliteConnectionStringBuilder(_connectionString) { ForeignKeys = true }.ToString());
            }
        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // Ids are read through the Id getters, which fill in a blank id (a new Guid, or the
            // AppKey/AppRef hash on an order) before the row is written.
            modelBuilder.UsePropertyAccessMode(PropertyAccessMode.Property);

            modelBuilder.Entity<Order>(order =>
            {
                order.Ignore(o => o.Metadata);
                order.HasMany(o => o.Coupons).WithOne(c => c.Order).HasForeignKey(c => c.OrderId);
                order.HasMany(o => o.LineGroups).WithOne(g => g.Order).HasForeignKey(g => g.OrderId);
                order.HasMany(o => o.Payments).WithOne(p => p.Order).HasForeignKey(p => p.OrderId);
                order.HasMany(o => o.Settings).WithOne(s => s.Order).HasForeignKey(s => s.OrderId);
                order.HasMany(o => o.StatusHistory).WithOne(h => h.Order).HasForeignKey(h => h.OrderId);
                order.HasMany(o => o.Surcharges).WithOne(s => s.Order).HasForeignKey(s => s.OrderId);
                order.HasMany(o => o.Taxes).WithOne(t => t.Order).HasForeignKey(t => t.OrderId);
                order.HasMany(o => o.Tips).WithOne(t => t.Order).HasForeignKey(t => t.OrderId);
                order.HasOne(o => o.DeliveryInfo).WithOne(d => d.Order).HasForeignKey<OrderDeliveryInfo>(d => d.OrderId);
                order.HasOne(o => o.DineInInfo).WithOne(d => d.Order).HasForeignKey<OrderDineInInfo>(d => d.OrderId);
                order.HasOne(o => o.PickupInfo).WithOne(p => p.Order).HasForeignKey<OrderPickupInfo>(p => p.OrderId);
            });
            // Address and ContactInfo write every public member to JSON, so their links back to
            // the fulfilment info stay unset: a loaded order then serializes without a loop.
            modelBuilder.Entity<Address>().Ignore(a => a.DeliveryInfo);
            modelBuilder.Entity<ContactInfo>(contact =>
            {
                contact.Ignore(c => c.DeliveryInfo);
                contact.Ignore(c => c.DineInInfo);
                contact.Ignore(c => c.PickupInfo);
            });
            modelBuilder.Entity<OrderDeliveryInfo>(delivery =>
            {
                delivery.HasOne(d => d.Address).WithOne().HasForeignKey<Address>(a => a.DeliveryInfoId);
                delivery.HasOne(d => d.ContactInfo).WithOne().HasForeignKey<ContactInfo>(c => c.DeliveryInfoId);
            });
            modelBuilder.Entity<OrderDineInInfo>()
                .HasOne(d => d.ContactInfo).WithOne().HasForeignKey<ContactInfo>(c => c.DineInInfoId);
            modelBuilder.Entity<OrderPickupInfo>()
                .HasOne(p => p.ContactInfo).WithOne().HasForeignKey<ContactInfo>(c => c.PickupInfoId);
            modelBuilder.Entity<OrderLineGroup>()
                .HasMany(g => g.LineItems).WithOne(i => i.LineGroup).HasForeignKey(i => i.OrderLineGroupId);
            modelBuilder.Entity<OrderLineItem>()
                .HasMany(i => i.LineModifiers).WithOne(i => i.ParentItem).HasForeignKey(i => i.ParentItemId);
            // The payment details have no key back to their owner, so the database keeps one.
            modelBuilder.Entity<OrderPayment>()
                .HasOne(p => p.GatewayData).WithOne().HasForeignKey<OrderPaymentGatewayData>("OrderPaymentId");
            modelBuilder.Entity<OrderPaymentGatewayData>(gateway =>
            {
                gateway.HasOne(g => g.Card).WithOne().HasForeignKey<OrderPaymentCard>("OrderPaymentGatewayDataId");
                gateway.HasOne(g => g.Transaction).WithOne().HasForeignKey<OrderPaymentTransaction>("OrderPaymentGatewayDataId");
            });

            // Child rows go with their parent: deleting an order (which loads no children)
            // deletes its lines, payments, settings, history and fulfilment info in the database.
            foreach (var foreignKey in modelBuilder.Model.GetEntityTypes().SelectMany(e => e.GetForeignKeys()))
            {
                foreignKey.DeleteBehavior = DeleteBehavior.Cascade;
            }
        }
    }
}
