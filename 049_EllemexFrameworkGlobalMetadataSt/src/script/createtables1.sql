-- Global Metadata Store scheme, version 1: the tables and columns that SQLiteAdapter reads and writes.
CREATE TABLE MediaObject (
    PKMediaObject INTEGER PRIMARY KEY AUTOINCREMENT,
    ObjectId TEXT NOT NULL UNIQUE,
    Metadata BLOB,
    FileModificationTime INTEGER,
    Size INTEGER,
    IsPoisoned INTEGER,
    IsLimitedByLicense INTEGER,
    ExtractedFields BLOB,
    ExtractorVersion INTEGER,
    DeletedFields BLOB,
    SourceTypes BLOB,
    IsDeleted INTEGER NOT NULL DEFAULT 0,
    LastChangedIndex INTEGER
);

CREATE TABLE Configuration (
    VKey TEXT PRIMARY KEY NOT NULL,
    VValue TEXT
);

CREATE TABLE ExtractorVersionHistory (
    ExtractorVersion INTEGER NOT NULL,
    FixedContent BLOB
);

PRAGMA user_version = 1;
