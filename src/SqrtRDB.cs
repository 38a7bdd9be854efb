using System;
using System.Drawing;

namespace MathSpeakWrite
{
    /// <summary>
    /// A square root is an nth root whose degree is never drawn or exported. deg is kept as a
    /// placeholder so that shared NRootRDB code stays non-null.
    /// </summary>
    [Serializable()]
    public class SqrtRDB : NRootRDB
    {
        public SqrtRDB (RelDrawingBase prev, int num_parents, RelDrawingBase next, RelDrawingBase radicand) : base(prev,num_parents,next,radicand,new ColorBoxRDB(null, num_parents + 4))
        {
            // The base constructor toggles a degree box, which is replaced here by one linked back
            // to this root.
            this.deg = new ColorBoxRDB(this, num_parents + 4);
        }
        public SqrtRDB (RelDrawingBase prev, int num_parents) : base(prev,num_parents)
        {
            // These slots replace the ones the base constructor created, so they are toggled again.
            this.rad = new ColorBoxRDB(this, num_parents + 1);
            this.deg = new ColorBoxRDB(this, num_parents + 4);
            this.toogleNeighborCBDraw(false);
        }

        public override void listDraw (float x, float y, Graphics g)
        {
            this.draw(x,y,g);
            rad.listDraw(this.calcRadX(x), this.calcRadY(y), g);
            next.listDraw(this.calcNextX(x),this.calcNextY(y),g);
        }

        public override string listConvertToTex ()
        {
            string ret = "\\sqrt{" + this.rad.listConvertToTex() + "}";
            if (this.next.listConvertToTex() != "")
                ret+= " " + this.next.listConvertToTex();
            return ret;
        }

        /// <summary>
        /// msqrt takes its content directly, with no mrow wrapper needed.
        /// </summary>
        public override string listConvertToMathML ()
        {
            string ret = "<m:msqrt>";
            ret+= this.rad.listConvertToMathML();
            ret+= "</m:msqrt>";
            ret+= this.next.listConvertToMathML();
            return ret;
        }
    }
}
