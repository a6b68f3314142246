/*
 * Round-trip tests for the encoders: each test sets Utility's static settings, draws at 300 dpi,
 * then decodes the bitmap with ZXing and inspects the SVG vector copy through LINQ to XML. The
 * order is always settings, then drawing, then reading, because the reader's GS1 mode and the SVG
 * both reflect whatever ran last. A null result from a create method is taken as rejected input.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Xml.Linq;
using Dratara.Reference;
using Xunit;
using ZXing;

// Utility holds its settings in static fields, so the tests must not run at the same time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Dratara.Reference.Tests
{
	public class BarcodeTests
	{
		const float Dpi = 300;
		static readonly XNamespace SvgNs = "http://www.w3.org/2000/svg";

		/// <summary>
		/// Resets the flags that other tests change, so a Chevron or Reduction set in one test
		/// cannot leak into the next. Fonts, sizes and margins are left alone.
		/// </summary>
		static void Set(string data, string addon = "", bool gs1 = false)
		{
			Utility.DataToEncode = data;
			Utility.Addon = addon;
			Utility.Gs1 = gs1;
			Utility.HumanReadable = true;
			Utility.Chevron = false;
			Utility.Reduction = 0;
		}

		static Result Read(Bitmap bm, BarcodeFormat format)
		{
			Assert.NotNull(bm);
			var reader = new BarcodeReader();
			reader.Options.PossibleFormats = new[] { format };
			reader.Options.TryHarder = true;
			reader.Options.AllowedEANExtensions = new[] { 2, 5 };
			// GS1 mode follows Utility.Gs1 at decode time, so Set must have run for the same
			// symbol. Allowing the 2- and 5-digit extensions lets add-ons come back through the
			// result metadata.
			reader.Options.AssumeGS1 = Utility.Gs1;
			Result result = reader.Decode(bm);
			Assert.NotNull(result);
			return result;
		}

		static string Addon(Result result)
		{
			object addon;
			// Gives the empty string when the reader found no add-on, the same value Utility.Addon
			// uses for none.
			return result.ResultMetadata != null && result.ResultMetadata.TryGetValue(ResultMetadataType.UPC_EAN_EXTENSION, out addon) ? (string)addon : "";
		}

		static Bitmap Ean(Utility.ValidSymbologies type)
		{
			return new CodeEAN().CodeEAN_createCode(Dpi, (int)type);
		}

		static XDocument Svg()
		{
			return XDocument.Parse(Utility.Svg);
		}

		static string[] Texts()
		{
			// Captions come out in the order they were appended to the vector copy, which lets
			// tests check the last text.
			return Svg().Descendants(SvgNs + "text").Select(t => t.Value).ToArray();
		}

		[Fact]
		public void Code128ReadsBackEscapedBytesAndCaptionsThePrintableOnes()
		{
			Set("Hello~013World 12345678 ab~009~010CD~127x");
			Result result = Read(new Code128().Code128_createCode(Dpi), BarcodeFormat.CODE_128);
			// CR, tab, LF and DEL come back as bytes, but the caption leaves them out.
			Assert.Equal("Hello\rWorld 12345678 ab\t\nCD\x7fx", result.Text);
			Assert.Equal(new[] { "HelloWorld 12345678 abCDx" }, Texts());
			// A FNC1 as the last byte ends the data.
			Set("AB~134");
			Assert.Equal("AB", Read(new Code128().Code128_createCode(Dpi), BarcodeFormat.CODE_128).Text);
		}

		[Fact]
		public void Code128TildeEscapesOnlyThreeDigitsUpTo255()
		{
			// None of the three tildes is an escape. 256 is above 255, the three characters after
			// the second tilde are "2~0", and the final "~01" has only two characters after it, so
			// all are copied literally.
			Set("A~256B~2~01");
			Assert.Equal("A~256B~2~01", Read(new Code128().Code128_createCode(Dpi), BarcodeFormat.CODE_128).Text);
		}

		[Fact]
		public void Code128RejectsEmptyDataAndMoreThan100Bytes()
		{
			Set("");
			Assert.Null(new Code128().Code128_createCode(Dpi));
			Set(new string('A', 101));
			Assert.Null(new Code128().Code128_createCode(Dpi));
			// The limit counts bytes after the escapes are read: 100 escapes are 100 bytes.
			Set(string.Concat(Enumerable.Repeat("~065", 100)));
			// This is 400 characters of text but 100 bytes, exactly at the limit.
			Assert.Equal(new string('A', 100), Read(new Code128().Code128_createCode(Dpi), BarcodeFormat.CODE_128).Text);
		}

		[Fact]
		public void Gs1128EndsOnlyVariableFieldsWithFnc1()
		{
			Set("(01)09501101530003(10)ABC123(21)XYZ", gs1: true);
			Result result = Read(new Code128().Code128_createCode(Dpi), BarcodeFormat.CODE_128);
			Assert.Equal("]C1", result.ResultMetadata[ResultMetadataType.SYMBOLOGY_IDENTIFIER]);
			// The fixed-length (01) field runs straight into (10). The variable (10) value ends
			// with a GS before (21), and the last field needs none.
			Assert.Equal("]C1010950110153000310ABC123\u001d21XYZ", result.Text);
		}

		[Fact]
		public void Ean8AddsTheCheckDigitAndRejectsOtherInput()
		{
			Set("1234567");
			// Check digit for 1234567 with weights 3,1 from the left: 3+2+9+4+15+6+21 = 60, so 0.
			Assert.Equal("12345670", Read(Ean(Utility.ValidSymbologies.TYPE_EAN_8), BarcodeFormat.EAN_8).Text);
			Assert.Equal(new[] { "1", "2", "3", "4", "5", "6", "7", "0" }, Texts());
			Set("55123451");
			// A supplied eighth digit is recomputed: 5512345 sums to 53, giving 7 instead of the 1
			// typed.
			Assert.Equal("55123457", Read(Ean(Utility.ValidSymbologies.TYPE_EAN_8), BarcodeFormat.EAN_8).Text);
			foreach (string bad in new[] { "123456", "123456A" })
			{
				Set(bad);
				Assert.Null(Ean(Utility.ValidSymbologies.TYPE_EAN_8));
			}
		}

		[Fact]
		public void Ean13ReadsBackWithCheckDigitAndAddon()
		{
			Set("400638133393");
			Assert.Equal("4006381333931", Read(Ean(Utility.ValidSymbologies.TYPE_EAN_13), BarcodeFormat.EAN_13).Text);
			// The start, centre and end guards have two bars each, and each of the 12 encoded
			// digits has two, so 2+24+2+2 = 30.
			Assert.Equal(30, Svg().Descendants(SvgNs + "rect").Count());
			// The leading digit sits in the left quiet zone, which MarginX must leave room for.
			Assert.True(float.Parse(Svg().Descendants(SvgNs + "text").First().Attribute("x").Value, CultureInfo.InvariantCulture) >= 0);
			foreach (string addon in new[] { "12", "90000" })
			{
				Set("4006381333930", addon);
				Result result = Read(Ean(Utility.ValidSymbologies.TYPE_EAN_13), BarcodeFormat.EAN_13);
				// The thirteenth digit 0 given here is replaced by the computed 1.
				Assert.Equal("4006381333931", result.Text);
				Assert.Equal(addon, Addon(result));
			}
			Set("400638133393", "1A");
			Assert.Null(Ean(Utility.ValidSymbologies.TYPE_EAN_13));
			Set("40063813339A");
			Assert.Null(Ean(Utility.ValidSymbologies.TYPE_EAN_13));
		}

		[Fact]
		public void Ean13ChevronFollowsTheDigits()
		{
			Set("400638133393");
			Ean(Utility.ValidSymbologies.TYPE_EAN_13);
			Assert.DoesNotContain(">", Texts());
			Utility.Chevron = true;
			Ean(Utility.ValidSymbologies.TYPE_EAN_13);
			Assert.Equal(">", Texts().Last());
			Utility.Chevron = false;
		}

		[Fact]
		public void Isbn10BecomesEan13WithIsbnCaptionAndAddon()
		{
			Set("0-306-40615-2", "51299");
			Result result = Read(Ean(Utility.ValidSymbologies.TYPE_ISBN_10), BarcodeFormat.EAN_13);
			Assert.Equal("9780306406157", result.Text);
			Assert.Equal("51299", Addon(result));
			Assert.Contains("ISBN 0-306-40615-2", Texts());
			// The ISBN-10 check character, X included, is replaced by the EAN-13 check digit.
			Set("0-8044-2957-X");
			// 978080442957 weights to 117, so the check digit is 3.
			Assert.Equal("9780804429573", Read(Ean(Utility.ValidSymbologies.TYPE_ISBN_10), BarcodeFormat.EAN_13).Text);
		}

		[Fact]
		public void Isbn13WithHyphensReadsBack()
		{
			Set("978-3-16-148410-0");
			Assert.Equal("9783161484100", Read(Ean(Utility.ValidSymbologies.TYPE_ISBN_13), BarcodeFormat.EAN_13).Text);
			Assert.Contains("ISBN 978-3-16-148410-0", Texts());
			Set("978-3-16-14841");
			// Only 11 digits remain after the hyphens.
			Assert.Null(Ean(Utility.ValidSymbologies.TYPE_ISBN_13));
		}

		[Fact]
		public void UpcEForNumberSystems0And1()
		{
			foreach (var c in new[] { new[] { "0123456", "01234565" }, new[] { "1234503", "12345037" }, new[] { "04252610", "04252614" } })
			{
				Set(c[0]);
				Assert.Equal(c[1], Read(new CodeUPC().CodeUPC_createCode(Dpi), BarcodeFormat.UPC_E).Text);
			}
			Set("2123456");
			// Number system 2 falls outside the 0 and 1 that UPC-E accepts here.
			Assert.Null(new CodeUPC().CodeUPC_createCode(Dpi));
		}

		[Fact]
		public void UpcAAddsTheCheckDigitAndRejectsOtherLengths()
		{
			Set("03600029145");
			// 03600029145 with weights 3,1 sums to 58, so the check digit is 2.
			Assert.Equal("036000291452", Read(new CodeUPC().CodeUPC_createCode(Dpi), BarcodeFormat.UPC_A).Text);
			Set("036000291459");
			Assert.Equal("036000291452", Read(new CodeUPC().CodeUPC_createCode(Dpi), BarcodeFormat.UPC_A).Text);
			foreach (string bad in new[] { "0360002914", "0360002914A" })
			{
				Set(bad);
				Assert.Null(new CodeUPC().CodeUPC_createCode(Dpi));
			}
		}

		[Fact]
		public void SvgIsSizedAsTheBitmapInMillimetresWhateverTheCulture()
		{
			CultureInfo culture = Thread.CurrentThread.CurrentCulture;
			Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
			try
			{
				Set("ABC");
				Bitmap bm = new Code128().Code128_createCode(Dpi);
				XElement svg = Svg().Root;
				float width = float.Parse(svg.Attribute("width").Value.Replace("mm", ""), CultureInfo.InvariantCulture);
				float height = float.Parse(svg.Attribute("height").Value.Replace("mm", ""), CultureInfo.InvariantCulture);
				// The SVG may be up to one 300 dpi pixel (about 0.085 mm) larger than the bitmap,
				// never smaller.
				Assert.InRange(width - bm.Width * 25.4f / Dpi, 0, 25.4f / Dpi);
				Assert.InRange(height - bm.Height * 25.4f / Dpi, 0, 25.4f / Dpi);
				// Under de-DE a comma would be the decimal separator. The attributes must still
				// parse with the invariant culture, and the viewBox must start at the origin.
				Assert.Equal("0 0 " + svg.Attribute("width").Value.Replace("mm", "") + " " + svg.Attribute("height").Value.Replace("mm", ""), svg.Attribute("viewBox").Value);
				// START_B, A, B, C, the checksum and the stop have 3 bars each, the stop 4.
				Assert.Equal(19, svg.Elements(SvgNs + "rect").Count());
			}
			finally
			{
				Thread.CurrentThread.CurrentCulture = culture;
			}
		}

		[Fact]
		public void SvgEscapesTheCaptionAndNarrowsBarsByTheReduction()
		{
			Set("a<b&\"c\"");
			Utility.Reduction = 0.1f;
			Assert.Equal("a<b&\"c\"", Read(new Code128().Code128_createCode(Dpi), BarcodeFormat.CODE_128).Text);
			Assert.Equal(new[] { "a<b&\"c\"" }, Texts());
			// START_B begins with a 2-module bar at the left margin.
			XElement bar = Svg().Descendants(SvgNs + "rect").First();
			// The x value is MarginX 4 plus half of the 0.1 reduction. The width is two 0.33 mm
			// modules, 0.66, less 0.1.
			Assert.Equal("4.05", bar.Attribute("x").Value);
			Assert.Equal("0.56", bar.Attribute("width").Value);
			Utility.Reduction = 0;
		}

		[Fact]
		public void EvaluationWithholdsPatternsAndMarksEveryBitmap()
		{
			Assert.True(Utility.Eval);
			// With Eval set, the pattern methods return null instead of bit patterns.
			Assert.Null(new Code128().bitpattern_c128("ABC"));
			Assert.Null(new Code128().bitpattern_c128gs1("(01)09501101530003"));
			Assert.Null(new CodeEAN().bitpattern_ean13("4006381333931"));
			Assert.Null(new CodeEAN().bitpattern_ean8("12345670"));
			Assert.Null(new CodeUPC().bitpattern_upca("036000291452"));
			Assert.Null(new CodeUPC().bitpattern_upce("01234565"));

			Set("ABC");
			Assert.True(HasRed(new Code128().Code128_createCode(Dpi)));
			Set("1234567");
			Assert.True(HasRed(Ean(Utility.ValidSymbologies.TYPE_EAN_8)));
			Set("0123456");
			Assert.True(HasRed(new CodeUPC().CodeUPC_createCode(Dpi)));
			Set("03600029145");
			Assert.True(HasRed(new CodeUPC().CodeUPC_createCode(Dpi)));
		}

		/// <summary>
		/// Scans every pixel and stops at the first red one, where a pixel counts as red when R is
		/// above 200 and G and B are below 80.
		/// </summary>
		static bool HasRed(Bitmap bm)
		{
			for (int y = 0; y < bm.Height; y++)
				for (int x = 0; x < bm.Width; x++)
				{
					Color c = bm.GetPixel(x, y);
					if (c.R > 200 && c.G < 80 && c.B < 80)
						return true;
				}
			return false;
		}
	}
}
