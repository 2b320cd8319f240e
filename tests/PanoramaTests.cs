/*
 * Checks that Pano_DivImage cuts one wide bitmap into numOfDiv strips in reverse order, with
 * neighbouring strips repeating the overlap columns. Each source pixel's red and green hold its
 * own x and y, so a shifted or swapped column changes the compared ARGB value and fails the test.
 */
using System.Drawing;
using ClassPanoramaCommon;
using WPFModernVerticalMenu;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class PanoramaTests
{
    [Theory]
    [InlineData(2)]
    [InlineData(3)]
    public void DivImage_PutsTheLeftmostColumnsInTheLastStripAndNeighboursShareTheOverlap(int numOfDiv)
    {
        const int dstWidth = 40, dstHeight = 6, overlap = 8;
        // The source is sized so the strips fit it exactly, each starting dstWidth - overlap after
        // the last; for 3 strips that is 3*40 - 2*8 = 104 columns, with strips starting at 0, 32
        // and 64.
        int srcWidth = numOfDiv * dstWidth - (numOfDiv - 1) * overlap;
        var src = new Bitmap(srcWidth, dstHeight, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
        for (int x = 0; x < srcWidth; x++)
            for (int y = 0; y < dstHeight; y++)
                src.SetPixel(x, y, Color.FromArgb(x, y, 200));
        Bitmap[] strips = null;
        // The module's environment is set before any Pano_ call in the test.
        PanoramaModule.PanoEnv = new ClassPanoramaModule_x64();
        PanoramaModule.Pano_AllocBitmap(ref strips, dstWidth, dstHeight, numOfDiv);
        var p = new StructDivideParam { numOfDiv = (uint)numOfDiv, overlapWidth = overlap, srcWidth = (uint)srcWidth, srcHeight = dstHeight, dstWidth = dstWidth, dstHeight = dstHeight };

        Assert.Equal(0, PanoramaModule.Pano_DivImage(ref strips, ref src, ref p));

        // Strip numOfDiv-1-k must equal the source from column k*32 onward, so the leftmost
        // columns land in the last strip; with 3 strips, pixel x of strip 1 is source column 32+x.
        for (int k = 0; k < numOfDiv; k++)
            for (int x = 0; x < dstWidth; x++)
                for (int y = 0; y < dstHeight; y++)
                    Assert.Equal(src.GetPixel(k * (dstWidth - overlap) + x, y).ToArgb(), strips[numOfDiv - 1 - k].GetPixel(x, y).ToArgb());
        // The last 8 columns of strip numOfDiv-k repeat the first 8 of strip numOfDiv-1-k, checked
        // on row 3 only; with k=1 both hold source columns 32 to 39.
        for (int k = 1; k < numOfDiv; k++)
            for (int x = 0; x < overlap; x++)
                Assert.Equal(strips[numOfDiv - k].GetPixel(dstWidth - overlap + x, 3).ToArgb(), strips[numOfDiv - 1 - k].GetPixel(x, 3).ToArgb());
    }
}
