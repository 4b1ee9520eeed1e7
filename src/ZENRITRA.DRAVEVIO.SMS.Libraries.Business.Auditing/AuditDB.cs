/*
 * Entity Framework context that maps audit entries and their changed fields to the AuditLog and
 * AuditLogField tables. It can be built from a connection string, from the configured connection
 * named AuditDB, or from an already open DbConnection, which the context then does not dispose.
 * When the model is first built, OnModelCreating hands the same builder to one helper per entity,
 * and the one-to-many link between the two entities is defined only on the AuditLog side.
 */
using System.Data.Entity;
using System.Runtime.CompilerServices;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Business.Auditing
{
    /// <summary>
    /// Provides a connection to the database containing audit information.
    /// </summary>
    public class AuditDB : DbContext
    {
        /// <summary>
        /// Initializes and instance of the <see cref="ZENRITRA.DRAVEVIO.SMS.Libraries.Business.Auditing.AuditDB"/> class.
        /// </summary>
        /// <param name="connectionString">The connection string to the audit database.</param>
        public AuditDB(string connectionString) : base(connectionString)
        {
        }

        /// <summary>
        /// Initializes and instance of the <see cref="ZENRITRA.DRAVEVIO.SMS.Libraries.Business.Auditing.AuditDB"/> class.
        /// </summary>
        /// <param name="connection">The connection to the audit database.</param>
        public AuditDB(System.Data.Common.DbConnection connection)
            : base(connection, false)
        {
            // The initializer setting is static per context type, so from here on no AuditDB
            // instance in the process creates or checks the schema, including those made with the
            // other constructors.
            Database.SetInitializer<AuditDB>(null);
        }

        /// <summary>
        /// Initializes and instance of the <see cref="ZENRITRA.DRAVEVIO.SMS.Libraries.Business.Auditing.AuditDB"/> class.
        /// </summary>
        public AuditDB() : base("name=AuditDB")
        {
        }

        /// <summary>
        /// Gets or sets the table containing the audit log records.
        /// </summary>
        /// <value>The table containing the audit log records.</value>
        public IDbSet<AuditLog> AuditLogs { get; set; }

        /// <summary>
        /// Gets or sets the table containing the audit log fields.
        /// </summary>
        /// <value>The table containing the audit log fields.</value>
        public IDbSet<AuditLogField> AudiLogFields { get; set; }

        /// <summary>
        /// Called when the database model is being initialized.
        /// </summary>
        /// <param name="modelBuilder">The builder for the audit database model.</param>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // The relationship to the field entity is configured here, so the second helper only
            // needs its own key and column rules.
            SetupAuditLog(modelBuilder);
            SetupAuditLogField(modelBuilder);
        }

        #region OnModelCreating
        /// <summary>
        /// Set up the mapping between the audit log model and the database.
        /// </summary>
        /// <param name="modelBuilder">The model builder for the database context.</param>
        private void SetupAuditLog(DbModelBuilder modelBuilder)
        {
            // Each log row is keyed by its Guid ID.
            modelBuilder.Entity<AuditLog>().ToTable("AuditLog").HasKey(e => e.ID);

            // Together with the length set further down, Table becomes a non-null column of at
            // most 100 characters, and a null value is rejected when saving.
            modelBuilder.Entity<AuditLog>().Property(e => e.Table).IsRequired();

            // Every field row must point at an existing log through AuditLogID. With cascade off,
            // deleting a log that still has field rows fails on the foreign key instead of
            // removing them, so fields must be deleted first.
            modelBuilder.Entity<AuditLog>()
            .HasMany(e => e.Fields)
            .WithRequired(e => e.Log)
            .HasForeignKey(e => e.AuditLogID)
            .WillCascadeOnDelete(false);

            modelBuilder.Entity<AuditLog>().Property(e => e.Table).HasMaxLength(100);
        }

        /// <summary>
        /// Set up the mapping between the audit log field model and the database.
        /// </summary>
        /// <param name="modelBuilder">The model builder for the database context.</param>
        private void SetupAuditLogField(DbModelBuilder modelBuilder)
        {
            // Fields get their own Guid key, separate from the AuditLogID that links them to a
            // log.
            modelBuilder.Entity<AuditLogField>().ToTable("AuditLogField").HasKey(e => e.ID);

            // Field names are limited to 50 characters and may not be null. OldValue and NewValue
            // are left to Entity Framework's conventions.
            modelBuilder.Entity<AuditLogField>().Property(e => e.FieldName).IsRequired().HasMaxLength(50);
        }
        #endregion
    }
}
