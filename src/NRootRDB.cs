/*
 * Lays out and draws an nth root as one node in the linked chain: the radicand list sits under the
 * overline of a radical sign, the degree list sits in the crook to its left, and the rest of the
 * expression continues through next. The calc methods turn the pen position into the sign's
 * segment points and into each child's baseline. Drawing, layout extremes, hit testing and export
 * all recurse through deg, rad and next using them. Height and width come from the child lists in
 * recalcDimensions, which most methods call first so the sign tracks edits to the radicand and
 * degree.
 */
using System;
namespace MathSpeakWrite
{
    [Serializable()]
    public class NRootRDB : RelDrawingBase
    {
        /// <summary>
        /// Gap between the radicand's top and the overline; it is shared by all roots and taken
        /// from the horizontal gap.
        /// </summary>
        public static float vbuf = RelDrawingBase.hbuf;
        internal RelDrawingBase rad;
        internal RelDrawingBase deg;

        /// <summary>
        /// Stores the given lists in their slots as they are and only sets how any placeholder
        /// boxes among them are shown.
        /// </summary>
        public NRootRDB (RelDrawingBase prev, int num_parents, RelDrawingBase next, RelDrawingBase radicand, RelDrawingBase degree) : base(prev,num_parents)
        {
            this.rad = radicand;
            this.deg = degree;
            this.next = next;
            this.toogleNeighborCBDraw(false);
        }

        /// <summary>
        /// A fresh root gets an empty placeholder box in every slot, with the degree box four
        /// parent levels deeper than the root and the radicand box one deeper.
        /// </summary>
        public NRootRDB (RelDrawingBase prev, int num_parents) : base(prev,num_parents)
        {
            this.rad = new ColorBoxRDB(this, num_parents + 1);
            this.deg = new ColorBoxRDB(this, num_parents + 4);
            this.next = new ColorBoxRDB(this, num_parents);
            this.toogleNeighborCBDraw(false);
        }

        public float calcSeg1X (float presx)
        {
            // Places the start of the short stroke so its right end, height/8 further on, meets
            // the degree's right edge: with height 40 and degree width 30 the stroke starts at
            // presx + 25, but with degree width 8, narrower than height/4, it starts at presx.
            return (this.height/8)>(this.deg.listWidth()-(this.height/8))?presx:presx + deg.listWidth()-(this.height/8);
        }

        public float calcSeg3Y (float presy)
        {
            // Y of the overline: the radicand's height above its baseline plus vbuf, measured up
            // from the baseline.
            return presy-(rad.listHeightAboveDrawY()+vbuf);
        }

        public float calcInsideWidth ()
        {
            return rad.listWidth() + 2*RelDrawingBase.hbuf;
        }

        public float calcLeadWidth ()
        {
            // The part left of the radicand is at least a quarter of the height and widens to fit
            // a wide degree.
            return RelDrawingBase.max(this.height/4, deg.listWidth());
        }

        public float calcRadX (float presx)
        {
            return this.calcLeadWidth() + RelDrawingBase.hbuf + presx;
        }

        public float calcRadY (float presy)
        {
            return presy;
        }

        public float calcDegX (float presx)
        {
            return presx;
        }

        public float calcDegY (float presy)
        {
            // Sets the degree's baseline so its lowest point sits halfway down the sign; at height
            // 40 the degree ends 20 below the overline.
            return calcSeg3Y(presy) + (this.height/2) - deg.listHeightBelowDrawY();
        }

        public float calcNextX (float presx)
        {
            return presx + this.width + RelDrawingBase.hbuf;
        }

        public float calcNextY (float presy)
        {
            return presy;
        }

        public void recalcDimensions ()
        {
            // Height spans the overline gap plus the radicand; width reads height through
            // calcLeadWidth, so height must be set first.
            this.height = vbuf + rad.listHeight();
            this.width = calcInsideWidth() + calcLeadWidth();
        }

