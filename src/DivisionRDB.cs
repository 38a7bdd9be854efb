/*
 * Lays out and draws a fraction as one node in a linked chain of drawing nodes: the numerator list
 * sits above a horizontal bar, the denominator list below it, and the rest of the expression
 * continues to the right through next. The calc methods turn the node's pen position into the
 * position of each child list. Drawing, layout extremes, hit testing and the TeX and MathML
 * exports all recurse through top, bot and next using those same positions. Width and height are
 * recomputed from the child lists before most uses, so they follow edits made to the children.
 * ColorBoxRDB placeholders are spliced in front of each slot and taken out again.
 */
using System;
namespace MathSpeakWrite
{
    [Serializable()]
    public class DivisionRDB : RelDrawingBase
    {

        /// <summary>
        /// Vertical gap between the bar and each child list; being static, it is shared by every
        /// fraction and is copied from the horizontal gap when the type is initialized.
        /// </summary>
        public static float vbuf = hbuf;

        /// <summary>
        /// Each slot holds the first node of a list that continues through its next links; top is
        /// the numerator, bot the denominator.
        /// </summary>
        internal RelDrawingBase top;
        internal RelDrawingBase bot;

        public DivisionRDB (RelDrawingBase prev, int num_parents, RelDrawingBase topRDB, RelDrawingBase botRDB, RelDrawingBase next) : base(prev,num_parents)
        {
            this.top = topRDB;
            this.bot = botRDB;
            this.next = next;
        }

        /// <summary>
        /// Starts with all three slots empty, then adds and removes the placeholder boxes; removal
        /// only unwraps a box that leads to further content, so each empty slot is left holding a
        /// ColorBoxRDB rather than null.
        /// </summary>
        public DivisionRDB (RelDrawingBase prev, int num_parents) : this(prev, num_parents, null, null, null)
        {
            // Add color box children
            this.addNeighborCBs();
            this.removeNeighborCBs();
        }

        public float calcTopY (float presy)
        {
            // The y passed to a list is its baseline and grows downward, so the numerator's
            // baseline is raised by its depth below its own baseline plus vbuf, which leaves its
            // lowest point vbuf above the bar.
            return calcLineY(presy) - top.listHeightBelowDrawY() - vbuf;
        }

        public float calcLineY (float presy)
        {
            // The bar sits a fixed 8 units below the surrounding baseline; calcTopY and calcBotY
            // both measure from it.
            return presy + 8;
        }

        public float calcNextY (float presy)
        {
            return presy;
        }

        public float calcBotY (float presy)
        {
            // The denominator's baseline is lowered by its height above its own baseline plus
            // vbuf, so its highest point lands vbuf below the bar.
            return calcLineY(presy) + bot.listHeightAboveDrawY() + vbuf;
        }

        public float calcTopX (float presx)
        {
            float top_width = top.listWidth();
            float bot_width = bot.listWidth();

            // The narrower list is centred over the wider one: with top width 20, bottom width 40
            // and presx 0, the numerator starts at hbuf + 10 while the denominator starts at hbuf;
            // equal widths both start at presx + hbuf.
            return top_width >= bot_width ? presx + hbuf : (bot_width - top_width)/2 + hbuf + presx;
        }

        public float calcBotX (float presx)
        {
            float top_width = top.listWidth();
            float bot_width = bot.listWidth();

            return bot_width >= top_width ? presx + hbuf : (top_width - bot_width)/2 + hbuf + presx;
        }

        public float calcNextX (float presx)
        {
            // Uses the same width + hbuf that listWidth adds before the width of the next list, so
            // the two stay consistent.
            return presx + this.width + hbuf;
        }

        public void recalcDimensions()
        {
            // Width leaves hbuf of bar on each side of the wider child plus one more hbuf, and
            // height counts both child lists plus a vbuf gap on each side of the bar; both read
            // top and bot, so neither may be null here.
            this.width = 3*hbuf + max(top.listWidth(),bot.listWidth());
            this.height = 2*vbuf + top.listHeight() + bot.listHeight();
        }

        public void setBot (RelDrawingBase newBot)
        {
            this.bot = newBot;
            // The child's back link is pointed at this fraction before the size is refreshed from
            // the new child.
            newBot.prev = this;
            this.recalcDimensions();
        }

        public void setTop (RelDrawingBase newTop)
        {
            this.top = newTop;
            newTop.prev = this;
            this.recalcDimensions();
        }

