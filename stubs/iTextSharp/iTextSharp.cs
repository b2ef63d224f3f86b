// Stand-in for iTextSharp 5, which no registry here serves: only the types and members that
// src/Module1.cs calls, in iTextSharp 5's namespaces, each handing on to the served package
// iTextSharp.LGPLv2.Core (the LGPL port of iTextSharp 4.1.6), where the work is done.
extern alias Lgpl;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using P = Lgpl::iTextSharp.text.pdf;
using T = Lgpl::iTextSharp.text;

namespace iTextSharp.text
{
    public class BaseColor
    {
        internal readonly T.BaseColor Port;
        public BaseColor(int red, int green, int blue) { Port = new T.BaseColor(red, green, blue); }
    }

    public class Rectangle
    {
        private readonly T.Rectangle Port;
        internal Rectangle(T.Rectangle port) { Port = port; }
        public float Width => Port.Width;
        public float Height => Port.Height;
    }

    public class Image
    {
        internal readonly T.Image Port;
        private Image(T.Image port) { Port = port; }
        // The port makes "file://" + path of what it is given, so a relative path is made whole here.
        public static Image GetInstance(string filename) => new Image(T.Image.GetInstance(Path.GetFullPath(filename)));
        public float Rotation { set => Port.Rotation = value; }
        public void SetAbsolutePosition(float absoluteX, float absoluteY) => Port.SetAbsolutePosition(absoluteX, absoluteY);
        public void ScalePercent(float percent) => Port.ScalePercent(percent);
    }
}

namespace iTextSharp.text.pdf
{
    public class PdfObject
    {
        internal readonly P.PdfObject Port;
        internal PdfObject(P.PdfObject port) { Port = port; }
        public override string ToString() => Port.ToString();
    }

    public class PdfName : PdfObject
    {
        public static readonly PdfName CONTENTS = new PdfName(P.PdfName.Contents);
        public static readonly PdfName LENGTH = new PdfName(P.PdfName.LENGTH);
        public static readonly PdfName NAME = new PdfName(P.PdfName.Name);
        public static readonly PdfName PROPERTIES = new PdfName(P.PdfName.Properties);
        public static readonly PdfName RESOURCES = new PdfName(P.PdfName.Resources);
        internal PdfName(P.PdfName port) : base(port) { }
    }

    public class PdfNumber : PdfObject
    {
        public PdfNumber(int value) : base(new P.PdfNumber(value)) { }
    }

    public class PdfString : PdfObject
    {
        internal PdfString(P.PdfString port) : base(port) { }
    }

    public class PdfArray : PdfObject
    {
        internal PdfArray(P.PdfArray port) : base(port) { }
        public int Size => ((P.PdfArray)Port).Size;
        /// <summary>
        /// This always returns a wrapper, even around null when the entry is not a stream, whereas
        /// iTextSharp 5 returns null there. An entry that is a stream but not a PrStream fails the
        /// cast and throws.
        /// </summary>
        public PRStream GetAsStream(int idx) => new PRStream((P.PrStream)((P.PdfArray)Port).GetAsStream(idx));
    }

    public class PdfDictionary : PdfObject
    {
        internal PdfDictionary(P.PdfDictionary port) : base(port) { }
        private P.PdfDictionary Dictionary => (P.PdfDictionary)Port;

        public void Clear()
        {
            foreach (var key in Dictionary.Keys.ToList())
                Dictionary.Remove(key);
        }

        public PdfArray GetAsArray(PdfName key)
        {
            var array = Dictionary.GetAsArray((P.PdfName)key.Port);
            return array == null ? null : new PdfArray(array);
        }

        public PdfDictionary GetAsDict(PdfName key)
        {
            var dictionary = Dictionary.GetAsDict((P.PdfName)key.Port);
            return dictionary == null ? null : new PdfDictionary(dictionary);
        }

        public PdfString GetAsString(PdfName key)
        {
            var text = Dictionary.GetAsString((P.PdfName)key.Port);
            return text == null ? null : new PdfString(text);
        }

