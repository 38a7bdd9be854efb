using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.IO; //for readTexArrays, reading in from txt file

// base class for controlling position and size of characters
// NOTE: uses draw COORDINATES not WRITING LINE coordinates (so often use writing_box.Height - y)
// assumes everything initially drawn on a horizontal baseline, but then relatively positioned from that
//by sitting atop it at an offset, or atop an extension of the thing below it (ex: division, first child, y starts at childy, but btm extends below childy)
/* draw coords (o) and width (w) and height (h)
* ______________
*|          w   |
*|      ___     |
*|h    / x  |    |
*|    /____ |    |
*|  o_______|    |
* |______________|
*/
/* writing line coords
*   |   |
* o/  --/
*  \ /
*   o/\
*   |  \  o
* - |___\/
*/
//within a coordinate system:
//x,y refers to a point (usually upper left of object)
//highest/lowestY refer to the highest and lowest Y point in the object
//heightBelowDrawY refers to the total height that lies below the draw Y
//heightAboveDrawY refers to the total height that lies above the draw Y
//listHeight = lowesty(0)-highestY(0)
namespace MathSpeakWrite
{
 [Serializable()]
 public abstract class RelDrawingBase
 {
  internal RelDrawingBase prev;
  internal RelDrawingBase next;
  internal int parents;
  // The height and width of this drawing
  public int ID;
  public float width;
  public float height;
  [NonSerialized()]
  public static int nextID = 0;

  /// <summary>
  /// These are shared across all instances and must be set by initPFC before any drawing or
  /// measuring.
  /// </summary>
  [NonSerialized()]
  //static so that measurements for stuff are precomputed beforehand
  public static Font normal14, normal12, normal10, greek14, greek12, greek10;
  [NonSerialized()]
  public static SolidBrush b, b_red; //color of drawing for obj, highlight color for sel obj
  [NonSerialized()]
  public static Pen p, p_red; //color of drawing for obj, highlight color for sel obj
  [NonSerialized()]
  public static String[] texHexArray; //hex values to conver known symbols
  [NonSerialized()]
  public static String[] texSymbolArray; //known symbols
  [NonSerialized()]
  public static String[] mathMLHexArray; //hex values to conver known symbols
  [NonSerialized()]
  public static String[] mathMLSymbolArray; //known symbols

  [NonSerialized()]
  public static int hbuf = 3; //number of pixels between atoms
  // Pure virtual functions must be declared and defined by any derived classes.
  public abstract void draw(float x, float y, Graphics g); //x,y probably upper left
  public abstract void listDraw(float x, float y, Graphics g);
  public abstract float highestY(float presy);
  public abstract float lowestY(float presy);
  public abstract float listHeightBelowDrawY();
  public abstract float listHeightAboveDrawY();
  public abstract float listWidth();
  public abstract String listConvertToTex();
  public abstract String listConvertToMathML();
  public abstract void replaceRefFor(RelDrawingBase initRef, RelDrawingBase repRef);
  public abstract RelDrawingBase listRDBAtCoords(float x, float y,
    float click_x, float click_y, Graphics g); //check children and returns lowest RDB at coords

