using System;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Security;
using System.Globalization;
using System.Xml;

namespace Dratara.Reference
{
	/// <summary>
	/// Holds the settings that Code128, CodeEAN and CodeUPC read, draws their bars, and keeps the
	/// vector (SVG) copy of the last drawing. Sizes are in millimetres, font sizes in points.
	/// </summary>
	public static class Utility
	{
		/* The symbologies that CodeEAN_createCode takes as codetype */
		public enum ValidSymbologies
		{
			TYPE_EAN_8,
			TYPE_EAN_13,
			TYPE_ISBN_10,
			TYPE_ISBN_13
		}

		#region Settings
		public static string DataToEncode = "";
		/// <summary>
		/// The 2- or 5-digit EAN add-on; empty for none.
		/// </summary>
		public static string Addon = "";
		/// <summary>
		/// Code128_createCode builds GS1-128 from "(AI)data" text when this is set.
		/// </summary>
		public static bool Gs1 = false;
		public static bool HumanReadable = true;
		/// <summary>
		/// Adds the '&gt;' quiet-zone mark after the EAN-13 digits.
		/// </summary>
		public static bool Chevron = false;
		public static string HumanReadableFont = "DejaVu Sans";
		public static float HumanReadableSize = 10f;
		public static float EANFontSize = 10f;
		public static float ModuleWidth = 0.33f;
		public static float ModuleHeight = 15f;
		public static float MarginX = 4f;
		public static float MarginY = 2f;
		/// <summary>
		/// Bar width reduction in millimetres, taken evenly from both edges of each bar.
		/// </summary>
		public static float Reduction = 0f;
		#endregion

		#region Evaluation
		/// <summary>
		/// Evaluation mode: the raw bit patterns are withheld and every bitmap is marked.
		/// </summary>
		public static readonly bool Eval = true;

		/// <summary>
		/// Writes a red notice into the bottom-right corner, inside the bottom margin, so that the
		/// bars stay readable.
		/// </summary>
		public static void MakeEval(Bitmap bm)
		{
			if (!Eval)
				return;
			using (Graphics g = Graphics.FromImage(bm))
			{
				float pixels = Math.Max(MarginY * bm.VerticalResolution / 25.4f * 0.8f, 6f);
				using (Font f = new Font(HumanReadableFont, pixels, GraphicsUnit.Pixel))
				{
					string notice = "EVALUATION";
					SizeF size = g.MeasureString(notice, f);
					g.DrawString(notice, f, Brushes.Red, bm.Width - size.Width, bm.Height - size.Height);
				}
			}
		}
		#endregion

		#region Drawing
		/// <summary>
		/// Fills one bar on g, whose page unit is millimetres, and adds it to the vector copy.
		/// </summary>
		public static void MakeBar(Graphics g, RectangleF rect, float reduction)
		{
			RectangleF bar = new RectangleF(rect.X + reduction / 2, rect.Y, rect.Width - reduction, rect.Height);
			g.FillRectangle(Brushes.Black, bar);
			svg.Append("<rect x=\"" + Number(bar.X) + "\" y=\"" + Number(bar.Y) + "\" width=\"" + Number(bar.Width)
				+ "\" height=\"" + Number(bar.Height) + "\"/>\n");
		}
		#endregion

		#region Vector copy
		private static StringBuilder svg = new StringBuilder();

		/// <summary>
		/// The SVG document of the last drawing, in millimetre user units.
		/// </summary>
		public static string Svg
		{
			get { return svg.ToString(); }
		}

		public static void VectorReset()
		{
			svg.Length = 0;
		}

		public static void VectorHeader(float x, float y, float width, float height)
		{
			svg.Append("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n");
			svg.Append("<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"" + Number(width) + "mm\" height=\"" + Number(height)
				+ "mm\" viewBox=\"" + Number(x) + " " + Number(y) + " " + Number(width) + " " + Number(height) + "\">\n");
		}

		/// <summary>
		/// Adds a text that fills the line from y down to y + height, its font size in
		/// millimetres; its baseline is therefore written at y + height.
		/// </summary>
		public static void VectorText(string text, float x, float y, string font, float height)
		{
			svg.Append("<text x=\"" + Number(x) + "\" y=\"" + Number(y + height) + "\" font-family=\"" + Escape(font)
				+ "\" font-size=\"" + Number(height) + "\">" + Escape(text) + "</text>\n");
		}

		public static void VectorFooter()
		{
			svg.Append("</svg>\n");
		}

		private static string Number(float value)
		{
			return value.ToString("0.####", CultureInfo.InvariantCulture);
		}

		/* Drops the characters that XML cannot hold at all, then escapes the markup characters */
		private static string Escape(string text)
		{
			return SecurityElement.Escape(new string(text.Where(XmlConvert.IsXmlChar).ToArray()));
		}
		#endregion

		/// <summary>
		/// Code 128's escape for bytes that cannot be typed: "~" and three decimal digits from 000
		/// to 255 give that byte, so "~013" is CR and "~134" is Code128.FNC1. Every other character
		/// is copied as one byte.
		/// </summary>
		public static byte[] processTilde(string rawdata)
		{
			byte[] databuffer = new byte[rawdata.Length];
			int sidx = 0;
			for (int i = 0; i < rawdata.Length; i++)
			{
				int value;
				if (rawdata[i] == '~' && i + 3 < rawdata.Length
					&& int.TryParse(rawdata.Substring(i + 1, 3), NumberStyles.None, CultureInfo.InvariantCulture, out value)
					&& value <= 255)
				{
					databuffer[sidx++] = (byte)value;
					i += 3;
				}
				else
				{
					databuffer[sidx++] = (byte)rawdata[i];
				}
			}
			byte[] buffpass = new byte[sidx];
			Array.Copy(databuffer, buffpass, sidx);
			return buffpass;
		}
	}
}
