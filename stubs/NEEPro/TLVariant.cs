// Stand-in for the value object of the maker's editing engine (COM interop) behind an effect property or a keyframe: one value that is read and written as the type the caller asks for.
namespace NEEPro
{
    public class TLVariant
    {
        private object value;

    public TLVariantType type
    {
        get
        {
            if (value is TLRect) return TLVariantType.TL_VTYPE_RECT;
            if (value is TLPoint2D) return TLVariantType.TL_VTYPE_POINT;
            if (value is double || value is float) return TLVariantType.TL_VTYPE_DOUBLE;
            if (value is bool) return TLVariantType.TL_VTYPE_BOOL;
            if (value is uint) return TLVariantType.TL_VTYPE_COLOR;
            if (value is long || value is ulong) return TLVariantType.TL_VTYPE_LONGLONG;
            return TLVariantType.TL_VTYPE_LONG;
        }
    }

        public TLVariant()
        {
        }

        public TLVariant(object value)
        {
            this.value = value;
        }

        public TLVariant Copy()
        {
            return new TLVariant(value);
        }

        public int ToInt32() { return value == null ? 0 : System.Convert.ToInt32(value); }

        public uint ToUint32() { return value == null ? 0u : System.Convert.ToUInt32(value); }

        public double ToDouble() { return value == null ? 0.0 : System.Convert.ToDouble(value); }

        public float ToFloat() { return value == null ? 0f : System.Convert.ToSingle(value); }

        public TLPoint2D ToPoint2D() { return value is TLPoint2D ? (TLPoint2D)value : new TLPoint2D(); }

        public TLRect ToRect() { return value is TLRect ? (TLRect)value : new TLRect(); }

        public void FromInt32(int v) { value = v; }

        public void FromUint32(uint v) { value = v; }

        public void FromDouble(double v) { value = v; }

        public void FromFloat(float v) { value = v; }

        public void FromPoint2D(TLPoint2D v) { value = v; }

        public void FromRect(TLRect v) { value = v; }
    }
}
