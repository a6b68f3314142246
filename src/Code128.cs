/*
 * Turns an input string into a Code 128 barcode, either plain or in GS1 form, and draws it into a
 * bitmap while mirroring the drawing to Utility's vector output. The text first goes through
 * Utility.processTilde, or through processParens when Utility.Gs1 is set. The result is a byte
 * buffer in which printable characters, control characters and command values such as FNC1 share
 * one byte range. getPattern turns that buffer into codewords, switching among sets A, B and C by
 * looking ahead, appends a modulo-103 check codeword and expands every codeword into '1' bar and
 * '0' space modules. Code128_createCode then lays the modules out in millimetres, draws the bars
 * and can centre a readable text line under them. Sizes, margins, fonts and flags all come from
 * the shared Utility state, so that state must be set before drawing.
 */
using System;
using System.Text;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace Dratara.Reference
{
	/// <summary>
	/// Command codes (SHIFT, CODE_A/B/C, FNC1 to FNC3, start and stop) sit at 128 and above, past
	/// DEL, so they cannot collide with 7-bit input characters. CODE_B shares 132 with FNC4_B, and
	/// CODE_A shares 133 with FNC4_A.
	/// </summary>
	public class Code128
	{
		/* Code 128 character encodation */
		private const int 
			NUL=0 , SOH=1 , STX=2, ETX=3 ,
			EOT=4 , ENQ=5 , ACK=6, BEL=7 ,
			BS=8,   HT=9 ,  LF=10, VT=11 ,
			FF=12 ,  CR=13 , SO=14 , SI =15 ,
			DLE=16,  DC1=17, DC2=18, DC3=19 ,
			DC4=20,  NAK=21 , SYN=22, ETB=23 ,
			CAN=24, EM=25 ,  SUB=26, ESC=27 ,
			FS=28 ,  GS=29 , RS=30 , US = 31 ,
			DEL=127 ,    FNC3=128 , FNC2=129 , SHIFT=130 ,
			CODE_C=131 , CODE_B=132,
			FNC4_B=132 , CODE_A=133 , FNC4_A=133 ,
			START_A=135 , START_B=136 , START_C=137 , STOP=138 ;

		/// <summary>
		/// Public so callers can put this byte straight into data. processParens writes it between
		/// GS1 fields, and getPattern emits it as the FNC1 codeword wherever it meets it in any
		/// set. In GS1 mode getPattern also places it right after the start codeword.
		/// </summary>
		public const int FNC1=134;

		/* Values for character widths, based on the bitpattern table*/
		private byte[,] c128_bp = 
			{{32,	32,	0,	2,	1,	2,	2,	2,	2},
			{33,	33,	1,	2,	2,	2,	1,	2,	2},
			{34,	34,	2,	2,	2,	2,	2,	2,	1},
			{35,	35,	3,	1,	2,	1,	2,	2,	3},
			{36,	36,	4,	1,	2,	1,	3,	2,	2},
			{37,	37,	5,	1,	3,	1,	2,	2,	2},
			{38,	38,	6,	1,	2,	2,	2,	1,	3},
			{39,	39,	7,	1,	2,	2,	3,	1,	2},
			{40,	40,	8,	1,	3,	2,	2,	1,	2},
			{41,	41,	9,	2,	2,	1,	2,	1,	3},
			{42,	42,	10,	2,	2,	1,	3,	1,	2},
			{43,	43,	11,	2,	3,	1,	2,	1,	2},
			{44,	44,	12,	1,	1,	2,	2,	3,	2},
			{45,	45,	13,	1,	2,	2,	1,	3,	2},
			{46,	46,	14,	1,	2,	2,	2,	3,	1},
			{47,	47,	15,	1,	1,	3,	2,	2,	2},
			{48,	48,	16,	1,	2,	3,	1,	2,	2},
			{49,	49,	17,	1,	2,	3,	2,	2,	1},
			{50,	50,	18,	2,	2,	3,	2,	1,	1},
			{51,	51,	19,	2,	2,	1,	1,	3,	2},
			{52,	52,	20,	2,	2,	1,	2,	3,	1},
			{53,	53,	21,	2,	1,	3,	2,	1,	2},
			{54,	54,	22,	2,	2,	3,	1,	1,	2},
			{55,	55,	23,	3,	1,	2,	1,	3,	1},
			{56,	56,	24,	3,	1,	1,	2,	2,	2},
			{57,	57,	25,	3,	2,	1,	1,	2,	2},
			{58,	58,	26,	3,	2,	1,	2,	2,	1},
			{59,	59,	27,	3,	1,	2,	2,	1,	2},
			{60,	60,	28,	3,	2,	2,	1,	1,	2},
			{61,	61,	29,	3,	2,	2,	2,	1,	1},
			{62,	62,	30,	2,	1,	2,	1,	2,	3},
			{63,	63,	31,	2,	1,	2,	3,	2,	1},
			{64,	64,	32,	2,	3,	2,	1,	2,	1},
			{65,	65,	33,	1,	1,	1,	3,	2,	3},
			{66,	66,	34,	1,	3,	1,	1,	2,	3},
			{67,	67,	35,	1,	3,	1,	3,	2,	1},
			{68,	68,	36,	1,	1,	2,	3,	1,	3},
			{69,	69,	37,	1,	3,	2,	1,	1,	3},
			{70,	70,	38,	1,	3,	2,	3,	1,	1},
			{71,	71,	39,	2,	1,	1,	3,	1,	3},
			{72,	72,	40,	2,	3,	1,	1,	1,	3},
			{73,	73,	41,	2,	3,	1,	3,	1,	1},
			{74,	74,	42,	1,	1,	2,	1,	3,	3},
			{75,	75,	43,	1,	1,	2,	3,	3,	1},
			{76,	76,	44,	1,	3,	2,	1,	3,	1},
			{77,	77,	45,	1,	1,	3,	1,	2,	3},
			{78,	78,	46,	1,	1,	3,	3,	2,	1},
			{79,	79,	47,	1,	3,	3,	1,	2,	1},
			{80,	80,	48,	3,	1,	3,	1,	2,	1},
			{81,	81,	49,	2,	1,	1,	3,	3,	1},
			{82,	82,	50,	2,	3,	1,	1,	3,	1},
			{83,	83,	51,	2,	1,	3,	1,	1,	3},
			{84,	84,	52,	2,	1,	3,	3,	1,	1},
			{85,	85,	53,	2,	1,	3,	1,	3,	1},
			{86,	86,	54,	3,	1,	1,	1,	2,	3},
			{87,	87,	55,	3,	1,	1,	3,	2,	1},
			{88,	88,	56,	3,	3,	1,	1,	2,	1},
			{89,	89,	57,	3,	1,	2,	1,	1,	3},
			{90,	90,	58,	3,	1,	2,	3,	1,	1},
			{91,	91,	59,	3,	3,	2,	1,	1,	1},
			{92,	92,	60,	3,	1,	4,	1,	1,	1},
			{93,	93,	61,	2,	2,	1,	4,	1,	1},
			{94,	94,	62,	4,	3,	1,	1,	1,	1},
			{95,	95,	63,	1,	1,	1,	2,	2,	4},
			{0,	96,	64,	1,	1,	1,	4,	2,	2},
			{1,	97,	65,	1,	2,	1,	1,	2,	4},
			{2,	98,	66,	1,	2,	1,	4,	2,	1},
			{3,	99,	67,	1,	4,	1,	1,	2,	2},
			{4,	100,	68,	1,	4,	1,	2,	2,	1},
			{5,	101,	69,	1,	1,	2,	2,	1,	4},
			{6,	102,	70,	1,	1,	2,	4,	1,	2},
			{7,	103,	71,	1,	2,	2,	1,	1,	4},
			{8,	104,	72,	1,	2,	2,	4,	1,	1},
			{9,	105,	73,	1,	4,	2,	1,	1,	2},
			{10,	106,	74,	1,	4,	2,	2,	1,	1},
			{11,	107,	75,	2,	4,	1,	2,	1,	1},
			{12,	108,	76,	2,	2,	1,	1,	1,	4},
			{13,	109,	77,	4,	1,	3,	1,	1,	1},
			{14,	110,	78,	2,	4,	1,	1,	1,	2},
			{15,	111,	79,	1,	3,	4,	1,	1,	1},
			{16,	112,	80,	1,	1,	1,	2,	4,	2},
			{17,	113,	81,	1,	2,	1,	1,	4,	2},
			{18,	114,	82,	1,	2,	1,	2,	4,	1},
			{19,	115,	83,	1,	1,	4,	2,	1,	2},
			{20,	116,	84,	1,	2,	4,	1,	1,	2},
			{21,	117,	85,	1,	2,	4,	2,	1,	1},
			{22,	118,	86,	4,	1,	1,	2,	1,	2},
			{23,	119,	87,	4,	2,	1,	1,	1,	2},
			{24,	120,	88,	4,	2,	1,	2,	1,	1},
			{25,	121,	89,	2,	1,	2,	1,	4,	1},
			{26,	122,	90,	2,	1,	4,	1,	2,	1},
			{27,	123,	91,	4,	1,	2,	1,	2,	1},
			{28,	124,	92,	1,	1,	1,	1,	4,	3},
			{29,	125,	93,	1,	1,	1,	3,	4,	1},
			{30,	126,	94,	1,	3,	1,	1,	4,	1},
			{31,	127,	95,	1,	1,	4,	1,	1,	3},
			{128,	128,	96,	1,	1,	4,	3,	1,	1},
			{129,	129,	97,	4,	1,	1,	1,	1,	3},
			{130,	130,	98,	4,	1,	1,	3,	1,	1},
			{131,	131,	99,	1,	1,	3,	1,	4,	1},
			{132,	132,	132, 1,	1,	4,	1,	3,	1},
			{133,	133,	133, 3,	1,	1,	1,	4,	1},
			{134,	134,	134, 4,	1,	1,	1,	3,	1},
			{135,	135,	135, 2,	1,	1,	4,	1,	2},
			{136,	136,	136, 2,	1,	1,	2,	1,	4},
			{137,	137,	137, 2,	1,	1,	2,	3,	2}};

		/* The stop pattern */
		private byte[] c128_stop= {2,3,3,1,1,1,2};

		/// <summary>
		/// Upper limit on the input length in bytes after tilde or parenthesis processing; both
		/// _bitpattern methods return null above it, so the drawing method returns null too.
		/// </summary>
		private const int MAX_C128 =100 ;

		/// <summary>
		/// Returns null when no pattern can be built, for example for empty input or input over
		/// MAX_C128 bytes. resolution is in dots per inch and is used both for the pixel size and
		/// for the bitmap's stored resolution.
		/// </summary>
		public Bitmap Code128_createCode(float resolution)
		{  char[]  pattern;
			if (!Utility.Gs1) {
				pattern = _bitpattern_c128(Utility.DataToEncode);
			} else {
				pattern = _bitpattern_c128gs1(Utility.DataToEncode);
			}
			if (pattern == null) {return null;}
			// Extra height below the bars for the readable line, scaled from HumanReadableSize; it
			// is zero when no text is printed, so the height then covers only bars and margins.
			float txtspace = (Utility.HumanReadable ? ((0.35277778f)*Utility.HumanReadableSize) : 0);

			// Width is one ModuleWidth per module plus MarginX on each side; height is
			// ModuleHeight plus MarginY on each side plus the text space, all in millimetres.
			float imgwidth = pattern.Length * Utility.ModuleWidth + 2*Utility.MarginX;
			float imgheight= Utility.ModuleHeight + 2 * Utility.MarginY + txtspace;

			// The vector output is restarted and given its header in millimetres before the same
			// sizes are converted to pixels below, so vector and bitmap share one layout.
			Utility.VectorReset();
			Utility.VectorHeader(0,0,imgwidth,imgheight);
		
			// Converts millimetres to pixels at 25.4 mm per inch. Example: the data "A" gives 46
			// modules (start, character, check, each 11, plus a 13-module stop). With ModuleWidth
			// 0.3 and MarginX 2 that is 17.8 mm, which at 300 dpi is 210.2 pixels, truncated to
			// 210 when the bitmap is created.
			imgwidth *= resolution/25.4f;
			imgheight *= resolution/25.4f;
		
			Bitmap bm = new Bitmap((int)imgwidth, (int)imgheight, PixelFormat.Format32bppPArgb);
			// Setting the bitmap's resolution together with PageUnit Millimeter lets every later
			// drawing call use the same millimetre coordinates as the layout above.
			bm.SetResolution (resolution, resolution);
			Graphics dc = Graphics.FromImage(bm);
			dc.PageUnit = GraphicsUnit.Millimeter;
			// The 32bpp PArgb bitmap starts transparent, so the background is painted white before
			// bars are drawn.
			dc.FillRectangle(new SolidBrush(Color.White), new Rectangle(0,0,(int) imgwidth, (int) imgheight));
		
			Pen blackPen = new Pen (Color.FromArgb (0,0,0),2);
			Brush whiteBrush = new SolidBrush(Color.FromArgb (255,255,255));
			Brush blackBrush = new SolidBrush(Color.FromArgb (0,0,0));
		
			if (resolution < 300) {
				dc.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
				dc.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
			}

			// Each run of adjacent '1' modules becomes one rectangle, so a bar three modules wide
			// is drawn once rather than as three touching strips. Example: for "1101" it draws a
			// two-module bar at MarginX and a one-module bar at MarginX + 3*ModuleWidth.
			int patternwidth=0;
			for (int j = 0; j<pattern.Length; j++) {
				patternwidth = lookahead_bars (pattern, j);
				if (patternwidth > 0) {
					RectangleF rect = new RectangleF (Utility.MarginX + j*Utility.ModuleWidth, 
						Utility.MarginY, 
						patternwidth * Utility.ModuleWidth, 
						Utility.ModuleHeight);

					Utility.MakeBar (dc, rect, Utility.Reduction);
					// Moves j to the last module of the run; the loop's own increment then lands
					// on the space after it, which lookahead_bars reports as width 0.
					j += patternwidth - 1;
				}
			}

			// The text is rebuilt from processTilde output even in GS1 mode, not from the
			// processParens output used for the bars. Only bytes 32 to 126 are kept, so FNC1 and
			// all other command or control bytes vanish from the printed line.
			if (Utility.HumanReadable) {
				byte[] chars=Utility.processTilde(Utility.DataToEncode);
				byte[] prbuf=new byte[chars.Length];
				int pi=0;
				for (int i=0;i<chars.Length;++i)
					if (chars[i]>=32 && chars[i]<=126)
						prbuf[pi++]=chars[i];

				string s=new System.Text.ASCIIEncoding().GetString(prbuf,0,pi);
				Font f=new System.Drawing.Font(Utility.HumanReadableFont,Utility.HumanReadableSize);
				SizeF strsize=dc.MeasureString(s,f);
				// Centres the text over the full image width; when the text is wider than the
				// image, xstart goes negative and the text runs past both edges.
				float xstart=(pattern.Length * Utility.ModuleWidth + 2*Utility.MarginX-strsize.Width)/2;
				dc.DrawString(s, f, blackBrush, new System.Drawing.PointF(xstart,Utility.MarginY+Utility.ModuleHeight));
				// The same text and position go to the vector output, with txtspace as its height.
				Utility.VectorText(s, xstart, Utility.MarginY+Utility.ModuleHeight, Utility.HumanReadableFont, txtspace);
				f.Dispose();
			}
			// The Graphics object is released before MakeEval receives the finished bitmap.
			// VectorFooter closes the vector output that VectorHeader opened.
			dc.Dispose();
			blackPen.Dispose();
			whiteBrush.Dispose();
			blackBrush.Dispose();
			Utility.MakeEval(bm);
			Utility.VectorFooter();
			return bm;
		}

		/* Number of consecutive bars ('1') starting at the given position */
		protected int lookahead_bars(char[] pattern, int index)
		{
			// Returns 0 when pattern[index] is '0'. It stops at the end of the array, so a bar
			// ending the pattern, such as the stop pattern's final two modules, is still counted.
			int l = 0;
			for(int i = index; i < pattern.Length; i++)
			{
				if(pattern[i] != '1')
					break;
				l++;
			}
			return l;
		}

		#region c128_support
		/// <summary>
		/// Number of rows in c128_bp scanned by the lookup methods; their column-1 values run 32 to
		/// 137.
		/// </summary>
		const int 
			CODEWORDS=106;

		/* GS1 application identifiers */
		public struct GS1ID
		{
			/// <summary>
			/// Only id and var are read in this class, both by isVariableField; names,
			/// descriptions, position and maxlen are carried but not used here.
			/// </summary>
			public GS1ID(string id, string name1, string name2, string desc1, string desc2, int var, int position, byte maxlen) {
				this.id = id;
				this.name1 = name1;
				this.name2 = name2;
				this.desc1 = desc1;
				this.desc2 = desc2;
				this.var = var;
				this.position = position;
				this.maxlen = maxlen;
			}
			public string id;
			public string name1;		// German version
			public string name2;		// English version
			public string desc1;
			public string desc2;
			public int var;		//  true if field has variable len
			// ignored
			public int position;		// 2,3,4
			public byte maxlen;	//  maximum len of field
			//  ignored
		};

		/// <summary>
		/// Must equal the number of entries in ids, because isVariableField scans exactly this
		/// many. A smaller value skips entries at the end, and a larger one indexes past the array.
		/// </summary>
		const int GS1IDS=130;

		/// <summary>
		/// Four-digit ids starting with 3 are stored with 'x' as their last character, because
		/// isVariableField rewrites the fourth digit to 'x' before comparing. var 1 marks fields
		/// that need an FNC1 before the next field.
		/// </summary>
		private GS1ID[] ids = 
			{
				new GS1ID ("00",    "NVE",           "SSCE",         "Nummer der Versandeinheit (NVE)",                  "Serial Shipping Container Code (SSCC)",           0, 2, 18),
				new GS1ID ("01",    "EAN",           "GTIN",         "EAN der Handelseinheit",                           "Shipping Container Code",                          0, 2, 14),
				new GS1ID ("02",    "ENTH. EAN",     "CONTENT",      "EAN enthaltenen Einheit",                          "Contained EAN",                                    0, 2, 14),
				new GS1ID ("10",    "CHARGE/LOS",    "BATCH/LOT",    "Losnummer/Chargennummer",                          "Batch Number(s)",                                  1, 2, 20),
				new GS1ID ("11",    "PROD. DAT.",    "PROD. DATE",   "Herstellungsdatum (JJMMTT)",                       "Production Date (YYMMDD)",                         0, 2, 6),
				new GS1ID ("12",    "FÄLL. DAT.",    "DUE DATE",     "Fälligkeitsdatum (JJMMTT)",                        "Due Date (YYMMDD)",                                0, 2, 6),
				new GS1ID ("13",    "PACK. DAT.",    "PACK. DATE",   "Packdatum (JJMMTT)",                               "Packaging Date (YYMMDD)",                          0, 2, 6),
				new GS1ID ("15",    "MHD",           "BEST BEFORE",  "Mindesthaltbarkeitssdatum (JJMMTT)",               "Sell By Date (YYMMDD)",                            0, 2, 6),
				new GS1ID ("17",    "VERF. DAT.",    "USE BY",       "Verfallsdatum (JJMMTT)",                           "Expiration Date (YYMMDD)",                         0, 2, 6),
				
				new GS1ID ("20",    "VARIANTE",      "VARIANT",      "Produktvariante",                                  "Product Variant",                                  0, 2, 2),
				new GS1ID ("21",    "SERIE NR.",     "SERIAL",       "Seriennummer",                                     "Serial Number",                                    1, 2, 20),
				new GS1ID ("22",    "HIBCC",         "HIBCC",        "HIBCC",                                            "Health Industry Business Communications Council (HIBCC)",  1, 2, 29),
				new GS1ID ("23",    "",              "",             "< entfallen >",                                    "< obsolete >",                                     1, 3, 19),
				new GS1ID ("240",   "PROD. INFO",    "PROD. INFO",   "Zusätzliche Produktinformation",                   "Additional Product Identification",                1, 3, 30),
				new GS1ID ("241",   "TEILE NR.",     "PART NO.",     "Kundenteilenummer",                                "Cust. Part Number",                                1, 3, 30),
				new GS1ID ("250",   "SERIEN NR. (2)", "SERIAL NO. (2)", "Seriennummer eines integrierten Bauteils",             "Second Serial Number",                             1, 3, 30),
				new GS1ID ("251",   "REF.",          "REF.",         "Quellenreferenz",                                  "Reference",                                        1, 3, 30),
				new GS1ID ("253",   "EAN DOK.",      "EAN DOC.",     "EAN Identnummer für Dokumente",                    "EAN Number for Documents",                         1, 3, 30),
				new GS1ID ("254",   "ILN ERW.",      "GLN EXT.",     "ILN Erweiterungskomponente",                       "GLN Extension",                                    1, 3, 20),
				new GS1ID ("30",    "STUECK (EAN)",  "VAR. COUNT",   "Menge in Stück (mengenvariable Handelseinheit)",   "Quantity Each",                                    1, 2, 8),
                                                                                                                          
				new GS1ID ("310x",  "NET. GEW. (kg)", "NET WEIGHT (kg)", "Nettogewicht, Kilogramm (mengenvariable Handelseinheit)", "Net Weight (Kilograms)",               0, 4, 6),
				new GS1ID ("311x",  "LÄNGE (EAN)",   "LENGTH",      "Länge oder 1. Dimension, Meter (mengenvariable Handelseinheit)",     "Length, Meter",       0, 4, 6),
				new GS1ID ("312x",  "BREITE (EAN)",  "WIDTH",      "Breite, Durchmesser oder 2. Dimension, Meter (mengenvariable Handelseinheit)", "Width or Diameter, Meter", 0, 4, 6),
				new GS1ID ("313x",  "HÖHE (EAN)",    "HEIGHT",      "Höhe oder 3. Dimension, Meter (mengenvariable Handelseinheit)", "Height, Meter", 0, 4, 6),
				new GS1ID ("314x",  "FLÄCHE (EAN)",  "AREA", "Fläche, Quadratmeter (mengenvariable Handelseinheit)", "Area, Square Meters",  0, 4, 6), 
				new GS1ID ("315x",  "NET. VOL. (EAN), ltr.", "VOLUME (ltr)", "(Netto-) Volumen, Liter (mengenvariable Handelseinheit)", "Volume, Liters", 0, 4, 6),
				new GS1ID ("316x",  "NET. VOL. (EAN), m3",   "VOLUME (m3)", "(Netto-) Volumen, Kubikmeter (mengenvariable Handelseinheit)", "Volume, Cubic Meters", 0, 4, 6),
				new GS1ID ("320x",  "GEW.",          "WEIGHT",      "Nettogewicht, Pfund (mengenvariable Handelseinheit)", "Net Weight (pounds)", 0, 4, 6),
				new GS1ID ("321x",  "LÄNGE",         "LENGTH (in.)",       "Länge oder 1. Dimension, Inch (mengenvariable Handelseinheit)", "Length, Inches", 0, 4, 6),
				new GS1ID ("322x",  "LÄNGE",         "LENGTH (ft.)", "Länge oder 1. Dimension, Feet (mengenvariable Handelseinheit)", "Length, Feet", 0, 4, 6),
				new GS1ID ("323x",  "LÄNGE",         "LENGTH (yd.)", "Länge oder 1. Dimension, Yard (mengenvariable Handelseinheit)", "Length, Yards", 0, 4, 6),
				new GS1ID ("324x",  "BREITE",        "WIDTH (in.)", "Breite, Durchmesser oder 2. Dimension, Inch (mengenvariable Handelseinheit)", "Width or Diameter, Inch", 0, 4, 6),
				new GS1ID ("325x",  "BREITE",        "WIDTH (ft.)", "Breite, Durchmesser oder 2. Dimension, Feet (mengenvariable Handelseinheit)", "Width or Diameter, Feet", 0, 4, 6),
				new GS1ID ("326x",  "BREITE",        "WIDTH (yd.)", "Breite, Durchmesser oder 2. Dimension, Yard (mengenvariable Handelseinheit)", "Width or Diameter, Yard", 0, 4, 6),
				new GS1ID ("327x",  "HÖHE",          "HEIGHT (in.)", "Höhe oder 3. Dimension, Inch (mengenvariable Handelseinheit)", "Height, Inch", 0, 4, 6),
				new GS1ID ("328x",  "HÖHE",          "HEIGHT (ft.)", "Höhe oder 3. Dimension, Feet (mengenvariable Handelseinheit)", "Height, Feet", 0, 4, 6),
				new GS1ID ("329x",  "HÖHE",          "HEIGHT (yd.)", "Höhe oder 3. Dimension, Yard (mengenvariable Handelseinheit)", "Height, Yard", 0, 4, 6),
				new GS1ID ("330x",  "BRUT. GEW. (kg)", "GROSS WEIGHT (kg)", "Bruttogewicht, Kilogramm", "Container Gross Weight (Kilograms)", 0, 4, 6),
				new GS1ID ("331x",  "LÄNGE log",     "LENGTH (log)", "Länge oder 1. Dimension, Meter", "Container Length, Meter", 0, 4, 6),
				new GS1ID ("332x",  "BREITE log",    "WIDTH (log)", "Breite, Durchmesser oder 2. Dimension, Meter", "Container Width or Diameter, Meter", 0, 4, 6),
				new GS1ID ("333x",  "HÖHE log",      "HEIGHT (log)", "Höhe oder 3. Dimension, Meter", "Container Height, Meter", 0, 4, 6),
				new GS1ID ("334x",  "FLÄCHE log",    "AREA log", "Fläche, Quadratmeter", "Container Area, Square Meters", 0, 4, 6), 
				new GS1ID ("335x",  "VOL. (ltr.) log", "VOLUME (log)", "(Brutto-) Volumen, Liter", "Container Gross Volume, Liters",0, 4, 6),
				new GS1ID ("336x",  "VOL. (m3)",     "VOLUME (log)", "(Brutto-) Volumen, Kubikmeter", "Container Gross Volume, Cubic Meters", 0, 4, 6),
				new GS1ID ("337x",  "KG / M2",       "KG / M2",      "Kilogramm je Quadratmeter", "Kilograms per Square Meters", 0, 4, 6),
				new GS1ID ("340x",  "GEWICHT",       "WEIGHT (lbs.)", "Bruttogewicht, Pfund", "Container Gross Gross Weight (Pounds)", 0, 4, 6),
				new GS1ID ("341x",  "LÄNGE",         "LENGTH (in.)", "Länge oder 1. Dimension, Inch", "Container Length, Inch", 0, 4, 6),
				new GS1ID ("342x",  "LÄNGE",         "LENGTH (ft.)", "Länge oder 1. Dimension, Feet", "Container Length, Feet", 0, 4, 6),
				new GS1ID ("343x",  "LÄNGE",         "LENGTH (yd.)", "Länge oder 1. Dimension, Yard", "Container Length, Yard", 0, 4, 6),
				new GS1ID ("344x",  "BREITE",        "WIDTH (in.)", "Breite, Durchmesser oder 2. Dimension, Inch", "Container Width or Diameter, Inch", 0, 4, 6),
				new GS1ID ("345x",  "BREITE",        "WIDTH (ft.)", "Breite, Durchmesser oder 2. Dimension, Feet", "Container Width or Diameter, Feet", 0, 4, 6),
				new GS1ID ("346x",  "BREITE",        "WIDTH (yd.)", "Breite, Durchmesser oder 2. Dimension, Yard", "Container Width or Diameter, Yard", 0, 4, 6),
				new GS1ID ("347x",  "HÖHE",          "HEIGHT (in.)", "Höhe oder 3. Dimension, Inch", "Container Height, Inch", 0, 4, 6),
				new GS1ID ("348x",  "HÖHE",          "HEIGHT (ft.)", "Höhe oder 3. Dimension, Feet", "Container Height, Feet", 0, 4, 6),
				new GS1ID ("349x",  "HÖHE",          "HEIGHT (yd.)", "Höhe oder 3. Dimension, Yard", "Container Height, Yard", 0, 4, 6),
				new GS1ID ("350x",  "FLÄCHE",        "AREA (sq.in.)", "Fläche, Quadratzoll (mengenvariable Handelseinheit)", "Area, Square Inches", 0, 4, 6),
				new GS1ID ("351x",  "FLÄCHE",        "AREA (sq.ft.)", "Fläche, Quadratfuss (mengenvariable Handelseinheit)", "Area, Square Feet", 0, 4, 6),
				new GS1ID ("352x",  "FLÄCHE",        "AREA (sq.yd.)", "Fläche, Quadratyards (mengenvariable Handelseinheit)", "Area, Square Yards", 0, 4, 6),
				new GS1ID ("353x",  "FLÄCHE",        "AREA (sq.in.)", "Fläche, Quadratzoll", "Container Area, Square Inches", 0, 4, 6),
				new GS1ID ("354x",  "FLÄCHE",        "AREA (sq.ft.)", "Fläche, Quadratfuss", "Container Area, Square Feet", 0, 4, 6),
				new GS1ID ("355x",  "FLÄCHE",        "AREA (sq.yd.)", "Fläche, Quadratyards", "Container Area, Square Yards", 0, 4, 6),
				new GS1ID ("356x",  "GEWICHT",       "WEIGHT (oz.)", "Nettogewicht, Unzen (mengenvariable Handelseinheit)", "Net Weight (Troy Ounces)", 0, 4, 6),
				new GS1ID ("360x",  "VOLUMEN",       "VOLUME (qt.)", "(Netto-) Volumen, Quarts (mengenvariable Handelseinheit)", "Volume, Quarts", 0, 4, 6),
				new GS1ID ("361x",  "VOLUMEN",       "VOLUME (gal.)", "(Netto-) Volumen, Gallonen (mengenvariable Handelseinheit)", "Volume, Gallons", 0, 4, 6),
				new GS1ID ("362x",  "VOLUMEN",       "VOLUME (qt.)", "(Brutto-) Volumen, Quarts", "Container Gross Volume, Quarts", 0, 4, 6),
				new GS1ID ("363x",  "VOLUMEN",       "VOLUME (gal.)", "(Brutto-) Volumen, Gallonen", "Container Gross Volume, Gallons", 0, 4, 6),
				new GS1ID ("364x",  "VOLUMEN",       "VOLUME (cu.in.)", "(Netto-) Volumen, Kubikzoll (mengenvariable Handelseinheit)", "Volume, Cubic Inches", 0, 4, 6),
				new GS1ID ("365x",  "VOLUMEN",       "VOLUME (cu.ft.)", "(Netto-) Volumen, Kubikfuss (mengenvariable Handelseinheit)", "Volume, Cubic Feet", 0, 4, 6),
				new GS1ID ("366x",  "VOLUMEN",       "VOLUME (cu.yd.)", "(Netto-) Volumen, Kubikyards (mengenvariable Handelseinheit)", "Volume, Cubic Yards", 0, 4, 6),
				new GS1ID ("367x",  "VOLUMEN",       "VOLUME (cu.in.)", "(Brutto-) Volumen, Kubikzoll", "Container Gross Volume, Cubic Inches", 0, 4, 6),
				new GS1ID ("368x",  "VOLUMEN",       "VOLUME (cu.ft.)", "(Brutto-) Volumen, Kubikfuss", "Container Gross Volume, Cubic Feet", 0, 4, 6),
				new GS1ID ("369x",  "VOLUMEN",       "VOLUME (cu.yd.)", "(Brutto-) Volumen, Kubikyards", "Container Gross Volume, Cubic Yards", 0, 4, 6),
				new GS1ID ("37",    "ANZ. ENTH. EAN", "COUNT", "Anzahl enthaltene Einheiten (verw. mit ID 02)", "Number of Units Contained (use with ID 02)", 1, 2, 8),
				new GS1ID ("390x",  "ZAHL. BETR. LOC.", "AMT. DUE LOC.", "Zahlungsbetrag (lokale Währung)", "Amount due, local Currency", 1, 4, 15),
				new GS1ID ("391x",  "ZAHL. BETR. ISO", "AMT. DUE ISO", "Zahlungsbetrag (ISO Währungsangabe)", "Amount due, ISO Currency Code", 1, 4, 15),
				new GS1ID ("392x",  "VERK. BETR. LOC.", "PRICE LOC.", "Verkaufsbetrag (lokale Währung)", "Price, local Currency", 1, 4, 15),
				new GS1ID ("393x",  "VERK. BETR. ISO.", "PRICE ISO", "Verkaufssbetrag (ISO Währungsangabe)", "Price, ISO Currency", 1, 4, 18),
		
				new GS1ID ("400",   "BEST. NR.",     "ORDER NUMBER", "Bestellnummer des Warenempfängers", "Customer Purchase Order Number",              1, 3, 30),
				new GS1ID ("401",   "SEND. NR.",     "CONSIGNMENT", "Sendungsnummer", "Consignment", 1, 3, 30),
				new GS1ID ("402",   "LIEF. NR.",     "SHIPMENT NO.", "Lieferungsnummer", "Shipment Number", 1, 3, 30),                                        
				new GS1ID ("403",   "LEITCODE",      "ROUTE", "Leitcode", "Route", 1, 3, 30),                                                
				new GS1ID ("410",   "ILN EMPF.", "SHIP TO LOC.", "ILN des Warenempfängers", "Ship to Location (GLN)",  0, 3, 13),
				new GS1ID ("411",   "ILN RECH. EMPF.", "BILL TO GLN", "ILN des Rechnungsempfängers", "Bill to Location (GLN)",  0, 3, 13),
				new GS1ID ("412",   "ILN LIEF.", "SUPPLIER GLN", "ILN des Lieferanten", "Supplier (GLN)",  0, 3, 13),
				new GS1ID ("413",   "ILN ENDEMPF.", "SHIP FOR LOC.", "ILN des Endempfängers (gebr. Transport)", "Ship for Location (GLN)",  0, 3, 13),
				new GS1ID ("414",   "ILN LOK.", "LOC GLN", "ILN auf der phys. Lokation", "Location Number (GLN)",  0, 3, 13),
				new GS1ID ("415",   "ILN RECHG.", "PAY TO GLN", "ILN des Rechnungsaustellers", "Pay to Location (GLN)",  0, 3, 13),
				new GS1ID ("420",   "PLZ. EMPF.", "SHIP TO POST", "Postleitzahl des Empfängers (nationales Format)", "Ship to Post (national)", 1, 3, 9),
				new GS1ID ("421",   "PLZ. EMPF.", "SHIP TO POST", "Postleitzahl des Empfängers (ISO)", "Ship to Post (international)", 1, 3, 12),
				new GS1ID ("422",   "URSPR. PROD.",  "ORIGIN", "Ursprungsland des Produkts", "Country of Origin", 1, 3, 3),
				new GS1ID ("423",   "LAND ERST.",    "CO. INIT. PROC.", "Land der ersten Verarbeitungsstufe", "Country of Initial Processing", 1, 3, 3),
				new GS1ID ("424",   "LAND VERAB.",   "CO. PROC.", "Land der Verarbeitung", "Country of Processing", 1, 3, 3),
				new GS1ID ("425",   "LAND ZERL.",    "CO. DISASSY.", "Land der Zerlegung", "Country of Disassembly", 1, 3, 3), 
				new GS1ID ("426",   "LAND ALLE",     "CO. FULL PROC.", "Land aller Verarbeitungsstufen", "Country of Full Processing", 1, 3, 3),
				new GS1ID ("7001",  "NSN",           "NSN", "NATO Versorgungsnummer (NSN)", "NATO Stock Number (NSN)", 1, 4, 13),
				new GS1ID ("7002",  "UN/ECE KLASS.", "UN/ECE CLASS.", "Klassifikation der UN/ECE f. Fleischzuschnitte", "UN/ECE Classification for Meat Cuts", 1, 4, 30),
				new GS1ID ("7030",  "ZUL. VERARB.",  "PROC.", "Zulassungsnummer des Verarbeitungsbetriebs (ISO/ILN)", "Processor (ISO/GLN)", 1, 4, 34),
				new GS1ID ("7031",  "ZUL. VERARB.",  "PROC.", "Zulassungsnummer des Verarbeitungsbetriebs (ISO/ILN)", "Processor (ISO/GLN)", 1, 4, 34),
				new GS1ID ("7032",  "ZUL. VERARB.",  "PROC.", "Zulassungsnummer des Verarbeitungsbetriebs (ISO/ILN)", "Processor (ISO/GLN)", 1, 4, 34),
				new GS1ID ("7033",  "ZUL. VERARB.",  "PROC.", "Zulassungsnummer des Verarbeitungsbetriebs (ISO/ILN)", "Processor (ISO/GLN)", 1, 4, 34),
				new GS1ID ("7034",  "ZUL. VERARB.",  "PROC.", "Zulassungsnummer des Verarbeitungsbetriebs (ISO/ILN)", "Processor (ISO/GLN)", 1, 4, 34),
				new GS1ID ("7035",  "ZUL. VERARB.",  "PROC.", "Zulassungsnummer des Verarbeitungsbetriebs (ISO/ILN)", "Processor (ISO/GLN)", 1, 4, 34),
				new GS1ID ("7036",  "ZUL. VERARB.",  "PROC.", "Zulassungsnummer des Verarbeitungsbetriebs (ISO/ILN)", "Processor (ISO/GLN)", 1, 4, 34),
				new GS1ID ("7037",  "ZUL. VERARB.",  "PROC.", "Zulassungsnummer des Verarbeitungsbetriebs (ISO/ILN)", "Processor (ISO/GLN)", 1, 4, 34),
				new GS1ID ("7038",  "ZUL. VERARB.",  "PROC.", "Zulassungsnummer des Verarbeitungsbetriebs (ISO/ILN)", "Processor (ISO/GLN)", 1, 4, 34),
				new GS1ID ("7039",  "ZUL. VERARB.",  "PROC.", "Zulassungsnummer des Verarbeitungsbetriebs (ISO/ILN)", "Processor (ISO/GLN)", 1, 4, 34),
				new GS1ID ("8001",  "DIMENSIONEN",   "DIMENSIONS", "Rollenprodukte (Breite, Länge, Kerndurchmesser)", "Roll Products - Width/Length/Core Diameter",              1, 4, 14),
				new GS1ID ("8002",  "ESN",           "ESN", "Seriennummer f. Mobiltelephone (ESN)", "Electronic Serial Number (ESN) for Cellular Phone", 1, 4, 20),
				new GS1ID ("8003",  "MTV-IDENT.",    "GRAI", "EAN Identnummer f. Mehrwegverpackungen", "UPC/EAN Number and Serial Number of Returnable Asset",                 1, 4, 30),
				new GS1ID ("8004",  "OBJ./BEH.-NR.", "GIAI", "Serielle EAN Objekt- bzw. Behälternummer", "UPC/EAN Serial Identification",                       1, 4, 30),
				new GS1ID ("8005",  "ABG. PREIS",    "PRICE / UNIT", "Abgabepreis pro Masseinheit der inliegenden Einheit", "Price per Unit of Measure",                          1, 4, 6),
				new GS1ID ("8006",  "KOMP. EAN",     "GCTIN", "Artikelkomponenten", "Article Components",                          1, 4, 18),
				new GS1ID ("8007",  "IBAN",          "IBAN", "International Bank Account Number (IBAN)", "International Bank Account Number (IBAN)", 1, 4, 30), 
				new GS1ID ("8008",  "PROD. ZEIT",    "PROD TIME", "Herstellungsdatum und -Uhrzeit", "Manufacture Time and Date", 1, 4, 12),
				new GS1ID ("8018",  "SBN",           "GSRN", "EAN Servicebezugsnummer (SBN)", "Global Service Relation Number (GSRN)", 1, 4, 18),
				new GS1ID ("8020",  "REF. NR.",      "REF. NO.", "Referenznummer des Zahlungsträgers", "Payment Reference Number", 1, 4, 30),
				new GS1ID ("8100",  "COUPON EXT. I", "COUPON EXT. I", "COUPON EXT: NUMBER SYSTEM, OFFER", "COUPON EXT: NUMBER SYSTEM, OFFER", 0, 4, 6),
				new GS1ID ("8101",  "COUPON EXT. II", "COUPON EXT. II", "COUPON EXT: NUMBER SYSTEM, OFFER, OFFER ENDS", "COUPON EXT: NUMBER SYSTEM, OFFER, OFFER ENDS", 0, 4, 10),
				new GS1ID ("8102",  "COUPON EXT. III", "COUPON EXT. III", "COUPON EXT: NUMBER SYSTEM", "COUPON EXT: NUMBER SYSTEM", 0, 4, 2),
				new GS1ID ("8110",  "COUPON CODE ID", "COUPON CODE ID", "COUPON CODE ID", "COUPON CODE ID", 1, 4, 30),
				new GS1ID ("90",    "INTERN. (0)",   "INTERN (0)", "Interne / bilateral abgestimmte Anwendung", "Internal or Mutually agreed Application", 1, 2, 30),
				new GS1ID ("91",    "INTERN. (1)",   "INTERN (1)", "Interne Anwendung", "Internal Application", 1, 2, 30),
				new GS1ID ("92",    "INTERN. (2)",   "INTERN (2)", "Interne Anwendung", "Internal Application", 1, 2, 30),
				new GS1ID ("93",    "INTERN. (3)",   "INTERN (3)", "Interne Anwendung", "Internal Application", 1, 2, 30),
				new GS1ID ("94",    "INTERN. (4)",   "INTERN (4)", "Interne Anwendung", "Internal Application", 1, 2, 30),
				new GS1ID ("95",    "INTERN. TRANS. (5)", "INTERN TRANS. (5)", "Interne Anwendung (Transport)", "Internal Application (Carrier)", 1, 2, 30),
				new GS1ID ("96",    "INTERN. TRANS. (6)", "INTERN TRANS. (6)", "Interne Anwendung (Transport)", "Internal Application (Carrier)", 1, 2, 30),
				new GS1ID ("97",    "INTERN. (7)",   "INTERN (7)", "Interne Anwendung", "Internal Application", 1, 2, 30),
				new GS1ID ("98",    "INTERN. (8)",   "INTERN (8)", "Interne Anwendung", "Internal Application", 1, 2, 30),
				new GS1ID ("99",    "INTERN. (9)",   "INTERN (9)", "Bilateral abgestimmte Texte", "Mutually agreed Texts", 1, 2, 30)
			};

		/// <summary>
		/// Turns "(AI)data" notation into bare AI digits followed by their data, inserting FNC1
		/// before a field when the field before it has variable length. Example: "(10)ABC(21)XYZ"
		/// becomes "10ABC", FNC1, "21XYZ", which is 11 bytes; the last field never gets a trailing
		/// FNC1. Each parenthesis pair is removed or becomes at most one FNC1, so the output never
		/// exceeds the input length, which is why databuffer can be sized to rawdata.Length.
		/// </summary>
		public byte[] processParens(string rawdata)
		{
			byte[] databuffer = new byte[rawdata.Length];
			int sidx = 0;
			bool seenvariablefield=false;

			for(int i = 0; i < rawdata.Length; i++)
			{
				if (rawdata[i] != '(')
				{
					databuffer[sidx]=(byte)rawdata[i];
					sidx++;
				}
				else
				{
					/* Terminate the preceding variable length field with an FNC1 */
					if (seenvariablefield) {
						databuffer[sidx]=FNC1;
						sidx++;
						seenvariablefield=false;
					}
					// Finds the first ')' at or after this '('.
					int stop = rawdata.IndexOf(')',i);  
					if(stop != -1)
					{
						int len = stop-i-1;
						// Only contents of up to four characters are taken as an AI, and they are
						// not checked for digits, so "(AB)" is stripped the same way. Empty
						// parentheses "()" are dropped entirely.
						if(len<=4)
						{
							char[] buff=new char[5];
							for(int j = 0; j < len; j++)
								buff[j] = rawdata[j+i+1];
							/* Is this an NV field? */
							if (isVariableField(buff, len)) {
								seenvariablefield=true;
							}
							// Moves i onto the ')' so the for loop's increment resumes right after
							// it.
							i += 1+len;
							for(int j = 0; j < len; j++)
							{
								databuffer[sidx + j]=(byte)buff[j];
							}
							sidx += len;
						}
						else
						{
							// Longer parenthesised text is copied unchanged, both parentheses
							// included, and it does not reset seenvariablefield.
							for(int j = 0; j < len + 2; j++)
							{
								databuffer[sidx + j]=(byte)rawdata[j+i];
							}
							sidx += 2 + len;
							i += 1+len;
						}
					}
					else
					{
						// A '(' with no ')' anywhere after it is kept as a literal character.
						databuffer[sidx]=(byte)rawdata[i];
						sidx++;
					}
				}
			}
			byte[] buffpass = new byte[sidx];
			Array.Copy(databuffer,buffpass,sidx);
			return buffpass;
		}

		/* Use the list of ids (defined up at top) to find the fields which have a variable
		*  length. These need an FNC1 inserted after the field to terminate it. */
		private bool isVariableField(char[] id, int len) 
		{
			// id is the five-character scratch buffer from processParens, and only its first len
			// characters are meaningful.
			if (len>4) 
				return false;

			char[] trimid=new char[len];
			Array.Copy(id,trimid,len);
			// Example: "3102" becomes "310x" and matches an entry with var 0, giving false, while
			// "3922" becomes "392x" with var 1, giving true. Two- and three-character ids such as
			// "10" are compared unchanged.
			if (len==4 && trimid[0]=='3') 
				trimid[3]='x';

			string tid=new string(trimid);
			for(int i=0;i<GS1IDS;i++)
				if (ids[i].id == tid)
					return ids[i].var==1;
			// An id not in the table counts as fixed length, so no FNC1 follows its field.
			return false;
		}

		private char[] getPattern(byte[] data, bool GS1) 
		{
			// The bits buffer allows 11 modules per symbol plus 13 for the stop pattern. The six
			// width columns of a c128_bp row add up to 11 (row 0: 2+1+2+2+2+2), and the stop
			// widths add up to 13.
			int MAXSYM_CODE128=203;
			byte[] codesymbols=new byte[MAXSYM_CODE128];
			char[] bits = new char[MAXSYM_CODE128 * 11 + 13];
			// Four or more leading digits select START_C. A leading control character (0 to 31)
			// selects START_A, and otherwise START_B is used. The digit and control tests cannot
			// both hold for the first byte.
			int mode = CODE_B;
			/* Determine the initial mode. */
			codesymbols[0] = START_B;
			if (lookahead_digits(data, 0)>=4)
			{
				mode = CODE_C;
				codesymbols[0] = START_C;
			}
			if (lookahead_controlchar(data, 0)>=1)
			{
				mode = CODE_A;
				codesymbols[0]=START_A;
			}
			int sym_size = 1;
			/* FIrst symbol is a FNC1 in GS1 mode to identify this code */
			if (GS1)
			{
				// In GS1 mode FNC1 always directly follows the start codeword, before any data.
				codesymbols[1]=FNC1;
				sym_size++;
			}
			int i = 0;
			byte checksum;
			// i advances only when a byte or digit pair is consumed. An iteration that only emits
			// a set switch leaves i in place, so the same byte is examined again in the new set.
			while (i < data.Length)
			{
				//  First make sure an NV OID-tagged field has a FNC1
				if (data[i] == FNC1)
				{
					codesymbols[sym_size]=FNC1;
					sym_size++;
					i++;
					continue;
				}    
				if (mode == CODE_B)
				{
					// In code_b's mode, if there are more than four digits coming up,
					// switch to code_c
					if (lookahead_digits(data, i)>4)
					{
						// This needs more than four digits, while the start choice needs only
						// four, so exactly four digits in the middle of the data stay in set B.
						mode = CODE_C;
						codesymbols[sym_size]=CODE_C;
						sym_size++;
					}
					else
					{
						// For a byte from 32 to 127, or above DEL, codewordFromSetB returns the
						// byte itself.
						codesymbols[sym_size]=codewordFromSetB(data[i]);
						sym_size++;
						i++;
						// Exactly one control character after a set-B character is sent as SHIFT
						// plus its set-A codeword while staying in B. A run of two or more
						// switches to set A with CODE_A.
						if (lookahead_controlchar (data, i) == 1)
						{
							codesymbols[sym_size]=SHIFT;
							sym_size++;
							codesymbols[sym_size]=codewordFromSetA(data[i]);
							sym_size++;
							i++;
						}
						if (lookahead_controlchar (data, i) > 1)
						{
							mode=CODE_A;
							codesymbols[sym_size]=CODE_A;
							sym_size++;
						}
					}
				}
				else if (mode == CODE_C)
				{
					// In set C a digit pair becomes one codeword.
					int numdigitsahead = lookahead_digits (data, i);
					if (numdigitsahead >= 4)
					{
						// Rounds down to an even count. Example: "12345" starts in C and emits 44
						// and 66 for "12" and "34". The lone "5" then finds fewer than four
						// digits, so CODE_B is emitted and "5" is sent as 53 in set B.
						numdigitsahead &= (~1);
						for (int j = 0; j < numdigitsahead; j+= 2)
						{
							int pairvalue=Convert.ToInt32(new String(new char[] {(char)data[i],(char)data[i+1]}), 10);
							// A pair's value plus 32 is its codeword, since codeword values are
							// row indices plus 32; "42" gives 74.
							codesymbols[sym_size]=(byte)(pairvalue+32);
							sym_size++;
							i+=2;
						}
					}
					else if(lookahead_controlchar (data, i) >= 1)
					{
						mode = CODE_A;
						codesymbols[sym_size]=CODE_A;
						sym_size++;
					}
					else
					{
						mode = CODE_B;
						codesymbols[sym_size]=CODE_B;
						sym_size++;
					}
				}
				else if (mode == CODE_A)
				{
					if (lookahead_digits(data, i) > 4)
					{
						mode = CODE_C;
						codesymbols[sym_size]=CODE_C;
						sym_size++;
					}
					else
					{
						// codewordFromSetA keeps 32 to 95 unchanged and maps control characters to
						// column 1 of their row, for example CR (13) to 109.
						codesymbols[sym_size]=codewordFromSetA(data[i]);
						sym_size++;
						i++;
						// This mirrors the shift in set B: a single lower-case character or DEL (96..127)
						// is sent as SHIFT plus its set-B value.
						if (lookahead_smallcaps(data,i) == 1)
						{
							codesymbols[sym_size]=SHIFT;
							sym_size++;
							codesymbols[sym_size]=codewordFromSetB(data[i]);
							sym_size++;
							i++;
						}
						if (lookahead_smallcaps(data,i) > 1)
						{
							mode=CODE_B;
							codesymbols[sym_size]=CODE_B;
							sym_size++;
						}
					}
				}
			}
			// The check codeword covers the start codeword through the last data symbol and goes
			// after them, just before the stop pattern.
			checksum = calculateChecksum(codesymbols, sym_size);
			codesymbols[sym_size]=checksum;
			sym_size++;
			int patternlen = 0;
			for (i = 0; i < sym_size; i++)
			{
				byte symbol = codesymbols[i];
				// A symbol with no matching row gives -1 and adds no modules to the pattern.
				int pwidth_row = indexFromCodeword(symbol);
				if (pwidth_row >= 0)
				{
					for(int m = 0; m < 6; m++)
					{
						// Widths come from columns 3 to 8. Even positions are bars ('1') and odd
						// positions are spaces ('0'), so every symbol starts with a bar and ends
						// with a space.
						int elementwidth = c128_bp[pwidth_row,m+3];
						for (int j = 0; j < elementwidth; j++)
						{
							if ((m&1)==1)
								bits[patternlen]='0';
							else
								bits[patternlen]='1';
							patternlen++;
						}
					}
				}
			}
			// The stop pattern has seven elements, starting and ending with a bar.
			for (i = 0; i < 7; i++)
			{
				int elementwidth = c128_stop[i];
				for(int j = 0; j < elementwidth; j++)
				{
					if ((i&1)==1)
						bits[patternlen]='0';
					else
						bits[patternlen]='1';
					patternlen++;
				}
			}
			// Trims the fixed-size buffer to the modules actually written.
			char[] pattern = new char[patternlen];
			Array.Copy(bits,pattern,patternlen);
			return pattern;
		}
		char[] _bitpattern_c128gs1(string rawdata)
		{
			// Null is returned for empty input, for an empty processParens result, and when that
			// result exceeds MAX_C128 bytes. The limit is counted after FNC1 bytes are inserted.
			if(rawdata.Length == 0)
				return null;


			byte[] buff = processParens(rawdata);

			if(buff == null || buff.Length == 0)
				return null;

			if(buff.Length < 1 || buff.Length > MAX_C128)
				return null;

			return getPattern(buff, true);
		}
	
		char[] _bitpattern_c128(string rawdata)
		{
			if(rawdata.Length == 0)
				return null;

			// Same checks as the GS1 path, but the bytes come from Utility.processTilde and no
			// leading FNC1 is added.
			byte[] buff = Utility.processTilde(rawdata);

			if(buff == null || buff.Length == 0)
				return null;

			if(buff.Length < 1 || buff.Length > MAX_C128)
				return null;

			return getPattern(buff, false);
		}

		private byte calculateChecksum(byte[] data, int len) 
		{
			// Every codeword's value is its row index plus 32, so data[0] - 32 is the start value
			// with weight 1, and the symbol at position i is weighted by i. Example: START_B (104)
			// followed by "A" (33) gives 104 + 1*33 = 137. 137 % 103 = 34, returned as codeword
			// 66.
			int checksum = data[0] - 32;
			for (int i = 1 ; i < len; i++)
			{
				checksum+=i*indexFromCodeword(data[i]);
			}
			return (byte)(checksum % 103 + 32);
		}

		private byte codewordFromSetA(byte character)
		{
			// Values above DEL are command bytes such as FNC1 or SHIFT and are already codewords,
			// so they pass through unchanged.
			if (character > DEL)
				return character;

			for (int i=0;i<CODEWORDS;i++) 
				if (c128_bp[i,0]==character) 
					return c128_bp[i,1];

			// Returns 0 when column 0 has no match, for example for 96 to 127, because column 0 of
			// the last ten rows holds 128 to 137.
			return 0;
		}

		private byte codewordFromSetB(byte character)
		{
			if (character > DEL)
				return character;

			// Column 1 is both the compared and the returned value, so this returns the character
			// itself when it lies from 32 to 127 and 0 for control characters.
			for (int i=0;i<CODEWORDS;i++) 
				if (c128_bp[i,1]==character) 
					return c128_bp[i,1];

			return 0;
		}

		private int indexFromCodeword(byte codeword)
		{
			// Column-1 values rise by one per row from 32 to 137, so the result equals codeword -
			// 32 in that range and -1 otherwise.
			for (int i=0;i<CODEWORDS;i++) 
				if (c128_bp[i,1]==codeword) 
					return i;

			return -1;
		}


		private int lookahead_digits(byte[] data, int offset)
		{
			// Counts ASCII digits '0' to '9' from offset. An FNC1 byte ends the count, so digit
			// runs never cross a GS1 field boundary.
			int l = 0;
			for(int i = 0; i < data.Length - offset; i++)
			{
				if((data[offset+i] < '0') || (data[offset+i] > '9'))
					break;
				l++;
			}
			return l;
		}

		private int lookahead_controlchar(byte[] data, int offset)
		{
			// Counts bytes from 0 to 31, the characters that only set A holds.
			int l = 0;
			for(int i = 0; i < data.Length - offset; i++)
			{
				if((data[offset+i] < NUL) || (data[offset+i] > US))
					break;
				l++;
			}
			return l;
		}

		/// <summary>
		/// Counts consecutive bytes 96..127 from offset; these need set B.
		/// </summary>
		private int lookahead_smallcaps(byte[] data, int offset)
		{
			// Like the other lookaheads, this returns 0 when offset equals data.Length, which
			// keeps getPattern's checks after the last consumed byte within bounds.
			int l = 0;
			for(int i = 0; i < data.Length - offset; i++)
			{
				if((data[offset+i] < 96) || (data[offset+i] > DEL))
					break;
				l++;
			}
			return l;
		}

		public char[] bitpattern_c128(string dataToEncode)
		{
			// Returns null whenever Utility.Eval is set; otherwise it returns the module pattern
			// without drawing anything.
			if (Utility.Eval) return null;
			return _bitpattern_c128(dataToEncode);
		}

		public char[] bitpattern_c128gs1(string dataToEncode)
		{
			// GS1 counterpart of bitpattern_c128 with the same Utility.Eval check.
			if (Utility.Eval) return null;
			return _bitpattern_c128gs1(dataToEncode);
		}
		#endregion
	}
}