        public override void addNeighborCBs ()
        {
            if (this.deg == null || this.deg.GetType () != typeof(ColorBoxRDB))
            {
                ColorBoxRDB CBdeg = new ColorBoxRDB(this, parents + 4);
                if (this.deg != null)
                {
                    CBdeg.next = deg;
                    this.deg.prev = CBdeg;
                }
                this.deg = CBdeg;
            }

            if (this.rad == null || this.rad.GetType () != typeof(ColorBoxRDB))
            {
                ColorBoxRDB CBrad = new ColorBoxRDB(this, parents + 1);
                if (this.rad != null)
                {
                    CBrad.next = rad;
                    this.rad.prev = CBrad;
                }
                this.rad = CBrad;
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
            if (this.deg != null && this.deg.GetType () == typeof(ColorBoxRDB) && this.deg.next != null)
            {
                this.deg = this.deg.next;
                this.deg.prev = this;
            }

            if (this.rad != null && this.rad.GetType () == typeof(ColorBoxRDB) && this.rad.next != null)
            {
                this.rad = this.rad.next;
                this.rad.prev = this;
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
            this.recalcDimensions();

            // The sign is three lines: a stroke from two thirds down to the bottom, height/8
            // across; a rising stroke another height/8 across up to the overline; then the
            // overline across the inside width. With height 40 and the stroke starting at x, the
            // points are (x, top+26.67), (x+5, top+40), (x+10, top), then along to x+10 plus the
            // inside width.
            float seg3_y = calcSeg3Y(y);
            float seg1_x = calcSeg1X(x);

            float seg1_y = seg3_y + ((2*height)/3);
            float seg2_x = seg1_x + height/8;
            float seg2_y = seg3_y + height;

            g.DrawLine(RelDrawingBase.p,seg1_x,seg1_y,seg2_x,seg2_y);

            float seg3_x = seg2_x;

            float seg4_x;
            float seg4_y = seg3_y;

            seg4_x = seg3_x + height/8;

            g.DrawLine(RelDrawingBase.p,seg3_x,seg2_y,seg4_x,seg4_y);

            float seg5_x = seg4_x;

            float seg6_x = seg5_x + this.calcInsideWidth();
            float seg6_y = seg3_y;

            g.DrawLine(RelDrawingBase.p,seg5_x,seg3_y,seg6_x,seg6_y);

        }

        public override float highestY (float presy)
        {
            this.recalcDimensions();

            // The top of the root is the overline unless the degree or the next list reaches
            // higher; the radicand is not measured because it lies vbuf below the overline.
            float toplinelevel = calcSeg3Y(presy);

            float deg_y;

            if (deg == null)
            {
                deg_y = toplinelevel;
            }
            else
            {
                deg_y = deg.highestY(calcDegY(presy));
            }

            float next_y;

            if (next == null)
            {
                next_y = toplinelevel;
            }
            else
            {
                next_y = next.highestY(calcNextY(presy));
            }

            return min(toplinelevel,toplinelevel,deg_y,next_y);
        }

        public override float lowestY (float presy)
        {
            this.recalcDimensions();

            // The bottom of the sign lies height below the overline; the radicand and the next
            // list can extend it.
            float botlinelevel = calcSeg3Y(presy)+height;

            float rad_y;

            if (rad == null)
            {
                rad_y = botlinelevel;
            }
            else
            {
                rad_y = rad.lowestY(calcRadY(presy));
            }

            float next_y;

            if (next == null)
            {
                next_y = botlinelevel;
            }
            else
            {
                next_y = next.lowestY(calcNextY(presy));
            }

            return max(botlinelevel,rad_y,next_y,botlinelevel);
        }

        public override void listChangeParents (int delta, System.Drawing.Graphics g)
        {
            this.parents+=delta;
            this.rad.listChangeParents(delta,g);
            this.deg.listChangeParents(delta,g);
            this.next.listChangeParents(delta,g);
            this.recalcDimensions();
        }

        public override void listDraw (float x, float y, System.Drawing.Graphics g)
        {
            this.draw(x,y,g);
            // Each child is drawn at the position its calc method gives, so listRDBAtCoords finds
            // it at the same place.
            rad.listDraw(this.calcRadX(x), this.calcRadY(y), g);
            deg.listDraw(this.calcDegX(x), this.calcDegY(y), g);
            next.listDraw(this.calcNextX(x),this.calcNextY(y),g);
        }

        public override string listDebugStr ()
        {
            return ToString() + "\n" + deg.listDebugStr() + "\n" + rad.listDebugStr() + "\n" + next.listDebugStr() + "\n";
        }

        public override string listConvertToTex ()
        {
            // Produces \sqrt[deg]{rad}; the rest of the row is appended after a space only when
            // its TeX is non-empty.
            string ret = "\\sqrt[" + this.deg.listConvertToTex() + "]{" + this.rad.listConvertToTex() + "}";
            if (this.next.listConvertToTex() != "")
                ret+= " " + this.next.listConvertToTex();
            return ret;
        }

        public override string listConvertToMathML ()
        {
            // MathML's mroot takes the base first and the index second, so the radicand row
            // precedes the degree row.
            string ret = "<m:mroot>";
            ret += "<m:mrow>" + this.rad.listConvertToMathML() + "</m:mrow>";
            ret += "<m:mrow>" + this.deg.listConvertToMathML() + "</m:mrow>";
            ret += "</m:mroot>";
            ret += this.next.listConvertToMathML();
            return ret;
        }

        public override float listHeightAboveDrawY ()
        {
            return -1*this.highestY(0);
        }

        public override float listHeightBelowDrawY ()
        {
            // lowestY(0) is already the distance below the baseline, since y grows downward.
            return this.lowestY(0);
        }

        public override float listWidth ()
        {
            this.recalcDimensions();

            // calcNextX(0) is width + hbuf, so this is the root, one gap, then the rest of the
            // row.
            return calcNextX(0) + next.listWidth();
        }

        public override RelDrawingBase listRDBAtCoords (float x, float y, float click_x, float click_y,
                System.Drawing.Graphics g)
        {
            // Degree, radicand and next are tested before the sign itself and the first hit
            // returns, so a click on the degree wins even where it overlaps the sign.
            if (deg != null)
            {
                RelDrawingBase retDeg = deg.listRDBAtCoords(this.calcDegX(x),this.calcDegY(y),click_x,click_y,g);

                if (retDeg != null)
                    return retDeg;
            }

            if (rad != null)
            {
                RelDrawingBase retRad = rad.listRDBAtCoords(this.calcRadX(x),this.calcRadY(y),click_x,click_y,g);

                if (retRad != null)
                    return retRad;
            }

            if (next != null)
            {
                RelDrawingBase retNext = next.listRDBAtCoords(this.calcNextX(x),this.calcNextY(y),click_x,click_y,g);

                if (retNext != null)
                    return retNext;
            }

            if (this.wasClickedOn(x,y,click_x,click_y))
                return this;
            else
                return null;
        }

        public override void replaceRefFor (RelDrawingBase initRef, RelDrawingBase repRef)
        {
            if (initRef == null)
                return;
            // Only the first slot holding exactly initRef, checked in deg, rad, next order, is
            // changed.
            if (object.ReferenceEquals(deg,initRef))
                deg = repRef;
            else if (object.ReferenceEquals(rad,initRef))
                rad = repRef;
            else if (object.ReferenceEquals(next,initRef))
                next = repRef;
        }

        public override string ToString ()
        {
            if (prev!=null)
            {
                // Neighbour IDs are read directly, so every slot must be non-null here; only prev
                // may be missing.
                return "NRoot: [" + this.ID + "] prev = [" + this.prev.ID + "] deg = [" + this.deg.ID + "] rad = [" + this.rad.ID + "] next = [" + this.next.ID + "]";
            }
            else
            {
                return "NRoot: [" + this.ID + "] deg = [" + this.deg.ID + "] rad = [" + this.rad.ID + "] next = [" + this.next.ID + "]";
            }
        }

        public override void toogleNeighborCBDraw (bool isOn)
        {
            // Next and degree placeholders are shown only while on; the radicand box is always
            // drawn and only its fill follows isOn, and the dimensions are then recomputed from
            // the current slots.
            if (this.next.GetType () == typeof(ColorBoxRDB))
                ((ColorBoxRDB)next).drawSelf = isOn;

            if (this.rad.GetType () == typeof(ColorBoxRDB))
            {
                ((ColorBoxRDB)rad).drawSelf = true;
                ((ColorBoxRDB)rad).drawFilled = isOn;
            }

            if (this.deg.GetType () == typeof(ColorBoxRDB))
                ((ColorBoxRDB)deg).drawSelf = isOn;

            recalcDimensions();
        }
    }
}