        /// <summary>
        /// Each key is returned as a new wrapper, and PdfName here does not override Equals. So
        /// keys compare by reference, unlike iTextSharp 5, where PdfName compares its bytes.
        /// </summary>
        public IEnumerable<PdfName> Keys => Dictionary.Keys.Select(key => new PdfName(key));

        public void Put(PdfName key, PdfObject value) => Dictionary.Put((P.PdfName)key.Port, value.Port);
    }

    public class PRStream : PdfDictionary
    {
        internal PRStream(P.PrStream port) : base(port) { }
        public void SetData(byte[] data) => ((P.PrStream)Port).SetData(data);
    }

    public class PdfGState : PdfDictionary
    {
        public PdfGState() : base(new P.PdfGState()) { }
        public float FillOpacity { set => ((P.PdfGState)Port).FillOpacity = value; }
    }

    public class PdfLayer : PdfDictionary
    {
        public PdfLayer(string name, PdfWriter writer) : base(new P.PdfLayer(name, writer.Port)) { }
    }

    public class PdfWriter
    {
        internal readonly P.PdfWriter Port;
        internal PdfWriter(P.PdfWriter port) { Port = port; }
    }

    public class PdfSpotColor
    {
        internal readonly P.PdfSpotColor Port;
        // The port's colour also takes a tint; the one given with each fill is what is drawn.
        public PdfSpotColor(string name, BaseColor altcs) { Port = new P.PdfSpotColor(name, 1, altcs.Port); }
    }

    public class BaseFont
    {
        public static readonly string IDENTITY_H = P.BaseFont.IDENTITY_H;
        internal readonly P.BaseFont Port;
        private BaseFont(P.BaseFont port) { Port = port; }
        public static BaseFont CreateFont(string name, string encoding, bool embedded) => new BaseFont(P.BaseFont.CreateFont(name, encoding, embedded));
    }

    public class PdfContentByte
    {
        public static readonly int ALIGN_CENTER = P.PdfContentByte.ALIGN_CENTER;
        private readonly P.PdfContentByte Port;
        internal PdfContentByte(P.PdfContentByte port) { Port = port; }
        public void BeginLayer(PdfLayer layer) => Port.BeginLayer((P.PdfLayer)layer.Port);
        public void EndLayer() => Port.EndLayer();
        public void BeginText() => Port.BeginText();
        public void EndText() => Port.EndText();
        public void SetColorFill(PdfSpotColor sp, float tint) => Port.SetColorFill(sp.Port, tint);
        public void SetFontAndSize(BaseFont bf, float size) => Port.SetFontAndSize(bf.Port, size);
        public void SetTextMatrix(float x, float y) => Port.SetTextMatrix(x, y);
        public void ShowTextAligned(int alignment, string text, float x, float y, float rotation) => Port.ShowTextAligned(alignment, text, x, y, rotation);
        public void SetGState(PdfGState gstate) => Port.SetGState((P.PdfGState)gstate.Port);
        public void AddImage(Image image) => Port.AddImage(image.Port);
    }

    public class PdfReader
    {
        internal readonly P.PdfReader Port;
        public PdfReader(string filename) { Port = new P.PdfReader(filename); }
        public int NumberOfPages => Port.NumberOfPages;
        public Rectangle GetPageSize(int index) => new Rectangle(Port.GetPageSize(index));
        public PdfDictionary GetPageN(int pageNum) => new PdfDictionary(Port.GetPageN(pageNum));
        public void RemoveUnusedObjects() => Port.RemoveUnusedObjects();
        public static byte[] GetStreamBytes(PRStream stream) => P.PdfReader.GetStreamBytes((P.PrStream)stream.Port);
        public void Close() => Port.Close();
    }

    public class PdfStamper
    {
        private readonly P.PdfStamper Port;
        // Reading the layers keeps the document's own ones listed beside those added.
        public PdfStamper(PdfReader reader, Stream os) { Port = new P.PdfStamper(reader.Port, os); Port.GetPdfLayers(); }
        public PdfWriter Writer => new PdfWriter(Port.Writer);
        public PdfContentByte GetOverContent(int pageNum) => new PdfContentByte(Port.GetOverContent(pageNum));
        public void Close() => Port.Close();
    }
}
