/*
 * Tests that check the watermark functions of Module1 by running them on input.pdf and then
 * counting marker operators in the resulting pages' decoded content streams. Each test first
 * produces a PDF file and then reads it back through Pages. Count measures operators such as BDC,
 * Tj and Do, and a check for a rotation matrix shows whether text was drawn slanted. Whole-file
 * searches confirm the fill opacity and the layer name. The deletion tests reuse a file written by
 * AddText, and they expect a false return, and no output file, when there is no watermark to
 * remove.
 */
using System.IO;
using System.Text;
using iTextSharp.text.pdf;
using Xunit;

public unsafe class WaterMarkTests {
    const string FontFile = "/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf";
    /// <summary>
    /// These are the first four entries of a text matrix rotated by 45 degrees, because cos 45° and
    /// sin 45° both round to 0.70711.
    /// </summary>
    const string Slanted = "0.70711 0.70711 -0.70711 0.70711";

    // Each page's content streams, read back as DeleteWaterMark reads them.
    static string[] Pages(string pdfFile) {
        // The page's /Contents is read as an array, and all of its streams are joined into one
        // string per page, so a test sees every content stream together.
        PdfReader reader = new PdfReader(pdfFile);
        string[] pages = new string[reader.NumberOfPages];
        for (int i = 1; i <= pages.Length; i++) {
            PdfArray array = reader.GetPageN(i).GetAsArray(PdfName.CONTENTS);
            for (int j = 0; j < array.Size; j++)
                pages[i - 1] += Encoding.ASCII.GetString(PdfReader.GetStreamBytes(array.GetAsStream(j)));
        }
        reader.Close();
        return pages;
    }

    static int Count(string text, string part) {
        // This counts non-overlapping matches from how much shorter the text gets when they are
        // removed: "BDC BDC" is 7 characters and " " is 1, so (7 - 1) / 3 = 2.
        return (text.Length - text.Replace(part, "").Length) / part.Length;
    }

    static string[] AddText(string outputFile, int nGongGe, bool bDisplayType) {
        // fixed pins each string so that its char pointer can be passed to Module1, which takes
        // char* arguments.
        fixed (char* input = "input.pdf", output = outputFile, text = "Watermark", font = FontFile)
            Assert.True(Module1.AddTextWaterMark(input, output, text, font, 40, 255, 0, 0, nGongGe, bDisplayType, 0.5f));
        return Pages(outputFile);
    }

    [Theory]
    [InlineData(1, 1)]
    [InlineData(4, 4)]
    [InlineData(9, 9)]
    [InlineData(5, 0)]
    public void TextWaterMarkDrawsItsGridInTheLayerOnEveryPage(int nGongGe, int copies) {
        // The theory expects 1, 4 and 9 to draw that many copies of the text, and 5 to draw none.
        foreach (string page in AddText("text" + nGongGe + ".pdf", nGongGe, true)) {
            // The page's own text, in a layer of its own, is one BDC and one Tj more.
            Assert.Equal(2, Count(page, "BDC"));
            // The extra Tj is the page's own text, on top of the watermark copies.
            Assert.Equal(copies + 1, Count(page, "Tj"));
            // When bDisplayType is true, the text is drawn level, so the 45-degree matrix must not
            // appear.
            Assert.Equal(0, Count(page, Slanted));
        }
        string file = File.ReadAllText("text" + nGongGe + ".pdf", Encoding.Latin1);
        Assert.Contains("/ca 0.5", file);
        Assert.Contains("/Name(WatermarkLayer)", file);
    }

    [Fact]
    public void TextWaterMarkIsSlantedWhenNotLevel() {
        // When bDisplayType is false, each of the 4 grid copies is drawn with the 45-degree
        // matrix.
        foreach (string page in AddText("slanted.pdf", 4, false))
            Assert.Equal(4, Count(page, Slanted));
    }

    [Fact]
    public void ImageWaterMarkDrawsTheImageInTheNamedLayerAtItsOpacity() {
        fixed (char* input = "input.pdf", output = "image.pdf", image = "image.png")
            Assert.True(Module1.AddImageWaterMark(input, output, image, 100, 100, 0.5f, 1000, 0.3f));
        foreach (string page in Pages("image.pdf")) {
            Assert.Equal(2, Count(page, "BDC"));
            Assert.Contains(" Do", page);
        }
        string file = File.ReadAllText("image.pdf", Encoding.Latin1);
        Assert.Contains("/ca 0.3", file);
        Assert.Contains("/Name(WatermarkLayer)", file);
    }

    [Fact]
    public void DeleteWaterMarkEmptiesTheMarkedStreamsAndKeepsThePagesOwnLayer() {
        AddText("marked.pdf", 9, true);
        // marked.pdf holds 9 copies, so this checks that deleting removes all of them and not just
        // one.
        fixed (char* input = "marked.pdf", output = "deleted.pdf")
            Assert.True(Module1.DeleteWaterMark(input, output));
        foreach (string page in Pages("deleted.pdf")) {
            // Only the page's own layer and its single Tj remain, which shows that the watermark
            // layer's stream was emptied.
            Assert.Equal(1, Count(page, "BDC"));
            Assert.Equal(1, Count(page, "Tj"));
        }
    }

    [Fact]
    public void DeleteWaterMarkWritesNothingWhenNoMarkIsFound() {
        // The old file is deleted first, so that a none.pdf left by an earlier run cannot make the
        // Exists check fail.
        File.Delete("none.pdf");
        fixed (char* input = "input.pdf", output = "none.pdf")
            Assert.False(Module1.DeleteWaterMark(input, output));
        Assert.False(File.Exists("none.pdf"));
    }
}
