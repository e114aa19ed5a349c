/*
 * Checks the folder:basename text form of MediaObjectId, its input checks, its case-insensitive
 * equality and hashes, and the kind that face-recognition ids keep through their text.
 */
using System;
using Ellemex.Framework.SmmContracts;
using Ellemex.Framework.SmmContracts.FaceRecognitionStorage;
using Xunit;

namespace Ellemex.Framework.SmmContracts.Tests
{
    public class MediaObjectIdTests
    {
        [Fact]
        public void SerializedIdRoundTrips()
        {
            var id = new MediaObjectId(12, "photo.jpg");

            var parsed = new MediaObjectId(id.ToString());

            // The text form is the folder id, a colon and the base name.
            Assert.Equal("12:photo.jpg", id.ToString());
            Assert.Equal(12, parsed.FolderId);
            Assert.Equal("photo.jpg", parsed.BaseName);
            Assert.Equal(id, parsed);
        }

        /// <summary>
        /// Null and empty input give ArgumentNullException. A missing or extra colon gives
        /// ArgumentException, and a folder part that is not a number gives FormatException.
        /// </summary>
        [Theory]
        [InlineData(null, typeof(ArgumentNullException))]
        [InlineData("", typeof(ArgumentNullException))]
        [InlineData("12", typeof(ArgumentException))]
        [InlineData("1:2:3", typeof(ArgumentException))]
        [InlineData("x:a", typeof(FormatException))]
        public void MalformedSerializedIdThrows(string serialized, Type expected)
        {
            Assert.Throws(expected, () => new MediaObjectId(serialized));
        }

        [Fact]
        public void BaseNameWithSeparatorIsRejected()
        {
            // A colon in the base name would break the text form, so it is refused.
            Assert.Throws<ArgumentException>(() => new MediaObjectId(1, "a:b"));
        }

        [Fact]
        public void IdsDifferingOnlyInCaseAreEqualAndHashAlike()
        {
            var lower = new MediaObjectId(3, "photo.jpg");
            var upper = new MediaObjectId(3, "PHOTO.JPG");

            Assert.Equal(lower, upper);
            Assert.Equal(lower.GetHashCode(), upper.GetHashCode());
            Assert.Equal(lower.LongHash, upper.LongHash);
            // The third argument makes the id differ even with the same folder and name.
            Assert.NotEqual(lower, new MediaObjectId(3, "photo.jpg", true));
            Assert.NotEqual(lower, new MediaObjectId(4, "photo.jpg"));
        }

        /// <summary>
        /// Traced: 3*33 + 49 ('1') = 148, then 148*33 + 58 (':') = 4942, then 4942*33 + 97 ('a') =
        /// 163183.
        /// </summary>
        [Fact]
        public void FileStoreDistributionHashFollowsTimes33Scheme()
        {
            // "1:a": length 3, then hash*33 + c for '1', ':', 'a'.
            Assert.Equal(163183, new MediaObjectId(1, "a").FileStoreDistributionHash);
        }

        [Fact]
        public void FaceRecognitionIdsKeepTheirKindThroughTheirSerializedForm()
        {
            var person = new PersonId("Bob");
            var face = new FaceId("f1");

            // Rebuilding from ToString gives an equal id.
            var personAgain = new PersonId(person.ToString());
            // A name holding the separator is read as a full id, so the kind comes from the text.
            var faceReadAsPerson = new PersonId(face.ToString());

            Assert.True(person.IsPerson());
            Assert.False(person.IsFace() || person.IsPersonGroup());
            Assert.True(new PersonGroupId("g").IsPersonGroup());
            Assert.Equal(person, personAgain);
            // The face id's text is read as a face even through the PersonId constructor, and its
            // base name is kept.
            Assert.True(faceReadAsPerson.IsFace());
            Assert.Equal("f1", faceReadAsPerson.BaseName);
        }
    }
}
