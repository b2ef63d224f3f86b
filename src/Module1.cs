/*
 * Adds a text or image watermark to every page of a PDF inside an optional-content layer named
 * "WatermarkLayer", and removes such watermarks again. Both adding methods read the input with a
 * PdfReader, write a new file through a PdfStamper, and draw into each page's over-content between
 * BeginLayer and EndLayer. DeleteWaterMark finds page content streams whose marked content points
 * at a layer with that name, and empties them. Paths and text come in as null-terminated UTF-16
 * pointers from native callers, and each method returns a one-byte bool.
 */
using System;
using System.IO;
using iTextSharp.text.pdf;
using iTextSharp.text;


internal class Module1 {
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool AddTextWaterMark(char* pcszInputFilePath, char* pcszOutputFilePath, char* pcszWaterMarkContent, char* pcszFontFilePath, float fFontSize, int nColorR, int nColorG, int nColorB, int nGongGe, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bDisplayType, float fFillOpacity) {
       PdfContentByte cb;
      float x, y, w, h;
      float d ;//斜形展示的角度
      PdfReader reader;
      string szWaterMarkContent;
      int i, j, k,m;
      PdfStamper stamper;
      float heightpos=0, widthpos=0;
      iTextSharp.text.Rectangle realPageSize;
      PdfGState gs;
      PdfLayer  WatermarkLayer;
      FileStream fs;
      
      float fOffsetY = 20;
      float fOffsetX = 20;
      int nPageCount = 0;
      PdfSpotColor pdfSpotColor;
      BaseColor baseColor;
      BaseFont baseFont;
      string szOutputPath ;
      string szInputPath;
      string szFontFilePath ;

      szInputPath =null;
      szOutputPath =null;
      szFontFilePath =null;
      szWaterMarkContent =null;
      reader =null;
      fs=null;
      stamper=null;
      WatermarkLayer=null;
      gs=null;
      baseFont=null;
      baseColor =null;
      pdfSpotColor=null;
      realPageSize=null;
      cb=null;

      szInputPath = new string (pcszInputFilePath);
      szOutputPath = new string (pcszOutputFilePath);
      szFontFilePath = new string (pcszFontFilePath);
      szWaterMarkContent = new string(pcszWaterMarkContent);
      // The reader is opened before the try block, so if creating the output stream fails, the
      // finally block still closes it.
      reader = new PdfReader(szInputPath);
      try {
      // FileMode.Create truncates any existing output file, and FileShare.None keeps other handles
      // out until fs is closed.
      fs = new FileStream(szOutputPath, FileMode.Create, FileAccess.Write, FileShare.None);
      stamper = new PdfStamper(reader, fs);
      // Each call creates a layer named "WatermarkLayer"; DeleteWaterMark later empties any
      // content stream that marks content with a layer of that name.
      WatermarkLayer = new PdfLayer("WatermarkLayer", stamper.Writer);   //第一个参数是ocg的名字 第二个参数直接写就可以了
      gs = new PdfGState();
      gs.FillOpacity = fFillOpacity;
      // With IDENTITY_H and embedding on, text is written as glyph ids of the embedded font file.
      // Any script that font covers, such as the Chinese in these comments, can then be shown.
      baseFont = BaseFont.CreateFont(szFontFilePath, BaseFont.IDENTITY_H, true);
      baseColor = new BaseColor(nColorR, nColorG, nColorB);
      pdfSpotColor = new PdfSpotColor(szWaterMarkContent, baseColor);

      d = 0;//横行
      // True draws level text; false draws text slanted at 45 degrees.
      if (bDisplayType == true) { 
          d = 0;
      }  else
      {
          // d is passed to ShowTextAligned as the rotation in degrees.
          d = 45;
      }

      nPageCount = reader.NumberOfPages;

      for (i = 1; i <= nPageCount; i++) {
        realPageSize = reader.GetPageSize(i);
        cb = stamper.GetOverContent(i);
        cb.BeginLayer(WatermarkLayer);
        cb.SetGState(gs);
        cb.BeginText();
        // The colour is a spot colour named after the watermark text, so the text doubles as the
        // colorant name. Besides the gs above, the opacity is also passed as the tint argument.
        cb.SetColorFill(pdfSpotColor, fFillOpacity); 
        cb.SetFontAndSize(baseFont, fFontSize);

        // ShowTextAligned sets its own text matrix on each call, so this only gives a defined
        // starting point.
        cb.SetTextMatrix(0, 0);//设置字间水平和垂直坐标值

        w = realPageSize.Width;
        h = realPageSize.Height;
        x = 0;
        y = 0;
        // Every anchor below is moved 20 points right and 20 points up, so the grid sits
        // off-centre on the page.
        widthpos = fOffsetX;
        heightpos = fOffsetY;
        // nGongGe chooses 1, 4 or 9 copies. Any other value opens the layer and text block but
        // draws nothing.
        if (nGongGe == 1)
        {
            // For a 595 x 842 page, the single copy is centred at (317.5, 441).
            x = widthpos + (float)(w / 2.0) ;
            y = heightpos + (float)(h / 2.0);
            cb.ShowTextAligned(PdfContentByte.ALIGN_CENTER, szWaterMarkContent, x, y, d);//输出字符
        }
        else if(nGongGe == 4)
          {
            for (j = 0; j < 2; j++) { // 4等份显示
                for (k = 0; k < 2; k++) {
                    // The cell centres fall at w/4 and 3w/4 plus the offset. For w = 595 that
                    // gives x = 168.75 and x = 466.25.
                    x = (float)( widthpos + (float)j* w/2.0) + (float)(w / 4.0);
                    y = (float)( heightpos + (float)k*h/2.0) + (float)(h / 4.0);
                    //该方法设置一段文字在一个矩形内的视觉效果。它可以接受旋转，对齐，使它可以用很少代码量实现文档中任意位置的输出
                    cb.ShowTextAligned(PdfContentByte.ALIGN_CENTER, szWaterMarkContent, x, y, d);//输出字符
                }
            }
        }
        else if (nGongGe == 9)//9等份
        {
            for (k = 0; k < 3; k++) {
                for (m = 0; m < 3; m++)
                {
                    // The centres fall at w/6, w/2 and 5w/6 plus the offset. For w = 600 that
                    // gives x = 120, 320 and 520.
                    x = (float)(widthpos + (float)w / 6.0 + (float)k * w / 3.0);
                    y = (float)(heightpos + (float)h / 6.0 + (float)m * h / 3.0);
                    cb.ShowTextAligned(PdfContentByte.ALIGN_CENTER, szWaterMarkContent, x, y, d);
                }
            }
        }
        // The text block is closed before the layer because marked-content and text operators must
        // nest.
        cb.EndText();
        cb.EndLayer();
      }
      // Close writes the stamped PDF into fs, so it must run before fs is closed in the finally
      // block.
      stamper.Close();
      ((PdfDictionary)gs).Clear();
      ((PdfDictionary)WatermarkLayer).Clear();
      } finally {
      if (fs != null) fs.Close();
      reader.Close();
      }
      
      // Failures surface as exceptions rather than a false return. Any run that finishes returns
      // true.
      return true;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool AddImageWaterMark(char* pcszInputFilePath, char* pcszOutputFilePath, char* pcszImagePath, float fImagePositionX, 
                                                    float fImagePositionY, float fImageRotation, float fImageScalePercent, float fFillOpacity) {
        PdfContentByte cb;
        iTextSharp.text.Image img;
        
        int i;
        PdfReader reader;
        PdfLayer WatermarkLayer;
        PdfGState gs;
        PdfStamper stamper;
        FileStream fs;
        string szInputPath;
        string szOutputPath;
        string szImagePath;

        szInputPath = null;
        szOutputPath = null;
        szImagePath = null;
        reader = null;
        fs = null;
        stamper = null;
        WatermarkLayer = null;
        gs = null;
        img = null;
        cb = null;

        szInputPath = new string(pcszInputFilePath);
        szOutputPath = new string(pcszOutputFilePath);
        szImagePath = new string(pcszImagePath);




        reader = new PdfReader(szInputPath);
        try {
        fs = new FileStream(szOutputPath, FileMode.Create, FileAccess.Write, FileShare.None);
        stamper = new PdfStamper(reader, fs);
        WatermarkLayer = new PdfLayer("WatermarkLayer", stamper.Writer);
         gs = new PdfGState();
        gs.FillOpacity = fFillOpacity;
        // The absolute position is in PDF points from the lower-left corner of the page.
        // Image.Rotation is in radians, and ScalePercent(50) halves both dimensions.
        img = iTextSharp.text.Image.GetInstance(szImagePath);
        img.SetAbsolutePosition(fImagePositionX, fImagePositionY);
        img.Rotation = fImageRotation;
        img.ScalePercent(fImageScalePercent);
        int nPageCount = reader.NumberOfPages;

        //按pageNumber遍历加入水印
        for (i = 1; i <= nPageCount; i++) {
          cb = stamper.GetOverContent(i);
          cb.BeginLayer(WatermarkLayer);
          // The graphics state's fill alpha also applies to painted images, so the opacity affects
          // the watermark image.
          cb.SetGState(gs);
          cb.AddImage(img);
          cb.EndLayer();
        }

      stamper.Close();
      ((PdfDictionary)gs).Clear();
      ((PdfDictionary)WatermarkLayer).Clear();
      } finally {
      if (fs != null) fs.Close();
      reader.Close();
      }
      return true;
     }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool DeleteWaterMark(char* pcszInputFilePath, char* pcszOutputFilePath) {

        PdfReader reader = null;
        PdfDictionary page = null;
        PdfDictionary properties = null;
        PdfArray array = null;
        PRStream content = null;
        bool bEdit;
        bool bMark;
        int i;
        int j;
        string strContent;
        string szInputPath;
        string szOutputPath;

        szInputPath = null;
        szOutputPath = null;
        reader = null;
        page = null;
        array = null;
        content = null;
        FileStream msStream ;
        PdfStamper stamper;

        szInputPath = new string(pcszInputFilePath);
        szOutputPath = new string(pcszOutputFilePath);


        reader = new PdfReader(szInputPath);
        // Unreferenced objects are dropped before the scan, so they are not carried into the
        // output.
        reader.RemoveUnusedObjects();
        //遍历所有页并查找需要删除的对象
        int nPagesCount = reader.NumberOfPages;
        bEdit = false;
        for (i = 1; i <= nPagesCount; i++) {
          page = reader.GetPageN(i);
          // Only pages whose /Contents is an array are examined. A page with a single content
          // stream is left unchanged.
          array = page.GetAsArray(PdfName.CONTENTS);
          // The page's /Properties resource maps marked-content names to optional-content
          // dictionaries. It is null when the page has no resources or properties.
          properties = page.GetAsDict(PdfName.RESOURCES)?.GetAsDict(PdfName.PROPERTIES);
          if (array != null) {
            for (j = 0; j < array.Size; j++) {
              content = (PRStream)array.GetAsStream(j);//PdfArray.GetAsStream
              // GetStreamBytes returns the decoded stream. ASCII decoding is enough because the
              // operator text being searched for is ASCII.
              strContent = System.Text.Encoding.ASCII.GetString(PdfReader.GetStreamBytes(content));
              // Only a stream that marks content with a layer named "WatermarkLayer" matches.
              bMark = false;
              if (properties != null)
                foreach (PdfName key in properties.Keys)
                  bMark |= strContent.IndexOf("/OC " + key + " BDC") >= 0 && properties.GetAsDict(key).GetAsString(PdfName.NAME)?.ToString() == "WatermarkLayer";
              //匹配到OC
              if (strContent != null && bMark) {
                  bEdit = true;
                //清除
                content.Put(PdfName.LENGTH, new PdfNumber(0));
                content.SetData(new byte[0]);
              }
            }
          }
        }
        if (bEdit) {
          // An output file is created only when at least one stream was emptied.
          msStream = new FileStream(szOutputPath, FileMode.Create, FileAccess.Write, FileShare.None);
          // The stamper adds no new content. Closing it writes the reader's edited objects to the
          // output.
          stamper = new PdfStamper(reader, (Stream)msStream);
          stamper.Close();
          msStream.Close();
        }
        reader.Close();


        // Returns true only if a watermark stream was found and cleared. Otherwise no output is
        // written.
        return bEdit;
    }
}
