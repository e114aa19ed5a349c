using System.Runtime.CompilerServices;

// The DLNA plug-in body compiles the play-to context menu of this folder, which uses the hub's playback internals.
[assembly: InternalsVisibleTo("DLNA")]