        public override void addNeighborCBs ()
        {

            // A slot that already starts with a ColorBoxRDB is left alone, so a second call adds
            // no second box.
            if (this.top == null || this.top.GetType () != typeof(ColorBoxRDB))
            {
                // Child boxes sit one parent level deeper than the fraction, while the box for
                // next stays at the fraction's own level.
                ColorBoxRDB CBtop = new ColorBoxRDB(this, parents + 1);
                if (this.top != null)
                {
                    // The box is spliced in front of the existing list rather than replacing it,
                    // so removeNeighborCBs can unwrap it by following the box's next.
                    CBtop.next = top;
                    this.top.prev = CBtop;
                }
                this.top = CBtop;
            }

            if (this.bot == null || this.bot.GetType () != typeof(ColorBoxRDB))
            {
                ColorBoxRDB CBbot = new ColorBoxRDB(this, parents + 1);
                if (this.bot != null)
                {
                    CBbot.next = bot;
                    this.bot.prev = CBbot;
                }
                this.bot = CBbot;
            }

            if (this.next == null || this.next.GetType () != typeof(ColorBoxRDB))
            {
                ColorBoxRDB CBnext = new ColorBoxRDB(this, parents);
                if (this.next != null)
                {
                    CBnext.next = next;
                    this.next.prev = CBnext;
                }
                this.next = CBnext;
            }
            this.toogleNeighborCBDraw(true);
        }

        public override void removeNeighborCBs ()
        {
            // Only a box that leads to further content is unwrapped; a box standing alone in an
            // empty slot stays, so the slot is never left null.
            if (this.top != null && this.top.GetType () == typeof(ColorBoxRDB) && this.top.next != null)
            {
                this.top = this.top.next;
                this.top.prev = this;
            }

            if (this.bot != null && this.bot.GetType () == typeof(ColorBoxRDB) && this.bot.next != null)
            {
                this.bot = this.bot.next;
                this.bot.prev = this;
            }

            if (this.next != null && this.next.GetType () == typeof(ColorBoxRDB) && this.next.next != null)
            {
                this.next = this.next.next;
                this.next.prev = this;
            }
            this.toogleNeighborCBDraw(false);
        }

        public override void draw (float x, float y, System.Drawing.Graphics g)
        {
            // Dimensions are refreshed first because the bar's length is this.width.
            this.recalcDimensions();

            float line_y = this.calcLineY(y);

            g.DrawLine(RelDrawingBase.p,x,line_y,x+width,line_y);
        }

        public override float highestY (float presy)
        {
            // Returns the smallest y reached by this node and everything attached to it, since y
            // grows downward; each child is measured at the baseline listDraw would give it, and
            // an empty slot counts as presy.
            this.recalcDimensions();

            float top_y;

            if (top == null)
            {
                top_y = presy;
            }
            else
            {
                top_y = top.highestY(calcTopY(presy));
            }

            float bot_y;

            if (bot == null)
            {
                bot_y = presy;
            }
            else
            {
            bot_y = bot.highestY(calcBotY(presy));
            }

            float next_y;

            if (next == null)
            {
                next_y = presy;
            }
            else
            {
                next_y = next.highestY(calcNextY(presy));
            }

            return min(presy,top_y,bot_y,next_y);

        }

        public override float lowestY (float presy)
        {
            // Gives the largest y over the numerator, denominator and next lists, each measured at
            // its own drawing baseline.
            this.recalcDimensions();

            float top_y;

            if (top == null)
            {
                top_y = presy;
            }
            else
            {
                top_y = top.lowestY(calcTopY(presy));
            }

            float bot_y;

            if (bot == null)
            {
                bot_y = presy;
            }
            else
            {
                bot_y = bot.lowestY(calcBotY(presy));
            }

            float next_y;

            if (next == null)
            {
                next_y = presy;
            }
            else
            {
            next_y = next.lowestY(calcNextY(presy));
            }

            return max(top_y,bot_y,next_y);

        }

        public override void listChangeParents (int delta, System.Drawing.Graphics g)
        {
            // Shifts the nesting level of this node and of every list it owns by delta, then
            // recomputes width and height from the updated children.
            this.parents+=delta;
            this.top.listChangeParents(delta,g);
            this.bot.listChangeParents(delta,g);
            this.next.listChangeParents(delta,g);
            this.recalcDimensions();
        }

        public override string listDebugStr ()
        {
            return this.ToString() + "\n" + this.top.listDebugStr() + this.bot.listDebugStr() + this.next.listDebugStr();
        }

        public override string listConvertToTex ()
        {
            // Produces \frac{top}{bot}; the rest of the expression follows after a space only when
            // it exports to non-empty text.
            string ret = "\\frac{" + this.top.listConvertToTex() + "}{" + this.bot.listConvertToTex() + "}";
            if (this.next.listConvertToTex() != "")
                ret+= " " + this.next.listConvertToTex();
            return ret;
        }

