/*
 * Declares the interfaces that managed code uses as the engine's object types. Attributes only:
 * they have no members of their own, and everything comes from the base interfaces. Each Guid must
 * equal the IID of its default interface, and each CoClass type names the class that new creates.
 */
namespace RenviDor
{
    using System.Runtime.InteropServices;

    // Coclass interfaces of the engine's classes: each is the class's default interface (same IID)
    // with its events, and `new X()` creates the XClass named in CoClass.

    [ComImport, Guid("18F3A895-4CE4-4F67-977A-A9869B104484"), CoClass(typeof(JobDataClass))]
    public interface JobData : IJobData, _INBJobEvents_Event {
    }

    /// <summary>
    /// OldJobData has the same Guid and bases as JobData. The two differ only in the class that new
    /// creates.
    /// </summary>
    [ComImport, Guid("18F3A895-4CE4-4F67-977A-A9869B104484"), CoClass(typeof(OldJobDataClass))]
    public interface OldJobData : IJobData, _INBJobEvents_Event {
    }

    /// <summary>
    /// Interfaces with no _Event base, like this one, expose no events to managed code.
    /// </summary>
    [ComImport, Guid("8BA9D051-172D-42EF-9CD3-D77D921B5AF8"), CoClass(typeof(OldDataFileBackupItemClass))]
    public interface OldDataFileBackupItem : IFileBackupItem {
    }

    [ComImport, Guid("A39D03B7-92A0-470F-A050-532D736C46DD"), CoClass(typeof(NBCollectionClass))]
    public interface NBCollection : INBCollection {
    }

    [ComImport, Guid("1EF52FDB-1959-481A-A417-B238E49F332B"), CoClass(typeof(ZenraRioClass))]
    public interface ZenraRio : IZenraRio, _IZenraRioEvents_Event {
    }

    [ComImport, Guid("B5F911B4-C10B-4A25-ADA6-62FED62320DA"), CoClass(typeof(NBKeyValueItemClass))]
    public interface NBKeyValueItem : INBKeyValueItem {
    }

    [ComImport, Guid("53F80A05-0B2A-4633-A223-0F88D1C84193"), CoClass(typeof(NBProfileClass))]
    public interface NBProfile : INBProfile {
    }

    [ComImport, Guid("C3FE9F3A-E360-4070-B588-C21FC21C4A73"), CoClass(typeof(NBReasonClass))]
    public interface NBReason : INBReason {
    }

    [ComImport, Guid("E2AFBEB4-805D-4C5F-8E6C-EF3F6948CE77"), CoClass(typeof(NBRemoteHostClass))]
    public interface NBRemoteHost : INBRemoteHost, _INBRemoteHostEvents_Event {
    }

    [ComImport, Guid("A18D5C87-AC24-42F9-958A-223E2ADC3FE6"), CoClass(typeof(PathItemClass))]
    public interface PathItem : IPathItem {
    }

    [ComImport, Guid("E4EF3EF0-D008-4617-910F-A3053FAB0104"), CoClass(typeof(PathListItemClass))]
    public interface PathListItem : IPathListItem {
    }

    [ComImport, Guid("D91E1B11-8DB7-49A8-BC24-3ABF0E332E29"), CoClass(typeof(PreferencesClass))]
    public interface Preferences : IPreferences {
    }
}
