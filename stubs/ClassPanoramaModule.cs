// Stand-in for the printer maker's panorama SDK (see README): division does the real work;
// the colour and seam processing and the correction parameters only check their input.
using ClassPanoramaCommon;

public class ClassPanoramaModule_x86
{
    private const int BYTES_PER_PIXEL = 4;   // 32-bit BGRX rows, as BitmapAccess gives them

    public void PP_Reset()
    {
    }

    /// <summary>
    /// Lays the source over numOfDiv * dstWidth - (numOfDiv - 1) * overlapWidth columns by
    /// dstHeight rows (nearest pixel) and copies the part k-th from the left, from column
    /// k * (dstWidth - overlapWidth), into buffer numOfDiv - 1 - k of (r, g, b), as the pages
    /// print the highest buffer first. Buffers past numOfDiv are left untouched.
    /// Returns 0, or -1 when the parameters or buffers do not fit.
    /// </summary>
    public int PP_Divide(ref byte[] r, ref byte[] g, ref byte[] b, byte[] src, StructDivideParam p)
    {
        long n = p.numOfDiv, dw = p.dstWidth, dh = p.dstHeight, ov = p.overlapWidth;
        if (n < 1 || n > 3 || dw == 0 || dh == 0 || ov >= dw || p.srcWidth == 0 || p.srcHeight == 0
            || src == null || src.Length < p.srcWidth * p.srcHeight * BYTES_PER_PIXEL)
        {
            return -1;
        }
        byte[][] dst = { r, g, b };
        for (int k = 0; k < n; k++)
        {
            if (dst[k] == null || dst[k].Length != dw * dh * BYTES_PER_PIXEL)
            {
                return -1;
            }
        }
        long totalWidth = n * dw - (n - 1) * ov;
        for (int k = 0; k < n; k++)
        {
            for (long y = 0; y < dh; y++)
            {
                long sy = y * p.srcHeight / dh;
                for (long x = 0; x < dw; x++)
                {
                    long sx = (k * (dw - ov) + x) * p.srcWidth / totalWidth;
                    System.Array.Copy(src, (sy * p.srcWidth + sx) * BYTES_PER_PIXEL, dst[n - 1 - k], (y * dw + x) * BYTES_PER_PIXEL, BYTES_PER_PIXEL);
                }
            }
        }
        return 0;
    }

    public int PP_ProcessLhs(ref byte[] data, string icc, string lut, uint overlapWidth, uint width, uint height)
    {
        return CheckPart(data, overlapWidth, width, height);
    }

    public int PP_ProcessBoth(ref byte[] data, string icc, string lut, uint overlapWidth, uint width, uint height)
    {
        return CheckPart(data, overlapWidth, width, height);
    }

    public int PP_ProcessRhs(ref byte[] data, string icc, string lut, uint overlapWidth, uint width, uint height)
    {
        return CheckPart(data, overlapWidth, width, height);
    }

    /// <summary>
    /// Accepts any temperature and humidity; the table is not read.
    /// </summary>
    public int PP_SetCorrectionParam(double temp, double humid, string tbl)
    {
        return 0;
    }

    // The part is left as it is: 0 when it is width x height pixels and the overlap fits, else -1.
    private static int CheckPart(byte[] data, uint overlapWidth, uint width, uint height)
    {
        return (data != null && overlapWidth < width && data.Length == (long)width * height * BYTES_PER_PIXEL) ? 0 : -1;
    }
}

public class ClassPanoramaModule_x64 : ClassPanoramaModule_x86
{
}