  public static void initPFC()
  {
   b = new SolidBrush(Color.Black); b_red = new SolidBrush(Color.MidnightBlue);
   p = new Pen(b); p_red = new Pen(b_red, 2);
   normal14 = new Font("Times New Roman", 14); greek14 = new Font("Symbol", 14);
   normal12 = new Font("Times New Roman", 12); greek12 = new Font("Symbol", 12);
   normal10 = new Font("Times New Roman", 10); greek10 = new Font("Symbol", 10);
  }
  public static float max(float a, float b)
  {
   if (a > b) return a; else return b;
  }
  public static float max(float a, float b, float c)
  {
   if (a >= b && a >= c) return a; else if (b >= a && b >= c) return b; else return c;
  }
  public static float min(float a, float b, float c, float d)
  {
   if (a <= b && a <= c && a <= d) return a;
   else if (b <= a && b <= c && b <= d) return b;
   else if (c <= a && c <= b && c <= d) return c;
   else return d;
  }
  public static float max(float a, float b, float c, float d)
  {
   if (a >= b && a >= c && a >= d) return a;
   else if (b >= a && b >= c && b >= d) return b;
   else if (c >= a && c >= b && c >= d) return c;
   else return d;
  }
  private static String[] tokStrings(String text) //break into strings of numbers, variable, or symbols
  {
   int i; String[] words; String curtext = "";
   char[] delimiterChars = { ' ' };
   ArrayList al = new ArrayList();
   //Annotate a string to: find symbols (@D,@N,@2,@3,@O), combine non-conflicting symbols into a single string
   words = text.Split(delimiterChars);
   for (i = 0; i < words.Length; i++)
   {
    if (words[i].Length == 0) continue;
    // Bold, underline and italic markers are not emitted alone; they pile up in curtext and are
    // prefixed to the next plain token.
    if (words[i] == "@B" || words[i] == "@b" || words[i] == "@u" || words[i] == "@U" || words[i] == "@I" || words[i] == "@i")
     curtext = curtext + words[i] + " ";
    else if (words[i] == "@D" || words[i] == "@d" || words[i] == "@n" || words[i] == "@N" || words[i] == "@S" || words[i] == "@s" ||
        words[i] == "@2" || words[i] == "@3" || words[i] == "@O" || words[i] == "@o" ||
      words[i] == "@e" || words[i] == "@E" || words[i] == "@L" || words[i] == "@l" || words[i] == "@P" || words[i] == "@p")
     //D->division, N->square root or N_th root, S->sqrt, 2->square, 3->cube, O->division with atom numerator, e->=, L->subscript, P->superscript
     al.Add(words[i]);
    else
    {
     // Only "@x" tokens pass through as symbols; any other "@" word that is not in the lists above,
     // a lone "@" included, is dropped.
     if (words[i][0] == '@' && (words[i].Length < 2 || words[i][1] != 'x')) continue; //all comment/command strings start with @, unless its a symbol
     if (words[i].Length > 0)
     {
      curtext += words[i];
      al.Add(curtext);
      curtext = "";
     }
    }
   }
   // Example: "@B x @2 @foo y" gives {"@B x", "@2", "y"}.
   words = (String[])al.ToArray(typeof(string));
   return words;
  }
  public static RelDrawingBase addWithStr(String text, RelDrawingBase sel, ColorBoxRDB lastCB, Graphics g)
  {
   String[] symb = tokStrings(text);
   if (symb.Length == 0) return sel;
   else
   {
    RelDrawingBase RDB; ArrayList strs = new ArrayList();
    foreach (String s in symb) strs.Add(s); //convert array to ArrayList
    // Include all ColorBoxes for when not writing through interface (ex: reading in file)
    RDB = RecAddStr(strs, sel, lastCB, g);
    // The recursion can end deeper in the tree, inside a root, division or script. This climbs
    // back to the nesting level where the insert started, so the caller gets an element on its own
    // list.
    if (RDB != null && lastCB != null) { if (lastCB.parents != RDB.parents) RDB = RDB.listGetParentAtLevel(lastCB.parents); }
    else if (RDB != null && sel != null && RDB.parents != sel.parents) RDB = RDB.listGetParentAtLevel(sel.parents);
    // The inserted run takes over the colour box's successor, so the tail after the box stays
    // linked.
    if (lastCB != null && lastCB.next != null) RDB.next = lastCB.next;
    return RDB;
   }
  }
  public static RelDrawingBase RecAddStr(ArrayList strs, RelDrawingBase sel, ColorBoxRDB lastCB, Graphics g)
  {
   RelDrawingBase retRDB = sel;
   ColorBoxRDB retCB = null; //value to return at the end

   // When the previous step left an open colour box, new pieces go inside it at the box's depth;
   // otherwise they go at sel's depth. sel must not be null when lastCB is null.
   int parent = lastCB != null ? lastCB.parents : sel.parents;
   if (strs.Count == 0) return sel;
   else
   {
    String s = (String)strs[0];
    if (s == "@D" || s == "@d") retRDB = new DivisionRDB(sel, parent);
    else if (s == "@N" || s == "@n") { retRDB = new NRootRDB(sel, parent); retCB = (ColorBoxRDB)((NRootRDB)retRDB).rad; }
    else if (s == "@S" || s == "@s") { retRDB = new SqrtRDB(sel, parent); retCB = (ColorBoxRDB)((SqrtRDB)retRDB).rad; }
    else if (s == "@2")
    {
     // "@2" and "@3" apply only to a plain SymbolRDB and replace any existing exponent. Otherwise
     // they are ignored.
     if (sel != null && sel.GetType() == typeof(SymbolRDB)) ((SymbolRDB)sel).exp = new SymbolRDB(sel, sel.parents + 1, "2", g);
    }
    else if (s == "@3")
    {
     if (sel != null && sel.GetType() == typeof(SymbolRDB)) ((SymbolRDB)sel).exp = new SymbolRDB(sel, sel.parents + 1, "3", g);
    }
    else if (s == "@L" || s == "@l")
    {
     // Subscript and superscript open a colour box one level down, and the next token fills it.
     // sel must not be null here.
     if (sel.GetType() == typeof(SymbolRDB)) { retCB = new ColorBoxRDB(sel, 1 + sel.parents); ((SymbolRDB)sel).sub = retCB; }
    }
    else if (s == "@P" || s == "@p")
    {
     if (sel.GetType() == typeof(SymbolRDB)) { retCB = new ColorBoxRDB(sel, 1 + sel.parents); ((SymbolRDB)sel).exp = retCB; }
    }
    else if (s == "@O" || s == "@o")
     //division with the selected atom as numerator
     if (sel == null)
     {
      retRDB = new DivisionRDB(null, 0); retCB = (ColorBoxRDB)((DivisionRDB)retRDB).bot;
     }
     else
     {
      // The new division takes sel's place in the list. sel moves into the numerator and gets a
      // fresh colour box after it.
      RelDrawingBase temp = new DivisionRDB(sel.prev, sel.parents);
      if (sel.prev != null) sel.prev.replaceRefFor(sel, temp);
      sel.prev = temp;
      ((DivisionRDB)temp).setTop(sel);
      sel.next = new ColorBoxRDB(sel, sel.parents);
      // sel and everything after it go one level deeper, so they are counted as children of the
      // division.
      sel.listChangeParents(1, g); //level all its neighbors beneath it with it, so that move will move all
      retCB = (ColorBoxRDB)((DivisionRDB)temp).bot; retRDB = temp; sel = temp;
     }
    else
     retRDB = new SymbolRDB(sel, parent, s, g);
    // With no open box, the new piece is chained after sel directly.
    if (lastCB == null && sel != retRDB) sel.next = retRDB;
    // With an open box, the new piece replaces the box in its owner.
    if (lastCB != null && lastCB.prev != null && retRDB != sel)
     lastCB.prev.replaceRefFor(lastCB, retRDB);
    strs.RemoveAt(0);
    // Each token consumes one entry of strs; the ArrayList passed in is emptied.
    return RecAddStr(strs, retRDB, retCB, g);
   }
  }
  public RelDrawingBase(RelDrawingBase prev, int num_parents)
  {
   this.prev = prev;
   parents = num_parents;
   next = null;
   // IDs are taken from a static counter that is not serialized, so a new session numbers from 0
   // again.
   ID = nextID;
   nextID++;
  }
  public virtual void addNeighborCBs() { }
  public virtual void removeNeighborCBs() { }
  //return the string with subscripts, superscript, operators, and numbers. Will worry about spaces later
  public static String convertTextToNumbers(String textToParse)
  {
   String[] splitWords = textToParse.Split(new char[] { ' ' });
   String convertedString = "";

   bool numPrevTok = false;
   bool print = false;
   bool concat = false;

   // total holds the groups closed by thousand, million, billion or trillion, and cur holds the
   // group still open below those.
   long total = 0, cur = 0;
   for (int i = 0; i < splitWords.Length; i++)
   {
    long num = -1;
    try { num = Convert.ToInt64(splitWords[i]); }//die quietly
    catch { }
    // A token that does not parse stays at -1 and is treated as a word. A literal "-1" is treated
    // the same way.
    if (num == -1)
    {
     //To read: "five hundred and ten million three hundred fifty-eight thousand seven hundred and eleven" (without "and")
     //result 510,358,711
     if (numPrevTok && !print) //Non-exact numbers (878,091), but not 762 million, (but is "seven" "one")
     { total += cur; convertedString = convertedString + " " + total.ToString() + " "; total = 0; cur = 0; }
     numPrevTok = false;
     print = false;
     concat = false;
     convertedString = convertedString + " " + splitWords[i] + " ";
    }
    else
    {
     // A single digit after another single digit is spelled digit by digit, so "eight one" gives
     // 81 rather than 9. The earlier digit is written once, when print first turns on.
     if (num < 10 && concat) { if (!print) convertedString = convertedString + " " + Convert.ToInt32(splitWords[i - 1]); print = true; }
     //previous number between 0-10, but this number not big enough (eight one)
     if (num == 1000000000000 || num == 1000000000 || num == 1000000 || num == 1000)
     { if (cur == 0) cur = 1; total += cur * num; cur = 0; }
     else if (num == 100) { if (cur == 0) cur = 1; cur *= 100; }
     //else if U think larger, (HUNRED MILLION) concat them, otherwise treat indepndently (SIX MILLION SEVENTY FORUR)
     else if (print) { convertedString += num; numPrevTok = false; total = 0; cur = 0; }
     else cur += num;
     if (num < 10) concat = true; else concat = false;
     numPrevTok = true;
    }
   }
   // This flushes a number that ends the text, using the same rule as the flush inside the loop.
   if (numPrevTok && !print) { total += cur; convertedString += total.ToString(); }
   return convertedString.Trim();
  }
  //determines the height of a list of drawings
  public virtual float listHeight()
  {
   float val = lowestY(0) - highestY(0);
   // An empty or inverted extent counts as zero height instead of going negative.
   return (val < 0) ? 0 : val;
  }
  public virtual RelDrawingBase listGetParentAtLevel(int targetNumParents)
  {
   // Walks prev links until the depth is at or below the target. A prev chain that ends above the
   // target depth reaches null.
   if (parents <= targetNumParents) return this;
   else return prev.listGetParentAtLevel(targetNumParents);
  }
  public virtual void listChangeParents(int delta, Graphics g)
  {
   parents += delta;
   if (next != null) next.listChangeParents(delta, g);
  }
  public virtual String listDebugStr() { return this.ToString() + '\n' + (next != null ? next.listDebugStr() : ""); }
  public void readTexArrays()
  {
   //SAME as the next method, READS in CONVERT Arrays
   texHexArray = new String[200]; texSymbolArray = new String[200];

   StreamReader sr = new StreamReader("texHexArray.txt");
   String line = "a";
   int i;
   // Each line fills one slot, and the final null from ReadLine is stored as well. A file of 200
   // lines or more overflows the fixed 200 slots. The hex and symbol files are matched by index,
   // so their lines must stay in the same order.
   for (i = 0; line != null; i++) { texHexArray[i] = line = sr.ReadLine(); }
   sr.Close();

   sr = new StreamReader("texSymbolArray.txt");
   line = "a";
   for (i = 0; line != null; i++) { texSymbolArray[i] = line = sr.ReadLine(); }
   sr.Close();
  }
  public void readMathMLArrays()
  {
   //READS in CONVERT arrays
   mathMLHexArray = new String[200]; mathMLSymbolArray = new String[200];
   string line;
   int i;
   StreamReader sr = new StreamReader("mathMLHexArray.txt");
   line = "a";
   // Same layout as the TeX files: both MathML files must hold matching entries in the same order.
   for (i = 0; line != null; i++) { mathMLHexArray[i] = line = sr.ReadLine(); }
   sr.Close();

   sr = new StreamReader("mathMLSymbolArray.txt");
   line = "a";
   for (i = 0; line != null; i++) { mathMLSymbolArray[i] = line = sr.ReadLine(); }
   sr.Close();
  }

