// Stand-in for the face engine's face template (FIR) object (CognitecConnector COM library).
using System;

namespace CognitecConnector
{
    public interface IFIR
    {
        /// <summary>Similarity of two faces, from 0 (unlike) to 1 (the same picture).</summary>
        double CompareTo(IFIR other);
    }

    /// <summary>
    /// A template is a small grey picture of the face, brought to zero mean and unit spread;
    /// two templates are compared by their correlation.
    /// </summary>
    internal sealed class Fir : IFIR
    {
        internal Fir(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                throw new ArgumentException("The template is empty.", "data");
            }

            Data = (byte[])data.Clone();
        }

        internal byte[] Data { get; private set; }

        public double CompareTo(IFIR other)
        {
            var fir = other as Fir;
            if (fir == null)
            {
                throw new ArgumentException("Not a template of this engine.", "other");
            }

            if (fir.Data.Length != Data.Length)
            {
                return 0;
            }

            double[] a = Normalize(Data), b = Normalize(fir.Data);
            double sum = 0;
            for (int i = 0; i < a.Length; i++)
            {
                sum += a[i] * b[i];
            }

            double correlation = sum / a.Length;
            return Math.Max(0, Math.Min(1, (correlation + 1) / 2));
        }

        private static double[] Normalize(byte[] data)
        {
            double mean = 0;
            foreach (var value in data)
            {
                mean += value;
            }

            mean /= data.Length;
            double spread = 0;
            foreach (var value in data)
            {
                spread += (value - mean) * (value - mean);
            }

            spread = Math.Sqrt(spread / data.Length);
            var result = new double[data.Length];
            for (int i = 0; i < data.Length; i++)
            {
                result[i] = spread > 0 ? (data[i] - mean) / spread : 0;
            }

            return result;
        }
    }
}
