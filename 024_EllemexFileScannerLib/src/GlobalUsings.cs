// The nullness annotations (CanBeNull, NotNull) that OneDriveFolder.cs, OneDriveDownloadTask.cs and
// MimeTypeUpgradeTask.cs put on members come from the JetBrains.Annotations package.
global using JetBrains.Annotations;
