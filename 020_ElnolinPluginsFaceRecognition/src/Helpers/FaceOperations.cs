/*
 * Keeps the face records of the local media library consistent. It creates, renames, merges and
 * deletes persons and face groups, records detected, manual and matched faces, and turns the
 * library's face and person change notifications into the static FaceChanged and PersonChanged
 * events. Public operations do their work through the LibraryAdapter property, either waiting with
 * Invoke or queuing with BeginInvoke, and edit Face2 and Person2 entities before calling Save.
 * Faces are linked through FKMatchingFace to the face they were matched against, and their state
 * moves between CandidateFace, FaceCandidate, FromShareFace and Face according to score thresholds
 * in CommonSettings. The MoveMatched helpers spread a change along these links, and
 * CheckPersonChanges and the clean-up methods later repair person key faces and purge rows flagged
 * for removal.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmBasics.Extensions;
using Ellemex.Library.Extensions;
using Ellemex.Library.Helper;
using Ellemex.MediaLibrary;
using Elnolin.Plugin.FaceScannerLib;
using Elnolin.Sdk.Properties;

namespace Elnolin.Plugins.FaceRecognition.Helpers
{
    public static partial class FaceOperations
    {
        public const string FaceImageExtension = "face";

        public const string FaceIdentifyExtension = "fir";

        /// <summary>
        /// Null until LibraryAdapter is first read; from then on it holds the adapter whose change
        /// events this class has subscribed to.
        /// </summary>
        private static Ellemex.Framework.MediaLibrary.LibraryAdapter s_LibraryAdapter;

        /// <summary>
        /// Every operation in this class reads the adapter through this property. The first read
        /// both caches the local library and wires the two change handlers, so the handlers are
        /// attached once rather than on every call.
        /// </summary>
        static Ellemex.Framework.MediaLibrary.LibraryAdapter LibraryAdapter
        {
            get
            {
                if (s_LibraryAdapter == null)
                {
                    // The change handlers are attached only here, so FaceChanged and PersonChanged
                    // carry library notifications only after some operation has read this
                    // property.
                    s_LibraryAdapter = MediaLibraries.LocalLibrary;
                    s_LibraryAdapter.Person2Changed += libraryAdapter_PersonChanged;
                    s_LibraryAdapter.Face2Changed += libraryAdapter_FaceChanged;
                }

                return s_LibraryAdapter;
            }
        }

        /// <summary>
        /// Sorts the modified faces of one library notification into groups and raises one event
        /// per non-empty group, then reports deleted faces. The groups overlap: a face whose
        /// StateInternal goes from CandidateFace to Face lands in both the confirm list and the
        /// named list. It is therefore reported as FaceConfirmed first and then as
        /// UnnamedFaceNamed.
        /// </summary>
        private static void libraryAdapter_FaceChanged(
            object sender,
            Face2ChangedEventArgs args)
        {
            var hasModified = args.Modified.Any();

            // handle modified faces
            if (hasModified)
            {
                // Despite the variable name, this collects faces whose current entity state is
                // ReplacedFace. They are kept out of every other group and reported as FaceReset.
                var confirmedFaceKeys = args.Modified.Where(face => face.Entity.State == FaceState.ReplacedFace).ToList();
                // Faces with an FKPerson modification are left out of the state-based groups
                // below. A face that moved to another person is therefore only reported through
                // the person-keyed modified report.
                var modifiedFaces =
                    args.Modified.Except(confirmedFaceKeys)
                        .Where(face => !face.Modifications.ContainsKey("FKPerson"))
                        .ToList();
                // The casts expect OldValue and NewValue of the StateInternal modification to
                // unbox to FaceState.
                var namedFaces =
                    modifiedFaces.Where(
                        face =>
                        face.Modifications.ContainsKey("StateInternal")
                        && (FaceState)face.Modifications["StateInternal"].OldValue == FaceState.CandidateFace
                        && (FaceState)face.Modifications["StateInternal"].NewValue == FaceState.Face).ToList();
                // Any change whose new state is Face counts here, whatever the old state, so this
                // list contains every face in namedFaces as well.
                var changeToConfirmFaces =
                    modifiedFaces.Where(
                        face =>
                        face.Modifications.ContainsKey("StateInternal")
                        && (FaceState)face.Modifications["StateInternal"].NewValue == FaceState.Face).ToList();
                // Faces moving to Deleted are only set aside. They reach neither the modified
                // report nor any FaceChanged event from this branch.
                var changeToIngoreFaces =
                    modifiedFaces.Where(
                        face =>
                        face.Modifications.ContainsKey("StateInternal")
                        && (FaceState)face.Modifications["StateInternal"].NewValue == FaceState.Deleted).ToList();
                // This starts again from args.Modified rather than modifiedFaces, so faces with an
                // FKPerson change come back in here. It is a deferred query and is evaluated once
                // by Any and again by the loop.
                var otherModifiedFaces =
                    args.Modified.Except(confirmedFaceKeys)
                        .Except(namedFaces)
                        .Except(changeToConfirmFaces)
                        .Except(changeToIngoreFaces);
                // Event order for one notification is FaceConfirmed, then FaceReset, then
                // UnnamedFaceNamed, then the modified report, then FaceDeleted.
                if (changeToConfirmFaces.Any())
                {
                    ReportFaceChanged(FaceDataChangedType.FaceConfirmed, changeToConfirmFaces.Select(face => face.Entity));
                }

                if (confirmedFaceKeys.Any())
                {
                    ReportFaceChanged(FaceDataChangedType.FaceReset, confirmedFaceKeys.Select(face => face.Entity));
                }

                if (namedFaces.Any())
                {
                    ReportFaceChanged(
                        FaceDataChangedType.UnnamedFaceNamed,
                        namedFaces.Select(face => face.Entity));
                }

                // A list of pairs rather than a dictionary, so several faces can carry the same
                // person key without clashing.
                var modifiedFaceDictionary = new List<KeyValuePair<long, Face2>>();
                if (otherModifiedFaces.Any())
                {
                    foreach (var modifiedFace in otherModifiedFaces)
                    {
                        {
                            // When the person link changed, the face is paired with the person it
                            // left. For example, FKPerson going from 5 to 8 yields the pair (5,
                            // face), so listeners can refresh person 5, which lost the face.
                            if (modifiedFace.Modifications.TryGetValue("FKPerson", out var modified)
                                && modified.NewValue != modified.OldValue)
                            {
                                // The cast assumes the recorded OldValue of FKPerson is a boxed
                                // long.
                                modifiedFaceDictionary.Add(
                                    new KeyValuePair<long, Face2>((long)modified.OldValue, modifiedFace.Entity));
                            }
                            else
                            {
                                modifiedFaceDictionary.Add(new KeyValuePair<long, Face2>(modifiedFace.Entity.FKPerson, modifiedFace.Entity));
                            }
                        }
                    }

                    ReportFaceModified(modifiedFaceDictionary);
                }
            }

            // Deleted entities are forwarded as they arrive, without the filtering applied to
            // modified faces.
            if (args.Deleted.Any())
            {
                ReportFaceChanged(FaceDataChangedType.FaceDeleted, args.Deleted);
            }
        }

        /// <summary>
        /// Raises one PersonChanged event per person, in the order added, renamed, other modified,
        /// deleted.
        /// </summary>
        private static void libraryAdapter_PersonChanged(
            object sender,
            Person2ChangedEventArgs args)
        {
            if (args.Added.Any())
            {
                foreach (var person in args.Added)
                {
                    ReportPersonChanged(FaceDataChangedType.PersonAdded, person);
                }
            }

            if (args.Modified.Any())
            {
                // A rename is a modification touching PersonName and nothing else. A person whose
                // name and key face changed together has two entries, so it is reported as
                // PersonModified instead.
                var renamedPersons =
                    args.Modified.Where(
                        person => person.Modifications.ContainsKey("PersonName") && person.Modifications.Count == 1).ToList();
                var otherModifiedPersons = args.Modified.Except(renamedPersons).ToList();
                foreach (var person in renamedPersons)
                {
                    ReportPersonChanged(FaceDataChangedType.PersonRenamed, person.Entity);
                }

                foreach (var person in otherModifiedPersons)
                {
                    ReportPersonChanged(FaceDataChangedType.PersonModified, person.Entity);
                }
            }

            if (args.Deleted.Any())
            {
                foreach (var person in args.Deleted)
                {
                    ReportPersonChanged(FaceDataChangedType.PersonDeleted, person);
                }
            }
        }

        /// <summary>
        /// Runs synchronously through Invoke so that the group created inside the delegate can be
        /// returned. The group gets the default sorting mode and 0 as its last argument, and it is
        /// saved at once.
        /// </summary>
        public static FaceGroup2 AddFaceGroup(string groupName)
        {
            FaceGroup2 result = null;
            LibraryAdapter.Invoke(
                mediaLibrary =>
                {
                    result = FaceGroup2.CreateNewFaceGroup(mediaLibrary.Entities, groupName, default(FaceGroupSortingMode), 0);
                    mediaLibrary.Save();
                });

            return result;
        }

        /// <summary>
        /// Queued and returns at once. An unknown group key leaves the library untouched and gives
        /// the caller no signal.
        /// </summary>
        public static void RenameFaceGroup(long groupKey, string groupName)
        {
            LibraryAdapter.BeginInvoke(
                mediaLibrary =>
                {
                    var faceGroup = FaceGroup2.GetFaceGroup(mediaLibrary.Entities, groupKey);
                    if (faceGroup != null)
                    {
                        faceGroup.GroupName = groupName;
                        mediaLibrary.Save();
                    }
                });
        }

        /// <summary>
        /// Queued. A missing group is ignored, and otherwise the group row is deleted and saved in
        /// the same step.
        /// </summary>
        public static void DeleteGroup(long groupKey)
        {
            LibraryAdapter.BeginInvoke(
                mediaLibrary =>
                {
                    var faceGroup = FaceGroup2.GetFaceGroup(mediaLibrary.Entities, groupKey);
                    if (faceGroup != null)
                    {
                        mediaLibrary.Entities.DeleteObject(faceGroup);
                        mediaLibrary.Save();
                    }
                });
        }

        /// <summary>
        /// Queued. The existence check makes the call idempotent, so repeating it for the same
        /// group and person adds no second link row.
        /// </summary>
        public static void AddFaceGroupPerson(long groupKey, long personKey)
        {
            LibraryAdapter.BeginInvoke(
                mediaLibrary =>
                {
                    if (mediaLibrary.Entities.FaceGroupPerson2.Any(
                            item => item.FKGroup == groupKey && item.FKPerson == personKey))
                    {
                        return;
                    }

                    var faceGroupPerosn = FaceGroupPerson2.CreateFaceGroupPerson2(0, groupKey, personKey);
                    mediaLibrary.Entities.AddToFaceGroupPerson2(faceGroupPerosn);
                    mediaLibrary.Save();
                });
        }

        public static void RemoveFaceGroupPerson(long groupKey, long personKey)
        {
            LibraryAdapter.BeginInvoke(
                mediaLibrary =>
                {
                    // Only the first link row that matches is removed, and a missing link is
                    // ignored.
                    var faceGroupPerson =
                        mediaLibrary.Entities.FaceGroupPerson2.Where(
                                item => item.FKGroup == groupKey && item.FKPerson == personKey)
                            .FirstOrDefault();
                    if (faceGroupPerson != null)
                    {
                        mediaLibrary.Entities.DeleteObject(faceGroupPerson);
                        mediaLibrary.Save();
                    }
                });
        }

        /// <summary>
        /// Creates an unnamed person, one with an empty name, whose key face is the given face. It
        /// saves before returning because callers read PKPerson right away to point the face at the
        /// new person.
        /// </summary>
        private static Person2 AddUnamedPerson(MediaLibrary mediaLibrary, Face2 face)
        {
            if (face == null)
            {
                return null;
            }

            var person = Person2.CreateNewPerson(mediaLibrary.Entities, string.Empty, face.PKFace);
            mediaLibrary.Save();
            return person;
        }

        /// <summary>
        /// Names a face by reusing a person where the face already belongs to one, or by creating a
        /// new named person. The face is then made that person's key face and confirmed as Face.
        /// Reuse happens when the face is a candidate whose person is keyed on it, or keyed on the
        /// face it matched with a score at or above MinConfirmedScore, or reachable through the
        /// chain test in IsUnnameConfirmedFace. A confirmed face is also reused when it is its
        /// person's only confirmed face.
        /// </summary>
        private static Person2 AddNamedPerson(MediaLibrary mediaLibrary, string personName, long keyFaceKey)
        {
            // An empty name or an unknown face returns null without touching the library.
            if (string.IsNullOrEmpty(personName))
            {
                return null;
            }

            var keyFace = Face2.GetFace(mediaLibrary.Entities, keyFaceKey);
            if (keyFace == null)
            {
                return null;
            }

            Person2 person = null;
            // Example: candidate face 40 in person 7, matched to face 12 with a score above
            // MinConfirmedScore, while person 7 is keyed on face 12. Person 7 is kept and receives
            // the new name.
            if (keyFace.State == FaceState.CandidateFace && keyFace.FKPerson != -1)
            {
                var existPerson = Person2.GetPerson(mediaLibrary.Entities, keyFace.FKPerson);
                if (existPerson.FKKeyFace == keyFace.PKFace)
                {
                    person = existPerson;
                }
                else if (existPerson.FKKeyFace == keyFace.FKMatchingFace)
                {
                    if (keyFace.MatchingScore >= CommonSettings.Instance.MinConfirmedScore)
                    {
                        person = existPerson;
                    }
                }
                else if (existPerson.FKKeyFace > 0)
                {
                    var faceKeys = new List<long> { existPerson.FKKeyFace };
                    if (IsUnnameConfirmedFace(mediaLibrary, faceKeys, keyFace))
                    {
                        person = existPerson;
                    }
                }
            }
            else if (keyFace.State == FaceState.Face && IsOnlyOneConfirmedFaceOfPerson(mediaLibrary, keyFace.FKPerson))
            {
                // A confirmed face that is the only confirmed face of its person takes that whole
                // person along under the new name.
                person = Person2.GetPerson(mediaLibrary.Entities, keyFace.FKPerson);
            }

            // A new person is saved at once so its PKPerson exists before the face is moved to it.
            if (person == null)
            {
                person = Person2.CreateNewPerson(mediaLibrary.Entities, personName, keyFaceKey);
                mediaLibrary.Save();
            }
            else if (person.PersonName != personName)
            {
                person.PersonName = personName;
            }

            // The named face always becomes the key face, even when an existing person is reused.
            if (person.FKKeyFace != keyFaceKey)
            {
                person.FKKeyFace = keyFaceKey;
            }

            // MoveFaceToPerson also spreads the confirmation to faces linked by matches, saves,
            // and runs the library-wide CheckPersonChanges.
            MoveFaceToPerson(mediaLibrary.Entities, keyFaceKey, person.PKPerson, FaceState.Face);
            mediaLibrary.Save();
            return person;
        }

        /// <summary>
        /// Returns a deferred query over the person's confirmed faces whose FKMatchingFace is lower
        /// than their own key. For example, face 30 matched to face 12 qualifies, while face 10
        /// matched to face 12 does not.
        /// </summary>
        private static IEnumerable<long> ConfirmedFaceOfPerson(MediaLibrary mediaLibrary, long personKey)
        {
            return mediaLibrary.Entities.Face2.Where(face => face.FKPerson == personKey)
                .Where(
                    face => face.FKMatchingFace < face.PKFace)
                .Where(face => face.StateInternal == (short)FaceState.Face)
                .Select(face => face.PKFace);
        }

        /// <summary>
        /// Enumerates at most two matches: seeing a second element returns false. No match also
        /// gives false, so only exactly one confirmed face yields true.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1804:RemoveUnusedLocals", MessageId = "face")]
        private static bool IsOnlyOneConfirmedFaceOfPerson(MediaLibrary mediaLibrary, long personKey)
        {
            var count = 0;
            foreach (var face in ConfirmedFaceOfPerson(mediaLibrary, personKey))
            {
                if (count == 1)
                {
                    return false;
                }

                count++;
            }

            return count == 1;
        }

        /// <summary>
        /// Walks the match links outward from the given keys through faces of matchingFace's person
        /// that scored at least MinConfirmedScore. It stops with true when the chain reaches the
        /// target face, or reaches the face the target matched and the target's own score also
        /// clears the threshold. Each round keeps only faces with a higher key than the face they
        /// matched, so the smallest key in the set keeps rising and the recursion ends once no such
        /// face is left.
        /// </summary>
        private static bool IsUnnameConfirmedFace(
            MediaLibrary mediaLibrary,
            IEnumerable<long> unnamedConfirmedFaceKeys,
            Face2 matchingFace)
        {
            var matchingFaceOfUnamedPerson = (from face in mediaLibrary.Entities.Face2
                                              from f in unnamedConfirmedFaceKeys
                                              where face.FKMatchingFace == f
                                              where
                                                  face.FKPerson == matchingFace.FKPerson
                                                  && face.MatchingScore >= CommonSettings.Instance.MinConfirmedScore
                                              select new { face, f }).ToList();
            // The parameter is replaced by the next frontier. Example: from key face 12, face 20
            // matched 12 and face 35 matched 20. Checking face 35 gives the frontier {20} and
            // stops on 20, the face 35 matched, so the result is 35's score check.
            unnamedConfirmedFaceKeys =
                (from face in matchingFaceOfUnamedPerson where face.face.FKMatchingFace < face.face.PKFace select face.face.PKFace)
                    .ToList();
            if (!unnamedConfirmedFaceKeys.Any())
            {
                return false;
            }

            foreach (var key in unnamedConfirmedFaceKeys)
            {
                if (key == matchingFace.PKFace)
                {
                    return true;
                }

                if (key == matchingFace.FKMatchingFace)
                {
                    return matchingFace.MatchingScore >= CommonSettings.Instance.MinConfirmedScore;
                }
            }

            return IsUnnameConfirmedFace(mediaLibrary, unnamedConfirmedFaceKeys, matchingFace);
        }

        /// <summary>
        /// A single-person rename is a merge of one person with no preset target, so the target is
        /// chosen by name.
        /// </summary>
        public static void RenamePerson(long personKey, string personName)
        {
            RenamePersons(new List<long> { personKey }, personName, -1);
        }

        /// <summary>
        /// Renames the given persons and merges them into one. Argument checks run on the caller's
        /// thread: empty keys throw, and an empty name is only logged. The merge itself is queued,
        /// and a single PersonMerged event is raised after it saves.
        /// </summary>
        public static void RenamePersons(IEnumerable<long> personKeys, string personName, long mergedPersonKey)
        {
            if (personKeys.IsNullOrEmpty())
            {
                throw new ArgumentException("personKeys is empty!!!!");
            }

            if (string.IsNullOrEmpty(personName))
            {
                Trace.TraceError("It is not allowed to rename a person with empty string");
                return;
            }

            LibraryAdapter.BeginInvoke(
                mediaLibrary =>
                {
                    // Candidates are sorted by name, so without a named target the first of them
                    // by name becomes the survivor.
                    var persons =
                        mediaLibrary.Entities.Person2.Where(
                                person =>
                                personKeys.Contains(
                                    person.PKPerson))
                            .OrderBy(person => person.PersonName)
                            .ToList();
                    IEnumerable<Person2> mergedPersons = null;
                    // With no explicit target, a person already carrying the new name is
                    // preferred, even one outside personKeys. Example: keys {3, 9}, new name
                    // "Ann", and person 14 already named "Ann": persons 3 and 9 are both deleted
                    // and their faces move to 14.
                    var mergedPerson = mergedPersonKey <= 0
                                           ? mediaLibrary.Entities.Person2.FirstOrDefault(
                                                 person =>
                                                 person.PersonName == personName) ?? persons.FirstOrDefault()
                                           : Person2.GetPerson(mediaLibrary.Entities, mergedPersonKey);
                    if (mergedPerson == null)
                    {
                        return;
                    }

                    // Every selected person except the survivor is deleted later in this delegate.
                    mergedPersons =
                        persons.Where(person => person.PKPerson != mergedPerson.PKPerson).ToList();
                    // Nothing to merge and the name already matches, so the call ends without
                    // saving or raising an event.
                    if (mergedPersons.IsNullOrEmpty() && mergedPerson.PersonName == personName)
                    {
                        return;
                    }

                    // change person name
                    if (mergedPerson.PersonName != personName)
                    {
                        mergedPerson.PersonName = personName;
                    }

                    // Only faces of the listed persons whose FKMatchingFace is lower than their
                    // own key are moved. A survivor picked by name from outside personKeys keeps
                    // its own faces untouched.
                    var faces = mediaLibrary.Entities.Face2.Where(face => personKeys.Contains(face.FKPerson)).Where(
                            face => face.FKMatchingFace < face.PKFace).ToDictionary(
                                item => item.PKFace);

                    // re-associated face
                    foreach (var face in faces.Values.OrderBy(item => item.PKFace))
                    {
                        // Ascending key order means that, where a face's matching face has a lower
                        // key, that face has already been updated in this loop when its state is
                        // read.
                        if (face.FKPerson != mergedPerson.PKPerson)
                        {
                            face.FKPerson = mergedPerson.PKPerson;
                        }

                        // A score of zero or less means the face has no match, so it counts as
                        // confirmed in the survivor.
                        if (face.MatchingScore <= 0)
                        {
                            face.State = FaceState.Face;
                        }
                        else
                        {
                            Face2 matchingFace;
                            // Only candidate faces whose matching face is also being moved are
                            // re-rated; other matched faces keep their current state.
                            if (face.State == FaceState.CandidateFace && faces.TryGetValue(face.FKMatchingFace, out matchingFace))
                            {
                                // Example: a score at or above MinConfirmedScore gives Face, but
                                // if the matching face is FaceCandidate or FromShareFace the
                                // result drops to FaceCandidate.
                                face.State = ConvertFaceMatchState(GetFaceMatchState(face.MatchingScore), matchingFace.State);
                            }
                        }
                    }

                    // remove merged person
                    foreach (var person in mergedPersons)
                    {
                        mediaLibrary.Entities.DeleteObject(person);
                    }

                    mediaLibrary.Save();
                    // The event is raised from inside the queued delegate, after the save, and
                    // also for a plain rename with nothing merged.
                    ReportPersonChanged(FaceDataChangedType.PersonMerged, mergedPerson);
                }
            );
        }

        /// <summary>
        /// merge an unnamed person to person.
        /// </summary>
        /// <param name="unnamedPersonKey">
        /// Unnamed person key.
        /// </param>
        /// <param name="mergeToPersonKey">
        /// person key.
        /// </param>
        /// <param name="wouldConfirmedFaces">
        /// confimated faces of unnamed person
        /// </param>
        [SuppressMessage("Microsoft.Performance", "CA1804:RemoveUnusedLocals", MessageId = "faces")]
        public static void MergeUnnamedPersonToPerson(
            long unnamedPersonKey,
            long mergeToPersonKey,
            IEnumerable<long> wouldConfirmedFaces)
        {
            // Non-positive keys are rejected before anything is queued.
            if (unnamedPersonKey <= 0 || mergeToPersonKey <= 0)
            {
                return;
            }

            LibraryAdapter.BeginInvoke(
                mediaLibrary =>
                {
                    var person = Person2.GetPerson(mediaLibrary.Entities, unnamedPersonKey);
                    if (person == null)
                    {
                        return;
                    }

                    // person should be an unamed person
                    var mergePerson = Person2.GetPerson(mediaLibrary.Entities, mergeToPersonKey);
                    if (mergePerson != null)
                    {
                        // The unnamed person's faces are repointed and re-rated first. The person
                        // is deleted only afterwards, and both changes go in one save.
                        var faces = UpdateUnamedPersonFace(mediaLibrary, person, mergePerson.PKPerson, wouldConfirmedFaces);
                        mediaLibrary.Entities.DeleteObject(person);
                        mediaLibrary.Save();
                    }
                }
            );
        }

        /// <summary>
        /// Moves all faces of an unnamed person to mergedPersonKey and decides each face's state.
        /// The key face and the listed faces become Face. A face with no match keeps its state and
        /// is logged. Any other face is rated from its score and its matching face, which is
        /// searched only among the same person's faces. A mergedPersonKey of zero or less re-rates
        /// the faces without moving them.
        /// </summary>
        private static IEnumerable<Face2> UpdateUnamedPersonFace(
            MediaLibrary mediaLibrary,
            Person2 person,
            long mergedPersonKey,
            IEnumerable<long> wouldConfirmedFaces)
        {
            // Guards the Contains call below, so a null or empty list simply confirms nothing
            // beyond the key face.
            var hasValidConfirmedFaces = !wouldConfirmedFaces.IsNullOrEmpty();
            var faces = mediaLibrary.Entities.Face2.Where(face => face.FKPerson == person.PKPerson).OrderBy(face => face.PKFace).ToList();

            foreach (var face in faces)
            {
                if (mergedPersonKey > 0)
                {
                    face.FKPerson = mergedPersonKey;
                }

                // && binds tighter than ||, so the key face is confirmed even when no list of
                // faces is given.
                if (face.PKFace == person.FKKeyFace || hasValidConfirmedFaces && wouldConfirmedFaces.Contains(face.PKFace))
                {
                    face.State = FaceState.Face;
                    continue;
                }

                if (face.FKMatchingFace <= 0)
                {
                    Trace.TraceError("UpdateUnamedPersonFace :  FKMatchingFace should not be invalid in this case");
                    continue;
                }

                // Faces are processed in ascending key order, so a lower-keyed matching face has
                // already received its new state when it is read here.
                var matchingFace = faces.FirstOrDefault(item => item.PKFace == face.FKMatchingFace);
                if (matchingFace != null)
                {
                    face.State = ConvertFaceMatchState(GetFaceMatchState(face.MatchingScore), matchingFace.State);
                }
                else
                {
                    Trace.TraceError(
                        "UpdateUnamedPersonFace : Wrong case, FKMatchingFace is valid but is not associated with the same person");
                }
            }

            return faces;
        }

        /// <summary>
        /// Set person photo.
        /// </summary>
        /// <param name="personKey">
        /// The person key.
        /// </param>
        /// <param name="personFaceKey">
        /// The person face key.
        /// </param>
        /// <param name="faceKind">faceKind should be one of FaceState.Face/FaceState.FaceCandidate/FaceState.FromShareFace</param>
        public static void SetPersonKeyFace(long personKey, long personFaceKey, FaceState faceKind)
        {
            // The kind check runs on the caller's thread and throws there; later problems arise
            // inside the queued delegate.
            if (faceKind != FaceState.Face && faceKind != FaceState.FaceCandidate
                && faceKind != FaceState.FromShareFace)
            {
                throw new InvalidOperationException("It is not possible to try to set a not supported kind of face as person key face.");
            }

            LibraryAdapter.BeginInvoke(
                mediaLibrary =>
                {
                    var person = Person2.GetPerson(mediaLibrary.Entities, personKey);
                    if (person == null)
                    {
                        return;
                    }

                    // This throw happens inside the queued delegate, not on the caller's thread.
                    // It comes before any face is moved.
                    if (string.IsNullOrEmpty(person.PersonName))
                    {
                        throw new NotSupportedException("Set key face for an unamed person is forbidden");
                    }

                    // A face given as FaceCandidate or FromShareFace is first confirmed into the
                    // person. That move saves and runs the library-wide person check before the
                    // key face is set.
                    if (faceKind != FaceState.Face)
                    {
                        MoveFaceToPerson(mediaLibrary.Entities, personFaceKey, personKey, FaceState.Face);
                    }

                    // The face lookup guards the assignment, so an unknown face key leaves the
                    // person's key face as it was.
                    if (Face2.GetFace(mediaLibrary.Entities, personFaceKey) == null)
                    {
                        return;
                    }

                    person.FKKeyFace = personFaceKey;
                    mediaLibrary.Save();
                });
        }

        /// <summary>
        /// Queued. Unnamed persons take their faces with them, while named persons release their
        /// faces as candidates.
        /// </summary>
        public static void DeletePerson(long personKey)
        {
            LibraryAdapter.BeginInvoke(
                mediaLibrary =>
                {
                    var person = Person2.GetPerson(mediaLibrary.Entities, personKey);
                    if (person == null)
                    {
                        return;
                    }

                    if (string.IsNullOrEmpty(person.PersonName))
                    {
                        DeleteUnnamedPerson(mediaLibrary, person);
                    }
                    else
                    {
                        DeleteNamedPerson(mediaLibrary, person);
                    }
                });
        }

        /// <summary>
        /// Faces are reset before the person row is deleted, because the reset looks the faces up
        /// by this person's key.
        /// </summary>
        private static void DeleteNamedPerson(MediaLibrary mediaLibrary, Person2 person)
        {
            ResetFaceAfterPersonDeleted(mediaLibrary, person.PKPerson);
            mediaLibrary.Entities.DeleteObject(person);
            mediaLibrary.Save();
        }

        /// <summary>
        /// Deletes the face rows along with the unnamed person rather than keeping them as
        /// candidates.
        /// </summary>
        private static void DeleteUnnamedPerson(MediaLibrary mediaLibrary, Person2 person)
        {
            var faces = mediaLibrary.Entities.Face2.Where(item => item.FKPerson == person.PKPerson);
            foreach (var face in faces)
            {
                mediaLibrary.Entities.DeleteObject(face);
            }

            mediaLibrary.Entities.DeleteObject(person);
            mediaLibrary.Save();
        }

        /// <summary>
        /// Turns each live face of a deleted named person back into a candidate and places it with
        /// another person. Faces without a match get a new unnamed person each. Faces with a match
        /// follow their matching face. Faces in a removal state stay as they are.
        /// </summary>
        private static void ResetFaceAfterPersonDeleted(MediaLibrary mediaLibrary, long personKey)
        {
            var personFaces = mediaLibrary.Entities.Face2.Where(item => item.FKPerson == personKey).OrderBy(item => item.PKFace);
            if (!personFaces.Any())
            {
                return;
            }

            // Holds faces already re-homed in this loop, so that a later face matched to an
            // earlier one finds it with its new person.
            var faces = new List<Face2>();
            foreach (var face in personFaces)
            {
                if (face.State == FaceState.Deleted || face.State == FaceState.Ignored || face.State == FaceState.Hidden
                    || face.State == FaceState.ReplacedFace)
                {
                    continue;
                }

                // Candidate is the default; it is raised again below only when the matching face
                // is not itself a candidate.
                face.State = FaceState.CandidateFace;
                // Example: face 10 has no match and gets new unnamed person 50. Face 22, matched
                // to 10, then finds 10 in the list, joins person 50, and stays CandidateFace.
                if (face.FKMatchingFace < 0)
                {
                    var newPerson = AddUnamedPerson(mediaLibrary, face);
                    face.FKPerson = newPerson.PKPerson;
                    faces.Add(face);
                    continue;
                }

                var matchingFace = faces.FirstOrDefault(item => item.PKFace == face.FKMatchingFace);
                if (matchingFace == null)
                {
                    // A matching face outside the deleted person comes from the library, so the
                    // face can join an existing named person.
                    matchingFace = mediaLibrary.Entities.Face2.FirstOrDefault(item => item.PKFace == face.FKMatchingFace);
                }

                if (matchingFace != null)
                {
                    face.FKPerson = matchingFace.FKPerson;
                    faces.Add(face);
                    // Against a confirmed matching face the state comes from the score, and the
                    // Face-to-FaceCandidate downgrade also applies.
                    if (matchingFace.State != FaceState.CandidateFace)
                    {
                        face.State = ConvertFaceMatchState(GetFaceMatchState(face.MatchingScore), matchingFace.State);
                    }
                }
                else
                {
                    Trace.TraceWarning(
                        "Invalid case, faces that with valid FKMatchingFace should be able to get the matching face in db");
                }
            }

            mediaLibrary.Save();
        }

        /// <summary>
        /// Repairs one named person after one of its faces left. With no confirmed face left, the
        /// person is deleted. If its key face is no longer one of its confirmed faces, the first
        /// confirmed face found becomes the key face. Unnamed persons and null are ignored, and
        /// shouldSave decides whether the change is saved here.
        /// </summary>
        private static void CheckPersonChanges(Entities entities, Person2 person, bool shouldSave)
        {
            if (person == null || string.IsNullOrEmpty(person.PersonName))
            {
                return;
            }

            var face = entities.Face2.FirstOrDefault(item => item.FKPerson == person.PKPerson && item.StateInternal == (short)FaceState.Face);
            if (face == null)
            {
                entities.DeleteObject(person);
                if (shouldSave)
                {
                    entities.MediaLibrary.Save();
                }
            }
            else if (
                !entities.Face2.Any(
                    item =>
                    item.PKFace == person.FKKeyFace && item.FKPerson == person.PKPerson && item.StateInternal == (short)FaceState.Face))
            {
                person.FKKeyFace = face.PKFace;
                if (shouldSave)
                {
                    entities.MediaLibrary.Save();
                }
            }
        }

        /// <summary>
        /// Repairs a list of persons ten at a time, saving after each batch. The rest of the list
        /// is queued at Background priority, and the callback is queued after the last batch.
        /// Example: 25 persons run as batches of 10, 10 and 5. Unlike the single-person form, the
        /// key face is reset to the first confirmed face found even if the old one was still valid.
        /// </summary>
        private static void CheckPersonChanges(
            Entities entities,
            IEnumerable<Person2> persons,
            Action callback)
        {
            var personList = persons.Take(10);
            foreach (var person in personList)
            {
                var face =
                    entities.Face2.FirstOrDefault(item => item.FKPerson == person.PKPerson && item.StateInternal == (short)FaceState.Face);
                if (face == null)
                {
                    entities.DeleteObject(person);
                    continue;
                }

                person.FKKeyFace = face.PKFace;
            }

            entities.MediaLibrary.Save();

            // The pending persons are intersected with the current Person2 set before queuing, so
            // persons deleted in the meantime drop out of the next batch.
            var pendingPerson = persons.Skip(10);
            if (pendingPerson.Any())
            {
                entities.MediaLibrary.BeginInvoke(
                    DispatcherPriority.Background,
                    () => CheckPersonChanges(
                        entities,
                        pendingPerson.Intersect(entities.Person2).ToList(),
                        callback));
            }
            else if (callback != null)
            {
                // The callback is queued behind the last batch rather than invoked directly, so it
                // runs after that batch's save.
                entities.MediaLibrary.BeginInvoke(DispatcherPriority.Background, callback);
            }
        }

        private static void CheckPersonChanges(Entities entities)
        {
            CheckPersonChanges(entities, null);
        }

        /// <summary>
        /// Selects named persons needing repair: those with no key face at all, and those whose key
        /// face belongs to another person or is not a confirmed Face. With nothing to repair, the
        /// callback is still queued so chained work continues.
        /// </summary>
        private static void CheckPersonChanges(Entities entities, Action callback)
        {
            var person4Null = from person in entities.Person2
                              where !string.IsNullOrEmpty(person.PersonName) && person.FKKeyFace == -1
                              select person;
            var personCanWithKeyFaceKey = from person in entities.Person2
                                          where !string.IsNullOrEmpty(person.PersonName) && person.FKKeyFace > -1
                                          select person;
            // Distinct removes persons that would otherwise appear twice from the join before the
            // batched repair.
            var persons =
                person4Null.Concat(
                    from joined in personCanWithKeyFaceKey.Join(
                        entities.Face2,
                        person => person.FKKeyFace,
                        face => face.PKFace,
                        (person, face) => new { Person = person, Face = face })
                    where joined.Face.FKPerson != joined.Person.PKPerson || joined.Face.StateInternal != (short)FaceState.Face
                    select joined.Person).Distinct().ToList();

            if (persons.Any())
            {
                CheckPersonChanges(entities, persons.ToList(), callback);
            }
            else if (callback != null)
            {
                entities.MediaLibrary.BeginInvoke(DispatcherPriority.Background, callback);
            }
        }

        /// <summary>
        /// Applies one face-detection result to a photo and waits for it through Invoke. It returns
        /// false without changes when the photo entity is missing, when the file's last write time
        /// differs from the photo's recorded modification time, or when reading the file info
        /// throws. Otherwise it flags the photo, applies deleted, modified and new faces, saves
        /// once and returns true.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public static bool ProcessFaceDetected(Photo basePhoto, FaceDetectedEventArgs e)
        {
            return LibraryAdapter.Invoke(
                mediaLibrary =>
                {
                    var entities = mediaLibrary.Entities;
                    var photo = basePhoto.PhotoEntity;
                    FileInfo photoFileInfo = null;

                    try
                    {
                        photoFileInfo = new FileInfo(basePhoto.PhotoPath);
                        // The time comparison discards results computed from a file that has
                        // changed on disk since the photo record was last updated.
                        if (photo == null
                            || !MetadataComparer.AreEqual(photoFileInfo.SafeLastWriteTimeUtc(), basePhoto.ModificationTime, true))
                        {
                            return false;
                        }
                    }
                    catch (Exception ex)
                    {
                        MHStackTrace.Instance.Trace(ex);
                        return false;
                    }

                    // The photo is flagged before the faces are touched, but nothing is written
                    // until the single Save at the end.
                    photo.IsFaceDetected = true;
                    var photoWidth = photo.Width;
                    var photoHeight = photo.Height;

                    // delete faces
                    if (!e.DeletedFaces.IsNullOrEmpty())
                    {
                        // Deleted faces are only flagged. DeleteRemovedFacesFromDb removes the
                        // rows and repairs their links later.
                        foreach (var face in mediaLibrary.Entities.Face2.Where(item => e.DeletedFaces.Contains(item.PKFace)))
                        {
                            face.State = FaceState.Deleted;
                        }
                    }

                    // modified faces
                    if (!e.ModifiedFaces.IsNullOrEmpty())
                    {
                        var manualFaces = new List<Face2>();
                        // Manual faces are set aside and never take the detector's guid or
                        // location. They only get their thumbnails rebuilt.
                        foreach (var face in e.ModifiedFaces)
                        {
                            var faceInDb = Face2.GetFace(mediaLibrary.Entities, face.FaceKey);
                            if (faceInDb == null)
                            {
                                continue;
                            }

                            if (faceInDb != null)
                            {
                                if (faceInDb.IsManual.Value)
                                {
                                    manualFaces.Add(faceInDb);
                                    continue;
                                }
                            }

                            // The guid is replaced only when non-empty. The location is replaced
                            // only when non-empty and different from the stored one, after being
                            // scaled to the photo's size.
                            if (!face.Guid.IsNullOrEmpty())
                            {
                                faceInDb.Guid = face.Guid;
                            }

                            if (face.Location != null && face.Location != FaceLocation.Empty
                                && !face.Location.EqualLocation(FaceLocation.Parse(faceInDb.Location)))
                            {
                                FaceLocation.UpdateLocationToPhotoSize(face.Location, photoWidth, photoHeight);
                                faceInDb.Location = face.Location.ToString();
                            }
                        }

                        // Called even when no manual face was found; the helper then returns at
                        // once.
                        UpdateManualFacesImage(photo, photoWidth, photoHeight, manualFaces);
                    }

                    // detected faces
                    if (!e.DetectedFaces.IsNullOrEmpty())
                    {
                        foreach (var face in e.DetectedFaces)
                        {
                            // The scaling is applied to face.Location in place, and the scaled
                            // location's text form is what gets stored.
                            FaceLocation.UpdateLocationToPhotoSize(face.Location, photoWidth, photoHeight);
                            Face2.CreateNewFace(
                                entities,
                                basePhoto.PhotoKey,
                                face.Guid,
                                face.Location.ToString()).IsManual = false;
                        }
                    }

                    mediaLibrary.Save(false);
                    return true;
                });
        }

        /// <summary>
        /// Rebuilds thumbnails of manual faces on a pool thread. The faces are hidden meanwhile and
        /// are not saved here, so the caller's Save stores the Hidden state. Once cropping ends, a
        /// queued adapter step restores the old state of each face that cropped and marks every
        /// other face Deleted.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private static void UpdateManualFacesImage(
            Ellemex.Framework.MediaLibrary.File photoEntity,
            int photoWidth,
            int photoHeight,
            IEnumerable<Face2> manualFaces)
        {
            if (photoEntity == null || !photoEntity.Uri.IsFile || manualFaces.IsNullOrEmpty())
            {
                return;
            }

            var sourcePath = photoEntity.Uri.LocalPath;
            if (string.IsNullOrEmpty(sourcePath))
            {
                return;
            }

            // The key, state, guid and location are captured before the faces are hidden, so the
            // worker can crop and restore without reading the entities.
            var faces =
                manualFaces.Select(
                    item => new { FaceKey = item.PKFace, OldFaceState = item.State, FaceGuid = item.Guid, FaceLocation = item.Location })
                    .ToList();
            foreach (var face in manualFaces)
            {
                face.State = FaceState.Hidden;
            }

            // Cropping runs off the library thread, and its results come back through
            // LibraryAdapter.BeginInvoke.
            CustomThreadPool.QueueUserWorkItem(
                () =>
                {
                    var successFaceKeys = new List<long>();
                    using (FaceThumbnailProvider.Instance.DeferFlush())
                    {
                        foreach (var face in faces)
                        {
                            var faceLocation = FaceLocation.Parse(face.FaceLocation);
                            FaceLocation.UpdateLocationToPhotoSize(faceLocation, photoWidth, photoHeight);
                            // The rectangle is relative to the photo. For example, a face 400 wide
                            // on a 4000-pixel-wide photo gives a width of 0.1.
                            var rect = new
                                           Rect(faceLocation.X / photoWidth, faceLocation.Y / photoHeight, (double)faceLocation.Width / photoWidth, (double)faceLocation.Height / photoHeight);
                            // Every part must lie strictly between 0 and 1, so a rectangle
                            // touching the left or top edge, or as large as the photo, is skipped
                            // and the face later ends as Deleted.
                            if (rect.X <= 0 || rect.X >= 1 || rect.Y <= 0 || rect.Y >= 1 || rect.Width <= 0 || rect.Width >= 1 || rect.Height <= 0
                                || rect.Height >= 1)
                            {
                                continue;
                            }

                            try
                            {
                                using (var ms = new MemoryStream())
                                {
                                    CropOperation.CropImageFromSource(sourcePath, rect, ms);
                                    // The stream is rewound so the thumbnail provider reads the
                                    // crop from its first byte.
                                    ms.Seek(0, SeekOrigin.Begin);
                                    FaceThumbnailProvider.Instance.AddFaceStream(face.FaceGuid, ms, null);
                                }
                            }
                            catch (Exception ex)
                            {
                                MHStackTrace.Instance.Trace(ex);
                                continue;
                            }

                            successFaceKeys.Add(face.FaceKey);
                        }
                    }

                    // Skipped faces and faces whose crop threw both end up here.
                    var unsuccessFaceKeys =
                        faces.Where(face => !successFaceKeys.Contains(face.FaceKey))
                            .Select(face => face.FaceKey)
                            .ToList();

                    LibraryAdapter.BeginInvoke(
                        mediaLibrary =>
                            {
                                if (successFaceKeys.Any())
                                {
                                    foreach (var face in
                                        mediaLibrary.Entities.Face2.Where(face => successFaceKeys.Contains(face.PKFace)))
                                    {
                                        // Successful faces get back the state they had before
                                        // being hidden, looked up by key in the captured snapshot.
                                        face.State = faces.First(item => item.FaceKey == face.PKFace).OldFaceState;
                                    }
                                }

                                if (unsuccessFaceKeys.Any())
                                {
                                    foreach (var face in
                                        mediaLibrary.Entities.Face2.Where(
                                            face => unsuccessFaceKeys.Contains(face.PKFace)))
                                    {
                                        face.State = FaceState.Deleted;
                                    }
                                }
                            });
                });
        }

        /// <summary>
        /// Adds a manual face and waits for it through Invoke. A person whose name matches
        /// case-insensitively under the invariant culture receives it as a confirmed Face.
        /// Otherwise the face starts as an unassigned candidate, and FaceModified is raised for it
        /// at the end.
        /// </summary>
        public static void AddManualFace(long photoKey, string guid, string location, string personName)
        {
            LibraryAdapter.Invoke(
                mediaLibrary =>
                {
                    var face = Face2.CreateNewFace(mediaLibrary.Entities, photoKey, guid, location);
                    face.IsManual = true;
                    Person2 person = null;
                    if (!string.IsNullOrEmpty(personName))
                    {
                        person = mediaLibrary.Entities.Person2.FirstOrDefault(
                            item => string.Compare(item.PersonName, personName, true, CultureInfo.InvariantCulture) == 0);
                    }

                    if (person != null)
                    {
                        face.State = FaceState.Face;
                        face.FKPerson = person.PKPerson;
                    }
                    else
                    {
                        face.State = FaceState.CandidateFace;
                        face.FKPerson = -1;
                        // Saved first so the new face has its PKFace before a person is keyed on
                        // it.
                        mediaLibrary.Save();
                        if (!string.IsNullOrEmpty(personName))
                        {
                            // The face is a candidate with FKPerson -1, so AddNamedPerson takes
                            // neither reuse branch and creates a new person named personName.
                            AddNamedPerson(mediaLibrary, personName, face.PKFace);
                        }
                        else
                        {
                            // Without a name, the face becomes the key face of a new unnamed
                            // person.
                            var newPerson = AddUnamedPerson(mediaLibrary, face);
                            face.FKPerson = newPerson.PKPerson;
                        }
                    }

                    mediaLibrary.Save();
                    ReportFaceChanged(FaceDataChangedType.FaceModified, face);
                });
        }

        /// <summary>
        /// An empty name is only logged and the lookup still runs. The name is matched
        /// case-insensitively, and with no match AddNamedPerson creates the person inside this
        /// Invoke.
        /// </summary>
        public static void ConfirmFace(long faceKey, string newPersonName)
        {
            if (string.IsNullOrEmpty(newPersonName))
            {
                Trace.TraceError("Invalid operation to confirm a face with an empty name");
            }

            LibraryAdapter.Invoke(
                mediaLibrary =>
                {
                    var person =
                        mediaLibrary.Entities.Person2.FirstOrDefault(
                            item => string.Compare(item.PersonName, newPersonName, true, CultureInfo.InvariantCulture) == 0);
                    if (person != null)
                    {
                        // The key-based overload queues its own delegate, so for an existing
                        // person the move happens after this Invoke has returned.
                        ConfirmFace(faceKey, person.PKPerson);
                    }
                    else
                    {
                        AddNamedPerson(mediaLibrary, newPersonName, faceKey);
                    }
                });
        }

        /// <summary>
        /// Queued. The face moves to the person as Face, and the confirmation spreads along its
        /// match links.
        /// </summary>
        public static void ConfirmFace(long faceKey, long personKey)
        {
            LibraryAdapter.BeginInvoke(
                mediaLibrary =>
                {
                    MoveFaceToPerson(mediaLibrary.Entities, faceKey, personKey, FaceState.Face);
                    mediaLibrary.Save();
                });
        }

        /// <summary>
        /// Runs directly on the given library without the adapter. It confirms only faces that
        /// already belong to personKey and are not yet Face; faces of other persons are logged and
        /// skipped. A missing or unnamed person stops the call before any change.
        /// </summary>
        public static void ConfirmFaces(MediaLibrary mediaLibrary, IEnumerable<long> faceKeys, long personKey)
        {
            if (mediaLibrary == null || faceKeys == null || !faceKeys.Any() || personKey < 0)
            {
                return;
            }

            var entities = mediaLibrary.Entities;
            var person = Person2.GetPerson(entities, personKey);
            if (person == null || string.IsNullOrEmpty(person.PersonName))
            {
                Trace.TraceError("Error, try to move a face to an unnamed person");
                return;
            }

            var confirmedFaces = new List<Face2>();
            foreach (var faceKey in faceKeys)
            {
                var face = Face2.GetFace(entities, faceKey);
                if (face != null)
                {
                    if (face.FKPerson != personKey)
                    {
                        // current not support this operation
                        Trace.TraceError("It is not supportted to confirm a face to another person");
                    }
                    else
                    {
                        if (face.StateInternal != (short)FaceState.Face)
                        {
                            face.State = FaceState.Face;
                            confirmedFaces.Add(face);
                        }
                    }
                }
            }

            mediaLibrary.Save();

            // A fresh visited list per face means a face reached from one confirmed face can be
            // visited again from the next.
            var matchedFaces = new List<Face2>();
            foreach (var face in confirmedFaces)
            {
                matchedFaces.Clear();
                matchedFaces.Add(face);
                MoveMatchedFacesToPerson(entities, face, matchedFaces);
            }

            mediaLibrary.Save();
            // Runs the library-wide key-face repair after the spread has been saved.
            CheckPersonChanges(entities);
        }

        /// <summary>
        /// Passing 0 as the person key keeps the face's current person, because MoveFaceToPerson
        /// reassigns only for a non-zero key.
        /// </summary>
        public static void ConfirmFace(long faceKey)
        {
            LibraryAdapter.BeginInvoke(
                mediaLibrary =>
                {
                    MoveFaceToPerson(mediaLibrary.Entities, faceKey, 0, FaceState.Face);
                    mediaLibrary.Save();
                });
        }

        /// <summary>
        /// Sets a face's person and state, spreads the change to linked faces, and then repairs
        /// persons library-wide. A personKey of 0 keeps the current person. A target that is
        /// missing or unnamed is logged, but the move still proceeds.
        /// </summary>
        private static void MoveFaceToPerson(Entities entities, long faceKey, long personKey, FaceState state)
        {
            var face = Face2.GetFace(entities, faceKey);
            if (face == null)
            {
                return;
            }

            var oldPersonKey = face.FKPerson;
            // Computed against personKey before any reassignment, so with personKey 0 a face
            // already in person 7 still counts as moved, with 7 as the old person.
            var hasMoved = face.FKPerson != personKey;
            if (personKey != 0 && face.FKPerson != personKey)
            {
                face.FKPerson = personKey;
            }

            var person = Person2.GetPerson(entities, face.FKPerson);
            if (person == null || string.IsNullOrEmpty(person.PersonName))
            {
                Trace.TraceError("Error, try to move a face to an unnamed person");
            }

            // The state is set before the spread because MoveMatchedFacesToPerson rates linked
            // faces by whether this face is Face.
            face.State = state;

            var matchedFaces = new List<Face2>();
            matchedFaces.Add(face);
            MoveMatchedFacesToPerson(entities, face, matchedFaces);
            // When an unnamed old person loses its key face here, its FKKeyFace becomes -1. That
            // empty name plus negative key face is exactly what DeleteRemovedPersonsFromDb purges.
            if (hasMoved && oldPersonKey > 0)
            {
                // update flag of unnamed state
                var oldPerson = Person2.GetPerson(entities, oldPersonKey);
                if (string.IsNullOrEmpty(oldPerson.PersonName) && matchedFaces.Any(faceItem => faceItem.PKFace == oldPerson.FKKeyFace))
                {
                    oldPerson.FKKeyFace = -1;
                }
            }

            // clean unamed person
            entities.MediaLibrary.Save();
            // Saved first so the library-wide check works on the moved faces.
            CheckPersonChanges(entities);
        }

        /// <summary>
        /// Queued. It takes a face out of a named person and makes it the key face of a new unnamed
        /// person. Faces matched to it follow as candidates, and the old person is re-checked and
        /// is deleted if no confirmed face remains. Faces without a person, or whose person is
        /// missing or unnamed, are left alone.
        /// </summary>
        public static void RemoveFaceFromPerson(long faceKey)
        {
            LibraryAdapter.BeginInvoke(
                mediaLibrary =>
                {
                    var face = Face2.GetFace(mediaLibrary.Entities, faceKey);
                    if (face == null)
                    {
                        return;
                    }

                    var personKey = face.FKPerson;
                    Person2 person;
                    if (personKey < 0 || (person = Person2.GetPerson(mediaLibrary.Entities, personKey)) == null
                        || string.IsNullOrEmpty(person.PersonName))
                    {
                        return;
                    }

                    // Clearing the match makes the face the root of its own chain instead of a
                    // follower of a face in the old person.
                    face.FKMatchingFace = -1;
                    face.MatchingScore = 0;
                    var newPerson = AddUnamedPerson(mediaLibrary, face);
                    face.FKPerson = newPerson.PKPerson;
                    face.State = FaceState.CandidateFace;
                    MoveMatchedFacesToUnnamedPerson(mediaLibrary.Entities, face);
                    mediaLibrary.Save();
                    CheckPersonChanges(mediaLibrary.Entities, person, true);
                });
        }

        /// <summary>
        /// Queued. Deleted and Hidden faces are ignored, candidates go through the unnamed path,
        /// and all other states go through the named path.
        /// </summary>
        public static void IgnoreFace(long faceKey)
        {
            LibraryAdapter.BeginInvoke(
                mediaLibrary =>
                {
                    var face = Face2.GetFace(mediaLibrary.Entities, faceKey);
                    if (face == null || face.State == FaceState.Deleted || face.State == FaceState.Hidden)
                    {
                        return;
                    }

                    if (face.State == FaceState.CandidateFace)
                    {
                        InternalIgnoreUnnamedFace(mediaLibrary, face);
                    }
                    else
                    {
                        InternalIgnoreNamedface(mediaLibrary, face);
                    }
                });
        }

        /// <summary>
        /// The face row is removed outright, and its former person is then checked for a remaining
        /// confirmed face and a valid key face.
        /// </summary>
        private static void InternalIgnoreNamedface(MediaLibrary mediaLibrary, Face2 face)
        {
            mediaLibrary.Entities.DeleteObject(face);
            mediaLibrary.Save();
            if (face.FKPerson > 0)
            {
                var person = Person2.GetPerson(mediaLibrary.Entities, face.FKPerson);
                if (person != null)
                {
                    CheckPersonChanges(mediaLibrary.Entities, person, true);
                }
            }
        }

        /// <summary>
        /// Removes a candidate face. When it is the key face of an unnamed person, the person is
        /// rebuilt around the lowest-keyed candidate that matched the face directly with at least
        /// MinConfirmedScore. Otherwise the person is deleted. Either way, all of the person's live
        /// faces are first detached as ReplacedFace and only the rebuilt chain is reattached.
        /// </summary>
        private static void InternalIgnoreUnnamedFace(MediaLibrary mediaLibrary, Face2 face)
        {
            if (face.State != FaceState.CandidateFace)
            {
                return;
            }

            var person = Person2.GetPerson(mediaLibrary.Entities, face.FKPerson);
            // A face that is not its person's key face is simply deleted, and the person is left
            // as it was.
            if (person != null && person.FKKeyFace == face.PKFace)
            {
                IEnumerable<Face2> unnamedConfirmedFaces = null;
                if (string.IsNullOrEmpty(person.PersonName))
                {
                    // A named person leaves this list null, so ignoring its candidate key face
                    // deletes the person.
                    unnamedConfirmedFaces =
                        mediaLibrary.Entities.Face2.Where(
                                f => f.FKMatchingFace == face.PKFace && f.FKPerson == face.FKPerson && f.StateInternal == (short)FaceState.CandidateFace && f.MatchingScore >= CommonSettings.Instance.MinConfirmedScore)
                            .OrderBy(f => f.PKFace)
                            .ToList();
                }

                var personFaces =
                    mediaLibrary.Entities.Face2.Where(
                            item => item.FKPerson == person.PKPerson && item.StateInternal != (short)FaceState.Deleted
                                    && item.StateInternal != (short)FaceState.ReplacedFace)
                        .ToList();
                foreach (var personFace in personFaces)
                {
                    personFace.FKPerson = -1;
                    personFace.State = FaceState.ReplacedFace;
                }

                if (!unnamedConfirmedFaces.IsNullOrEmpty())
                {
                    var keyFaceKey = -1L;
                    // Example: key face 10 of an unnamed person, faces 15 and 18 matched to 10
                    // with high scores, face 21 matched to 15. Face 15 becomes the key face with
                    // no match. Face 21 is reattached through 15, and 18 is relinked to 15 with
                    // score MinConfirmedScore.
                    var pickFace = unnamedConfirmedFaces.First();
                    pickFace.FKPerson = person.PKPerson;
                    pickFace.State = FaceState.CandidateFace;
                    pickFace.FKMatchingFace = -1;
                    pickFace.MatchingScore = 0;
                    keyFaceKey = pickFace.PKFace;
                    person.FKKeyFace = keyFaceKey;
                    // The detached faces still have FKPerson -1, so the unnamed spread below picks
                    // up faces further down each reattached chain.
                    foreach (var personFace in personFaces.Where(item => item.FKMatchingFace == keyFaceKey && item.PKFace > item.FKMatchingFace).ToList())
                    {
                        personFace.FKPerson = person.PKPerson;
                        personFace.State = FaceState.CandidateFace;
                        MoveMatchedFacesToUnnamedPerson(mediaLibrary.Entities, personFace);
                    }

                    var matchedFaces = unnamedConfirmedFaces.Skip(1).Where(item => item.PKFace > keyFaceKey).ToList();
                    foreach (var matchedFace in matchedFaces)
                    {
                        matchedFace.FKPerson = person.PKPerson;
                        matchedFace.State = FaceState.CandidateFace;
                        matchedFace.FKMatchingFace = keyFaceKey;
                        matchedFace.MatchingScore = CommonSettings.Instance.MinConfirmedScore;
                    }

                    foreach (var matchedFace in matchedFaces)
                    {
                        MoveMatchedFacesToUnnamedPerson(mediaLibrary.Entities, matchedFace);
                    }
                }
                else
                {
                    // The person row is deleted, and its faces stay detached as ReplacedFace.
                    mediaLibrary.Entities.DeleteObject(person);
                }
            }

            mediaLibrary.Entities.DeleteObject(face);
            mediaLibrary.Save();
        }

        /// <summary>
        /// Records that the left face matched the right face and waits for the result. It returns
        /// false when the left face is missing, or when the right face is missing or Deleted. A
        /// right key of zero or less instead starts a new unnamed person keyed on the left face.
        /// </summary>
        public static bool SaveFaceMatches(long leftFaceKey, long rightFaceKey, double matchingScore)
        {
            // Rated on the caller's thread from the score alone, then adjusted inside the delegate
            // against the right face's state.
            var faceState = GetFaceMatchState(matchingScore);
            return LibraryAdapter.Invoke(
                mediaLibrary =>
                {
                    var face = Face2.GetFace(mediaLibrary.Entities, leftFaceKey);
                    if (face == null)
                    {
                        return false;
                    }

                    if (rightFaceKey > 0)
                    {
                        var matchedFace = Face2.GetFace(mediaLibrary.Entities, rightFaceKey);
                        if (matchedFace == null || matchedFace.State == FaceState.Deleted)
                        {
                            return false;
                        }

                        // Example: a score at or above MinConfirmedScore against a right face in
                        // person 9 that is FaceCandidate puts the left face in person 9 as
                        // FromShareFace. Against a right face that is CandidateFace, the left face
                        // stays a candidate whatever its score.
                        if (matchedFace.FKPerson > 0)
                        {
                            face.FKPerson = matchedFace.FKPerson;
                            if (matchedFace.State == FaceState.CandidateFace)
                            {
                                faceState = FaceState.CandidateFace;
                            }
                            else if (faceState == FaceState.Face)
                            {
                                if (matchedFace.State == FaceState.FaceCandidate
                                    || matchedFace.State == FaceState.FromShareFace)
                                {
                                    faceState = FaceState.FromShareFace;
                                }
                            }
                        }

                        face.State = faceState;
                        face.FKMatchingFace = rightFaceKey;
                        face.MatchingScore = matchingScore;
                        mediaLibrary.Save();
                        // Candidates spread only forward to unnamed chains, while any other state
                        // goes through MoveFaceToPerson, which also saves and repairs persons.
                        if (faceState == FaceState.CandidateFace)
                        {
                            MoveMatchedFacesToUnnamedPerson(mediaLibrary.Entities, face);
                        }
                        else
                        {
                            MoveFaceToPerson(mediaLibrary.Entities, face.PKFace, face.FKPerson, faceState);
                        }

                        mediaLibrary.Save();
                    }
                    else
                    {
                        if (face.FKPerson > 0)
                        {
                            Trace.TraceError("Invalid operation, left face should not have associated person in this case");
                        }

                        // Saved at once so the new person's PKPerson exists before the face points
                        // to it.
                        var unnamedPerson = Person2.CreateNewPerson(mediaLibrary.Entities, string.Empty, leftFaceKey);
                        mediaLibrary.Save();
                        face.FKPerson = unnamedPerson.PKPerson;
                        face.State = FaceState.CandidateFace;
                        face.FKMatchingFace = -1;
                        face.MatchingScore = 0;
                        MoveMatchedFacesToUnnamedPerson(mediaLibrary.Entities, face);
                        mediaLibrary.Save();
                    }

                    return true;
                });
        }

        /// <summary>
        /// Maps a score to a state: at or above MinConfirmedScore gives Face, at or above
        /// MinMatchedScore2 gives FaceCandidate, and anything lower gives CandidateFace. With
        /// MinConfirmedScore 0.8 and MinMatchedScore2 0.6, a score of 0.7 yields FaceCandidate and
        /// 0.85 yields Face.
        /// </summary>
        private static FaceState GetFaceMatchState(double matchingScore)
        {
            var state = FaceState.CandidateFace;
            if (matchingScore >= CommonSettings.Instance.MinConfirmedScore)
            {
                state = FaceState.Face;
            }
            else if (matchingScore >= CommonSettings.Instance.MinMatchedScore2)
            {
                state = FaceState.FaceCandidate;
            }

            return state;
        }

        /// <summary>
        /// A confirming score is downgraded to FaceCandidate when the matched face is itself only
        /// FaceCandidate or FromShareFace. All other combinations pass through unchanged.
        /// </summary>
        private static FaceState ConvertFaceMatchState(FaceState state, FaceState matchedFaceState)
        {
            if (state == FaceState.Face
                && (matchedFaceState == FaceState.FaceCandidate || matchedFaceState == FaceState.FromShareFace))
            {
                return FaceState.FaceCandidate;
            }

            return state;
        }

        /// <summary>
        /// Spreads a face's person and state to linked faces not yet confirmed in a person,
        /// recursing from each face it changes. matchedFaces doubles as the visited set, and a face
        /// is added before recursion, which keeps cycles from looping.
        /// </summary>
        private static void MoveMatchedFacesToPerson(
            Entities entities,
            Face2 face,
            IList<Face2> matchedFaces)
        {
            // Links are followed both ways: faces that matched this face, and the face this one
            // matched when its score reaches MinConfirmedScore.
            var faces =
                entities.Face2.Where(
                    faceItem =>
                    faceItem.StateInternal != (short)FaceState.Face || faceItem.FKPerson == -1).Where(
                        faceItem =>
                        faceItem.FKMatchingFace == face.PKFace
                        || (faceItem.PKFace == face.FKMatchingFace
                            && face.MatchingScore >= CommonSettings.Instance.MinConfirmedScore));
            var removedFaceList = new List<Face2>();
            foreach (var faceItem in faces)
            {
                // The rating uses the score stored on whichever face recorded the link. Example:
                // face 12 is Face in person 4. Face 20 matched 12 above MinConfirmedScore and
                // becomes Face in person 4. Face 27, matched to 20 between the two thresholds,
                // then becomes FaceCandidate in person 4.
                var state = GetFaceMatchState(faceItem.MatchingScore);
                if (face.PKFace != faceItem.FKMatchingFace)
                {
                    state = GetFaceMatchState(face.MatchingScore);
                }

                var matchedface = matchedFaces.Where(item => item.PKFace == faceItem.PKFace).FirstOrDefault();
                // A newly reached face gets FromShareFace instead of Face when the face it came
                // from is not confirmed itself.
                if (matchedface == null)
                {
                    if (face.State != FaceState.Face && state == FaceState.Face)
                    {
                        state = FaceState.FromShareFace;
                    }

                    faceItem.State = state;
                    faceItem.FKPerson = face.FKPerson;
                    removedFaceList.Add(faceItem);
                    matchedFaces.Add(faceItem);
                }
                else if (matchedface.State != FaceState.Face && face.State == FaceState.Face && state == FaceState.Face)
                {
                    // An already visited face is only upgraded to Face, and spread again, when a
                    // confirmed neighbour reaches it with a confirming score.
                    removedFaceList.Add(faceItem);
                    faceItem.State = state;
                }
            }

            if (removedFaceList.Any())
            {
                foreach (var faceItem in removedFaceList)
                {
                    MoveMatchedFacesToPerson(entities, faceItem, matchedFaces);
                }
            }
        }

        /// <summary>
        /// Pulls every face that matched this one, and has a higher key, into this face's person as
        /// a candidate, then recurses from each. Faces already confirmed in a person are left out.
        /// Keys rise at every step, so the recursion ends.
        /// </summary>
        private static void MoveMatchedFacesToUnnamedPerson(Entities entities, Face2 face)
        {
            var faces = entities.Face2.Where(faceItem => faceItem.FKPerson == -1 || faceItem.StateInternal != (short)FaceState.Face)
                .Where(
                    faceItem =>
                    faceItem.FKMatchingFace == face.PKFace
                    && faceItem.PKFace > faceItem.FKMatchingFace).ToList();
            faces.ForEach(
                item =>
                {
                    item.State = FaceState.CandidateFace;
                    item.FKPerson = face.FKPerson;
                });
            foreach (var faceItem in faces)
            {
                MoveMatchedFacesToUnnamedPerson(entities, faceItem);
            }
        }

        /// <summary>
        /// Raised with a null sender. Handlers run on whichever thread makes the change, such as
        /// the library adapter's queue or a library notification.
        /// </summary>
        public static event EventHandler<FaceDataChangedEventArgs> FaceChanged;

        public static event EventHandler<PersonDataChangedEventArgs> PersonChanged;

        private static void ReportFaceChanged(FaceDataChangedType changedType, IEnumerable<Face2> faces)
        {
            if (FaceChanged != null)
            {
                FaceChanged(null, new FaceDataChangedEventArgs(changedType, faces));
            }
        }

        /// <summary>
        /// Reports modified faces paired with the person key they relate to, using the args
        /// constructor that takes no change type.
        /// </summary>
        private static void ReportFaceModified(IEnumerable<KeyValuePair<long, Face2>> faces)
        {
            if (FaceChanged != null)
            {
                FaceChanged(null, new FaceDataChangedEventArgs(faces));
            }
        }

        private static void ReportFaceChanged(FaceDataChangedType changedType, Face2 face)
        {
            ReportFaceChanged(changedType, new List<Face2> { face });
        }

        private static void ReportPersonChanged(FaceDataChangedType changedType, Person2 person)
        {
            if (PersonChanged != null)
            {
                PersonChanged(null, new PersonDataChangedEventArgs(changedType, person));
            }
        }

        /// <summary>
        /// Deletes unnamed persons left without a key face and detaches their faces as ReplacedFace
        /// with no person.
        /// </summary>
        private static void DeleteRemovedPersonsFromDb(MediaLibrary mediaLibrary)
        {
            var removedPersons =
                mediaLibrary.Entities.Person2.Where(item => item.FKKeyFace < 0 && string.IsNullOrEmpty(item.PersonName))
                    .ToList();
            // The keys are copied before deletion so the face query below still finds faces
            // pointing at the deleted persons.
            var removedPersonKeys = removedPersons.Select(item => item.PKPerson).ToArray();
            if (removedPersons.Any())
            {
                foreach (var person in removedPersons)
                {
                    mediaLibrary.Entities.DeleteObject(person);
                }

                foreach (var face in mediaLibrary.Entities.Face2.Where(item => removedPersonKeys.Contains(item.FKPerson)))
                {
                    face.FKPerson = -1;
                    face.State = FaceState.ReplacedFace;
                }

                mediaLibrary.Save();
            }
        }

        /// <summary>
        /// Purges faces flagged Deleted, grouped by person, and repairs what depended on each one.
        /// For an unnamed person keyed on the face, all live faces are detached and the person is
        /// deleted. Otherwise faces chained after the face are detached. For a named person, only
        /// unconfirmed faces in that chain are detached, a new key face is chosen if needed, and
        /// the remaining direct links to the face are cleared.
        /// </summary>
        private static void DeleteRemovedFacesFromDb(MediaLibrary mediaLibrary)
        {
            var deletedFaces =
                mediaLibrary.Entities.Face2.Where(item => item.StateInternal == (short)FaceState.Deleted)
                    .Select(item => item)
                    .ToList();
            if (deletedFaces.Any())
            {
                foreach (var grouping in deletedFaces.GroupBy(face => face.FKPerson))
                {
                    var person = Person2.GetPerson(mediaLibrary.Entities, grouping.Key);
                    List<Face2> personFaces;
                    foreach (var face in grouping)
                    {
                        mediaLibrary.Entities.DeleteObject(face);
                        if (person != null)
                        {
                            // The person's live, forward-linked faces are re-queried for each
                            // deleted face, so they reflect detachments already made in this loop.
                            personFaces =
                                mediaLibrary.Entities.Face2.Where(
                                        item =>
                                        item.FKPerson == grouping.Key && item.PKFace > item.FKMatchingFace
                                        && item.StateInternal != (short)FaceState.Deleted
                                        && item.StateInternal != (short)FaceState.ReplacedFace
                                        && item.StateInternal != (short)FaceState.Hidden)
                                    .ToList();
                            if (string.IsNullOrEmpty(person.PersonName))
                            {
                                if (person.FKKeyFace == face.PKFace)
                                {
                                    foreach (var personFace in personFaces)
                                    {
                                        personFace.FKPerson = -1;
                                        personFace.State = FaceState.ReplacedFace;
                                    }

                                    mediaLibrary.Entities.DeleteObject(person);
                                }
                                else
                                {
                                    // Only faces with a higher key than the deleted face can sit
                                    // further down its chain, so CleanUpFaces gets just those.
                                    personFaces =
                                        personFaces.Where(item => item.PKFace > face.PKFace)
                                            .ToList();
                                    CleanUpFaces(personFaces, face);
                                }
                            }
                            else
                            {
                                // In a named person, confirmed faces survive the loss of their
                                // matching face; only FaceCandidate and FromShareFace faces
                                // chained after it are detached.
                                CleanUpFaces(
                                    personFaces.Where(
                                            item =>
                                            item.StateInternal == (short)FaceState.FaceCandidate
                                            || item.StateInternal == (short)FaceState.FromShareFace)
                                        .Where(item => item.PKFace > face.PKFace)
                                        .ToList(),
                                    face);
                                if (person.FKKeyFace == face.PKFace)
                                {
                                    // Example: the deleted key face had confirmed faces 20 (score
                                    // 0.7) and 25 (score 0.9) matched to it, so 25 becomes the key
                                    // face. With no such face, the lowest-keyed confirmed face is
                                    // chosen, and with none at all the key face becomes -1.
                                    var pickFace =
                                        personFaces.Where(item => item.StateInternal == (short)FaceState.Face)
                                            .Where(item => item.FKMatchingFace == face.PKFace)
                                            .OrderByDescending(item => item.MatchingScore)
                                            .FirstOrDefault() ??
                                        personFaces.Where(item => item.StateInternal == (short)FaceState.Face)
                                            .OrderBy(item => item.PKFace)
                                            .FirstOrDefault();
                                    person.FKKeyFace = pickFace == null ? -1 : pickFace.PKFace;
                                }

                                // Confirmed faces that matched the deleted face lose the link but
                                // keep their person and state.
                                foreach (var personFace in
                                    personFaces.Where(item => item.FKMatchingFace == face.PKFace))
                                {
                                    personFace.MatchingScore = 0;
                                    personFace.FKMatchingFace = -1;
                                }
                            }
                        }
                    }
                }

                mediaLibrary.Save();
            }
        }

        /// <summary>
        /// Queues three Background-priority steps, each queued by the one before: remove orphaned
        /// unnamed persons, purge Deleted faces, then repair named persons. Each step therefore
        /// starts after the previous one's save, and other queued work can run between them.
        /// </summary>
        public static void CleanFaces()
        {
            LibraryAdapter.BeginInvoke(
                DispatcherPriority.Background,
                mediaLibrary =>
                {
                    DeleteRemovedPersonsFromDb(mediaLibrary);
                    mediaLibrary.BeginInvoke(
                        DispatcherPriority.Background,
                        () =>
                        {
                            DeleteRemovedFacesFromDb(mediaLibrary);
                            mediaLibrary.BeginInvoke(
                                DispatcherPriority.Background,
                                () =>
                                {
                                    CheckPersonChanges(
                                        mediaLibrary.Entities,
                                        () =>
                                        {
                                        });
                                });
                        });
                });
        }

        /// <summary>
        /// Turns every Hidden face into Deleted and then starts CleanFaces. This includes manual
        /// faces hidden by UpdateManualFacesImage while their thumbnails are still being cropped.
        /// </summary>
        public static void CleanAll()
        {
            LibraryAdapter.BeginInvoke(
                mediaLibrary =>
                    {
                        var hideFaces = mediaLibrary.Entities.Face2.Where(item => item.StateInternal == (short)FaceState.Hidden).Select(item => item).ToList();
                        if (hideFaces.Any())
                        {
                            foreach (var face in hideFaces)
                            {
                                face.State = FaceState.Deleted;
                            }
                        }

                        CleanFaces();
                    });
        }

        /// <summary>
        /// Detaches every face in the list that matched the given face, then recurses from each
        /// detached face. Example: faces 30 and 41 with 41 matched to 30 and 30 matched to the
        /// deleted face 22 are both detached. Callers pass only faces with a higher key than the
        /// face they matched, so each step moves to a higher key and the recursion ends.
        /// </summary>
        private static void CleanUpFaces(IEnumerable<Face2> personFaces, Face2 face)
        {
            foreach (var item in personFaces.Where(item => item.FKMatchingFace == face.PKFace))
            {
                item.FKPerson = -1;
                item.State = FaceState.ReplacedFace;
                CleanUpFaces(personFaces, item);
            }
        }
    }
}
