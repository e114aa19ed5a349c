-- Path mapper scheme: the volumes, the folders on them (a folder's id is the FolderId of the media
-- object ids of the files in it) and the recorded id changes.
CREATE TABLE IF NOT EXISTS Volume (
    VolumeId INTEGER PRIMARY KEY AUTOINCREMENT,
    Descriptor TEXT NOT NULL
);

CREATE TABLE IF NOT EXISTS Folder (
    FolderId INTEGER PRIMARY KEY AUTOINCREMENT,
    VolumeId INTEGER NOT NULL,
    Path TEXT NOT NULL COLLATE NOCASE,
    UNIQUE (VolumeId, Path)
);

CREATE TABLE IF NOT EXISTS IdChange (
    ChangeIndex INTEGER PRIMARY KEY AUTOINCREMENT,
    OldValue TEXT NOT NULL,
    NewValue TEXT NOT NULL,
    Timestamp INTEGER NOT NULL
);
