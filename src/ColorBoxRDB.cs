using System;
using System.Drawing;

namespace MathSpeakWrite
{
    /// <summary>
    /// ColorBoxRDB
    /// </summary>
    /// An RDB, normally considered atomic, which stands alone without connection to other RDBs.
    /// Where it differs is that it has an explicit (and permanent) spatial position in the parent's
    ///    list.
    /// #   The 'draw' function normally ignores the X, Y value passed to it.
    ///    Here, the 'draw' function will draw the self RDB at coordinates (X, Y), 
    ///    even if it is in the list and normally is drawn horizontally.
    [Serializable]
    public class ColorBoxRDB : RelDrawingBase
    {
        // TURN ON OR OFF THE SELF DISPLAY
        public bool drawSelf;
        public bool drawFilled = true; // otherwise, it's a rectangle

        //                                                                                      //
        //       CONSTRUCTOR ENTRY POINTS                                                       //
        //                                                                                      //
        public ColorBoxRDB(RelDrawingBase prev, int num_parents) : this(prev, num_parents, null)
        {

        }
        public ColorBoxRDB(RelDrawingBase prev, int num_parents, RelDrawingBase next) : base(prev, num_parents)
        {
            width = height = calcSide(num_parents);
            this.next = next;
            // New boxes start hidden until drawSelf is set.
            drawSelf = false;
        }

        private static float calcSide(float parents)
        {
            // Thinner boxes for fewer parents: 0 parents gives 24, 1 gives 22, and 2 or more gives
            // a fixed 20.
            if (parents < 2F) return 24F - (parents * 2F);
            return 20F;
        }

        /// <summary>
        /// This function will draw the red box at (x, y), filled or outlined,
        /// provided that drawSelf is set
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="g"></param>
        public override void draw(float x, float y, Graphics g)
        {
            if (drawSelf)
                if (drawFilled)
                    g.FillRectangle(b_red, x, y, width, height);
                else
                    g.DrawRectangle(p_red, x, y, width, height);
        }

        /// <summary>
        /// Same idea as the BigPara version, but this one is for a "Big" holder type.
        /// </summary>
        /// <param name="presy"></param>
        /// <returns></returns>
        public override float highestY(float presy)
        {
            // With no next, a hidden box reports a top one height below presy and a bottom at
            // presy, so it adds no vertical extent of its own.
            if (next == null && drawSelf)
                return presy;
            else if (next == null && (!drawSelf))
                return presy + this.height;
            else
                return Math.Min(presy, next.highestY(presy));
        }

        /// <summary>
        /// Same idea as the BigPara version, but this one is for a "Big" holder type.
        /// </summary>
        /// <param name="presy"></param>
        /// <returns></returns>
        public override float lowestY(float presy)
        {
            // With a next element, a shown box's own bottom is compared with the chain's extent.
            if (next == null && drawSelf)
                return presy + height;
            else if (next == null && (!drawSelf))
                return presy;
            else
                return Math.Max(drawSelf ? presy + height : presy, next.lowestY(presy));
        }

        /// <summary>
        /// Note that this guy has to check the drawSelf variable, because my "popping off"
        /// is done only by hand.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="g"></param>
        public override void listDraw(float x, float y, Graphics g)
        {
            draw(x, y, g);

            // A hidden box takes no horizontal space, so the next element starts at the same x; a
            // shown box pushes it right by width plus hbuf.
            if ((next != null) && (drawSelf))
                next.listDraw(x + width + RelDrawingBase.hbuf, y, g);
            else if (next != null)
                next.listDraw(x, y, g);
        }

        public override float listHeightAboveDrawY()
        {
            // The box is drawn downward from y, so it adds nothing above the draw line.
            if (next != null)
                return Math.Max(0F, next.listHeightAboveDrawY());
            else
                return 0F;
        }
        public override float listHeightBelowDrawY()
        {
            if (next != null)
                return Math.Max(drawSelf ? height : 0F, next.listHeightBelowDrawY());
            else if (drawSelf)
                return height;
            else
                return 0F;
        }
        public override float listWidth()
        {
            float answer1 = 0F;
            float answer2 = 0F;

            if (next != null) answer1 = next.listWidth();
            // Only a shown box adds its width.
            if (drawSelf) answer2 = this.width;  // DRAW STATUS
            return answer2 + answer1;
        }
        public override string listConvertToTex()
        {
            // The box emits no TeX or MathML of its own; it passes through the chain's output, or
            // an empty string at the end.
            string answer = "";
            if (next != null) answer = next.listConvertToTex();
            return answer;
        }
        public override string listConvertToMathML()
        {
            string answer = "";
            if (next != null) answer += next.listConvertToMathML();
            return answer;
        }
        public override void replaceRefFor(RelDrawingBase initRef, RelDrawingBase repRef)
        {
            if (initRef == null) return;
            if (initRef == next)
            {
                next = repRef;
                // repRef must be non-null whenever initRef matches next, or setting its prev
                // throws.
                repRef.prev = this;
            }
        }
        public override RelDrawingBase listRDBAtCoords(float x, float y, float click_x, float click_y, Graphics g)
        {
            if (wasClickedOn(x, y, click_x, click_y))
                return this;
            else if (next != null)
                // As in listDraw, only a shown box moves the next element right.
                return next.listRDBAtCoords(drawSelf ? x + width + RelDrawingBase.hbuf : x, y, click_x, click_y, g);
            else
                return null;
        }

        public override string ToString()
        {
            String prevID = (prev == null ? "null" : prev.ID + "");
            String nextID = (next == null ? "null" : next.ID + "");

            return "Colorbox: ID = [" + ID + "] drawStatus = [" + drawSelf + "] prev = [" + prevID + "] next = [" + nextID + "]";
        }
        // Only listen to the self popping creating, but if it is not displayed, don't listen to this type of click
        public override Boolean wasClickedOn(float x, float y, float click_x, float click_y)
        {
            // A hidden box never receives clicks.
            if (drawSelf)
                return base.wasClickedOn(x, y, click_x, click_y);
            else
                return false;
        }                
    }
}
