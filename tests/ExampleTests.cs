/*
 * Runs the example program in a throwaway folder and checks three outcomes. These are a decodable
 * PNG with an SVG equal to Utility.Svg, exit code 1 with no PNG for rejected data, and a non-zero
 * exit for an unknown symbology.
 */
using System;
using System.IO;
using System.Drawing;
using Dratara.Reference;
using Xunit;
using ZXing;

namespace Dratara.Reference.Tests
{
	public class ExampleTests
	{
		[Fact]
		public void ExampleWritesPngAndSvgOrRejectsTheData()
		{
			string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			Directory.CreateDirectory(folder);
			string current = Environment.CurrentDirectory;
			// Main writes into the current directory, so it is swapped for the temp folder and
			// restored in finally.
			Environment.CurrentDirectory = folder;
			try
			{
				Assert.Equal(0, Example.Program.Main(new[] { "ean13", "590123412345", "12" }));
				var reader = new BarcodeReader();
				reader.Options.PossibleFormats = new[] { BarcodeFormat.EAN_13 };
				using (Bitmap bm = new Bitmap("barcode.png"))
					Assert.Equal("5901234123457", reader.Decode(bm).Text);
				Assert.Equal(Utility.Svg, File.ReadAllText("barcode.svg"));

				File.Delete("barcode.png");
				Assert.Equal(1, Example.Program.Main(new[] { "ean8", "12345A7" }));
				Assert.False(File.Exists("barcode.png"));
				Assert.NotEqual(0, Example.Program.Main(new[] { "qr", "123" }));
			}
			finally
			{
				Environment.CurrentDirectory = current;
				Directory.Delete(folder, true);
			}
		}
	}
}