  public virtual RelDrawingBase listGetRoot() //returns a pointer to the very first RDB in the list
  {
   RelDrawingBase root = this;
   while (root.prev != null)
   {
    root = root.prev;
   }
   return root;
  }
  /// <summary>
  /// Splices the chain startSym..endSym after this node. endSym must already be the end of that
  /// chain.
  /// </summary>
  public virtual void insertRDBAfter(RelDrawingBase startSym, RelDrawingBase endSym)
  {
   //just insert elem at next, updating next.prev if not null
   if (next != null)
   {
    endSym.next = next;
    next.prev = endSym;
   }
   next = startSym;
   startSym.prev = this;
  }
  public virtual void replaceSelfWith(RelDrawingBase first, RelDrawingBase last)
  {
   // prev holds this node by reference, through next or a child slot, so the owner has to swap it
   // rather than only relink.
   if (prev != null) //new front of list
    prev.replaceRefFor(this, first);
   first.prev = prev;
   if (next != null) //new end of list
    next.prev = last;
   last.next = next;
  }
  public virtual void toogleNeighborCBDraw(bool isOn)
  {
   if (next != null && next.GetType() == typeof(ColorBoxRDB)) ((ColorBoxRDB)next).drawSelf = isOn;
  }
  //Most RDB x,y is upper left, and given width, height, determine
  public virtual bool wasClickedOn(float x, float y, float click_x, float click_y)
  {
   // Strict comparisons mean a click exactly on an edge does not count as a hit.
   if (click_x > x && click_x < x + width && click_y > y && click_y < y + height) return true;
   return false;
  }
  //This is only called AFTER validated this should be deleted. Otherwise, deleting yourself is bad
  public virtual void deleteSelf()
  {
   removeNeighborCBs(); //if its a symbol, get rid of sub/exp colorboxes
   // Removing a node between two others joins its neighbours. At either end, only the remaining
   // side is detached.
   if (prev != null && next != null)
   {
    //replace above next and below prev
    prev.replaceRefFor(this, next);
    next.prev = prev;
   }
   //possibly connect two lists that were split
   else if (prev != null && next == null) //end of list
    prev.replaceRefFor(this, null);
   else if (next != null && prev == null)
    next.prev = null;
  }
 }
}
