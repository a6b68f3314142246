/*
 * Builds EAN-8 and EAN-13 barcodes, including ISBN input and an optional 2- or 5-digit add-on, as
 * bitmaps, and sends the same layout to Utility's vector calls. CodeEAN_createCode reads the input
 * digits and all layout settings from Utility's static members and picks one Create method. That
 * method computes the check digit and turns the digits into a char array of '1' (bar) and '0'
 * (space) modules using the width tables at the end of the class. It then sizes the image in
 * millimetres, draws each run of bars that lookahead_bars finds, and places the digits last. Each
 * Create method calls VectorReset and VectorHeader before drawing and VectorFooter after it, so
 * the vector output is built up while the bitmap is drawn.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Drawing.Drawing2D;

namespace Dratara.Reference
{
    /// <summary>
    /// Holds no per-call state apart from the four width tables. Every input, size, font and flag
    /// is read from Utility, so a call's result depends on whatever those members hold at that
    /// moment.
    /// </summary>
    public class CodeEAN
    {
        /// <summary>
        /// Module count of a full EAN-8 symbol: a 3-module start guard, 4 digits of 7 modules, a
        /// 5-module centre guard, 4 more digits and a 3-module end guard (3+28+5+28+3 = 67).
        /// </summary>
        const int PATLEN_EAN8 = 67;
        /// <summary>
        /// Module count of a full EAN-13 symbol: 3 + 6×7 + 5 + 6×7 + 3 = 95. The leading digit has
        /// no bars of its own.
        /// </summary>
        const int PATLEN_EAN13 = 95;
        /// <summary>
        /// Module count of the 2-digit add-on: a 4-module start, two 7-module digits and one
        /// 2-module separator (4+7+2+7 = 20).
        /// </summary>
        const int PATLEN_ADDON2 = 20;
        /// <summary>
        /// Module count of the 5-digit add-on: a 4-module start, five 7-module digits and four
        /// 2-module separators (4+35+8 = 47). There is no end pattern.
        /// </summary>
        const int PATLEN_ADDON5 = 47;

        #region Reference implementation

        /// <summary>
        /// Returns null when the type is not handled, when the length is wrong, or when any step
        /// below rejects the data. Otherwise the finished bitmap is passed to Utility.MakeEval and
        /// then returned. The branches are separate if statements that each test codetype on their
        /// own.
        /// </summary>
        public Bitmap CodeEAN_createCode(float resolution, int codetype)
        {
            Bitmap outputBitmap = null;

            // EAN-8
            if (codetype == (int) Utility.ValidSymbologies.TYPE_EAN_8)
            {
                // Both lengths are accepted because CreateEAN8 keeps only the first 7 digits and
                // computes the eighth itself. A supplied check digit is therefore replaced, not
                // compared.
                if (Utility.DataToEncode.Length == 7 || Utility.DataToEncode.Length == 8)
                {
                    outputBitmap = CreateEAN8(Utility.DataToEncode, resolution);
                }
            }

            // EAN-13 / UPC-A
            if (codetype == (int) Utility.ValidSymbologies.TYPE_EAN_13)
            {
                // The same rule applies here: 12 or 13 digits, with only the first 12 used and the
                // 13th recomputed.
                if (Utility.DataToEncode.Length == 12 ||
                    Utility.DataToEncode.Length == 13)
                {
                    outputBitmap = CreateEAN13(Utility.DataToEncode, Utility.Addon, resolution);
                }
            }

            // ISBN-10
            if (codetype == (int) Utility.ValidSymbologies.TYPE_ISBN_10)
            {
                // No length check happens here. CreateISBN10 and CreateISBN13 reject anything that
                // is not 13 characters once the prefix is added and hyphens are removed.
                outputBitmap = CreateISBN10(Utility.DataToEncode, Utility.Addon, resolution);
            }

            // ISBN-13
            if (codetype == (int) Utility.ValidSymbologies.TYPE_ISBN_13)
            {
                // The raw input is passed twice: once as the text for the ISBN label, keeping any
                // hyphens, and once as the data to encode.
                outputBitmap = CreateISBN13(Utility.DataToEncode, Utility.DataToEncode, Utility.Addon, resolution);
            }

            // All Create methods return null on invalid data, so this null test is the single
            // failure signal this method passes to its caller.
            if (outputBitmap != null)
            {
                Utility.MakeEval(outputBitmap);
                return outputBitmap;
            }
            else
            {
                return null;
            }
        } // End of public Bitmap CodeEAN_createCode()

        /// <summary>
        /// Example: "0-306-40615-2" becomes "978-0-306-40615-2", which is 13 digits after the
        /// hyphens are removed. The original string, without the prefix, is still used for the
        /// "ISBN" label.
        /// </summary>
        private Bitmap CreateISBN10(String isbn, String addon, float resolution)
        {
            // Convert ISBN-10 to ISBN-13 and handle as ISBN-13
            String dataToEncode = isbn.Insert(0, "978-");
            return CreateISBN13(isbn, dataToEncode, addon, resolution);
        }

        /// <summary>
        /// Encodes an ISBN as EAN-13. isbn is only printed as the label above the bars, while data
        /// is the value that is encoded. Only a 5-digit add-on is drawn here; an add-on of any
        /// other length is ignored and does not cause a null result. Unlike CreateEAN13, text
        /// height and the digits below the bars do not depend on Utility.HumanReadable.
        /// </summary>
        private Bitmap CreateISBN13(String isbn, String data, String addon, float resolution)
        {
            // Normalize data
            string ndata = data.Replace("-", "");

            // Validate data
            if (ndata.Length != 13) return null;

            // Add checksum
            int checksum = _checksum_ean13(ndata.Substring(0, 12));
            // -1 means a non-digit among the first 12 characters. The last one, the old check
            // digit, is replaced, so an ISBN-10 ending in 'X' is accepted.
            if (checksum == -1) return null;
            // Adding 48 turns the check value 0–9 into its digit character. Example:
            // "978030640615" sums to 93, so the check value is 7 and full is "9780306406157".
            string full = ndata.Substring(0, 12) + ((char) (checksum + 48)).ToString();

            // Find bit pattern
            char[] binary_pattern = _bitpattern_ean13(full);
            if (binary_pattern == null) return null;
            char[] binary_addon = null;
            
            // Do the same for the supplementary bit pattern (if there is one)
            if (addon.Length == 5) // Add-on 5
            {
                // A null result means the add-on contained a non-digit, so the whole barcode is
                // rejected.
                binary_addon = _bitpattern_addon(addon);
                if (binary_addon == null) return null;
            }

            // Get size of font we need (in Pt)
            float fontSize = Utility.EANFontSize * (Utility.ModuleWidth / 0.33f);
            // There are 72 points to an inch and 25.4 mm to an inch, so one point is about 0.353
            // mm. A 10 pt font gives height_text of about 3.53 mm. The font size itself grows with
            // ModuleWidth relative to 0.33 mm.
            float pointsToMM = 25.4f / 72;
            float height_text = fontSize * pointsToMM;

            // Get size of bitmap (in mm)
            float width = PATLEN_EAN13 * Utility.ModuleWidth + 2 * Utility.MarginX;
            // The add-on needs its own 47 modules plus the gap before it. That gap is 3 mm at a
            // 0.33 mm module and scales with ModuleWidth. At 0.33 mm this adds 15.51 + 3 = 18.51
            // mm.
            if (binary_addon != null)
            {
                // Add-on 5
                width += PATLEN_ADDON5 * Utility.ModuleWidth + 3 * (Utility.ModuleWidth / 0.33f);
            }

            // One text line of height is added so the digits fit below the bars. The add-on digits
            // and the ISBN label share the space above.
            float height = Utility.ModuleHeight + 2 * Utility.MarginY + height_text;

            // SVG: reset and set width and height
            Utility.VectorReset();
            // The header gets the size in millimetres, so it must be called before width and
            // height are converted to pixels in place below.
            Utility.VectorHeader(0, 0, width, height);

            // Get size of bitmap (in pixels)
            width *= resolution / 25.4f;
            // Converts millimetres to pixels at resolution dots per inch. Example: 31.35 mm at 300
            // dpi is 31.35 × 300 / 25.4 ≈ 370.3, which the cast below truncates to 370 pixels.
            height *= resolution / 25.4f;

            // Premultiplied ARGB at 32 bits per pixel. Fractional pixels are dropped, so the
            // bitmap can be up to one pixel narrower than the millimetre size.
            Bitmap ean13bitmap = new Bitmap((int) width,
                (int) height, PixelFormat.Format32bppPArgb);

            // Setting the bitmap's DPI to the same value makes the millimetre page unit below line
            // up with the pixel size computed above.
            ean13bitmap.SetResolution(resolution, resolution);

            // Fill bitmap with background color
            Graphics g = Graphics.FromImage(ean13bitmap);
            // From here on every coordinate passed to g is in millimetres, which matches the
            // Utility sizes and lets the same numbers go to the vector calls.
            g.PageUnit = GraphicsUnit.Millimeter;
            g.FillRectangle(new SolidBrush(Color.White), new Rectangle(0, 0, (int)width, (int)height));

            // Useful colors and brushes
            Pen p = new Pen(Color.Black, 2.0f);
            SolidBrush whiteBrush = new SolidBrush(Color.White);
            SolidBrush blackBrush = new SolidBrush(Color.Black);

            // Use antialiasing at low resolutions
            if (resolution < 300)
            {
                // Below 300 dpi a bar edge or glyph often falls between pixels, so both text and
                // shapes are smoothed. At 300 dpi or more they are drawn with the default
                // settings.
                g.TextRenderingHint = TextRenderingHint.AntiAlias;
                g.SmoothingMode = SmoothingMode.AntiAlias;
            }

            // Draw pattern, clear background rectangle
            ean13pattern(g, binary_pattern, height_text);

            // Create bars and ascender/descender add-on 5 bars
            // Text will be added later
            float offset_addonE5_X = 0;
            // The add-on bars start lower than the main bars, which leaves room for the add-on
            // digits printed above them.
            if (binary_addon != null)
            {
                // Add-on 5 (47 modules)
                int bars = 0;
                // The add-on starts after the 95-module main symbol and a 3 mm gap (at the nominal
                // 0.33 mm module, scaled with ModuleWidth).
                offset_addonE5_X = Utility.MarginX + PATLEN_EAN13 * Utility.ModuleWidth + 3 * (Utility.ModuleWidth / 0.33f);
                // Walks module by module. Each run of '1's is drawn as one rectangle, and i then
                // jumps past the rest of that run.
                for (int i = 0; i < PATLEN_ADDON5; i++)
                {
                    bars = lookahead_bars(binary_addon, i);
                    if (bars > 0)
                    {
                        // Draw bar (from top)
                        RectangleF bar = new RectangleF(offset_addonE5_X + i * Utility.ModuleWidth,
                                   Utility.MarginY + 3 * Utility.ModuleWidth + height_text,
                                   bars * Utility.ModuleWidth,
                                   Utility.ModuleHeight - height_text / 2.0f);

                        Utility.MakeBar(g, bar, Utility.Reduction);

                        // Together with the loop's own i++, this moves i to the first module after
                        // the run. Example: a run of 3 at i = 10 continues at i = 13.
                        i += (bars - 1);
                    }
                }
            }

            // Draw text
            if (binary_addon != null)
            {
                // Add-on 5 (47 modules)
                int j = 0;
                Font font_addon_5 = new Font(Utility.HumanReadableFont, fontSize);
                for (int i = 0; i < PATLEN_ADDON5; i++)
                {
                    // Each add-on digit takes 7 modules plus a 2-module separator, so the label
                    // slots repeat every 9 modules from module 3. The digit is drawn one module to
                    // the left, at i - 1. With 5 digits, j runs 0..4.
                    if (i == 3 || i == 12 || i == 21 || i == 30 || i == 39)
                    {
                        String single_number = addon[j].ToString();

                        g.DrawString(single_number, font_addon_5, blackBrush,
                            new PointF(offset_addonE5_X + (i - 1) * Utility.ModuleWidth,
                            Utility.MarginY + 2 * Utility.ModuleWidth));

                        Utility.VectorText(single_number, offset_addonE5_X + (i - 1) * Utility.ModuleWidth,
                            Utility.MarginY + 2 * Utility.ModuleWidth,
                            Utility.HumanReadableFont, height_text);

                        j++;
                    }
                }
                font_addon_5.Dispose();
            }

            // Draw text

            int offsetChevron = 0;
            if (binary_addon != null)
            {
                offsetChevron= addon.Length;
            }
            // Passing offsetChevron as 5 or 0 tells ean13text whether to move the optional '>'
            // past the add-on.
            ean13text(g, full, fontSize, height_text, offsetChevron);
            
            // Drawn last, across the top margin, with the ISBN string as given rather than the
            // normalised digits.
            isbntext(g, isbn, fontSize, height_text);

            g.Dispose();
            p.Dispose();
            whiteBrush.Dispose();
            blackBrush.Dispose();
            // Closes the vector output that VectorReset and VectorHeader opened at the start of
            // this method.
            Utility.VectorFooter();

            return ean13bitmap;
        }

        /// <summary>
        /// Accepts 7 or 8 digits. The check digit is always computed from the first 7. The guard
        /// bars are drawn longer only when Utility.HumanReadable is set. Returns null if any
        /// character is not a digit.
        /// </summary>
        private Bitmap CreateEAN8(String data, float resolution)
        {
            // Add checksum
            int checksum = _checksum_ean8(data);

            // Validate data
            if (checksum == -1) return null;
            
            // Example: "1234567" gives check value 0, so full is "12345670". An input of
            // "12345678" produces the same result because its last digit is discarded.
            string full = data.Substring(0, 7) + ((char) (checksum + 48)).ToString();

            // Find bit pattern
            var binary_pattern = _bitpattern_ean8(full);
            if (binary_pattern == null) return null;

            // Get size of font we need (in Pt)
            float fontSize = Utility.EANFontSize * (Utility.ModuleWidth / 0.33f);
            float pointsToMM = 25.4f / 72;
            // When digits are not printed, height_text is 0. The text strip then vanishes from the
            // height, and the bar offsets below that depend on height_text collapse to zero.
            float height_text = Utility.HumanReadable ? fontSize * pointsToMM : 0.0f;

            // Get size of bitmap (in mm)
            float width = PATLEN_EAN8 * Utility.ModuleWidth + 2 * Utility.MarginX;
            // Total height is the bars, a margin above and below, and one text line when digits
            // are shown.
            float height = Utility.ModuleHeight + 2 * Utility.MarginY + height_text;

            // SVG: reset and set width and height
            Utility.VectorReset();
            Utility.VectorHeader(0, 0, width, height);

            // Get size of bitmap (in pixels)
            width *= resolution / 25.4f;
            height *= resolution / 25.4f;

            Bitmap ean8bitmap = new Bitmap((int) width,
                                           (int) height, PixelFormat.Format32bppPArgb);

            ean8bitmap.SetResolution(resolution, resolution);

            // Fill bitmap with background color
            Graphics g = Graphics.FromImage(ean8bitmap);
            g.PageUnit = GraphicsUnit.Millimeter;
            g.FillRectangle(new SolidBrush(Color.White), new Rectangle(0, 0, (int) width, (int) height));

            // Useful colors and brushes
            Pen p = new Pen(Color.Black, 2.0f);
            SolidBrush whiteBrush = new SolidBrush(Color.White);
            SolidBrush blackBrush = new SolidBrush(Color.Black);

            // Use antialiasing at low resolutions
            if (resolution < 300)
            {
                g.TextRenderingHint = TextRenderingHint.AntiAlias;
                g.SmoothingMode = SmoothingMode.AntiAlias;
            }
            
            // Create the bars
            int bars = 0;
            // Checks each module of the 67, drawing each run of bars as one rectangle as in the
            // EAN-13 path.
            for (int i = 0; i < PATLEN_EAN8; i++)
            {
                bars = lookahead_bars(binary_pattern, i);
                if (bars > 0)
                {
                    // Draw bar (from Utility.MarginX)
                    if (i < 3 || (i > 31 && i < 36) || (i > 63))
                    {
                        // Modules 0–2, 32–35 and 64–66 cover the start, centre and end guard bars.
                        // These are extended by half a text height so they reach down between the
                        // digits.
                        if (Utility.HumanReadable)
                        {
                            RectangleF bar = new RectangleF(Utility.MarginX + i * Utility.ModuleWidth,
                                Utility.MarginY + (height_text / 4),
                                bars * Utility.ModuleWidth,
                                Utility.ModuleHeight + height_text / 2);

                            Utility.MakeBar(g, bar, Utility.Reduction);

                            i += (bars - 1);
                            // Skips the normal-height bar below once the long version is drawn.
                            // Without HumanReadable this branch is not taken and guards are drawn
                            // at normal height.
                            continue;
                        }
                        
                    }
                    // Data bars, and guards when no text is shown, all share the same top and are
                    // ModuleHeight tall.
                    RectangleF bar2 = new RectangleF(Utility.MarginX + i * Utility.ModuleWidth,
                        Utility.MarginY + (height_text/4),
                        bars * Utility.ModuleWidth,
                        Utility.ModuleHeight);

                    Utility.MakeBar(g, bar2, Utility.Reduction);

                    i += (bars - 1);
                }
            }

            // Draw text
            if (Utility.HumanReadable)
            {
                PointF textLoc = new PointF(0, 0);
                // The "ocrb10" font starts one module further left than other fonts. Only the X
                // value is used below; DrawString takes its Y from the bar height.
                if(Utility.HumanReadableFont == "ocrb10")
                {
                    // Bigger visual font
                    textLoc.X = Utility.MarginX + 2 * Utility.ModuleWidth;
                    textLoc.Y = Utility.MarginY - (Utility.ModuleWidth) * 1;
                }
                else
                {
                    textLoc.X = Utility.MarginX + 3 * Utility.ModuleWidth;
                    textLoc.Y = Utility.MarginY - (Utility.ModuleWidth / 2);
                }

                Font textFont = new Font(Utility.HumanReadableFont, fontSize);
                
                // All 8 digits are printed below the bars, four on each side of the centre guard.
                for (int i = 0; i < 8; i++)
                {
                    String single_number = full[i].ToString();
                    g.DrawString(single_number, textFont, blackBrush,
                        new PointF(textLoc.X,
                            Utility.MarginY + Utility.ModuleHeight + 2 * Utility.ModuleWidth));

                    Utility.VectorText(single_number, textLoc.X + Utility.ModuleWidth,
                        Utility.MarginY + Utility.ModuleHeight + Utility.ModuleWidth,
                        Utility.HumanReadableFont, height_text);

                    // Digits are 6.8 modules apart, slightly under their 7-module width. After the
                    // fourth digit an extra 4.5 modules skip the centre guard. At 0.33 mm these
                    // are 2.244 mm and 1.485 mm.
                    textLoc.X += (float) (6.8 * Utility.ModuleWidth);
                    if (i == 3)
                        textLoc.X += (float) (4.5 * Utility.ModuleWidth);
                }
                textFont.Dispose();
            }

            g.Dispose();
            p.Dispose();
            whiteBrush.Dispose();
            blackBrush.Dispose();
            Utility.VectorFooter();

            return ean8bitmap;
        } // End of CreateEAN8() method

        /// <summary>
        /// Encodes 12 or 13 digits as EAN-13, with the 13th always recomputed, plus an optional
        /// add-on of 2 or 5 digits. The add-on's size and module count come from
        /// Utility.Addon.Length, while its pattern and printed digits come from the addon
        /// parameter. CodeEAN_createCode passes Utility.Addon, so the two agree.
        /// </summary>
        private Bitmap CreateEAN13(String data, String addon, float resolution)
        {
            // Add checksum
            int checksum = _checksum_ean13(data);

            // Validate data
            if (checksum == -1) return null;

            // Example: "400638133393" sums to 89, giving check value 1, so full is
            // "4006381333931".
            string full = data.Substring(0, 12) + ((char)(checksum + 48)).ToString();

            // Find bit pattern
            var binary_pattern = _bitpattern_ean13(full);
            if (binary_pattern == null) return null;
            char[] binary_addon = null;

            // Do the same for the supplementary bit pattern (if there is one)
            if (Utility.Addon.Length == 5 || Utility.Addon.Length == 2 ) // Add-on 5 or add-on 2
            {
                // _bitpattern_addon picks the 2- or 5-digit encoder by length and returns null for
                // a non-digit, which rejects the whole barcode.
                binary_addon = _bitpattern_addon(addon);
                if (binary_addon == null) return null;
            }

            // Get size of font we need (in Pt)
            float fontSize = Utility.EANFontSize * (Utility.ModuleWidth / 0.33f);
            float pointsToMM = 25.4f / 72;
            // Without human-readable text the guard extension and the add-on's downward shift both
            // become 0.
            float height_text = Utility.HumanReadable ? fontSize * pointsToMM : 0.0f;

            // Get size of bitmap (in mm)
            float width = PATLEN_EAN13 * Utility.ModuleWidth + 2 * Utility.MarginX;
            if (binary_addon != null)
            {
                // Each add-on length adds its own module count plus a gap of 3 mm at a 0.33 mm
                // module.
                if (Utility.Addon.Length == 5) // Add-on 5
                {
                    width += PATLEN_ADDON5 * Utility.ModuleWidth + 3 * (Utility.ModuleWidth / 0.33f);
                }
                if (Utility.Addon.Length == 2) // Add-on 2
                {
                    // The 2-digit add-on is 20 modules wide and uses the same scaled 3 mm gap.
                    width += PATLEN_ADDON2 * Utility.ModuleWidth + 3 * (Utility.ModuleWidth / 0.33f);
                }
            }

            float height = Utility.ModuleHeight + 2 * Utility.MarginY + height_text;

            // SVG: reset and set width and height
            Utility.VectorReset();
            Utility.VectorHeader(0, 0, width, height);

            // Get size of bitmap (in pixels)
            width *= resolution / 25.4f;
            height *= resolution / 25.4f;

            // The same pixel conversion as in CreateISBN13. The width is truncated to whole
            // pixels.
            Bitmap ean13bitmap = new Bitmap((int) width,
                       (int) height, PixelFormat.Format32bppPArgb);

            ean13bitmap.SetResolution(resolution, resolution);

            // Fill bitmap with background color
            Graphics g = Graphics.FromImage(ean13bitmap);
            g.PageUnit = GraphicsUnit.Millimeter;
            g.FillRectangle(new SolidBrush(Color.White), new Rectangle(0, 0, (int) width, (int)height));

            // Useful colors and brushes
            Pen p = new Pen(Color.Black, 2.0f);
            SolidBrush whiteBrush = new SolidBrush(Color.White);
            SolidBrush blackBrush = new SolidBrush(Color.Black);

            // Use antialiasing at low resolutions
            if (resolution < 300)
            {
                g.TextRenderingHint = TextRenderingHint.AntiAlias;
                g.SmoothingMode = SmoothingMode.AntiAlias;
            }

            // Draw pattern, clear background rectangle
            ean13pattern(g, binary_pattern, height_text);

            // Create bars and ascender/descender add-on 5 or add-on 2
            // Text will be added later
            if (binary_addon != null)
            {
                // Add-on 5 (47 modules) or add-on 2 (20 modules)
                float offset_addon_X = Utility.MarginX + PATLEN_EAN13 * Utility.ModuleWidth + 3 * (Utility.ModuleWidth / 0.33f);
                int bars = 0;

                // Picks 47 or 20 modules, so the drawing and labelling loops stop at the end of
                // the add-on pattern.
                int addonModules = Utility.Addon.Length == 5 ? PATLEN_ADDON5 : PATLEN_ADDON2;

                // The add-on bars start 3 modules plus one text height below the top margin, and
                // are shorter by half a text height, so the add-on digits fit above them.
                for (int i = 0; i < addonModules; i++)
                {
                    bars = lookahead_bars(binary_addon, i);
                    if (bars > 0)
                    {

                        RectangleF bar = new RectangleF(offset_addon_X + i * Utility.ModuleWidth,
                                   Utility.MarginY + 3 * Utility.ModuleWidth + height_text,
                                   bars * Utility.ModuleWidth,
                                   Utility.ModuleHeight - height_text / 2.0f);

                        Utility.MakeBar(g, bar, Utility.Reduction);

                        i += (bars - 1);
                    }
                }
           
            
                // Draw text
                // Add-on 5 (47 modules) or add-on 2 (20 modules)
                int j = 0;
                Font fontaddon = new Font(Utility.HumanReadableFont, fontSize);
                for (int i = 0; i < addonModules; i++)
                {
                    // With a 2-digit add-on only slots 3 and 12 fall below 20 modules, so j
                    // reaches at most 1 and never indexes past addon. These digits are drawn
                    // whether or not HumanReadable is set.
                    if (i == 3 || i == 12 || i == 21 || i == 30 || i == 39)
                    {
                        String single_number = addon[j].ToString();

                        g.DrawString(single_number, fontaddon, blackBrush,
                            new PointF(offset_addon_X + (i - 1) * Utility.ModuleWidth,
                            Utility.MarginY + 2 * Utility.ModuleWidth));

                        Utility.VectorText(single_number, offset_addon_X + (i - 1) * Utility.ModuleWidth,
                            Utility.MarginY + 2 * Utility.ModuleWidth,
                            Utility.HumanReadableFont, height_text);

                        j++;
                    }
                }
                fontaddon.Dispose();
            }

            // Draw text
            if (Utility.HumanReadable)
            {
                int offsetChevron = 0;
                if (binary_addon != null)
                {
                    offsetChevron = addon.Length;
                }
                // Only the main 13 digits and the optional chevron depend on HumanReadable; the
                // add-on digits above have already been drawn.
                ean13text(g, full, fontSize, height_text, offsetChevron);
            }

            g.Dispose();
            p.Dispose();
            whiteBrush.Dispose();
            blackBrush.Dispose();
            Utility.VectorFooter();

            return ean13bitmap;
        } // End of CreateEAN13() method

        /// <summary>
        /// Prints "ISBN " followed by data in a font two-thirds the size of the digits. It creates
        /// and disposes its own brush and font.
        /// </summary>
        private void isbntext(Graphics g, String data, float fontSize, float height_text)
        {
            String ISBN = "ISBN " + data;
            Font ISBNlabel = new Font(Utility.HumanReadableFont, fontSize*2/3);
            SolidBrush blackBrush = new SolidBrush(Color.Black);

            // With "ocrb10" each character is placed on its own, 4.2 modules apart (1.386 mm at
            // 0.33 mm). Any other font draws the string in one call.
            if (Utility.HumanReadableFont == "ocrb10")
            {
                for (int i = 0; i < ISBN.Length; i++)
                {
                    String single_letterISBN = ISBN[i].ToString();
                    g.DrawString(single_letterISBN, ISBNlabel, blackBrush,
                         new PointF(Utility.MarginX + Utility.ModuleWidth * 4.2f * i,
                             Utility.MarginY + Utility.ModuleWidth - 2 * (height_text / 3)));
                }
            }
            else
            {
                g.DrawString(ISBN, ISBNlabel, blackBrush,
                   new PointF(Utility.MarginX,
                       Utility.MarginY - 0 + Utility.ModuleWidth - 2 * (height_text / 3)));
            }
            
            // The vector label uses a Y without the ModuleWidth term the raster call adds, and a
            // text height of two-thirds of height_text to match the smaller font.
            Utility.VectorText(ISBN, Utility.MarginX,
                       Utility.MarginY - 2 * (height_text / 3),
                       Utility.HumanReadableFont, 2 * (height_text / 3));
            ISBNlabel.Dispose();
            blackBrush.Dispose();
        }

        /// <summary>
        /// Draws the 95 EAN-13 modules. Each run of '1's becomes one rectangle whose top is a
        /// quarter of a text height below the top margin. It does not clear the background; the
        /// Create methods fill it beforehand.
        /// </summary>
        private void ean13pattern(Graphics g, char[] pattern, float height_text)
        {
            int bars = 0;
            for (int i = 0; i < PATLEN_EAN13; i++)
            {
                bars = lookahead_bars(pattern, i);
                if (bars > 0)
                {
                    // Draw bar (from top)
                    if (i < 3 || (i > 44 && i < 49) || (i > 91))
                    {
                        // Modules 0–2, 45–48 and 92–94 cover the start, centre and end guard bars.
                        // These are extended by half a text height so they reach down between the
                        // printed digits.
                        RectangleF bar = new RectangleF(Utility.MarginX + i * Utility.ModuleWidth,
                            Utility.MarginY + height_text / 4,
                            bars * Utility.ModuleWidth,
                            Utility.ModuleHeight + height_text / 2);

                        Utility.MakeBar(g, bar, Utility.Reduction);
                    }
                    else
                    {
                        RectangleF bar = new RectangleF(Utility.MarginX + i * Utility.ModuleWidth,
                            Utility.MarginY + height_text / 4,
                            bars * Utility.ModuleWidth,
                            Utility.ModuleHeight);

                        Utility.MakeBar(g, bar, Utility.Reduction);
                    }

                    // Moves i past the rest of the run so no module of it is drawn twice.
                    i += (bars - 1);
                }
            }
          
        } // End of ean13pattern() method

        /// <summary>
        /// Prints the 13 digits below the bars and, if Utility.Chevron is set, a '&gt;' after them.
        /// offsetChevron is the add-on length (0, 2 or 5) and moves the '&gt;' past the add-on. Any
        /// other value leaves the '&gt;' right after the last digit with no extra shift.
        /// </summary>
        private void ean13text(Graphics g, String full, float fontSize, float height_text, int offsetChevron)
        {
            PointF textLoc = new PointF(0, 0);
            if (Utility.HumanReadableFont == "ocrb10")
            {
                // Bigger visual font
                textLoc.X = Utility.MarginX + 3 * Utility.ModuleWidth;
                textLoc.Y = Utility.MarginY - (Utility.ModuleWidth) * 1;
            }
            else
            {
                textLoc.X = Utility.MarginX + 4 * Utility.ModuleWidth;
                textLoc.Y = Utility.MarginY - (Utility.ModuleWidth / 2);
            }

            Font textFont = new Font(Utility.HumanReadableFont, fontSize);
            SolidBrush blackBrush = new SolidBrush(Color.Black);
       
            // Digit 0 is only moved into the left margin and then moved back, so digit 1 starts at
            // the first position after the start guard.
            for (int i = 0; i < 13; i++)
            {
                String single_number = full[i].ToString();
                if (i == 0)
                {
                    // The first digit is moved 4.5 mm to the left (at the nominal 0.33 mm module,
                    // scaled with ModuleWidth) into the quiet zone, then the position is restored
                    // for the second digit.
                    textLoc.X -= (float) (4.5 * (Utility.ModuleWidth / 0.33));
                    g.DrawString(single_number, textFont, blackBrush, new PointF(textLoc.X,
                        Utility.MarginY + Utility.ModuleHeight + 2 * Utility.ModuleWidth));

                    Utility.VectorText(single_number, textLoc.X + Utility.ModuleWidth,
                        Utility.MarginY + Utility.ModuleHeight + Utility.ModuleWidth,
                        Utility.HumanReadableFont, height_text);

                    textLoc.X += (float) (4.5 * (Utility.ModuleWidth / 0.33));
                }
                else
                {
                    g.DrawString(single_number, textFont, blackBrush,
                        new PointF(textLoc.X,
                            Utility.MarginY + Utility.ModuleHeight + 2 * Utility.ModuleWidth));

                    Utility.VectorText(single_number, textLoc.X + Utility.ModuleWidth,
                        Utility.MarginY + Utility.ModuleHeight + Utility.ModuleWidth,
                        Utility.HumanReadableFont, height_text);                   

                    // Digits are 6.8 modules apart. After digit 6, the last of the left half, 4.5
                    // more modules skip the centre guard.
                    textLoc.X += (float) (6.8 * Utility.ModuleWidth);
                    if(i == 6)
                        textLoc.X += (float) (4.5 * Utility.ModuleWidth);
                }
            }
            // After the loop textLoc.X is one step past the last digit. Each case adds 5 modules,
            // plus the add-on width and its gap when there is one. Example at 0.33 mm with 5
            // digits: 1.65 + 15.51 + 3 = 20.16 mm.
            if (Utility.Chevron)
            {
                switch (offsetChevron)
                {
                    case 0:
                        textLoc.X += 5 * Utility.ModuleWidth;
                        break;
                    case 2:
                        textLoc.X += 5 * Utility.ModuleWidth + PATLEN_ADDON2 * Utility.ModuleWidth + 3 * (Utility.ModuleWidth / 0.33f);
                        break;
                    case 5:
                        textLoc.X += 5 * Utility.ModuleWidth + PATLEN_ADDON5 * Utility.ModuleWidth + 3 * (Utility.ModuleWidth / 0.33f);
                        break;
                }
 
                g.DrawString(">", textFont, blackBrush, new PointF(textLoc.X,
                   Utility.MarginY + Utility.ModuleHeight + 2 * Utility.ModuleWidth));

                Utility.VectorText(">", textLoc.X + Utility.ModuleWidth,
                    Utility.MarginY + Utility.ModuleHeight + Utility.ModuleWidth,
                    Utility.HumanReadableFont, height_text);
            }
            textFont.Dispose();
            blackBrush.Dispose();
        } // End of ean13text() method

        #endregion // Reference implementation
        
        #region .NET DLL implementation

        /// <summary>
        /// Counts the run of consecutive '1' modules starting at index and stops at the first other
        /// char or at the end of the array. It returns 0 when pattern[index] is a space, so callers
        /// draw nothing there. Example: for "0110", index 1 gives 2 and index 0 gives 0.
        /// </summary>
        protected int lookahead_bars(char[] pattern, int index)
        {
            int counter = 0;
            for (int i = index; i < pattern.Length; i++)
            {
                if (pattern[i] != '1') break;
                counter++;
            }
            return counter;
        }

        /// <summary>
        /// Builds the 20-module pattern for a 2-digit add-on, or returns null unless data is
        /// exactly two digits.
        /// </summary>
        char[] _bitpattern_addon2(string data)
        {
            if (data.Length != 2) return null;
            for (int i = 0; i < data.Length; i++)
            {
                if (data[i] < '0' || data[i] > '9') return null;
            }

            int i2, j;
            char[] binary_pattern = new char[PATLEN_ADDON2];

            int[] pattern = new int[8];
            // The value modulo 4 picks the table for each digit. Example: "34" gives 34 % 4 = 2,
            // so '3' uses ean_c and '4' uses ean_a. Two digits cannot exceed 99, so Int16.Parse
            // cannot overflow.
            int check_number = Int16.Parse(data) % 4;  // 4 value, table
            int n1 = (data[0] - 48);
            int n2 = (data[1] - 48);

            switch (check_number)
            {
                // Each case copies the four widths of both digits from the chosen tables into
                // pattern[0..3] and pattern[4..7].
                case 0:     // ean_a + ean_a
                    pattern[0] = ean_a[n1, 0];
                    pattern[1] = ean_a[n1, 1];
                    pattern[2] = ean_a[n1, 2];
                    pattern[3] = ean_a[n1, 3];
                    pattern[4] = ean_a[n2, 0];
                    pattern[5] = ean_a[n2, 1];
                    pattern[6] = ean_a[n2, 2];
                    pattern[7] = ean_a[n2, 3];
                    break;
                case 1:     // ean_a + ean_c
                    pattern[0] = ean_a[n1, 0];
                    pattern[1] = ean_a[n1, 1];
                    pattern[2] = ean_a[n1, 2];
                    pattern[3] = ean_a[n1, 3];
                    pattern[4] = ean_c[n2, 0];
                    pattern[5] = ean_c[n2, 1];
                    pattern[6] = ean_c[n2, 2];
                    pattern[7] = ean_c[n2, 3];
                    break;
                case 2:     // ean_c + ean_a
                    pattern[0] = ean_c[n1, 0];
                    pattern[1] = ean_c[n1, 1];
                    pattern[2] = ean_c[n1, 2];
                    pattern[3] = ean_c[n1, 3];
                    pattern[4] = ean_a[n2, 0];
                    pattern[5] = ean_a[n2, 1];
                    pattern[6] = ean_a[n2, 2];
                    pattern[7] = ean_a[n2, 3];
                    break;
                case 3:     // ean_c + ean_c
                    pattern[0] = ean_c[n1, 0];
                    pattern[1] = ean_c[n1, 1];
                    pattern[2] = ean_c[n1, 2];
                    pattern[3] = ean_c[n1, 3];
                    pattern[4] = ean_c[n2, 0];
                    pattern[5] = ean_c[n2, 1];
                    pattern[6] = ean_c[n2, 2];
                    pattern[7] = ean_c[n2, 3];
                    break;
            }

            // Write start pattern
            binary_pattern[0] = '1';
            binary_pattern[1] = '0';
            binary_pattern[2] = '1';
            // The 4-module start pattern bar, space, bar, bar fills modules 0–3.
            binary_pattern[3] = '1';

            // Write main pattern
            int main_pointer = 4; // start at next character

            // Widths alternate space then bar, starting with a space for each digit. Every table
            // row sums to 7, so 4 + 7 + 2 + 7 fills all 20 modules exactly.
            for (i2 = 0; i2 < 8; i2++)
            {
                // Draw main pattern bars (sub-pattern)
                for (j = 0; j < pattern[i2]; j++)
                {
                    if ((i2 & 1) == 1) // Even = 0
                    {
                        binary_pattern[main_pointer] = '1';
                    }
                    else // Odd = 1
                    {
                        binary_pattern[main_pointer] = '0';
                    }

                    main_pointer++;
                }

                // Separator character
                if (i2 == 3)
                {
                    // Space then bar between the two digits. It is written only after the first
                    // digit, so nothing follows the last one.
                    binary_pattern[main_pointer] = '0';
                    binary_pattern[main_pointer + 1] = '1';
                    main_pointer += 2;
                }
            }

            return binary_pattern;
        }

        /// <summary>
        /// Chooses the encoder by length. Any length other than 2 or 5, including empty, gives
        /// null.
        /// </summary>
        char[] _bitpattern_addon(String data)
        {
            if(data.Length == 2)
                return _bitpattern_addon2(data);

            if (data.Length == 5)
                return _bitpattern_addon5(data);

            return null;
        }

        /// <summary>
        /// Builds the 47-module pattern for a 5-digit add-on, or returns null unless data is
        /// exactly five digits.
        /// </summary>
        char[] _bitpattern_addon5(string data)
        {
            if (data.Length != 5) return null;
            for (int i = 0; i < data.Length; i++)
            {
                if (data[i] < '0' || data[i] > '9') return null;
            }

            int i2, j;
            char[] binary_pattern = new char[PATLEN_ADDON5];

            // 20 entries: four widths for each of the five digits.
            int[] pattern = new int[PATLEN_ADDON2];
            int sum_odd = (data[1] - 48) + (data[3] - 48);
            int sum_even = (data[0] - 48) + (data[2] - 48) + (data[4] - 48);
            // Positions 1 and 3 are weighted 9 and positions 0, 2 and 4 are weighted 3. Example:
            // "52495" gives (2+9)×9 + (5+4+5)×3 = 99 + 42 = 141, so check_number = 1.
            int check_number = (sum_odd * 9 + sum_even * 3) % 10;

            // Write main pattern
            for (i2 = 0; i2 < 5; i2++)
            {
                int number = (data[i2] - 48);
                // ean_cc[check_number, i2] chooses ean_a (0) or ean_c (1) for each digit. With
                // check number 1 the row {1,0,1,0,0} puts digits 0 and 2 in ean_c and the rest in
                // ean_a.
                int even_odd = ean_cc[check_number, i2];

                // Write 4 digit main pattern
                for (j = 0; j < 4; j++)
                {
                    if (even_odd == 0)
                        pattern[i2 * 4 + j] = ean_a[number, j];
                    else
                        pattern[i2 * 4 + j] = ean_c[number, j];
                }
            }

            // Write start pattern
            binary_pattern[0] = '1';
            binary_pattern[1] = '0';
            binary_pattern[2] = '1';
            binary_pattern[3] = '1';

            int main_pointer = 4; // start at next character
            // The widths alternate space then bar as in the 2-digit add-on, starting right after
            // the 4-module start pattern.
            for (i2 = 0; i2 < PATLEN_ADDON2; i2++)
            {
                // Draw main pattern bars (sub-pattern)
                for (j = 0; j < pattern[i2]; j++)
                {
                    if ((i2 & 1) == 1) // Even = 0
                        binary_pattern[main_pointer] = '1';
                    else // Odd = 1
                        binary_pattern[main_pointer] = '0';

                    main_pointer++;
                }

                // Separator character
                if (i2 == 3 || i2 == 7 || i2 == 11 || i2 == 15)
                {
                    // A space then a bar follows each of the first four digits (after widths 3, 7,
                    // 11 and 15), giving 4 + 5×7 + 4×2 = 47 modules.
                    binary_pattern[main_pointer] = '0';
                    binary_pattern[main_pointer + 1] = '1';
                    main_pointer += 2;
                }
            }

            // No ending character

            return binary_pattern;
        }

        /// <summary>
        /// Turns 13 characters into the 95-module EAN-13 pattern. Only the length is checked here.
        /// Callers first pass the data through _checksum_ean13, which rejects non-digits, because a
        /// non-digit would index outside the width tables.
        /// </summary>
        char[] _bitpattern_ean13(String data)
        {
            // Validate data
            if (data.Length != 13) return null;

            // Create binary pattern
            char[] binary_pattern = new char[PATLEN_EAN13];
            // Four widths for each of the 12 digits that have bars. The leading digit is not
            // drawn; it only selects the tables below.
            int[] pattern = new int[48];

            // The leading digit selects a row of ean_p. That row's six entries decide which table
            // each of digits 1–6 uses.
            int leading_digit = data[0] - 48;
            for (int i = 1; i < 13; i++)
            {
                int number = (data[i] - 48);
                int even_odd;

                if (i < 7)
                {
                    // Example: leading digit 5 selects {0,1,1,0,0,1}, so data[1] uses ean_a,
                    // data[2] and data[3] use ean_c, data[4] and data[5] use ean_a, and data[6]
                    // uses ean_c. Leading digit 0 puts all six in ean_a.
                    even_odd = ean_p[leading_digit, i-1];
                }
                else
                {
                    // Digits 7–12 always take their widths from ean_a. They are drawn bar-first by
                    // the colour rule in the loop below.
                    even_odd = 0;
                }

                for (int j = 0; j < 4; j++)
                {
                    if (even_odd == 0) pattern[(i - 1) * 4 + j] = ean_a[number, j];
                    else pattern[(i - 1) * 4 + j] = ean_c[number, j];
                }
            }

            // Write start pattern
            binary_pattern[0] = '1';
            binary_pattern[1] = '0';
            binary_pattern[2] = '1';

            int main_pointer = 3; // start at next character

            // Expands each width into that many modules, choosing the colour from the width index
            // so colours strictly alternate within each half.
            for (int i = 0; i < 48; i++)
            {
                // Draw main pattern bars (sub-pattern)
                for (int j = 0; j < pattern[i]; j++)
                {
                    if (i < 24)
                    {
                        // In the left half, even indices are spaces and odd indices are bars, so
                        // each left digit starts with a space.
                        if ((i & 1) == 1) // Odd = 1
                            binary_pattern[main_pointer] = '1';
                        else // Even = 0
                            binary_pattern[main_pointer] = '0';
                    }
                    else
                    {
                        // In the right half the colours are swapped, so each right digit starts
                        // with a bar and uses the same widths with bar and space reversed.
                        if ((i & 1) == 1) // Even = 0
                            binary_pattern[main_pointer] = '0';
                        else // Odd = 1
                            binary_pattern[main_pointer] = '1';
                    }

                    main_pointer++;
                }

                // Separator character
                if (i == 23)
                {
                    // After the 24th width (module 45) comes the 5-module centre guard,
                    // space-bar-space-bar-space, covering modules 45–49.
                    binary_pattern[main_pointer] = '0';
                    binary_pattern[main_pointer + 1] = '1';
                    binary_pattern[main_pointer + 2] = '0';
                    binary_pattern[main_pointer + 3] = '1';
                    binary_pattern[main_pointer + 4] = '0';

                    main_pointer += 5;
                }
            }

            // The 3-module end guard fills modules 92–94. main_pointer is 92 here whenever every
            // width row sums to 7.
            binary_pattern[main_pointer] = '1';
            binary_pattern[main_pointer + 1] = '0';
            binary_pattern[main_pointer + 2] = '1';

            return binary_pattern;
        } // End of _bitpattern_ean13() method

        /// <summary>
        /// Turns 8 characters into the 67-module EAN-8 pattern. All 8 digits are drawn: the first
        /// four start with a space, the last four with a bar. As with EAN-13, only the length is
        /// checked here.
        /// </summary>
        char[] _bitpattern_ean8(String data)
        {
            // Validate data
            if (data.Length != 8) return null;

            // Create binary pattern
            char[] binary_pattern = new char[PATLEN_EAN8];
            int[] pattern = new int[56];

            for (int i = 0; i < 8; i++)
            {
                int number = (data[i] - 48);

                for (int j = 0; j < 4; j++)
                {
                    // Every digit, on either side, takes its widths from ean_a; there is no parity
                    // choice in EAN-8.
                    pattern[i * 4 + j] = ean_a[number, j];
                }
            }

            // Write start pattern
            binary_pattern[0] = '1';
            binary_pattern[1] = '0';
            binary_pattern[2] = '1';

            int main_pointer = 3; // start at next character

            // Only the first 32 entries are filled and read: 8 digits × 4 widths.
            for (int i = 0; i < 32; i++)
            {
                // Draw main pattern bars (sub-pattern)
                for (int j = 0; j < pattern[i]; j++)
                {
                    // The first 16 widths form the left half, space first; the last 16 form the
                    // right half, bar first.
                    if (i < 16)
                    {
                        if ((i & 1) == 1) // Odd = 1
                            binary_pattern[main_pointer] = '1';
                        else // Even = 0
                            binary_pattern[main_pointer] = '0';
                    }
                    else
                    {
                        if ((i & 1) == 1) // Even = 0
                            binary_pattern[main_pointer] = '0';
                        else // Odd = 1
                            binary_pattern[main_pointer] = '1';
                    }

                    main_pointer++;
                }

                // Separator character
                if (i == 15)
                {
                    binary_pattern[main_pointer] = '0';
                    binary_pattern[main_pointer + 1] = '1';
                    binary_pattern[main_pointer + 2] = '0';
                    binary_pattern[main_pointer + 3] = '1';
                    binary_pattern[main_pointer + 4] = '0';

                    main_pointer += 5;
                }
            }

            // After 3 + 28 + 5 + 28 modules, main_pointer is 64, and the end guard fills modules
            // 64–66.
            binary_pattern[main_pointer] = '1';
            binary_pattern[main_pointer + 1] = '0';
            binary_pattern[main_pointer + 2] = '1';

            return binary_pattern;
        } // End of _bitpattern_ean8() method

        /// <summary>
        /// Returns the EAN-8 check value 0–9, or -1 when the length is not 7 or 8 or any character,
        /// including an 8th, is not a digit.
        /// </summary>
        int _checksum_ean8(String data)
        {

            if (data.Length != 7 && data.Length != 8) return -1;
            int sum = 0;

            // Validate data
            for (int i = 0; i < data.Length; i++)
            {
                if (data[i] < '0' || data[i] > '9') return -1;
            }

            // Calculate checksum over the first 7 digits
            for (int i = 6; i >= 0; i--)
            {
                // Digits at even indices 0, 2, 4 and 6 are weighted 3 and the rest 1. Example:
                // "1234567" gives 3+2+9+4+15+6+21 = 60.
                int digit = (data[i] - 48);
                if ((i & 1) == 1)
                    sum += digit;
                else
                    sum += digit * 3;
            }

            // The check value brings the sum up to a multiple of 10. A sum of 60 gives 0; a sum of
            // 57 would give 3.
            int mod = sum % 10;
            if (mod != 0) return (10 - mod);

            return 0;
        } // End of _checksum_ean8() method

        /// <summary>
        /// Returns the EAN-13 check value 0–9, or -1 when the length is not 12 or 13 or any
        /// character is not a digit. A 13th character is checked for being a digit but not used in
        /// the sum.
        /// </summary>
        int _checksum_ean13(String data)
        {

            if (data.Length != 12 && data.Length != 13) return -1;
            int sum = 0;

            // Validate data
            for (int i = 0; i < data.Length; i++)
            {
                if (data[i] < '0' || data[i] > '9') return -1;
            }

            // Calculate checksum over the first 12 digits
            for (int i = 11; i >= 0; i--)
            {
                // Digits at odd indices are weighted 3 and digits at even indices 1, which is the
                // reverse of the EAN-8 weights. Example: "400638133393" gives 20 + 23×3 = 89.
                int digit = (data[i] - 48);
                if ((i & 1) == 1)
                    sum += digit * 3;
                else
                    sum += digit;
            }

            // Example: a sum of 89 leaves 9, so the check value is 10 - 9 = 1. A sum of 93 leaves
            // 3, giving 7.
            int mod = sum % 10;
            if (mod != 0) return (10 - mod);

            return 0;
        } // End of _checksum_ean13() method

        /// <summary>
        /// Returns the module pattern alone, without drawing. It returns null when Utility.Eval is
        /// set. The data is passed on with no digit or check-digit step, so it must already be 13
        /// digits with its check digit.
        /// </summary>
        public char[] bitpattern_ean13(String dataToEncode)
        {
            if (Utility.Eval)
                return null;

            return _bitpattern_ean13(dataToEncode);
        } // End of bitpattern_ean13() method

        /// <summary>
        /// Returns the EAN-8 module pattern alone, or null when Utility.Eval is set. The data must
        /// already be 8 digits including the check digit.
        /// </summary>
        public char[] bitpattern_ean8(String dataToEncode)
        {
            if (Utility.Eval)
                return null;

            return _bitpattern_ean8(dataToEncode);
        } // End of bitpattern_ean8() method
        
        #endregion // .NET DLL implementation

        #region Patterns

        /// <summary>
        /// Four run widths per digit, in modules, each row summing to 7. The encoders read a row
        /// space-first for left-half digits and bar-first for right-half digits. Example: row 0
        /// {3,2,1,1} drawn space-first is 0001101.
        /// </summary>
        int[,] ean_a = { { 3, 2, 1, 1 }, // 0
                         { 2, 2, 2, 1 }, // 1
                         { 2, 1, 2, 2 }, // 2
                         { 1, 4, 1, 1 }, // 3
                         { 1, 1, 3, 2 }, // 4
                         { 1, 2, 3, 1 }, // 5
                         { 1, 1, 1, 4 }, // 6
                         { 1, 3, 1, 2 }, // 7
                         { 1, 2, 1, 3 }, // 8
                         { 3, 1, 1, 2 } }; // 9

        /// <summary>
        /// The second width table, also four widths per digit summing to 7. It is used for
        /// left-half EAN-13 digits whose ean_p entry is 1 and for add-on digits whose ean_cc entry
        /// or case selects it.
        /// </summary>
        int[,] ean_c = { { 1, 1, 2, 3 }, // 0
                         { 1, 2, 2, 2 }, // 1
                         { 2, 2, 1, 2 }, // 2
                         { 1, 1, 4, 1 }, // 3
                         { 2, 3, 1, 1 }, // 4
                         { 1, 3, 2, 1 }, // 5
                         { 4, 1, 1, 1 }, // 6
                         { 2, 1, 3, 1 }, // 7
                         { 3, 1, 2, 1 }, // 8
                         { 2, 1, 1, 3 } }; // 9

        // Checkdigit encodings based on leading digit
        int[,] ean_p = { { 0, 0, 0, 0, 0, 0 }, // 0
                       { 0, 0, 1, 0, 1, 1 }, // 1
                       { 0, 0, 1, 1, 0, 1 }, // 2
                       { 0, 0, 1, 1, 1, 0 }, // 3
                       { 0, 1, 0, 0, 1, 1 }, // 4
                       { 0, 1, 1, 0, 0, 1 }, // 5
                       { 0, 1, 1, 1, 0, 0 }, // 6
                       { 0, 1, 0, 1, 0, 1 }, // 7
                       { 0, 1, 0, 1, 1, 0 }, // 8
                       { 0, 1, 1, 0, 1, 0 } }; // 9

        // Number set changing for Add-on 5
        // Odd/Even (0 = Odd, 1 = Even) parity encoding for add-on 5 barcode.
        int[,] ean_cc = { { 1, 1, 0, 0, 0 }, // 0
                        { 1, 0, 1, 0, 0 }, // 1
                        { 1, 0, 0, 1, 0 }, // 2
                        { 1, 0, 0, 0, 1 }, // 3
                        { 0, 1, 1, 0, 0 }, // 4
                        { 0, 0, 1, 1, 0 }, // 5
                        { 0, 0, 0, 1, 1 }, // 6
                        { 0, 1, 0, 1, 0 }, // 7
                        { 0, 1, 0, 0, 1 }, // 8
                        { 0, 0, 1, 0, 1 }, // 9
        };

        #endregion // Patterns
    } // End of class CodeEAN
} // End of namespace Dratara.Reference
