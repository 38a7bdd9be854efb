/*
 * Holds one symbol of an equation as a text string that may start with flag tokens (@B/@b bold,
 * @U/@u underline, @I/@i italic, @x plus two hex digits for a glyph drawn in the greek font), with
 * three links: next on the same baseline, exp raised and sub lowered. Layout, drawing, hit testing
 * and height queries recurse through all three links using the offsets from calcTopY, calcExpY and
 * calcSubY, so every placement method must move children the same way. The nesting depth in
 * parents picks the font size, and exp and sub children sit one level deeper. Width and height are
 * re-measured from the text and fonts, so setFonts has to run before any measurement. The same
 * tree is also exported to TeX and to MathML.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

////////////////////////////////////////////
//            Symbol RDB
////////////////////////////////////////////
//
//	The Symbol Relative Drawing Box inherits
//  from the Relative Drawing Box class and is
//  designed to hold symbol information. It
//  points down the list to lower siblings
//  (or expressions) and down the list to
//  superscripted siblings (or superscripted
//  expressions).
//
////////////////////////////////////////////
namespace MathSpeakWrite
{
    [Serializable()]
    public class SymbolRDB : RelDrawingBase
    {
        internal String text;
        /// <summary>
        /// Head of the raised list; further raised items hang off its next chain.
        /// </summary>
        internal RelDrawingBase exp;
        /// <summary>
        /// Head of the lowered list; further lowered items hang off its next chain.
        /// </summary>
        internal RelDrawingBase sub;

        /// <summary>
        /// Chosen by setFonts from the nesting depth and used for every width, height and draw
        /// call.
        /// </summary>
        public Font normalF;
        public Font greekF;

	    //////////////////////////////////////////
	    //         Symbol Constructor
	    //////////////////////////////////////////
        public SymbolRDB
            (
             RelDrawingBase prev,       int num_parents,
             String daText,
             RelDrawingBase next,       RelDrawingBase sub,
             RelDrawingBase exp,        bool CBs,
             Graphics g
            )
            : base(prev, num_parents)
        {
            // Links are assigned before measuring because strWidthRec reads next, sub and exp to
            // size the three specially sized hex glyphs.
            this.next   = next;
            this.exp    = exp;
            this.sub    = sub;
            this.text   = daText;

            // Fonts must be set before recalcDimensions, which measures with normalF and greekF.
            setFonts();

            recalcDimensions(g);
            toogleNeighborCBDraw(CBs);
        }
        /// <summary>
        /// Chains to the main constructor with no links, so the first measurement sees no
        /// neighbors, then fills every link with an empty box; exp and sub boxes get depth
        /// num_parents + 1, the same depth the script lists use.
        /// </summary>
        public SymbolRDB(RelDrawingBase prev, int num_parents, String daText, Graphics g)
            : this(prev, num_parents, daText, null, null, null, false, g)
        {
            //sets all of the ColorBoxes to empty
            next = new ColorBoxRDB(this, num_parents);
            exp = new ColorBoxRDB(this, num_parents + 1);
            sub = new ColorBoxRDB(this, num_parents + 1);
        }


        ////////////////////////////////
        //  MISC METHODS
        ////////////////////////////////
        public override void addNeighborCBs()
        {
            // Puts an empty box in front of each link that holds real content, passing the box as
            // both first and last so the old content follows it; links that are null or already a
            // box are left alone, so repeated calls add no second box.
            if (next != null && next.GetType() != typeof(ColorBoxRDB))
            {
                ColorBoxRDB tempCB = new ColorBoxRDB(this, parents);
                insertRDBAfter(tempCB, tempCB);
            }

            if (exp != null && exp.GetType() != typeof(ColorBoxRDB))
            {
                ColorBoxRDB tempCB = new ColorBoxRDB(this, parents + 1);
                insertRDBExp(tempCB, tempCB);
            }

            if (sub != null && sub.GetType() != typeof(ColorBoxRDB))
            {
                ColorBoxRDB tempCB = new ColorBoxRDB(this, parents + 1);
                insertRDBSub(tempCB, tempCB);
            }

            toogleNeighborCBDraw(true);
        }

	    //----------------------------------------
	    //  Affects next CBs and SubCBs, ExpCBs
	    //----------------------------------------
        public override void removeNeighborCBs()
        {
            // Reverses addNeighborCBs: a leading box is dropped only when something follows it, so
            // a box that is the only entry stays as the placeholder for an empty list.
            if (next != null && next.GetType() == typeof(ColorBoxRDB) && next.next != null)
            {
                next = next.next;
                next.prev = this;
            }
            if (exp != null && exp.GetType() == typeof(ColorBoxRDB) && exp.next != null)
            {
                exp = exp.next;
                exp.prev = this;
            }
            if (sub != null && sub.GetType() == typeof(ColorBoxRDB) && sub.next != null)
            {
                sub = sub.next;
                sub.prev = this;
            }

            toogleNeighborCBDraw(false);
        }

        /// <summary>
        /// Four cases: with both neighbors the base class unlinks it; as a list head only next
        /// loses its back link; as a tail the previous item gets an empty box at this depth in its
        /// place; with neither neighbor nothing changes.
        /// </summary>
        public override void deleteSelf()
        {
            if (next != null && prev != null)
                base.deleteSelf();
            else if (next != null && prev == null)
                next.prev = null;
            else if (prev != null && next == null)
                prev.replaceRefFor(this, new ColorBoxRDB(prev, parents));
        }
	    //////////////////////////////////////////////
	    //             draws one symbol
	    //////////////////////////////////////////////
        public override void draw(float x, float y, Graphics g)
        {
            // The caller has already applied calcTopY to y, so shifted glyphs arrive at their
            // raised position.
            drawAString(g, text, FontStyle.Regular, normalF, greekF, x, y);
        }

        //////////////////////////////////////////////
        //           TREE-WISE SUB-METHODS
        //------------------------------------------
        //      CALCULATE DRAWING BOUNDS
        //////////////////////////////////////////////
        //-----------------------------------------
        //      HIGHEST Y given from this draw Y
        //-----------------------------------------
        public override float highestY(float presy)
        {
            // Smallest y, the top on screen, reached by this symbol and everything hanging from
            // it; each child is measured from its own draw y, and a null link falls back to this
            // symbol's top so it cannot lower the minimum.
            float subhighestY = (sub == null) ? (calcTopY(presy)) : sub.highestY(calcSubY(presy));
            float exphighestY = (exp == null) ? (calcTopY(presy)) : exp.highestY(calcExpY(presy));
            float nexthighestY = (next == null) ? (calcTopY(presy)) : next.highestY(presy);

	        return min(calcTopY(presy),subhighestY,exphighestY,nexthighestY);
	    }


        //-----------------------------------------
        //      LOWEST Y given from this draw Y
        //-----------------------------------------
        public override float lowestY(float presy)
        {
            // Mirror of highestY using bottoms, where a null link falls back to this symbol's own
            // bottom.
            float sublowestY = (sub == null) ? (calcTopY(presy) + height) : sub.lowestY(calcSubY(presy));
            float explowestY = (exp == null) ? (calcTopY(presy) + height) : exp.lowestY(calcExpY(presy));
            float nextlowestY = (next == null) ? (calcTopY(presy) + height) : next.lowestY(presy);

            return max(calcTopY(presy) + height, sublowestY, explowestY, nextlowestY);
        }



        //////////////////////////////////////////////
        //           TREE-WISE DRAW METHODS
        //////////////////////////////////////////////
        public override void listDraw(float x, float y, Graphics g)
        {
            // Re-measures first so the width and height used for the offsets below match the
            // current text and fonts.
            recalcDimensions(g);
            draw(x, calcTopY(y), g);

            // Both script lists start at the symbol's right edge.
            if (sub != null) sub.listDraw(x + width, calcSubY(y), g);
            if (exp != null) exp.listDraw(x + width, calcExpY(y), g);

            // next moves past the symbol, the wider script list and the hbuf gap; e.g. width 10,
            // exp list 20, sub list 8 and hbuf 4 put next at x + 34.
            if (next != null) next.listDraw(x + width + calcExpSubWidth() + hbuf, y, g);
        }


        /// <summary>
        /// Shifts the nesting depth of this symbol and its whole tree by delta, then reloads fonts
        /// and re-measures, since the font size depends on the depth.
        /// </summary>
        public override void listChangeParents(int delta, Graphics g)
        {
            parents += delta;

            setFonts();
            recalcDimensions(g);
            next.listChangeParents(delta, g);
            exp.listChangeParents(delta, g);
            sub.listChangeParents(delta, g);
        }



        //////////////////////////////////////////
        //      CALCULATING INFORMATION
        //////////////////////////////////////////
        //----------------------------------------------
        //  Find DRAWING BLOCK, given click
        //----------------------------------------------
        public override RelDrawingBase listRDBAtCoords(float x, float y, float click_x, float click_y, Graphics g)
        {
            // Uses the same x and y offsets as listDraw so a click matches what was drawn; checks
            // self, then the next chain, sub and exp, and the first hit wins, with null when
            // nothing was hit.
            if (wasClickedOn(x, y, click_x, click_y))
                return this;
            else
            {
                RelDrawingBase found;

                if (next != null)
                {
                    found = next.listRDBAtCoords(x + width + calcExpSubWidth() + hbuf, y, click_x, click_y, g);
                    if (found != null) return found;
                }

                if (sub != null)
                {
                    found = sub.listRDBAtCoords(x + width, calcSubY(y), click_x, click_y, g);
                    if (found != null) return found;
                }

                if (exp != null)
                {
                    found = exp.listRDBAtCoords(x + width, calcExpY(y), click_x, click_y, g);
                    if (found != null) return found;
                }

                return null;
            }
        }

        /// <summary>
        /// Measured from a draw y of 0, so a negative highest y is the height sticking up, e.g. -12
        /// gives 12; content that never rises gives 0.
        /// </summary>
        public override float listHeightAboveDrawY()
        {
            float highest = highestY(0);

            return (highest < 0) ? (highest * -1) : (0);
        }
        /// <summary>
        /// With a draw y of 0 the lowest y is already the distance below the baseline.
        /// </summary>
        public override float listHeightBelowDrawY()
        {
            float lowest = lowestY(0);

            return (lowest);
        }

        /// <summary>
        /// Same spacing as listDraw: symbol, hbuf gap, the wider script list, then the rest of the
        /// next chain.
        /// </summary>
        public override float listWidth()
        {
            float nextw     = 0;
            float expw      = 0;
            float subw      = 0;

            nextw = next.listWidth();
            if (exp != null) expw = exp.listWidth();
            if (sub != null) subw = sub.listWidth();

            return (width + RelDrawingBase.hbuf + nextw + RelDrawingBase.max(subw, expw));
        }

        public override string listDebugStr()
        {
            // Lists this symbol, then exp, next and sub, in that order.
            return (ToString() + '\n' +
                    exp.listDebugStr() +
                    next.listDebugStr() +
                    sub.listDebugStr());
        }

        /// <summary>
        /// Scripts are added only when they convert to something; e.g. "x" with exp converting to
        /// "2", an empty sub and next converting to "+" gives "\rm{x}^{2} +".
        /// </summary>
        public override string listConvertToTex()
        {
            string result = textToTex();

            if (exp.listConvertToTex() != "")
                result += ("^{" + exp.listConvertToTex() + "}");
            if (sub.listConvertToTex() != "")
                result += ("_{" + sub.listConvertToTex() + "}");

            if (next.listConvertToTex() != "")
                result += (" " + next.listConvertToTex());

            return result;
        }
        /// <summary>
        /// Chooses msubsup, msub, msup or a bare symbol by which scripts converted non-empty, wraps
        /// each script in an mrow, and appends the next chain with no separator.
        /// </summary>
        public override string listConvertToMathML()
        {
            string result = "";

            string subResult = sub.listConvertToMathML();
            string expResult = exp.listConvertToMathML();

            if (subResult != "" && expResult != "")
            {
                result += "<m:msubsup>";
                result += textToMathML();
                result += ("<m:mrow>" + subResult + "</m:mrow>");
                result += ("<m:mrow>" + expResult + "</m:mrow>");
                result += "</m:msubsup>";
            }
            else if (subResult != "")
            {
                result += "<m:msub>";
                result += textToMathML();
                result += ("<m:mrow>" + subResult + "</m:mrow>");
                result += "</m:msub>";
            }
            else if (expResult != "")
            {
                result += "<m:msup>";
                result += textToMathML();
                result += ("<m:mrow>" + expResult + "</m:mrow>");
                result += "</m:msup>";
            }
            else
                result += textToMathML();

            result += next.listConvertToMathML();

            return result;
        }

        /// <summary>
        /// Wraps the symbol as bold without italic in \bf{}, as plain text with letters in \rm{},
        /// and underline innermost; italic gets no wrapper and keeps TeX's default math style.
        /// </summary>
        public string textToTex()
        {
            string result = "";

            bool isBold = this.isBold();
            bool isUnderline = this.isUnderline();
            bool isItalic = this.isItalic();
            bool isHex = this.isHex();
            bool containsLetters;

            // A hex glyph counts as having no letters, so it never gets an \rm wrapper.
            if (isHex)
                containsLetters = false;
            else
                containsLetters = this.containsLetters();

            string text = "";

            if (isHex)
                text = getHex();
            else
                text = getText();

            if (isBold && !isItalic)
                result += "\\bf{";

            if (!isBold && !isItalic)
                if (containsLetters)
                    result += "\\rm{";

            if (isUnderline)
                result += "\\underline{";

            // The hex code or the stripped text is looked up, and unmatched text is emitted
            // unchanged.
            string match = lookupTexSymbol(text);

            if (match != null)
                result += match;
            else
                result += text;

            if (isUnderline)
                result += "}";

            // Closing braces run in reverse opening order so the groups nest.
            if (!isBold && !isItalic)
                if (containsLetters)
                    result += "}";

            if (isBold && !isItalic)
                result += "}";

            return result;
        }

        /// <summary>
        /// Bold alone and bold with italic each open exactly one mstyle, which the single close at
        /// the end matches; italic alone gets no style element.
        /// </summary>
        public string textToMathML()
        {
            string result = "";

            bool isBold = this.isBold();
            bool isUnderline = this.isUnderline();
            bool isItalic = this.isItalic();
            bool isHex = this.isHex();

            string text = "";

            if (isHex)
                text = getHex();
            else
                text = getText();

            if (isBold && !isItalic)
                result += "<m:mstyle fontweight=\"bold\">";
            if (isBold)
                if (isItalic)
                    result += "<m:mstyle fontweight=\"bold\" fontstyle=\"italic\">";

            // Underline is an munder with the combining low line U+0332 as its under-script.
            if (isUnderline)
                result += "<m:munder>";

            // Table matches are inserted as given, while other text is escaped for XML.
            string match = lookupMathMLSymbol(text);

            if (match != null)
                result += ("<m:mi>" + match + "</m:mi>");
            else
                result += ("<m:mi>" + System.Security.SecurityElement.Escape(text) + "</m:mi>");

            if (isUnderline)
                result += "<m:mo> &#x0332; </m:mo> </m:munder>";

            if (isBold)
                result += "</m:mstyle>";

            return result;
        }

        /// <summary>
        /// Linear search over parallel arrays: a match at index i in the hex array returns entry i
        /// of the symbol array, and null means no match.
        /// </summary>
        public string lookupTexSymbol(string text)
        {
            for (int i = 0; i < texHexArray.Length; i++)
            {
                if (texHexArray[i] == text)
                    return texSymbolArray[i];
            }

            return null;
        }

        public string lookupMathMLSymbol(string text)
        {
            for (int i = 0; i < mathMLHexArray.Length; i++)
            {
                if (mathMLHexArray[i] == text)
                    return mathMLSymbolArray[i];
            }

            return null;
        }

        /// <summary>
        /// The flag counts anywhere in the text and in either case.
        /// </summary>
        public bool isBold()
        {
            int index1 = text.IndexOf("@B") ;
            int index2 = text.IndexOf("@b") ;

            if (index1 == -1 && index2 == -1)
                return false;
            return true;
        }

        public bool isUnderline()
        {
            int index1 = text.IndexOf("@U");
            int index2 = text.IndexOf("@u");

            if (index1 == -1 && index2 == -1)
                return false;
            return true;
        }

        public bool isItalic()
        {
            int index1 = text.IndexOf("@I");
            int index2 = text.IndexOf("@i");

            if (index1 == -1 && index2 == -1)
                return false;
            return true;
        }

        public bool isHex()
        {
            int index = text.IndexOf("@x");

            if (index == -1)
                return false;
            return true;
        }


        /// <summary>
        /// Looks only at the text left after getText strips the flags; null text gives false.
        /// </summary>
        public bool containsLetters()
        {
            string checkText = getText();

            if (checkText == null)
                return false;
            else
            {
                for (int i = 0; i < checkText.Length; i++)
                {
                    if (Char.IsLetter(checkText, i))
                        return true;
                }

                return false;
            }
        }

        public string getHex()
        {
            int index = text.IndexOf("@x");

            if (index == -1)    //shouldn't happen
                return null;
            else
                return (text.Substring(index + 2, 2));
        }

        public string getText()
        {
            string result = text;

            while (result != null && result.StartsWith("@"))
            {
                if (result[1] == 'x')
                    result = result.Remove(0, 4);
                else
                    result = result.Remove(0, 2);

                if (result != null)
                    result = result.Trim();
            }

            return result;
        }


	    //--------------------------------------------------
	    //         FINDING neighbors and setting neighbors
	    //--------------------------------------------------
	    public override void replaceRefFor(RelDrawingBase initRef, RelDrawingBase repRef)
	    {
		    // Swaps whichever link holds initRef, checked in the order next, exp, sub, and points
		    // the replacement back at this symbol; with no match nothing changes.
		    if (initRef == null)
			    return;

		    if (initRef == next)
		    {
			    next = repRef;
			    repRef.prev = this;
		    }
		    else if (initRef == exp)
		    {
			    exp = repRef;
			    repRef.prev = this;
		    }
		    else if (initRef == sub)
		    {
			    sub = repRef;
			    repRef.prev = this;
            }

        }

        /// <summary>
        /// Extends the base toggle to the exp and sub links, but only where they hold an empty box.
        /// </summary>
        public override void toogleNeighborCBDraw(bool isOn)
	    {
		    base.toogleNeighborCBDraw(isOn);

		    if (sub != null && sub.GetType() == typeof(ColorBoxRDB))
			    ((ColorBoxRDB) sub).drawSelf = isOn;
		    if (exp != null && exp.GetType() == typeof(ColorBoxRDB))
			    ((ColorBoxRDB) exp).drawSelf = isOn;
	    }

        public override String ToString()
        {
            if (prev != null)
                return ("Symbol: ID = [" + ID + "] text = [" + text + "] prev = [" + prev.ID + "] next = [" + next.ID + "] exp = [" + exp.ID + "] sub = [" + sub.ID + "]");
            else
                return ("Symbol: ID = [" + ID + "] text = [" + text + "] next = [" + next.ID + "] exp = [" + exp.ID + "] sub = [" + sub.ID + "]");
        }

	    /// <summary>
	    /// Width of the wider script list, 0 for a null link; this is the gap that next and the hit
	    /// test skip past.
	    /// </summary>
	    public float calcExpSubWidth()
	    {
		    float expw = 0;
		    float subw = 0;

		    if (exp != null)
			    expw = exp.listWidth();
		    if (sub != null)
			    subw = sub.listWidth();

		    return max(subw, expw);
	    }
        ////////////////////////////////
        //  CALCULATING NEW CHILD DRAW
        //  FOR SUB CHILD DRAWING
        //-----CHILD VERITICALLY------//
        //---INSIDE PARENT HEIGHT-----//
        ////////////////////////////////

        //-------------CALEXPY-----------------
        public float calcExpY(float presy)
	    {
		    // A visible empty box sits wholly above the top, a hidden one sits at the top and
		    // takes no space, and real content has its bottom a third of the way down the symbol;
		    // e.g. top 100, height 30 and 12 below the exp's draw y gives 98.
		    if (exp.GetType()==typeof(ColorBoxRDB)) 
			    if (((ColorBoxRDB) exp).drawSelf)
				    return (calcTopY(presy) - exp.listHeightBelowDrawY());
			    else
				    return (calcTopY(presy));
		    
		    else return (calcTopY(presy) + height/3 - exp.listHeightBelowDrawY());		
	    }

	    //----------CALCSUBY---------
    	public float calcSubY(float presy) 
	    {
		    // Mirror of calcExpY: a visible box hangs below the bottom, a hidden one sits at the
		    // bottom, and real content has its top at two thirds of the height; e.g. top 100,
		    // height 30 and 0 above gives 120.
		    if (sub.GetType()==typeof(ColorBoxRDB)) 
			    if (((ColorBoxRDB) sub).drawSelf)
				    return (calcTopY(presy) + height +sub.listHeightAboveDrawY());
			    else
				    return (calcTopY(presy) + height);
		    
		    else return (calcTopY(presy) + height - height/3 + sub.listHeightAboveDrawY());
	    }

        /// <summary>
        /// The three listed hex glyphs move up by half their height so their middle sits at presy;
        /// every other symbol keeps presy.
        /// </summary>
        public float calcTopY(float presy)
        {
            string hex = this.getHex();

            if (hex == "F2" || hex == "E5" || hex == "D5")
                return (presy - (height / 2));
            else
                return presy;
        }

        //-------------------------------------------------
        //  INSERTS A LIST OF RDBs under this RDB (SUB OR EXP)
        //-------------------------------------------------

        public void insertRDBExp(RelDrawingBase first, RelDrawingBase last)
        {
            // Splices the list first..last in front of the current exp list, so the old head
            // follows last; the caller links first..last itself.
            if (exp != null)
            {
                last.next = exp;
                exp.prev = last;
            }

            exp = first;
            first.prev = this;
        }

        /// <summary>
        /// Same splice for the sub list.
        /// </summary>
        public void insertRDBSub(RelDrawingBase first, RelDrawingBase last)
        {
            if (sub != null)
            {
                last.next = sub;
                sub.prev = last;
            }

            sub = first;
            first.prev = this;
        }

        public void makeBold(Graphics g, bool turnOn)
        {
            if (turnOn) setString("@B " + text, g);
            else
            {
                int index1 = text.IndexOf("@B");
                int index2 = text.IndexOf("@b");

                if (index1 != -1) setString((text.Remove(index1, 3)), g);
                else if (index2 != -1) setString((text.Remove(index2, 3)), g);
            }

            if (isBold() && !turnOn) makeBold(g, turnOn);
        }

        public void makeItalic(Graphics g, bool turnOn)
        {
            if (turnOn) setString("@I " + text, g);
            else
            {
                int index1 = text.IndexOf("@I");
                int index2 = text.IndexOf("@i");

                if (index1 != -1) setString((text.Remove(index1, 3)), g);
                else if (index2 != -1) setString((text.Remove(index2, 3)), g);
            }

            if (isItalic() && !turnOn) makeItalic(g, turnOn);
        }

        public void makeUnderline(Graphics g, bool turnOn)
        {
            if (turnOn) setString("@U " + text, g);
            else
            {
                int index1 = text.IndexOf("@U");
                int index2 = text.IndexOf("@u");

                if (index1 != -1) setString((text.Remove(index1, 3)), g);
                else if (index2 != -1) setString((text.Remove(index2, 3)), g);
            }

            if (isUnderline() && !turnOn) makeUnderline(g, turnOn);
        }

	    /// <summary>
	    /// Width must be measured before height because strWidthRec may set height for the three
	    /// tall glyphs, and strHeight then reads it.
	    /// </summary>
	    public void recalcDimensions(Graphics g)
	    {
		    width	= strWidth(g,text,normalF,greekF);
		    height	= strHeight(g,text,normalF,greekF); 
	    }

	    /// <summary>
	    /// Sets the text and re-measures it at once.
	    /// </summary>
	    public void setString(String s, Graphics g)
	    {
		    text = s;
		    width	= strWidth(g,s,normalF,greekF);
		    height	= strHeight(g,s,normalF,greekF); 
	    }

        /// <summary>
        /// Depth 0 uses the 14 fonts, depth 1 the 12 fonts, and any deeper level the 10 fonts.
        /// </summary>
        public void setFonts()
	    {
		    if (parents == 0)
		    {
			    normalF	= normal14;
			    greekF	= greek14;
		    }
		    else if (parents == 1)
		    {
			    normalF	= normal12;
			    greekF	= greek12;
		    }
		    else
		    {
			    normalF	= normal10;
			    greekF	= greek10;
		    }
	    }

	    //this creates the RDBs for a given parse
	    //from the result that is returned from the
	    //mathparse dreaded string parser (equation
	    //parser)
	    //also creates the CBs since it needs those too..
	    //since it has to go through all the RDBs anyways
	    public static SymbolRDB[] stringsToSymbols( String[] s, int num_parents, Graphics g)
	    {
		    // Builds a next chain with one symbol per string, all at the same depth; each new
		    // symbol replaces the empty next box of the one before, so only the tail keeps its
		    // box.
		    if (s.Length>0)
		    {
			    SymbolRDB root = new SymbolRDB(null,num_parents, s[0],g);
			    SymbolRDB temp = root;

			    for (int i = 1; i < s.Length; i++)
			    {
				    temp.next = new SymbolRDB(temp,num_parents, s[i],g);
				    temp = (SymbolRDB) temp.next;
			    }

			    // Returns head and tail so the caller can splice the chain, or null for an empty
			    // array.
			    SymbolRDB[] result = new SymbolRDB[2] { root, temp };
	

			    return result; 
		    }

		    return null;
	    }

	    //------------------------------------------------------
	    //		gets width and height in pixels, given string
	    //		and font info
	    //------------------------------------------------------
	    public float strHeight(Graphics g, String s, Font normalF, Font greekF)
	    {
		    // A stretched glyph keeps the height that strWidth has just measured for it; any other
		    // symbol takes its fonts' height, so a smaller font makes it shorter.
		    string hex = this.getHex();
		    return max(normalF.Height, greekF.Height, (hex == "F2" || hex == "E5" || hex == "D5") ? height : 0);
	    }

	    public float strWidth(Graphics g, String s, Font normalF, Font greekF)
	    {
		    return strWidthRec(g,s,FontStyle.Regular,normalF,greekF,0);
	    }
	    /// <summary>
	    /// Recursive: consumes one token per call and adds its width to presx.
	    /// </summary>
	    public float strWidthRec(Graphics g, String s, FontStyle useStyle, Font normalF, Font greekF, float presx)
	    {
		    if (s.Length == 0)
			    return presx;

            string hex = this.getHex();
            float newHeight = -1;

            // For the three tall glyphs with all links present, height becomes the larger of the
            // next list's height and the sub and exp heights plus 20, capped at 150, and the font
            // is then sized in pixels to that height.
            if (hex == "F2" || hex == "E5" || hex == "D5")
            {
                if (next != null && sub != null && exp != null)
                {
                    newHeight = max(next.listHeight(), sub.listHeight() + exp.listHeight() + 20);
                    newHeight = min(newHeight, 150, 150, 150);
                    this.height = newHeight;
                }
            }
		    if (s[0] == '@')
		    {
			    if (s[1] == 'x')
			    {
				    // A truncated hex token makes the whole measurement 0.
				    if (s.Length < 4)
					    return 0;
					    
				    // Joins the two hex digits into a character code, e.g. "3F" gives 3 * 16 + 15
				    // = 63.
				    int toint = (int)(Convert.ToUInt32(s[2].ToString(), 16) * 16 +Convert.ToUInt32(s[3].ToString(), 16));
				    char tochar = (char) toint;
				    Font f;

                    if (newHeight != -1)
                        f = new Font(greekF.Name, newHeight, useStyle, GraphicsUnit.Pixel);
                    else
                        f = new Font(greekF.Name, greekF.SizeInPoints, useStyle);
				    
                    presx += charWidth(tochar, g, f);
                    f.Dispose();

				    return strWidthRec(g, s.Substring(4), useStyle, normalF, greekF, presx);
			    }
			    else
			    {
				    // Style flags are OR-ed together, so "@B @I " gives bold italic; each flag
				    // token is three characters with its space.
				    if (s[1] == 'b' || s[1] == 'B')
					    useStyle = useStyle | FontStyle.Bold;
				    if (s[1] == 'u' || s[1] == 'U')
					    useStyle = useStyle | FontStyle.Underline;
				    if (s[1] == 'i' || s[1] == 'I')
					    useStyle = useStyle | FontStyle.Italic;
				
				    if (s.Length > 3)
					    return strWidthRec(g,s.Substring(3), useStyle, normalF, greekF, presx);  
				    else
					    return 0;
			    }
		    }

		    Font f2;
            
            if (newHeight != -1)
                f2 = new Font(normalF.Name, newHeight, useStyle, GraphicsUnit.Pixel);
            else
                f2 = new Font(normalF.Name, normalF.SizeInPoints, useStyle);

		    // A space is measured in the current style and then resets it to Regular, so flags
		    // last only until the next space.
		    presx += charWidth(s[0], g, f2);
		    f2.Dispose();
		    
		    if (s[0]==' ')
			    useStyle = FontStyle.Regular;
		    
		    return strWidthRec(g, s.Substring(1), useStyle, normalF, greekF, presx);
	    }
		
	    /// <summary>
	    /// Non-space characters lose 5 pixels of measured width while spaces keep their full width;
	    /// drawing advances by the same amounts.
	    /// </summary>
	    public static float charWidth(char aChar, Graphics g, Font f)
	    {
		    if (aChar != ' ')
			    return g.MeasureString(aChar.ToString(), f).Width - 5;
		    else
			    return g.MeasureString(aChar.ToString(), f).Width;
	    }
        //////////////////////////////////////////////////////////
        //                                                      //
        //    DRAWS THE GIVEN STRING ACCORDING TO THE |@|       //
        //    FONT FLAGS                                        //
        //                                                      //
        //////////////////////////////////////////////////////////

        public float drawAString(Graphics g, String s, FontStyle useStyle, Font normalF, Font greekF, float presx, float y)
        {
            // Walks the text exactly as strWidthRec does, drawing each glyph at presx with brush
            // b, so the drawn positions match the measured width.
            if (s.Length == 0)
                return presx;

            string hex = this.getHex();
            float newHeight = -1;

            if (hex == "F2" || hex == "E5" || hex == "D5")
            {
                if (next != null && sub != null && exp != null)
                {
                    newHeight = max(next.listHeight(), sub.listHeight() + exp.listHeight() + 20);
                    newHeight = min(newHeight, 150, 150, 150);
                    this.height = newHeight;
                }
            }

            if (s[0] == '@')
            {
                if (s[1] == 'x')
                {
                    int toint = (int)(Convert.ToUInt32(s[2].ToString(), 16) * 16 + Convert.ToUInt32(s[3].ToString(), 16));
                    char tochar = (char)toint;
                    Font f;

                    if (newHeight != -1)
                        f = new Font(greekF.Name, newHeight, useStyle, GraphicsUnit.Pixel);
                    else
                        f = new Font(greekF.Name, greekF.SizeInPoints, useStyle);
                    
                    g.DrawString(tochar.ToString(), f, b, presx, y);
				
                    presx += charWidth(tochar, g, f);
                    f.Dispose();

                    return drawAString(g, s.Substring(4), useStyle, normalF, greekF, presx, y);
                }
                else
                {
                    if (s[1] == 'b' || s[1] == 'B')
                        useStyle = useStyle | FontStyle.Bold;
                    if (s[1] == 'u' || s[1] == 'U')
                        useStyle = useStyle | FontStyle.Underline;
                    if (s[1] == 'i' || s[1] == 'I')
                        useStyle = useStyle | FontStyle.Italic;

                    if (s.Length > 3)
                        return drawAString(g, s.Substring(3), useStyle, normalF, greekF, presx, y);
                    else
                        return 0;
                }
            }

            Font f2;
            
            if (newHeight != -1)
                f2 = new Font(normalF.Name, newHeight, useStyle, GraphicsUnit.Pixel);
            else
                f2 = new Font(normalF.Name, normalF.SizeInPoints, useStyle);

            g.DrawString(s[0].ToString(), f2, b, presx, y);
            presx += charWidth(s[0], g, f2);
            f2.Dispose();

            if (s[0] == ' ')
                useStyle = FontStyle.Regular;

            return drawAString(g, s.Substring(1), useStyle, normalF, greekF, presx, y);
        }

        /// <summary>
        /// Shifts y through calcTopY so the clickable box follows glyphs drawn above the line.
        /// </summary>
        public override bool wasClickedOn(float x, float y, float click_x, float click_y)
        {
            return (base.wasClickedOn(x, calcTopY(y), click_x, click_y));

        }
    }
}
