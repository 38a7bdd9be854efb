// Example of the expression layout library: builds the expression of its first argument the way
// an editor starts, prints its TeX and MathML and draws it into expression.png. Further arguments
// are a recogniser's alternative codes for one more character, offered in the Handwriting
// Alternatives window; the chosen one is added and the expression printed again.
// Run it in the folder that holds the data files (its build output).
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using MathSpeakWrite;

class Example
{
	static Graphics g = Graphics.FromImage(new Bitmap(1, 1));
	static RelDrawingBase head, last;

	static void Main(string[] args)
	{
		RelDrawingBase.initPFC();
		ColorBoxRDB box = new ColorBoxRDB(null, 0);
		box.readTexArrays();
		box.readMathMLArrays();
		last = RelDrawingBase.addWithStr(args[0], null, box, g);
		head = last.listGetRoot();
		Show();
		if (args.Length == 1) return;

		SymbolData math = new SymbolData(), upper = new SymbolData(), lower = new SymbolData();
		math.ReadData("mathSymbols.txt");
		upper.ReadData("upperCase.txt");
		lower.ReadData("lowerCase.txt");
		AltsWindow alts = null;
		alts = new AltsWindow(new SymbolData[] { math, upper, lower }, delegate(string name, string code)
		{
			Console.WriteLine("Chosen: " + name + " (" + code + ")");
			last = RelDrawingBase.addWithStr(code, last, null, g);
			Show();
			alts.Close();
		});
		string[] codes = new string[args.Length - 1];
		Array.Copy(args, 1, codes, 0, codes.Length);
		alts.changeAlts(codes);
		Application.Run(alts);
	}

	static void Show()
	{
		Console.WriteLine("TeX: " + head.listConvertToTex());
		Console.WriteLine("MathML: <m:math>" + head.listConvertToMathML() + "</m:math>");
		head.listDraw(0, 0, g); // settles the stretched glyphs' sizes before measuring
		float top = head.highestY(0);
		using (Bitmap bmp = new Bitmap((int)head.listWidth() + 20, (int)head.listHeight() + 20))
		{
			using (Graphics bg = Graphics.FromImage(bmp))
			{
				bg.Clear(Color.White);
				head.listDraw(10, 10 - top, bg);
			}
			bmp.Save("expression.png", ImageFormat.Png);
		}
		Console.WriteLine("Drawn: expression.png");
	}
}
