using System;
using System.Collections.Generic;
using System.Linq;
using Elnolin.Plugin.FaceScannerLib;
using CognitecConnector;
using Elnolin.Plugin.FaceScannerLib.FrSDKWrapper;
using Xunit;

namespace FaceScanner.Tests
{
    public class FaceDetectionTests
    {
        /// <summary>
        /// The identify job's match (IdentifyFaceTask through the engine): a new face goes to the
        /// candidate whose template is closest, if it scores at least the minimum; it is never
        /// matched with itself nor with a face of a higher key than its own, and one that scores
        /// below the minimum against all gets no match. (The detect job itself reads photo paths and
        /// stores face images through the library's thread, and traces through the WPF application:
        /// neither runs under Mono.)
        /// </summary>
        [Fact]
        public void ANewFaceMatchesTheClosestEarlierFaceAboveTheMinimumScore()
        {
            var engine = new CognitecFaceRecognitionImpl();
            Assert.True(engine.Initialize(new FaceScannerSettings { MinEyeDistance = 10, MaxEyeDistance = 200, FaceMatchScore = 0.85 }));
            var sdk = new CognitecFrSDKClass();
            byte[] anna = Template(seed: 1), annaAgain = Noisy(anna), ben = Template(seed: 2);
            var newFace = Entry(10, sdk.BuildFIR(annaAgain));
            var benFace = Entry(3, sdk.BuildFIR(ben));
            var annaFace = Entry(4, sdk.BuildFIR(anna));
            var laterAnna = Entry(11, sdk.BuildFIR(anna));

            var match = engine.IdentifyFace(newFace, new[] { benFace, newFace, laterAnna, annaFace }, 0.8, 0.99, () => false);
            Assert.Same(annaFace.Key, match.Key);
            Assert.InRange(match.Value, 0.8, 1);

            var none = engine.IdentifyFace(newFace, new[] { benFace, laterAnna }, 0.8, 0.99, () => false);
            Assert.Null(none.Key);
        }

        /// <summary>
        /// The post-processing rules the detect job rests on: a stored location reads back, a
        /// face that sticks out of a resized photo is trimmed to it, and a detected face is dropped
        /// only where it mostly lies on a manual face.
        /// </summary>
        [Fact]
        public void LocationsReadBack_AreTrimmedToThePhoto_AndOverlapIsMeasuredOnTheFace()
        {
            var stored = new FaceLocation { X = 60.5, Y = -4, Width = 50, Height = 30 };
            Assert.True(stored.EqualLocation(FaceLocation.Parse(stored.ToString())));
            Assert.Null(FaceLocation.Parse("1,2,3"));

            Assert.False(FaceLocation.CheckLocationRange(stored, 100, 100));
            FaceLocation.UpdateLocationToPhotoSize(stored, 100, 100);
            Assert.Equal(0, stored.Y);
            Assert.Equal(39, stored.Width);
            Assert.True(FaceLocation.CheckLocationRange(stored, 100, 100));

            var small = new FaceLocation { X = 10, Y = 10, Width = 10, Height = 10 };
            var large = new FaceLocation { X = 5, Y = 5, Width = 20, Height = 20 };
            var touching = new FaceLocation { X = 20, Y = 10, Width = 10, Height = 10 };
            Assert.True(small.IsOverlapWith(large));
            Assert.False(large.IsOverlapWith(small));
            Assert.False(small.IsOverlapWith(touching));
        }

        private static KeyValuePair<Face, Fir> Entry(long key, CognitecConnector.IFIR fir)
        {
            return new KeyValuePair<Face, Fir>(new Face { FaceKey = key, Guid = Guid.NewGuid().ToString() }, new TemplateFir(fir));
        }

        private static byte[] Template(int seed)
        {
            var random = new Random(seed);
            var template = new byte[256];
            random.NextBytes(template);
            return template;
        }

        private static byte[] Noisy(byte[] template)
        {
            var random = new Random(9);
            return template.Select(value => (byte)Math.Max(0, Math.Min(255, value + random.Next(-12, 13)))).ToArray();
        }

        /// <summary>
        /// An engine template as the scanner holds it.
        /// </summary>
        private sealed class TemplateFir : Fir
        {
            private readonly CognitecConnector.IFIR fir;

            public TemplateFir(CognitecConnector.IFIR fir)
            {
                this.fir = fir;
            }

            public override double CompreTo(Fir other)
            {
                return fir.CompareTo(((TemplateFir)other).fir);
            }
        }
    }
}
