-- The audit tables that AuditDB maps (AuditDB.OnModelCreating), for a database that EF6 cannot create itself
-- (the SQLite stand-in). Plain SQL: [bracket] names, no schema; ntext stands for nvarchar(max).
create table [AuditLog] (
    [ID] uniqueidentifier not null primary key,
    [Date] datetime not null,
    [RecordID] uniqueidentifier not null,
    [UserID] uniqueidentifier not null,
    [Table] nvarchar(100) not null,
    [Event] int not null
);
create table [AuditLogField] (
    [ID] uniqueidentifier not null primary key,
    [AuditLogID] uniqueidentifier not null references [AuditLog] ([ID]),
    [FieldName] nvarchar(50) not null,
    [OldValue] ntext null,
    [NewValue] ntext null
);