        public override string listConvertToMathML ()
        {
            // Each child is wrapped in an mrow, so a multi-node list forms a single argument of
            // mfrac; the next list follows the closing tag as a sibling.
            string ret = "<m:mfrac>";
            ret += "<m:mrow>" + this.top.listConvertToMathML() + "</m:mrow>";
            ret += "<m:mrow>" + this.bot.listConvertToMathML() + "</m:mrow>";
            ret += "</m:mfrac>";
            ret += this.next.listConvertToMathML();
            return ret;
        }

        public override void listDraw (float x, float y, System.Drawing.Graphics g)
        {
            // The bar is drawn first, then each child list at the position its calc method gives,
            // the same positions hit testing uses.
            this.draw(x,y,g);
            top.listDraw(this.calcTopX(x), this.calcTopY(y), g);
            bot.listDraw(this.calcBotX(x), this.calcBotY(y), g);
            next.listDraw(this.calcNextX(x), this.calcNextY(y), g);

        }

        public override float listHeightAboveDrawY ()
        {
            // highestY(0) is negative for content above the baseline, so negating it gives the
            // height above the baseline.
            return -1*this.highestY(0);
        }

        public override float listHeightBelowDrawY ()
        {
            // Depth below the baseline is whatever part of listHeight is not above it.
            return listHeight()-listHeightAboveDrawY();
        }

        public override float listWidth ()
        {
            this.recalcDimensions();

            // Width of the whole row: this fraction, one gap, then everything after it.
            return width + hbuf + next.listWidth();
        }

        public override RelDrawingBase listRDBAtCoords (float x, float y, float click_x, float click_y,
                System.Drawing.Graphics g)
        {
            RelDrawingBase ret ;

            // Children are tested before the fraction itself, in next, top, bot order, and the
            // first hit wins, so a click over a child selects the child rather than the bar.
            if (next != null)
            {
                ret = next.listRDBAtCoords(this.calcNextX(x), this.calcNextY(y), click_x, click_y, g);
                if (ret != null)
                    return ret;
            }

            if (top != null)
            {
                ret = top.listRDBAtCoords(this.calcTopX(x), this.calcTopY(y), click_x, click_y, g);
                if (ret != null)
                    return ret;
            }

            if (bot != null)
            {
                ret = bot.listRDBAtCoords(this.calcBotX(x), this.calcBotY(y), click_x, click_y, g);
                if (ret != null)
                    return ret;
            }

            if (this.wasClickedOn(x,y,click_x,click_y))
                return this;
            else
                return null;
        }

        public override void replaceRefFor (RelDrawingBase initRef, RelDrawingBase repRef)
        {
            // A null initRef changes nothing; otherwise the first slot holding exactly that
            // object, checked in next, top, bot order, is pointed at repRef, whose prev is set
            // back to this fraction.
            if (initRef == null)
                return;
            if (object.ReferenceEquals(initRef,this.next))
            {
                this.next = repRef;
                repRef.prev = this;
            }
            else if (object.ReferenceEquals(initRef,this.top))
            {
                this.top = repRef;
                repRef.prev = this;
            }
            else if (object.ReferenceEquals(initRef,this.bot))
            {
                this.bot = repRef;
                repRef.prev = this;
            }
        }

        public override string ToString ()
        {
            // A missing neighbour prints as null, so the string can be built for partly linked
            // nodes.
            string prev_str = prev != null ? prev.ID.ToString() : "null";
            string top_str = top != null ? top.ID.ToString() : "null";
            string bot_str = bot != null ? bot.ID.ToString() : "null";
            string next_str = next != null ? next.ID.ToString() : "null";

            return "Division Bar, ID = [" + this.ID + "] prev = [" + prev_str + "] top = [" + top_str + "] bot = [" + bot_str + "] next = [" + next_str + "]";
        }

        public override void toogleNeighborCBDraw (bool isOn)
        {
            // The next placeholder is drawn only while on; numerator and denominator placeholders
            // are always drawn and only their fill follows isOn, so empty slots stay visible.
            if (next != null && this.next.GetType () == typeof(ColorBoxRDB))
                ((ColorBoxRDB)next).drawSelf = isOn;

            if (bot != null && this.bot.GetType () == typeof(ColorBoxRDB))
            {
                ((ColorBoxRDB)bot).drawSelf = true;
                ((ColorBoxRDB)bot).drawFilled = isOn;
            }

            if (top != null && this.top.GetType () == typeof(ColorBoxRDB))
            {
                ((ColorBoxRDB)top).drawSelf = true;
                ((ColorBoxRDB)top).drawFilled = isOn;
            }
        }

        public override bool wasClickedOn (float x, float y, float click_x, float click_y)
        {
            // The base test receives the numerator's highest y in place of the baseline, so the
            // fraction's click area is anchored at the top of the numerator.
            return base.wasClickedOn(x,top.highestY(calcTopY(y)),click_x,click_y);
        }
    }
}
