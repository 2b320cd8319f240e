// Stand-in for the printer maker's panorama SDK (see README): the parameter structs.
namespace ClassPanoramaCommon
{
    /// <summary>
    /// Splitting a source of srcWidth x srcHeight into numOfDiv parts of dstWidth x dstHeight
    /// whose neighbours share overlapWidth columns.
    /// </summary>
    public struct StructDivideParam
    {
        public uint numOfDiv;
        public uint overlapWidth;
        public uint srcWidth;
        public uint srcHeight;
        public uint dstWidth;
        public uint dstHeight;
    }

    /// <summary>
    /// One part handed to PP_ProcessLhs/Both/Rhs.
    /// </summary>
    public struct StructPanoramaImageParam
    {
        public uint overlapWidth;
        public uint srcWidth;
        public uint srcHeight;
    }
}
