using Microsoft.EntityFrameworkCore;
using VallaLio.Seed.NLayer.Data;

namespace VallaLio.Business.Spec.Domain.SpecContext
{
    /// <summary>
    /// The data context that the services are handed: the six specification entities in the
    /// database of the given name.
    /// </summary>
    public class SpecificationDataContext : DataContext
    {
        public SpecificationDataContext(string databaseName) : base(databaseName)
        {
        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<SpecificationDomain>();
            modelBuilder.Entity<SpecificationTemplate>();
            modelBuilder.Entity<SpecificationAttribute>();
            modelBuilder.Entity<SpecificationInstanceAttributeValue>();
            modelBuilder.Entity<SpecificationSelector>();
            // The two links to other instances cannot be paired by convention alone.
            modelBuilder.Entity<SpecificationInstance>()
                .HasOne(x => x.SpecInstanceLeft)
                .WithMany(x => x.SpecInstancesLeft)
                .HasForeignKey(x => x.LeftOperator);
            modelBuilder.Entity<SpecificationInstance>()
                .HasOne(x => x.SpecInstanceRight)
                .WithMany(x => x.SpecInstancesRight)
                .HasForeignKey(x => x.RightOperator);
        }
    }
}
