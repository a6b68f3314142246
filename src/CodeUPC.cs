/*
 * Turns the digit string in Utility.DataToEncode into a UPC-E or UPC-A barcode bitmap, picking the
 * symbology from the string's length. Each builder computes a check digit and appends it. It then
 * expands the digits into a char array of '1'/'0' modules and walks that array, painting each run
 * of '1's as one bar in millimetre page units, with the digits optionally drawn underneath. The
 * Utility vector calls run in a fixed order around the drawing: VectorReset and VectorHeader
 * first, VectorText once per digit, and VectorFooter after MakeEval. The public bitpattern_*
 * methods return the module arrays without drawing, and the three width tables at the end are
 * instance fields shared by the pattern builders.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Drawing.Drawing2D;

using Dratara.Reference;	// [2012.09.01]

namespace Dratara.Reference
{
	/// <summary>
	/// Summary description for CodeUPC.
	/// </summary>
	public class CodeUPC
	{
		#region UPCE and UPCA bar code pattern length
		///////////////////////////////////////////////////
		// UPCE and UPCA bar code pattern length
		// [2013.07.01]
		///////////////////////////////////////////////////

		private const int PATLEN_UPCE = 51;
		/// <summary>
		/// Module counts, given that every table row sums to 7 modules: UPC-E is 3 guard + 6 digits
		/// × 7 + 6 end guard = 51, and UPC-A is 3 + 12 × 7 + 5 centre + 3 = 95.
		/// </summary>
		private const int PATLEN_UPCA = 95;

		#endregion
		//=============================================== PATLEN_UPCA

		#region public Bitmap CodeUPC_createCode(float resolution)
		///////////////////////////////////////////////////
		// create UPC image, return image
		// [2013.01.22]
		///////////////////////////////////////////////////

		public Bitmap CodeUPC_createCode(float resolution)
		{
			Bitmap img = null;
			// Length 7 or 8 selects UPC-E and length 11 or 12 selects UPC-A; any supplied check
			// digit is cut off by Substring and recomputed. Any other length leaves img null.
			if (Utility.DataToEncode.Length == 7 || 
				Utility.DataToEncode.Length == 8) 
			{
				img = CreateUPCE(Utility.DataToEncode.Substring(0,7), resolution);
			}
			else if (Utility.DataToEncode.Length == 11 || 
				     Utility.DataToEncode.Length == 12) 
			{
				img = CreateUPCA(Utility.DataToEncode.Substring(0,11), resolution);
			}

			// img is also null when the data has non-digits or, for UPC-E, a first digit other
			// than 0 or 1.
			if (img != null)
			{
				//
				// A barcode icon created successfully
				//

				return (img);
			}
			else
			{
				//
				// A barcode icon was failed to create
				//

				return null;
			}
		}

		#endregion
		//================================================= CodeUPC_createCode

		#region private Bitmap CreateUPCE(string data, float resolution)
		///////////////////////////////////////////////////
		// Create UPCE bar code. [2013.01.22]
		///////////////////////////////////////////////////

		private Bitmap CreateUPCE(string data, float resolution)
		{
			// Returns -1 for a wrong length or any non-digit character, which makes this method
			// return null at the end.
			int checkdigit = _checksum_upce(data);
			int i;

			if (checkdigit != -1) 
			{
				// Adding 48 turns the 0–9 check value into its ASCII digit, so full is the
				// 8-character number system + six digits + check digit.
				string full = data + ((char)(checkdigit + 48)).ToString();
				// Null when the first digit (number system) is not 0 or 1.
				char[] bits = _bitpattern_upce(full);

				if (bits == null) 
				{
					return null;
				}
				
				#region Variables

				// Scales the base font size by module width relative to 0.33 mm, so a 0.66 mm
				// module doubles it.
				float fontSize = Utility.EANFontSize * 
					(Utility.ModuleWidth / 0.33f);
				// 0.35277778 is millimetres per point (25.4 / 72), giving the text height in mm;
				// it is zero when text is off, so no extra height is reserved.
				float textHeight = Utility.HumanReadable ? 
					0.35277778f * fontSize : 0;
				float imgWidth, imgHeight;

				// All sizes here are in millimetres; for example, 0.33 mm modules with 2 mm
				// margins give 51 × 0.33 + 4 = 20.83 mm.
				imgWidth = PATLEN_UPCE * Utility.ModuleWidth + (2.0f * Utility.MarginX);
				imgHeight = Utility.ModuleHeight + (2.0f * Utility.MarginY) + textHeight;

				Utility.VectorReset();
				// The vector header receives the millimetre size, so it must be written before the
				// conversion to pixels below.
				Utility.VectorHeader(0f, 0f, imgWidth, imgHeight);

				Graphics g;
				Bitmap image;
				SolidBrush fBrush =
					new SolidBrush(Color.Black);

				// Converts mm to pixels at the given dpi: 20.83 mm at 300 dpi is about 246.02, and
				// the int cast truncates it to 246.
				imgWidth  *= (resolution / 25.4f);
				imgHeight *= (resolution / 25.4f);

				image = new Bitmap((int) imgWidth, (int) imgHeight, 
					System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
				image.SetResolution(resolution, resolution);

				g = Graphics.FromImage(image);
				// After this, all drawing coordinates are in millimetres, matching the Utility
				// sizes.
				g.PageUnit = GraphicsUnit.Millimeter;
				g.FillRectangle(new SolidBrush(Color.White),
					new Rectangle(0, 0, (int) imgWidth, (int) imgHeight));

				// Anti-aliasing is applied only below 300 dpi.
				if (resolution < 300f) 
				{
					g.TextRenderingHint = TextRenderingHint.AntiAlias;
                    g.SmoothingMode = SmoothingMode.AntiAlias;
				}

				#endregion
				//========================================== Variables

				#region Bars
				/////////////////////////////////////////////
				// Bars
				/////////////////////////////////////////////

				int bars = 0;

				// lookahead_bars returns the length of the run of '1's starting at i; a run draws
				// one rectangle, and '0' modules simply advance.
				for (i = 0; i < PATLEN_UPCE; i++) 
				{
            		bars = lookahead_bars(bits, i);
            		if (bars > 0) 
					{
						//
						// 2310.12 human-readable
						//

						if (i < 3 || i > 45) 
						{
							// Bars starting in the first 3 modules (start guard) or after module
							// 45 (end guard) are made longer by half the text height when digits
							// are shown, so the guards reach down into the text row.
							if (Utility.HumanReadable) 
							{
								var r = new RectangleF(Utility.MarginX + i * Utility.ModuleWidth,
									Utility.MarginY + textHeight / 4f,
									bars * Utility.ModuleWidth,
									Utility.ModuleHeight + textHeight / 2f);

								Utility.MakeBar(g, r, Utility.Reduction);
							}
							else 
							{
								var r = new RectangleF(Utility.MarginX + i * Utility.ModuleWidth,
									Utility.MarginY + textHeight / 4f,
									bars * Utility.ModuleWidth, Utility.ModuleHeight);

								Utility.MakeBar(g, r, Utility.Reduction);
							}
						}
						else 
						{
							var r = new RectangleF(Utility.MarginX + i * Utility.ModuleWidth,
								Utility.MarginY + textHeight / 4f,
								bars * Utility.ModuleWidth,
								Utility.ModuleHeight);

							Utility.MakeBar(g, r, Utility.Reduction);
						}
						// Together with the loop's i++, this lands on the first module after the
						// run; for example, a 2-wide run at i = 3 resumes at i = 5.
						i += bars - 1;
					}
				}

				#endregion
				//======================================================= Bars

				#region Human Readable
				/////////////////////////////////////////////
				// Human Readable (if selected)
				// [2013.05.20]
				/////////////////////////////////////////////

				if (Utility.HumanReadable) 
				{
					PointF textLoc = new PointF(0f, 0f);
					// The text starts left of the margin, so the number-system digit sits in the
					// left quiet zone; ocrb10 uses slightly different offsets.
					if (Utility.HumanReadableFont == "ocrb10") //~~~~~~~~ [2018.07.23]
					{
						textLoc.X = Utility.MarginX - 10f * Utility.ModuleWidth;
						textLoc.Y = Utility.MarginY - Utility.ModuleWidth;
					}
					else //~~~~~~~~~~~~~~~~~~~~~~~~~~~~~ [2018.07.23]
					{
						textLoc.X = Utility.MarginX - 9f * Utility.ModuleWidth;
						textLoc.Y = Utility.MarginY - Utility.ModuleWidth / 2f;
					}

					Font textFont = new Font(Utility.HumanReadableFont, fontSize);

					// For the non-ocrb start of −9 modules, digits land at −9, 2.8, 9.6 … 36.8,
					// and 50.6 modules from MarginX: the first gets an extra 5 modules, each digit
					// advances 6.8, and the last is pushed past the end guard.
					for (i = 0; i < 8; i++) 
					{
						string letra = full[i].ToString();

						// Digits are drawn 2 modules below the bar bottom; the vector copy is
						// shifted 2 modules right and 1 module up.
						g.DrawString(letra, textFont, fBrush,
							new PointF(textLoc.X, Utility.MarginY + Utility.ModuleHeight + 2.0f * Utility.ModuleWidth));

						/////////////////////////
						// [2013.05.20]
						/////////////////////////

						Utility.VectorText(letra,
 						    textLoc.X + 2.0f * Utility.ModuleWidth,
							Utility.MarginY + Utility.ModuleHeight + Utility.ModuleWidth, 
							Utility.HumanReadableFont, textHeight);

						/////////////////////////

						//
						// Compute human readable offset
						//

						if (i == 0)
							textLoc.X += 5 * Utility.ModuleWidth;

						if (i >= 0)
							textLoc.X += 6.8f * Utility.ModuleWidth;

						// An extra 7 modules after the sixth data digit place the check digit to
						// the right of the end guard.
						if (i == 6)
							textLoc.X += 7 * Utility.ModuleWidth;
					}
					textFont.Dispose();
				}

				#endregion
				//========================================== Human Readable

				g.Dispose();
				fBrush.Dispose();
				// Runs after the Graphics is disposed and before the vector footer closes the
				// vector output.
				Utility.MakeEval(image);
				Utility.VectorFooter();

				return (image);
			}

			// Reached only when the check digit computation rejected the data.
			return null;
		}

		#endregion
		//==================================================== CreateUPCE

		#region private Bitmap CreateUPCA(string data, float resolution)
		///////////////////////////////////////////////////
		// Create UPCA. [2013.01.22]
		///////////////////////////////////////////////////

		private Bitmap CreateUPCA(string data, float resolution)
		{
			// The input is the 11-digit body; -1 means a wrong length or a non-digit.
			int checkdigit = _checksum_upca(data);
			int i;

			if (checkdigit != -1) 
			{
				// full is the 12-digit UPC-A number including the check digit.
				string full = data + ((char)(checkdigit + 48)).ToString();
				char[] bits = _bitpattern_upca(full);
				if (bits == null) 
				{
					return null;
				}
				
				#region Variables

				float fontSize = Utility.EANFontSize *
					(Utility.ModuleWidth / 0.33f);
				float textHeight = Utility.HumanReadable ?
				    0.35277778f * fontSize : 0;

				float imgWidth, imgHeight;

				// For example, 95 × 0.33 + 2 × 2 mm margins = 35.35 mm wide before conversion.
				imgWidth = PATLEN_UPCA * Utility.ModuleWidth + (2.0f * Utility.MarginX);
				imgHeight = Utility.ModuleHeight + (2.0f * Utility.MarginY) + textHeight;

				Utility.VectorReset();
				Utility.VectorHeader(0f, 0f, imgWidth, imgHeight);

				Graphics g;

				Bitmap image;
				SolidBrush fBrush =
					new SolidBrush(Color.Black);

				imgWidth *= (resolution / 25.4f);
				imgHeight *= (resolution / 25.4f);

				image = new Bitmap((int) imgWidth, (int) imgHeight, 
					System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
				image.SetResolution(resolution, resolution);

				g = Graphics.FromImage(image);
				g.PageUnit = GraphicsUnit.Millimeter;
				g.FillRectangle(new SolidBrush(Color.White),
					new Rectangle(0, 0, (int) imgWidth, (int) imgHeight));

				if (resolution < 300f) 
				{
					g.TextRenderingHint = TextRenderingHint.AntiAlias;
					g.SmoothingMode = SmoothingMode.AntiAlias;
				}

				#endregion
				//========================================== Variables

				#region Bars
				/////////////////////////////////////////////
				// Bars
				/////////////////////////////////////////////

				int bars = 0;

				for (i = 0; i < PATLEN_UPCA; i++) 
				{
					bars = lookahead_bars(bits, i);
					if (bars > 0) 
					{
						// 2310.12 human-readable
						if ((i < 10) || ((i > 44) && (i < 49)) || (i > 83)) 
						{
							// The extended bars are the start guard with the first digit (modules
							// before 10), the centre guard bars at 46 and 48, and the last digit
							// with the end guard (after 83).
							if (Utility.HumanReadable) 
							{
								var r = new RectangleF(Utility.MarginX + i * Utility.ModuleWidth,
									Utility.MarginY + textHeight / 4f,
									bars * Utility.ModuleWidth,
									Utility.ModuleHeight + textHeight / 2f);

								Utility.MakeBar(g, r, Utility.Reduction);
							}
							else 
							{
								var r = new RectangleF(Utility.MarginX + i * Utility.ModuleWidth,
									Utility.MarginY + textHeight / 4f,
									bars * Utility.ModuleWidth,
									Utility.ModuleHeight);

								Utility.MakeBar(g, r, Utility.Reduction);
							}
						}
						else 
						{
							var r = new RectangleF(Utility.MarginX + i * Utility.ModuleWidth,
								Utility.MarginY + textHeight / 4f,
								bars * Utility.ModuleWidth,
								Utility.ModuleHeight);

							Utility.MakeBar(g, r, Utility.Reduction);
						}

						// Skips the rest of the run, as in the UPC-E loop.
						i += bars - 1;
					}
				}

				#endregion
				//======================================================= Bars

				#region Human Readable
				/////////////////////////////////////////////
				// Human Readable (if selected)
				/////////////////////////////////////////////

				if (Utility.HumanReadable) 
				{
					PointF textLoc = new PointF(0f, 0f);

					// The starting X is 2 or 3 modules past the margin depending on the font, with
					// the first digit pulled left separately below.
					if (Utility.HumanReadableFont == "ocrb10") //~~~~~~ [2018.07.23]
					{
						textLoc.X = Utility.MarginX + 2.0f * Utility.ModuleWidth;
						textLoc.Y = Utility.MarginY - Utility.ModuleWidth;
					}
					else //~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~ [2018.07.23]
					{
						textLoc.X = Utility.MarginX + 3.0f * Utility.ModuleWidth;
						textLoc.Y = Utility.MarginY - Utility.ModuleWidth / 2.0f;
					}

					Font textFont = new Font(Utility.HumanReadableFont,
						fontSize);

					// Tracing the non-ocrb start of 3 modules: digit 0 is pulled left by 4.5 mm
					// scaled, then X moves to 9, digits 1–5 sit at 9, 16, 23, 30 and 37, digit 6
					// at 48, digits 7–10 at 55–76, and the check digit at 95, right of the end
					// guard.
					for (i = 0; i < 12; i++) 
					{
						string letra = full[i].ToString();

						if (i == 0)
						{
							// The first digit is pushed left into the quiet zone, and the same
							// amount is added back afterwards so the later positions are
							// unaffected.
							textLoc.X -= 4.5f * (Utility.ModuleWidth / 0.33f);

							g.DrawString(letra, textFont, fBrush,
								new PointF(textLoc.X, Utility.MarginY + Utility.ModuleHeight + 2.0f * Utility.ModuleWidth));

							///////////////////////
							// [2013.05.20]
							///////////////////////

							Utility.VectorText(letra,
						        textLoc.X + 2.0f * Utility.ModuleWidth,
								Utility.MarginY + Utility.ModuleHeight + Utility.ModuleWidth, 
								Utility.HumanReadableFont, textHeight);

							///////////////////////

							textLoc.X += 4.5f * (Utility.ModuleWidth / 0.33f);
							textLoc.X += 6.0f * Utility.ModuleWidth;
						}
						else 
						{
							g.DrawString(letra, textFont, fBrush, 
								new PointF(textLoc.X, Utility.MarginY + Utility.ModuleHeight + 2.0f * Utility.ModuleWidth));

							//////////////////////
							// [2013.05.20]
							//////////////////////

							Utility.VectorText(letra,
 							    textLoc.X + 2.0f * Utility.ModuleWidth,
								Utility.MarginY + Utility.ModuleHeight + Utility.ModuleWidth, 
								Utility.HumanReadableFont, textHeight);

							//////////////////////

							textLoc.X += 7.0f * Utility.ModuleWidth;

							// After the sixth digit, an extra 4 modules step over the centre
							// guard.
							if (i == 5)
								textLoc.X += 4.0f * Utility.ModuleWidth;

							// After digit 10, an extra 12 modules move the check digit past the
							// end guard.
							if (i == 10)
								textLoc.X += 12.0f * Utility.ModuleWidth;
						}
					}
					// Releases the font created above once every digit has been drawn.
					textFont.Dispose();
				}

				#endregion
				//========================================== Human Readable

				g.Dispose();
				fBrush.Dispose();
				Utility.MakeEval(image);
				Utility.VectorFooter();

				return (image);
			}

			return (null);
		}

		#endregion
		//================================================ CreateUPCA

		#region protected int lookahead_bars(char[] pattern, int index)
		///////////////////////////////////////////////////
		// Lookahead bars. [2013.01.22]
		///////////////////////////////////////////////////

		protected int lookahead_bars(char[] pattern, int index)
		{
			// Counts consecutive '1' characters from index onward; the result is 0 if
			// pattern[index] is not '1' or index is at or past the end. For example, "1101" at
			// index 0 gives 2.
			int size = 0;

			for (int i = index; i < pattern.Length; i++) 
			{
				if (pattern[i] != '1') 
				{
					break;
				}
				size++;
    		}
			return (size);
		}

		#endregion
		//=============================================== lookahead_bars

		#region private char[] _bitpattern_upca(string data)
		///////////////////////////////////////////////////
		// bit pattern for UPCA. [2013.01.22]
		///////////////////////////////////////////////////

		private char[] _bitpattern_upca(string data)
		{
			// Builds the 95 UPC-A modules: a 101 start guard, six left digits, a 01010 centre
			// guard, six right digits, and a 101 end guard.
			int i, j, k, m, pos = 0;
			char[] pattern = new char[PATLEN_UPCA];

			// Exactly 12 characters (body plus check digit) are required; otherwise null is
			// returned.
			if (data.Length != 12) 
			{
				return null;
			}

			pattern[(0)] = '1';
			pattern[(1)] = '0';
			pattern[(2)] = '1';
			pos = 3;

			for (i = 0; i < 12; i++) 
			{
        		// t is the digit's value and selects a row of four run widths in upc_a.
        		int t = data[i] - 48;
        		for (j = 0; j < 4; j++) 
				{
					for (m = upc_a[t, j], k = 0; k < m; k++) 
					{
						// Runs alternate with j: left-half digits write '0' for even j and '1' for
						// odd j, and the right half is the inverse; so row widths w0..w3 give w0
						// spaces, w1 bars, w2 spaces, w3 bars on the left.
						if ((j & 1) == 1) 
						{
							pattern[pos] = i < 6 ? '1' : '0';
						}
						else 
						{
							pattern[pos] = i < 6 ? '0' : '1';
						}
						pos++;
					}
				}
				// The centre guard is inserted right after the sixth digit, at modules 45–49.
				if (i == 5) 
				{
					pattern[pos + 0] = '0';
					pattern[pos + 1] = '1';
					pattern[pos + 2] = '0';
					pattern[pos + 3] = '1';
					pattern[pos + 4] = '0';
					pos += 5;
				}
			}
			// pos is 92 here, so the end guard fills the last three modules.
			pattern[pos + 0] = '1';
			pattern[pos + 1] = '0';
			pattern[pos + 2] = '1';

			return (pattern);
		}

		#endregion
		//================================================== _bitpattern_upca

		#region private char[] _bitpattern_upce(string data)
		///////////////////////////////////////////////////
		// bit pattern for UPCE. [2013.01.22]
		///////////////////////////////////////////////////

		private char[] _bitpattern_upce(string data)
		{
			// Builds the 51 UPC-E modules: a 101 start guard, six digits, and a 010101 end guard.
			int i, j, m, n, pos = 0;
			char[] pattern = new char[PATLEN_UPCE];

			// The input must be 8 characters: number system, six digits, and check digit.
			if (data.Length != 8) 
			{
				return null;
			}

			int system = data[0] - 48;

			if (system != 0 && system != 1) 
			{
				return null;
			}

			pattern[(0)] = '1';
			pattern[(1)] = '0';
			pattern[(2)] = '1';
			pos = 3;

			// The check digit picks a row of upc_p, whose six flags choose the encoding table for
			// each of the six data digits.
			int checkdigit = data[7] - 48;

			for (i = 0; i < 6; i++) 
			{
				int t = data[i + 1] - 48;
				int pat = upc_p[checkdigit, i];
				for (j = 0; j < 4; j++) 
				{
					if (pat == 1) 
					{
						// A flag of 1 selects upc_c under number system 0 and upc_a under number
						// system 1; a flag of 0 swaps the two tables.
						m = system == 0 ? upc_c[t, j] : upc_a[t, j];
					}
					else 
					{
						m = system == 0 ? upc_a[t, j] : upc_c[t, j];
					}
					for (n = 0; n < m; n++) 
					{
						// All UPC-E digits use the same polarity: even j is space and odd j is
						// bar.
						if ((j & 1) == 1) 
						{
							pattern[pos] = '1';
						}
						else 
						{
							pattern[pos] = '0';
						}
						pos++;
					}
				}
			}

			// pos is 45 here, so the six end-guard modules end exactly at index 50.
			pattern[(pos + 0)] = '0';
			pattern[(pos + 1)] = '1';
			pattern[(pos + 2)] = '0';
			pattern[(pos + 3)] = '1';
			pattern[(pos + 4)] = '0';
			pattern[(pos + 5)] = '1';
			return (pattern);
		}

		#endregion
		//=============================================== _bitpattern_upce

		#region private int _checksum_upce(string data)
		///////////////////////////////////////////////////
		// UPCE checksum. [2013.01.22]
		///////////////////////////////////////////////////

		private int _checksum_upce(string data)
		{
			int i;
			char[] dch;
			// Expands the 7-digit UPC-E body into its 11-digit UPC-A form in itar, then reuses the
			// UPC-A checksum; an 8th character, if present, is only checked to be a digit.
			char[] itar = new char[11];
			if (data.Length != 7 && data.Length != 8) 
			{
				return -1;
			}

			for (i = 0; i < data.Length; i++) 
			{
				if (data[i] < '0' || data[i] > '9') 
				{
					return -1;
				}
			}

			dch = data.ToCharArray();

			itar[0] = dch[0];

			// The last body digit decides where the zeros go. For example, "0123450" expands to
			// "01200000345".
			int model = dch[6] - 48;
			switch (model) 
			{
				// Cases 0–2: digits 1–2 are copied, then the case digit and four zeros, then
				// digits 3–5.
				case 0: 
					System.Array.Copy(dch, 1, itar, 1, 2);
					itar[3] = '0';
					itar[4] = '0';
					itar[5] = '0';
					itar[6] = '0';
					itar[7] = '0';
					System.Array.Copy(dch, 3, itar, 8, 3);
					break;

				case 1: 
					System.Array.Copy(dch, 1, itar, 1, 2);
					itar[3] = '1';
					itar[4] = '0';
					itar[5] = '0';
					itar[6] = '0';
					itar[7] = '0';
					System.Array.Copy(dch, 3, itar, 8, 3);
					break;

				case 2: 
					System.Array.Copy(dch, 1, itar, 1, 2);
					itar[3] = '2';
					itar[4] = '0';
					itar[5] = '0';
					itar[6] = '0';
					itar[7] = '0';
					System.Array.Copy(dch, 3, itar, 8, 3);
					break;

				// Case 3: digits 1–3 are copied, then five zeros, then digits 4–5.
				case 3: 
					System.Array.Copy(dch, 1, itar, 1, 3);
					itar[4] = '0';
					itar[5] = '0';
					itar[6] = '0';
					itar[7] = '0';
					itar[8] = '0';
					System.Array.Copy(dch, 4, itar, 9, 2);
					break;

				// Case 4: digits 1–4 are copied, then five zeros, then digit 5.
				case 4: 
					System.Array.Copy(dch, 1, itar, 1, 4);
					itar[5] = '0';
					itar[6] = '0';
					itar[7] = '0';
					itar[8] = '0';
					itar[9] = '0';
					System.Array.Copy(dch, 5, itar, 10, 1);
					break;

				// Cases 5–9: digits 1–5 are copied, then four zeros, with the case digit last.
				case 5: 
					System.Array.Copy(dch, 1, itar, 1, 5);
					itar[6] = '0';
					itar[7] = '0';
					itar[8] = '0';
					itar[9] = '0';
					itar[10] = '5';
					break;

				case 6: 
					System.Array.Copy(dch, 1, itar, 1, 5);
					itar[6] = '0';
					itar[7] = '0';
					itar[8] = '0';
					itar[9] = '0';
					itar[10] = '6';
					break;

				case 7: 
					System.Array.Copy(dch, 1, itar, 1, 5);
					itar[6] = '0';
					itar[7] = '0';
					itar[8] = '0';
					itar[9] = '0';
					itar[10] = '7';
					break;

				case 8: 
					System.Array.Copy(dch, 1, itar, 1, 5);
					itar[6] = '0';
					itar[7] = '0';
					itar[8] = '0';
					itar[9] = '0';
					itar[10] = '8';
					break;

				case 9: 
					System.Array.Copy(dch, 1, itar, 1, 5);
					itar[6] = '0';
					itar[7] = '0';
					itar[8] = '0';
					itar[9] = '0';
					itar[10] = '9';
					break;

				default: 
					break;
			}

			return (_checksum_upca(new string(itar)));
		}

		#endregion
		//======================================================== _checksum_upce

		#region private int _checksum_upca(string data)
		///////////////////////////////////////////////////
		// UPCA checksum. [2013.01.22]
		///////////////////////////////////////////////////

		private int _checksum_upca(string data)
		{ 
			// Weights the first 11 digits 3 at even indices and 1 at odd ones, and returns the
			// amount that brings the sum up to a multiple of 10; a 12th digit is only validated.
			// For example, 03600029145 gives 42 + 16 = 58, so the result is 2.
			int i, sum = 0;

			if (data.Length != 11 && data.Length != 12) 
			{
				return (-1);
			}

			for (i = 0; i < data.Length; i++) 
			{
				if (data[i] < '0' || data[i] > '9') 
				{
					return (-1);
				}
			}

			for (i = 0; i < 11; i++) 
			{
				int t = data[i] - 48;
				if ((i & 1) != 1) 
				{   // even
					sum += t * 3;
				}
				else 
				{
					sum += t;
				}
			}

			// A sum already divisible by 10 gives 0 rather than 10, keeping the result a single
			// digit.
			int mod = sum % 10;
			if (mod != 0) 
			{
				return (10 - mod);
			}

			return (0);
		}

		#endregion
		//========================================================= _checksum_upca

		#region public char[] bitpattern_upca(string dataToEncode)
		///////////////////////////////////////////////////
		// return bit pattern for UPCA
		///////////////////////////////////////////////////
		public char[] bitpattern_upca(string dataToEncode)
		{
			// When Utility.Eval is set, no pattern is returned.
			if (Utility.Eval)
			{
				return null;
			}
			// Returns the 95-character UPC-A module array, or null if the input is not 12
			// characters long.
			return _bitpattern_upca( dataToEncode );
		}
		#endregion
		//================================================= bitpattern_upca

		#region public char[] bitpattern_upce(string dataToEncode)
		///////////////////////////////////////////////////
		// return bit pattern for UPCE
		///////////////////////////////////////////////////
		public char[] bitpattern_upce(string dataToEncode)
		{
			// Same Eval gate as bitpattern_upca.
			if (Utility.Eval)
			{
				return null;
			}
			// Returns the 51-character UPC-E module array, or null on a wrong length or a number
			// system other than 0 or 1.
			return _bitpattern_upce( dataToEncode );
		}
		#endregion
		//================================================= bitpattern_upce

		#region 변수 선언
		///////////////////////////////////////////////////
		// 변수 선언
		Int32[,] upc_a  = new Int32[10,4] { { 3,2,1,1},{2,2,2,1},{2,1,2,2},
			{1,4,1,1},{1,1,3,2},{1,2,3,1},{1,1,1,4},{1,3,1,2},{1,2,1,3},{3,1,1,2} };
		/// <summary>
		/// Like upc_a, each row of upc_c is indexed by a digit value and holds four run widths
		/// summing to 7 modules; upc_a encodes every UPC-A digit, and the two tables are the
		/// alternatives for each UPC-E digit.
		/// </summary>
		Int32[,] upc_c  = new Int32[10,4] { { 1,1,2,3},{1,2,2,2},{2,2,1,2},
			{1,1,4,1},{2,3,1,1},{1,3,2,1},{4,1,1,1},{2,1,3,1},{3,1,2,1},{2,1,1,3} };
		/// <summary>
		/// Indexed by the UPC-E check digit; each of the six columns is the table-choice flag for
		/// one data digit.
		/// </summary>
		Int32[,] upc_p  = new Int32[10,6] { { 1,1,1,0,0,0},{1,1,0,1,0,0},{1,1,0,0,1,0},
			{1,1,0,0,0,1},{1,0,1,1,0,0},{1,0,0,1,1,0},{1,0,0,0,1,1},{1,0,1,0,1,0},{1,0,1,0,0,1},
			{1,0,0,1,0,1} };
		#endregion 
		///////////////////////////////////////////////////
	}
}
