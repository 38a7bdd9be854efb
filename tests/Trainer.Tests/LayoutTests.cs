/*
 * Checks the expression layout library through its public calls: lists built from token strings,
 * TeX and MathML export, measuring and drawing, hit testing, list edits, insertion boxes, font
 * levels, styles, spoken-number conversion, symbol tables and the alternatives window's callback.
 * Each test builds its own lists with Build or stringsToSymbols and reads back text, sizes or
 * pixels. All of them share one measuring Graphics and the tables read once by the static
 * constructor.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using MathSpeakWrite;
using Xunit;

// The expression layout library as an editor joins it: an empty ColorBoxRDB to start, the
// conversion tables read from the working directory (the build output, where the data lies).
public class LayoutTests
{
	/// <summary>
	/// The 1x1 bitmap only supplies a Graphics for measuring and for the settling draws; nothing
	/// drawn on it is checked.
	/// </summary>
	static Graphics g = Graphics.FromImage(new Bitmap(1, 1));

	/// <summary>
	/// Runs once before the first test, so initPFC and the two table reads happen once for the
	/// whole class; the box they are called on is not kept.
	/// </summary>
	static LayoutTests()
	{
		RelDrawingBase.initPFC();
		ColorBoxRDB box = new ColorBoxRDB(null, 0);
		box.readTexArrays();
		box.readMathMLArrays();
	}

	/// <summary>
	/// Starts from a new empty box with no previous element, as Example does, and returns
	/// listGetRoot of what addWithStr gives back, since the list calls below start from the head.
	/// </summary>
	static RelDrawingBase Build(string tokens)
	{
		return RelDrawingBase.addWithStr(tokens, null, new ColorBoxRDB(null, 0), g).listGetRoot();
	}

	static string Tex(string tokens)
	{
		return Build(tokens).listConvertToTex();
	}

	[Fact]
	public void AddWithStr_BuildsEachTokenKind()
	{
		Assert.Equal(@"\rm{x}^{2} + \frac{\alpha}{\rm{y}}", Tex("x @2 + @x61 @O y"));
		Assert.Equal(@"\rm{x}^{3}", Tex("x @3"));
		Assert.Equal(@"\rm{x}_{\rm{i}}", Tex("x @L i"));
		Assert.Equal(@"\rm{e}^{\rm{x}}", Tex("e @P x"));
		Assert.Equal(@"\sqrt{\rm{x}}", Tex("@S x"));
		Assert.Equal(@"\sqrt[]{\rm{x}}", Tex("@N x"));
		Assert.Equal(@"\frac{}{}", Tex("@D"));
		Assert.Equal(@"\bf{x} \rm{\underline{y}} z", Tex("@B x @U y @I z"));
		Assert.Equal(@"\int \sum \prod", Tex("@xF2 @xE5 @xD5"));
	}

	/// <summary>
	/// A bare "@" adds no element, so x and y stay direct neighbours.
	/// </summary>
	[Fact]
	public void ALoneAtSignIsDropped()
	{
		Assert.Equal(@"\rm{x} \rm{y}", Tex("x @ y"));
	}

	[Fact]
	public void TexUsesTheTableAndKeepsUnknownCodes()
	{
		Assert.Equal(@"\alpha + \omega", Tex("@x61 + @x77"));
		Assert.Equal("41", Tex("@x41"));
	}

	/// <summary>
	/// Unlike TeX, MathML gives table characters as numeric entities, and a root with no index
	/// still writes an empty second mrow.
	/// </summary>
	[Fact]
	public void MathMLExport()
	{
		Assert.Equal("<m:msup><m:mi>x</m:mi><m:mrow><m:mi>2</m:mi></m:mrow></m:msup><m:mi>+</m:mi>"
			+ "<m:mfrac><m:mrow><m:mi>&#x03B1;</m:mi></m:mrow><m:mrow><m:mi>y</m:mi></m:mrow></m:mfrac>",
			Build("x @2 + @x61 @O y").listConvertToMathML());
		Assert.Equal("<m:mroot><m:mrow><m:mi>x</m:mi></m:mrow><m:mrow></m:mrow></m:mroot>", Build("@N x").listConvertToMathML());
		Assert.Equal("<m:msqrt><m:mi>&#x222B;</m:mi></m:msqrt>", Build("@S @xF2").listConvertToMathML());
	}

	[Fact]
	public void LayoutMeasuresAndDraws()
	{
		RelDrawingBase head = Build("x @2 + @x61 @O y");
		// The head is x with its exponent, so the whole list must be wider than x alone.
		Assert.True(head.listWidth() > head.width);
		Assert.True(head.listHeight() > 0);
		// listHeight is exactly lowestY minus highestY, so drawing at 10 - highestY(0) puts the
		// top 10 pixels down; for example, highestY(0) of -12 gives an origin y of 22.
		Assert.Equal(head.lowestY(0) - head.highestY(0), head.listHeight());
		using (Bitmap bmp = new Bitmap((int)head.listWidth() + 20, (int)head.listHeight() + 20))
		using (Graphics bg = Graphics.FromImage(bmp))
		{
			bg.Clear(Color.White);
			head.listDraw(10, 10 - head.highestY(0), bg);
			Assert.True(Inked(bmp));
		}
	}

	/// <summary>
	/// Scans column by column and stops at the first pixel whose red part is under 128; on the
	/// white background any dark ink counts.
	/// </summary>
	static bool Inked(Bitmap bmp)
	{
		for (int x = 0; x < bmp.Width; x++)
			for (int y = 0; y < bmp.Height; y++)
				if (bmp.GetPixel(x, y).R < 128) return true;
		return false;
	}

	/// <summary>
	/// Sizes settle only in listDraw, so both lists are drawn before height is read.
	/// </summary>
	[Fact]
	public void IntegralSumAndProductStretchOverWhatFollows()
	{
		foreach (string code in new string[] { "@xF2", "@xE5", "@xD5" })
		{
			RelDrawingBase alone = Build(code);
			RelDrawingBase beforeFraction = Build(code + " x @O y @O z");
			alone.listDraw(0, 0, g);
			beforeFraction.listDraw(0, 0, g);
			// Alone the operator is 20 high; before the stacked fraction it grows past 20 but
			// stays within 150, and highestY(0) of -height/2 shows it is centred on the line.
			Assert.Equal(20, alone.height);
			Assert.True(beforeFraction.height > 20 && beforeFraction.height <= 150);
			Assert.Equal(-beforeFraction.height / 2, beforeFraction.highestY(0));
		}
	}

	/// <summary>
	/// Ties must still give the largest value, for example max(5, 5, 1) is 5, not 1.
	/// </summary>
	[Fact]
	public void SymbolHeightIsTheTallerFontWhenTheyTie()
	{
		Assert.Equal(5, RelDrawingBase.max(5, 5, 1));
		Assert.Equal(5, RelDrawingBase.max(1, 5, 5));
		Assert.Equal(7, RelDrawingBase.max(5, 5, 7));
		Assert.True(Build("x").height > 0);
	}

	[Fact]
	public void FindsTheElementAtAPoint()
	{
		RelDrawingBase head = Build("x + y");
		// plusX is x's width plus the gap hbuf, so a point one pixel past it lies in the plus,
		// while a point left of the origin finds nothing.
		float plusX = head.width + RelDrawingBase.hbuf;
		RelDrawingBase plus = head.listRDBAtCoords(0, 0, plusX + 1, 1, g);
		Assert.Contains("text = [+]", plus.ToString());
		Assert.Same(head, head.listRDBAtCoords(0, 0, 1, 1, g));
		Assert.Null(head.listRDBAtCoords(0, 0, -5, 1, g));
		// Hidden insertion boxes take no room, so the click still finds what is drawn there.
		head.addNeighborCBs();
		head.toogleNeighborCBDraw(false);
		Assert.Same(plus, head.listRDBAtCoords(0, 0, plusX + 1, 1, g));
	}

	/// <summary>
	/// calcRadX gives where the radicand starts, so two pixels in hits the empty radicand box in
	/// either root kind; drawFilled false is its outline form.
	/// </summary>
	[Fact]
	public void AnEmptyRootsRadicandIsAnOutlineThatAClickFinds()
	{
		foreach (string root in new string[] { "@S", "@N" })
		{
			RelDrawingBase head = Build(root);
			float radX = ((NRootRDB)head).calcRadX(0);
			RelDrawingBase found = head.listRDBAtCoords(0, 0, radX + 2, 2, g);
			Assert.IsType<ColorBoxRDB>(found);
			Assert.False(((ColorBoxRDB)found).drawFilled);
		}
	}

	[Fact]
	public void EditsRelinkTheList()
	{
		// stringsToSymbols links its results into one list, so ab[0] reaches b, and it gives null
		// for no strings.
		SymbolRDB[] ab = SymbolRDB.stringsToSymbols(new string[] { "a", "b" }, 0, g);
		Assert.Equal(@"\rm{a} \rm{b}", ab[0].listConvertToTex());
		Assert.Null(SymbolRDB.stringsToSymbols(new string[0], 0, g));

		SymbolRDB[] cd = SymbolRDB.stringsToSymbols(new string[] { "c", "d" }, 0, g);
		// The range cd[0]..cd[1] is spliced in whole; deleteSelf unlinks one element, and
		// replaceSelfWith puts a range in its place, also at the list's end.
		ab[0].insertRDBAfter(cd[0], cd[1]);
		Assert.Equal(@"\rm{a} \rm{c} \rm{d} \rm{b}", ab[0].listConvertToTex());

		cd[0].deleteSelf();
		Assert.Equal(@"\rm{a} \rm{d} \rm{b}", ab[0].listConvertToTex());

		SymbolRDB[] ef = SymbolRDB.stringsToSymbols(new string[] { "e", "f" }, 0, g);
		cd[1].replaceSelfWith(ef[0], ef[1]);
		Assert.Equal(@"\rm{a} \rm{e} \rm{f} \rm{b}", ab[0].listConvertToTex());

		ab[1].deleteSelf();
		Assert.Equal(@"\rm{a} \rm{e} \rm{f}", ab[0].listConvertToTex());

		// Scripts are made at level 1; MathML then writes the subscript before the superscript
		// inside msubsup.
		SymbolRDB[] two = SymbolRDB.stringsToSymbols(new string[] { "2" }, 1, g);
		SymbolRDB[] n = SymbolRDB.stringsToSymbols(new string[] { "n" }, 1, g);
		ab[0].insertRDBExp(two[0], two[0]);
		ab[0].insertRDBSub(n[0], n[0]);
		Assert.Equal(@"\rm{a}^{2}_{\rm{n}} \rm{e} \rm{f}", ab[0].listConvertToTex());
		Assert.StartsWith("<m:msubsup><m:mi>a</m:mi><m:mrow><m:mi>n</m:mi></m:mrow><m:mrow><m:mi>2</m:mi></m:mrow></m:msubsup>",
			ab[0].listConvertToMathML());
	}

	/// <summary>
	/// Insertion boxes widen the list but add nothing to TeX, and removing them restores the exact
	/// former width.
	/// </summary>
	[Fact]
	public void InsertionBoxesComeAndGo()
	{
		RelDrawingBase head = Build("x + y");
		float width = head.listWidth();
		head.addNeighborCBs();
		Assert.True(head.listWidth() > width);
		Assert.Equal(@"\rm{x} + \rm{y}", head.listConvertToTex());
		head.removeNeighborCBs();
		Assert.Equal(width, head.listWidth());
	}

	/// <summary>
	/// The radicand box is built at level 4 and x at level 1, yet z added in the box found two
	/// pixels past calcRadX gets 12, the size ChangingLevels shows for one level down, and goes
	/// ahead of x.
	/// </summary>
	[Fact]
	public void ARootsRadicandBoxIsOneLevelDeeper()
	{
		SymbolRDB x = SymbolRDB.stringsToSymbols(new string[] { "x" }, 1, g)[0];
		NRootRDB root = new NRootRDB(null, 0, new ColorBoxRDB(null, 0), x, new ColorBoxRDB(null, 4));
		root.addNeighborCBs();
		RelDrawingBase box = root.listRDBAtCoords(0, 0, root.calcRadX(0) + 2, 2, g);
		Assert.Equal(22, box.width);
		RelDrawingBase z = RelDrawingBase.addWithStr("z", null, (ColorBoxRDB)box, g);
		Assert.Equal(12, ((SymbolRDB)z).normalF.Size);
		Assert.Equal(@"\sqrt[]{\rm{z} \rm{x}}", root.listConvertToTex());
	}

	/// <summary>
	/// The root adds width for its sign around x.
	/// </summary>
	[Fact]
	public void ASquareRootOfAGivenRadicand()
	{
		SymbolRDB x = SymbolRDB.stringsToSymbols(new string[] { "x" }, 1, g)[0];
		SqrtRDB root = new SqrtRDB(null, 0, new ColorBoxRDB(null, 0), x);
		Assert.Equal(@"\sqrt{\rm{x}}", root.listConvertToTex());
		Assert.True(root.listWidth() > x.width);
	}

	/// <summary>
	/// Each call shifts the level by its argument, since the same call twice gives 12 and then 10.
	/// </summary>
	[Fact]
	public void ChangingLevelsChangesTheFontSize()
	{
		SymbolRDB x = (SymbolRDB)Build("x y");
		x.listChangeParents(1, g);
		Assert.Equal(12, x.normalF.Size);
		x.listChangeParents(1, g);
		Assert.Equal(10, x.normalF.Size);
	}

	/// <summary>
	/// Bold with italic drops both TeX marks but keeps both as mstyle attributes in MathML;
	/// underline alone becomes munder.
	/// </summary>
	[Fact]
	public void StylesTurnOnAndOff()
	{
		SymbolRDB x = (SymbolRDB)Build("x");
		x.makeBold(g, true);
		Assert.Equal(@"\bf{x}", x.listConvertToTex());
		x.makeItalic(g, true);
		Assert.Equal("x", x.listConvertToTex());
		Assert.Equal("<m:mstyle fontweight=\"bold\" fontstyle=\"italic\"><m:mi>x</m:mi></m:mstyle>", x.listConvertToMathML());
		x.makeBold(g, false);
		x.makeItalic(g, false);
		x.makeUnderline(g, true);
		Assert.Equal(@"\rm{\underline{x}}", x.listConvertToTex());
		Assert.Equal("<m:munder><m:mi>x</m:mi><m:mo> &#x0332; </m:mo> </m:munder>", x.listConvertToMathML());
		x.makeUnderline(g, false);
		Assert.Equal(@"\rm{x}", x.listConvertToTex());
	}

	/// <summary>
	/// The second case traces as 5×100+10 = 510 million, 3×100+50+8 = 358 thousand, then 7×100+11 =
	/// 711, giving 510358711; "8 1" just joins to 81. The spacing left around dropped words is
	/// pinned as it is.
	/// </summary>
	[Fact]
	public void SpokenNumbersBecomeNumerals()
	{
		Assert.Equal("x  equals 205", RelDrawingBase.convertTextToNumbers("x equals 2 100 5"));
		Assert.Equal("510358711", RelDrawingBase.convertTextToNumbers("5 100 10 1000000 3 100 50 8 1000 7 100 11"));
		Assert.Equal("81 apples", RelDrawingBase.convertTextToNumbers("8 1 apples"));
		Assert.Equal("6000070  x", RelDrawingBase.convertTextToNumbers("6 1000000 70 x"));
	}

	/// <summary>
	/// Table lines are a name, a tab, then a code that keeps any further tabs; the blank line and
	/// the line without a tab add nothing, and the argument-less ReadData leaves the two entries.
	/// </summary>
	[Fact]
	public void SymbolTablesReadAndLookUp()
	{
		string file = Path.GetTempFileName();
		File.WriteAllText(file, "alpha\t@x61\n\nno tab\ntab\ta\tb\n");
		SymbolData sd = new SymbolData();
		sd.ReadData(file);
		sd.ReadData();
		File.Delete(file);
		Assert.Equal(2, sd.NumSyms(0));
		Assert.Equal("alpha", sd.NameCorrespondingToCode("@x61"));
		Assert.Equal("a\tb", sd.CodeCorrespondingToName("tab"));
		Assert.Equal("tab", sd.NameN(1));
		Assert.Null(sd.CodeCorrespondingToName("beta"));
	}

	[Fact]
	public void AlternativesHandTheChosenNameAndCodeOn()
	{
		SymbolData math = new SymbolData(), lower = new SymbolData();
		math.ReadData("mathSymbols.txt");
		lower.ReadData("lowerCase.txt");
		string chosen = null;
		AltsWindow alts = new AltsWindow(new SymbolData[] { math, lower }, delegate(string name, string code) { chosen = name + "=" + code; });
		alts.changeAlts(new string[] { "@x62", "@x00", "@xF2" });
		ListBox box = (ListBox)alts.Controls["AltsBox"];
		Assert.Equal(2, box.Items.Count);
		Assert.Equal("0:\tbeta", box.Items[0]);
		Assert.Equal("2:\tintegral", box.Items[1]);
		Ui.Raise(alts.Controls["button1"], "OnClick", EventArgs.Empty);
		Assert.Null(chosen);
		box.SelectedIndex = 1;
		Ui.Raise(alts.Controls["button1"], "OnClick", EventArgs.Empty);
		Assert.Equal("integral=@xF2", chosen);
		alts.Dispose();
	}
}
