/*
 * Command-line front end that picks an encoder from the first argument and passes it the data and
 * optional add-on through Utility's static settings. It then saves the returned bitmap and
 * Utility's vector copy. It exits with 0 when both files are written, 1 when the encoder returns
 * no bitmap, and 2 on a usage error.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using Dratara.Reference;

namespace Example
{
	/// <summary>
	/// Draws one barcode at 300 dpi and writes barcode.png and barcode.svg into the current folder.
	/// </summary>
	public class Program
	{
		public static int Main(string[] args)
		{
			if (args.Length < 2 || args.Length > 3)
				return Usage();
			// The createCode methods take no data arguments, so these settings must be stored
			// before any of them runs.
			Utility.DataToEncode = args[1];
			Utility.Addon = args.Length == 3 ? args[2] : "";
			// Both code128 and gs1-128 reach Code128_createCode, and only this flag tells them
			// apart.
			Utility.Gs1 = args[0] == "gs1-128";

			Bitmap bm;
			switch (args[0])
			{
				case "code128":
				case "gs1-128":
					bm = new Code128().Code128_createCode(300);
					break;
				case "ean8":
					bm = new CodeEAN().CodeEAN_createCode(300, (int)Utility.ValidSymbologies.TYPE_EAN_8);
					break;
				case "ean13":
					bm = new CodeEAN().CodeEAN_createCode(300, (int)Utility.ValidSymbologies.TYPE_EAN_13);
					break;
				case "isbn10":
					bm = new CodeEAN().CodeEAN_createCode(300, (int)Utility.ValidSymbologies.TYPE_ISBN_10);
					break;
				case "isbn13":
					bm = new CodeEAN().CodeEAN_createCode(300, (int)Utility.ValidSymbologies.TYPE_ISBN_13);
					break;
				case "upc":
					bm = new CodeUPC().CodeUPC_createCode(300);
					break;
				default:
					return Usage();
			}
			// A null bitmap means the input was refused, so nothing is saved and no earlier output
			// file is overwritten.
			if (bm == null)
			{
				Console.Error.WriteLine("The data was rejected: " + args[0] + " cannot encode \"" + args[1] + "\"" + (args.Length == 3 ? " with add-on \"" + args[2] + "\"" : "") + ".");
				return 1;
			}
			bm.Save("barcode.png", ImageFormat.Png);
			File.WriteAllText("barcode.svg", Utility.Svg);
			Console.WriteLine("Wrote barcode.png and barcode.svg");
			return 0;
		}

		/// <summary>
		/// Exit code 2 keeps usage errors apart from rejected data, which gives 1.
		/// </summary>
		static int Usage()
		{
			Console.Error.WriteLine("usage: Example.exe code128|gs1-128|ean8|ean13|isbn10|isbn13|upc DATA [ADDON]");
			Console.Error.WriteLine("  e.g. Example.exe ean13 400638133393 12345");
			return 2;
		}
	}
}
