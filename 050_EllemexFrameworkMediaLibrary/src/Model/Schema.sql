-- Schema of the media library database (one table per entity set of Entities).
CREATE TABLE "Drive" (
  "PKDrive" INTEGER PRIMARY KEY AUTOINCREMENT,
  "DriveName" TEXT NOT NULL,
  "IsConnected" BIT NOT NULL DEFAULT 0,
  "VolumeId" TEXT,
  "IsSlowDevice" BIT NOT NULL DEFAULT 0
);
CREATE TABLE "SceneTag" (
  "PKSceneTag" INTEGER PRIMARY KEY AUTOINCREMENT,
  "Name" TEXT
);
CREATE TABLE "SceneTagFile" (
  "PKSceneTagFile" INTEGER PRIMARY KEY AUTOINCREMENT,
  "FKSceneTag" INTEGER NOT NULL DEFAULT 0,
  "FKFile" INTEGER NOT NULL DEFAULT 0,
  "Name1" TEXT,
  "MatchingScore1" INTEGER,
  "Name2" TEXT,
  "MatchingScore2" INTEGER,
  "Name3" TEXT,
  "MatchingScore3" INTEGER,
  "IsManual" BIT NOT NULL DEFAULT 0
);
CREATE TABLE "Face" (
  "PKFace" INTEGER PRIMARY KEY AUTOINCREMENT,
  "FKFile" INTEGER NOT NULL DEFAULT 0,
  "FKPerson" INTEGER NOT NULL DEFAULT 0,
  "Guid" TEXT NOT NULL,
  "StateInternal" INTEGER NOT NULL DEFAULT 0,
  "Location" TEXT NOT NULL,
  "IsManual" BIT,
  "FKMatchingFace" INTEGER NOT NULL DEFAULT 0,
  "MatchingScore" REAL NOT NULL DEFAULT 0
);
CREATE TABLE "Face2" (
  "PKFace" INTEGER PRIMARY KEY AUTOINCREMENT,
  "FKFile" INTEGER NOT NULL DEFAULT 0,
  "FKPerson" INTEGER NOT NULL DEFAULT 0,
  "Guid" TEXT NOT NULL,
  "StateInternal" INTEGER NOT NULL DEFAULT 0,
  "Location" TEXT NOT NULL,
  "IsManual" BIT,
  "FKMatchingFace" INTEGER NOT NULL DEFAULT 0,
  "MatchingScore" REAL NOT NULL DEFAULT 0,
  "FKOldFace" INTEGER,
  "UpgradeState" INTEGER,
  "SrcType" INTEGER NOT NULL DEFAULT 0,
  "Grade" INTEGER NOT NULL DEFAULT 0
);
CREATE TABLE "FaceGroup" (
  "PKGroup" INTEGER PRIMARY KEY AUTOINCREMENT,
  "GroupName" TEXT NOT NULL,
  "SortingMode" INTEGER NOT NULL DEFAULT 0,
  "GroupType" INTEGER NOT NULL DEFAULT 0
);
CREATE TABLE "FaceGroup2" (
  "PKGroup" INTEGER PRIMARY KEY AUTOINCREMENT,
  "GroupName" TEXT NOT NULL,
  "SortingMode" INTEGER NOT NULL DEFAULT 0,
  "GroupType" INTEGER NOT NULL DEFAULT 0
);
CREATE TABLE "FaceGroupPerson" (
  "PKGroupPerson" INTEGER PRIMARY KEY AUTOINCREMENT,
  "FKGroup" INTEGER NOT NULL DEFAULT 0,
  "FKPerson" INTEGER NOT NULL DEFAULT 0
);
CREATE TABLE "FaceGroupPerson2" (
  "PKGroupPerson" INTEGER PRIMARY KEY AUTOINCREMENT,
  "FKGroup" INTEGER NOT NULL DEFAULT 0,
  "FKPerson" INTEGER NOT NULL DEFAULT 0
);
CREATE TABLE "File" (
  "PKFile" INTEGER PRIMARY KEY AUTOINCREMENT,
  "FKFolder" INTEGER NOT NULL DEFAULT 0,
  "FSItemType" INTEGER NOT NULL DEFAULT 0,
  "FileName" TEXT NOT NULL,
  "Extension" TEXT NOT NULL,
  "FileSize" INTEGER NOT NULL DEFAULT 0,
  "FileModificationTime" DATETIME NOT NULL,
  "FileCreationTime" DATETIME NOT NULL,
  "MediaKindString" TEXT,
  "MimeType" TEXT,
  "EventName" TEXT,
  "UniqueId" TEXT,
  "ItemImportTime" DATETIME NOT NULL,
  "ItemCreationTime" DATETIME NOT NULL,
  "ItemCreationTimeSource" INTEGER NOT NULL DEFAULT 0,
  "Title" TEXT,
  "Album" TEXT,
  "Artist" TEXT,
  "AlbumArtist" TEXT,
  "Genre" TEXT,
  "Comment" TEXT,
  "Rating" INTEGER NOT NULL DEFAULT 0,
  "TrackNumber" INTEGER NOT NULL DEFAULT 0,
  "DiskNumber" INTEGER NOT NULL DEFAULT 0,
  "ProductionYear" INTEGER NOT NULL DEFAULT 0,
  "Duration" INTEGER NOT NULL DEFAULT 0,
  "Width" INTEGER NOT NULL DEFAULT 0,
  "Height" INTEGER NOT NULL DEFAULT 0,
  "AspectRatio" REAL NOT NULL DEFAULT 0,
  "Latitude" REAL,
  "Longitude" REAL,
  "City" TEXT,
  "Country" TEXT,
  "CountryCode" TEXT,
  "Copyright" TEXT,
  "Creator" TEXT,
  "FileAttributes" INTEGER NOT NULL DEFAULT 0,
  "StateInternal" INTEGER DEFAULT 0,
  "ThumbnailStateInternal" INTEGER NOT NULL DEFAULT 0,
  "IsHidden" BIT DEFAULT 0,
  "IsFavorite" BIT DEFAULT 0,
  "IsEdited" INTEGER NOT NULL DEFAULT 0,
  "PostProcessingRotation" INTEGER NOT NULL DEFAULT 0,
  "HashValueAtImport" TEXT,
  "LastPlayedTime" DATETIME,
  "RecordUpdatedTime" DATETIME,
  "FileState" INTEGER NOT NULL DEFAULT 0,
  "RecordAddedTime" DATETIME GENERATED ALWAYS AS ("ItemImportTime") VIRTUAL
);
CREATE TABLE "FileTag" (
  "PKFileTag" INTEGER PRIMARY KEY AUTOINCREMENT,
  "FKFile" INTEGER NOT NULL DEFAULT 0,
  "FKTag" INTEGER NOT NULL DEFAULT 0
);
CREATE TABLE "FileTag2" (
  "KeyNumber" INTEGER NOT NULL DEFAULT 0,
  "IsUserTagParsed" BIT NOT NULL DEFAULT 0,
  "PKFileTag" INTEGER PRIMARY KEY AUTOINCREMENT,
  "PrimaryKey" INTEGER NOT NULL DEFAULT 0,
  "KeyType" INTEGER NOT NULL DEFAULT 0,
  "IsFolderTagParsed" BIT,
  "KeyList" BLOB
);
CREATE TABLE "Folder" (
  "PKFolder" INTEGER PRIMARY KEY AUTOINCREMENT,
  "FKDrive" INTEGER NOT NULL DEFAULT 0,
  "FolderName" TEXT NOT NULL,
  "MediaObjectFolderId" INTEGER NOT NULL DEFAULT 0
);
CREATE TABLE "FolderConfiguration" (
  "PKFolderConfiguration" INTEGER PRIMARY KEY AUTOINCREMENT,
  "FolderName" TEXT NOT NULL,
  "FKDrive" INTEGER NOT NULL DEFAULT 0,
  "IsHidden" BIT,
  "MediaKindString" TEXT NOT NULL,
  "LocalPath" TEXT
);
CREATE TABLE "Place" (
  "PKPlace" INTEGER PRIMARY KEY AUTOINCREMENT,
  "City" TEXT,
  "County" TEXT,
  "Region" TEXT,
  "StateDistrict" TEXT,
  "State" TEXT,
  "Country" TEXT,
  "CountryCode" TEXT,
  "OriginalName" TEXT NOT NULL,
  "DisplayName" TEXT NOT NULL,
  "PlaceType" INTEGER NOT NULL DEFAULT 0
);
CREATE TABLE "PlaceFile" (
  "PKPlaceFile" INTEGER PRIMARY KEY AUTOINCREMENT,
  "FKPlace" INTEGER NOT NULL DEFAULT 0,
  "FKFile" INTEGER NOT NULL DEFAULT 0,
  "IsMaster" BIT NOT NULL DEFAULT 0
);
CREATE TABLE "Property" (
  "PKProperty" INTEGER PRIMARY KEY AUTOINCREMENT,
  "Scope" TEXT NOT NULL,
  "Key" TEXT NOT NULL,
  "StorageType" INTEGER
);
CREATE TABLE "Share" (
  "PKShare" INTEGER PRIMARY KEY AUTOINCREMENT,
  "ShareId" TEXT NOT NULL,
  "EMail" TEXT,
  "ShareLink" TEXT,
  "ShareDescription" TEXT,
  "ShareKind" INTEGER NOT NULL DEFAULT 0
);
CREATE TABLE "ShareFile" (
  "PKShareFile" INTEGER PRIMARY KEY AUTOINCREMENT,
  "FKShare" INTEGER NOT NULL DEFAULT 0,
  "FKFile" INTEGER NOT NULL DEFAULT 0,
  "FileId" TEXT NOT NULL
);
CREATE TABLE "TVShowEpisode" (
  "PKTVShowEpisode" INTEGER PRIMARY KEY AUTOINCREMENT,
  "FKMovieAndTVShow" INTEGER NOT NULL DEFAULT 0,
  "Season" TEXT,
  "Episode" TEXT,
  "Name" TEXT,
  "DateReleased" TEXT,
  "Directors" TEXT,
  "Rating" TEXT,
  "Cast" TEXT,
  "Writers" TEXT,
  "Posters" TEXT,
  "TMDBId" TEXT
);
CREATE TABLE "TVShowSeason" (
  "PKTVShowSeason" INTEGER PRIMARY KEY AUTOINCREMENT,
  "FKMovieAndTVShow" INTEGER NOT NULL DEFAULT 0,
  "Season" TEXT NOT NULL,
  "Name" TEXT,
  "Year" TEXT,
  "DateReleased" TEXT,
  "SeasonRegulars" TEXT,
  "Posters" TEXT,
  "TMDBId" TEXT
);
CREATE TABLE "Configuration" (
  "PKConfiguration" INTEGER PRIMARY KEY AUTOINCREMENT,
  "Key" TEXT NOT NULL,
  "Value" TEXT
);
CREATE TABLE "MovieAndTVShow" (
  "PKMovieAndTVShow" INTEGER PRIMARY KEY AUTOINCREMENT,
  "Name" TEXT NOT NULL,
  "OriginalTitle" TEXT,
  "Year" TEXT,
  "DateReleased" TEXT,
  "Rating" TEXT,
  "ContentRating" TEXT,
  "Subtitles" TEXT,
  "Languages" TEXT,
  "Directors" TEXT,
  "Country" TEXT,
  "Genres" TEXT,
  "Writers" TEXT,
  "Starts" TEXT,
  "FeaturedCrew" TEXT,
  "Posters" TEXT,
  "TMDBId" TEXT,
  "NeedUpdate" BIT NOT NULL DEFAULT 0
);
CREATE TABLE "MovieAndTVShowFile" (
  "PKMovieAndTVShowFile" INTEGER PRIMARY KEY AUTOINCREMENT,
  "FKMovieAndTVShow" INTEGER NOT NULL DEFAULT 0,
  "FKFile" INTEGER NOT NULL DEFAULT 0,
  "Season" TEXT,
  "Episode" TEXT
);
CREATE TABLE "Person" (
  "PKPerson" INTEGER PRIMARY KEY AUTOINCREMENT,
  "FKKeyFace" INTEGER NOT NULL DEFAULT 0,
  "PersonName" TEXT NOT NULL
);
CREATE TABLE "Person2" (
  "PKPerson" INTEGER PRIMARY KEY AUTOINCREMENT,
  "FKKeyFace" INTEGER NOT NULL DEFAULT 0,
  "PersonName" TEXT NOT NULL
);
CREATE TABLE "Playlist" (
  "PKPlaylist" INTEGER PRIMARY KEY AUTOINCREMENT,
  "Name" TEXT,
  "TypeAsNumber" INTEGER NOT NULL DEFAULT 0,
  "SortingModeAsNumber" INTEGER NOT NULL DEFAULT 0
);
CREATE TABLE "PlaylistFile" (
  "PKPlaylistFile" INTEGER PRIMARY KEY AUTOINCREMENT,
  "FKPlaylist" INTEGER NOT NULL DEFAULT 0,
  "FKFile" INTEGER NOT NULL DEFAULT 0,
  "Position" INTEGER NOT NULL DEFAULT 0
);
CREATE TABLE "Slideshow" (
  "PKSlideshow" INTEGER PRIMARY KEY AUTOINCREMENT,
  "Name" TEXT NOT NULL,
  "SlideDuration" INTEGER,
  "VolumeMix" INTEGER,
  "OpeningTitle" TEXT,
  "ClosingTitle" TEXT,
  "ThemeGuid" TEXT,
  "TemplateLabel" TEXT,
  "IsPanAndZoomDisabled" BIT,
  "Kind" INTEGER NOT NULL DEFAULT 0,
  "Pages" INTEGER NOT NULL DEFAULT 0,
  "ProjectGuid" TEXT,
  "SkipIntroSlide" BIT NOT NULL DEFAULT 0,
  "SkipOutroSlide" BIT NOT NULL DEFAULT 0,
  "CreationTime" DATETIME,
  "ModificationTime" DATETIME
);
CREATE TABLE "SlideshowFile" (
  "PKSlideshowFile" INTEGER PRIMARY KEY AUTOINCREMENT,
  "FKSlideshow" INTEGER NOT NULL DEFAULT 0,
  "FKFile" INTEGER NOT NULL DEFAULT 0,
  "Position" INTEGER NOT NULL DEFAULT 0,
  "TrimBegin" INTEGER,
  "TrimEnd" INTEGER
);
CREATE TABLE "SmartAlbum" (
  "PKSmartAlbum" INTEGER PRIMARY KEY AUTOINCREMENT,
  "Name" TEXT NOT NULL,
  "AlbumType" INTEGER NOT NULL DEFAULT 0,
  "SortMode" INTEGER NOT NULL DEFAULT 0,
  "Keywords" TEXT,
  "MediaKindType" INTEGER NOT NULL DEFAULT 0
);
CREATE TABLE "SmartAlbumTag" (
  "PKSmartAlbumTag" INTEGER PRIMARY KEY AUTOINCREMENT,
  "FKSmartAlbum" INTEGER NOT NULL DEFAULT 0,
  "FKTagorPerson" INTEGER NOT NULL DEFAULT 0,
  "TagType" INTEGER NOT NULL DEFAULT 0,
  "TagName" TEXT,
  "Subtype" INTEGER NOT NULL DEFAULT 0,
  "TagState" INTEGER NOT NULL DEFAULT 0
);
CREATE TABLE "Tag" (
  "PKTag" INTEGER PRIMARY KEY AUTOINCREMENT,
  "TagName" TEXT NOT NULL,
  "TagOccurrence" INTEGER NOT NULL DEFAULT 0,
  "TagType" INTEGER NOT NULL DEFAULT 0
);
CREATE TABLE "Clusters" (
  "Key" INTEGER PRIMARY KEY AUTOINCREMENT,
  "PictureKey" INTEGER NOT NULL DEFAULT 0,
  "GroupKey" INTEGER NOT NULL DEFAULT 0
);
CREATE TABLE "Pictures" (
  "Key" INTEGER PRIMARY KEY AUTOINCREMENT
);
CREATE TABLE "ClusterUhrs_FaceDet" (
  "ClusterKey" INTEGER PRIMARY KEY
);
CREATE UNIQUE INDEX "IX_Configuration_Key" ON "Configuration" ("Key");
CREATE INDEX "IX_Folder_FKDrive" ON "Folder" ("FKDrive");
CREATE INDEX "IX_File_FKFolder" ON "File" ("FKFolder", "FileName", "Extension");
CREATE VIEW "FileGroupedByMediaKindView" AS
  SELECT "Drive"."PKDrive" AS "PKDrive", "Folder"."PKFolder" AS "PKFolder", "Drive"."IsConnected" AS "IsConnected",
         "File"."MediaKindString" AS "MediaKindString", "Drive"."VolumeId" AS "VolumeId", "Drive"."DriveName" AS "DriveName",
         "Folder"."FolderName" AS "FolderName", "File"."IsEdited" AS "IsEdited", COUNT(*) AS "ItemCount"
  FROM "File"
  INNER JOIN "Folder" ON "File"."FKFolder" = "Folder"."PKFolder"
  INNER JOIN "Drive" ON "Folder"."FKDrive" = "Drive"."PKDrive"
  GROUP BY "Drive"."PKDrive", "Folder"."PKFolder", "File"."MediaKindString", "File"."IsEdited";
