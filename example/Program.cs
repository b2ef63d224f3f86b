// A caller of the library: Example input.pdf text font.ttf image.png
// writes text.pdf and image.pdf, then deleted.pdf, which is text.pdf without its watermark.
unsafe
{
    fixed (char* input = args[0], text = args[1], font = args[2], image = args[3],
           textOutput = "text.pdf", imageOutput = "image.pdf", deletedOutput = "deleted.pdf")
    {
        System.Console.WriteLine("AddTextWaterMark: " + Module1.AddTextWaterMark(input, textOutput, text, font, 40, 255, 0, 0, 4, false, 0.5f));
        System.Console.WriteLine("AddImageWaterMark: " + Module1.AddImageWaterMark(input, imageOutput, image, 100, 100, 0.5f, 1000, 0.3f));
        System.Console.WriteLine("DeleteWaterMark: " + Module1.DeleteWaterMark(textOutput, deletedOutput));
    }
}
