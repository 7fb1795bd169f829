-- Tables that only the module's raw SQL reads; the EF model (Database.EnsureCreated) creates the
-- others. Run it on the branch database and on the log database.
CREATE TABLE IF NOT EXISTS HRStatus (
    HRStatusCode INTEGER NOT NULL PRIMARY KEY,
    HRActive INTEGER NOT NULL
);

CREATE TABLE IF NOT EXISTS SecurityUserEmployee (
    SecurityUserCode INTEGER NOT NULL,
    EmployeeCode INTEGER NOT NULL,
    PRIMARY KEY (SecurityUserCode, EmployeeCode)
);

CREATE TABLE IF NOT EXISTS EmailTemplate (
    EmailTemplateCode INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    EmailTemplateTypeCode INTEGER NOT NULL,
    Subject TEXT NOT NULL,
    Body TEXT NOT NULL,
    SubjectAppendCode INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS AuditData (
    AuditDataCode INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    TableName TEXT NOT NULL,
    Action TEXT NOT NULL,
    KeyValues TEXT NULL,
    OldValues TEXT NULL,
    NewValues TEXT NULL,
    UserCode INTEGER NOT NULL,
    UserDescription TEXT NULL,
    UserDescriptionAr TEXT NULL,
    MenuCode INTEGER NOT NULL,
    MenuDescription TEXT NULL,
    MenuDescriptionAr TEXT NULL,
    ActionDate TEXT NOT NULL
);
