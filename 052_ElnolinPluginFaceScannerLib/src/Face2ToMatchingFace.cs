/*
 * Three plain holder classes with public fields and no logic, each pairing face or person data
 * with long keys that carry an FK prefix.
 */
using Ellemex.Framework.MediaLibrary;
using System;

namespace Elnolin.Plugin.FaceScannerLib
{
    internal class Face2ToMatchingFace
    {
        public Face2 FaceEntity;
        public long FKMatchingFace;
    }

    internal class NewPersonInfo
    {
        public Person PersonEntity;
        public long FKKeyFace;
    }

    internal class NewFaceInfo
    {
        public long FKFile;
        public String Guid;
        public String Location;
        public FaceState State;
        /// <summary>
        /// Nullable, so a third state besides true and false can be stored.
        /// </summary>
        public bool? IsManual;
        public double MatchingScore;
        public long FKOldFace;
        public long FKMatchingFace;
        public long FKPerson;
        public bool IsNew;
    }
}
